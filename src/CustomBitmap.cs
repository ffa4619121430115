/*
 * Packs images one after another onto a single bitmap. Each Append draws at a cursor and then
 * advances it by the image's width or height, depending on orientation. The finished bitmap can be
 * turned into a WPF image, and Dispose releases it.
 */
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Media.Imaging;

namespace CssSpriter
{
    public class CustomBitmap
    {
        public Bitmap Bitmap { get; set; }
        public Graphics Graphics { get; set; }
        /// <summary>
        /// Marks where the next Append draws; only the coordinate along the orientation ever
        /// changes.
        /// </summary>
        public int CurrentX { get; set; }
        public int CurrentY { get; set; }
        public Orientation Orientation { get; set; }

        public CustomBitmap(Bitmap bitmap, Orientation orientation)
        {
            Bitmap = bitmap;
            Graphics = Graphics.FromImage(Bitmap);
            CurrentX = 0;
            CurrentY = 0;
            Orientation = orientation;
        }

        /// <summary>
        /// Draws each image at full size. In horizontal mode, a 16-wide image drawn at X 0 moves
        /// the cursor to X 16 while Y stays 0. The bitmap must already be large enough for every
        /// image.
        /// </summary>
        public void Append(Image image)
        {
            Graphics.DrawImage(image, CurrentX, CurrentY, image.Width, image.Height);
            if (Orientation == Orientation.Horizontal)
                CurrentX += image.Width;
            else
                CurrentY += image.Height;
        }

        /// <summary>
        /// Encodes the bitmap as PNG and gives WPF a fresh stream over a copy of those bytes.
        /// </summary>
        public BitmapImage ToBitmapImage()
        {
            var memoryStream = new MemoryStream();
            Bitmap.Save(memoryStream, ImageFormat.Png);
            var bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            bitmapImage.StreamSource = new MemoryStream(memoryStream.ToArray());
            bitmapImage.EndInit();
            return bitmapImage;
		}
		
        /// <summary>
        /// CustomBitmap does not implement IDisposable, so callers must call this themselves.
        /// </summary>
        public void Dispose()
        {
            Graphics.Dispose();
            Bitmap.Dispose();
        }
    }
}
