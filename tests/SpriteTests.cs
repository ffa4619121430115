/*
 * Tests the sprite workflow on real PNG files. Each test instance writes solid-colour images into
 * its own temporary folder through Import and wraps them as ImageInfo objects in a shared
 * collection. The layout test repeats the window's sizing and placement steps with CustomBitmap,
 * then checks the canvas size, offsets and pixels. Dispose releases every imported image and then
 * deletes the folder recursively.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Xunit;

namespace CssSpriter.Tests
{
    public class SpriteTests : IDisposable
    {
        /// <summary>
        /// A random name under the temp path keeps each test's files apart, since xUnit builds a
        /// new instance for every test.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly ObservableCollection<ImageInfo> files = new ObservableCollection<ImageInfo>();

        public SpriteTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // Only images added through Import are tracked and disposed here.
            foreach (var info in files)
                info.Image.Dispose();
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Writes a PNG of one colour and imports it as the window does.
        /// </summary>
        private ImageInfo Import(string name, int width, int height, Color color)
        {
            string path = Path.Combine(folder, name);
            using (var bitmap = new Bitmap(width, height))
            {
                using (var graphics = Graphics.FromImage(bitmap))
                    graphics.Clear(color);
                bitmap.Save(path, ImageFormat.Png);
            }
            // The ImageInfo is built from the saved file, so its name and size are read back from
            // disk.
            var info = new ImageInfo(new FileInfo(path));
            files.Add(info);
            return info;
        }

        [Fact]
        public void ImportReadsNameAndSize()
        {
            var wide = Import("wide.png", 32, 16, Color.Red);
            var tall = Import("tall.png", 20, 40, Color.Blue);

            Assert.Equal("wide.png", wide.Name);
            Assert.Equal(32, wide.Width);
            Assert.Equal(16, wide.Height);
            Assert.Equal("32 px x 16 px", wide.Measurements);
            Assert.Equal("20 px x 40 px", tall.Measurements);
        }

        [Fact]
        public void ImportOfAFileThatIsNoImageThrows()
        {
            string path = Path.Combine(folder, "notes.txt");
            File.WriteAllText(path, "not an image");

            // ThrowsAny passes for any exception type, including derived ones.
            Assert.ThrowsAny<Exception>(() => new ImageInfo(new FileInfo(path)));
        }

        [Theory]
        [InlineData(Orientation.Vertical, 32, 56, 0, 16)]
        [InlineData(Orientation.Horizontal, 52, 40, 32, 0)]
        public void GenerateSpritePlacesEachImageAtItsOffset(Orientation orientation, int width, int height, int secondX, int secondY)
        {
            var wide = Import("wide.png", 32, 16, Color.Red);
            var tall = Import("tall.png", 20, 40, Color.Blue);

            // The same steps as MainWindow.GenerateSprite_Click.
            bool horizontal = orientation == Orientation.Horizontal;
            // Vertically the canvas is max(32,20)=32 wide and 16+40=56 tall, with the tall image
            // at (0,16). Horizontally it is 32+20=52 wide and max(16,40)=40 tall, with the tall
            // image at (32,0).
            int totalWidth = horizontal ? files.GetTotalWidth() : files.GetMaxWidth();
            int totalHeight = horizontal ? files.GetMaxHeight() : files.GetTotalHeight();
            using (var merged = new Bitmap(totalWidth, totalHeight))
            {
                var customBitmap = new CustomBitmap(merged, orientation);
                foreach (ImageInfo info in files)
                {
                    // The offsets are read before Append, so each image records where it is drawn.
                    info.OffsetX = customBitmap.CurrentX;
                    info.OffsetY = customBitmap.CurrentY;
                    customBitmap.Append(info.Image);
                }

                Assert.Equal(width, merged.Width);
                Assert.Equal(height, merged.Height);
                Assert.Equal(0, wide.OffsetX);
                Assert.Equal(0, wide.OffsetY);
                Assert.Equal(secondX, tall.OffsetX);
                Assert.Equal(secondY, tall.OffsetY);
                // (31,15) is the wide image's last pixel. The two blue checks hit opposite corners
                // of the tall image, so a shifted or clipped copy fails.
                Assert.Equal(Color.Red.ToArgb(), merged.GetPixel(31, 15).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), merged.GetPixel(secondX, secondY).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), merged.GetPixel(secondX + 19, secondY + 39).ToArgb());
            }
        }
    }
}
