/*
 * Keeps one cache pair per ImageSize: an ImageList, and a table from object type to that type's
 * index in the list. GetImageList creates both entries together on first use. GetImageIndex relies
 * on this when it reads _indexes[size] directly. GetImage goes through GetImageIndex, while
 * GetIcon keeps its own separate cache keyed by enum text and size.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MesaUtilities;

namespace Mesa
{
    /// <summary>
    /// Hands out the images of the object types, one ImageList per size, each type's image
    /// added the first time it is asked for. The art is the assembly's blank placeholder.
    /// </summary>
    public class CBImageManager
    {
        private readonly Dictionary<ImageSize, ImageList> _imageLists = new Dictionary<ImageSize, ImageList>();
        /// <summary>
        /// Filled only by GetImageList, in step with _imageLists, so both dictionaries hold the
        /// same sizes.
        /// </summary>
        private readonly Dictionary<ImageSize, Dictionary<int, int>> _indexes = new Dictionary<ImageSize, Dictionary<int, int>>();
        /// <summary>
        /// Keys join the enum's text and the size's text with a slash, so the same image asked for
        /// at two sizes yields two cached icons.
        /// </summary>
        private readonly Dictionary<string, Icon> _icons = new Dictionary<string, Icon>();

        private static int PixelSize(ImageSize size)
        {
            switch (size)
            {
                case ImageSize.ThirtyTwo:
                    return 32;
                case ImageSize.FourtyEight:
                    return 48;
                // Any other size, including values outside the named ones, falls back to 16
                // pixels.
                default:
                    return 16;
            }
        }

        public ImageList GetImageList(ImageSize size)
        {
            ImageList list;
            if (!_imageLists.TryGetValue(size, out list))
            {
                int pixels = PixelSize(size);
                list = new ImageList();
                list.ColorDepth = ColorDepth.Depth32Bit;
                list.ImageSize = new Size(pixels, pixels);
                _imageLists[size] = list;
                _indexes[size] = new Dictionary<int, int>();
            }
            return list;
        }

        /// <summary>
        /// The index of the object type's image in GetImageList(size).
        /// </summary>
        public int GetImageIndex(int objectType, ImageSize size)
        {
            ImageList list = GetImageList(size);
            // This lookup cannot miss, because the GetImageList call just above creates the entry
            // if it is absent.
            Dictionary<int, int> indexes = _indexes[size];
            int index;
            if (!indexes.TryGetValue(objectType, out index))
            {
                int pixels = PixelSize(size);
                list.Images.Add(objectType.ToString(), new Bitmap(global::MesaApi.Properties.Resources.Client, pixels, pixels));
                // A newly added image is the last in the list, so its index is Count - 1; for
                // example, the third object type asked for at one size gets index 2.
                index = list.Images.Count - 1;
                indexes[objectType] = index;
            }
            return index;
        }

        public Image GetImage(int objectType, ImageSize size)
        {
            int index = GetImageIndex(objectType, size);
            return GetImageList(size).Images[index];
        }

        /// <summary>
        /// An icon for a user-interface image named by an enum member.
        /// </summary>
        public Icon GetIcon(Enum image, ImageSize size)
        {
            string key = image + "/" + size;
            Icon icon;
            if (!_icons.TryGetValue(key, out icon))
            {
                int pixels = PixelSize(size);
                // Any enum member whose name ends in Group gets the group art, and every other
                // member gets the user art; either one is scaled to the size's pixel width.
                Bitmap art = image.ToString().EndsWith("Group") ? global::MesaApi.Properties.Resources.group_16 : global::MesaApi.Properties.Resources.user_16;
                using (Bitmap bitmap = new Bitmap(art, pixels, pixels))
                {
                    // The icon is built from the scaled bitmap's HICON before the using block
                    // disposes that bitmap, and caching it means each key builds only once.
                    icon = Icon.FromHandle(bitmap.GetHicon());
                }
                _icons[key] = icon;
            }
            return icon;
        }
    }
}
