// Stand-in for Infralution VirtualTree (Infralution.Controls.DrawingUtilities), written from the product's callers.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Infralution.Controls
{
    public static class DrawingUtilities
    {
        public static void DrawIcon(Graphics graphics, Icon icon, int x, int y, bool printing)
        {
            if (icon == null)
                return;
            // Icons are drawn through a bitmap, which keeps their alpha on printers and under Mono.
            using (Bitmap bitmap = icon.ToBitmap())
                graphics.DrawImage(bitmap, x, y, icon.Width, icon.Height);
        }

        /// <summary>
        /// Makes a 16x16 icon from a drawing (the tree's default expand, collapse, sort and pin
        /// icons), written as a 32-bit .ico stream so it loads on any runtime.
        /// </summary>
        internal static Icon MakeIcon(Action<Graphics> draw)
        {
            const int size = 16;
            using (Bitmap bitmap = new Bitmap(size, size, PixelFormat.Format32bppArgb))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Color.Transparent);
                    draw(g);
                }
                MemoryStream stream = new MemoryStream();
                BinaryWriter w = new BinaryWriter(stream);
                int imageSize = 40 + size * size * 4 + size * 4;
                w.Write((short)0); w.Write((short)1); w.Write((short)1);
                w.Write((byte)size); w.Write((byte)size); w.Write((byte)0); w.Write((byte)0);
                w.Write((short)1); w.Write((short)32); w.Write(imageSize); w.Write(22);
                w.Write(40); w.Write(size); w.Write(size * 2); w.Write((short)1); w.Write((short)32);
                for (int i = 0; i < 6; i++)
                    w.Write(0);
                for (int y = size - 1; y >= 0; y--)
                {
                    for (int x = 0; x < size; x++)
                    {
                        Color c = bitmap.GetPixel(x, y);
                        w.Write(c.B); w.Write(c.G); w.Write(c.R); w.Write(c.A);
                    }
                }
                for (int y = 0; y < size; y++)
                    w.Write(0);
                w.Flush();
                stream.Position = 0;
                return new Icon(stream);
            }
        }
    }
}
