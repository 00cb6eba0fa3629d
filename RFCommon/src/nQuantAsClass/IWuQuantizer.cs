using System.Drawing;

namespace nQuantAsClass
{
    /// <summary>
    /// Color quantizer based on the Wu algorithm
    /// </summary>
    /// <seealso cref="IWuQuantizer"/>
    public interface IWuQuantizer
    {
        /// <summary>
        /// Quantizes an image with a transparency threshold
        /// </summary>
        /// <param name="image">The bitmap to quantize</param>
        /// <param name="alphaThreshold">Pixels with an alpha blending value less than this will be treated as fully transparent</param>
        /// <param name="alphaFader">A fudge factor that allows different alpha values to be treated as the same</param>
        /// <returns>A quantized image</returns>
        System.Drawing.Image QuantizeImage(Bitmap image, int alphaThreshold, int alphaFader);

        
    }
}
