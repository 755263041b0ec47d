/*
 * Builds CBV, CBF, OEF and CMRO2 volumes from data named in an information file. btNext_Click
 * reads that file into the shared GasDataReader, then runs the checked steps in a fixed order:
 * CBV, CBF, then OEF/CMRO2. Each step loads its inputs from files in the reader's directory, so
 * CBF needs CBV.qvd, and OEF needs both CBV.qvd and CBF.qvd, from this or an earlier run. CBF work
 * is split into slice-range tasks that are handed to a QueueManager, or run in place when
 * singleThread is set.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

namespace VELLENEX
{
    public partial class GasSlowBolus : Form
    {

        const string cbvfile = "CBV.qvd";
        const string cbffile = "CBF.qvd";
        const string oeffile = "OEF.qvd";
        const string cmro2file = "CMRO2.qvd";

        public GasSlowBolus()
        {
            InitializeComponent();
        }

        GasDataReader reader;

        /// <summary>
        /// true の間、CBF のタスクを QueueManager に渡さず呼び出し元のスレッドで順に実行する。
        /// </summary>
        bool singleThread;

        private void btSingleThread_Click(object sender, EventArgs e)
        {
            // The flag is cleared in finally, so a failure during the run does not leave later
            // Next clicks in single-thread mode.
            singleThread = true;
            try
            {
                btNext_Click(sender, e);
            }
            finally
            {
                singleThread = false;
            }
        }

        private void btCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btNext_Click(object sender, System.EventArgs e)
        {
            if (cbInfoFile.Text == "")
            {
                MessageBox.Show("No information file.");
                return; 
            }

            reader = new GasDataReader();
            reader.Read(cbInfoFile.Text);
            
            if (chbCbv.Checked == true)
            {
                calcCbv();
                MainForm.Report("CBV finished.");
            }

            if (chbCbf.Checked == true)
            {
                calcCbf();
                MainForm.Report("CBF finished.");
            }

            if(chbOef.Checked == true)
            {
                calcOef();
                MainForm.Report("OEF/CMRO2 finished.");
            }           
        }

        void calcCbv()
        {
            Volume vd;
            FileInfo fi = new FileInfo(reader.Directory + "\\" + cbvfile);

            // Answering Yes keeps the existing CBV.qvd untouched. Answering No, or having no file
            // at all, recomputes the volume and overwrites the file.
            if(fi.Exists == true && DialogResult.Yes == MessageBox.Show("CBV file exists. Do you use it?",
                "VELLENEX, PET Research Assistant", MessageBoxButtons.YesNo, MessageBoxIcon.Information))
            {
                // nothing to do.
            }
            else
            {
                vd = new Volume(reader.COFile);                
                // The CO image is multiplied by a single factor built from the reader's
                // calibration factor and CO value, cast to float.
                vd.Multiply((float)(reader.CalibFac / (reader.CO / 0.247) / 0.85 * 100));
                vd.StudyDescription = "CBV";
                vd.Unit = "ml/100g";
                vd.SaveAsPRAformat(reader.Directory + "\\" + cbvfile);
            }
        }

        void calcCbf()
        {
            int first = (int)numFirstSlice.Value;
            int last = (int)numLastSlice.Value;
            int spt = (int)numSlicesPerTask.Value;
                        
            Volume co2vd = new Volume(reader.CO2File);

            Volume cbv = new Volume(reader.Directory + "\\" + cbvfile);

            List<CbfTaskItem> taskList = new List<CbfTaskItem>();
            // Slices first..last are cut into blocks of spt, with the last block possibly shorter.
            // For example, first=20, last=25, spt=4 gives tasks z=20, nz=4 ("CBF20-23") and z=24,
            // nz=min(4,2)=2 ("CBF24-25"). If first is greater than last, no task is built and no
            // product file is written.
            for (int z = first; z <= last;  z += spt)
            {
                var task = new CbfTaskItem();

                task.x = 0;
                task.y = 0;
                task.z = z;
                task.nx = co2vd.Nx;
                task.ny = co2vd.Ny;
                task.nz = Math.Min(spt, last - z + 1);
                task.Cbv = cbv;
                task.Co2 = co2vd;
                task.BloodCo2Times = reader.CO2time;
                task.BloodCo2 = reader.CO2count;
               
                string zstr = string.Format("{0:00}-{1:00}", task.z, task.z + task.nz - 1);
                task.Name = "CBF" + zstr;
                task.ProductFile = reader.Directory + "\\" + cbffile;

                // All tasks share one product file and its "_P", which get a blank single-frame volume with
                // the CO2 image geometry before the queue is shown.
                Volume newvd = co2vd.CloneWithoutVd();
                newvd.Nf = 1;
                newvd.StudyDescription = "CBF";
                newvd.Unit = "ml/100mg";
                newvd.CreateBlankVd();
                newvd.SaveAsPRAformat(task.ProductFile);
                newvd.SaveAsPRAformat(task.ProductFile + "_P");

                taskList.Add(task);
            }

            // In single-thread mode, each task's Do is called in list order here before calcCbf
            // returns.
            if (singleThread)
            {
                foreach (var task in taskList)
                {
                    task.Do();
                }
                return;
            }

            var manager = new QueueManager();
            manager.Tasks = taskList;
            manager.Show();
        }

        void calcOef()
        {
            Volume cbvvd = new Volume(reader.Directory + "\\" + cbvfile);
            Volume cbfvd = new Volume(reader.Directory + "\\" + cbffile);
            Volume o2vd = new Volume(reader.O2File);
            
            Volume oefvd = o2vd.CloneWithoutVd();
            oefvd.Nf = 1;
            oefvd.StudyDescription = "OEF";
            oefvd.Unit = "---";
            oefvd.CreateBlankVd();

            Volume cmro2vd = o2vd.CloneWithoutVd();
            cmro2vd.Nf = 1;
            cmro2vd.StudyDescription = "CMRO2";
            cmro2vd.Unit = "ml/min/100g";
            cmro2vd.CreateBlankVd();

            // constant values
            double PSseconst = 0.340278;
            double betaconst = 1.0;
            double O2const = reader.O2 / 0.247 / 37.0;
            double divconst = 1.0;

            double SO2 = reader.SO2;
            double Hb = reader.Hb;

            // The loop bounds come from the CBF volume, so the CBV and O2 volumes are read at the
            // same x, y, z and must be at least that large.
            for (int z = 0; z < cbfvd.Nz; z++)
                for (int y = 0; y < cbfvd.Ny; y++)
                    for (int x = 0; x < cbfvd.Nx; x++)
                    {
                        double cbv = cbvvd.GetFloatValue(x, y, z, 0) / 100.0f;
                        double cbf= cbfvd.GetFloatValue(x, y, z, 0) / 100.0f;
                        double o2 = o2vd.GetFloatValue(x, y, z, 0) * (1.0 / 37.0) * (reader.CalibFac / divconst) / 2.081;
                        
                        // OEF

                        double oef;

                        // A voxel whose cbf, after the division by 100, is at or below 0.05 gets
                        // OEF 0, which keeps a near-zero cbf out of the divisor. All other results
                        // are clamped to the range 0..1.
                        if (cbf > 0.05)
                        {
                            oef = ((cbf / betaconst + PSseconst) * (o2 - cbv * O2const) - cbf * 0.176 * O2const)
                                / (cbf * 0.824 * O2const);

                            if (oef > 1.0)
                                oef = 1.0;

                            if (oef < 0)
                                oef = 0;
                        }
                        else // no flow -> oef is zero
                        {
                            oef = 0;
                        }

                        oefvd.SetFloatValue(0, x, y, z, (float)oef);

                        // CMRO2
                        double cmr = 1.39 * Hb * (SO2 / 100.0) * oef * cbf;
                        // Only an upper bound of 100 is applied. For Hb=14, SO2=98, oef=0.4,
                        // cbf=0.5 the value is 1.39*14*0.98*0.4*0.5, about 3.81. CMRO2 is zero
                        // wherever OEF is zero.
                        if (cmr > 100)
                            cmr = 100;
                            
                        cmro2vd.SetFloatValue(0, x, y, z, (float)cmr);
                    }

            oefvd.SaveAsPRAformat(reader.Directory + "\\" + oeffile);
            cmro2vd.SaveAsPRAformat(reader.Directory + "\\" + cmro2file);
        }

        private void CbfTaskPrepareForm_DragDrop(object sender, DragEventArgs e)
        {
            Activate();

            // GetData returns null when the drop carries no file list. Otherwise only the first
            // dropped path is taken and the rest are ignored.
            string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
            if (files == null) return;
            cbInfoFile.Text = files[0];
        }

        private void CbfTaskPrepareForm_DragEnter(object sender, DragEventArgs e)
        {
            // Every drag is accepted whatever it carries, and the drop handler then ignores
            // non-file data.
            e.Effect = DragDropEffects.All;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            numFirstSlice.Value = 21;
            numLastSlice.Value = 21;
        }
    }
}
