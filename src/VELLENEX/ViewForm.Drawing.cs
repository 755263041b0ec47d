/*
 * Renders the tiled slice mosaic of the current volume and handles the trim and save menu
 * commands. display_classic reads Matrix, Cells and the tile and zoom settings. It fills the
 * one-pixel-per-voxel IsoBmp through a locked pixel buffer, stretches it onto FullBmp, then draws
 * the grid, color bar, title, ROIs and lesion/normal table over it before calling redraw. The
 * overlay helpers draw on the Graphics they are given and use LineColor, TextColor and BgColor,
 * which display_classic assigns first. The trim handlers ask for a size through common_miTrim and
 * pass the result to replace. The save handlers prefill saveFileDialog1 from Matrix.Fullpath
 * before writing.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace VELLENEX
{
    public partial class ViewForm : Form
    {
        /// <summary>
        /// 計算配色で画像を作って表示
        /// </summary>
        unsafe void display_classic()
        {
            // v starts as Matrix and is swapped for a transformed volume below when Shift/Rotate
            // is enabled; nx, ny and nz are read from it before that swap.
            Volume v = Matrix;
            BgColor = getColor(0);
            // Line and text colors are the per-channel inverse of the background, so a background
            // of (0, 0, 64) gives (255, 255, 191) for overlays.
            LineColor = TextColor = Color.FromArgb(255, 255 - BgColor.R, 255 - BgColor.G, 255 - BgColor.B);

            int frame = Frame;
            int nx = v.Nx, ny = v.Ny, nz = v.Nz;

            // 各タイルの位置を求める
            int maxSlicePosition = int.MinValue, minSlicePosition = int.MaxValue;
            // The smallest and largest slice positions over every cell become the slab limits
            // along the slicing axis that are passed to Transform.
            Cell[,] cells = Cells;
            for (int y = cells.GetLowerBound(1); y <= cells.GetUpperBound(1); y++)
            {
                for (int x = cells.GetLowerBound(0); x <= cells.GetUpperBound(0); x++)
                {
                    Cell cell = cells[x, y];
                    if (cell.SlicePosition > maxSlicePosition) maxSlicePosition = cell.SlicePosition;
                    if (cell.SlicePosition < minSlicePosition) minSlicePosition = cell.SlicePosition;
                }
            }

            // Tool>Shift/Rotate...で設定されている場合、ここで実行
            if (cbEnabledShiftRotation.Checked == true)
            {
                // Shift and rotation amounts come straight from the numeric controls; the argument
                // order for Transform follows the active plane, with the slicing axis limited to
                // minSlicePosition..maxSlicePosition.
                float x = (float)numShiftX.Value;
                float y = (float)numShiftY.Value;
                float z = (float)numShiftZ.Value;
                float ax = (float)numRotateX.Value;
                float ay = (float)numRotateY.Value;
                float az = (float)numRotateZ.Value;

                // 変更後のボリュームを作成
                if (btAxi.Checked == true)
                    v = v.Transform(x, y, z, ax, ay, az, frame, 0, 0, minSlicePosition, frame, nx - 1, ny - 1, maxSlicePosition);
                else if (btCor.Checked == true)
                    v = v.Transform(x, y, z, ax, ay, az, frame, 0, minSlicePosition, 0, frame, nx - 1, maxSlicePosition, nz - 1);
                else
                    v = v.Transform(x, y, z, ax, ay, az, frame, minSlicePosition, 0, 0, frame, maxSlicePosition, ny - 1, nz - 1);
            }

            int tileNx, tileNy;
            int volNx, volNy;
            // Each tile shows a volNx by volNy plane: x by y for axial, x by z for coronal, y by z
            // for sagittal. For example, an axial 128x128 plane with TileX 4 and TileY 3 gives a
            // 512 by 384 mosaic.
            if (btAxi.Checked == true)
            {
                tileNx = nx * TileX;
                tileNy = ny * TileY;
                volNx = nx;
                volNy = ny;
            }
            else if (btCor.Checked == true)
            {
                tileNx = nx * TileX;
                tileNy = nz * TileY;
                volNx = nx;
                volNy = nz;
            }
            else // Sag
            {
                tileNx = ny * TileX;
                tileNy = nz * TileY;
                volNx = ny;
                volNy = nz;
            }
            // The mosaic is scaled by Zoom and rounded to the nearest pixel by the +0.5, then the
            // LEFT and TOP margins are added. For example, 512 at Zoom 1.5 gives 768 + LEFT.
            int fullNx = (int)(tileNx * Zoom + 0.5) + LEFT;
            int fullNy = (int)(tileNy * Zoom + 0.5) + TOP;

            // IsoBmp holds the mosaic at one pixel per voxel; it is stretched onto FullBmp after
            // all tiles are written.
            int isoNx = tileNx;
            int isoNy = tileNy;

            // Mosaics above 8,000,000 pixels stop here with an error box, before any bitmap, panel
            // or Graphics is touched.
            if (tileNx * tileNy > 2000 * 2000 * 2)
            {
                MessageBox.Show("Such a large picture cannot be shown.", "VELLENEX, PET Research Assistant", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // 全体画像用ビットマップがない場合、またはサイズが異なる場合は作る
            if (FullBmp == null || FullBmp.Width != fullNx || FullBmp.Height != fullNy)
                FullBmp = new Bitmap(fullNx, fullNy, PixelFormat.Format32bppRgb);

            // 等倍モード用
            if (IsoBmp == null || IsoBmp.Width != isoNx || IsoBmp.Height != isoNy)
                IsoBmp = new Bitmap(isoNx, isoNy, PixelFormat.Format32bppRgb);

            // The panel takes the full bitmap's size.
            panelMain.Width = fullNx;
            panelMain.Height = fullNy;

            // g1 stays open until the end of the method because the image, grid, scale, title,
            // ROIs and table are all drawn through it.
            Graphics g1 = Graphics.FromImage(FullBmp);
            // This mode applies when IsoBmp is stretched onto FullBmp by DrawImage.
            g1.InterpolationMode = miInterpolation.Checked ? InterpolationMode.Bilinear : InterpolationMode.NearestNeighbor;
            // Background fill; tiles skipped below keep this color, in both the full and the iso
            // bitmap.
            g1.FillRectangle(new SolidBrush(BgColor), 0, 0, panelMain.Width, panelMain.Height);
            using (Graphics g1s = Graphics.FromImage(IsoBmp))
                g1s.FillRectangle(new SolidBrush(BgColor), 0, 0, IsoBmp.Width, IsoBmp.Height);

            // LockBits exposes the raw 32-bit pixels so each tile pixel is written as one int. The
            // bits must be unlocked before IsoBmp is drawn.
            BitmapData iso_data = IsoBmp.LockBits(new Rectangle(0, 0, isoNx, isoNy), ImageLockMode.WriteOnly, PixelFormat.Format32bppRgb);

            // v0 is the flat index of the first voxel of the Cells[0,0] tile. dx and dy are index
            // steps per screen pixel across and down, and dz is the step per tile position. Each
            // step is found by differencing the addresses of neighbouring voxels, so no layout is
            // assumed here. With an x-fastest 128x128 layout, dx is 1, dy is 128 and dz is 16384.
            int v0 = 0;
            int dx, dy, dz, maxPos;
            // In static mode, each tile shows a different slice of the current frame, and maxPos
            // is the number of slices along the slicing axis.
            if (btDyn.Checked == false)
            {
                if (btAxi.Checked == true)
                {
                    v0 = v.GetVAddressBoarderCheckless(0, 0, Cells[0, 0].SlicePosition, frame);
                    dx = v.GetVAddressBoarderCheckless(1, 0, 0, 0) - v.GetVAddressBoarderCheckless(0, 0, 0, 0);
                    dy = v.GetVAddressBoarderCheckless(0, 1, 0, 0) - v.GetVAddressBoarderCheckless(0, 0, 0, 0);
                    dz = v.GetVAddressBoarderCheckless(0, 0, 1, 0) - v.GetVAddressBoarderCheckless(0, 0, 0, 0);
                    maxPos = nz;
                }
                else if (btCor.Checked == true)
                {
                    // Coronal: screen x is volume x, screen y is volume z, and the tiles step
                    // through volume y.
                    v0 = v.GetVAddressBoarderCheckless(0, Cells[0, 0].SlicePosition, 0, frame);
                    dx = v.GetVAddressBoarderCheckless(1, 0, 0, 0) - v.GetVAddressBoarderCheckless(0, 0, 0, 0);
                    dy = v.GetVAddressBoarderCheckless(0, 0, 1, 0) - v.GetVAddressBoarderCheckless(0, 0, 0, 0);
                    dz = v.GetVAddressBoarderCheckless(0, 1, 0, 0) - v.GetVAddressBoarderCheckless(0, 0, 0, 0);
                    maxPos = ny;
                }
                else
                {
                    // Sagittal: screen x is volume y, screen y is volume z, and the tiles step
                    // through volume x.
                    v0 = v.GetVAddressBoarderCheckless(Cells[0, 0].SlicePosition, 0, 0, frame);
                    dx = v.GetVAddressBoarderCheckless(0, 1, 0, 0) - v.GetVAddressBoarderCheckless(0, 0, 0, 0);
                    dy = v.GetVAddressBoarderCheckless(0, 0, 1, 0) - v.GetVAddressBoarderCheckless(0, 0, 0, 0);
                    dz = v.GetVAddressBoarderCheckless(1, 0, 0, 0) - v.GetVAddressBoarderCheckless(0, 0, 0, 0);
                    maxPos = nx;
                }
            }
            else
            {
                if (btAxi.Checked == true)
                {
                    // In dynamic mode the slice is fixed by Cells[0,0] and each tile steps through
                    // frames instead. dz is therefore the frame stride, and maxPos ends the
                    // tiles after the last frame.
                    v0 = v.GetVAddressBoarderCheckless(0, 0, Cells[0, 0].SlicePosition, 0);
                    dx = v.GetVAddressBoarderCheckless(1, 0, 0, 0) - v.GetVAddressBoarderCheckless(0, 0, 0, 0);
                    dy = v.GetVAddressBoarderCheckless(0, 1, 0, 0) - v.GetVAddressBoarderCheckless(0, 0, 0, 0);
                    dz = v.GetVAddressBoarderCheckless(0, 0, 0, 1) - v.GetVAddressBoarderCheckless(0, 0, 0, 0);
                    // A tile position zpos maps to frame zpos - Cells[0,0].SlicePosition. With
                    // SlicePosition 10 and Nf 24, maxPos is 34, so positions 10..33 show frames
                    // 0..23.
                    maxPos = Cells[0, 0].SlicePosition + v.Nf;
                }
                else if (btCor.Checked == true)
                {
                    v0 = v.GetVAddressBoarderCheckless(0, Cells[0, 0].SlicePosition, 0, 0);
                    dx = v.GetVAddressBoarderCheckless(1, 0, 0, 0) - v.GetVAddressBoarderCheckless(0, 0, 0, 0);
                    dy = v.GetVAddressBoarderCheckless(0, 0, 1, 0) - v.GetVAddressBoarderCheckless(0, 0, 0, 0);
                    dz = v.GetVAddressBoarderCheckless(0, 0, 0, 1) - v.GetVAddressBoarderCheckless(0, 0, 0, 0);
                    maxPos = Cells[0, 0].SlicePosition + v.Nf;
                }
                else
                {
                    v0 = v.GetVAddressBoarderCheckless(Cells[0, 0].SlicePosition, 0, 0, 0);
                    dx = v.GetVAddressBoarderCheckless(0, 1, 0, 0) - v.GetVAddressBoarderCheckless(0, 0, 0, 0);
                    dy = v.GetVAddressBoarderCheckless(0, 0, 1, 0) - v.GetVAddressBoarderCheckless(0, 0, 0, 0);
                    dz = v.GetVAddressBoarderCheckless(0, 0, 0, 1) - v.GetVAddressBoarderCheckless(0, 0, 0, 0);
                    maxPos = Cells[0, 0].SlicePosition + v.Nf;
                }
            }

            // クリアマスクオプションがオンなら、ROIと重なっている部分は最小値の色で塗る
            bool mask = miMask.Checked;


            // Without multi-volume blending, every pixel is one color-table lookup from v;
            // otherwise the weighted blend branch below runs.
            if (btMul.Checked == false)
            {
                // The coefficient maps the window min..max onto table indices. With min 0, max 10
                // and a 256-entry table it is 25.6, so a value of 5 gives index 128.
                double min = getMin(-1);
                int[] rgbTable = getRgbTable();
                double coefficient = 1.0 / (getMax(-1) - min) * rgbTable.Length;

                for (int ytile = 0; ytile < TileY; ytile++)
                {
                    for (int xtile = 0; xtile < TileX; xtile++)
                    {
                        int zpos = Cells[xtile, ytile].SlicePosition;
                        // Tiles whose position is negative or at or past maxPos are skipped and
                        // keep the background color.
                        if (zpos < 0 || maxPos <= zpos) continue;

                        // The tile's start index is offset from v0 by the number of positions
                        // between this tile and the first tile.
                        int v1 = v0 + ((zpos - Cells[0, 0].SlicePosition) * dz);
                        // Rows of a 32bpp bitmap are width * 4 bytes, so one row is tileNx ints.
                        // The tile's top-left pixel is xtile * volNx ints across and ytile * volNy
                        // rows down.
                        int* ipos = (int*)iso_data.Scan0 + volNx * xtile + tileNx * volNy * ytile;   // 座標の元
                        for (int yin = 0; yin < volNy; yin++)
                        {
                            // v2 keeps the row's start index so the next row starts at v2 + dy,
                            // however far dx has moved v1.
                            int v2 = v1;
                            for (int xin = 0; xin < volNx; xin++)
                            {
                                int index;
                                // With the mask option on, any voxel where BrRoi.V is nonzero gets
                                // index 0; other voxels map as usual.
                                if (mask == false)
                                    // 通常モードのときはそのまま計算
                                    index = (int)((v.GetFloatValue(v1) - min) * coefficient);
                                else
                                    // クリアマスクオンの場合は、ROIが存在する場合は最小値の色で塗る
                                    index = BrRoi.V[v1] == 0 ? (int)((v.GetFloatValue(v1) - min) * coefficient) : 0;

                                // A value equal to max gives an index equal to the table length,
                                // so it is clamped to the last entry; values below min clamp to 0.
                                if (index > rgbTable.Length - 1) index = rgbTable.Length - 1;
                                else if (index < 0) index = 0;
                                int rgb = rgbTable[index];

                                *(ipos + xin) = rgb;
                                v1 += dx;
                            }
                            // Next screen row: go back to the row start plus one row step in the
                            // volume, and one bitmap row down.
                            v1 = v2 + dy;
                            ipos += tileNx;
                        }
                    }
                }
            }
            else
            {
                // 複数ボリュームを混合割合に従って合成して表示する

                // 各ボリューム毎に係数を計算
                double[] coefficients = new double[VolumeExs.Count];
                // Each blended volume has its own window and table, so each gets its own scale
                // factor, computed the same way as in the single-volume branch.
                for (int i = 0; i < VolumeExs.Count; i++)
                    coefficients[i] = 1.0 / (getMax(i) - getMin(i)) * VolumeExs[i].ColorTable.Length;

                for (int ytile = 0; ytile < TileY; ytile++)
                {
                    for (int xtile = 0; xtile < TileX; xtile++)
                    {
                        // ボリュームごとの混合割合
                        double[] rates = Cells[xtile, ytile].BrendRates.ToArray();

                        // 焦点面
                        int zpos = Cells[xtile, ytile].SlicePosition;

                        // Same range check and start offsets as the single-volume branch.
                        if (zpos < 0 || maxPos <= zpos) continue;

                        int v1 = v0 + ((zpos - Cells[0, 0].SlicePosition) * dz);
                        int* ipos = (int*)iso_data.Scan0 + volNx * xtile + tileNx * volNy * ytile;   // オーバーフロー注意。Nxxyがでかいと値が変
                        for (int yin = 0; yin < volNy; yin++)
                        {
                            int v2 = v1;
                            for (int xin = 0; xin < volNx; xin++)
                            {
                                double sumr = 0;
                                double sumg = 0;
                                double sumb = 0;

                                for (int i = 0; i < VolumeExs.Count; i++)
                                {
                                    // Volumes with a zero weight for this tile add nothing and are
                                    // not read.
                                    if (rates[i] == 0) continue;

                                    // i番目のボリュームのvを取得
                                    Volume v1v = VolumeExs[i].Current;

                                    // The index v1 was computed from v's layout and is used
                                    // unchanged on every volume in VolumeExs.
                                    int index = (int)((v1v.GetFloatValue(v1) - getMin(i)) * coefficients[i]);

                                    if (index > ColorTableZero.Length - 1) index = ColorTableZero.Length - 1;
                                    else if (index < 0) index = 0;

                                    // The weights are not normalized, so the sums can exceed 255.
                                    // For example, two volumes at rate 1.0 with red 200 each give
                                    // 400, which is clamped below.
                                    sumr += rates[i] * VolumeExs[i].ColorTable[index].R;
                                    sumg += rates[i] * VolumeExs[i].ColorTable[index].G;
                                    sumb += rates[i] * VolumeExs[i].ColorTable[index].B;
                                }

                                if (sumr > 255) sumr = 255;
                                if (sumg > 255) sumg = 255;
                                if (sumb > 255) sumb = 255;

                                *(ipos + xin) = ((int)sumr << 16) + ((int)sumg << 8) + (int)sumb;
                                v1 += dx;
                            }
                            v1 = v2 + dy;
                            ipos += tileNx;
                        }
                    }
                }
            }

            // The pixel buffer must be released before IsoBmp can be drawn.
            IsoBmp.UnlockBits(iso_data);

            // 等倍ビットマップを拡大し、元の画像に合成
            g1.DrawImage(IsoBmp, LEFT, TOP, fullNx - LEFT, fullNy - TOP);

            // Grid lines sit on tile boundaries spaced volNx * Zoom and volNy * Zoom apart,
            // measured from the fixed origin (99, 59).
            if (miGrid.Checked == true)
            {
                Pen p = new Pen(LineColor);
                for (int i = 0; i <= TileX; i++)
                    g1.DrawLine(p, 99 + i * volNx * Zoom, 59, 99 + i * volNx * Zoom, 59 + tileNy * Zoom);
                for (int i = 0; i <= TileY; i++)
                    g1.DrawLine(p, 99, 59 + i * volNy * Zoom, 99 + tileNx * Zoom, 59 + i * volNy * Zoom);

                Brush b = new SolidBrush(TextColor);
                for (int yi = 0; yi < TileY; yi++)
                {
                    for (int xi = 0; xi < TileX; xi++)
                    {
                        // Static mode labels each tile with its slice position. Dynamic mode
                        // labels it with a serial number counted row by row from the top left, so
                        // with TileX 4 the tile at column 1, row 2 shows 9. The cell text goes on
                        // the second line.
                        if (btDyn.Checked == false)
                        {  // スライス位置を表示
                            string s = string.Format("{0}\r\n{1}", Cells[xi, yi].SlicePosition, Cells[xi, yi].Text);
                            g1.DrawString(s, (Font)miFontOfSerialNumber.Tag, b, 99 + xi * volNx * Zoom + 2f, 59 + yi * volNy * Zoom + 2);
                        }
                        else
                        {  // 左上からの通し番号を表示
                            string s = string.Format("{0}\r\n{1}", yi * TileX + xi, Cells[xi, yi].Text);
                            g1.DrawString(s, (Font)miFontOfSerialNumber.Tag, b, 99 + xi * volNx * Zoom + 2f, 59 + yi * volNy * Zoom + 2);
                        }
                    }
                }
            }

            // Later overlays draw over earlier ones: scale, title, ROIs, then the lesion/normal
            // table.
            drawScale(g1);
            drawTitle(g1);

            for (int i = 0; i < RoiList.Count; i++)
            {
                var roi = RoiList[i];
                // The selected ROI is outlined with a 2-pixel pen, all others with 1.
                drawRoi(g1, roi, SelectedRoiIndex == i ? 2 : 1);
            }

            showLnRatio(g1);

            g1.Dispose();

            // Matching both panels' background to BgColor lets the area around the bitmap blend
            // in.
            panelMain.BackColor = panelMother.BackColor = BgColor;

            redraw();
        }

        /// <summary>
        /// 指定した画像に対して、グリッド線を引く
        /// </summary>
        /// <param name="g1">描画先Graphics</param>
        private void drawGrid(Graphics g1)
        {
            // Unlike display_classic, the spacing here is cellSize in pixels with no Zoom factor,
            // and the lines run to the far edges fullNx and fullNy.
            int tileX = TileX; ;
            int tileY = TileY;
            int tileNx = cellSize.Width;
            int tileNy = cellSize.Height;

            int nx = tileNx * tileX;
            int ny = tileNy * tileY;

            int fullNx = nx + LEFT;
            int fullNy = ny + TOP;

            Pen p = new Pen(LineColor);
            for (int i = 0; i <= TileX; i++)
                g1.DrawLine(p, 99 + i * tileNx, 59, 99 + i * tileNx, fullNy);
            for (int i = 0; i <= TileY; i++)
                g1.DrawLine(p, 99, 59 + i * tileNy, fullNx, 59 + i * tileNy);

            Brush b = new SolidBrush(TextColor);
            for (int yi = 0; yi < TileY; yi++)
            {
                for (int xi = 0; xi < TileX; xi++)
                {
                    // Dynamic mode numbers tiles row by row from the top left; static mode shows
                    // the slice position.
                    int n = btDyn.Checked ? yi * TileX + xi : Cells[xi, yi].SlicePosition;
                    string s = string.Format("{0}\r\n{1}", n, Cells[xi, yi].Text);
                    g1.DrawString(s, (Font)miFontOfSerialNumber.Tag, b, 99 + xi * tileNx + 2, 59 + yi * tileNy + 2);
                }
            }
        }

        /// <summary>
        /// 指定したGraphicsにスケールを作画する
        /// </summary>
        /// <param name="g">作画先Graphics</param>
        private void drawScale(Graphics g)
        {
            Font f = (Font)miFontOfScale.Tag;
            SolidBrush brush = new SolidBrush(LineColor);
            Pen pen = new Pen(LineColor);

            // The volume's unit string is drawn near the top left, above the color bar.
            g.DrawString(Matrix.Unit, f, brush, 2, 70);

            int base_y = 50;   // カラーバー上辺のy座標
            int base_h = 400; // カラーバーの長さ
            // カラーバー
            for (int i = 0; i < base_h; i++)
            {
                // The bar is 400 rows drawn from bottom to top; row i uses entry i * length / 400.
                // With a 256-entry table, row 200 uses entry 128, and the clamps cover rounding at
                // the ends.
                int index = i * ColorTableZero.Length / base_h;
                if (index > ColorTableZero.Length - 1) index = ColorTableZero.Length - 1;
                if (index < 0) index = 0;
                Color color = ColorTableZero[index];
                Pen p = new Pen(color);
                g.DrawLine(p, 2, TOP + base_h + base_y - i, 22, TOP + base_h + base_y - i);
                p.Dispose();
            }

            double max = getMax(-1);
            double min = getMin(-1);
            double coefficient = ColorTableZero.Length / (max - min);
            // The number format depends on max: 250 prints as "250", 3.2 as "3.2", 0.45 as "0.45",
            // and smaller maxima in exponent form.
            string fm = max >= 100 ? " {0:0}" : max >= 1 ? " {0:0.0}" : max >= 0.1 ? " {0:0.00}" : " {0:0.0E0}";

            int div = Config.DivisionOfColorBar;
            for (int i = 0; i <= div; i++)
            {
                // With div 4, min 0 and max 10, the ticks read 0, 2.5, 5, 7.5 and 10, spaced 100
                // pixels apart up the 400-pixel bar.
                double val = (max - min) * i / (div) + min;
                int top = (int)(TOP + base_h + base_y - (float)base_h / div * i);

                // 設定で目盛線の表示を切り替える
                if (Config.GridOnColorBar == true)
                    g.DrawLine(pen, 12, top, 12 + 9, top);

                // The label sits to the right of the bar, lifted 7 pixels above its tick line.
                g.DrawString(string.Format(fm, val), f, brush, 22, top - 7);
            }
        }

        /// <summary>
        /// タイトルをスケールの上に表示
        /// </summary>
        /// <param name="g"></param>
        private void drawTitle(Graphics g)
        {
            string s;
            try
            {
                // Each placeholder in TitleFormat is replaced by the matching Matrix field. Dosage
                // is divided by 1,000,000 and printed as 000.0, so 185000000 gives "185.0". Any
                // exception while building the string shows "Format Error" instead.
                s = TitleFormat.Replace("<br>", "\r\n")
                    .Replace("<STUDY_DATE>", Matrix.StudyDateTime.ToShortDateString())
                    .Replace("<PATIENT_NAME>", Matrix.PatientName)
                    .Replace("<PATIENT_ID>", Matrix.PatientID)
                    .Replace("<SEX>", Matrix.PatientSex)
                    .Replace("<ISOTOPE_NAME>", Matrix.IsotopeName)
                    .Replace("<TRACER>", Matrix.Tracer)
                    .Replace("<BW>", string.Format("{0:0.0}", Matrix.BodyWeight))
                    .Replace("<DOSAGE>", string.Format("{0:000.0}", Matrix.Dosage / 1000000))
                    .Replace("<AGE>", Matrix.PatientAge);
            }
            catch (Exception)
            {
                s = "Format Error";
            }
            g.DrawString(s, (Font)miFontOfTitle.Tag, new SolidBrush(TextColor), 0, 0);
        }

        private void drawRoi(Graphics g, Roi roi, int width)
        {
            // The appearance text is tested with Contains, so one setting can enable the serial
            // number, comment and statistics together; "None" draws nothing at all.
            string appearance = cbRoiAppearance.Text; // minimal, None, ScnNo, Text, Max,Mean, all, その他
            if (appearance == "None") return;

            /* 文字列(文字列シリアルナンバー、ROIコメント、Max, Mean)を合成 */
            string s = "";
            if (appearance.Contains("SerialNo") == true)
            {
                // An ROI that is not in RoiList gets no serial number.
                int n = RoiList.IndexOf(roi);
                if (n != -1)
                    s += $"#{n}:" + "\r";
            }
            if (appearance.Contains("Text") == true && roi.Comment != "")
                s += $"{roi.Comment}" + "\r";
            if (appearance.Contains("Max,Mean") == true)
            {
                if (roi.Sp == Roi.Shape.Line)
                {
                    // For a line, the statistic is its length: the point distance times Matrix.Px,
                    // labeled in mm.
                    s += $"{Point3D.Distance(roi.Points[0], roi.Points[1]) * Matrix.Px:f1}mm";
                }
                else
                {
                    // Other shapes show the maximum and mean of the ROI's values in the current
                    // frame.
                    float[] data = Matrix.GetFloatValues(roi, Frame);
                    s += $"M {ValvivioLib.Max(data):f3}\r" +
                         $"m {ValvivioLib.Mean(data):f3}";
                }
            }

            // テキストを描画する
            Action<float, float> write = (x, y) =>
            {
                g.DrawString(s, (Font)miFontOfSerialNumber.Tag, new SolidBrush(LineColor), x, y);
            };

            // The ROI size is scaled by Zoom and rounded to give the circle radius in screen
            // pixels.
            int r = (int)(roi.Sz * Zoom + 0.5);
            Pen p = new Pen(LineColor, width);

            if (roi.Sp == Roi.Shape.Ball)
            {
                // 3次元座標を受けて、テキストを描画するとともに、描画位置を返す
                foreach (Point pnt in trans3dTo2d(roi.Center))
                {
                    // trans3dTo2d can return several points; each gets its own circle and label,
                    // with the label placed at the circle's lower left.
                    g.DrawEllipse(p, pnt.X - r, pnt.Y - r, r * 2 + 1, r * 2 + 1);
                    write(pnt.X - r, pnt.Y + r);
                }
            }
            else if (roi.Sp == Roi.Shape.Cylinder3)
            {
                // The cylinder is drawn as three circles, for the slice at the center and the
                // slices just above and below it.
                for (int z = -1; z <= 1; z++)
                {
                    foreach (Point pnt in trans3dTo2d(roi.Center + new Point3D(0, 0, z)))
                    {
                        g.DrawEllipse(p, pnt.X - r, pnt.Y - r, r * 2 + 1, r * 2 + 1);
                        write(pnt.X - r, pnt.Y + r);
                    }
                }
            }
            else if (roi.Sp == Roi.Shape.Polygon)
            {
                // Each vertex is mapped to its list of screen points, and the i-th point of every
                // list forms one polygon. If the lists differ in length, no polygon is drawn.
                List<List<Point>> pntss = new List<List<Point>>();
                foreach (Point3D pnt3 in roi.Points)
                    pntss.Add(trans3dTo2d(pnt3).ToList());
                if (pntss.Count == 0 || pntss.Any(pnts => pnts.Count != pntss[0].Count))
                    return;
                for (int i = 0; i < pntss[0].Count; i++)
                {
                    List<Point> pnts = new List<Point>();
                    for (int j = 0; j < pntss.Count; j++)
                        pnts.Add(pntss[j][i]);
                    g.DrawPolygon(p, pnts.ToArray());
                    // The label goes at the polygon's leftmost x and lowest y.
                    write(pnts.Min(pnt => pnt.X), pnts.Max(pnt => pnt.Y));
                }
            }
            else if (roi.Sp == Roi.Shape.Box)
            {
                // The box is drawn one slice at a time from the start corner's z to the end
                // corner's z. Each slice maps both corners and draws the rectangle between them,
                // and no label is drawn.
                Point3D st = roi.Points[0], ed = roi.Points[1];
                int zs = st.Z, ze = ed.Z;
                for (int z = zs; z <= ze; z++)
                {
                    st.Z = z;
                    ed.Z = z;
                    Point[] pnts = trans3dTo2d(st), pnte = trans3dTo2d(ed);
                    if (pnts.Length != pnte.Length)
                        return;
                    for (int i = 0; i < pnts.Length; i++)
                    {
                        g.DrawRectangle(p, pnts[i].X, pnts[i].Y, pnte[i].X - pnts[i].X, pnte[i].Y - pnts[i].Y);
                    }
                }
            }
            else if (roi.Sp == Roi.Shape.Line)
            {
                // The two endpoints are mapped, and the i-th points of each are joined. The label
                // is placed at the larger x and y of the pair.
                Point[] pnts1 = trans3dTo2d(roi.Points[0]), pnts2 = trans3dTo2d(roi.Points[1]);
                if (pnts1.Length != pnts2.Length)
                    return;
                for (int i = 0; i < pnts1.Length; i++)
                {
                    g.DrawLine(p, pnts1[i], pnts2[i]);
                    write(Math.Max(pnts1[i].X, pnts2[i].X), Math.Max(pnts1[i].Y, pnts2[i].Y));
                }
            }
            else
            {
                // Any other shape is drawn as a circle of the ROI size around its center, the same
                // as a ball.
                foreach (Point pnt in trans3dTo2d(roi.Center))
                {
                    g.DrawEllipse(p, pnt.X - r, pnt.Y - r, r * 2 + 1, r * 2 + 1);
                    write(pnt.X - r, pnt.Y + r);
                }
            }
        }

        /// <summary>
        /// ROIを描く
        /// </summary>
        /// <param name="g1"></param>
        private void drawRois(Graphics g1)
        {
            // Same loop as at the end of display_classic, with the selected ROI drawn thicker.
            for (int i = 0; i < RoiList.Count; i++)
            {
                var roi = RoiList[i];
                drawRoi(g1, roi, SelectedRoiIndex == i ? 2 : 1);
            }
        }

        string LnRatioText;
        private void showLnRatio(System.Drawing.Graphics g)
        {
            // The table is built only when ROIs with the comments "Lesion" and "Normal" both
            // exist, using the first match of each; otherwise the text is emptied.
            double lesMax = -99999, norMax = -99999, lesMean = -99999, norMean = -99999;
            Roi les = RoiList.Find(r => r.Comment == "Lesion");
            Roi nor = RoiList.Find(r => r.Comment == "Normal");
            if (les != null && nor != null)
            {
                var ma1 = Matrix.GetFloatValues(les, Frame);
                lesMax = ValvivioLib.Max(ma1);
                lesMean = ValvivioLib.Mean(ma1);

                var ma2 = Matrix.GetFloatValues(nor, Frame);
                norMax = ValvivioLib.Max(ma2);
                norMean = ValvivioLib.Mean(ma2);

                // The columns are padded to 7 characters, and the unit falls back to "count" when
                // Matrix.Unit is empty.
                LnRatioText = string.Format("{0,-7}{1,7}{2,7} ({3})\r\n", "", "Max", "Mean", Matrix.Unit != "" ? Matrix.Unit : "count");
                LnRatioText += string.Format("{0,-7}{1,7:0.00}{2,7:0.00}\r\n", "Lesion", lesMax, lesMean);
                LnRatioText += string.Format("{0,-7}{1,7:0.00}{2,7:0.00}\r\n", "Normal", norMax, norMean);
                // The ratios divide lesion by normal. For example, a lesion max of 6.0 against a
                // normal max of 2.0 prints 3.00.
                LnRatioText += string.Format("{0,-7}{1,7:0.00}{2,7:0.00}\r\n", "L/N", lesMax / norMax, lesMean / norMean);
            }
            else
            {
                LnRatioText = "";
            }


            // LnRatioText is refreshed whatever the setting, but the table is drawn only for Top,
            // Middle or Bottom.
            if (chbDrawLN.Text == "Top" || chbDrawLN.Text == "Middle" || chbDrawLN.Text == "Bottom")
            {
                Font f = (Font)miFontOfTable.Tag;
                Brush bs = new SolidBrush(TextColor), bb = new SolidBrush(BgColor);
                System.Drawing.SizeF siz = g.MeasureString(LnRatioText, f);
                // The table is centred over the image area.
                double x = ((float)FullBmp.Width - LEFT - siz.Width) / 2 + LEFT;
                double y;
                switch (chbDrawLN.Text)
                {
                    case "Bottom":
                        // Bottom leaves a gap of half the table's height above the bitmap's lower
                        // edge, and Top leaves the same gap below TOP.
                        y = FullBmp.Height - siz.Height - siz.Height * 0.5;
                        break;
                    case "Middle":
                        y = ((float)FullBmp.Height - siz.Height) / 2;
                        break;
                    default:  // Top
                        y = TOP + siz.Height * 0.5;
                        break;
                }
                // The table is drawn on a background-colored box so the image underneath does not
                // show through the text.
                g.FillRectangle(bb, (float)x, (float)y, siz.Width, siz.Height);
                g.DrawString(LnRatioText, f, bs, (float)x, (float)y);
            }
        }

        /// <summary>
        /// トリミング後のサイズを入力して処理を実行
        /// </summary>
        /// <param name="action">トリミング処理</param>
        private void common_miTrim(Action<int> action)
        {
            // The size prompt defaults to 80 and is limited to 1..512. A null result means the
            // prompt was cancelled, and nothing is trimmed.
            int? n = InputBox.InputInt("The size after trimming", 80, 1, 512);
            if (n == null)
                return;
            action(n.Value);
        }

        void miTrim_Click(object sender, EventArgs e)
        {
            // Each trim variant hands its result volume to replace with -1 as the second argument.
            common_miTrim(i => replace(Matrix.Trim(i), -1));
        }

        void miTrim2_Click(object sender, EventArgs e)
        {
            common_miTrim(i => replace(Matrix.Trim2(i), -1));
        }

        private void btTrimZlower_Click(object sender, EventArgs e)
        {
            common_miTrim(i => replace(Matrix.TrimZ2(i), -1));
        }

        private void miTrimZSymmetric_Click(object sender, EventArgs e)
        {
            common_miTrim(i => replace(Matrix.TrimZ3(i), -1));
        }

        private void miTrimZ_Click(object sender, EventArgs e)
        {
            common_miTrim(i => replace(Matrix.TrimZ(i), -1));
        }

        /// <summary>
        /// 指定したフレーム範囲を切り出して別Windowで表示
        /// </summary>
        void miTrimF_Click(object sender, EventArgs e)
        {
            // The start is limited to 0..Nf-1 and the count to 1..Nf-start, so the range stays
            // inside the frames. For example, with Nf 24 and start 20 the count can be at most 4.
            int? start = InputBox.InputInt("Start frame", 0, 0, Matrix.Nf - 1);
            if (start == null)
                return;
            int startValue = start.Value;

            int? count = InputBox.InputInt("Number of Frames", 1, 1, Matrix.Nf - startValue);
            if (count == null)
                return;

            // The trimmed frames open in a new ViewForm; this form's Matrix is not replaced here.
            new ViewForm(new Volume[] { Matrix.TrimF(startValue, count.Value) }).Show();
        }

        private void miSaveAsPRAformat_Click(object sender, EventArgs e)
        {
            // When Matrix.Fullpath is null, the dialog starts at temp.vol in Constants.TempDir.
            FileInfo fi = new FileInfo(Matrix.Fullpath ?? (Constants.TempDir + "temp.vol"));
            saveFileDialog1.InitialDirectory = fi.Directory.ToString();
            saveFileDialog1.FileName = fi.Name;
            saveFileDialog1.DefaultExt = "vol";
            saveFileDialog1.Filter = "VELLENEX format volume data|*.vol|All Files|*.*";
            DialogResult result = saveFileDialog1.ShowDialog();

            if (result == DialogResult.OK)
                Matrix.SaveAsPRAformat(saveFileDialog1.FileName);
        }

        private void miSaveAsEcat7old_Click(object sender, EventArgs e)
        {
            FileInfo fi = new FileInfo(Matrix.Fullpath ?? (Constants.TempDir + "temp.v"));
            saveFileDialog1.InitialDirectory = fi.Directory.ToString();
            saveFileDialog1.FileName = fi.Name;
            saveFileDialog1.DefaultExt = "v";
            saveFileDialog1.Filter = "v file|*.v|All Files|*.*";
            DialogResult result = saveFileDialog1.ShowDialog();

            if (result == DialogResult.OK)
                Matrix.SaveAsEcat7old(saveFileDialog1.FileName);
        }

        private void miSaveAsEcat7_Click(object sender, EventArgs e)
        {
            FileInfo fi = new FileInfo(Matrix.Fullpath ?? (Constants.TempDir + "temp.v"));
            saveFileDialog1.InitialDirectory = fi.Directory.ToString();
            // The suggested name has "1" appended to the full file name, so scan.v is offered as
            // scan.v1.
            saveFileDialog1.FileName = fi.Name + "1";
            saveFileDialog1.DefaultExt = "v";
            saveFileDialog1.Filter = "v file|*.v|All Files|*.*";
            DialogResult result = saveFileDialog1.ShowDialog();

            if (result == DialogResult.OK)
                Matrix.SaveAsEcat7(saveFileDialog1.FileName);
        }

        private void miSaveAsAnalyze_Click(object sender, EventArgs e)
        {
            saveFileDialog1.Filter = "Analyze7.5|*.hdr|All Files|*.*";
            // Analyze and NEUROSTAT saves share the dialog handling in commonSaveAnalyzeNeurostat
            // and differ only in their filter and save call.
            Action<string> a = (str => Matrix.SaveAsAnalyze(str));
            commonSaveAnalyzeNeurostat(a);
        }

        private void miSaveAsNeurostat_Click(object sender, EventArgs e)
        {
            saveFileDialog1.Filter = "NEUROSTAT format|*.hdr|All Files|*.*";
            Action<string> a = (str => Matrix.SaveAsNeurostat(str, false));
            commonSaveAnalyzeNeurostat(a);
        }

        private void commonSaveAnalyzeNeurostat(Action<string> a)
        {
            // The dialog starts in the volume's own folder, with its file name minus the
            // extension.
            saveFileDialog1.InitialDirectory = System.IO.Path.GetDirectoryName(Matrix.Fullpath);
            saveFileDialog1.FileName = System.IO.Path.GetFileNameWithoutExtension(Matrix.Fullpath);
            saveFileDialog1.DefaultExt = "";
            DialogResult result = saveFileDialog1.ShowDialog();

            if (result == DialogResult.OK)
            {
                string fullpath = saveFileDialog1.FileName;
                string ext = Path.GetExtension(fullpath);
                // The chosen extension is stripped, so brain.hdr is passed to the save action as
                // brain.
                string base_ = fullpath.Substring(0, fullpath.Length - ext.Length);

                a(base_);
            }
        }

    }
}
