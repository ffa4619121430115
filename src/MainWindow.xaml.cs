/*
 * Main window that collects image files, lays them out into one sprite sheet and exports it.
 * Images enter the Files collection through the open dialog or by drag and drop. Building the
 * sheet sizes a bitmap from the orientation toggle, places each image with CustomBitmap and writes
 * its offsets back into its ImageInfo. The preview and the generated HTML read those offsets, so
 * the sheet is built before either is used; saving builds it itself. Saving writes the sheet, a
 * coordinates image and an HTML page into a chosen folder.
 */
using System;
using System.IO;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Ookii.Dialogs.Wpf;
using Application = System.Windows.Application;
using Image = System.Windows.Controls.Image;

namespace CssSpriter
{
    public partial class MainWindow
    {
        /// <summary>
        /// The default collection in the metadata is created once and is what Files returns until
        /// it is set, so images are added to that instance.
        /// </summary>
        public static readonly DependencyProperty FilesProperty = DependencyProperty.Register("Files", typeof(System.Collections.ObjectModel.ObservableCollection<ImageInfo>), typeof(MainWindow), new PropertyMetadata(new System.Collections.ObjectModel.ObservableCollection<ImageInfo>()));

        public System.Collections.ObjectModel.ObservableCollection<ImageInfo> Files
        {
            get { return (System.Collections.ObjectModel.ObservableCollection<ImageInfo>)GetValue(FilesProperty); }
            set { SetValue(FilesProperty, value); }
        }

        public MainWindow()
        {
            InitializeComponent();
            #region Change Title to include Version Number
            Version v = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            Title = "CssSpriter" + " " + v.Major + "." + v.Minor;
            #endregion
        }

        private void ImportImages_Click(object sender, RoutedEventArgs e)
        {
            var openFileDialog = new Microsoft.Win32.OpenFileDialog {Multiselect = true, Title = "Open image files", Filter = "Image Files|*.jpg;*.gif;*.bmp;*.png;*.jpeg"};
            // Cancelling returns false, so nothing is added. A file that fails to load is
            // reported, and the remaining files still load.
            if (openFileDialog.ShowDialog().Value)
            {
                foreach (var fileName in openFileDialog.FileNames)                
                    try { Files.Add(new ImageInfo(new FileInfo(fileName))); }
                    catch (Exception) { MessageBox.Show(fileName + " could not be loaded as an image.", Title); }
            }
        }

        private void ExitApplication_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }

        private void RemoveImages_Click(object sender, RoutedEventArgs e)
        {
            // Walks from the end so that RemoveAt does not shift the indexes still to be visited.
            for (int i = Files.Count; i-- > 0; )
                if (ListViewFiles.SelectedItems.Contains(Files[i]))
                {
                    // Frees the decoded image, which also releases the lock on its file.
                    Files[i].Image.Dispose();
                    Files.RemoveAt(i);
                }
        }

        private void ListViewFiles_KeyDown(object sender, KeyEventArgs e)
        {
            // Reuses the remove handler, which ignores its sender and event arguments.
            if (e.Key == Key.Delete)
                RemoveImages_Click(null, null);
        }

        private void GenerateSprite_Click(object sender, RoutedEventArgs e)
        {
            // With an empty list, the size helpers would throw in Max, and there is no sheet to
            // show.
            if (Files.Count < 1) 
                return;
            int totalWidth = 0;
            int totalHeight = 0;
            // Checked means horizontal. For example, images of 16x16 and 32x8 give a 48 by 16
            // sheet, with the second image at X 16.
            if (ToggleButtonOrientation.IsChecked.Value)
            {
                totalWidth = Files.GetTotalWidth();
                totalHeight = Files.GetMaxHeight();
            }
            else
            {
                totalWidth = Files.GetMaxWidth();
                totalHeight = Files.GetTotalHeight();
            }

            System.Drawing.Bitmap mergedBitmap = new System.Drawing.Bitmap(totalWidth, totalHeight);
            CustomBitmap customBitmap = ToggleButtonOrientation.IsChecked.Value ?
                new CustomBitmap(mergedBitmap, Orientation.Horizontal) :
                new CustomBitmap(mergedBitmap, Orientation.Vertical);
            
            // Offsets are read before Append moves the cursor, so each one records its image's
            // top-left corner.
            foreach (ImageInfo info in Files)
            {
                info.OffsetX = customBitmap.CurrentX;
                info.OffsetY = customBitmap.CurrentY;
                customBitmap.Append(info.Image);
            }

            // The preview holds its own PNG copy, so the drawing bitmap can be released right
            // after.
            ImagePreview.Source = customBitmap.ToBitmapImage();
            mergedBitmap.Dispose();
            customBitmap.Dispose();
            RichTextBoxHtml.Document.Blocks.Clear();
            RichTextBoxHtml.AppendText(GenerateHtml());
            foreach (System.Windows.Documents.Paragraph p in RichTextBoxHtml.Document.Blocks) //make the spacing of the paragraphs smaller
                p.LineHeight = 1;
        }

        private void Window_Drop(object sender, DragEventArgs e)
        {
            // Every dropped file is tried, whatever its extension; ImageInfo loads it as an image,
            // and one that is not a readable image is skipped with a message.
            if(e.Data is DataObject && ((DataObject)e.Data).ContainsFileDropList())
                foreach(string fileName in ((DataObject)e.Data).GetFileDropList())
                    try { Files.Add(new ImageInfo(new FileInfo(fileName))); }
                    catch (Exception) { MessageBox.Show(fileName + " could not be loaded as an image.", Title); }
        }

        private void SaveSpritesheet_Click(object sender, RoutedEventArgs e)
        {
            if (Files.Count < 1) return;
            // Builds the sheet anew from the current list, so the saved offsets match the saved
            // sheet even after images were added or removed.
            GenerateSprite_Click(null, null);
            if (ImagePreview.Source == null) return;

            var dialog = new VistaFolderBrowserDialog();
            if (!dialog.ShowDialog().Value) return;

            string folderPath = dialog.SelectedPath;
            var bitmapSource = ImagePreview.Source as BitmapImage;
            using (var fs = new FileStream(folderPath + @"\sprites.png", System.IO.FileMode.Create))
                new PngBitmapEncoder { Frames = { BitmapFrame.Create(bitmapSource) }, Interlace = PngInterlaceOption.Off, }.Save(fs);
            
            // The coordinates image has one 500 by 16 row per file, stacked vertically, so three
            // files give 500 by 48.
            var bitmap = new System.Drawing.Bitmap(500, (16 * Files.Count));
            var customBitmap = new CustomBitmap(bitmap, Orientation.Vertical);            
            bool switchBackgrounds = false;
            foreach (ImageInfo info in Files)
            {
                var bmp = new System.Drawing.Bitmap(500, 16);
                var graphics = System.Drawing.Graphics.FromImage(bmp);
                // Rows alternate between White and WhiteSmoke, starting with WhiteSmoke.
                if (switchBackgrounds)
                    graphics.FillRectangle(System.Drawing.Brushes.White, new System.Drawing.Rectangle(0, 0, 500, 16));
                else
                    graphics.FillRectangle(System.Drawing.Brushes.WhiteSmoke, new System.Drawing.Rectangle(0, 0, 500, 16));
                graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                // Each image is scaled to a 16 by 16 thumbnail at the left of its row, and its CSS
                // rule is written from X 30.
                graphics.DrawImage(info.Image, 0, 0, 16, 16);
                // Offsets are negated so the background shifts left and up to bring the image into
                // the element's box; an image at X 16 gives "-16px -0px".
                using (var font = new System.Drawing.Font("Courier", 9))
                    graphics.DrawString("background:url(sprites.png) no-repeat -" + info.OffsetX + "px -" + info.OffsetY + "px;", font, System.Drawing.Brushes.Black, new System.Drawing.PointF(30, 0));                
                customBitmap.Append(bmp);
                switchBackgrounds = !switchBackgrounds;                
                graphics.Dispose();
                bmp.Dispose();
            }
            using (var fs = new FileStream(folderPath + @"\css-sprite-coordinates.jpg", System.IO.FileMode.Create))
                new JpegBitmapEncoder { QualityLevel = 100, Frames = { BitmapFrame.Create(customBitmap.ToBitmapImage()) } }.Save(fs);
            customBitmap.Dispose();
            // Opening in Append mode creates index.html if it is absent, without altering an
            // existing file.
            using (var fs = new FileStream(folderPath + @"\index.html", System.IO.FileMode.Append, FileAccess.Write, FileShare.Write))
                fs.Close(); //create file, but close afterwars
            // With append set to false, this overwrites the file's contents with the current HTML,
            // in ASCII.
            using (var writer = new StreamWriter(folderPath + @"\index.html", false, Encoding.ASCII))
                writer.Write(GenerateHtml());
        }

        private void Help_Click(object sender, RoutedEventArgs e)        
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("http://www.cyrevio.example"));
            e.Handled = true;
        }

        /// <summary>
        /// Builds a page with one CSS class per image, sized to the image and pointing at its
        /// offsets in sprites.png, plus one div per class. The orange div background shows through
        /// any transparent pixels.
        /// </summary>
        private string GenerateHtml()
        {
            var sb = new StringBuilder();
            sb.AppendLine("<!DOCTYPE html>");
            sb.AppendLine("<html>");
            sb.AppendLine("\t<head>");
            sb.Append("\t\t<title>");            
            sb.Append("Generated by CssSpriter - cyrevio.blog.example - cyrevio.example");
            sb.AppendLine("</title>");
            sb.AppendLine("\t\t<style type=\"text/css\">");
            sb.AppendLine("\t\t\tdiv { position: relative; float: left; margin: 10px; background-color: orange; }");
            foreach (ImageInfo info in Files)
            {
                var bg = "background:url(sprites.png) no-repeat -" + info.OffsetX + "px -" + info.OffsetY + "px;";
                // Class names come from the file name without its extension, with spaces turned
                // into underscores and dots into hyphens: "my icon.v2.png" becomes
                // sprite-my_icon-v2. Two files with the same base name share one class.
                sb.AppendLine("\t\t\t." + "sprite-" + Path.GetFileNameWithoutExtension(info.Name).Replace(" ", "_").Replace(".","-") + " { " + "width: " + info.Width + "px; " + "height: " + info.Height + "px; " + bg + " }");
            }
            sb.AppendLine("\t\t</style>");
            sb.AppendLine("\t</head>");
            sb.AppendLine("\t<body>");
            foreach (ImageInfo info in Files)
            {
                // Builds the class name the same way as the style rule above, so each div matches
                // its rule.
                sb.AppendLine("\t\t<div class=\"sprite-" + Path.GetFileNameWithoutExtension(info.Name).Replace(" ", "_").Replace(".","-") + "\"></div>");
            }
            sb.AppendLine("\t</body>");
            sb.AppendLine("</html>");
            return sb.ToString();
        }
    }
}
