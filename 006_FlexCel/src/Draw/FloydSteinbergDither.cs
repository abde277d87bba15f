/*
 * Converts a colour bitmap to a 1-bit black-and-white bitmap by Floyd-Steinberg error diffusion.
 * The two-argument overload does the work: it locks both bitmaps, reads each source row as 24bpp
 * bytes, and turns each pixel into a grey level. It thresholds that level, packs the resulting
 * bits into the target row, and spreads the rounding error to pixels not yet visited. The
 * one-argument overload only allocates a matching 1bpp bitmap and delegates to it.
 */
using System;
using System.Runtime.Versioning;
using System.Drawing.Imaging;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security;

namespace FlexCel.Draw
{
    /// <summary>
    /// Dithering algorithms you can use to reduce the amount of colors in images
    /// to suit different kind of file formats.
    /// </summary>
    [SupportedOSPlatform("windows")]
    public static class FloydSteinbergDither
    {
        /// <summary>
        /// Convert the image to black and white using the Floyd-Steinberg dithering algorithm.
        /// </summary>
        /// <param name="Source">A non black and white image.</param>
        /// <param name="Result">A black and white image.</param>
        [SecurityCritical]
        public static void ConvertToBlackAndWhite(Bitmap Source, Bitmap Result)
        {
            // Sources stored as 32bpp ARGB or premultiplied ARGB are rejected before any bitmap is
            // locked.
            if ((Source.PixelFormat == PixelFormat.Format32bppArgb) ||
                (Source.PixelFormat == PixelFormat.Format32bppPArgb))
                throw new ArgumentException(SR.GetString(SR.ErrorConvertingBlackAndWhite));

            if (Result.PixelFormat != PixelFormat.Format1bppIndexed)
                throw new ArgumentException(SR.GetString(SR.ErrorConvertingBlackAndWhite1));

            // Two error rows: Err[0] holds error pushed into the current row, Err[1] collects
            // error for the next row. Writes reach index ix+1, up to width, so the rows need more
            // than width slots.
            int[][] Err = new int[2][];
            Err[0] = new int[Result.Width + 2];
            Err[1] = new int[Result.Width + 2];

            BitmapData DataResult = Result.LockBits(
            new Rectangle(0, 0, Result.Width, Result.Height),
            ImageLockMode.WriteOnly,
            PixelFormat.Format1bppIndexed);

            try
            {
                int width = Source.Width;
                int height = Source.Height;

                BitmapData DataSource = Source.LockBits(
                new Rectangle(0, 0, width, height),
                ImageLockMode.ReadOnly,
                PixelFormat.Format24bppRgb);

                try
                {
                    int srcStride = DataSource.Stride;
                    int targetStride = DataResult.Stride;

                    // Scan pointers are kept as 64-bit integers so the stride can be added per row
                    // before casting back to IntPtr.
                    Int64 srcScan = (Int64)DataSource.Scan0 + 0;
                    Int64 targetScan = (Int64)DataResult.Scan0 + 0;

                    byte[] Source3 = new byte[width * 3];
                    // Sized to the full target stride, which for a 1bpp bitmap is a multiple of 4
                    // bytes, so the 4-byte flushes below stay inside it.
                    byte[] Target3 = new byte[targetStride];

                    for (int iy = 0; iy < height; iy++)
                    {
                        int Err1 = 0;

                        UInt32 bitsTarget = 0;
                        int byteCountTarget = 0;
                        byte bitPosTarget = 0;
                        UInt32 bitMask = 128;

                        Marshal.Copy((IntPtr)srcScan, Source3, 0, Source3.Length);
                        srcScan += srcStride;
                        for (int ix = 0; ix < width; ix++)
                        {
                            // 24bpp rows are laid out blue, green, red, so +2 is red; the
                            // 299/587/114 per-mille weights give luminance. Error from the left
                            // pixel and from the row above are then added.
                            int Color = (299 * Source3[ix * 3 + 2] + 587 * Source3[ix * 3 + 1] + 114 * Source3[ix * 3]) / 1000 + Err1 + Err[0][ix];

                            Color = Color < 0 ? 0 : Color > 255 ? 255 : Color;

                            int Err2;
                            // Levels above 128 become a set (white) bit, and the error is
                            // negative. Example: Color 200 gives Err2 = -55 and Err1 = -385/16 =
                            // -24 after truncation.
                            if (Color > 128)
                            {
                                Err2 = Color - 255;
                                // Pixels fill each byte from its high bit; bitPosTarget selects
                                // the byte within a 32-bit word, so bytes end up in little-endian
                                // order.
                                bitsTarget |= bitMask << (bitPosTarget & 31);
                            }
                            else
                                Err2 = Color;

                            // Flush after the 32nd bit (fourth byte, lowest bit) or at the row's
                            // last pixel, so a partial final word is written too.
                            if ((bitPosTarget == 24 && bitMask == 1) || ix == width - 1)
                            {
                                Target3[byteCountTarget] = (byte)(bitsTarget & 0xFF);
                                Target3[byteCountTarget + 1] = (byte)((bitsTarget >> 8) & 0xFF);
                                Target3[byteCountTarget + 2] = (byte)((bitsTarget >> 16) & 0xFF);
                                Target3[byteCountTarget + 3] = (byte)((bitsTarget >> 24) & 0xFF);
                                byteCountTarget += 4;
                                bitPosTarget = 0;
                                bitMask = 128;
                                bitsTarget = 0;
                            }
                            else
                            {
                                bitMask = bitMask >> 1;
                                if (bitMask == 0)
                                {
                                    bitPosTarget = (byte)(bitPosTarget + 8);
                                    bitMask = 128;
                                }
                            }

                            // Error weights are 7/16 to the right, 3/16 below-left, 5/16 below and
                            // 1/16 below-right; the ix > 0 test keeps below-left off a negative
                            // index.
                            Err1 = (Err2 * 7) / 16;
                            if (ix > 0)
                                Err[1][ix - 1] += (Err2 * 3) / 16;
                            Err[1][ix] += (Err2 * 5) / 16;
                            Err[1][ix + 1] += Err2 / 16;
                        }

                        Marshal.Copy(Target3, 0, (IntPtr)targetScan, Target3.Length);
                        targetScan += targetStride;

                        // Swap rows so next-row error becomes current, then zero the reused array
                        // for the following row.
                        int[] t = Err[0];
                        Err[0] = Err[1];
                        Err[1] = t;
                        Array.Clear(Err[1], 0, Err[1].Length);
                    }
                }
                finally
                {
                    Source.UnlockBits(DataSource);
                }
            }
            finally
            {
                Result.UnlockBits(DataResult);
            }
        }

        /// <summary>
        /// Convert the image to black and white using the Floyd-Steinberg dithering algorithm.
        /// </summary>
        /// <param name="Source">A non black and white image.</param>
        /// <returns>A black and white image.</returns>
        [SecurityCritical]
        public static Bitmap ConvertToBlackAndWhite(Bitmap Source)
        {
            // Created at the source's size and resolution, so the dithered image keeps the same
            // physical dimensions.
            Bitmap Result = GdipBitmapConstructor.CreateBitmap(Source.Width, Source.Height, PixelFormat.Format1bppIndexed, Source.HorizontalResolution, Source.VerticalResolution);
            ConvertToBlackAndWhite(Source, Result);
            return Result;
        }

    }
}
