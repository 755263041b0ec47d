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
                // made underscores: "123" and "T1 AX" give "123T1_AX". Path separators and other
                // characters not allowed in a file name become underscores too ("T2/FLAIR" gives
                // "T2_FLAIR"), and an underscore is added to a name of dots only or an empty one,
                // so the folder always lies inside the chosen one.
                string t = (p + s).Replace(' ', '_').Replace('\\', '_');
                foreach (char c in Path.GetInvalidFileNameChars()) t = t.Replace(c, '_');
                if (t.Trim('.') == "") t += "_";

                DirectoryInfo ndi = new DirectoryInfo(di.FullName + "\\" + t);

                if (ndi.Exists == false)
                    ndi.Create();


                // A copy left by an earlier run is overwritten, so sorting the same folder again
                // goes through every file.
                fi.CopyTo(ndi.FullName + "\\" + fi.Name, true);
            }

        }
    }
}
