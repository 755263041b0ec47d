/*
 * DicomTagViewer opens the DICOM file whose path it is given and lists its tags in a ListView.
 * Each row shows the group and element in hex, the value length, and the value bytes as characters
 * and as hex. display skips the 132-byte preamble and prefix, then calls getNextTag in a loop that
 * shares the BinaryReader field. The loop stops after the pixel data tag (7FE0,0010). The four
 * exception classes differ only by type and return just their Message from ToString.
 */
using System;
using System.IO;

namespace Vallerix {

    public class DicomTagViewer : System.Windows.Forms.Form {
        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.ColumnHeader columnHeaderElement;
        private System.Windows.Forms.ColumnHeader columnHeaderGroup;
        private System.Windows.Forms.ColumnHeader columnHeaderLength;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.ColumnHeader columnHeaderString;
        private System.Windows.Forms.ColumnHeader columnHeaderValue;

        private System.ComponentModel.Container components = null;
        private System.IO.BinaryReader br;

        /// <summary>
        /// The whole file is read during construction, so an unreadable path surfaces as an
        /// exception from the constructor.
        /// </summary>
        public DicomTagViewer(string filename) {
            this.InitializeComponent();
            this.textBox1.Text = filename;
            this.display();
        }

        protected override void Dispose(bool disposing) {
            if ( disposing ) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows フォーム デザイナで生成されたコード 
        private void InitializeComponent() {
            System.Resources.ResourceManager res = new System.Resources.ResourceManager(typeof(DicomTagViewer));
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnHeaderGroup = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderElement = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderLength = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderString = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderValue = new System.Windows.Forms.ColumnHeader();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // listView1
            // 
            this.listView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderGroup,
            this.columnHeaderElement,
            this.columnHeaderLength,
            this.columnHeaderString,
            this.columnHeaderValue});
            this.listView1.Location = new System.Drawing.Point(8, 36);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(548, 552);
            this.listView1.TabIndex = 0;
            this.listView1.View = System.Windows.Forms.View.Details;
            // 
            // columnHeaderGroup
            // 
            this.columnHeaderGroup.Text = "Group";
            this.columnHeaderGroup.Width = 58;
            // 
            // columnHeaderElement
            // 
            this.columnHeaderElement.Text = "Element";
            // 
            // columnHeaderLength
            // 
            this.columnHeaderLength.Text = "Length";
            this.columnHeaderLength.Width = 66;
            // 
            // columnHeaderString
            // 
            this.columnHeaderString.Text = "String";
            this.columnHeaderString.Width = 188;
            // 
            // columnHeaderValue
            // 
            this.columnHeaderValue.Text = "Value";
            this.columnHeaderValue.Width = 165;
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(8, 8);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(552, 19);
            this.textBox1.TabIndex = 1;
            this.textBox1.Text = "";
            // 
            // DicomTagViewer
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
            this.ClientSize = new System.Drawing.Size(564, 594);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.listView1);
            this.Icon = ((System.Drawing.Icon)(res.GetObject("$this.Icon")));
            this.Name = "DicomTagViewer";
            this.Text = "DicomTagViewer";
            this.ResumeLayout(false);

        }
        #endregion

        private void display() {
            System.IO.FileStream fs = new System.IO.FileStream(this.textBox1.Text, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            this.br = new System.IO.BinaryReader(fs);
            // On a fresh stream, seeking from Current equals seeking from the start: 128 preamble
            // bytes plus the four-byte prefix.
            this.br.BaseStream.Seek(132, System.IO.SeekOrigin.Current);

            int group, element, len;
            byte[] data;

            bool bEnd = false;

            while (!bEnd) {
                getNextTag(out group, out element, out len, out data);

                if (group == 2 && element == 0) {
                    // メタヘッダの「メタヘッダグループ長」をチェック
                    int metalen = BitConverter.ToInt32(data, 0);
                    // Jumps past the rest of the group 0002 meta elements, using the 32-bit group
                    // length value as the byte count.
                    br.BaseStream.Seek(metalen, System.IO.SeekOrigin.Current);
                }

                // The stop tag is tested after reading, so the pixel data row is still listed. A
                // file without that tag reads on until BinaryReader throws at end of stream.
                bEnd = (group == 0x7FE0 && element == 0x10);

                string valueString = "";
                // Each byte becomes one char with no encoding, so bytes 0x31 0x30 show as "10"
                // here and as "31 30 " in the hex column.
                for (int i = 0; i < data.Length; i++) {
                    valueString += (char) data[i];
                }

                string valueHex = "";
                for (int i = 0; i < data.Length; i++) {
                    valueHex += string.Format("{0:X2} ", data[i]);
                }

                System.Windows.Forms.ListViewItem item = new System.Windows.Forms.ListViewItem(new string[] {string.Format("{0:X4}", group),
                                                                                                                 string.Format("{0:X4}", element),
                                                                                                                 len.ToString(),
                                                                                                                 valueString,
                                                                                                                 valueHex});
                this.listView1.Items.Add(item);
            }
            fs.Close();
        }

        /// <summary>
        /// Group 0002 is read in explicit VR form, skipping the two VR characters and taking a
        /// 16-bit length. Every other group is read as implicit VR with a 32-bit length, all
        /// little-endian as BinaryReader reads. ReadInt16 is signed, so groups above 0x7FFF come
        /// back negative.
        /// </summary>
        private void getNextTag(out int group, out int element, out int len, out byte[] data) {
            group   = this.br.ReadInt16();
            element = this.br.ReadInt16();
            if (group == 0x0002) {
                br.BaseStream.Seek(2, System.IO.SeekOrigin.Current);
                len = br.ReadInt16();
            } else {
                len = br.ReadInt32();
            }
            // Values of 10000 bytes or more are skipped and shown as a single zero byte. An
            // undefined length (-1, as a sequence may have) is shown the same way, and the stream
            // stays at the value's start, so the items inside are listed as the next tags.
            if (0 <= len && len < 10000) {
                data = new byte[len];
                for (int i = 0; i < len; i++) {
                    data[i] = br.ReadByte();
                }
            } else {
                data = new byte[]{0};
                if (len > 0) br.BaseStream.Seek(len, System.IO.SeekOrigin.Current);
            }
        }
    }


    /// <summary>
    /// ToString returns Message alone, without the type name or stack trace; the classes below
    /// follow the same pattern.
    /// </summary>
    public class EndianException : System.ApplicationException {
        public override string ToString() {
            return this.Message;
        }
    }

    public class DicomFileCannotReadException : System.ApplicationException {
        public override string ToString() {
            return this.Message;
        }
    }


    public class DicomComparerException : System.ApplicationException {
        public override string ToString() {
            return this.Message;
        }
    }

    public class QuitRegisteringFilesException : System.ApplicationException {
        public override string ToString() {
            return this.Message;
        }
    }
}
