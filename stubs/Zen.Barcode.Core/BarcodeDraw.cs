// Stand-in for Zen.Barcode (Zen.Barcode.Rendering.Framework): the Code 128 drawer the program
// uses, handing the encoding and drawing on to ZXing.Net.
using System.Drawing;
using ZXing;
using ZXing.Common;

namespace Zen.Barcode
{
    /// <summary>Draws one kind of barcode as an image.</summary>
    public abstract class BarcodeDraw
    {
        /// <summary>
        /// Draws text as a barcode maxBarHeight pixels high, each module (narrowest bar or space)
        /// scale pixels wide.
        /// </summary>
        public abstract Image Draw(string text, int maxBarHeight, int scale);
    }

    /// <summary>
    /// Code 128 with its mod-103 check symbol, drawn by ZXing.Net with the standard quiet zone
    /// of ten modules on each side and no human-readable text.
    /// </summary>
    public class Code128BarcodeDraw : BarcodeDraw
    {
        public override Image Draw(string text, int maxBarHeight, int scale)
        {
            var writer = new BarcodeWriter
            {
                Format = BarcodeFormat.CODE_128,
                Options = new EncodingOptions { Height = maxBarHeight, Width = 0, PureBarcode = true },
            };
            // With width 0 ZXing gives one pixel a module (quiet zones included); the real width
            // is then that many modules times scale.
            writer.Options.Width = writer.Encode(text).Width * scale;
            return writer.Write(text);
        }
    }

    public static class BarcodeDrawFactory
    {
        public static BarcodeDraw Code128WithChecksum { get; } = new Code128BarcodeDraw();
    }
}
