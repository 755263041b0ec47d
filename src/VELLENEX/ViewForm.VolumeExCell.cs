/*
 * Part of the ViewForm window. It holds a nested undo/redo history of volumes with a colour lookup
 * table, and a Cell record that round-trips through a semicolon-separated line. It also holds menu
 * and button handlers that read the current volume (VolumeExs[k].Current or Matrix), push results
 * back through replace, and call display to redraw. Several handlers write results to temporary
 * text files or run external programs in Constants.TempDir.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using VELLENEX.Helper;
using System.Linq;

namespace VELLENEX {
	public partial class ViewForm : Form {

		#region ** about VolumeEx **

		/// <summary>
		/// Linear history of volumes: Current is the entry at currentHistoryNumber, Undo and Redo
		/// only move that index, and Replace discards any undone entries before appending.
		/// </summary>
		class VolumeEx {
			List<Volume> historicalVolumes;
			/// <summary>
			/// Defaults to 0, the constructor's volume; Undo stops at 0 and Redo at Count - 1, so
			/// Current stays inside the list.
			/// </summary>
			int currentHistoryNumber;

			public Volume Current {
				get { return historicalVolumes[currentHistoryNumber]; }
			}

			public double Min = 0;
			public double Max = 10;
			public System.Drawing.Color[] ColorTable;	// Only use when drawing.		Otherwise 'null'.
			public string ColorTableName;  // Only use to decide color table name   see SetColorTable()			// Otherwise 'null'.

			public VolumeEx( Volume newMatrix ) {
				historicalVolumes = new List<Volume>() { newMatrix };
			}

			public void Replace( Volume newMatrix ) {
				// Example: 4 entries with the index at 1; the loop runs for i = 2 and 3, each time
				// removing at index 2 because the list shifts down, leaving 2 entries. Add then
				// makes 3 and the index becomes 2.
				if ( currentHistoryNumber + 1 != historicalVolumes.Count ) {
					// Delete future volumes.
					int count = historicalVolumes.Count;
					for ( int i = currentHistoryNumber + 1; i < count; i++ ) {
						historicalVolumes.RemoveAt( currentHistoryNumber + 1 );
					}
				}

				historicalVolumes.Add( newMatrix );
				currentHistoryNumber++;
			}

			/// <summary>
			/// Returns false at the first entry so callers can tell nothing changed; later entries
			/// are kept for Redo.
			/// </summary>
			public bool Undo() {
				if ( currentHistoryNumber > 0 ) {
					currentHistoryNumber--;
					return true;
				}
				else {
					return false;
				}
			}

			public bool Redo() {
				// Moves forward only while a later volume is kept, i.e. after Undo and before any Replace.
				if ( currentHistoryNumber + 1 < historicalVolumes.Count ) {
					currentHistoryNumber++;
					return true;
				}
				else {
					return false;
				}
			}

			/// <summary>
			/// Chooses the loader by a case-sensitive ".csv" suffix, and any other name is read as
			/// an image; the name is relative to Constants.ClutDir. Both fields change only after
			/// loading succeeds.
			/// </summary>
			public void SetColorTable( string name ) {
				System.Drawing.Color[] result;

				if ( name.EndsWith( ".csv" ) ) {
					result = loadClutCsv( Constants.ClutDir + name );
				}
				else {
					result = loadClutBmp( Constants.ClutDir + name );
				}

				ColorTable = result;
				ColorTableName = name;
			}

			/// <summary>
			/// Each row's first three columns become R, G, B, parsed as double and truncated, so
			/// "12.7" gives 12; values outside 0–255 make FromArgb throw.
			/// </summary>
			System.Drawing.Color[] loadClutCsv( string filename ) {
				var lines = ValvivioLib.ReadTextTable( filename, ',' );
				var result = new List<Color>();
				foreach ( var line in lines ) {
					result.Add( Color.FromArgb( (int)double.Parse( line[ 0 ] ), (int)double.Parse( line[ 1 ] ), (int)double.Parse( line[ 2 ] ) ) );
				}
				return result.ToArray();
			}

			/// <summary>
			/// Pixels are taken row by row, left to right, so a 256x1 strip gives 256 entries in
			/// order and a second row would follow the first.
			/// </summary>
			System.Drawing.Color[] loadClutBmp( string filename ) {
				Bitmap bmp = new Bitmap( filename );
				var colors = new List<Color>();
				for ( int j = 0; j < bmp.Height; j++ ) {
					for ( int i = 0; i < bmp.Width; i++ ) {
						colors.Add( bmp.GetPixel( i, j ) );
					}
				}
				bmp.Dispose();

				return colors.ToArray();
			}
		}
		#endregion

		/// <summary>
		/// One display tile, saved and restored as a text line by ToString and Parse.
		/// </summary>
		public class Cell {
			/// <summary>
			/// Blend rate of each volume.
			/// </summary>
			public List<double> BrendRates;
			public string Text = "";
			/// <summary>
			/// Unit is 'Slice'.
			/// </summary>
			public int SlicePosition;

			/// <summary>
			/// Example: SlicePosition 12, Text "A", rates 0.5 and 1 give "12;A;0.5 1".
			/// </summary>
			public override string ToString() {
				string brending = "";
				foreach ( double rate in BrendRates ) {
					brending += rate.ToString() + " ";
				}
				string result = string.Format( "{0};{1};{2}", SlicePosition, Text, brending.Trim( ' ' ) );
				return result;
			}

			/// <summary>
			/// Reverses ToString: field 0 is the slice, field 1 the text, and field 2 the
			/// space-separated blend rates.
			/// </summary>
			public static Cell Parse( string s ) {
				string[] a = s.Split( ';' );
				var b = a[ 2 ].Split( ' ' );
				var bb = b.Select( t => double.Parse( t ) );
				var cell = new Cell() { SlicePosition = int.Parse( a[ 0 ] ), Text = a[ 1 ], BrendRates = bb.ToList() };
				return cell;
			}
		}

        /// <summary>
        /// For each epsilon, counts ROI voxels above two thresholds built from a hot-spot mean and
        /// the background. Example: mean 100, Ibgd 10, epsilon 0.4 give thresh1 = 50 and thresh2 =
        /// 40 + 6 = 46. Each count is turned into a volume through the voxel size.
        /// </summary>
        private void btTbgdBacth_Click( object sender, EventArgs e ) {
            Roi selectedRoi = getCurrentRoi();
            var values = Matrix.GetFloatValues( selectedRoi, 0 );

            double? Ibgd = InputBox.InputDouble( "Input background (Ibgd)", Config.DefaultIbgd, 0, 100_000_000 );
            if ( Ibgd == null ) {
                return;
            }

            double? Ixx = InputBox.InputDouble( "Input threshold (Ixx)", 0.7, 0, 1 );
            if ( Ixx == null ) {
                return;
            }

            double? start = InputBox.InputDouble( "Start e value ", 0.0, 0, 1 );
            if ( start == null ) {
                return;
            }

            // The lower bound is start, so the range cannot run backwards.
            double? end = InputBox.InputDouble( "End e value", 1.0, (double)start, 1 );
            if ( end == null ) {
                return;
            }

            double? step = InputBox.InputDouble( "Step", 0.01, 0.0001, 0.1 );
            if ( step == null ) {
                return;
            }

            double max = ValvivioLib.Max( values );
            // Mean of only the voxels at or above Ixx times the maximum, e.g. Ixx 0.7 and max 200
            // average the values ≥ 140.
            double mean = values.Where( x => x >= max * Ixx ).Average();

            selectedRoi.GetAllPoint();

            var sb = new System.Text.StringBuilder();
            // The loop stops before i reaches (end - start) / step, so with 0, 1 and 0.01 the rows
            // run from 0 to about 0.99.
            for ( int i = 0; i < ( end - start ) / step; i++ ) {
                var epsilon = (double)start + i * (double)step;

                var thresh1 = mean * epsilon + (double)Ibgd;
                var thresh2 = mean * epsilon + (double)Ibgd * ( 1.0 - epsilon );

                var count1 = ( from x in values where x >= thresh1 select x ).Count();
                double volume1 = count1 * Matrix.Px * Matrix.Py * Matrix.Pz / 1000f;

                var count2 = ( from x in values where x >= thresh2 select x ).Count();
                double volume2 = count2 * Matrix.Px * Matrix.Py * Matrix.Pz / 1000f;

                sb.Append( $"{epsilon}\t{volume1}\t{volume2}\r\n" );
            }

            ValvivioLib.MakeTempTextFile( "epsiron\tvolume(ml)\r\n" + sb.ToString() );
        }

		/// <summary>
		/// Cancelling the prompt leaves the volume unchanged; the FWHM is in mm and limited to
		/// 0.1–100.
		/// </summary>
		private void miHann2Dfft_Click( object sender, EventArgs e ) {
			double? fwhm = InputBox.InputDouble( "2D (XY) Hann filter FWHM (mm)", 5, 0.1, 100 );
			if ( fwhm == null ) {
				return;
			}
			int num = Matrix.Nz;
			// As miGaussian3Dfft_Click: filtered with 128 slices, then trimmed back to Nz.
			replace( Matrix.TrimZ( 128 ).Hann2Dfft( fwhm.Value, 10 ).TrimZ( num ), -1 );
		}

		#region ** Methods **
		#region ** event **

		/// <summary>
		/// Moves the slice positions one step forward and redraws.
		/// </summary>
		private void button7_Click( object sender, EventArgs e ) {
			ChangeSlicePositions( 1 );
			display( null, null );
		}

		/// <summary>
		/// Moves the slice positions one step back and redraws.
		/// </summary>
		private void button6_Click( object sender, EventArgs e ) {
			ChangeSlicePositions( -1 );
			display( null, null );
		}

		#endregion
		#endregion

		/// <summary>
		/// Needs at least two volumes. Copies the tool directory into TempDir, saves volume 0 as
		/// "ref" and volume 1 as "tar", and runs two registration commands from a batch file. The
		/// UI blocks until they exit. The registered output then replaces volume 1.
		/// </summary>
		private void btCoreg_Click( object sender, EventArgs e ) {
			var dir = new DirectoryInfo( Constants.NeurostatDir );
			foreach ( var fi in dir.GetFiles() ) {
				fi.CopyTo( Constants.TempDir + fi.Name, true );
			}

			var ref_ = VolumeExs[ 0 ].Current;
			var tar = VolumeExs[ 1 ].Current;

			ref_.SaveAsNeurostat( Constants.TempDir + "ref", true );
			tar.SaveAsNeurostat( Constants.TempDir + "tar", true );

			var path = Constants.TempDir + "coreg_batch.bat";
			using ( var sw = new StreamWriter( path ) ) {
				sw.WriteLine( "coreg.exe ref.img tar.img coreg -r0 -s0 -n0 -q1.0 -c5" );
				sw.WriteLine( "coregimg.exe tar.img coregR.lib coregimg -i0 -q1.0" );
			}

			var p = new Process();
			p.StartInfo.FileName = path;
			p.StartInfo.WorkingDirectory = Constants.TempDir;
			p.Start();
			p.WaitForExit();
			p.Dispose();

			var registered = new Volume( Constants.TempDir + "coregimgR.hdr" );
			// Keeps the target's other properties but takes grid size, voxel size and data from
			// the registered output, since these may differ from the target.
			var replaced = tar.CloneWithoutVd();
			replaced.Nx = registered.Nx;
			replaced.Ny = registered.Ny;
			replaced.Nz = registered.Nz;
			replaced.Px = registered.Px;
			replaced.Py = registered.Py;
			replaced.Pz = registered.Pz;
			replaced.Vd = registered.Vd;

			replace( replaced, 1 );
			display( null, null );

		}

		/// <summary>
		/// One row per ROI point: X, Y, Z, then each volume's value at the current Frame, all
		/// tab-separated.
		/// </summary>
		private void btScattergram_Click( object sender, EventArgs e ) {
			var sb = new StringBuilder();
			foreach ( var p in getCurrentRoi().GetAllPoint() ) {
				sb.AppendFormat( "{0}\t{1}\t{2}\t", p.X, p.Y, p.Z );
				for ( int i = 0; i < VolumeExs.Count; i++ ) {
					var v = VolumeExs[ i ].Current;
					sb.Append( (v.GetFloatValue( p, Frame )).ToString() + "\t" );
				}
				// Drops the trailing tab before the line break.
				sb.Remove( sb.Length - 1, 1 );
				sb.Append( "\r\n" );
			}
			ValvivioLib.MakeTempTextFile( sb.ToString() );
		}

		/// <summary>
		/// Example: TileX 3, TileY 2 and 4 volumes give "x3_y2_v4.txt". The file holds four
		/// key=value lines, one colour table name per volume, then TileX*TileY cell lines with y in
		/// the outer loop.
		/// </summary>
		private void btSaveLayout_Click( object sender, EventArgs e ) {
            string filename = $"x{TileX}_y{TileY}_v{VolumeExs.Count}.txt";

            using ( var writer = new StreamWriter( Constants.PresetDir + "\\" + filename ) ) {
                writer.WriteLine( "TileX={0}\r\nTileY={1}\r\nNumOfVolumes={2}\r\nZoom={3}", TileX, TileY, VolumeExs.Count, Zoom );
                foreach ( var ve in VolumeExs ) {
                    writer.WriteLine( ve.ColorTableName );
                }

                for ( int j = 0; j < TileY; j++ ) {
                    for ( int i = 0; i < TileX; i++ ) {
                        writer.WriteLine( Cells[ i, j ].ToString() );
                    }
                }
            }
        }

        /// <summary>
        /// Asks for a tile column and row inside the grid, then that cell's text.
        /// </summary>
        private void miCellArrangement_Click( object sender, EventArgs e ) {
            int? i = InputBox.InputInt( "X", 0, 0, TileX - 1 );
            if ( i == null ) {
                return;
            }

            int? j = InputBox.InputInt( "Y", 0, 0, TileY - 1 );
            if ( j == null ) {
                return;
            }

            var s = InputBox.InputString( "Text", Cells[ i.Value, j.Value ].Text );
            Cells[ i.Value, j.Value ].Text = s;
        }

		#region ** Display **

		/// <summary>
		/// Recomputes the default magnification and tile counts, then redraws.
		/// </summary>
		private void btMul_Click( object sender, EventArgs e ) {
			setDefaultMagTileXTileY();
			display( null, null );
		}


		private void miAnimationScale_Click( object sender, EventArgs e ) {
			timerAnimationScale.Enabled = !timerAnimationScale.Enabled;
		}
		#endregion



		/// <summary>
		/// Builds an isosurface at the entered level by marching cubes, writes it to TempDir as
		/// temp.stl, and opens it with the shell's default program.
		/// </summary>
		private void miPolygon_Click( object sender, EventArgs e ) {
			double? th = InputBox.InputDouble( "Isosurface", 1.0, 0.001, 1000.0 );
			if ( th == null ) {
				return;
			}

			string path = string.Format( "{0}temp.stl", Constants.TempDir );
			var surface = new Surface( Matrix, (float)th );
			surface.MarchingCubes( path );

			ValvivioLib.OpenWithShell( path );
		}



		/// <summary>
		/// Display mode is 1 while the menu item is checked and 0 otherwise.
		/// </summary>
		private void miNewDisplayMode_Click( object sender, EventArgs e ) {
			if ( miNewDisplayMode.Checked ) {
				display_mode = 1;
			}
			else {
				display_mode = 0;
			}
			display( null, null );
		}

		/// <summary>
		/// Timing run of 5 rounds of 10 redraws, reporting each round's milliseconds and then their
		/// mean.
		/// </summary>
		private void toolStripMenuItem7_Click( object sender, EventArgs e ) {
			var list = new List<long>();
			for ( int i = 0; i < 5; i++ ) {
				var sw = new Stopwatch();
				sw.Start();

				for ( int j = 0; j < 10; j++ ) {
					display( null, null );
				}
				sw.Stop();

				list.Add( sw.ElapsedMilliseconds );
				MainForm.Report( sw.ElapsedMilliseconds );
			}
			MainForm.Report( list.Average() );
		}

		

		/// <summary>
		/// Before the first full image exists, display builds it; after that, redraw only repaints.
		/// </summary>
		private void panelMain_Paint( object sender, PaintEventArgs e ) {
			if ( FullBmp == null ) {
				display( null, null );
			}
			else {
				redraw();
			}
		}
	}
}
