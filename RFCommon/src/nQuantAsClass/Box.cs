/*
 * Holds a minimum and maximum byte for each of alpha, red, green and blue, plus a volume.
 */
namespace nQuantAsClass
{
    public struct Box
    {
        public byte AlphaMinimum;
        public byte AlphaMaximum;
        public byte RedMinimum;
        public byte RedMaximum;
        public byte GreenMinimum;
        public byte GreenMaximum;
        public byte BlueMinimum;
        public byte BlueMaximum;
        public int Size; // Volume
    }
}
