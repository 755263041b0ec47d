/*
 * Builds a synthetic volume by running a text protocol line by line, each line naming a command
 * followed by comma-separated parameters. The volume starts as a 1×1×1 grid, and each command
 * either replaces it (Matrix, Load, Background, GradualSphere, Torus, GradualTorus, Noise, Filter)
 * or writes voxels into it (Sphere, MonteSphere, Box), so later lines act on the result of earlier
 * ones and a Matrix or Load line discards everything built before it. The first exception stops
 * the run; the error is reported and the volume built so far is still returned.
 */
using System;

namespace VELLENEX
{
    /// <summary>
    /// 仮想ファントムクラス
    /// </summary>
    class PhantomGenerator
    {
        public static Volume Generate(string protocol)
        {
            Volume volume = new Volume(1, 1, 1, 1, 1f, 1f, 1f);
            try
            {
                string normalized = protocol.Replace("\r\n", "\r");
                // Only CR and CRLF end a line; text separated by bare LF stays a single line.
                string[] lines = normalized.Split('\r');
                foreach (string line in lines)
                {
                    string str = line;
                    // Runs of spaces collapse to one, so "Sphere    10,10,10,5,100" splits into
                    // exactly two tokens; parameters must contain no spaces, and a line starting
                    // with a space yields an empty command and is skipped, as is any unknown
                    // command.
                    while (str.Contains("  "))
                    {
                        str = str.Replace("  ", " ");
                    }
                    string[] tokens = str.Split(' ');
                    if (tokens[0] == "Matrix")
                    {
                        string[] parameters = tokens[1].Split(',');
                        int nx = int.Parse(parameters[0]);
                        int ny = int.Parse(parameters[1]);
                        int nz = int.Parse(parameters[2]);
                        // Replaces the current volume with a new nx×ny×nz one, dropping all
                        // earlier content, e.g. "Matrix 64,64,32".
                        volume = new Volume(nx, ny, nz, 1, 1f, 1f, 1f);
                    }

                    if (tokens[0] == "Load")
                    {
                        volume = new Volume(tokens[1]);
                    }

                    if (tokens[0] == "Background")
                    {
                        float v = float.Parse(tokens[1]);
                        volume = volume.Fill(v);
                    }

                    if (tokens[0] == "Sphere")
                    {
                        string[] parameters = tokens[1].Split(',');
                        int cx = int.Parse(parameters[0]);
                        int cy = int.Parse(parameters[1]);
                        int cz = int.Parse(parameters[2]);
                        int radius = int.Parse(parameters[3]);
                        // The value is parsed as a short, so it must be an integer within the
                        // short range; it is written to frame 0 at every point of the spherical
                        // Roi.
                        short v = short.Parse(parameters[4]);
                        Roi roi = new Roi(new Point3D(cx, cy, cz), radius, Roi.Shape.Sphere, "");
                        foreach (Point3D point in roi.GetAllPoint())
                        {
                            volume.SetFloatValue(0, point.X, point.Y, point.Z, v);
                        }
                    }

                    if (tokens[0] == "GradualSphere")
                    {
                        string[] parameters = tokens[1].Split(',');
                        // Centres are parsed as integers and then widened to float, so "10.5"
                        // throws and stops the protocol, unlike MonteSphere, which accepts
                        // fractional centres.
                        float cx = int.Parse(parameters[0]);
                        float cy = int.Parse(parameters[1]);
                        float cz = int.Parse(parameters[2]);
                        int radius = int.Parse(parameters[3]);
                        float max = float.Parse(parameters[4]);
                        volume = volume.SphereGradual(cx, cy, cz, radius, max);
                    }

                    if (tokens[0] == "Torus")
                    {
                        string[] parameters = tokens[1].Split(',');
                        float cx = int.Parse(parameters[0]);
                        float cy = int.Parse(parameters[1]);
                        float cz = int.Parse(parameters[2]);
                        int radiusA = int.Parse(parameters[3]);
                        int radiusB = int.Parse(parameters[4]);
                        float max = float.Parse(parameters[5]);
                        volume = volume.Torus(cx, cy, cz, radiusA, radiusB, max);
                    }

                    if (tokens[0] == "GradualTorus")
                    {
                        string[] parameters = tokens[1].Split(',');
                        float cx = int.Parse(parameters[0]);
                        float cy = int.Parse(parameters[1]);
                        float cz = int.Parse(parameters[2]);
                        float rx = int.Parse(parameters[3]);
                        float ry = int.Parse(parameters[4]);
                        float max = float.Parse(parameters[5]);
                        volume = volume.TorusGradual(cx, cy, cz, rx, ry, max);
                    }

                    if (tokens[0] == "MonteSphere")
                    {
                        string[] parameters = tokens[1].Split(',');
                        float cx = float.Parse(parameters[0]);
                        float cy = float.Parse(parameters[1]);
                        float cz = float.Parse(parameters[2]);
                        PointD3D center = new PointD3D(cx, cy, cz);
                        double r = double.Parse(parameters[3]);
                        float fillValue = float.Parse(parameters[4]);
                        // Voxels whose centre lies nearer than innerRadius are filled outright and
                        // those beyond outerRadius are skipped, so the costly sampling below runs
                        // only for voxels in the shell between.
                        double innerRadius = Math.Abs(0.8660254037844386 - r);
                        double outerRadius = 0.8660254037844386 + r;
                        double innerSquare = innerRadius * innerRadius;
                        double outerSquare = outerRadius * outerRadius;
                        // One Ranq1 built with 1 serves every shell voxel of this line, so the
                        // samples continue one sequence across voxels rather than restarting for
                        // each voxel.
                        Ranq1 random = new Ranq1(1uL);
                        for (int i = 0; i < volume.Nz; i++)
                        {
                            for (int j = 0; j < volume.Ny; j++)
                            {
                                for (int k = 0; k < volume.Nx; k++)
                                {
                                    PointD3D voxelCenter = new PointD3D(k + 0.5, j + 0.5, i + 0.5);
                                    double distanceSquare = PointD3D.DistanceSquare(voxelCenter, center);
                                    if (distanceSquare < innerSquare)
                                    {
                                        volume.SetFloatValue(0, k, j, i, fillValue);
                                        continue;
                                    }

                                    if (distanceSquare > outerSquare)
                                    {
                                        continue;
                                    }

                                    // Each sample adds random.Double() to the voxel's lower corner
                                    // on every axis, and hits/trials is taken as the fraction of
                                    // the voxel inside the sphere.
                                    int trials = 100000;
                                    int hits = 0;
                                    for (int l = 0; l < trials; l++)
                                    {
                                        double sx = k + random.Double();
                                        double sy = j + random.Double();
                                        double sz = i + random.Double();
                                        if ((sx - cx) * (sx - cx) + (sy - cy) * (sy - cy) + (sz - cz) * (sz - cz) <= r * r)
                                        {
                                            hits++;
                                        }
                                    }

                                    float current = volume.GetFloatValue(k, j, i, 0);
                                    // Blends toward fillValue by that fraction: current 20,
                                    // fillValue 100 and 25000 hits give 20 + 80 × 0.25 = 40.
                                    volume.SetFloatValue(0, k, j, i, (float)(current + (fillValue - current) * ((double)hits / trials)));
                                }
                            }
                        }
                    }

                    if (tokens[0] == "Box")
                    {
                        string[] parameters = tokens[1].Split(',');
                        int px = int.Parse(parameters[0]);
                        int py = int.Parse(parameters[1]);
                        int pz = int.Parse(parameters[2]);
                        int mx = int.Parse(parameters[3]);
                        int my = int.Parse(parameters[4]);
                        int mz = int.Parse(parameters[5]);
                        short v = short.Parse(parameters[6]);
                        // px,py,pz and mx,my,mz are passed as the Roi's two points with
                        // Roi.Shape.Box; the value is again parsed as a short.
                        Roi roi = new Roi(new Point3D(px, py, pz), new Point3D(mx, my, mz), Roi.Shape.Box, "");
                        foreach (Point3D point in roi.GetAllPoint())
                        {
                            volume.SetFloatValue(0, point.X, point.Y, point.Z, v);
                        }
                    }

                    if (tokens[0] == "Noise")
                    {
                        volume = volume.BoxMuller();
                    }

                    if (tokens[0] == "Filter")
                    {
                        string[] parameters = tokens[1].Split(',');
                        // Only the Gaussian filter is recognised; its second parameter is parsed
                        // as an int and passed to Gaussian3D, and any other filter name leaves the
                        // volume unchanged.
                        if (parameters[0] == "Gaussian")
                        {
                            volume = volume.Gaussian3D(int.Parse(parameters[1]));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MainForm.Report("Error: " + ex.Message);
            }
            // Runs even after an error or a Load, so the returned volume's Fullpath is always the
            // temporary file name rather than a loaded path.
            volume.Fullpath = Constants.TempDir + "temp.vol";
            return volume;
        }
    }
}
