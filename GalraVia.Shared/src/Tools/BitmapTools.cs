/*
 * Encodes a System.Drawing bitmap as JPEG bytes at a fixed quality of 40. It finds the JPEG codec
 * by scanning the installed codecs for the JPEG format GUID, then saves the bitmap into a memory
 * stream and returns that stream's bytes; a null bitmap gives null.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace GalraVia.Shared.Tools
{
    public static class BitmapTools
    {
        public static byte[] Compress(Bitmap bmp1)
        {
            if (bmp1 != null)
            {
                ImageCodecInfo jpgEncoder = GetEncoder(ImageFormat.Jpeg);
                System.Drawing.Imaging.Encoder myEncoder = System.Drawing.Imaging.Encoder.Quality;

                EncoderParameters myEncoderParameters = new EncoderParameters(1);
                // Quality runs from 0 to 100; 40 trades image detail for a smaller byte array.
                EncoderParameter myEncoderParameter = new EncoderParameter(myEncoder, 40L);
                myEncoderParameters.Param[0] = myEncoderParameter;

                byte[] bArray;
                using (MemoryStream stream = new MemoryStream())
                {
                    bmp1.Save(stream, jpgEncoder, myEncoderParameters);

                    //converting stream to array of bytes
                    bArray = stream.ToArray();
                }


                return bArray;

            }
            else
            {
                return null;
            }
        }

        private static ImageCodecInfo GetEncoder(ImageFormat format)
        {
            // Each codec is matched by FormatID against the format's GUID; if no codec matches,
            // null is returned.
            ImageCodecInfo[] codecs = ImageCodecInfo.GetImageDecoders();
            foreach (ImageCodecInfo codec in codecs)
            {
                if (codec.FormatID == format.Guid)
                {
                    return codec;
                }
            }
            return null;
        }
    }
}
