using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using VELLENEXDicom;

namespace VELLENEX
{
    public partial class DicomSorter : Form
    {
        public DicomSorter()
        {
            InitializeComponent();
        }

        private void button1_Click(object sender, EventArgs e)
        {            

            DirectoryInfo di = new DirectoryInfo(textBox1.Text);

            foreach (FileInfo fi in di.GetFiles())
            {
                Dicom die = new Dicom(fi.FullName);
                string p = die.PatientID;
                string s = die.SeriesDescription;

                // Folder name is PatientID followed directly by SeriesDescription, with spaces
                // made underscores: "123" and "T1 AX" give "123T1_AX".
                string t = (p + s).Replace(' ', '_');

                DirectoryInfo ndi = new DirectoryInfo(di.FullName + "\\" + t);

                if (ndi.Exists == false)
                    ndi.Create();


                // CopyTo without overwrite throws if the file already exists, which stops the
                // loop.
                fi.CopyTo(ndi.FullName + "\\" + fi.Name);
            }

        }
    }
}
