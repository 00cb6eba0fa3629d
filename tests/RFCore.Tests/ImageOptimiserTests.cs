/*
 * Builds PNG images in memory and checks how CONVERTER_BITMAP_BYTE.SaveImageAfterOptimizing scales
 * them to the limits of a CLASS_IMAGE_TYPE, and how Methods.GetSmallerImage2 makes thumbnails. Png
 * supplies the bytes to optimise and SizeOf reads the pixel size back from each result.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using RFCommon;
using TetrFramework;
using Xunit;

namespace RFCore.Tests
{
    // Images are scaled down to their image type's limits (CONVERTER_BITMAP_BYTE.SaveImageAfterOptimizing
    // with a CLASS_IMAGE_TYPE); the bulk photo import's thumbnails come from Methods.GetSmallerImage2.
    public class ImageOptimiserTests
    {
        static byte[] Png(int width, int height)
        {
            using (var bitmap = new Bitmap(width, height))
            using (var ms = new MemoryStream())
            {
                for (int x = 0; x < width; x++)
                    for (int y = 0; y < height; y++)
                        bitmap.SetPixel(x, y, Color.FromArgb((x * 37 + y * 11) % 256, (x * y) % 256, (y * 53) % 256));
                bitmap.Save(ms, ImageFormat.Png);
                return ms.ToArray();
            }
        }

        static Size SizeOf(byte[] bytes)
        {
            using (var image = Image.FromStream(new MemoryStream(bytes))) return image.Size;
        }

        [Fact]
        public void TallImageIsScaledToTheTypeHeightKeepingItsShape()
        {
            var type = new CLASS_IMAGE_TYPE { maxSizePixel = 20 };

            // The limit of 20 lands on the height and the width keeps the 2:1 shape, so 80x40
            // becomes 40x20.
            Assert.Equal(new Size(40, 20), SizeOf(CONVERTER_BITMAP_BYTE.SaveImageAfterOptimizing(Png(80, 40), true, type)));
        }

        [Fact]
        public void ImageWithinLimitsOrNotAnImageIsKept()
        {
            var type = new CLASS_IMAGE_TYPE { maxSizePixel = 100 };
            var small = Png(30, 20);
            var notImage = new byte[] { 1, 2, 3 };

            // Assert.Same shows that the very input array comes back, both for an image already
            // within 100 pixels and for bytes that are not an image at all.
            Assert.Same(small, CONVERTER_BITMAP_BYTE.SaveImageAfterOptimizing(small, true, type));
            Assert.Same(notImage, CONVERTER_BITMAP_BYTE.SaveImageAfterOptimizing(notImage, true, type));
        }

        [Fact]
        public void SizeLimitShrinksTheImageUntilItFits()
        {
            var type = new CLASS_IMAGE_TYPE { maxSizePixel = 200, maxSizeKB = 4 };

            // With a 4 KB limit the 120x120 image has to shrink, so its bytes end at or below 4096
            // and its height below 120.
            var result = CONVERTER_BITMAP_BYTE.SaveImageAfterOptimizing(Png(120, 120), true, type, true, true);

            Assert.True(result.Length <= 4 * 1024);
            Assert.True(SizeOf(result).Height < 120);
        }

        [Fact]
        public void ThumbnailIsStretchedToTheGivenSizeAsJpeg()
        {
            var thumb = Methods.GetSmallerImage2(Png(80, 40), 32, 32);

            Assert.Equal(new Size(32, 32), SizeOf(thumb));
            // 0xFF 0xD8 is the JPEG start-of-image marker, and an 80x40 source coming out at 32x32
            // shows that the shape is not kept.
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, new[] { thumb[0], thumb[1] });
        }
    }
}
