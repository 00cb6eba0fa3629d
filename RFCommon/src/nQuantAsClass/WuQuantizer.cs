using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace nQuantAsClass
{
    /// <summary>
    /// Turns a 32bpp ARGB bitmap into an 8-bit paletted one (at most 256 colours, alpha kept in
    /// the palette), so that it saves as a small PNG. The colours are split by median cut: the
    /// group with the widest spread is cut in two at the pixel-weighted median of its widest
    /// channel until there are enough groups, and each group's pixel-weighted mean becomes its
    /// palette entry.
    /// </summary>
    public class WuQuantizer : IWuQuantizer
    {
        public Image QuantizeImage(Bitmap image)
        {
            return QuantizeImage(image, 10, 70);
        }

        /// <summary>
        /// Pixels with alpha below alphaThreshold share one fully transparent entry. Other alpha
        /// values are rounded to steps of alphaFader counted down from 255, so opaque stays opaque.
        /// </summary>
        public Image QuantizeImage(Bitmap image, int alphaThreshold, int alphaFader)
        {
            int width = image.Width, height = image.Height;
            var rect = new Rectangle(0, 0, width, height);
            int[] pixels = new int[width * height];
            Bitmap source = image.PixelFormat == PixelFormat.Format32bppArgb ? image : image.Clone(rect, PixelFormat.Format32bppArgb);
            try
            {
                BitmapData data = source.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                for (int y = 0; y < height; y++)
                    Marshal.Copy(IntPtr.Add(data.Scan0, y * data.Stride), pixels, y * width, width);
                source.UnlockBits(data);
            }
            finally
            {
                if (source != image) source.Dispose();
            }

            // Distinct colours with their pixel counts; 0 marks a transparent pixel.
            var counts = new Dictionary<int, int>();
            bool hasTransparent = false;
            for (int i = 0; i < pixels.Length; i++)
            {
                int a = (pixels[i] >> 24) & 0xFF;
                if (a < 255 && alphaFader > 0)
                    a = Math.Max(0, 255 - (int)Math.Round((255 - a) / (double)alphaFader) * alphaFader);
                if (a < alphaThreshold || a == 0)
                {
                    pixels[i] = 0;
                    hasTransparent = true;
                    continue;
                }
                pixels[i] = (a << 24) | (pixels[i] & 0xFFFFFF);
                counts.TryGetValue(pixels[i], out int n);
                counts[pixels[i]] = n + 1;
            }

            int[] colors = new int[counts.Count];
            int[] weights = new int[counts.Count];
            int k = 0;
            foreach (var kv in counts)
            {
                colors[k] = kv.Key;
                weights[k] = kv.Value;
                k++;
            }

            int maxColors = hasTransparent ? 255 : 256;
            var groups = new List<ColorGroup>();
            if (colors.Length > 0) groups.Add(new ColorGroup(colors, weights, 0, colors.Length));
            while (groups.Count < maxColors)
            {
                int best = -1;
                long bestScore = 0;
                for (int g = 0; g < groups.Count; g++)
                {
                    if (groups[g].End - groups[g].Start > 1 && groups[g].Score > bestScore)
                    {
                        best = g;
                        bestScore = groups[g].Score;
                    }
                }
                if (best < 0) break;
                groups.Add(groups[best].Split(colors, weights, out ColorGroup low));
                groups[best] = low;
            }

            var indexOf = new Dictionary<int, byte>(colors.Length);
            var result = new Bitmap(width, height, PixelFormat.Format8bppIndexed);
            ColorPalette palette = result.Palette;
            for (int g = 0; g < groups.Count; g++)
            {
                palette.Entries[g] = groups[g].Mean(colors, weights);
                for (int i = groups[g].Start; i < groups[g].End; i++) indexOf[colors[i]] = (byte)g;
            }
            byte transparentIndex = (byte)groups.Count;
            if (hasTransparent) palette.Entries[transparentIndex] = Color.FromArgb(0, 0, 0, 0);
            result.Palette = palette;

            BitmapData outData = result.LockBits(rect, ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);
            byte[] row = new byte[width];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int p = pixels[y * width + x];
                    row[x] = p == 0 ? transparentIndex : indexOf[p];
                }
                Marshal.Copy(row, 0, IntPtr.Add(outData.Scan0, y * outData.Stride), width);
            }
            result.UnlockBits(outData);
            return result;
        }

        /// <summary>
        /// The colours colors[Start..End) with their channel bounds (A, R, G, B) and pixel count.
        /// </summary>
        private class ColorGroup
        {
            public readonly int Start, End;
            private readonly int[] min = { 255, 255, 255, 255 }, max = new int[4];
            private long pixelCount;

            public ColorGroup(int[] colors, int[] weights, int start, int end)
            {
                Start = start;
                End = end;
                for (int i = start; i < end; i++)
                {
                    for (int c = 0; c < 4; c++)
                    {
                        int v = Channel(colors[i], c);
                        if (v < min[c]) min[c] = v;
                        if (v > max[c]) max[c] = v;
                    }
                    pixelCount += weights[i];
                }
            }

            private int WidestChannel
            {
                get
                {
                    int widest = 0;
                    for (int c = 1; c < 4; c++)
                        if (max[c] - min[c] > max[widest] - min[widest]) widest = c;
                    return widest;
                }
            }

            /// <summary>Widest channel range times pixel count: big, spread-out groups split first.</summary>
            public long Score => (long)(max[WidestChannel] - min[WidestChannel]) * pixelCount;

            private static int Channel(int argb, int c) => (argb >> (24 - 8 * c)) & 0xFF;

            /// <summary>
            /// Sorts the group's colours along its widest channel and cuts at the weighted median;
            /// returns the upper half and gives the lower half in low. Both halves are non-empty.
            /// </summary>
            public ColorGroup Split(int[] colors, int[] weights, out ColorGroup low)
            {
                int c = WidestChannel, n = End - Start;
                int[] keys = new int[n], order = new int[n], sortedColors = new int[n], sortedWeights = new int[n];
                for (int i = 0; i < n; i++)
                {
                    keys[i] = Channel(colors[Start + i], c);
                    order[i] = Start + i;
                }
                Array.Sort(keys, order);
                for (int i = 0; i < n; i++)
                {
                    sortedColors[i] = colors[order[i]];
                    sortedWeights[i] = weights[order[i]];
                }
                Array.Copy(sortedColors, 0, colors, Start, n);
                Array.Copy(sortedWeights, 0, weights, Start, n);

                long half = pixelCount / 2, sum = 0;
                int cut = Start + 1;
                for (int i = Start; i < End - 1; i++)
                {
                    sum += weights[i];
                    cut = i + 1;
                    if (sum >= half) break;
                }
                low = new ColorGroup(colors, weights, Start, cut);
                return new ColorGroup(colors, weights, cut, End);
            }

            public Color Mean(int[] colors, int[] weights)
            {
                long[] sums = new long[4];
                for (int i = Start; i < End; i++)
                    for (int c = 0; c < 4; c++) sums[c] += (long)Channel(colors[i], c) * weights[i];
                return Color.FromArgb((int)(sums[0] / pixelCount), (int)(sums[1] / pixelCount), (int)(sums[2] / pixelCount), (int)(sums[3] / pixelCount));
            }
        }
    }
}
