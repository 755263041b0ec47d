/*
 * Shows the progress of the work run by the public BackgroundWorker Bgw. Load starts the worker
 * together with a stopwatch and timer, progress reports fill the bar and append text, and
 * completion stops the timer and enables Close. The form refuses to close while the worker is
 * busy.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;


namespace VELLENEX
{
    public partial class ProgressReportForm : Form
    {
        Stopwatch sw;


        public ProgressReportForm()
        {
            InitializeComponent();
        }

        public ProgressReportForm(string title)
        {
            InitializeComponent();
            Text = title;
        }


        private void ProgressReportForm_Load(object sender, EventArgs e)
        {
            sw = new Stopwatch();
            sw.Start();
            timer1.Start();

            // The work must be attached to Bgw.DoWork before the form loads, because this is where
            // it starts.
            Bgw.RunWorkerAsync();
        }

        private void btAbort_Click(object sender, EventArgs e)
        {
            // CancelAsync only raises CancellationPending, so the work itself must check it and
            // stop. Disabling the button means the request is sent only once.
            Bgw.CancelAsync();
            btAbort.Text = "Requesting ABORT";
            btAbort.Enabled = false;
        }

        private void Bgw_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // ProgressPercentage is assigned unchanged, so the work must report values within the
            // bar's range, 0 to 100 by default, or the setter throws.
            progressBar1.Value = e.ProgressPercentage;

            if(e.UserState != null)
                textBox1.AppendText(e.UserState.ToString() + "\r\n");
        }

        private void Bgw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            timer1.Stop();
            progressBar1.Value = 0;
            btAbort.Enabled = false;
            btAbort.Text = "ABORT";
            btClose.Enabled = true;
            
            if (e.Cancelled == true)
            {
                textBox1.AppendText("Aborted.");
            }
            else if (e.Error != null)
            {
                textBox1.AppendText("Error: " + e.Error.Message);
            }
            else
            {
                textBox1.AppendText("Completed.");
            }
        }

        private void ProgressReportForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (Bgw.IsBusy == true)
            {
                e.Cancel = true;
            }
        }

        private void btCopyAll_Click(object sender, EventArgs e)
        {
            string allstrings = textBox1.Text;
            Clipboard.SetText(allstrings);
        }

        private void btClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Integer division drops the fraction, so 2500 ms shows "2 sec elapsed".
            label1.Text = (sw.ElapsedMilliseconds / 1000) + " sec elapsed";
        }
    }
}
