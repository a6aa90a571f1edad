// Stand-in for ZXing's Unity binding: BarcodeReader.Decode of a camera's pixels, handed on to ZXing.Net.
namespace ZXing
{
    public class BarcodeReader
    {
        readonly BarcodeReaderGeneric reader = new BarcodeReaderGeneric();

        public Result Decode(UnityEngine.Color32[] rawColor32, int width, int height)
        {
            var rgba = new byte[rawColor32.Length * 4];
            for (int i = 0; i < rawColor32.Length; i++)
            {
                rgba[4 * i] = rawColor32[i].r;
                rgba[4 * i + 1] = rawColor32[i].g;
                rgba[4 * i + 2] = rawColor32[i].b;
                rgba[4 * i + 3] = rawColor32[i].a;
            }
            return reader.Decode(new RGBLuminanceSource(rgba, width, height, RGBLuminanceSource.BitmapFormat.RGBA32));
        }
    }
}
