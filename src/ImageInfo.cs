/*
 * Describes one loaded image file: its name, its pixel size, its decoded image, and the offsets
 * where it was last placed on the sprite sheet. The offsets raise change notifications, so bound
 * views refresh after a sheet is built. The other values are fixed when the file is loaded.
 */
using System.IO;
using System.ComponentModel;
using System.Drawing;

namespace CssSpriter
{
	public enum Orientation
	{
	    Vertical,
	    Horizontal
	}
    public class ImageInfo : INotifyPropertyChanged
    {
        #region Properties
        public string Name { get; set; }
        public string FullName { get; set; }
        public int Height { get; set; }
        public int Width { get; set; }

        private int offsetX;
        public int OffsetX
        {
            get { return offsetX; }
            set
            {
                // Notifies only on a real change, so rebuilding the sheet with the same layout
                // raises no events.
                if (value != offsetX)
                {
                    offsetX = value;
                    NotifyPropertyChanged("OffsetX");
                }
            }
        }

        private int offsetY;
        public int OffsetY
        {
            get { return offsetY; }
            set
            {
                if (value != offsetY)
                {
                    offsetY = value;
                    NotifyPropertyChanged("OffsetY");
                }
            }
        }
        /// <summary>
        /// For a 32 by 16 image this reads "32 px x 16 px".
        /// </summary>
        public string Measurements { get { return Width + " px x " + Height + " px"; } }
        public Image Image { get; set; }

        #endregion
        
        public ImageInfo(FileInfo fileInfo)
        {
            Name = fileInfo.Name;
            FullName = fileInfo.FullName;
            // The decoded image is kept on the object because it is drawn again each time a sheet
            // is built.
            Image image = Image.FromFile(fileInfo.FullName);
            Width = image.Width;
            Height = image.Height;
            Image = image;
        }                
        
        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string info)        
        {            
            if (PropertyChanged != null)            
                PropertyChanged(this, new PropertyChangedEventArgs(info));            
        }  
        #endregion
    }
}
