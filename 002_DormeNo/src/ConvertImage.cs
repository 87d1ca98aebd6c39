/*
 * Subclasses AxHost only to reach its protected GetIPictureDispFromPicture, turning a
 * System.Drawing image into an OLE IPictureDisp.
 */
using System;
using stdole;
using System.Drawing;
using System.Windows.Forms;

public sealed class ConvertImage : AxHost
{
    private ConvertImage() : base(null) { }
    public static IPictureDisp Convert(Image image)
    {
        return (IPictureDisp)GetIPictureDispFromPicture(image);
    }
}
