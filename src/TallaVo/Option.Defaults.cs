/*
 * Init resets every option to a built-in default: four font-and-color entries, five window
 * center/width presets, eighteen toolbar button entries, and the scalar settings below. Each array
 * is replaced with a newly built one, so calling Init again drops any user edits to those lists.
 * Read as center ± width/2, the lung preset (-700, 1700) spans -1550 to 150 and the brain preset
 * (40, 100) spans -10 to 90.
 */
using System.Drawing;
using System.Windows.Forms;

namespace TallaVo
{
    public partial class Option
    {
        /// <summary>
        /// 作者の設定したデフォルト値。コンストラクタと、オプション画面の「デフォルト」から呼ばれる。
        /// </summary>
        public void Init()
        {
            // Title は Fnt と Clr で引く名前なので、呼び出し側と同じ文字列にする
            FntAndClr = new FontAndColor[]
            {
                new FontAndColor("付帯情報", "Arial", 10f, false, false, Color.White.ToArgb()),
                new FontAndColor("計測情報", "Arial", 12f, false, false, Color.SkyBlue.ToArgb()),
                new FontAndColor("ピクセルマッピング（正数）", "ＭＳ ゴシック", 10f, false, false, Color.Pink.ToArgb()),
                new FontAndColor("ピクセルマッピング（負数）", "ＭＳ ゴシック", 10f, false, false, Color.Blue.ToArgb())
            };

            // Name は MainForm の changeWindowCenterAndWidth に渡す名前
            Wcww = new WindowCenterAndWidth[]
            {
                new WindowCenterAndWidth("肺", -700, 1700),
                new WindowCenterAndWidth("腹部・縦隔", 50, 300),
                new WindowCenterAndWidth("脂肪", -40, 400),
                new WindowCenterAndWidth("骨", 300, 1000),
                new WindowCenterAndWidth("脳", 40, 100)
            };

            // ツールバーのボタンと同じ順・同じ Tag
            ToolBarButtonStructs = new ToolBarButtonStruct[]
            {
                new ToolBarButtonStruct("最適", "画像全体を適切な倍率で表示します。", true),
                new ToolBarButtonStruct("拡大", "画像を拡大します", true),
                new ToolBarButtonStruct("縮小", "画像を縮小します", true),
                new ToolBarButtonStruct("整列", "ウィンドウを整列します。", true),
                new ToolBarButtonStruct("複製", "ウィンドウを複製します。", true),
                new ToolBarButtonStruct("全選", "すべての画像を選択します。", true),
                new ToolBarButtonStruct("枠", "ウィンドウの枠を表示します", true),
                new ToolBarButtonStruct("移動", "画像を移動します。", true),
                new ToolBarButtonStruct("計測", "長さを計測します。", true),
                new ToolBarButtonStruct("削除", "計測情報を削除します。", true),
                new ToolBarButtonStruct("戻す", "元の表示条件に戻します。", true),
                new ToolBarButtonStruct("肺野", "肺野条件にします。", true),
                new ToolBarButtonStruct("腹部", "腹部・縦隔条件にします。", true),
                new ToolBarButtonStruct("脂肪", "脂肪条件にします。", true),
                new ToolBarButtonStruct("骨", "骨条件にします。", true),
                new ToolBarButtonStruct("脳", "脳条件にします。", true),
                new ToolBarButtonStruct("入力", "フォルダ名入力フォームを表示します。", true),
                new ToolBarButtonStruct("情報", "画像付帯情報の表示を変更します（詳細→簡易→無し）。", true)
            };

            Kana = false;
            TagState = 0;
            // SearchPath starts as a notice string rather than a folder path, and stays so until a
            // folder is chosen.
            SearchPath = "フォルダが指定されていません。";
            intInterpolationMode = 1;
            ToolBarTextExist = true;
            // The default main window sits at the screen origin, 1000 by 740; MainForm_Closing
            // overwrites it only while the window is in Normal state.
            MainFormRect = new Rectangle(0, 0, 1000, 740);
            MainFormWindowState = FormWindowState.Normal;
            // New image windows start at 500 by 500 unless this option is changed.
            DefaultImageFormSize = new Size(500, 500);
            DrawingMode = MyDrawingMode.GdiPlus;
            // FirstTime is set back to true, so using "default" on the options screen also
            // restores this flag, not only the display settings.
            FirstTime = true;
        }
    }
}
