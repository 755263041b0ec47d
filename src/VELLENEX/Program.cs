/*
 * Starts the application with MainForm as its main window. Any exception left uncaught by
 * UI-thread handlers appears in a ThreadExceptionDialog; choosing Abort exits, and any other
 * choice keeps the message loop running.
 */
using System;
using System.Windows.Forms;

namespace VELLENEX
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // Windows .NET と同じく、ハンドラで捕まえなかった例外は既定のエラーダイアログに出し、Abort でなければ続ける
            // (Mono は ThreadException にハンドラが無いと Application.Run を抜けて終わる)
            Application.ThreadException += (s, e) =>
            {
                using (var d = new ThreadExceptionDialog(e.Exception))
                    if (d.ShowDialog() == DialogResult.Abort) Application.Exit();
            };
            Application.Run(new MainForm());
        }
    }
}
