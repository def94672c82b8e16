/*
 * Runs a Canny edge pass over a bitmap entirely inside the constructor and leaves each stage's
 * output in public arrays indexed [x, y]. Pixels are averaged to grey, smoothed with an integer
 * Gaussian kernel, differentiated with 3x3 Prewitt masks, thinned by non-maximum suppression along
 * the binned gradient angle, and split into strong and weak classes by the two thresholds. Weak
 * chains are then followed from strong pixels into Edges, whose values end as 0 or 255. Changing
 * fields afterwards recomputes nothing.
 */
using System;
using System.Windows.Media.Imaging;
namespace App
{
    class CannyEdgeDetector
    {
        public RenderTargetBitmap Bitmap;
        public int Width;
        public int Height;
        /// <summary>
        /// Mean of the three colour bytes per pixel, 0 to 255, filled by ComputeGrayscale.
        /// </summary>
        public int[,] Grayscale;
        /// <summary>
        /// Integer weights from BuildGaussianKernel; kernelSum holds their total and is the divisor
        /// in GaussianSmooth.
        /// </summary>
        private int[,] gaussianKernel;
        private int kernelSum;
        /// <summary>
        /// Both defaults are replaced by the constructor's size and deviation arguments before any
        /// use.
        /// </summary>
        private int kernelSize = 5;
        private float highThreshold;
        private float lowThreshold;
        private float sigma = 1.0f;
        public float[,] GradientX;
        public float[,] GradientY;
        public int[,] Smoothed;
        public float[,] Magnitude;
        public float[,] NonMaxSuppressed;
        /// <summary>
        /// Suppressed magnitudes truncated toward zero; only the interior, c pixels in from every
        /// side, is filled, so the border stays 0 and is never classified.
        /// </summary>
        public int[,] NonMaxInt;
        /// <summary>
        /// Per-pixel class: 0 for neither, 1 for strong (at or above highThreshold), 2 for weak
        /// (below highThreshold and at or above lowThreshold).
        /// </summary>
        private int[,] edgeClasses;
        /// <summary>
        /// These maps hold 255 where a pixel is strong or weak respectively and 0 elsewhere; they
        /// are outputs only, and TraceEdges reads edgeClasses instead.
        /// </summary>
        public float[,] StrongEdges;
        public float[,] WeakEdges;
        public int[,] Edges;
        /// <summary>
        /// Set to 1 on each weak pixel once it joins a chain, so no weak pixel is followed twice
        /// across all strong starting points.
        /// </summary>
        public int[,] Visited;
        /// <summary>
        /// Width and Height come from the bitmap, so it must be assigned first, and Edges and
        /// Visited must exist before DetectEdges writes them through TraceEdges. size must be odd
        /// and at least 3 for the index arithmetic in the later stages to stay inside the arrays.
        /// </summary>
        public CannyEdgeDetector(RenderTargetBitmap bitmap,
                                    float high,
                                    float low,
                                    int size,
                                    float deviation

            )
        {
            this.highThreshold
                = high;
            this.lowThreshold
                = low;
            this.kernelSize
                = size;
            this.sigma
                = deviation;
            this.Bitmap
                = bitmap;
            this.Width
                = Bitmap.PixelWidth;
            this.Height
                = Bitmap.PixelHeight;

            Edges
                = new int[Width,
                    Height];
            Visited
                = new int[Width,
                    Height];

            // Order matters: DetectEdges smooths Grayscale, so Grayscale must already be filled.
            ComputeGrayscale();
            DetectEdges();
        }
        private void ComputeGrayscale()
        {
            Grayscale
                = new int[Bitmap.PixelWidth,
                   Bitmap.PixelHeight];
            // The indexing below assumes four bytes per pixel with rows packed at PixelWidth * 4
            // bytes and no padding; byte pos + 3 is skipped.
            byte[] pixels = CodeFormatter
                .GetPixelBytes(
                    Bitmap
                );
            int i, j;
            int stride
                = Bitmap.PixelWidth * 4;
            // The outer loop walks x and the inner loop y, so Grayscale is stored [x, y] like
            // every other array here, while the byte offset is y * stride + 4 * x.
            for (j = 0; j < Bitmap
                .PixelWidth; j++)
            {
                for (i = 0; i <
                    Bitmap.PixelHeight; i++)
                {
                    int pos = i * stride + 4 * j;

                    double blue = pixels[pos + 2], green = pixels[pos + 1],
                        red = pixels[pos + 0];


                    // Averaging treats the three bytes alike, so their order does not change the
                    // result; the cast truncates, so 10, 20 and 31 give 20.
                    Grayscale[j, i] =
                        (int)((blue + red + green) / 3d);
                }
            }
        }
        //Gaussian
        private void BuildGaussianKernel(
            int kernelDimension,
            float deviation,
            out int total
        )
        {
            // Builds weights 2πσ²·exp(-(x²+y²)/(2σ²)), since G multiplies by 1/A, for x and y from
            // -size/2 to size/2. The offsets need an odd kernelDimension; an even one makes size/2
            // + x reach kernelDimension and throw IndexOutOfRangeException.
            float Pi = 3.1415926f;
            int size = kernelDimension;

            float[,] G = new float[kernelDimension,
                kernelDimension];

            gaussianKernel =
               new int[kernelDimension,
                kernelDimension];
            float A = 1.0f / (2.0f * Pi * deviation * deviation);
            float B = 2.0f * deviation * deviation;
            float min = 1000;



            for (int x = -size / 2; x <= size / 2; x++)
            {
                for (int y = -size / 2; y <= size / 2; y++)
                {

                    G[size / 2 + x, size / 2 + y] = (1.0f / A)
                        * (float)Math.Exp(-(x * x + y * y) / B);
                    if (G[size / 2 + x, size / 2 + y] < min)
                    {
                        min = G[size / 2 + x, size / 2 + y];
                    }
                }
            }
            // When the smallest weight, a corner, lies between 0 and 1, every weight is scaled by
            // the truncated reciprocal so the corners round to about 1. With size 5 and σ 1 the
            // corner is 2π·e⁻⁴ ≈ 0.115, so the multiplier is (int)8.69 = 8, the centre 2π·8 ≈ 50.3
            // rounds to 50, and the corner 0.92 rounds to 1.
            int multiplier = (int)(1 / min);

            int sum = 0;
            if (min > 0 && min < 1)
            {
                for (int x = -size / 2; x <= size / 2; x++)
                {
                    for (int y = -size / 2; y <= size / 2;
                         y++)
                    {
                        G[size / 2 + x, size / 2 + y] =
                          (float)Math.Round(
                         G[size / 2 + x, size / 2 + y] *
                         multiplier, 0);
                        gaussianKernel[size / 2 + x,
                        size / 2 + y] =
                        (int)G[size / 2 + x, size / 2 + y];
                        sum += gaussianKernel[size / 2 + x,
                        size / 2 + y];
                    }
                }
            }
            else
            {
                // A smallest weight of 1 or more is only rounded; with size 5 and σ 2 the corner
                // 8π·e⁻¹ ≈ 9.25 becomes 9 and the centre 25.13 becomes 25.
                sum = 0;
                for (int x = -size / 2; x <= size / 2; x++)
                {
                    for (int y = -size / 2; y <= size / 2; y++)
                    {
                        G[size / 2 + x, size / 2 + y] =
                          (float)Math.Round(G[size / 2 + x, size / 2 + y], 0);
                        gaussianKernel[size / 2 + x,
                            size / 2 + y] =
                        (int)G[size / 2 + x, size / 2 + y];
                        sum += gaussianKernel[size / 2 + x,
                            size / 2 + y];
                    }
                }

            }
            // total is the sum of the integer weights, the divisor that turns GaussianSmooth's
            // sums into weighted averages.
            total = sum;

        }
        /// <summary>
        /// Interior pixels, those whose full window fits inside the image, become the weighted
        /// window sum divided by kernelSum, rounded half to even by Math.Round.
        /// </summary>
        private int[,] GaussianSmooth(int[,] input)
        {
            int i, j;
            int m, n;
            int size = kernelSize / 2;
            float sum = 0;
            // The kernel is rebuilt on every call, which also refreshes kernelSum before it is
            // used as the divisor.
            BuildGaussianKernel(
                kernelSize,
                sigma,
                out kernelSum);
            int[,] result
                = new int[Width,
                Height];
            // result starts as a copy of input, so the border keeps its input values while every
            // sum reads the unsmoothed input, and the Grayscale array passed in stays as it is.
            Array.Copy(input, result, input.Length);

            for (i = size; i <= Width
                   - 1 - size; i++)
            {
                for (j = size; j <= Height
                    - 1 - size; j++)
                {
                    sum = 0;
                    for (m = -size; m <= size; m++)
                    {
                        for (n = -size; n <= size; n++)
                        {

                            sum += input[i + m, j + n]
                                * gaussianKernel[size + m, size + n];
                        }
                    }
                    // sum is a float, so the division keeps its fraction before rounding; a sum of
                    // 2450 over kernelSum 100 gives 24.5, which rounds to the even 24.
                    result[i, j]
                    = (int)Math.Round(sum / kernelSum);

                }
            }
            return result;

        }
        /// <summary>
        /// Correlates image with mask without flipping it: each output pixel is the sum of image
        /// values times the mask entry at the same offset. The mask's first dimension runs along x
        /// and its second along y, and output pixels within half a mask of any edge stay 0.
        /// </summary>
        private float[,] ApplyMask(int[,] image, int[,] mask)
        {
            int i, j, m, n;
            int mask_height = mask.GetLength(0);
            int mask_width = mask.GetLength(1);
            float sum = 0;
            float[,] image_conv =
                new float[Width,Height];
            for (i = mask_height / 2
                ;i <= Width- 
                mask_height / 2 -1;
                i++)
            {
                for (j = mask_width/2;
                    j <= Height-
                    mask_width / 2 - 1;
                             j++)
                {
                    sum = 0;
                    for (m = -mask_height / 2; m <= mask_height / 2; m++)
                    {
                        for (n = -mask_width / 2; n <= mask_width / 2; n++)
                        {
                            sum = sum + image[i + m, j + n] *
                                mask[mask_height / 2 + m, mask_width / 2 + n];
                        }
                    }
                    image_conv[i, j] = sum;
                }
            }
            return image_conv;
        }
        /// <summary>
        /// Every stage writes a whole new array, so each intermediate result stays readable
        /// afterwards through the public fields.
        /// </summary>
        private void DetectEdges()
        {
            Magnitude
                = new float[Width,
                Height];
            NonMaxSuppressed
                = new float[Width,
                Height];
            NonMaxInt
                = new int[Width,
                Height];
            GradientX
                = new float[Width, 
                Height];
            GradientY 
                = new float[Width,
                Height];
            Smoothed
                = GaussianSmooth(Grayscale);
            // Prewitt masks. The first index of these masks runs along x in ApplyMask,
            // so hx differences along y and hy along x, despite their names.
            int[,] hx = new int[3, 3] {  { 1, 0, -1 }, 
                                         { 1, 0, -1 }, 
                                         { 1, 0, -1 } };
            int[,] hy = new int[3, 3] {  { 1, 1, 1 }, 
                                         { 0, 0, 0 }, 
                                         { -1, -1, -1 } };
            // A step from 0 at y-1 to 90 at y+1 across all three columns gives GradientX = -270
            // and GradientY = 0.
            GradientX
                = ApplyMask(Smoothed, hx);
            GradientY
                = ApplyMask(Smoothed, hy);
            int i;
            int j;
            for (i = 0; i <= Width - 1; i++)
            {
                for (j = 0; j <= Height - 1; j++)
                {
                    // Magnitude is the Euclidean length of the two responses; responses of 3 and 4
                    // give 5.
                    Magnitude[i, j]
                        = (float)Math.Sqrt(
                        GradientX[i, j]
                         * GradientX[i, j]
                        + GradientY[i, j] 
                        * GradientY[i, j]
                        );

                }
            }
            for (i = 0; i <= Width - 1; i++)
            {
                for (j = 0; j <= Height - 1; j++)
                {
                    // Starting from a full copy means pixels outside the suppression loop keep
                    // their raw magnitude in NonMaxSuppressed.
                    NonMaxSuppressed[i, j]
                        = Magnitude[i, j];
                }
            }
            // c is half the Gaussian kernel size, so with the default 5 the two outermost rings
            // are never suppressed or classified; c must be at least 1 because the neighbour tests
            // read index ±1.
            int c = kernelSize / 2;
            float theta;

            for (i = c; i <= Width - c - 1; i++)
            {
                for (j = c; j <= Height - c - 1; j++)
                {
                    //tinh goc 

                    if (GradientX[i, j] == 0)
                    {
                        // A zero x response is treated as 90 degrees, which selects the neighbours
                        // at i±1.
                        theta = 90;
                    }
                    else
                    {
                        // Math.Atan of the ratio gives an angle strictly between -90 and 90
                        // degrees, so opposite directions share a bin; GradientY 10 over GradientX
                        // 10 gives 45 degrees.
                        theta = (float)(Math.Atan(GradientY[i, j]
                            / GradientX[i, j]) * 180 / Math.PI);
                    }
                    //loc canh 

                    if ((-22.5 < theta && theta <= 22.5) || (157.5 < theta && theta <= -157.5))
                    {
                        // Near 0 degrees the compared neighbours are j±1. A pixel is zeroed only
                        // when strictly smaller than one of them, so equal neighbours both
                        // survive. Comparisons read Magnitude, not NonMaxSuppressed, so zeroing
                        // earlier in the scan cannot affect later decisions.
                        if ((Magnitude[i, j]
                            < Magnitude[i, j + 1])
                        || (Magnitude[i, j]
                            < Magnitude[i, j - 1]))
                        {
                            NonMaxSuppressed[i, j] = 0;
                        }
                    }

                    if ((-112.5 < theta && theta <= -67.5) ||
                        (67.5 < theta && theta <= 112.5))
                    {
                        // Near ±90 degrees, including a zero x response, the compared neighbours
                        // are i±1.
                        if ((Magnitude[i, j]
                            < Magnitude[i + 1, j])
                        || (Magnitude[i, j]
                            < Magnitude[i - 1, j]))
                        {
                            NonMaxSuppressed[i, j] = 0;
                        }
                    }

                    if ((-67.5 < theta && theta <= -22.5) ||
                        (112.5 < theta && theta <= 157.5))
                    {
                        // Angles in (-67.5, -22.5] compare the diagonal pair (i+1, j-1) and (i-1,
                        // j+1).
                        if ((Magnitude[i, j]
                            < Magnitude[i + 1, j - 1])
                        || (Magnitude[i, j]
                            < Magnitude[i - 1, j + 1]))
                        {

                            NonMaxSuppressed[i, j] = 0;
                        }
                    }

                    if ((-157.5 < theta && theta <= -112.5) ||
                        (22.5 < theta && theta <= 67.5))
                    {
                        // Angles in (22.5, 67.5], such as the 45 degrees from equal responses,
                        // compare (i+1, j+1) and (i-1, j-1).
                        if ((Magnitude[i, j] <
                            Magnitude[i + 1, j + 1])
                        || (Magnitude[i, j]
                            < Magnitude[i - 1, j - 1]))
                        {
                            NonMaxSuppressed[i, j] = 0;
                        }
                    }
                }
            }

            for (i = c; i <= Width - c - 1; i++)
            {
                for (j = c; j <= Height - c - 1; j++)
                {
                    // The cast truncates toward zero, so 49.9 becomes 49 and misses a high
                    // threshold of 50.
                    NonMaxInt[i, j]
                        = (int)(NonMaxSuppressed[i, j]);
                }
            }

            StrongEdges
                = new float[Width,
                Height];
            WeakEdges
                = new float[Width,
                Height];
            edgeClasses
                = new int[Width,
                Height];
            for (i = c; i <= Width - c - 1; i++)
            {
                for (j = c; j <= Height - c - 1; j++)
                {
                    // With high 50 and low 20, a value of 50 is strong, 49 is weak and 19 is
                    // neither.
                    if (NonMaxInt[i, j] >= highThreshold)
                    {
                        edgeClasses[i, j] = 1;
                        StrongEdges[i, j] = 255;
                    }
                    if ((NonMaxInt[i, j] < highThreshold)
                        && (NonMaxInt[i, j] >= lowThreshold))
                    {
                        edgeClasses[i, j] = 2;
                        WeakEdges[i, j] = 255;
                    }
                }
            }
            // edgeClasses is passed as classes, and FollowWeakEdges reads the same array through
            // the field.
            TraceEdges(edgeClasses);
            for (i = 0; i <= Width - 1; i++)
            {
                for (j = 0; j <= Height - 1; j++)
                {
                    // Edges holds only 0 or 1 here, so this maps it to 0 or 255.
                    Edges[i, j]
                        = Edges[i, j] * 255;
                }
            }
        }
        /// <summary>
        /// Marks every strong pixel in Edges, then follows a chain of unvisited weak neighbours
        /// from each strong pixel in scan order; weak pixels reached from no strong pixel stay 0.
        /// </summary>
        private void TraceEdges(int[,] classes)
        {
            int i, j;
            int c = kernelSize / 2;
            for (i = c; i <= Width - 1 - c; i++)
            {
                for (j = c; j <= Height - 1 - c; j++)
                {
                    if (classes[i, j] == 1)
                    {
                        Edges[i, j] = 1;
                    }
                }
            }
            // The first loop already marks every strong pixel, so this pass only adds tracing.
            for (i = c; i <= Width - 1 - c; i++)
            {
                for (j = c; j <= Height - 1 - c; j++)
                {
                    if (classes[i, j] == 1)
                    {
                        Edges[i, j] = 1;
                        // A chain started here can take weak pixels that a later strong pixel
                        // would also reach; Visited keeps them from being taken again, so the
                        // later start finds a different chain or none.
                        FollowWeakEdges(i, j);
                        Visited[i, j] = 1;
                    }
                }
            }
        }
        /// <summary>
        /// Follows a single chain of weak pixels. At each step it moves to the first weak neighbour
        /// not yet visited, in a fixed clockwise order starting at x+1. Branches are not explored,
        /// and deep recursion on a long chain can overflow the stack.
        /// </summary>
        private void FollowWeakEdges(int x, int y)
        {
            // Recursion only steps onto class-2 pixels, which exist only from c to Width-1-c and
            // Height-1-c, so x±1 and y±1 stay inside the arrays when c is at least 1. Each step
            // sets Visited before recursing, so a chain cannot loop back onto itself.
            if (edgeClasses[x + 1, y] == 2 && Visited[x + 1, y] == 0)
            {
                Edges[x + 1, y] = 1;
                Visited[x + 1, y] = 1;
                FollowWeakEdges(x + 1, y);
                return;
            }
            if (edgeClasses[x + 1, y - 1] == 2 && Visited[x + 1, y - 1] == 0)
            {
                Edges[x + 1, y - 1] = 1;
                Visited[x + 1, y - 1] = 1;
                FollowWeakEdges(x + 1, y - 1);
                return;
            }
            if (edgeClasses[x, y - 1] == 2 && Visited[x, y - 1] == 0)
            {
                Edges[x, y - 1] = 1;
                Visited[x, y - 1] = 1;
                FollowWeakEdges(x, y - 1);
                return;
            }
            if (edgeClasses[x - 1, y - 1] == 2 && Visited[x - 1, y - 1] == 0)
            {
                Edges[x - 1, y - 1] = 1;
                Visited[x - 1, y - 1] = 1;
                FollowWeakEdges(x - 1, y - 1);
                return;
            }

            if (edgeClasses[x - 1, y] == 2 && Visited[x - 1, y] == 0)
            {
                Edges[x - 1, y] = 1;
                Visited[x - 1, y] = 1;
                FollowWeakEdges(x - 1, y);
                return;
            }

            if (edgeClasses[x - 1, y + 1] == 2 && Visited[x - 1, y + 1] == 0)
            {
                Edges[x - 1, y + 1] = 1;
                Visited[x - 1, y + 1] = 1;
                FollowWeakEdges(x - 1, y + 1);
                return;
            }

            if (edgeClasses[x, y + 1] == 2 && Visited[x, y + 1] == 0)
            {
                Edges[x, y + 1] = 1;
                Visited[x, y + 1] = 1;
                FollowWeakEdges(x, y + 1);
                return;
            }

            if (edgeClasses[x + 1, y + 1] == 2 && Visited[x + 1, y + 1] == 0)
            {
                Edges[x + 1, y + 1] = 1;
                Visited[x + 1, y + 1] = 1;
                FollowWeakEdges(x + 1, y + 1);
                return;
            }
        }
    }
}
