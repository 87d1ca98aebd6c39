// Stand-in for the OLE automation type library (stdole), written from the add-in's calls:
// only the picture type that ConvertImage names.
namespace stdole
{
    /// <summary>
    /// A picture handed to Office; the add-in only names the type.
    /// </summary>
    public interface IPictureDisp
    {
    }
}
