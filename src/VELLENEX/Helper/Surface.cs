/*
 * MarchingCubes scans frame 0 one cube at a time, including a layer of cubes just outside each
 * face, and takes each corner's value or a padding value outside the volume. A cube with mixed
 * corners is split into six tetrahedra that share the 0–7 diagonal. polygonizeTetra turns each
 * mixed tetrahedron into one or two triangles, with vertices placed by edge. addTriangle orders
 * each triangle so its normal points from inside to outside and appends it to one float list.
 * writeBinaryStl then writes the list with a unit normal for each triangle.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace VELLENEX.Helper
{
    /// <summary>
    /// 等値面 (isosurface) を作り STL に書き出す。
    /// 値が iso 以上のボクセルを内側とし，ボリュームの外は外側とみなすので面は必ず閉じる。
    /// 各立方体を主対角線に沿った 6 個の四面体に分ける marching cubes (marching tetrahedra 変形) で，
    /// 隣り合う立方体の分割が一致するため面に穴はできない。座標は mm (Px, Py, Pz)。
    /// </summary>
    public class Surface
    {
        private Volume v;
        private float iso;

        // 立方体の 8 頂点 (bit0 = x, bit1 = y, bit2 = z)
        private static readonly int[,] corner = {
            {0,0,0}, {1,0,0}, {0,1,0}, {1,1,0}, {0,0,1}, {1,0,1}, {0,1,1}, {1,1,1} };

        // 頂点 0 から 7 への 6 通りの道 = 6 個の四面体
        private static readonly int[,] tetra = {
            {0,1,3,7}, {0,1,5,7}, {0,2,3,7}, {0,2,6,7}, {0,4,5,7}, {0,4,6,7} };

        public Surface(Volume v, float iso)
        {
            this.v = v;
            this.iso = iso;
        }

        /// <summary>
        /// 等値面を binary STL として stlPath に書く (frame 0)
        /// </summary>
        public void MarchingCubes(string stlPath)
        {
            int nx = v.Nx, ny = v.Ny, nz = v.Nz;

            // ボリュームの外の値: 背景 (最小値)。全体が iso 以上なら iso で折り返した値 (境界の面は半ボクセル外)
            float min = float.MaxValue, max = float.MinValue;
            // Indices stop at nx*ny*nz, so min and max come from frame 0 only.
            for (int i = 0; i < nx * ny * nz; i++)
            {
                if (v.Vd[i] < min) min = v.Vd[i];
                if (v.Vd[i] > max) max = v.Vd[i];
            }
            // Example: values 0..1000 with iso 500 give outside = 0. If all voxels are ≥ iso, say
            // 600..900 with iso 500, outside = 1000 - 900 = 100, the mirror of the largest value
            // below iso.
            float outside = min < iso ? min : 2 * iso - max;
            // Fallback for when the mirrored value is not below iso: all voxels 500 with iso 500
            // give 2*500 - 500 = 500, so outside becomes 500 - 1 - 500 = -1. For finite iso the
            // result is always below iso.
            if (!(outside < iso)) outside = iso - 1 - Math.Abs(iso);

            var tris = new List<float>(); // 9 floats per triangle
            var p = new double[4, 3];
            var val = new float[4];
            var cv = new float[8];

            // 外側 1 ボクセルを含めて走査する
            for (int z = -1; z < nz; z++)
                for (int y = -1; y < ny; y++)
                    for (int x = -1; x < nx; x++)
                    {
                        // nin counts corners at or above iso; a cube whose corners are all in or
                        // all out holds no surface and is skipped.
                        int nin = 0;
                        for (int c = 0; c < 8; c++)
                        {
                            int cx = x + corner[c, 0], cy = y + corner[c, 1], cz = z + corner[c, 2];
                            // x varies fastest in the index; with nx=4 and ny=3, (1,2,1) maps to 1
                            // + 4*(2 + 3*1) = 21.
                            cv[c] = (cx < 0 || cy < 0 || cz < 0 || cx >= nx || cy >= ny || cz >= nz)
                                ? outside : v.Vd[cx + nx * (cy + ny * cz)];
                            if (cv[c] >= iso) nin++;
                        }
                        if (nin == 0 || nin == 8) continue;

                        for (int t = 0; t < 6; t++)
                        {
                            for (int k = 0; k < 4; k++)
                            {
                                int c = tetra[t, k];
                                val[k] = cv[c];
                                // Positions are corner indices times voxel size, so the padding
                                // layer lies at -Px or at nx*Px along x, and likewise on the other
                                // axes.
                                p[k, 0] = (x + corner[c, 0]) * v.Px;
                                p[k, 1] = (y + corner[c, 1]) * v.Py;
                                p[k, 2] = (z + corner[c, 2]) * v.Pz;
                            }
                            // Each of the six tetrahedra is passed on; one whose corners are all
                            // in or all out adds nothing.
                            polygonizeTetra(p, val, tris);
                        }
                    }

            writeBinaryStl(stlPath, tris);
        }

        private void polygonizeTetra(double[,] p, float[] val, List<float> tris)
        {
            var ins = new List<int>();
            var outs = new List<int>();
            // This uses the same >= iso test as the corner count, so the cube and the tetrahedron
            // agree on which corners are inside.
            for (int k = 0; k < 4; k++) (val[k] >= iso ? ins : outs).Add(k);
            if (ins.Count == 0 || outs.Count == 0) return;

            // 内側から外側へ向かう方向 (法線の向きをそろえるため)
            var dir = new double[3];
            for (int a = 0; a < 3; a++)
            {
                double si = 0, so = 0;
                foreach (int k in ins) si += p[k, a];
                foreach (int k in outs) so += p[k, a];
                // dir is the outside centroid minus the inside centroid, and only its sign against
                // the triangle normal is used.
                dir[a] = so / outs.Count - si / ins.Count;
            }

            // A 1:3 or 3:1 split cuts the three edges from the lone corner, which gives one
            // triangle.
            if (ins.Count == 1 || outs.Count == 1)
            {
                int lone = ins.Count == 1 ? ins[0] : outs[0];
                var others = ins.Count == 1 ? outs : ins;
                addTriangle(tris, dir, edge(p, val, lone, others[0]), edge(p, val, lone, others[1]), edge(p, val, lone, others[2]));
            }
            else
            {
                // 2 : 2 は四角形 = 三角形 2 枚
                double[] a = edge(p, val, ins[0], outs[0]);
                double[] b = edge(p, val, ins[0], outs[1]);
                double[] c = edge(p, val, ins[1], outs[1]);
                double[] d = edge(p, val, ins[1], outs[0]);
                // Going round a, b, c, d, each neighboring pair shares a corner, so they bound a
                // quad, and the a–c diagonal splits it into two triangles.
                addTriangle(tris, dir, a, b, c);
                addTriangle(tris, dir, a, c, d);
            }
        }

        private double[] edge(double[,] p, float[] val, int i, int j)
        {
            // 隣の四面体と同じ点になるよう，常に値の大きい側から補間する
            if (val[i] < val[j]) { int k = i; i = j; j = k; }
            // t is the fraction from the larger value toward the smaller: val[i]=800, val[j]=200
            // and iso=500 give t=0.5. The two values always differ, because one is ≥ iso and the
            // other is below it.
            double t = (iso - val[i]) / (double)(val[j] - val[i]);
            return new double[] {
                p[i, 0] + t * (p[j, 0] - p[i, 0]),
                p[i, 1] + t * (p[j, 1] - p[i, 1]),
                p[i, 2] + t * (p[j, 2] - p[i, 2]) };
        }

        private static void addTriangle(List<float> tris, double[] dir, double[] a, double[] b, double[] c)
        {
            double[] n = normal(a, b, c);
            // A negative dot product means the normal faces inward, so swapping b and c reverses
            // the winding; every triangle ends up counterclockwise as seen from outside.
            if (n[0] * dir[0] + n[1] * dir[1] + n[2] * dir[2] < 0)
            {
                double[] tmp = b; b = c; c = tmp;
            }
            foreach (var q in new[] { a, b, c })
                for (int k = 0; k < 3; k++) tris.Add((float)q[k]);
        }

        private static double[] normal(double[] a, double[] b, double[] c)
        {
            double ux = b[0] - a[0], uy = b[1] - a[1], uz = b[2] - a[2];
            double wx = c[0] - a[0], wy = c[1] - a[1], wz = c[2] - a[2];
            // This is the cross product (b−a)×(c−a), not normalized; its length is twice the
            // triangle's area.
            return new double[] { uy * wz - uz * wy, uz * wx - ux * wz, ux * wy - uy * wx };
        }

        private static void writeBinaryStl(string path, List<float> tris)
        {
            // Each triangle takes 9 floats: x, y and z for each of its three vertices.
            int n = tris.Count / 9;
            // FileMode.Create overwrites any file already at the path.
            using (var bw = new BinaryWriter(new FileStream(path, FileMode.Create)))
            {
                // Binary STL layout: an 80-byte header, a uint32 count, then 50 bytes per triangle
                // (12 floats and a 2-byte attribute).
                var header = new byte[80];
                Encoding.ASCII.GetBytes("VELLENEX isosurface").CopyTo(header, 0);
                bw.Write(header);
                bw.Write((uint)n);
                for (int i = 0; i < n; i++)
                {
                    int o = i * 9;
                    // The normal is recomputed from the stored float vertices, which already carry
                    // the outward winding set by addTriangle.
                    double[] nv = normal(
                        new double[] { tris[o], tris[o + 1], tris[o + 2] },
                        new double[] { tris[o + 3], tris[o + 4], tris[o + 5] },
                        new double[] { tris[o + 6], tris[o + 7], tris[o + 8] });
                    double len = Math.Sqrt(nv[0] * nv[0] + nv[1] * nv[1] + nv[2] * nv[2]);
                    // A degenerate triangle has a zero-length normal; dividing by 1 writes a zero
                    // normal instead of NaN.
                    if (len == 0) len = 1;
                    for (int k = 0; k < 3; k++) bw.Write((float)(nv[k] / len));
                    for (int k = 0; k < 9; k++) bw.Write(tris[o + k]);
                    bw.Write((ushort)0);
                }
            }
        }
    }
}
