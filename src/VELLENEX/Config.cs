/*
 * Holds application settings as public static fields with built-in defaults, which Load overwrites
 * from a Name = Value text file. Load matches each key against this class's public field names by
 * reflection, so any new public static field can be set from the file with no further code. Values
 * for non-string fields go through that type's static Parse(string). A missing file or a bad line
 * is reported through MainForm.Report, and the affected fields keep their defaults.
 */
using System;
using System.Reflection;
using System.IO;
using System.Windows.Forms;


namespace VELLENEX
{
    static class Config
    {

// default values
        public static double SUVUpperLimit = 0;

        public static string ClutFilename = "(standard)Rainbow_Quasatia.csv";      

        public static int BoxThickness = 10;

        public static int TileX = 0;
        public static int TileY = 0;
        public static float Zoom = 0;

        public static bool DicomLogOutput = false;

        public static double RegionGrowingAutomaticStopVolumeML = 1000000;
        public static bool RegionGrowingIsAdaptive = true;

        public static bool AutoTranlasionBQMLtoSUV = true;

        public static int DivisionOfColorBar = 4;
        public static bool GridOnColorBar = true;

        public static double DefaultIbgd = 0;

        // ViewForm layout
        public static bool ViewFormIsMaximumAtFirst = true;
        public static int ViewFormLeftTopX = 0;
        public static int ViewFormLeftTopY = 0;
        public static int ViewFormWidth = 1000;
        public static int ViewFormHeight = 800;

        public static bool ReportEnabled = true;
        public static bool TimeStampWithReport = false;

        public static bool DirectlyOpenTestForm = false;

        public static void Load()
        {
            if (File.Exists(Constants.ConfigFile) == false)
            {
                MainForm.Report("Config.ini not found. Default setting used.");
                return;
            }
            
            using (StreamReader sr = new StreamReader(Constants.ConfigFile))
            {
                int linecnt = 1;
                while (sr.EndOfStream == false)
                {
                    string line = "";
                    try
                    {
                        line = sr.ReadLine();
                        // Only lines that split into exactly two parts are used. A line with no
                        // '=', a value that itself contains '=', and a key matching no field are
                        // all skipped silently. Matching is case-sensitive, and a key given twice
                        // takes its last value.
                        string[] tokens = line.Split('=');

                        if (tokens.Length == 2)
                        {
                            tokens[0] = tokens[0].Trim();
                            tokens[1] = tokens[1].Trim();

                            foreach (var field in typeof(Config).GetFields())
                            {
                                if (field.Name == tokens[0])
                                {
                                    Type t = field.FieldType;

                                    if (t != typeof(string))
                                    {
                                        object[] args = new object[] { tokens[1] };
                                        // For "Zoom = 1.5" the float field gets
                                        // float.Parse("1.5"), which follows the current culture's
                                        // number format. A field type with no Parse(string) leaves
                                        // method null, and the resulting exception is reported
                                        // like any other bad line.
                                        MethodInfo method = t.GetMethod("Parse", new Type[] { typeof(string) });
                                        object parsed = method.Invoke(null, args);

                                        field.SetValue(null, Convert.ChangeType(parsed, t));
                                    }
                                    else
                                    {
                                        field.SetValue(null, tokens[1]);
                                    }
                                }
                            }

                        }
                    }
                    catch (Exception e)
                    {
                        MainForm.Report("An exception was thrown in line " + linecnt.ToString() + ": " + line);
                        MainForm.Report(e.Message);
                    }
                    finally
                    {
                        // The counter advances in finally, so error messages for later lines keep
                        // the right 1-based line number even after a line fails.
                        linecnt++;
                    }
                }
            }
        }
    }
}
