/*
 * Sizing helpers for the sprite sheet: a sum gives the length along the stacking direction, and a
 * maximum gives the span across it.
 */
using System.Linq;
using System.Collections.ObjectModel;
using Ookii.Dialogs.Wpf;
using System.Windows;

namespace CssSpriter
{
    public static class Extensions
    {
        public static int GetTotalWidth(this ObservableCollection<ImageInfo> imageInfos)
        {
            return imageInfos.Sum(i => i.Width);
        }

        public static int GetTotalHeight(this ObservableCollection<ImageInfo> imageInfos)
        {
            return imageInfos.Sum(i => i.Height);
        }

        /// <summary>
        /// Max throws on an empty collection, so callers first check that an image is loaded.
        /// </summary>
        public static int GetMaxWidth(this ObservableCollection<ImageInfo> imageInfos)
        {
            return imageInfos.Max(i => i.Width);
        }

        public static int GetMaxHeight(this ObservableCollection<ImageInfo> imageInfos)
        {
            return imageInfos.Max(i => i.Height);
        }        
    }
}
