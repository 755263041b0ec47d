/*
 * Computes a per-voxel result for one box of the CO2 and CBV volumes plus blood CO2 samples, then
 * writes it into two existing volume files. Do passes the inputs to CalcCbf, builds a Volume from
 * ProductFile and another from ProductFile + "_P", overwrites only the voxels in the task region
 * (origin x, y, z, extent nx, ny, nz) and saves each back to its own path.
 */
using System.Threading;
using System.Windows.Forms;

namespace VELLENEX
{
    public class CbfTaskItem : TaskItem
    {
        public double[] BloodCo2;

        public double[] BloodCo2Times;

        public Volume Cbv;

        public Volume Co2;

        private static readonly object updating = new object();

        public override void Do()
        {
            CalcCbf calcCbf = new CalcCbf
            {
                CO2Matrix = Co2 ,
                CbvMatrix = Cbv,
                Times = BloodCo2Times ,
                BloodData = BloodCo2
            };
            
            // Calculate returns two arrays, each read as nx*ny*nz values with x changing fastest,
            // then y, then z, matching the fill loops below.
            double[][] result = calcCbf.Calculate(x , nx , y , ny , z , nz);

            string outFilePath = ProductFile;

            // The lock is static, so every CbfTaskItem in the process takes its turn at
            // build-fill-save, and tasks sharing one product file cannot interleave a load with
            // another's save.
            Monitor.Enter(updating);

            try
            {
                Volume cbf = new Volume(outFilePath);

                int i = 0;

                for (int oz = z ; oz < z + nz ; oz++)
                {
                    for (int oy = y ; oy < y + ny ; oy++)
                    {
                        for (int ox = x ; ox < x + nx ; ox++)
                        {
                            // The first array is scaled by 100 before narrowing to float, so 0.42
                            // is stored as 42; the second array below is stored unscaled.
                            cbf.SetFloatValue(0 , ox , oy , oz , (float) (result[0][i]*100));
                            i++;
                        }
                    }
                }

                cbf.SaveAsPRAformat(outFilePath);

                // The second pass updates "_P" in place, like the first pass does ProductFile.
                cbf = new Volume(outFilePath + "_P");
                i = 0;

                for (int oz = z ; oz < z + nz ; oz++)
                {
                    for (int oy = y ; oy < y + ny ; oy++)
                    {
                        for (int ox = x ; ox < x + nx ; ox++)
                        {
                            cbf.SetFloatValue(0 , ox , oy , oz , (float) result[1][i]);
                            i++;
                        }
                    }
                }

                cbf.SaveAsPRAformat(outFilePath + "_P");
            }
            finally
            {
                Monitor.Exit(updating);
            }
        }
    }
}
