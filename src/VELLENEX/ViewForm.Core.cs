/*
 * Holds the viewer's central state and its drawing path. The constructor wraps each Volume in a
 * VolumeEx (history, colour table, display range), fills the list and combo boxes while
 * updatingControls holds off drawing, then picks zoom and the tile grid. display() resyncs with
 * the current volume, recentres on a plane change and dispatches by display_mode. display_new
 * colours every tile of Cells into FullBmp, and redraw copies it onto panelMain. Edits go through
 * replace, undo and redo, each followed by volumeChanged. VolumeExs, lbVolumes and
 * CurrentVolumeNumber share one index.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace VELLENEX
{
    /// <summary>
    /// ViewForm の中核: コンストラクタ、表示中ボリュームと履歴、タイル、カラーテーブル、描画の入口。
    /// </summary>
    public partial class ViewForm : Form
    {
        #region 変数・プロパティー

        /// <summary>
        /// ボリュームごとの履歴と表示設定（lbVolumes と同じ並び）
        /// </summary>
        private List<VolumeEx> VolumeExs;

        /// <summary>
        /// 表示中のボリューム（現在のボリュームの履歴上の現在値）
        /// </summary>
        private Volume Matrix
        {
            // Read again on every access, so after replace, undo or a change of
            // CurrentVolumeNumber it yields the new volume. display_new copies it into a local
            // once, so one pass draws a single volume.
            get { return VolumeExs[CurrentVolumeNumber].Current; }
        }

        /// <summary>
        /// ROIs of this view; SelectedRoiIndex indexes into this list.
        /// </summary>
        private List<Roi> RoiList = new List<Roi>();
        /// <summary>
        /// 選択中の ROI の番号。-1 は選択なし。
        /// </summary>
        private int SelectedRoiIndex = -1;
        /// <summary>
        /// 多角形 ROI を描いている間の画面上の頂点
        /// </summary>
        private List<Point> PolygonVertexes = new List<Point>();

        /// <summary>
        /// 画像の外を指したときの座標
        /// </summary>
        private static readonly Point3D OutOfRangeP3D = new Point3D(-1, -1, -1);
        /// <summary>
        /// Floating-point counterpart of OutOfRangeP3D, with the same -1 components.
        /// </summary>
        private static readonly PointD3D OutOfRangePD3D = new PointD3D(-1, -1, -1);

        /// <summary>
        /// 0: タイル表示 (display_classic)、1: 中心・拡大率で切り出す表示 (display_new)
        /// </summary>
        private int display_mode = 0;
        private float _zoom = 1;
        /// <summary>
        /// タイルの列数と行数 (Cells[TileX, TileY])
        /// </summary>
        private int TileX = 1, TileY = 1;
        private string TitleFormat = "<STUDY_DATE> <PATIENT_NAME> <AGE> <SEX> <PATIENT_ID><br><TRACER> <DOSAGE> <ISOTOPE_NAME> <BW>";

        /// <summary>
        /// コントロールへの値の設定中は描画しない
        /// </summary>
        private bool updatingControls;
        /// <summary>
        /// 前回描画した断面 (0:axi 1:cor 2:sag)。変わったら center と cellSize を取り直す。
        /// </summary>
        private int lastPlane = -1;

        /// <summary>
        /// スケールバーとカラーテーブル長の基準。多ボリューム合成時はボリューム0、それ以外は表示中のボリューム。
        /// </summary>
        private Color[] ColorTableZero
        {
            get { return VolumeExs[btMul.Checked ? 0 : CurrentVolumeNumber].ColorTable; }
        }

        #endregion

        /// <summary>
        /// Order matters: VolumeExs and CurrentVolumeNumber must be set before anything reads
        /// Matrix, and the brush mask is sized from Matrix.
        /// </summary>
        public ViewForm(Volume[] volumes)
        {
            InitializeComponent();
            fillClutMenu();

            VolumeExs = new List<VolumeEx>();
            foreach (Volume v in volumes)
            {
                var ve = new VolumeEx(v);
                // Every volume starts with the colour table named in the configuration.
                ve.SetColorTable(Config.ClutFilename);
                // 初期スケールの上限はボリュームの最大値
                float max = ValvivioLib.Max(v.Vd);
                // Max is raised only when the volume's largest value exceeds the starting Min. An
                // empty Vd gives NaN, and NaN > Min is false, so VolumeEx's own range is kept
                // then.
                if (max > ve.Min) ve.Max = max;
                VolumeExs.Add(ve);
            }
            CurrentVolumeNumber = 0;

            // The brush mask has one entry per voxel of the shown volume; volumeChanged replaces
            // it when the voxel count changes.
            BrRoi = new BrushRoi(Matrix);
            setDefaultFont();

            // フォームの位置と大きさ（タイル数の自動決定の前に決める）
            this.StartPosition = FormStartPosition.Manual;
            if (Config.ViewFormIsMaximumAtFirst)
            {
                this.Bounds = Screen.PrimaryScreen.WorkingArea;
                this.WindowState = FormWindowState.Maximized;
            }
            else
            {
                this.Location = new Point(Config.ViewFormLeftTopX, Config.ViewFormLeftTopY);
                this.Size = new Size(Config.ViewFormWidth, Config.ViewFormHeight);
            }
            if (Matrix.Fullpath != null) this.Text = Path.GetFileName(Matrix.Fullpath);

            // While this flag is set, display() returns at once, so filling the list, which raises
            // SelectedIndexChanged, does not draw. display would also stop here because Cells is
            // still null.
            updatingControls = true;
            lbVolumes.Items.Clear();
            for (int i = 0; i < volumes.Length; i++)
                lbVolumes.Items.Add(volumes[i].Fullpath != null ? Path.GetFileName(volumes[i].Fullpath) : "Volume " + i);
            lbVolumes.SelectedIndex = 0;
            fillFrames();
            fillComboBoxes();
            updatingControls = false;

            // Runs after the form size is fixed, because an automatic tile count is measured from
            // panelMother's client area. This call also creates Cells, which display needs.
            setDefaultMagTileXTileY();

            // The default tools are selected through their own click handlers, so those handlers
            // must accept null sender and arguments.
            btSelectingMouse_Click(null, null);
            btNormalRoi_Click(null, null);
            updateFilterList();
            // The form receives key events before the focused control does.
            KeyPreview = true;
        }

        /// <summary>
        /// cbFrames にフレーム番号を入れ、前の選択を残す（範囲外なら0）
        /// </summary>
        private void fillFrames()
        {
            int nf = Matrix.Nf;
            // Nothing is rebuilt when the frame count already matches and a frame is selected.
            // This keeps the current frame and avoids raising selection events.
            if (cbFrames.Items.Count == nf && cbFrames.SelectedIndex >= 0) return;
            int old = cbFrames.SelectedIndex;
            // The previous flag is restored rather than cleared, so a call made while the
            // constructor has drawing held off leaves it held off.
            bool u = updatingControls;
            updatingControls = true;
            cbFrames.Items.Clear();
            for (int i = 0; i < nf; i++) cbFrames.Items.Add(i.ToString());
            // Keeps the old frame when it still exists. For example, frame 7 of a 10-frame volume
            // falls back to 0 when a 5-frame volume is shown.
            cbFrames.SelectedIndex = old >= 0 && old < nf ? old : 0;
            updatingControls = u;
        }

        /// <summary>
        /// ROI 関係のコンボボックスの選択肢（描画コードが調べる文字列）
        /// </summary>
        private void fillComboBoxes()
        {
            if (cbRoiShape.Items.Count == 0)
            {
                // 0,1,2 は axi/cor/sag の円 (btAxi/btCor/btSag_Click が番号で選ぶ)
                cbRoiShape.Items.AddRange(new object[] { "CircleA", "CircleC", "CircleS", "Ball", "Sphere", "Cylinder3" });
            }
            // Selections are only set where none exists yet, so repeated calls keep the user's
            // choices.
            if (cbRoiShape.SelectedIndex < 0) cbRoiShape.SelectedIndex = 0;

            if (cbRoiAppearance.Items.Count == 0)
            {
                cbRoiAppearance.Items.AddRange(new object[] { "None", "Minimal", "SerialNo", "Text", "Max,Mean", "SerialNo,Text", "SerialNo,Text,Max,Mean" });
            }
            // Defaults are found by their text, so reordering the items does not change which
            // entry is chosen.
            if (cbRoiAppearance.SelectedIndex < 0) cbRoiAppearance.SelectedIndex = cbRoiAppearance.Items.IndexOf("SerialNo,Text");

            if (chbDrawLN.Items.Count == 0)
            {
                chbDrawLN.Items.AddRange(new object[] { "None", "Top", "Middle", "Bottom" });
            }
            if (chbDrawLN.SelectedIndex < 0) chbDrawLN.SelectedIndex = chbDrawLN.Items.IndexOf("Top");

            if (cbRoiSize.Items.Count == 0)
            {
                // 文字列の変更でサイズの案内が出るので、初期値の設定中は外しておく
                cbRoiSize.TextChanged -= cbRoiSize_TextChanged;
                // Offers sizes 1 to 10 and starts at 3.
                for (int i = 1; i <= 10; i++) cbRoiSize.Items.Add(i.ToString());
                cbRoiSize.Text = "3";
                cbRoiSize.TextChanged += cbRoiSize_TextChanged;
            }
        }

        #region カラーテーブル・スケール

        private Color getColor(int index)
        {
            // Entry 0 of the table also serves as the background colour in display_new.
            return VolumeExs[CurrentVolumeNumber].ColorTable[index];
        }

        /// <summary>
        /// 表示中のボリュームのカラーテーブルを 0xRRGGBB の並びで返す
        /// </summary>
        private int[] getRgbTable()
        {
            Color[] table = VolumeExs[CurrentVolumeNumber].ColorTable;
            int[] rgb = new int[table.Length];
            for (int i = 0; i < table.Length; i++)
                rgb[i] = (table[i].R << 16) | (table[i].G << 8) | table[i].B;
            return rgb;
        }

        /// <summary>
        /// vol = -1 は表示中のボリューム
        /// </summary>
        private double getMax(int vol)
        {
            return VolumeExs[vol == -1 ? CurrentVolumeNumber : vol].Max;
        }

        private double getMin(int vol)
        {
            return VolumeExs[vol == -1 ? CurrentVolumeNumber : vol].Min;
        }

        private void setMax(double value, int vol)
        {
            VolumeExs[vol == -1 ? CurrentVolumeNumber : vol].Max = value;
        }

        private void setMin(double value, int vol)
        {
            VolumeExs[vol == -1 ? CurrentVolumeNumber : vol].Min = value;
        }

        #endregion

        #region 描画

        /// <summary>
        /// 全体を描き直す
        /// </summary>
        public void display()
        {
            // Returns early while controls are being filled, before the tile grid exists, or when
            // Frame is below zero.
            if (updatingControls || VolumeExs == null || Cells == null || Frame < 0) return;
            // lbVolumes で大きさやフレーム数の違うボリュームに切り替えた場合にも合わせる
            volumeChanged();

            int plane = btAxi.Checked ? 0 : btCor.Checked ? 1 : 2;
            // lastPlane starts at -1, so the first display always sets the centre and tile size.
            if (plane != lastPlane)
            {
                lastPlane = plane;
                resetCenter();
            }

            lblFirstSlice.Text = string.Format("First slice: {0}", Cells[0, 0].SlicePosition);
            // display_mode 0 draws classic tiles; any other value uses display_new with a full
            // redraw.
            if (display_mode == 0)
                display_classic();
            else
                display_new(null, true);
        }

        /// <summary>
        /// イベントハンドラとしても使う display
        /// </summary>
        public void display(object sender, EventArgs e)
        {
            display();
        }

        /// <summary>
        /// 表示面の横・縦に当たるボリュームの画素数
        /// </summary>
        private Size planeSize()
        {
            Volume v = Matrix;
            // Axial shows x by y, coronal x by z, and sagittal y by z. A 128×128×64 volume is
            // therefore 128×64 in coronal view.
            if (btAxi.Checked) return new Size(v.Nx, v.Ny);
            if (btCor.Checked) return new Size(v.Nx, v.Nz);
            return new Size(v.Ny, v.Nz);
        }

        /// <summary>
        /// 表示面の中心とタイルの大きさを今のボリュームと拡大率から決め直す
        /// </summary>
        private void resetCenter()
        {
            Size s = planeSize();
            // The centre is in voxel units on the shown plane. The tile size is the plane size
            // times Zoom, rounded, and at least 1: a 128×64 plane at Zoom 1.5 gives 192×96.
            center = new PointF(s.Width / 2f, s.Height / 2f);
            cellSize = new Size(Math.Max(1, (int)(s.Width * Zoom + 0.5)), Math.Max(1, (int)(s.Height * Zoom + 0.5)));
        }

        /// <summary>
        /// 新表示モード。各タイルは cellSize の大きさで、center を中心に Zoom 倍で切り出した断面を描く。
        /// full = false のときは cells に挙げたタイル（列, 行）だけを描き直す。
        /// </summary>
        unsafe void display_new(List<Point> cells, bool full)
        {
            if (VolumeExs == null || Cells == null || Frame < 0) return;
            Volume v = Matrix;
            // Entry 0 of the colour table is the background, and lines and text use its RGB
            // inverse, so a black background gets white text.
            BgColor = getColor(0);
            LineColor = TextColor = Color.FromArgb(255, 255 - BgColor.R, 255 - BgColor.G, 255 - BgColor.B);

            int frame = Frame;
            // A tile size of zero or less is recomputed before it is used for bitmap sizes.
            if (cellSize.Width <= 0 || cellSize.Height <= 0) resetCenter();
            int cw = cellSize.Width, ch = cellSize.Height;
            // The whole image is the tile grid plus LEFT and TOP margins.
            int fullNx = cw * TileX + LEFT;
            int fullNy = ch * TileY + TOP;

            // A new bitmap starts blank, so it forces a full redraw.
            if (FullBmp == null || FullBmp.Width != fullNx || FullBmp.Height != fullNy)
            {
                FullBmp = new Bitmap(fullNx, fullNy, PixelFormat.Format32bppRgb);
                full = true;
            }
            // On a full redraw, or when no cells are given, every tile is redrawn in row order.
            if (full || cells == null)
            {
                cells = new List<Point>();
                for (int y = 0; y < TileY; y++)
                    for (int x = 0; x < TileX; x++) cells.Add(new Point(x, y));
            }

            panelMain.Width = fullNx;
            panelMain.Height = fullNy;

            Graphics g1 = Graphics.FromImage(FullBmp);
            if (full) g1.FillRectangle(new SolidBrush(BgColor), 0, 0, fullNx, fullNy);

            // 画面の横・縦・断面方向に当たるボリュームの軸
            int plane = btAxi.Checked ? 0 : btCor.Checked ? 1 : 2;
            Size ps = planeSize();
            // maxPos is the number of slices along the axis normal to the plane.
            int maxPos = plane == 0 ? v.Nz : plane == 1 ? v.Ny : v.Nx;
            bool mask = miMask.Checked;
            bool mul = btMul.Checked;

            double min = getMin(-1);
            int[] rgbTable = getRgbTable();
            // Maps min..max onto table indices. With min 0, max 100 and 256 entries, 50 maps to
            // 128, and 100 gives 256, which is clamped to 255.
            double coefficient = 1.0 / (getMax(-1) - min) * rgbTable.Length;
            double[] coefficients = new double[VolumeExs.Count];
            for (int i = 0; i < VolumeExs.Count; i++)
                coefficients[i] = 1.0 / (getMax(i) - getMin(i)) * VolumeExs[i].ColorTable.Length;
            // Out-of-range pixels get the background colour, packed the same way as the table
            // entries.
            int bg = (BgColor.R << 16) | (BgColor.G << 8) | BgColor.B;

            // One tile bitmap is reused for every cell and disposed when the loop ends.
            using (Bitmap tile = new Bitmap(cw, ch, PixelFormat.Format32bppRgb))
            {
                foreach (Point c in cells)
                {
                    // Cells outside the current grid are skipped.
                    if (c.X < 0 || c.Y < 0 || c.X >= TileX || c.Y >= TileY) continue;
                    Cell cell = Cells[c.X, c.Y];
                    int pos = cell.SlicePosition, f = frame;
                    // In dynamic mode every tile shows the slice of Cells[0,0], and a tile's
                    // offset from it becomes its frame. A tile at 13 with the first at 10 shows
                    // frame 3; frames that do not exist become -1 and are drawn as background.
                    if (btDyn.Checked)
                    {
                        // 動態モードではタイルごとにフレームを進める
                        pos = Cells[0, 0].SlicePosition;
                        f = cell.SlicePosition - Cells[0, 0].SlicePosition;
                        if (f < 0 || v.Nf <= f) f = -1;
                    }

                    BitmapData data = tile.LockBits(new Rectangle(0, 0, cw, ch), ImageLockMode.WriteOnly, PixelFormat.Format32bppRgb);
                    for (int yin = 0; yin < ch; yin++)
                    {
                        // Rows are addressed through Stride, since a bitmap row may be longer than
                        // the pixels it holds.
                        int* ipos = (int*)((byte*)data.Scan0 + yin * data.Stride);
                        // Screen pixel to voxel: the tile centre maps to center, and each screen
                        // pixel steps 1/Zoom voxels. With Zoom 2, ch 256 and center.Y 64, row 0
                        // maps to 0 and row 255 to 127.5, which is voxel row 127.
                        double vy = center.Y + (yin - ch / 2) / Zoom;
                        for (int xin = 0; xin < cw; xin++)
                        {
                            double vx = center.X + (xin - cw / 2) / Zoom;
                            int h = (int)Math.Floor(vx), w = (int)Math.Floor(vy);
                            // Bounds are checked here, before any address is taken.
                            if (f < 0 || pos < 0 || maxPos <= pos || h < 0 || w < 0 || h >= ps.Width || w >= ps.Height)
                            {
                                ipos[xin] = bg;
                                continue;
                            }
                            // Axial reads (h, w, pos), coronal (h, pos, w) and sagittal (pos, h,
                            // w).
                            int address = plane == 0 ? v.GetVAddressBoarderCheckless(h, w, pos, f)
                                        : plane == 1 ? v.GetVAddressBoarderCheckless(h, pos, w, f)
                                        : v.GetVAddressBoarderCheckless(pos, h, w, f);
                            if (!mul)
                            {
                                // With the mask on, voxels where the brush mask is nonzero take
                                // table entry 0, the background colour.
                                int index = mask && BrRoi.V[address] != 0 ? 0 : (int)((v.GetFloatValue(address) - min) * coefficient);
                                if (index > rgbTable.Length - 1) index = rgbTable.Length - 1;
                                else if (index < 0) index = 0;
                                ipos[xin] = rgbTable[index];
                            }
                            else
                            {
                                // Adds each volume's colour, weighted by the tile's blend rate,
                                // and caps every channel at 255. The address comes from the shown
                                // volume, so mixing expects all volumes to share its layout.
                                double sumr = 0, sumg = 0, sumb = 0;
                                for (int i = 0; i < VolumeExs.Count; i++)
                                {
                                    // Volumes with a zero rate add nothing and are skipped. By
                                    // default only one volume per column has a nonzero rate.
                                    if (cell.BrendRates[i] == 0) continue;
                                    Color[] table = VolumeExs[i].ColorTable;
                                    int index = (int)((VolumeExs[i].Current.GetFloatValue(address) - getMin(i)) * coefficients[i]);
                                    if (index > table.Length - 1) index = table.Length - 1;
                                    else if (index < 0) index = 0;
                                    sumr += cell.BrendRates[i] * table[index].R;
                                    sumg += cell.BrendRates[i] * table[index].G;
                                    sumb += cell.BrendRates[i] * table[index].B;
                                }
                                ipos[xin] = ((int)Math.Min(sumr, 255) << 16) + ((int)Math.Min(sumg, 255) << 8) + (int)Math.Min(sumb, 255);
                            }
                        }
                    }
                    // The bits must be unlocked before the tile can be drawn into FullBmp.
                    tile.UnlockBits(data);
                    g1.DrawImageUnscaled(tile, LEFT + c.X * cw, TOP + c.Y * ch);
                }
            }

            // The grid is drawn on every pass; the scale, title, ROIs and ratios are drawn only on
            // a full redraw.
            if (miGrid.Checked) drawGrid(g1);
            if (full)
            {
                drawScale(g1);
                drawTitle(g1);
                drawRois(g1);
                showLnRatio(g1);
            }
            g1.Dispose();

            // The panels take the background colour, so the area around the image matches it.
            panelMain.BackColor = panelMother.BackColor = BgColor;
            redraw();
        }

        /// <summary>
        /// 作成済みの全体画像を panelMain に写し、その Graphics を返す（呼び出し側が重ね描きに使う）
        /// </summary>
        private Graphics redraw()
        {
            Graphics g = panelMain.CreateGraphics();
            // Drawing through CreateGraphics is not kept by the panel; FullBmp remains as the copy
            // to paint again.
            if (FullBmp != null) g.DrawImageUnscaled(FullBmp, 0, 0);
            return g;
        }

        #endregion

        #region 置き換え・やり直し

        /// <summary>
        /// vol 番目（-1 は表示中）のボリュームを v に置き換え、履歴に積んで描き直す
        /// </summary>
        private void replace(Volume v, int vol)
        {
            // The replacement becomes the new current state of that volume's history, after which
            // the mask, frame list and centre are matched to it and redrawn.
            VolumeExs[vol == -1 ? CurrentVolumeNumber : vol].Replace(v);
            volumeChanged();
            display();
        }

        private void replace(Volume v)
        {
            replace(v, -1);
        }

        private bool undo()
        {
            // Unlike redo, this does not redraw. The caller uses the result to decide whether to
            // call display.
            bool changed = VolumeExs[CurrentVolumeNumber].Undo();
            if (changed) volumeChanged();
            return changed;
        }

        private void redo()
        {
            if (VolumeExs[CurrentVolumeNumber].Redo())
            {
                volumeChanged();
                display();
            }
        }

        /// <summary>
        /// 表示中のボリュームの大きさが変わったときに、マスク・フレーム一覧・中心を合わせる
        /// </summary>
        private void volumeChanged()
        {
            // The mask is rebuilt only when the voxel count changes; a volume with a different
            // shape but the same count keeps the old mask.
            if (BrRoi == null || BrRoi.V.Length != Matrix.Length) BrRoi = new BrushRoi(Matrix);
            fillFrames();
            Size s = planeSize();
            // The centre is reset only when it falls outside the new plane, so panning survives a
            // switch between volumes of the same size.
            if (center.X >= s.Width || center.Y >= s.Height) resetCenter();
        }

        #endregion

        #region タイル

        /// <summary>
        /// タイルを作り直す。tileX, tileY が -1 なら今の数のまま。
        /// 先頭のスライスは今の Cells[0,0] のまま、以後 step ずつ進める。flag は使わない。
        /// </summary>
        private void initCells(int tileX, int tileY, bool flag, int step)
        {
            if (tileX == -1) tileX = TileX;
            if (tileY == -1) tileY = TileY;
            // The first tile keeps its slice across rebuilds and starts at 0 when no grid exists
            // yet.
            int first = Cells != null ? Cells[0, 0].SlicePosition : 0;

            var cells = new Cell[tileX, tileY];
            int count = VolumeExs.Count;
            for (int j = 0; j < tileY; j++)
            {
                for (int i = 0; i < tileX; i++)
                {
                    // 混合割合の既定値: 列 i はボリューム i % count だけを見せる（単一表示では使わない）
                    var rates = new List<double>();
                    // Column i shows volume i % count. With 3 volumes and 4 columns, the columns
                    // show volumes 0, 1, 2 and 0.
                    for (int k = 0; k < count; k++) rates.Add(k == i % count ? 1.0 : 0.0);
                    // Slices advance in row order. With 4 columns, step 1 and a first slice of 10,
                    // cell (1, 2) gets 10 + (2·4 + 1) = 19.
                    cells[i, j] = new Cell() { SlicePosition = first + (j * tileX + i) * step, Text = "", BrendRates = rates };
                }
            }
            Cells = cells;
            TileX = tileX;
            TileY = tileY;

            Size s = planeSize();
            // Same tile size rule as resetCenter, but the centre is left where it is.
            cellSize = new Size(Math.Max(1, (int)(s.Width * Zoom + 0.5)), Math.Max(1, (int)(s.Height * Zoom + 0.5)));
        }

        private void initCells(int tileX, int tileY)
        {
            initCells(tileX, tileY, false, 1);
        }

        /// <summary>
        /// 全タイルのスライス位置を delta だけずらす
        /// </summary>
        private void ChangeSlicePositions(int delta)
        {
            foreach (Cell cell in Cells)
                cell.SlicePosition += delta;
        }

        /// <summary>
        /// 表示領域に収まるタイルの列数(X)と行数(Y)。スライス数より多い行は作らない。
        /// </summary>
        private Point getOptimumTileXY()
        {
            Size s = planeSize();
            Size area = panelMother.ClientSize;
            int w = Math.Max(1, (int)(s.Width * Zoom + 0.5));
            int h = Math.Max(1, (int)(s.Height * Zoom + 0.5));
            // Columns and rows are whole tiles fitting beside and below the margins, and there is
            // at least one of each.
            int x = Math.Max(1, (area.Width - LEFT) / w);
            int y = Math.Max(1, (area.Height - TOP) / h);

            Volume v = Matrix;
            // The count is frames in dynamic mode, otherwise the slices along the normal of the
            // plane.
            int slices = btDyn.Checked ? v.Nf : btAxi.Checked ? v.Nz : btCor.Checked ? v.Ny : v.Nx;
            if (x > slices) x = slices;
            // Rows needed to show every slice, rounded up. With 64 slices and 10 columns that is 7
            // rows, so a panel with room for 9 rows gets 7.
            int rows = (slices + x - 1) / x;
            if (y > rows) y = rows;
            return new Point(x, y);
        }

        /// <summary>
        /// 拡大率とタイル配置の既定値。多ボリューム表示 (btMul) では列ごとに1つのボリュームを並べ、行でスライスを進める。
        /// </summary>
        private void setDefaultMagTileXTileY()
        {
            Size s = planeSize();
            if (Config.Zoom > 0)
                Zoom = Config.Zoom;
            else
                Zoom = Math.Max(s.Width, s.Height) >= 512 ? 0.5f : Math.Max(1, 256 / Math.Max(s.Width, s.Height));

            if (btMul.Checked && VolumeExs.Count > 1)
            {
                int n = VolumeExs.Count;
                // Rows that fit the panel height, from 1 up to 8.
                int rows = Math.Max(1, Math.Min((panelMother.ClientSize.Height - TOP) / Math.Max(1, (int)(s.Height * Zoom)), 8));
                initCells(n, rows, false, 1);
                // 同じ行は同じスライス
                int first = Cells[0, 0].SlicePosition;
                // Slices are reassigned so that each row shows one slice across all volumes and
                // the next row moves one slice on.
                for (int j = 0; j < rows; j++)
                    for (int i = 0; i < n; i++) Cells[i, j].SlicePosition = first + j;
            }
            else if (Config.TileX > 0 && Config.TileY > 0)
            {
                initCells(Config.TileX, Config.TileY, false, 1);
            }
            else
            {
                Point p = getOptimumTileXY();
                initCells(p.X, p.Y, false, 1);
            }
            resetCenter();
        }

        #endregion

        #region フォント

        /// <summary>
        /// 既定のフォント (Classical)
        /// </summary>
        private void setDefaultFont()
        {
            // Each font is kept in the Tag of its menu item.
            miFontOfScale.Tag = new Font("Arial", 9f);
            miFontOfTitle.Tag = new Font("Arial", 11f, FontStyle.Bold);
            miFontOfTable.Tag = new Font(FontFamily.GenericMonospace, 10f);
            miFontOfRoi.Tag = new Font("Arial", 9f);
            miFontOfSerialNumber.Tag = new Font("Arial", 8f);
        }

        /// <summary>
        /// もう一つの既定のフォント (Cool)
        /// </summary>
        private void setDefaultFont2()
        {
            miFontOfScale.Tag = new Font("Verdana", 9f, FontStyle.Bold);
            miFontOfTitle.Tag = new Font("Verdana", 12f, FontStyle.Bold | FontStyle.Italic);
            miFontOfTable.Tag = new Font(FontFamily.GenericMonospace, 11f, FontStyle.Bold);
            miFontOfRoi.Tag = new Font("Verdana", 9f, FontStyle.Bold);
            miFontOfSerialNumber.Tag = new Font("Verdana", 8f, FontStyle.Bold);
        }

        #endregion

        /// <summary>
        /// カラーテーブルのメニュー: Constants.ClutDir にあるファイル(.csv または画像、VolumeEx.SetColorTable が読む形式)を並べる
        /// </summary>
        private void fillClutMenu()
        {
            // Without the folder the menu simply stays empty.
            if (!System.IO.Directory.Exists(Constants.ClutDir)) return;
            var files = new System.IO.DirectoryInfo(Constants.ClutDir).GetFiles();
            // Ordinal order compares character codes, so for example upper-case names come before
            // lower-case ones.
            System.Array.Sort(files, (a, b) => string.CompareOrdinal(a.Name, b.Name));
            foreach (var fi in files)
            {
                // The item text is the bare file name, which miClutItem_Click passes on to
                // SetColorTable.
                var item = new System.Windows.Forms.ToolStripMenuItem(fi.Name);
                item.Click += new System.EventHandler(this.miClutItem_Click);
                this.miClut.DropDownItems.Add(item);
            }
        }

        /// <summary>
        /// The item text is the file name in ClutDir; it becomes the colour table of the volume shown.
        /// </summary>
        private void miClutItem_Click(object sender, System.EventArgs e)
        {
            VolumeExs[CurrentVolumeNumber].SetColorTable(((System.Windows.Forms.ToolStripMenuItem)sender).Text);
            display(null, null);
        }

        private void lbVolumes_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // -1 while the list is being cleared or filled; the current volume is kept then.
            if (lbVolumes.SelectedIndex < 0) return;
            CurrentVolumeNumber = lbVolumes.SelectedIndex;
            display(null, null);
        }

        /// <summary>
        /// Tool > Shift/Rotate...: shows the Shift/Rotation group (tab "Image correction") of the tool box.
        /// </summary>
        private void miShiftRotate_Click(object sender, System.EventArgs e)
        {
            panelLeftSide.Visible = miToolbox.Checked = true;
            tabControl2.SelectedTab = tabPage6;
        }
    }
}
