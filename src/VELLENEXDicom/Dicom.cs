/*
 * Reads an uncompressed little-endian DICOM file into header fields and a pixel array, and draws
 * chosen header values as text over an image. The Dicom(string) constructor loads the whole file
 * into BA. It skips an all-zero preamble and the DICM marker, then walks the file meta group to
 * find the transfer syntax and where the dataset starts. It then steps from element to element,
 * with rp on each tag and len holding the value length, until it reaches a pixel data element
 * whose length fits Rows × Columns × Frames. The private get* helpers all read the current value
 * at rp + 8. IsDicomFile is a separate quick test, and Superimpose stacks lines of text in the
 * four corners for DispTag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text;
using System.Windows.Forms;
using VELLENEX;

namespace VELLENEXDicom
{
	public class Dicom
	{
		/// <summary>
		/// Implicit is value 0, so a file with no meta group, where no transfer syntax UID is read,
		/// is parsed as implicit VR.
		/// </summary>
		public enum Syntax
		{
			Implicit,
			ExplicitLittleEndian,
			ExplicitBigEndian
		}

		public int Frames = 1;		//フレーム数
		public string AcquisitionTime; //撮像時間
		public string Age;		//年齢(e.g. 048Y)
		public int BitsAllocated;
		public float BodyWeight; //体重
		public string CE; //造影剤
		public int Columns; // 画像の幅
		public string ConvolutionKernel; //画像関数
		public string DecayCorrection; //減衰補正
		public double Dfov;		//DFOV
		public float Dosage;
		public int EchoNumber;
		public string FileName;
		/// <summary>
		/// These window values stay when the file has no (0028,1050) or (0028,1051) element; 8-bit
		/// images get 128/256 after reading instead.
		/// </summary>
		public int WC = 200;
		public int WW = 400;
		public string Gender; //性別 female はF，maleはM
		/// <summary>
		/// Decodes text values, VR codes and the DICM check during reading.
		/// </summary>
		public System.Text.Encoding Enc = System.Text.Encoding.GetEncoding(50222); //日本語
		public string IsotopeName; //同位体
		public int ImageID;
		public string InjectionTime;
		public string Institute; //施設名
		public float IsotopeHalflife; //半減期
		public string Modality; //撮影方法 CT MR
		public string Manufacturer;
		public string ModelName;
		public string PatientID; //患者ID(英字が含まれています)
		public string PatientName; //患者名
		public string PhotometricInterpretation; //カラー画像のとき RGB
		public string Radiopharmaceutical;
		public int RescaleIntercept;
		public double RescaleSlope;
		public int Rows; //画像の高さ
		public string StudyDate; //撮影日付
		public string StudyTime; //撮影時刻
		public string StudyInstanceUID;
		public string StudyID;
		public string StudyDescription;
		public string SeriesDescription;
		public int SeriesID;
		public double SliceThickness; //スライス厚
		public double SliceLocation; //スライス位置
		public Syntax TransferSyntax;
		public double TR; //繰り返し時間
		public double TE; //エコー時間
		public double TI; //inversion time
		public string Unit;
		public PointD3D ImagePosition;
		public PointD3D PatientDirectionX;
		public PointD3D PatientDirectionY;
		public PointD3D PixelSpacing;

		/// <summary>
		/// Parsing state shared by the readers. BA holds the whole file until the pixels are copied
		/// out. rp is the offset of the current element's tag, or 4 past it for long-length VRs.
		/// len is the current value length.
		/// </summary>
		private byte[] BA;
		private int rp;
		private int len;
		public object Mark;
		/// <summary>
		/// Tag names keyed by group * 0x10000 + element. They are loaded once, on first use, by
		/// setDicomDic and shared by all instances; only the log uses them.
		/// </summary>
		public static Dictionary<int, string> DicomDic;

		/// <summary>
		/// Row-major pixel buffers: PdShort for monochrome data, and PdRgb for RGB with one packed
		/// 0xRRGGBB int per pixel; reading fills only one of them.
		/// </summary>
		public short[] PdShort;
		public int[] PdRgb;

		/// <summary>
		/// Decodes len bytes at rp + 8 with Enc. Values start there for implicit VR and for the
		/// short explicit form, and also for the long form once rp has been moved 4 ahead. A length
		/// over 60000 is taken as a sign that parsing lost its place.
		/// </summary>
		private string getString()
		{
			if(len > 60*1000){
				throw new DicomFileInterpretationException("String length > 60000: probably due to misreading.");
			}
			checkRange(rp + 8, len);
			return Enc.GetString(BA, rp + 8, len);
		}
		/// <summary>
		/// Offsets and counts are long, so callers can pass products like (long)j * 3 without int
		/// overflow before the bounds test.
		/// </summary>
		private void checkRange(long offset, long count)
		{
			if (offset < 0 || count < 0 || offset + count > BA.Length)
				throw new DicomFileInterpretationException("Data element exceeds file size.");
		}
		/// <summary>
		/// Only the first backslash-separated value is parsed, so "3\4" gives 3. An empty value
		/// gives 0, and any parse failure becomes a DicomFileInterpretationException.
		/// </summary>
		private int getIntFromString()
		{
			int n = 0;
			try {
				string s = getString();
				if(s != "")
					n = int.Parse(s.Split('\\')[0]);
			} catch(Exception ) {
				throw new DicomFileInterpretationException("Error in int.Parse().");
			}
			return n;
		}
		/// <summary>
		/// Little-endian unsigned 16-bit value from 0 to 65535; for example, bytes 0x00 0x02 give
		/// 512.
		/// </summary>
		private int getInt16()		// Dicomのバイナリ値
		{
			checkRange(rp + 8, 2);
			return (BA[rp + 8]) +
				(BA[rp + 9] * 256);
		}
		private int getInt32()		// Dicomのバイナリ値
		{
			checkRange(rp + 8, 4);
			return (BA[rp + 8]) +
				(BA[rp + 9] * 256) +
				(BA[rp +10] * 65536) +
				(BA[rp +11] * 65536 * 256);
		}
		/// <summary>
		/// An empty value gives 0. Unlike getIntFromString, the whole text is parsed, so a
		/// multi-valued string fails and throws.
		/// </summary>
		private float getFloatFromString()
		{
			float f = 0;
			try {
				string s = getString();
				if(s != "")
					f = float.Parse(getString());
			} catch(Exception ) {
				throw new DicomFileInterpretationException("Error in float.Parse().");
			}

			return f;
		}
		/// <summary>
		/// An empty value becomes the origin. A two-value string such as pixel spacing "0.5\0.5"
		/// gets z = 0.
		/// </summary>
		private PointD3D getPointD3DFromString()
		{
			string c = getString();
			if(c == "")
				c = "0\\0\\0";
			string[] tokens = c.Split('\\');

			if(tokens.Length >= 3)
				return new PointD3D(Convert.ToSingle(tokens[0]), Convert.ToSingle(tokens[1]), Convert.ToSingle(tokens[2]));
			else
				return new PointD3D(Convert.ToSingle(tokens[0]), Convert.ToSingle(tokens[1]), 0);
		}
		/// <summary>
		/// Splits six direction cosines into the row vector (first three) and the column vector
		/// (last three); empty text gives zero vectors.
		/// </summary>
		private void getDirectionFromString()
		{
			string c = getString();
			if(c == "")
				c = "0\\0\\0\\0\\0\\0";
			string[] token = c.Split('\\');
			PatientDirectionX = new PointD3D(Convert.ToSingle(token[0]), Convert.ToSingle(token[1]), Convert.ToSingle(token[2]));
			PatientDirectionY = new PointD3D(Convert.ToSingle(token[3]), Convert.ToSingle(token[4]), Convert.ToSingle(token[5]));
		}

		/// <summary>
		/// DICOMクラスのインスタンスを作成します
		/// </summary>
		public Dicom()
		{

		}

		/// <summary>
		/// Builds a 1×1 monochrome placeholder without reading a file; its single pixel is
		/// short.MinValue and it is labelled "Out of Range".
		/// </summary>
		public static Dicom CreateOutOfRangeDicom()
		{
			Dicom d = new Dicom();
			d.Columns = d.Rows = 1;
			d.PdShort = new short[]{short.MinValue};
			d.PhotometricInterpretation = "MONOCHROME2";
			d.PatientName = "Out of Range";
			return d;
		}

		/// <summary>
		/// DICOMファイルを読み込む
		/// </summary>
		/// <param name="fileName"></param>
		public Dicom(string fileName)
		{
			readDicomFile(fileName);
		}

		/// <summary>
		/// DICOMファイルを読み込み，タグと画素データを取得します．
		/// </summary>
		/// <param name="filename"></param>
		private void readDicomFile(string filename)
		{
			FileName = filename;

			//ファイルを開く
			using(FileStream f = new FileStream(filename, FileMode.Open, FileAccess.Read)) {
				// The whole file is held in memory, and all later parsing indexes BA directly.
				BA = new byte[f.Length];
				f.Read(BA, 0, (int)f.Length); // ファイルを配列に読み込む
				f.Close();
			}

			rp = 0; // 読み込み位置

			bool DataFound = false; // データセットの開始位置が見つかったかどうか

			int group;
			int element;
			int i, j, k;
			string VR = ""; // 値表現(Value Representation)
			int g = 0; // データセットの開始位置

			// 先頭128バイトのプリアンブルの確認
			bool Preface = BA.Length >= 128;
			// The preamble counts only if all 128 leading bytes are zero; otherwise parsing starts
			// at offset 0.
			for (int ii = 0; Preface && ii < 128; ii++) {
				if (BA[ii] != 0x00) {
					Preface = false;
					break;
				}
			}
			if (Preface)
				rp = 128;

			// DICMの確認
			bool Dicm = rp + 4 <= BA.Length && Enc.GetString(BA, rp, 4) == "DICM";
			if (Dicm)
				rp += 4;

			// ファイルメタ情報の読み込み
			while (!DataFound) {

				// Each pass reads a tag and moves rp 4 past it, so inside the branches rp points
				// at the VR. A tag that matches no branch moves on by just those 4 bytes.
				checkRange(rp, 10);
				group = BA[rp] + BA[rp + 1] * 256;
				element = BA[rp + 2] + BA[rp + 3] * 256;
				rp += 4;

				// File Meta Information Group Length
				if (group == 0x0002 && element == 0x0000 && BA[rp] == 'U' && BA[rp + 1] == 'L') {
					// ファイルメタ情報の終わり
					g = rp + 8 + BA[rp + 4] + BA[rp + 5] * 256;
					// Steps over the VR, the length and the 4-byte value. g above is the dataset
					// start: the group length counted from the end of this element, so a tag at
					// 132 (rp 136) with length 180 gives g = 324.
					rp += 8;

				}
					// File Meta Information Version
				else if (group == 0x0002 && element == 0x0001 && BA[rp] == 'O' && BA[rp + 1] == 'B') {
					// OB has 2 reserved bytes and a 4-byte length, so its value begins 8 bytes
					// after the VR.
					len = BA[rp + 4] + BA[rp + 5] * 256;
					rp += 8 + len;
				} else if (group == 0x0002 && (element == 0x0002 || element == 0x0003)) {
					// These elements have a 2-byte length right after the VR, so their value
					// starts 4 bytes on.
					len = BA[rp + 2] + BA[rp + 3] * 256;
					rp += 4 + len;
				}

					// 転送構文UID
				else if (group == 0x0002 && element == 0x0010 && BA[rp] == 'U' && BA[rp + 1] == 'I') {
					len = BA[rp + 2] + BA[rp + 3];
					checkRange(rp + 4, len);
					string s = "";
					for (i = 0; i < len; i++)
						s += (char)BA[rp + 4 + i];
					// The longer UIDs are tested first because both …1.2.1 and …1.2.2 also start
					// with …1.2.
					if (s.StartsWith("1.2.840.10008.1.2.1"))
						// Explicit VR Little Endian
						TransferSyntax = Syntax.ExplicitLittleEndian;
					else if (s.StartsWith("1.2.840.10008.1.2.2"))
						TransferSyntax = Syntax.ExplicitBigEndian;
					else if (s.StartsWith("1.2.840.10008.1.2"))
						TransferSyntax = Syntax.Implicit;
					// The transfer syntax is the last meta element needed here; rp is not moved
					// because parsing restarts from g.
					DataFound = true;

				} else if (group == 0x0008 && (
					element == 0x0000 ||
					element == 0x0005 ||
					element == 0x0008 ||
					element == 0x0010 ||
					element == 0x0016)) {
					// ファイルメタ情報がない場合はここからデータセット
					g = rp - 4;
					// With no meta group, g goes back to the tag start and TransferSyntax keeps
					// its default, Implicit.
					DataFound = true;
				}
			}

			// Big-endian data is rejected because every reader here joins bytes in little-endian
			// order.
			if (TransferSyntax == Syntax.ExplicitBigEndian)
				throw new DicomFileInterpretationException("BigEndian file cannot be opened.");

			// デバッグ用のログ出力
			string fn = "";
			// The log file is created fresh here, and each element's line is appended later in the
			// loop.
			if (VELLENEX.Config.DicomLogOutput) {
				fn = Constants.OutputDir + "log_" + Path.GetFileName(filename) + ".txt";
				using (StreamWriter sw = new StreamWriter(fn, false)) {
					sw.WriteLine(string.Format("Preface:{0}\tDICM:{1}", Preface, Dicm));
					sw.WriteLine("Offset\tGroup\tElement\tName(Jap)\tVR\tLen\tValue");
				}
			}

			// Restarts at the dataset start found above.
			rp = g;
			DataFound = false;

			// データセットの読み込み
			List<string> debug = new List<string>();
			while (!DataFound) {
				checkRange(rp, 8);
				group = BA[rp] + BA[rp + 1] * 256;
				element = BA[rp + 2] + BA[rp + 3] * 256;

				if (TransferSyntax == Dicom.Syntax.ExplicitLittleEndian) // "1.2.840.10008.1.2.1"
				{
					// Item and delimiter tags in group FFFE have no VR, so their 4-byte length is
					// read through the short-form path. An undefined length FFFFFFFF then gives
					// 65535, which is turned into 0 below.
					if (group == 0xfffe)
						VR = "N/A";
					else
						VR = Enc.GetString(BA, rp + 4, 2);

					// len 4 makes rp += 8 + len step over just the sequence header (tag, VR,
					// reserved bytes, length), so parsing goes on into its items.
					if (VR == "SQ")
						len = 4;
					else if (VR == "OB" || VR == "OW" || VR == "OF" || VR == "UT" || VR == "UN") // 長さは4バイト
					{
						// Long form has 2 reserved bytes, then a 4-byte length at rp + 8, of which
						// the low three bytes are used. rp moves 4 ahead so that value reads at rp
						// + 8 and the final step still line up.
						checkRange(rp, 12);
						len = BA[rp + 8] + BA[rp + 9] * 256 + BA[rp + 10] * 65536;
						rp += 4;
					} else
						len = BA[rp + 6] + BA[rp + 7] * 256;
				}

				// TransferSyntax:転送構文
				if (TransferSyntax == Dicom.Syntax.Implicit) {
					// In implicit VR a 4-byte length follows the tag; an undefined length becomes
					// 0 so parsing steps into the contents.
					if (BA[rp + 4] == 0xff && BA[rp + 5] == 0xff && BA[rp + 6] == 0xff && BA[rp + 7] == 0xff)
						len = 0;
					else
						len = BA[rp + 4] + BA[rp + 5] * 256 + BA[rp + 6] * 65536;
				}
				// 65535 is the low half of an undefined item length in explicit VR; treating it as
				// 0 steps over just the 8-byte header.
				if (len == 65535)
					len = 0;

				debug.Add(string.Format("{0,0:X4} {1,0:X4} {2,0:X4}", rp, group, element));

				// Tags not listed here are stepped over without being stored.
				switch (group) {
					case 0x0008:
						switch (element) {
							case 0x0020:
								StudyDate = getString();
								StudyDate = ValvivioLib.GetFormattedDate(StudyDate);
								break;
							case 0x0032:
								AcquisitionTime = getString();
								AcquisitionTime = ValvivioLib.GetFormattedTime(AcquisitionTime);
								break;

							case 0x0060:
								Modality = getString();
								break;
							case 0x0070:
								Manufacturer = getString();
								break;
							case 0x0080:
								Institute = getString();
								break;
							case 0x1030:
								StudyDescription = getString();
								break;
							case 0x1090:
								ModelName = getString();
								break;
							case 0x103e:
								SeriesDescription = getString();
								break;
						}
						break;
					case 0x0010:
						switch (element) {
							case 0x0010:
								PatientName = getString();
								break;
							case 0x0020:
								PatientID = getString();
								break;
							case 0x0040:
								Gender = getString();
								break;
							case 0x1010:
								Age = getString();
								break;
							case 0x1030:
								BodyWeight = getFloatFromString();
								break;
						}
						break;
					case 0x0018:
						switch (element) {
							case 0x0010:
								CE = getString();
								break;
							case 0x0031:
								Radiopharmaceutical = getString();
								break;
							case 0x0050:
								SliceThickness = getFloatFromString();
								break;


							case 0x0080: // 反復時間
								TR = getFloatFromString();
								break;
							case 0x0081: //エコー時間
								TE = getFloatFromString();
								break;
							case 0x0082: //inversion time
								TI = getFloatFromString();
								break;
							case 0x0086: // Echo Number(s)
								EchoNumber = getIntFromString();
								break;

							case 0x1072: // Time at which Radiopharmaceutical was administered
								InjectionTime = getString();
								InjectionTime = ValvivioLib.GetFormattedTime(InjectionTime);
								break;
							case 0x1074: //Dose
								Dosage = getFloatFromString();
								break;
							case 0x1075: // Half life of the radionuclide
								IsotopeHalflife = getFloatFromString();
								break;
							case 0x1100: //Reconstruction Diameter
								Dfov = getFloatFromString();
								break;
							case 0x1210: // Convolution Kernel
								ConvolutionKernel = getString();
								break;
						}
						break;

					case 0x0020:
						switch (element) {
							case 0x000d:
								StudyInstanceUID = getString();
								break;
							case 0x0010:
								StudyID = getString();
								break;
							case 0x0011:
								SeriesID = getIntFromString();
								break;
							case 0x0013:
								ImageID = getIntFromString();
								break;
							case 0x0032:
								ImagePosition = getPointD3DFromString();
								break;
							case 0x0037:
								getDirectionFromString();
								break;
							case 0x1041: //Slice Location
								SliceLocation = getFloatFromString();
								break;
						}
						break;
					case 0x0028: // Image Presentation
						switch (element) {
							case 0x0004: // Photometric interpretation
								PhotometricInterpretation = getString();
								break;
							case 0x0010:
								Rows = getInt16(); // 高さ
								break;
							case 0x0011:
								Columns = getInt16(); // 幅
								break;
							case 0x0008: // number of frames
								Frames = getIntFromString();
								break;
							case 0x0030:
								PixelSpacing = getPointD3DFromString();
								break;
							case 0x0100:
								checkRange(rp + 8, 1);
								BitsAllocated = BA[rp + 8];
								break;
							case 0x1050:
								// For example, "40\400" gives 40; the int cast drops any fraction.
								WC = (int)double.Parse(getString().Split('\\')[0]); // VM: multiple 
								break;
							case 0x1051:
								WW = (int)double.Parse(getString().Split('\\')[0]);
								break;
							case 0x1052:
								RescaleIntercept = (int)double.Parse(getString().Split('\\')[0]);
								break;
							case 0x1053:
								RescaleSlope = double.Parse(getString().Split('\\')[0]);
								break;
						}
						break;

					case 0x0054:
						switch (element) {
							case 0x1001:
								Unit = getString();
								break;
							case 0x1102:
								DecayCorrection = getString();
								break;
						}
						break;
					case 0x0088:
						switch (element) {
							case 0x0200:
								// Sequence Delimitation Item (FFFE,E0DD) まで読み飛ばす
								for (j = 0; j < 1000000; j++) {
									// Scans one byte at a time, for at most 1,000,000 bytes, for
									// the little-endian bytes of tag (FFFE,E0DD), leaving rp on
									// that tag.
									checkRange(rp, 4);
									if (BA[rp] == 0xfe && BA[rp + 1] == 0xff && BA[rp + 2] == 0xdd && BA[rp + 3] == 0xe0)
										break;
									rp++;
								}
								len = 0; // 区切り項目はタグと長さの8バイトだけ
								break;
						}
						break;
					case 0x7FE0: //pixel data
						// Stops only at a pixel element whose length fits 1, 2 or 3 bytes per
						// pixel; for example, 512 × 512 × 1 frame at 2 bytes is 524288. Any other
						// (7FE0,0010) is passed like a normal element.
						if (element == 0x0010) {
							//行列サイズの確認
							if (
								len == Rows * Columns * Frames ||
								len == Rows * Columns * Frames * 2 ||
								len == Rows * Columns * Frames * 3
							)
								DataFound = true;
						}
						break;
				}
				if (VELLENEX.Config.DicomLogOutput) {

					// The tag-name table is loaded on first use only.
					if (DicomDic == null)
						setDicomDic();

					// タグ名の取得
					string sVar;
					// An unknown tag leaves sVar null, which prints as an empty field.
					DicomDic.TryGetValue(group * 65536 + element, out sVar);

					string sLine = string.Format("{0:X4}\t{1:X4}\t{2:X4}\t{3}\t{4}\t{5}\t",
						rp, group, element, sVar, VR, len);
					// Implicit VR leaves VR as an empty string, so those values go through
					// getString whenever len is at most 60000.
					if (VR == "US")
						sLine += getInt16();
					else if (VR == "UL")
						sLine += getInt32();
					else if (VR != "SQ" && len <= 60 * 1000)
						sLine += getString();

					// ログ出力
					using (StreamWriter st = new StreamWriter(fn, true)) {
						st.WriteLine(sLine);
					}
				}

				// 次のデータ要素へ
				if (!DataFound)
					rp += 8 + len;
			}

			// Checked before Rows is multiplied by Frames, so the pixel count used as an array
			// size fits an int; for example, 4096 × 4096 × 200 is about 3.4e9 and is rejected.
			if ((long)Rows * Columns * Math.Max(Frames, 1) > int.MaxValue)
				throw new DicomFileInterpretationException("Image size exceeds the supported range.");

			// Frames are stacked into one tall image, so 10 frames of 512 rows give Rows = 5120.
			if (Frames > 1)
				Rows *= Frames;

			// rp is still on the pixel tag, or 4 past it for long-form VRs, so 8 more bytes reach
			// the first pixel.
			rp += 8; // 画素データの先頭に移動する．
			j = Rows * Columns;
			// Pixel data must end exactly at the end of the file at 1, 2 or 3 bytes per pixel;
			// otherwise a plain Exception is thrown.
			if (rp + j != BA.Length && rp + j * 2 != BA.Length && rp + j * 3 != BA.Length)
				throw new Exception();

			// A missing photometric interpretation is treated as monochrome.
			if (PhotometricInterpretation == null)
				PhotometricInterpretation = "MONOCHROME2";
			//画像データの読み込み
			if (PhotometricInterpretation.StartsWith("RGB")) {
				checkRange(rp, (long)j * 3);
				PdRgb = new int[j];
				for (i = 0; i < j; i++) {
					// Packs interleaved R, G, B bytes into 0xRRGGBB; for example, 0x12 0x34 0x56
					// give 0x123456.
					PdRgb[i] = BA[rp] * 0x10000 + BA[rp + 1] * 0x100 + BA[rp + 2];
					rp += 3;
				}
			} else {
				PdShort = new short[j];
				// 8-bit pixels are widened to short unchanged, and the window is reset to cover 0
				// to 255.
				if (BitsAllocated == 8) {
					checkRange(rp, j);
					for (k =0; k < j; k++)
						PdShort[k] = BA[rp + k];
					WC = 128;
					WW = 256;
				} else {
					checkRange(rp, (long)j * 2);
					// Little-endian byte pairs are cast to short, so values above 32767 wrap
					// negative; for example, bytes 0x00 0x80 give -32768.
					for (k =0; k < j; k++)
						PdShort[k] = (short)(BA[rp + k * 2] + BA[rp + k * 2 + 1] * 256);
				}
			}
			// Releases the file buffer, so the get* helpers can no longer be used on this
			// instance.
			BA = null;
		}

		void skipUntil(params byte[] array) // 現在は読み飛ばしをしていない．
		{

		}

		/// <summary>
		/// dicom.txt(Dicomタグの定義)を読み込みます
		/// </summary>
		private static void setDicomDic()
		{
			// Skips the heading line and stops at the first line with no tab. Column 1 holds a hex
			// tag such as (0008,0020), keyed the same way as the parser. The value is column 3
			// with column 4 in parentheses. Lines that fail to parse, lack columns or repeat a key
			// are dropped by the empty catch, so the first entry for a tag wins.
			using (StreamReader sr = new StreamReader(Constants.DicomDic, Encoding.GetEncoding(932)))
			{
				DicomDic = new Dictionary<int, string>();
				sr.ReadLine(); // 一行目は見出し
				while (!sr.EndOfStream) {
					string text = sr.ReadLine();
					string[] aText = text.Split('\t');
					if (aText.Length == 1) // 区切りのない行で終了
						break;
					string[] aKey = aText[1].Trim(' ').Trim('(').Trim(')').Split(',');
					int group = 0;
					int element = 0;
					// group , element で記録してある．
					try {
						group = Convert.ToInt32(aKey[0], 16);
						element = Convert.ToInt32(aKey[1], 16);
						int key = group * 0x10000 + element;
						string value = aText[3].Trim() + "(" + aText[4].Trim() + ")";
						DicomDic.Add(key, value);
					} catch (Exception)
					{
					}
				}
			}
		}

		/// <summary>
		/// Returns true when the 4 bytes after a 128-byte preamble match DICM. Otherwise, only for
		/// files over 128 KiB, it scans up to 1000 16-bit words from the start for group 0008, then
		/// element 0000, 0005, 0008 or 0020, then a 32-bit value under 100. A file that cannot be
		/// opened gives false.
		/// </summary>
		public static bool IsDicomFile(string s)
		{

			FileStream f;
			try {
				f = new FileStream(s, FileMode.Open, FileAccess.Read);
			} catch (Exception ) {

				return false;
			}
			f.Seek(128, System.IO.SeekOrigin.Begin); // プリアンブルの後の"DICM"
			if (f.ReadByte() == 68 &&
				f.ReadByte() == 73 &&
				f.ReadByte() == 67 &&
				f.ReadByte() == 77) {
				f.Close();
				return true;
			}

			f.Seek(0, System.IO.SeekOrigin.Begin);

			bool b = false;
			if (f.Length > 1024 * 128) {
				BinaryReader br = new BinaryReader(f);
				int count = 1000;

				// グループ0008のタグを探す
				int value = br.ReadInt16();
				for (; count > 0; count--) {
					// If the word after 0008 is not a listed element, it is kept and tested as a
					// possible group on the next pass.
					if (value == 0x0008) {
						value = br.ReadInt16();
						if (value == 0x0000 || value == 0x0005 || value == 0x0008 || value == 0x0020) {
							value = br.ReadInt32();
							// A match sets b and the scan carries on; a value of 100 or more ends
							// the scan, and nothing ever clears b.
							if (value < 100)
								b = true;
							else
								count = 1;
						}
					} else
						value = br.ReadInt16();
				}
			}

			f.Close();
			return b;
		}
		/// <summary>
		/// Superimpose を使って文字を描く
		/// 0  全項目
		/// 1  RIS
		/// 2  none
		/// </summary> 
		public void DispTag(int tags, Graphics _g, int width, int height, Font fn, Color clr, double interlineRate, bool kana, int wc, int ww, double rate)
		{

			// Values other than 0, 1 and 2 still build the Superimpose below but draw nothing.
			if (tags == 2) //ANO
				return;

			// A new Superimpose for each call, so the corner line counters start at zero every
			// time.
			Superimpose si = new Superimpose(_g, width, height, fn, clr, interlineRate);
			Superimpose.Position p;

			string pat_name;
			// The kana form is used only for display; PatientName itself is unchanged.
			if (kana == true)
				pat_name = ValvivioLib.RomaToKana(PatientName);
			else
				pat_name = PatientName;

			if (tags == 0) {	// 標準（全部）
				p = Superimpose.Position.LeftTop;
				si.Disp(p, Manufacturer);
				si.Disp(p, ModelName);
				si.Disp(p, pat_name);
				si.Disp(p, Age + " " + Gender + " " + PatientID);
				// StudyDate and AcquisitionTime are strings already reformatted during reading; a
				// format specifier has no effect on a string argument, so they print as stored.
				si.Disp(p, string.Format("{0:yyyy.MM.dd}", StudyDate));
				si.Disp(p, string.Format("{0:hh:mm:ss}", AcquisitionTime));
				si.Disp(p, string.Format("Se:{0}", SeriesID));
				si.Disp(p, string.Format("Im:{0}", ImageID));
				p = Superimpose.Position.LeftBottom;
				si.Disp(p, "ALG:" + ConvolutionKernel);

				si.Disp(p, CE);
				si.Disp(p, string.Format("SL:{0:0.0}mm", SliceLocation));
				si.Disp(p, string.Format("Th:{0:0.0}mm", SliceThickness));
				// Each LeftBottom line is placed above the one before, so the MR lines appear
				// above the slice lines.
				if (Modality == "MR") {
					si.Disp(p, string.Format("TI:{0:0.00}", TI));
					si.Disp(p, string.Format("TE:{0:0.00}", TE));
					si.Disp(p, string.Format("TR:{0:0.00}", TR));
				}
				p = Superimpose.Position.RightTop;
				si.Disp(p, Institute);
				si.Disp(p, StudyDescription);
				si.Disp(p, SeriesDescription);
				si.Disp(p, string.Format("MAG:{0:0.000}", (float)rate));
				si.Disp(p, string.Format("{0}x{1}", Columns, Rows));

				p = Superimpose.Position.RightBottom;
				// Shows the wc and ww passed in, not the WC and WW read from the file.
				si.Disp(p, string.Format("WC:{0} WW:{1}", wc, ww));
				si.Disp(p, string.Format("{0:0.000}mm/Pix", PixelSpacing.X));
				si.Disp( p, string.Format("DFOV:{0}mm", Dfov));
			} else if (tags == 1) {
				//RIS
				p = Superimpose.Position.LeftTop;
				si.Disp(p, pat_name);
				si.Disp(p, Age + " " + Gender + " " + PatientID);


				si.Disp(p, string.Format("{0:yyyy.MM.dd}", StudyDate));

				si.Disp(p, string.Format("{0}-{1}", SeriesID, ImageID));
				p = Superimpose.Position.LeftBottom;
				si.Disp(p, string.Format("Th:{0:0.0}mm SL:{1:0.0}mm", SliceThickness, SliceLocation)); //Left bottom
				if (Modality == "MR") {
					si.Disp(p, string.Format("TI:{0:0.00}", TI));
					si.Disp(p, string.Format("TE:{0:0.00}", TE));
					si.Disp(p, string.Format("TR:{0:0.00}", TR));
				}

				p = Superimpose.Position.RightTop;

				si.Disp(p, StudyDescription);
				si.Disp(p, string.Format("MAG:{0:0.000}", (float)rate));

				p = Superimpose.Position.RightBottom;
				si.Disp(p, string.Format("WC:{0} WW:{1}", wc, ww));
			}
		}
		/// <summary>
		/// Places text lines in the four corners of a width × height area. Each corner keeps its
		/// own line counter, so the order of Disp calls is the order in which lines appear from
		/// that corner inward.
		/// </summary>
		public class Superimpose
		{
			public enum Position
			{
				LeftTop,
				LeftBottom,
				RightTop,
				RightBottom
			};

			/// <summary>
			/// Lines already drawn in each corner, indexed in Position order.
			/// </summary>
			private int[] count;
			/// <summary>
			/// A fixed area used only for measuring text.
			/// </summary>
			private readonly RectangleF layoutRect = new RectangleF(0, 0, 500, 100);
			private int bitmapWidth;
			private int bitmapHeight;
			private Graphics g;
			private Font fn;
			private Brush br;
			private double r;

			/// <summary>
			/// Turns on anti-aliasing for the caller's Graphics, which stays set after drawing;
			/// rate scales each measured line height to give the line spacing.
			/// </summary>
			public Superimpose(Graphics _g, int width, int height, Font f, Color c, double rate)
			{
				fn = f;
				br = new SolidBrush(c);
				g = _g;
				g.SmoothingMode = SmoothingMode.AntiAlias;
				bitmapWidth = width;
				bitmapHeight = height;
				count = new int[4];
				r = rate;
			}
			/// <summary>
			/// 描画領域上に位置を指定して文字出力する．出力順は表示順
			/// </summary>
			/// <param name="p">Superimpose.Position</param>
			/// <param name="s">string for superimpose</param>
			public void Disp(Position p, string s)
			{
				int x = 0, y = 0;
				if (s != null)
					s = s.Trim();
				// Null or blank text becomes a single space, so the measured range is never empty
				// and the line still takes a slot.
				if (s == null || s == "")
					s = " ";

				StringFormat f = new StringFormat();
				CharacterRange[] a = new CharacterRange[] { new CharacterRange(0, s.Length) };
				f.SetMeasurableCharacterRanges(a);
				var reg = g.MeasureCharacterRanges(s, fn, layoutRect, f);

				RectangleF rect = reg[0].GetBounds(g);
				// Width is the right edge of the measured text, and height is scaled by r; for
				// example, height 15 with r 1.2 gives 18 px per line.
				Size size = new Size((int)rect.Right, (int)(rect.Height * r));
				switch (p) {
					case Position.LeftTop:
						x = 0;
						// Top corners go downward from y = 0, each line at count × this line's
						// height.
						y = count[0] * size.Height;
						count[0]++;
						break;
					case Position.LeftBottom:
						x = 0;
						// Bottom corners stack upward, so the third line at 18 px sits at
						// bitmapHeight - 54.
						y = bitmapHeight - size.Height * (count[1] + 1);
						count[1]++;
						break;
					case Position.RightTop:
						// Right corners are right-aligned by subtracting the measured width.
						x = bitmapWidth - size.Width;
						y = count[2] * size.Height;
						count[2]++;
						break;
					case Position.RightBottom:
						x = bitmapWidth - size.Width;
						y = bitmapHeight - size.Height * (count[3] + 1);
						count[3]++;
						break;
				}

				g.DrawString(s, fn, br, x, y);
			}
		}
	}
}
