/*
 * Builds every path once, when the class is first used, from the application base directory with
 * any trailing '/' or '\' removed, so each join adds exactly one separator.
 */
using System.IO;

namespace VELLENEX
{
    /// <summary>
    /// プログラムのフォルダ (exe の場所 = AppDomain の BaseDirectory。テストのシャドウコピー先ではない) を基準にしたパス。
    /// フォルダは区切り文字で終わる (呼び出し側が名前を足す)。PresetDir だけは区切り文字なし。
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Trimming both separator kinds gives the same result whether or not BaseDirectory ends in
        /// one; for example, C:\app\ becomes C:\app, and TempDir becomes C:\app\temp\.
        /// </summary>
        static readonly string AppDir = System.AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\');
        static readonly string S = Path.DirectorySeparatorChar.ToString();

        public static readonly string TempDir = AppDir + S + "temp" + S;
        public static readonly string OutputDir = AppDir + S + "output" + S;
        public static readonly string FilterDir = AppDir + S + "filter" + S;
        public static readonly string ClutDir = AppDir + S + "clut" + S;
        public static readonly string NeurostatDir = AppDir + S + "neurostat" + S;
        public static readonly string PresetDir = AppDir + S + "preset";

        public static readonly string ConfigFile = AppDir + S + "Config.ini";
        public static readonly string Recent = AppDir + S + "Recent.txt";
        public static readonly string JalvotecFileRuleCsv = AppDir + S + "JalvotecFileRule.csv";
        public static readonly string DicomDic = AppDir + S + "dicom.txt";
    }
}
