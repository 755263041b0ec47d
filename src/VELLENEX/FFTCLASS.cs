/*
 * Computes discrete Fourier transforms of power-of-two length in one, two and three dimensions
 * with an iterative radix-2 butterfly, and uses them for circular convolution and image spectra.
 * Every transform is built on FFT_standard, its operator-based twin FFT_innercomplex, or its
 * split-array twin FFT. These reorder input through the bit-reversal table from BitScrollArray and
 * then run log2(size) butterfly stages. Inverse variants reuse the forward code by conjugating
 * before and after and dividing by the length. Multi-dimensional versions apply the 1D routine
 * along each axis in turn, with GetBitNum turning each axis length into a stage count. The test
 * methods multiply spectra pointwise and invert them to get circular convolutions, and the bitmap
 * helpers load grayscale images and save min-max normalized grids.
 */
using System;
using System.Drawing;

namespace VELLENEX
{
    /// <summary>
    /// Holds no fields; every method is static and works only on its arguments and on arrays it
    /// allocates.
    /// </summary>
    class FFTCLASS
    {
        /// <summary>
        /// Divides two complex numbers with the Complex operator and discards the result; nothing
        /// is printed.
        /// </summary>
        static void test()
        {
            Complex a = new Complex(1, 3);
            Complex b = new Complex(5, 8);

            Complex c = a / b;
        }

        static void test2()
        {
            double[] a = new double[16];
            for (int i = 0; i < a.Length; i++)
            {
                // Fills a with the period-4 pattern 1, 2, 3, 4 repeated four times, giving 16
                // values that match bitSize 4 below.
                a[i] = i % 4 + 1;
            }
            double[] b = new double[16];
            // b is a three-tap averaging kernel at indices 0..2, so multiplying spectra and
            // inverting gives the circular convolution c[n] = (a[n] + a[n-1] + a[n-2]) / 3 with
            // indices taken mod 16.
            b[0] = b[1] = b[2] = 1.0 / 3.0;

            Console.Write("a: ");
            foreach (var item in a)
            {
                Console.Write(item + "  ");
            }
            Console.WriteLine();
            Console.WriteLine();

            Console.Write("b: ");
            foreach (var item in b)
            {
                Console.Write(item + "  ");
            }
            Console.WriteLine();
            Console.WriteLine();

            // bitSize 4 means 1 << 4 = 16 points, the full array length.
            Complex[] A = FFT_standard(Complex.ToComplexArray(a), 4);
            Complex[] B = FFT_standard(Complex.ToComplexArray(b), 4);
            Console.Write("A: ");
            foreach (var item in A)
            {
                Console.Write(item + "  ");
            }
            Console.WriteLine();
            Console.WriteLine();

            Console.Write("B: ");
            foreach (var item in B)
            {
                Console.Write(item + "  ");
            }
            Console.WriteLine();
            Console.WriteLine();

            Complex[] C = new Complex[a.Length];
            for (int i = 0; i < C.Length; i++)
            {
                // A pointwise product of spectra equals circular convolution in the signal domain.
                // Traced: c[3] = (4+3+2)/3 = 3, while c[0] wraps to (a[0]+a[15]+a[14])/3 =
                // (1+4+3)/3 = 8/3; imaginary parts come out near zero.
                C[i] = A[i] * B[i];
            }
            Complex[] c = IFFT(C, 4);
            Console.Write("c: ");
            foreach (var item in c)
            {
                Console.Write(item + "  ");
            }
            Console.WriteLine();
        }

        static void test3()
        {
            int size_2 = 8;
            Complex[,] a = new Complex[size_2, size_2];
            Complex[,] b = new Complex[size_2, size_2];
            for (int i = 0; i < size_2; i++)
            {
                for (int j = 0; j < size_2; j++)
                {
                    // a[j, i] = 100·1.1^j·1.2^i, so a[0,0] = 100, a[1,0] = 110 and a[0,1] = 120.
                    a[j, i] =
                        new Complex(100 * Math.Pow(1.1, j) * Math.Pow(1.2, i), 0);
                }
            }
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    // The reversed indices still cover 0..2 on both axes, so b is a 3×3 box of
                    // weight 1/9 in the corner. The result is the mean of a over x-2..x and
                    // y-2..y, wrapping modulo 8.
                    b[2 - j, 2 - i] = new Complex(1.0 / 9.0, 0);
                }
            }

            show(a, "a");
            show(b, "b");

            // FFT2D_ and IFFT2D_ take the lengths as arguments; each is expected to be a power of
            // two equal to the matching array dimension.
            Complex[,] A = FFT2D_(a, size_2, size_2);
            Complex[,] B = FFT2D_(b, size_2, size_2);
            show(B, "B");

            Complex[,] C = new Complex[size_2, size_2];
            for (int i = 0; i < size_2; i++)
            {
                for (int j = 0; j < size_2; j++)
                {
                    C[j, i] = A[j, i] * B[j, i];
                }
            }
            Complex[,] c = IFFT2D_(C, size_2, size_2);
            show(c, "c");
        }
        static void test9()
        {
            int size_2 = 8;
            Complex[,,] a = new Complex[size_2, size_2, size_2];
            Complex[,,] b = new Complex[size_2, size_2, size_2];
            for (int z = 0; z < size_2; z++)
            {
                for (int y = 0; y < size_2; y++)
                {
                    for (int x = 0; x < size_2; x++)
                    {
                        a[x, y, z] =
                            new Complex(1000 * Math.Pow(1.1, x) * Math.Pow(1.2, y) * Math.Pow(1.3, z), 0);
                    }
                }
            }
            // Three diagonal taps summing to 1 give c[x,y,z] = 0.7·a[x,y,z] + 0.2·a[x-1,y-1,z-1] +
            // 0.1·a[x-2,y-2,z-2], indices mod 8.
            b[2, 2, 2] = new Complex(0.1, 0);
            b[1, 1, 1] = new Complex(0.2, 0);
            b[0, 0, 0] = new Complex(0.7, 0);

            show(a, "a");
            show(b, "b");

            Complex[,,] A = FFT3D(a, size_2, size_2, size_2, false);
            Complex[,,] B = FFT3D(b, size_2, size_2, size_2, false);
            Complex[,,] C = new Complex[size_2, size_2, size_2];
            for (int z = 0; z < size_2; z++)
            {
                for (int y = 0; y < size_2; y++)
                {
                    for (int x = 0; x < size_2; x++)
                    {
                        C[x, y, z] = A[x, y, z] * B[x, y, z];
                    }
                }
            }
            // Passing true runs IFFT along each axis, each dividing by 8. The three passes
            // therefore scale by 1/512 in total and undo the unscaled forward transform.
            Complex[,,] c = FFT3D(C, size_2, size_2, size_2, true);
            show(c, "c");
        }

        /// <summary>
        /// Prints one block per z slice, each printed row being a fixed y with x running across.
        /// </summary>
        public static void show(Complex[,,] c, string mes)
        {
            Console.WriteLine(mes);
            for (int z = 0; z < c.GetLength(2); z++)
            {
                Console.WriteLine("z={0}", z);
                for (int y = 0; y < c.GetLength(1); y++)
                {
                    for (int x = 0; x < c.GetLength(0); x++)
                    {
                        Console.Write(c[x, y, z] + " ");
                    }
                    Console.WriteLine();
                }
                Console.WriteLine();
            }
            Console.WriteLine();
        }
        public static void show(Complex[,] c, string mes)
        {
            Console.WriteLine(mes);
            for (int y = 0; y < c.GetLength(1); y++)
            {
                for (int x = 0; x < c.GetLength(0); x++)
                {
                    Console.Write(c[x, y] + " ");
                }
                Console.WriteLine();
            }
            Console.WriteLine();  
        }

        static void test4()
        {
            // Width and height must be powers of two for the transforms below, since GetBitNum
            // rounds other sizes down.
            byte[,] data = LoadByteImage("test.bmp");
            // A failed load has already printed its message, so the test just stops.
            if (data == null) return;

            int width = data.GetLength(0);
            int height = data.GetLength(1);
            double[,] input = new double[width, height];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    input[x, y] = (double)data[x, y];
                }
            }
            double[,] smooth = smoothing(input);

            SaveBitmap("smoothing.bmp", smooth);

            Complex[,] in1 = new Complex[width, height];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    in1[x, y] = new Complex(input[x, y], 0);
                }
            }
            Complex[,] in2 = new Complex[width, height];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    in2[x, y] = new Complex(smooth[x, y], 0);
                }
            }

            // The unsmoothed and smoothed images are transformed separately so that both power
            // spectra can be saved.
            Complex[,] outFFT1 = FFT2D(in1, width, height);
            Complex[,] outFFT2 = FFT2D(in2, width, height);

            double[,] power1 = PowerSpectorl2D(outFFT1, width, height);
            SaveBitmap("power.bmp", power1);
            double[,] power2 = PowerSpectorl2D(outFFT2, width, height);
            SaveBitmap("power2.bmp", power2);

            // Inverting outFFT1 gives back the original image up to rounding; only the real part
            // is kept for saving.
            Complex[,] result = IFFT2D(outFFT1, width, height);
            double[,] outData = new double[width, height];
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    outData[x, y] = result[x, y].Re;
                }
            }

            SaveBitmap("out.bmp", outData);
        }

        /// <summary>
        /// Applies a 3×3 weighted mean: eight neighbours at 1/18 each (4/9 together) and the centre
        /// at 1/1.8 = 5/9. The weights sum to 1, so a flat area of 90 stays 90. The outermost row
        /// and column on each side are never written and stay 0.
        /// </summary>
        static double[,] smoothing(double[,] before)
        {
            double[,] filter = new double[3, 3];
            for (int y = 0; y < 3; y++)
            {
                for (int x = 0; x < 3; x++)
                {
                    filter[x, y] = 1.0 / 18.0;
                }
            }
            filter[1, 1] = 1.0 / 1.8;
            int width = before.GetLength(0);
            int height = before.GetLength(1);
            double[,] output = new double[width, height];
            for (int y = 1; y < height - 1; y++)
            {
                for (int x = 1; x < width - 1; x++)
                {
                    double sum = 0;
                    for (int y2 = 0; y2 < 3; y2++)
                    {
                        for (int x2 = 0; x2 < 3; x2++)
                        {
                            // x - 1 + x2 spans x-1..x+1; the loop bounds starting at 1 and ending
                            // at size-2 keep this inside the array.
                            sum += before[x - 1 + x2, y - 1 + y2] * filter[x2, y2];
                        }
                    }
                    output[x, y] = sum;
                }
            }

            return output;
        }

        /// <summary>
        /// Compares IFFT2D, which uses a transposed temp buffer, with IFFT2D_, which works in place
        /// on output, using the Complex != operator. It stops at the first difference found and
        /// prints Mismatch.
        /// </summary>
        static void testX()
        {
            int size_2 = 8;
            Complex[,] a = new Complex[size_2, size_2];

            for (int i = 0; i < size_2; i++)
            {
                for (int j = 0; j < size_2; j++)
                {
                    a[j, i] =
                        new Complex(100 * Math.Pow(1.1, j) * Math.Pow(1.2, i), 0);
                }
            }
            Complex[,] A = IFFT2D(a, size_2, size_2);
            Complex[,] B = IFFT2D_(a, size_2, size_2);
            for (int i = 0; i < size_2; i++)
            {
                for (int j = 0; j < size_2; j++)
                {
                    if (A[j, i] != B[j, i])
                    {
                        System.Console.WriteLine("Mismatch");
                        return;
                    }
                }
            }
            System.Console.WriteLine("Full Match");
        }
        /// <summary>
        /// Converts each pixel to gray as the integer mean of R, G and B. Any failure, including a
        /// missing file, prints a message and returns null.
        /// </summary>
        static byte[,] LoadByteImage(string filename)
        {
            try
            {
                System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(filename);

                byte[,] byteImg = new byte[bmp.Width, bmp.Height];
                for (int y = 0; y < bmp.Height; y++)
                {
                    for (int x = 0; x < bmp.Width; x++)
                    {
                        // The sum of three bytes is at most 765, so integer division by 3 stays
                        // within 0..255 before the byte cast. The fraction is truncated, e.g.
                        // (10+20+31)/3 = 20.
                        byteImg[x, y] = (byte)(
                            (bmp.GetPixel(x, y).R +
                            bmp.GetPixel(x, y).B +
                            bmp.GetPixel(x, y).G) / 3);
                    }
                }
                bmp.Dispose();
                return byteImg;
            }
            catch
            {
                System.Console.WriteLine(
                    "ファイルが読めません。");
                return null;
            }
        }

        /// <summary>
        /// Min-max normalizes a double grid to 256 gray levels in a new Bitmap indexed [x, y]. On
        /// any exception it prints a message and returns null.
        /// </summary>
        static System.Drawing.Bitmap
               ConvertFromDoubleToBitmap(double[,] data)
        {
            try
            {
                //画像の幅および高さの取得
                int width = data.GetLength(0);
                int height = data.GetLength(1);
                //画素値の最小値，最大値の計算
                double maxValue = double.MinValue;
                double minValue = double.MaxValue;
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        if (maxValue < data[x, y])
                        {
                            maxValue = data[x, y];
                        }
                        if (minValue > data[x, y])
                        {
                            minValue = data[x, y];
                        }
                    }
                }

                //正規化した256階調のBitmapを生成する
                Bitmap bmp = new Bitmap(width, height);

                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        // When every value is equal the range is zero, so no pixel is set and the
                        // bitmap keeps the pixels it was created with.
                        if (maxValue != minValue)
                        {
                            // Maps minValue to 0 and maxValue to 255, truncating. With min 10 and
                            // max 60, a value of 35 gives 0.5·255 = 127.5, stored as 127.
                            int diff = (int)(((data[x, y] - minValue) /
                                 (maxValue - minValue)) * 255);

                            System.Drawing.Color c =
                                System.Drawing.Color.FromArgb(diff, diff, diff);

                            bmp.SetPixel(x, y, c);
                        }
                    }
                }

                return bmp;
            }
            catch
            {
                System.Console.WriteLine(
                    "画像が正規化できません。");
                return null;
            }
        }

        /// <summary>
        /// If ConvertFromDoubleToBitmap returns null, bmp.Save throws. That exception lands in this
        /// catch, which prints the save-failure message.
        /// </summary>
        public static void SaveBitmap(
            string fileName, double[,] data)
        {
            try
            {
                Bitmap bmp = ConvertFromDoubleToBitmap(data);
                bmp.Save(fileName, System.Drawing.Imaging.ImageFormat.Bmp);
                bmp.Dispose();
            }
            catch
            {
                System.Console.WriteLine(
                    "画像が保存できません。");
            }
        }

        /// <summary>
        /// Same radix-2 transform as FFT_standard but written with Complex operators. Only the
        /// first 1 &lt;&lt; bitSize input elements are read, and results go into the fresh array v.
        /// </summary>
        public static Complex[] FFT_innercomplex(Complex[] input, int bitSize)
        {
            int size = 1 << bitSize;

            // v starts in bit-reversed order so each stage can combine neighbouring blocks in
            // place and the result ends in natural order.
            int[] scrolledArr = BitScrollArray(size);
            Complex[] v = new Complex[size];
            for (int i = 0; i < size; i++)
            {
                v[i] = input[scrolledArr[i]];
            }

            // Stage b merges pairs of transforms of length fftN = 2^(b-1) into ones of length DIH
            // = 2^b. DI equals fftN, so p visits every offset within the lower half-block.
            for (int b = 1; b <= bitSize; b++)
            {
                int DIH = 1 << b;
                int DI = DIH >> 1;

                int fftN = DIH >> 1;

                Complex w = new Complex(1.0, 0.0);
                // u = e^(-iπ/fftN) is the step between twiddles, so after p steps w =
                // e^(-iπp/fftN). For fftN = 2, u = -i, so offset 0 uses 1 and offset 1 uses -i.
                Complex u = new Complex(Math.Cos(Math.PI / fftN), -Math.Sin(Math.PI / fftN));

                for (int p = 0; p < DI; p++)
                {
                    int i = p;
                    while (i < size)
                    {
                        int k = i + fftN;
                        // r must be computed before v[k] is overwritten, and v[k] takes the
                        // difference before v[i] takes the sum, since both need the old v[i].
                        Complex r = v[k] * w;
                        v[k] = v[i] - r;
                        v[i] = v[i] + r;
                        i += DIH;
                    }
                    w *= u;
                }
            }

            return v;
        }

        /// <summary>
        /// Forward DFT X[k] = Σ x[n]·e^(-2πikn/N) for N = 1 &lt;&lt; bitSize, without scaling. It
        /// works on separate re/im arrays and copies into a new Complex array at the end.
        /// </summary>
        public static Complex[] FFT_standard(Complex[] input, int bitSize)
        {
            int size = 1 << bitSize;
            int[] scrolledArr = BitScrollArray(size);
            double[] re = new double[size];
            double[] im = new double[size];

            // Gathers input in bit-reversed order: for N = 8 the table is 0,4,2,6,1,5,3,7, so
            // re[1] takes input[4].
            for (int i = 0; i < size; i++)
            {
                re[i] = input[scrolledArr[i]].Re;
                im[i] = input[scrolledArr[i]].Im;
            }

            // At n = 1, u = cos π - i·sin π = -1 and only p = 0 with w = 1 runs, giving plain
            // sum/difference pairs (0,1), (2,3), and so on.
            for (int n = 1; n <= bitSize; n++)
            {
                int DIH = 1 << n;
                int DI = DIH >> 1;

                int fftN = DIH >> 1;

                double w1 = 1;
                double w2 = 0;
                double u1 = Math.Cos(Math.PI / fftN);
                double u2 = -Math.Sin(Math.PI / fftN);
                for (int p = 0; p < DI; p++)
                {
                    int q = p;
                    while (q < size)
                    {
                        //複素数かけ算（ｋｒ＝ｋ＊ｒｗ）
                        int kx = q + fftN;
                        // krx and kry are the product of element kx with the twiddle w1 + i·w2.
                        // They are taken before re[kx] and im[kx] are overwritten.
                        double krx =
                            re[kx] * w1 - im[kx] * w2;
                        double kry =
                            re[kx] * w2 + im[kx] * w1;

                        //求められたkrを用いて更新
                        re[kx] =
                            re[q] - krx;
                        im[kx] =
                            im[q] - kry;

                        // Updated after re[kx] so that the difference above still sees the old
                        // re[q].
                        re[q] += krx;
                        im[q] += kry;

                        q += DIH;
                    }
                    //複素数かけ算（ｗ＝ｗ＊ｕ）
                    double nw1 = w1 * u1 - w2 * u2;
                    double nw2 = w1 * u2 + w2 * u1;

                    w1 = nw1;
                    w2 = nw2;
                }
            }

            Complex[] output = new Complex[re.Length];
            for (int i = 0; i < output.Length; i++)
            {
                output[i].Re = re[i];
                output[i].Im = im[i];
            }

            return output;
        }

        /// <summary>
        /// Inverse DFT via the identity ifft(x) = conj(fft(conj(x))) / N. It conjugates into a
        /// copy, reuses FFT_standard, then conjugates and scales the result.
        /// </summary>
        public static Complex[] IFFT(Complex[] input, int bitSize)
        {
            int size = 1 << bitSize;

            Complex[] in2 = new Complex[input.Length];
            for (int i = 0; i < input.Length; i++)
            {
                in2[i] = input[i].Conj();
            }

            Complex[] output = FFT_standard(in2, bitSize);
            for (int i = 0; i < output.Length; i++)
            {
                // Multiplying Im by -1/size conjugates and scales in one step. With size 16, a
                // result of 32 - 8i becomes 2 + 0.5i.
                output[i].Re *= 1.0 / (double)size;
                output[i].Im *= -1.0 / (double)size;
            }

            return output;
        }

        /// <summary>
        /// Builds the bit-reversal permutation for a power-of-two size by doubling. The second half
        /// of each prefix is the first half plus numNum, which halves each round. For 8 the table
        /// grows [0] → [0,4] → [0,4,2,6] → [0,4,2,6,1,5,3,7].
        /// </summary>
        private static int[] BitScrollArray(int arraySize)
        {
            int[] scrolledArray = new int[arraySize];

            int numNum = arraySize >> 1;

            scrolledArray[0] = 0;
            for (int membNum = 1; membNum < arraySize; membNum <<= 1)
            {
                for (int i = 0; i < membNum; i++)
                {
                    scrolledArray[i + membNum] = scrolledArray[i] + numNum;
                }

                numNum >>= 1;
            }

            return scrolledArray;
        }

        /// <summary>
        /// Transforms each row (fixed y, x varying) and stores it transposed in temp[y, x].
        /// GetArray walks the first index, so GetArray(temp, x) then yields column x for the second
        /// pass, and output is indexed [x, y].
        /// </summary>
        public static Complex[,] FFT2D(Complex[,] input, int xSize, int ySize)
        {
            Complex[,] temp = new Complex[ySize, xSize];
            int bitNumX = GetBitNum(xSize);
            int bitNumY = GetBitNum(ySize);
            Complex[,] output = new Complex[xSize, ySize];

            for (int y = 0; y < ySize; y++)
            {
                Complex[] u = GetArray(input, y);
                Complex[] v = FFT_standard(u, bitNumX);
                for (int x = 0; x < xSize; x++)
                {
                    temp[y, x].Re = v[x].Re;
                    temp[y, x].Im = v[x].Im;
                }
            }

            for (int x = 0; x < xSize; x++)
            {
                Complex[] u = GetArray(temp, x);
                Complex[] v = FFT_standard(u, bitNumY);
                for (int y = 0; y < ySize; y++)
                {
                    output[x, y].Re = v[y].Re;
                    output[x, y].Im = v[y].Im;
                }
            }
            return output;
        }

        /// <summary>
        /// Separable 3D transform: passes along x, then y, then z, each reading from and writing
        /// back into output, so every pass sees the previous ones. 1D transforms along different
        /// axes commute, so the pass order changes the result only by rounding.
        /// </summary>
        public static Complex[, ,] FFT3D(Complex[, ,] input,
                                    int xSize, int ySize, int zSize,
                                    bool inverse)
        {
            //Bit数取得
            int bitNumX = GetBitNum(xSize);
            int bitNumY = GetBitNum(ySize);
            int bitNumZ = GetBitNum(zSize);
            Complex[, ,] output = new Complex[xSize, ySize, zSize];

            for (int z = 0; z < zSize; z++)
            {
                for (int y = 0; y < ySize; y++)
                {
                    Complex[] u = new Complex[xSize];

                    for (int x = 0; x < xSize; x++)
                    {
                        u[x] = input[x, y, z];
                    }

                    // With inverse set, IFFT scales each axis by 1/its length, giving
                    // 1/(xSize·ySize·zSize) overall.
                    if (!inverse)
                    {
                        u = FFT_standard(u, bitNumX);
                    }
                    else
                    {
                        u = IFFT(u, bitNumX);
                    }

                    for (int x = 0; x < xSize; x++)
                    {
                        output[x, y, z] = u[x];
                    }
                }
            }

            for (int z = 0; z < zSize; z++)
            {
                for (int x = 0; x < xSize; x++)
                {
                    Complex[] u = new Complex[ySize];
                    for (int y = 0; y < ySize; y++)
                    {
                        u[y] = output[x, y, z];
                    }

                    if (!inverse)
                    {
                        u = FFT_standard(u, bitNumY);
                    }
                    else
                    {
                        u = IFFT(u, bitNumY);
                    }

                    for (int y = 0; y < ySize; y++)
                    {
                        output[x, y, z] = u[y];
                    }
                }
            }

            for (int y = 0; y < ySize; y++)
            {
                for (int x = 0; x < xSize; x++)
                {
                    Complex[] u = new Complex[zSize];
                    for (int z = 0; z < zSize; z++)
                    {
                        u[z] = output[x, y, z];
                    }

                    if (!inverse)
                    {
                        u = FFT_standard(u, bitNumZ);
                    }
                    else
                    {
                        u = IFFT(u, bitNumZ);
                    }

                    for (int z = 0; z < zSize; z++)
                    {
                        output[x, y, z] = u[z];
                    }
                }
            }

            return output;
        }


        /// <summary>
        /// Same as the array overload but on a flat array with x fastest: element (x, y, z) sits at
        /// x + y·xSize + z·xSize·ySize. For an 8×8×8 grid, (1, 2, 3) is at 1 + 16 + 192 = 209. The
        /// input needs at least xSize·ySize·zSize elements.
        /// </summary>
        public static Complex[] FFT3D(Complex[] input,
                                    int xSize, int ySize, int zSize,
                                    bool inverse)
        {
            //Bit数取得
            int bitNumX = GetBitNum(xSize);
            int bitNumY = GetBitNum(ySize);
            int bitNumZ = GetBitNum(zSize);
            Complex[] output = new Complex[xSize * ySize * zSize];

            for (int z = 0; z < zSize; z++)
            {
                for (int y = 0; y < ySize; y++)
                {
                    Complex[] u = new Complex[xSize];

                    for (int x = 0; x < xSize; x++)
                    {
                        u[x] = input[x + y * xSize + z * xSize * ySize];
                    }

                    if (!inverse)
                    {
                        u = FFT_standard(u, bitNumX);
                    }
                    else
                    {
                        u = IFFT(u, bitNumX);
                    }

                    for (int x = 0; x < xSize; x++)
                    {
                        output[x + y * xSize + z * xSize * ySize] = u[x];
                    }
                }
            }

            for (int z = 0; z < zSize; z++)
            {
                for (int x = 0; x < xSize; x++)
                {
                    Complex[] u = new Complex[ySize];
                    for (int y = 0; y < ySize; y++)
                    {
                        u[y] = output[x + y * xSize + z * xSize * ySize];
                    }

                    if (!inverse)
                    {
                        u = FFT_standard(u, bitNumY);
                    }
                    else
                    {
                        u = IFFT(u, bitNumY);
                    }

                    for (int y = 0; y < ySize; y++)
                    {
                        output[x + y * xSize + z * xSize * ySize] = u[y];
                    }
                }
            }

            for (int y = 0; y < ySize; y++)
            {
                for (int x = 0; x < xSize; x++)
                {
                    Complex[] u = new Complex[zSize];
                    for (int z = 0; z < zSize; z++)
                    {
                        u[z] = output[x + y * xSize + z * xSize * ySize];
                    }

                    if (!inverse)
                    {
                        u = FFT_standard(u, bitNumZ);
                    }
                    else
                    {
                        u = IFFT(u, bitNumZ);
                    }

                    for (int z = 0; z < zSize; z++)
                    {
                        output[x + y * xSize + z * xSize * ySize] = u[z];
                    }
                }
            }

            return output;
        }

        /// <summary>
        /// Reads rows and columns directly with GetArrayX and GetArrayY instead of a transposed
        /// buffer. The second pass overwrites output column by column, which works because
        /// GetArrayY copies each column out before it is written back.
        /// </summary>
        public static Complex[,] FFT2D_(Complex[,] input, int xSize, int ySize)
        {
            int bitNumX = GetBitNum(xSize);
            int bitNumY = GetBitNum(ySize);
            Complex[,] output = new Complex[xSize, ySize];

            for (int y = 0; y < ySize; y++)
            {
                Complex[] u = FFT_standard(GetArrayX(input, y), bitNumX);
                for (int x = 0; x < xSize; x++)
                {
                    output[x, y] = u[x];
                }
            }

            for (int x = 0; x < xSize; x++)
            {
                Complex[] u = FFT_standard(GetArrayY(output, x), bitNumY);
                for (int y = 0; y < ySize; y++)
                {
                    output[x, y] = u[y];
                }
            }

            return output;
        }

        /// <summary>
        /// Inverse counterpart of FFT2D_, scaling by 1/xSize in the first pass and 1/ySize in the
        /// second through IFFT.
        /// </summary>
        public static Complex[,] IFFT2D_(Complex[,] input, int xSize, int ySize)
        {
            int bitNumX = GetBitNum(xSize);
            int bitNumY = GetBitNum(ySize);
            Complex[,] output = new Complex[xSize, ySize];

            for (int y = 0; y < ySize; y++)
            {
                Complex[] u = IFFT(GetArrayX(input, y), bitNumX);
                for (int x = 0; x < xSize; x++)
                {
                    output[x, y] = u[x];
                }
            }

            for (int x = 0; x < xSize; x++)
            {
                Complex[] u = IFFT(GetArrayY(output, x), bitNumY);
                for (int y = 0; y < ySize; y++)
                {
                    output[x, y] = u[y];
                }
            }

            return output;
        }

        /// <summary>
        /// Copies row y across the first index; its length is the array's first dimension, not an
        /// xSize passed to callers.
        /// </summary>
        private static Complex[] GetArrayX(Complex[,] data2D, int y)
        {
            Complex[] data = new Complex[data2D.GetLength(0)];

            for (int x = 0; x < data2D.GetLength(0); x++)
            {
                data[x] = data2D[x, y];
            }
            return data;
        }

        private static Complex[] GetArrayY(Complex[,] data2D, int x)
        {
            Complex[] data = new Complex[data2D.GetLength(1)];

            for (int y = 0; y < data2D.GetLength(1); y++)
            {
                data[y] = data2D[x, y];
            }
            return data;
        }

        /// <summary>
        /// Same copy as GetArrayX. FFT2D and IFFT2D use it on both the input and the transposed
        /// temp buffer.
        /// </summary>
        private static Complex[] GetArray(Complex[,] data2D, int seg)
        {
            Complex[] data = new Complex[data2D.GetLength(0)];

            for (int i = 0; i < data2D.GetLength(0); i++)
            {
                data[i] = data2D[i, seg];
            }
            return data;
        }

        /// <summary>
        /// Returns floor(log2(num)) by counting right shifts: 8 → 4, 2, 1, 0 gives 3. 12 also gives
        /// 3, and zero or a negative number gives -1, so callers rely on exact powers of two.
        /// </summary>
        private static int GetBitNum(int num)
        {
            int n = -1;

            while (num > 0)
            {
                num >>= 1;
                n++;
            }

            return n;
        }

        /// <summary>
        /// Inverse of FFT2D with the same transposed temp layout, each pass scaled inside IFFT.
        /// </summary>
        public static Complex[,] IFFT2D(Complex[,] input, int xSize, int ySize)
        {
            Complex[,] temp = new Complex[ySize, xSize];
            int bitNumX = GetBitNum(xSize);
            int bitNumY = GetBitNum(ySize);
            Complex[,] output = new Complex[xSize, ySize];

            for (int y = 0; y < ySize; y++)
            {
                Complex[] u = IFFT(GetArray(input, y), bitNumX);
                for (int x = 0; x < xSize; x++)
                {
                    temp[y, x].Re = u[x].Re;
                    temp[y, x].Im = u[x].Im;
                }
            }

            for (int x = 0; x < xSize; x++)
            {
                Complex[] u = IFFT(GetArray(temp, x), bitNumY);
                for (int y = 0; y < ySize; y++)
                {
                    output[x, y].Re = u[y].Re;
                    output[x, y].Im = u[y].Im;
                }
            }
            return output;
        }

        /// <summary>
        /// Returns log10 of data[x, y].Mod2() per bin; a value of zero gives negative infinity.
        /// </summary>
        public static double[,] PowerSpectorl2D(Complex[,] data, int xSize, int ySize)
        {
            double[,] output = new double[xSize, ySize];
            for (int x = 0; x < xSize; x++)
            {
                for (int y = 0; y < ySize; y++)
                {
                    output[x, y] = Math.Log10(data[x, y].Mod2());
                }
            }
            return output;
        }

        /// <summary>
        /// Split-array version of FFT_standard that writes straight into newly allocated out
        /// arrays. inputRe and inputIm are only read.
        /// </summary>
        public static void FFT(
                    double[] inputRe, double[] inputIm,
                    out double[] outputRe, out double[] outputIm,
                    int bitSize)
        {
            int size = 1 << bitSize;
            int[] scrolledArr = BitScrollArray(size);
            outputRe = new double[size];
            outputIm = new double[size];

            for (int i = 0; i < size; i++)
            {
                outputRe[i] = inputRe[scrolledArr[i]];
                outputIm[i] = inputIm[scrolledArr[i]];
            }

            for (int n = 1; n <= bitSize; n++)
            {
                int DIH = 1 << n;
                int DI = DIH >> 1;

                int fftN = DIH >> 1;

                double w1 = 1;
                double w2 = 0;
                double u1 = Math.Cos(Math.PI / fftN);
                double u2 = -Math.Sin(Math.PI / fftN);
                for (int p = 0; p < DI; p++)
                {
                    int q = p;
                    while (q < size)
                    {
                        //複素数かけ算（ｋｒ＝ｋ＊ｒｗ）
                        int kx = q + fftN;
                        double krx =
                            outputRe[kx] * w1 - outputIm[kx] * w2;
                        double kry =
                            outputRe[kx] * w2 + outputIm[kx] * w1;
                        //求められたkrを用いて更新
                        outputRe[kx] =
                            outputRe[q] - krx;
                        outputIm[kx] =
                            outputIm[q] - kry;

                        outputRe[q] += krx;
                        outputIm[q] += kry;

                        q += DIH;
                    }
                    //複素数かけ算（ｗ＝ｗ＊ｕ）
                    double nw1 = w1 * u1 - w2 * u2;
                    double nw2 = w1 * u2 + w2 * u1;

                    w1 = nw1;
                    w2 = nw2;
                }
            }
        }

        /// <summary>
        /// Conjugates by negating inputIm in place, so the caller's imaginary array comes back
        /// negated. It then runs FFT and divides Re by size and Im by -size, which conjugates and
        /// scales the result.
        /// </summary>
        public static void IFFT(
                     double[] inputRe, double[] inputIm,
                     out double[] outputRe, out double[] outputIm,
                    int bitSize)
        {
            int size = 1 << bitSize;

            outputRe = new double[size];
            outputIm = new double[size];

            for (int i = 0; i < size; i++)
            {
                //複素数の共役を取る
                inputIm[i] = -inputIm[i];
            }

            FFT(inputRe, inputIm, out outputRe, out outputIm, bitSize);

            for (int i = 0; i < size; i++)
            {
                outputRe[i] /= size;
                outputIm[i] /= -size;
            }
        }

        /// <summary>
        /// Same row-then-column scheme as the Complex FFT2D, carrying real and imaginary parts in
        /// the paired arrays temp1 and temp2, stored as [y, x].
        /// </summary>
        public static void FFT2D(double[,] inDataRe, double[,] inDataIm,
                             out double[,] outDataRe, out double[,] outDataIm,
                             int xSize, int ySize)
        {
            double[,] temp1 = new double[ySize, xSize];
            double[,] temp2 = new double[ySize, xSize];

            int bitNumX = GetBitNum(xSize);
            int bitNumY = GetBitNum(ySize);

            outDataRe = new double[xSize, ySize];
            outDataIm = new double[xSize, ySize];

            for (int j = 0; j < ySize; j++)
            {
                double[] tmpR = new double[xSize];
                double[] tmpI = new double[xSize];
                FFT(GetArray(inDataRe, j), GetArray(inDataIm, j), out tmpR, out tmpI, bitNumX);

                for (int i = 0; i < xSize; i++)
                {
                    temp1[j, i] = tmpR[i];
                    temp2[j, i] = tmpI[i];
                }
            }

            for (int i = 0; i < xSize; i++)
            {
                double[] tmpR = new double[ySize];
                double[] tmpI = new double[ySize];
                FFT(GetArray(temp1, i), GetArray(temp2, i), out tmpR, out tmpI, bitNumY);

                for (int j = 0; j < ySize; j++)
                {
                    outDataRe[i, j] = tmpR[j];
                    outDataIm[i, j] = tmpI[j];
                }
            }
        }

        /// <summary>
        /// Returns a fresh copy of the line at second index seg, so transforms cannot change the
        /// source grid through it.
        /// </summary>
        private static double[] GetArray(double[,] data2D, int seg)
        {
            double[] retVal = new double[data2D.GetLength(0)];

            for (int i = 0; i < data2D.GetLength(0); i++)
            {
                retVal[i] = data2D[i, seg];
            }
            return retVal;
        }

        /// <summary>
        /// GetArray hands IFFT fresh copies, so the in-place negation inside IFFT leaves inDataIm
        /// unchanged here.
        /// </summary>
        public static void IFFT2D(double[,] inDataRe, double[,] inDataIm,
                                  out double[,] outDataRe, out double[,] outDataIm,
                                  int xSize, int ySize)
        {
            double[,] temp1 = new double[ySize, xSize];
            double[,] temp2 = new double[ySize, xSize];

            int bitNumX = GetBitNum(xSize);
            int bitNumY = GetBitNum(ySize);

            outDataRe = new double[xSize, ySize];
            outDataIm = new double[xSize, ySize];

            for (int i = 0; i < ySize; i++)
            {
                double[] o1 = new double[xSize];
                double[] o2 = new double[xSize];
                IFFT(GetArray(inDataRe, i), GetArray(inDataIm, i), out o1, out o2, bitNumX);
                for (int j = 0; j < xSize; j++)
                {
                    temp1[i, j] = o1[j];
                    temp2[i, j] = o2[j];
                }
            }

            for (int j = 0; j < xSize; j++)
            {
                double[] o1 = new double[ySize];
                double[] o2 = new double[ySize];
                IFFT(GetArray(temp1, j), GetArray(temp2, j), out o1, out o2, bitNumY);
                for (int i = 0; i < ySize; i++)
                {
                    outDataRe[j, i] = o1[i];
                    outDataIm[j, i] = o2[i];
                }
            }
        }
        /// <summary>
        /// Log10 of Re² + Im² per bin, the split-array twin of the Complex PowerSpectorl2D; a zero
        /// bin gives negative infinity.
        /// </summary>
        public static double[,] PowerSpectorl2D(double[,] inDataRe, double[,] inDataIm, int xSize, int ySize)
        {
            double[,] retVal = new double[xSize, ySize];
            for (int i = 0; i < xSize; i++)
            {
                for (int j = 0; j < ySize; j++)
                {
                    retVal[i, j] = Math.Log10(Math.Pow(inDataRe[i, j], 2) + Math.Pow(inDataIm[i, j], 2));
                }
            }
            return retVal;
        }
    }
}
