/*
 * Renders two x/y line series onto a bitmap shown by this PictureBox, with series 1 in black and
 * series 2 in red, plus axes and six tick labels per axis. Callers set X1/Y1 and X2/Y2, and the
 * four limits when not auto-scaling, then call Draw. Draw builds a new bitmap through CreateImage
 * and swaps it in. CreateImage fixes the plot rectangle GA and, when asked, the axis limits.
 * transform maps data to pixels using both, so it may only run after they are set.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;

namespace VELLENEX
{
    /// <summary>
    /// グラフ描画用ピクチャボックス
    /// </summary>
    public class GraphPanel : PictureBox
    {
        /// <summary>
        /// Each Y array is read with its X array's length, so it must hold at least as many values.
        /// </summary>
        private double[] x1, y1, x2, y2;
        private double xmax, xmin, ymax, ymin;
        private Font fn = new Font("Times New Roman", 12, FontStyle.Regular);
        private string doubleNumberFormat = "0.00";
        private Bitmap bitmap;
        /// <summary>
        /// Plot area inside a 40-pixel margin on every side; for a 400x300 control it is (40, 40,
        /// 320, 220).
        /// </summary>
        private Rectangle GA;

        public double[] X1 { get { return x1; } set { x1 = value; } }
        public double[] Y1 { get { return y1; } set { y1 = value; } }
        public double[] X2 { get { return x2; } set { x2 = value; } }
        public double[] Y2 { get { return y2; } set { y2 = value; } }
        
        public double Xmax { get { return xmax; } set { xmax = value; } }
        public double Xmin { get { return xmin; } set { xmin = value; } }
        public double Ymax { get { return ymax; } set { ymax = value; } }
        public double Ymin { get { return ymin; } set { ymin = value; } }

        /// <summary>
        /// フォント
        /// </summary>
        public override Font Font { get { return fn; } set { fn = value; } }

        /// <summary>
        /// 描画
        /// </summary>
        public void Draw()
        {
            this.Draw(true);
        }

        /// <summary>
        /// 描画
        /// </summary>
        public void Draw(bool autoScale)
        {
            Image old = base.Image;
            this.CreateImage(autoScale);
            base.Image = bitmap;
            // The old image is disposed only after the new one is assigned, so the control never
            // shows a disposed bitmap.
            if (old != null) old.Dispose();
        }

        // 画像を作る
        public void CreateImage(bool autoScale)
        {
            GA = new Rectangle(40, 40, this.Width - 80, this.Height - 80);

            if (autoScale)
            {
                double max1 = double.MinValue,
                       min1 = double.MaxValue,
                       max2 = double.MinValue,
                       min2 = double.MaxValue;
                for (int i = 0; i < x1.Length; i++)
                {
                    if (max1 < x1[i]) max1 = x1[i];
                    if (min1 > x1[i]) min1 = x1[i];
                    if (max2 < y1[i]) max2 = y1[i];
                    if (min2 > y1[i]) min2 = y1[i];
                }
                double max3 = double.MinValue,
                       min3 = double.MaxValue,
                       max4 = double.MinValue,
                       min4 = double.MaxValue;
                for (int i = 0; i < x2.Length; i++)
                {
                    if (max3 < x2[i]) max3 = x2[i];
                    if (min3 > x2[i]) min3 = x2[i];
                    if (max4 < y2[i]) max4 = y2[i];
                    if (min4 > y2[i]) min4 = y2[i];
                }

                xmax = Math.Max(max1, max3);
                xmin = Math.Min(min1, min3);
                ymax = Math.Max(max2, max4);
                ymin = Math.Min(min2, min4);

                // Maxima round up and minima round down, so no point lies outside.
                xmax = ValvivioLib.UpperRound(xmax);
                xmin = ValvivioLib.LowerRound(xmin);
                ymax = ValvivioLib.UpperRound(ymax);
                ymin = ValvivioLib.LowerRound(ymin);
            }

            bitmap = new Bitmap(this.Width, this.Height, PixelFormat.Format32bppRgb);
            Graphics g = Graphics.FromImage(bitmap);
            Pen p = Pens.Black;
            Color c1 = Color.Black;
            Color c2 = Color.Red;
            Pen normalLine = new Pen(c1);
            Pen graphLine = new Pen(c2);
            Brush b = Brushes.Black;

            // キャンパスを全て白に
            g.FillRectangle(Brushes.White, 0, 0, bitmap.Width, bitmap.Height);
            // 座標軸
            g.DrawLine(p, GA.X, GA.Y, GA.X, GA.Bottom);
            g.DrawLine(p, GA.X, GA.Bottom, GA.Right, GA.Bottom);
            // y軸 ラベル
            int floor = (int)Math.Log10(ymax);
            g.DrawString("x10^" + floor.ToString(), fn, b, 0, 0);
            int n = 5;
            for (int i = 0; i <= n; i++)
            {
                // The ticks for i = 0..5 run from bottom to top. With GA.Y 40 and height 220, i =
                // 0 lands at y 260 and i = 5 at y 40.
                int y = GA.Y + (int)((n - i) * (double)GA.Height / n);
                int x = 0;
                double value = (ymax - ymin) * i / n + ymin;
                string num = String.Format("{0:" + doubleNumberFormat + "}", value / Math.Pow(10, floor));
                g.DrawString(num, fn, b, x, y - fn.Height / 2);
                g.DrawLine(p, GA.X, y, GA.X + 2, y);
            }
            // x軸 ラベル
            floor = (int)Math.Log10(xmax);
            g.DrawString("x10^" + floor.ToString(), fn, b, GA.Right - 20, GA.Bottom + 20);
            for (int i = 0; i <= n; i++)
            {
                int x = GA.X + (int)(i * (double)GA.Width / n);
                int y = GA.Bottom + 2;
                double value = (xmax - xmin) * i / n + xmin;
                string num = String.Format("{0:" + doubleNumberFormat + "}", value / Math.Pow(10, floor));
                g.DrawString(num, fn, b, x - 20, y);
                g.DrawLine(p, x, GA.Bottom, x, GA.Bottom - 2);
            }

            // ポイント座標変換してプロット
            // 実測値
            try
            {
                // Any exception while plotting, such as a Y array shorter than its X array, is
                // swallowed. A failure in series 1 also leaves series 2 undrawn, but the axes stay
                // drawn.
                Point[] Pts1 = new Point[x1.Length];
                for (int i = 0; i < x1.Length; i++) Pts1[i] = transform(x1[i], y1[i]);
                g.DrawLines(normalLine, Pts1);

                Point[] Pts2 = new Point[x2.Length];
                for (int i = 0; i < x2.Length; i++) Pts2[i] = transform(x2[i], y2[i]);
                g.DrawLines(graphLine, Pts2);
            }
            catch { }
            // Only the two pens created here are disposed; Pens.Black and Brushes.Black are shared
            // stock objects.
            g.Dispose();
            normalLine.Dispose();
            graphLine.Dispose();
        }
        
        // 座標変換
        private Point transform(double x, double y)
        {
            // xmin maps to GA.X and xmax to GA.X + Width - 1. With xmin 0, xmax 10 and width 320,
            // x = 5 gives 5 * 31.9 = 159, landing at 40 + 159 = 199.
            double ratio = (GA.Width - 1) / (xmax - xmin);
            int Px = (int)((x - xmin) * ratio) + GA.X;

            ratio = (GA.Height - 1) / (ymax - ymin);
            // Y is flipped because screen y grows downward: ymin maps to GA.Bottom and ymax to
            // GA.Y + 1.
            int Py = GA.Height - (int)((y - ymin) * ratio) + GA.Y;

            return new Point(Px, Py);
        }
    }
}
