/*
 * Mouse, tool and menu handling for the image view, which shows a volume as a grid of tiles
 * (Cells), each tile showing one slice. The trans2dTo3d and trans3dTo2d pairs convert between
 * picture-box pixels and voxel coordinates. Which pair is used depends on display_mode and on
 * which view button (axial, coronal, sagittal) is checked. The pbMain event handlers record the
 * pressed button and the start position in shared fields, then forward to the PbMainMouse*Action
 * delegates. Each tool button swaps those delegates, so the active tool decides what a click or
 * drag does. Menu handlers mostly build a new volume from Matrix, pass it to replace and redraw
 * with display.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
namespace VELLENEX
{
    public partial class ViewForm : Form
    {
        #region Utility methods for view form
        /// <summary>
        /// Maps a screen pixel to a voxel, or to OutOfRangeP3D when it falls in the margins or past
        /// the last tile.
        /// </summary>
        private Point3D trans2dTo3d(Point p2)
        {
            // Mode 0 is the fixed tiled layout: each tile is one full slice scaled by Zoom, laid
            // side by side with no panning.
            if (display_mode == 0)
            {
                Point3D p3;
                if (p2.X < LEFT || p2.Y < TOP) return OutOfRangeP3D;
                // Screen pixels are shifted by the LEFT and TOP margins.
                p2.Offset(-LEFT, -TOP);
                if (btAxi.Checked) //axi
                {
                    // In-plane coordinates are rounded and wrapped per slice, while the tile index
                    // is truncated. For example, with Zoom 2, Nx 128 and X 300 the voxel is 150 %
                    // 128 = 22 in tile 1.
                    p3.X = (int)((double)p2.X / Zoom + 0.5) % Matrix.Nx;
                    p3.Y = (int)((double)p2.Y / Zoom + 0.5) % Matrix.Ny;
                    var tileX = (int)((double)p2.X / Zoom / Matrix.Nx);
                    var tileY = (int)((float)p2.Y / Zoom / Matrix.Ny);
                    if (tileX >= TileX || tileY >= TileY) return OutOfRangeP3D;
                    // The through-plane coordinate comes from the slice the clicked tile shows,
                    // not from the pixel.
                    p3.Z = Cells[tileX, tileY].SlicePosition;
                }
                else if (btCor.Checked) //cor
                {
                    // Coronal tiles are Nx wide and Nz high, so the pixel row gives Z and the tile
                    // gives Y.
                    p3.X = (int)((double)p2.X / Zoom + 0.5) % Matrix.Nx;
                    p3.Z = (int)((double)p2.Y / Zoom + 0.5) % Matrix.Nz;
                    var tileX = (int)((double)p2.X / Zoom / Matrix.Nx);
                    var tileY = (int)((float)p2.Y / Zoom / Matrix.Nz);
                    if (tileX >= TileX || tileY >= TileY) return OutOfRangeP3D;
                    p3.Y = Cells[tileX, tileY].SlicePosition;
                }
                else //sag
                {
                    // Sagittal tiles are Ny wide and Nz high, so the pixel column gives Y and the
                    // tile gives X.
                    p3.Y = (int)((double)p2.X / Zoom + 0.5) % Matrix.Ny;
                    p3.Z = (int)((double)p2.Y / Zoom + 0.5) % Matrix.Nz;
                    var tileX = (int)((double)p2.X / Zoom / Matrix.Ny);
                    var tileY = (int)((float)p2.Y / Zoom / Matrix.Nz);
                    if (tileX >= TileX || tileY >= TileY) return OutOfRangeP3D;
                    p3.X = Cells[tileX, tileY].SlicePosition;
                }
                return p3;
            }
            else
            {
                // Other modes use the floating-point mapping and truncate each coordinate toward
                // zero.
                var p = trans2dTo3d_new(p2);
                return new Point3D((int)p.X, (int)p.Y, (int)p.Z);
            }
        }
        /// <summary>
        /// Same mapping as trans2dTo3d but with fractional results. Only the axial branch follows
        /// the panned and zoomed cell layout, using center and cellSize.
        /// </summary>
        private PointD3D trans2dTo3d_new(Point p2)
        {
            if (p2.X < LEFT || p2.Y < TOP) return OutOfRangePD3D;
            p2.Offset(-LEFT, -TOP);
            PointD3D p3;
            if (btAxi.Checked) //axi
            {
                // Whole cells are located by integer division of the margin-relative pixel by the
                // cell size.
                var column = p2.X / cellSize.Width;
                var row = p2.Y / cellSize.Height;
                if (column >= TileX || row >= TileY)
                {
                    return OutOfRangePD3D;
                }
                var offsetX = p2.X % cellSize.Width;
                var offsetY = p2.Y % cellSize.Height;
                // The pixel's distance from the cell's middle is divided by Zoom and added to
                // center. For example, with cell width 256, Zoom 2, center.X 64 and offsetX 200,
                // the result is 64 + (200 - 128) / 2 = 100.
                p3.X = center.X + (offsetX - cellSize.Width / 2) / Zoom;
                p3.Y = center.Y + (offsetY - cellSize.Height / 2) / Zoom;
                p3.Z = Cells[column, row].SlicePosition;
            }
            else if (btCor.Checked) //cor
            {
                // Coronal and sagittal still use the fixed tile arithmetic of display mode 0,
                // stored as whole numbers.
                p3.X = (int)((double)p2.X / Zoom + 0.5) % Matrix.Nx;
                p3.Z = (int)((double)p2.Y / Zoom + 0.5) % Matrix.Nz;
                var tileX = (int)((double)p2.X / Zoom / Matrix.Nx);
                var tileY = (int)((float)p2.Y / Zoom / Matrix.Nz);
                if (tileX >= TileX || tileY >= TileY) return OutOfRangePD3D;
                p3.Y = Cells[tileX, tileY].SlicePosition;
            }
            else //sag
            {
                p3.Y = (int)((double)p2.X / Zoom + 0.5) % Matrix.Ny;
                p3.Z = (int)((double)p2.Y / Zoom + 0.5) % Matrix.Nz;
                var tileX = (int)((double)p2.X / Zoom / Matrix.Ny);
                var tileY = (int)((float)p2.Y / Zoom / Matrix.Nz);
                if (tileX >= TileX || tileY >= TileY) return OutOfRangePD3D;
                p3.X = Cells[tileX, tileY].SlicePosition;
            }
            return p3;
        }
        /// <summary>
        /// Returns every screen point where the voxel is visible, one per tile showing its slice,
        /// or an empty array when no tile shows it.
        /// </summary>
        private Point[] trans3dTo2d(Point3D p3)
        {
            if (display_mode == 0)
            {
                // Slice positions are listed row by row, so a list index k maps to column k %
                // TileX and row k / TileX.
                var pL = new List<Point>();
                var pL3d = new List<int>();
                for (int j = 0; j < TileY; j++)
                    for (int i = 0; i < TileX; i++) pL3d.Add(Cells[i, j].SlicePosition);
                var index = -1;
                if (btAxi.Checked)
                {
                    // IndexOf starting after the previous hit walks through all tiles showing the
                    // same slice, not just the first one.
                    while ((index = pL3d.IndexOf(p3.Z, index + 1)) != -1)
                    {
                        pL.Add(new Point(
                        (index % TileX) * Matrix.Nx + p3.X, (index / TileX) * Matrix.Ny + p3.Y));
                    }
                }
                else if (btCor.Checked)
                {
                    while ((index = pL3d.IndexOf(p3.Y, index + 1)) != -1)
                    {
                        pL.Add(new Point(
                        (index % TileX) * Matrix.Nx + p3.X, (index / TileX) * Matrix.Nz + p3.Z));
                    }
                }
                else //sag
                {
                    while ((index = pL3d.IndexOf(p3.X, index + 1)) != -1)
                    {
                        pL.Add(new Point(
                        (index % TileX) * Matrix.Ny + p3.Y, (index / TileX) * Matrix.Nz + p3.Z));
                    }
                }
                var pp = new List<Point>();
                foreach (Point p in pL)
                {
                    // Tile-space points are scaled by Zoom, rounded, and shifted past the LEFT/TOP
                    // margins.
                    pp.Add(new Point((int)(p.X * Zoom + 0.5) + LEFT,
                                      (int)(p.Y * Zoom + 0.5) + TOP));
                }
                return pp.ToArray();
            }
            else
            {
                return trans3dTo2d_new(p3);
            }
        }
        /// <summary>
        /// Cells are matched against p3.Z alone, so the returned points follow the axial cell
        /// layout.
        /// </summary>
        private Point[] trans3dTo2d_new(Point3D p3)
        {
            var pL = new List<Point>();
            var pL3d = new List<int>();
            for (int j = 0; j < TileY; j++)
                for (int i = 0; i < TileX; i++) pL3d.Add(Cells[i, j].SlicePosition);
            var index = -1;
            while ((index = pL3d.IndexOf(p3.Z, index + 1)) != -1)
            {
                // This is the inverse of the axial branch of trans2dTo3d_new: the offset from
                // center is scaled by Zoom, then moved to the tile's middle and to the LEFT/TOP
                // origin.
                pL.Add(new Point(
                    (int)((p3.X - center.X) * Zoom + cellSize.Width / 2 + (index % TileX) * cellSize.Width + LEFT),
                    (int)((p3.Y - center.Y) * Zoom + cellSize.Height / 2 + (index / TileX) * cellSize.Height + TOP)
                    ));
            }
            return pL.ToArray();
        }
        #endregion

        #region Event handlers for events of menu items
        /// <summary>
        /// menu
        /// </summary>
        private void miDivisionOfColorScale_Click(object sender, EventArgs e)
        {
            // Asks for a part count from 1 to 100, starting at the current one. Cancelling leaves
            // both settings unchanged and skips the grid question.
            var parts = InputBox.InputInt("How many parts is color bar devided into?",
                Config.DivisionOfColorBar, 1, 100);
            if (!parts.HasValue) return;
            var answer = MessageBox.Show("Show grid?", "Question", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            // The grid flag is stored from the Yes/No answer, and the colour bar is redrawn with
            // both settings.
            Config.DivisionOfColorBar = parts.Value;
            Config.GridOnColorBar =  answer == DialogResult.Yes ? true : false;
            display();
        }
        /// <summary>
        /// A click in the left margin below TOP acts on the colour bar instead of the image. A left
        /// click runs miMax and a right click opens the division dialog. Every other click goes to
        /// the active tool's click delegate.
        /// </summary>
        private void pbMain_Click(object sender, EventArgs e)
        {
            // The click arrives as plain EventArgs and is cast to MouseEventArgs to read the
            // button and position.
            MouseButtonStatus = ((MouseEventArgs)e).Button;
            scrollControlPanel.Focus();
            var me = (MouseEventArgs)e;
            if (me.X < LEFT && me.Y > TOP)
            {//color division
                if (me.Button == MouseButtons.Left) miMax.PerformClick();
                else if (me.Button == MouseButtons.Right) miDivisionOfColorScale.PerformClick();
            }
            else this.PbMainMouseClickAction(me);
        }

        private void pbMain_DoubleClick(object sender, EventArgs e)
        {
            PbMainMouseDoubleClickAction((MouseEventArgs)e);
        }

        /// <summary>
        /// Records the button and start position that the move and up handlers measure drags from.
        /// </summary>
        private void pbMain_MouseDown(object sender, MouseEventArgs e)
        {
            MouseButtonStatus = e.Button;
            InitialMousePosition = e.Location;
            if (MouseButtonStatus == MouseButtons.Left) PbMainMouseLeftDownAction(e);
            if (MouseButtonStatus == MouseButtons.Right) PbMainMouseRightDownAction(e);
            if (MouseButtonStatus == MouseButtons.Middle)
            {
                // Middle drags are computed relative to these snapshots, so the view does not
                // drift as the mouse moves.
                centerTemp = center;
                zoomTemp = Zoom;
            }
        }

        private void pbMain_MouseMove(object sender, MouseEventArgs e)
        {
            // The tool's move action runs on every move, with or without a button held.
            PbMainMouseMoveAction(e);
            if (MouseButtonStatus == MouseButtons.Left) PbMainMouseLeftMoveAction(e);
            if (MouseButtonStatus == MouseButtons.Right) PbMainMouseRightMoveAction(e);
            if (MouseButtonStatus == MouseButtons.Middle)
            {
                if (Control.ModifierKeys == Keys.Control)
                {//Change zoom rate
                    // Ctrl with the middle button zooms exponentially with vertical drag. Moving
                    // 100 px up multiplies the starting zoom by 1.01^100, about 2.7, and moving
                    // down shrinks it.
                    Zoom = (float)(zoomTemp * Math.Pow(1.01, -e.Y + InitialMousePosition.Y));
                }
                else
                {//Shift slices
                    // Panning moves the centre against the drag, scaled by zoom, so the image
                    // follows the mouse. Dragging 40 px right at Zoom 2 lowers center.X by 20
                    // voxels.
                    center = new PointF(centerTemp.X - (e.X - InitialMousePosition.X) / Zoom,
                        centerTemp.Y - (e.Y - InitialMousePosition.Y) / Zoom);
                }

                // Only the cell where the drag started is redrawn during the drag, which keeps
                // middle-button moves cheap.
                var column = (InitialMousePosition.X - LEFT) / cellSize.Width;
                var row = (InitialMousePosition.Y - TOP) / cellSize.Height;
                var diff = new List<Point>() { new Point(column, row) };
                display_new(diff, false);
            }
            var p3 = trans2dTo3d(e.Location);
            if (p3 != OutOfRangeP3D)
            {
                // Shows the voxel coordinate under the cursor and its value in the current frame
                // in scientific notation. The status is blanked outside the image.
                lbStatus.Text = string.Format("({0}):{1:0.000E0}", p3.ToString(), Matrix.GetFloatValue(p3, Frame));
            }
            else
            {
                lbStatus.Text = "";
            }
        }

        private void pbMain_MouseUp(object sender, MouseEventArgs e)
        {
            // The button is cleared before the up action runs, so later moves without a button do
            // nothing button-specific.
            var t = MouseButtonStatus;
            MouseButtonStatus = MouseButtons.None;
            if (t == MouseButtons.Left) PbMainMouseLeftUpAction(e);
            if (t == MouseButtons.Right) PbMainMouseRightUpAction(e);
            if (t == MouseButtons.Middle) display();//全ての再描
        }

        /// <summary>
        /// Menu - Actions
        /// </summary>
        private void btSelectingMouse_Click(object sender, EventArgs e2)
        {
            // Selecting mode empties the click, move and up delegates, so only left-down does
            // anything: it picks the ROI under the cursor.
            btSelectingMode.Checked = true;
            ////Clear tool.
            btBoxMode.Checked = btPolygonMode.Checked = btLine.Checked = false;
            //Initialize delegate for mouse events;
            PbMainMouseClickAction = delegate(MouseEventArgs e) { };
            PbMainMouseDoubleClickAction = delegate(MouseEventArgs e) { };
            PbMainMouseMoveAction = delegate(MouseEventArgs e) { };
            PbMainMouseLeftDownAction = delegate(MouseEventArgs e)
            {
                 // The selection becomes -1 when no ROI contains the point.
                 SelectedRoiIndex = getRoiNum(e.Location);
                 if (e.Button == MouseButtons.Left) display();
                 else if (e.Button == MouseButtons.Right) pbMain_MouseMove(null,e);
            };
            PbMainMouseLeftMoveAction = delegate(MouseEventArgs e) { };
            PbMainMouseLeftUpAction = delegate(MouseEventArgs e) { };
        }

        private void btBox_Click(object sender, EventArgs e2)
        {
            btBoxMode.Checked = true;
            ////Clear the other tools
            btSelectingMode.Checked = btPolygonMode.Checked = btLine.Checked = false;
            //Initialize Mouse action delegates
            PbMainMouseClickAction = delegate(MouseEventArgs e) { };
            PbMainMouseDoubleClickAction = delegate(MouseEventArgs e) { };
            PbMainMouseMoveAction = delegate(MouseEventArgs e) { };
            PbMainMouseLeftDownAction = delegate(MouseEventArgs e) { };
            PbMainMouseLeftMoveAction = delegate(MouseEventArgs e)
            {
                // Rubber-band rectangle normalised from the two corners, so dragging in any
                // direction gives a positive width and height.
                var sx = Math.Min(InitialMousePosition.X, e.Location.X);
                var sy = Math.Min(InitialMousePosition.Y, e.Location.Y);
                var w = Math.Abs(e.Location.X - this.InitialMousePosition.X);
                var h = Math.Abs(e.Location.Y - this.InitialMousePosition.Y);
                // redraw presumably provides a fresh Graphics for the frame, so the previous
                // rubber band does not build up.
                using (Pen pen = new Pen(LineColor)) redraw().DrawRectangle(pen, sx, sy, w, h);
            };
            PbMainMouseLeftUpAction = delegate(MouseEventArgs e)
            {
                var p3_1 = trans2dTo3d(InitialMousePosition);
                var p3_2 = trans2dTo3d(e.Location);
                // Equal corners mean a plain click, which creates no box.
                if (p3_1 == p3_2) return; //クリック時は、線を作らない
                if (Config.BoxThickness > 1)
                {
                    // A thickness greater than 1 widens the box along Z using integer halves.
                    // Thickness 5 gives Z1 - 2 and Z2 + 3, and thickness 4 gives Z1 - 1 and Z2 +
                    // 2.
                    p3_1.Z = p3_1.Z - (Config.BoxThickness - 1) / 2;
                    p3_2.Z = p3_2.Z + (Config.BoxThickness + 1) / 2;
                }
                this.setRoi(new Roi(p3_1, p3_2, Roi.Shape.Box, ""));
                display();
            };
        }

        private void btPolygonMode_Click(object sender, EventArgs e2)
        {
            btSelectingMode.Checked = btBoxMode.Checked = btLine.Checked = false;
            btPolygonMode.Checked = true;
            // Polygon mode works with clicks and double-clicks, so the left-down and left-up
            // delegates are emptied.
            PbMainMouseLeftDownAction = delegate(MouseEventArgs e) { };
            PbMainMouseLeftUpAction = delegate(MouseEventArgs e) { };
            PbMainMouseMoveAction = delegate(MouseEventArgs e)
            {
                // While a polygon is open, redraws the placed edges plus a rubber line from the
                // last vertex to the cursor.
                if (IsDrawingPolygon)
                {
                    var g = redraw();
                    drawIncompletePolygon(g);
                    g.DrawLine(new Pen(LineColor, 3), PolygonVertexes[PolygonVertexes.Count - 1], e.Location);
                }
            };
            PbMainMouseClickAction = delegate(MouseEventArgs e)
            {
                // The first left click opens the polygon, and later left clicks append vertices in
                // screen coordinates.
                if (MouseButtonStatus == MouseButtons.Left)
                {
                    if (IsDrawingPolygon)
                    {
                        PolygonVertexes.Add(e.Location);
                    }
                    else
                    {
                        IsDrawingPolygon = true;
                        PolygonVertexes.Add(e.Location);
                    }
                }
                if (MouseButtonStatus == MouseButtons.Right && IsDrawingPolygon)
                {
                    // A right click removes the last vertex. With only one vertex left, it cancels
                    // the polygon through the Esc button instead.
                    if (PolygonVertexes.Count > 1)
                    {
                        PolygonVertexes.RemoveAt(PolygonVertexes.Count - 1);
                        this.drawIncompletePolygon(redraw());
                    }
                    else
                    {
                        btEsc.PerformClick();
                    }
                }
            };
            PbMainMouseDoubleClickAction = delegate(MouseEventArgs e)
            {
                // A double-click closes the polygon only when at least three vertices exist.
                if (MouseButtonStatus == MouseButtons.Left && IsDrawingPolygon && PolygonVertexes.Count > 2)
                {
                    IsDrawingPolygon = false;
                    // The ROI is built as text: "Polygon;" followed by each vertex's 3D
                    // coordinates and a semicolon, then parsed by Roi.Parse and selected.
                    var s = "Polygon;";
                    foreach (Point p in PolygonVertexes)
                        s += string.Format("{0};", trans2dTo3d(p).ToString());
                    RoiList.Add(Roi.Parse(s)); SelectedRoiIndex = RoiList.Count - 1;
                    PolygonVertexes.Clear();
                    display();
                }
            };
        }

        private void btLine_Click(object sender, EventArgs e2)
        {
            btLine.Checked = true;
            btSelectingMode.Checked = btBoxMode.Checked = btPolygonMode.Checked = false;
            PbMainMouseClickAction = delegate(MouseEventArgs e) { };
            PbMainMouseDoubleClickAction = delegate(MouseEventArgs e) { };
            PbMainMouseMoveAction = delegate(MouseEventArgs e) { };
            PbMainMouseLeftDownAction = delegate(MouseEventArgs e) { };
            PbMainMouseLeftMoveAction = delegate(MouseEventArgs e)
            {
                // Rubber line from the drag start to the cursor, drawn on a fresh frame each move.
                using (Pen pen = new Pen(this.LineColor)) redraw().DrawLine(pen, InitialMousePosition, e.Location);
            };
            PbMainMouseLeftUpAction = delegate(MouseEventArgs e)
            {
                var p3_1 = trans2dTo3d(InitialMousePosition);
                var p3_2 = trans2dTo3d(e.Location);
                if (p3_1 == p3_2) return;//クリック時は、線を作らない
                // After the line ROI is stored, the same endpoints are sampled into a value
                // profile.
                this.setRoi(new Roi(p3_1, p3_2, Roi.Shape.Line, ""));
                display();

                //profile
                profileLine(p3_1, p3_2);
            };
        }
        /// <summary>
        /// Samples values at even millimetre steps from pi toward pe and writes them as a
        /// tab-separated table to a temporary text file.
        /// </summary>
        private void profileLine(Point3D pi, Point3D pe)
        {
            // The interval is asked in mm, from 0.01 to 10 with a default of 1. Cancelling writes
            // nothing.
            var resolution = InputBox.InputDouble("Note that this tool correctly works only when X- and Y-resolution are same. Sampling interval (mm)", 1, 0.01, 10);
            if (!resolution.HasValue)
            {
                return;
            }

            PointD3D ppi = new PointD3D(pi);
            PointD3D ppe = new PointD3D(pe);
            PointD3D vector = ppe - ppi;
            // Length in mm uses Px for all axes, which is why the prompt asks for equal
            // resolutions.
            var distance = Math.Sqrt(vector.LengthSquare()) * Matrix.Px;
            var iteration = distance / resolution.Value;
            // The step vector has length resolution/Px voxels. Points 10 voxels apart with Px 2 mm
            // are 20 mm apart, so a 1 mm interval gives steps of 0.5 voxel and 20 samples, i = 0
            // to 19.
            vector = vector / (Math.Sqrt(vector.LengthSquare()) * Matrix.Px) * resolution.Value;
            var sb = new StringBuilder("x\ty\tz\tvalue\r\n");
            for (int i = 0; i < iteration; i++)
            {
                PointD3D p=ppi+vector*i;
                // Values come from frame 0 by interpolation at fractional positions.
                sb.AppendLine(string.Format("{0}\t{1}\t{2}\t{3}", p.X, p.Y, p.Z, Matrix.GetInterpolatedFloatValue_Fastest(p.Xf, p.Yf, p.Zf, 0)));
            }
            ValvivioLib.MakeTempTextFile(sb.ToString());
        }

        /// <summary>
        /// Seed mode: a left release on a voxel grows a region from it and copies the result into
        /// BrRoi.
        /// </summary>
        private void miSeed_Click(object sender, EventArgs e2)
        {
            btSelectingMode.Checked = btBoxMode.Checked = btPolygonMode.Checked = btLine.Checked = false;
            miSeed.Checked = true;
            PbMainMouseMoveAction = delegate(MouseEventArgs e) { };
            PbMainMouseLeftDownAction = delegate(MouseEventArgs e) { };
            PbMainMouseLeftMoveAction = delegate(MouseEventArgs e) { };
            PbMainMouseLeftUpAction = delegate(MouseEventArgs e)
            {
                var p3 = trans2dTo3d(e.Location);
                // Clicks outside the image are ignored.
                if (p3 == OutOfRangeP3D) return;

                var v = Matrix.GetVAddress(p3.X, p3.Y, p3.Z, 0);

                // Adaptive growing is switched off for this call only, and the previous setting is
                // restored afterwards.
                var origin = Config.RegionGrowingIsAdaptive;
                Config.RegionGrowingIsAdaptive = false;
                var label = Matrix.RegionGrowing2(v, 1.0, 1000);
                Config.RegionGrowingIsAdaptive = origin;

                // Label values 2 and 3 become 1 in BrRoi, label 1 becomes 2, and every other label
                // becomes 0.
                for (var i = 0; i < label.Length; i++)
                {
                    if (label[i] == (byte)3 || label[i] == (byte)2) BrRoi.V[i] = 1;
                    else if (label[i] == (byte)1) BrRoi.V[i] = 2;
                    else BrRoi.V[i] = 0;
                }
                display();
            };
        }

        /// <summary>
        /// Sets only the right-button delegates, so the current left-button tool stays in effect.
        /// </summary>
        private void btNormalRoi_Click(object sender, EventArgs e2)
        {
            PbMainMouseRightDownAction = delegate(MouseEventArgs e)
            {
                // Right-down refreshes the status line for the pressed point by running the move
                // handler.
                this.pbMain_MouseMove(null, e);
            };
            PbMainMouseRightMoveAction = delegate(MouseEventArgs e)
            {
                // Previews a ROI centred on the cursor, with size and shape taken from the combo
                // boxes. It is only stored on release.
                this.drawRoi(redraw(), new Roi(trans2dTo3d(e.Location),
                    int.Parse(cbRoiSize.Text), Roi.ParseShape(cbRoiShape.Text), ""), 1);
            };
            PbMainMouseRightUpAction = delegate(MouseEventArgs e)
            {
                this.setRoi(new Roi(trans2dTo3d(e.Location),
                    int.Parse(cbRoiSize.Text), Roi.ParseShape(cbRoiShape.Text), ""));
                display();
            };
        }

        /// <summary>
        /// Additional methods
        /// </summary>
        private void drawIncompletePolygon(Graphics g)
        {
            // DrawLines needs at least two points, so a single vertex draws nothing.
            if (PolygonVertexes.Count > 1) g.DrawLines(new Pen(LineColor, 3), PolygonVertexes.ToArray());
        }

        /// <summary>
        /// Appends the ROI and makes it the selection.
        /// </summary>
        private void setRoi(Roi r)
        {
            RoiList.Add(r);
            SelectedRoiIndex = RoiList.Count - 1;
        }

        private int getRoiNum(Point p2)
        {
            return getRoiNum(trans2dTo3d(p2));
        }

        /// <summary>
        /// Returns the index of the first ROI containing the point, so earlier ROIs win where ROIs
        /// overlap. Returns -1 when no ROI contains it.
        /// </summary>
        private int getRoiNum(Point3D p3)
        {
            return RoiList.FindIndex(delegate (Roi r)
            {
                return r.IsInside(p3);
            });
        }

        #endregion

        private void toolStripMenuItemSaveAsDrView_Click(object sender, EventArgs e)
        {
            saveFileDialog1.FileName = "notitle";
            saveFileDialog1.DefaultExt = "";
            saveFileDialog1.Filter = "All Files|*.*";
            // Saves only when the dialog returns OK.
            DialogResult result = saveFileDialog1.ShowDialog();

            // OK ボタンがクリックされたとき
            if (result == DialogResult.OK) this.Matrix.SaveAsDrView(saveFileDialog1.FileName);
        }

        private void miReverseX_Click(object sender, EventArgs e)
        {
            replace(Matrix.ReverseX(), -1);
        }

        private void miReverseY_Click(object sender, EventArgs e)
        {
            replace(Matrix.ReverseY(), -1);
        }

        private void miReverseZ_Click(object sender, EventArgs e)
        {
            replace(Matrix.ReverseZ(), -1);
        }

        private void toolStripMenuItemReslice_Click(object sender, EventArgs e)
        {
            replace(Matrix.ResliceIntoIsotropic(), -1);
            display();
        }

        private void toolStripMenuItemBonConv_Click(object sender, EventArgs e)
        {
            // Reslices axes 0 and 1 by the same 4/3 ratio, one after the other.
            var ratio = 4.0 / 3.0;
            replace(Matrix.Reslice(0, ratio).Reslice(1, ratio), -1);
            display();
        }

        /// <summary>
        /// Offers to resample to isotropic voxels. Declining keeps the current volume.
        /// </summary>
        private void isotropicQuestion()
        {
            if (MessageBox.Show("Different pixel spacings (non-isotropic voxel). Reslice now?"
                , "Question", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                replace(Matrix.ResliceIntoIsotropic(), -1);
            }
        }

        private void btAxi_Click(object sender, EventArgs e)
        {
            // Each view checks the spacing of its two in-plane axes: X/Y for axial, X/Z for
            // coronal and Y/Z for sagittal.
            if (Matrix.Px != Matrix.Py) isotropicQuestion();
            // The ROI shape combo is set by index to match the view.
            cbRoiShape.SelectedIndex = 0;
            display();
        }

        private void btCor_Click(object sender, EventArgs e)
        {
            if (Matrix.Px != Matrix.Pz) isotropicQuestion();
            cbRoiShape.SelectedIndex = 1;
            display();
        }

        private void btSag_Click(object sender, EventArgs e)
        {
            if (Matrix.Py != Matrix.Pz) isotropicQuestion();
            cbRoiShape.SelectedIndex = 2;
            display();
        }

        private void btDyn_Click(object sender, EventArgs e)
        {
            MessageBox.Show("Dynamic mode does not work completely.");
            display();
        }

        private void btStep_Click(object sender, EventArgs e)
        {
            var newStep = InputBox.InputInt("Slice step", 1, -100, 100);
            // Both cancel and a step of 0 are rejected, so the tiles are rebuilt only for a
            // non-zero step from -100 to 100.
            if (newStep.HasValue && newStep != 0)
            {
                initCells(-1, -1, false, newStep.Value);
                display();
            }
        }

        private void btReverse_Click(object sender, EventArgs e)
        {
            MessageBox.Show("Please click 'step' and input negative number.");
        }

        private void cbRoiSize_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // The box holds a radius, and the diameter is 2r + 1 pixels. A radius of 3 with Px
                // 0.8 shows d=7pix(5.6mm).
                var size = int.Parse(cbRoiSize.Text);
                var diameter = size * 2 + 1;
                MessageBox.Show(string.Format("d={0}pix({1:0.0}mm)", diameter, diameter * Matrix.Px));
            }
            catch
            {
                //Nothing todo
            }
        }

        private void btDelRoi_Click(object sender, EventArgs e)
        {
            // Nothing happens when no ROI is selected.
            if (SelectedRoiIndex == -1) return;
            RoiList.RemoveAt(SelectedRoiIndex);
            // The index stays put, so it now points at the next ROI, or steps back to the new last
            // one. Deleting from a 3-item list at index 2 selects 1, and emptying the list gives
            // -1.
            SelectedRoiIndex = SelectedRoiIndex < RoiList.Count ? SelectedRoiIndex : RoiList.Count - 1;
            display();
        }

        /// <summary>
        /// Setting the zoom also updates the zoom label.
        /// </summary>
        private float Zoom
        {
            get { return _zoom; }
            set { _zoom = value; lblZoom.Text = string.Format("Zoom: {0:0.00}", _zoom); }
        }

        private void miZoom_Click(object sender, EventArgs e)
        {
            var input = InputBox.InputDouble("Zoom rate", Zoom, 0.25, 20.0);
            if (input.HasValue)
            {
                Zoom = (float)input.Value;
                display();
            }
        }

        /// <summary>
        /// The frame is the selected index of the frame combo box.
        /// </summary>
        private int Frame
        {
            get { return cbFrames.SelectedIndex; }
            set { cbFrames.SelectedIndex = value; }
        }

        private void btRoiClear_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("ROI information will be all cleared. OK?", "Confirmation", MessageBoxButtons.YesNo)
                == DialogResult.Yes)
            {
                ////Clear RoiList
                RoiList.Clear();
                SelectedRoiIndex = -1;
                display();
            }
        }

        private void btRoiEdit_Click(object sender, EventArgs e)
        {
            var r = getCurrentRoi();
            if (r == null) return;
            // Only a non-null edited ROI replaces the selected one.
            var new_r = InputBox.InputRoi("Edit the ROI formula.", r);
            if (new_r != null)
            {
                RoiList[SelectedRoiIndex] = new_r;
                display();
            }
        }

        private void btRoiLesion_Click(object sender, EventArgs e)
        {
            setCommentExclusive("Lesion");
            display();
        }

        private void btRoiNormal_Click(object sender, EventArgs e)
        {
            setCommentExclusive("Normal");
            display();
        }

        /// <summary>
        /// Gives the selected ROI comment s and clears s from every other ROI, so at most one ROI
        /// carries it.
        /// </summary>
        private void setCommentExclusive(string s)
        {
            Roi r;
            var si = SelectedRoiIndex;
            if (si == -1) return;
            for (int i = 0; i < RoiList.Count; i++)
            {
                r = RoiList[i];
                if (si != i && r.Comment == s)
                {
                    r.Comment = "";
                    // Each element is written back after editing, which keeps the change in the
                    // list whether Roi is a value type or a class.
                    RoiList[i] = r;
                }
            }
            r = RoiList[si];
            r.Comment = s;
            RoiList[si] = r;
        }

        private void miPunchOut_Click(object sender, EventArgs e)
        {
            // Copies every value into a new volume with a blank data buffer, then sets each point
            // of the current ROI to 0.
            var v = Matrix.CloneWithoutVd();
            v.CreateBlankVd();
            for (var i = 0; i < Matrix.Length; i++) v.SetFloatValue(i, Matrix.GetFloatValue(i));

            var r = getCurrentRoi();
            // With no ROI selected, the copy is discarded and the volume is left as it was.
            if (r == null) return;
            foreach (Point3D p3 in r.GetAllPoint())
                v.SetFloatValue(0, p3.X, p3.Y, p3.Z, 0.0f);
            replace(v, -1);
            display();
        }

        private void btTnRatioCopy_Click(object sender, EventArgs e)
        {
            Clipboard.SetText(this.LnRatioText);
        }

        private void btScreenCapture_Click(object sender, EventArgs e)
        {
            // The full view bitmap goes to the clipboard before the external program starts, with
            // patient ID, name, study date and tracer as quoted arguments.
            Clipboard.SetImage(this.FullBmp);

            var dgargs = string.Format("\"{0}\" \"{1}\" \"{2}\" \"{3}\"",
                escapeArg(Matrix.PatientID), escapeArg(Matrix.PatientName), escapeArg(Matrix.StudyDateTime.ToShortDateString()), escapeArg(Matrix.Tracer));
            try { Process.Start("C:\\DicomGateway2\\DicomGateway2.exe", dgargs); }
            catch (Exception) { MessageBox.Show("Failed to start DICOM gateway."); }
        }

        private static string escapeArg(object value)
        {
            var s = Convert.ToString(value) ?? "";
            // Embedded quotes are removed and trailing backslashes trimmed. A backslash before the
            // closing quote would escape it in Windows argument parsing and join the arguments.
            return s.Replace("\"", "").TrimEnd('\\');
        }

        private void miFont_Click(object sender, EventArgs e)
        {
            // Each font menu item keeps its Font in Tag, and the dialog opens with it. The chosen
            // font is stored back only on OK, and the view is redrawn either way.
            fontDialog.Font = (Font)((ToolStripMenuItem)sender).Tag;
            DialogResult result = fontDialog.ShowDialog();

            if (result == DialogResult.OK) ((ToolStripMenuItem)sender).Tag = fontDialog.Font;
            display();
        }

        private void miMedian_Click(object sender, EventArgs e)
        {
            replace(Matrix.MedianXYZ(), -1);
        }

        private void miMedianXY_Click_1(object sender, EventArgs e)
        {
            replace(Matrix.MedianXY(), -1);
        }

        private void miTitleFormat_Click(object sender, EventArgs e)
        {
            // The first sample is the current format, followed by preset formats. The header text
            // lists the fields in placeholder order, so {0} is the study date and {5} is the
            // tracer.
            var samples = new string[] { this.TitleFormat , "{0}  {1} {2} {3} {4} {5} {6}", "{5}", "{0} {5}" };
            var editor = new InputForm(
                "<STUDY_DATE>   <PATIENT_NAME> <AGE>  <SEX>   <PATIENT_ID>    <TRACER>    <DOSAGE>",
                samples[0], samples, typeof(string));
            editor.ShowDialog();
            // The editor's result becomes the title format, and the view is redrawn with it.
            this.TitleFormat = (string)editor.Result;
            display();
        }
    }
}
