using System;
using System.Windows.Forms;
using System.IO;
using MesaUtilities;

namespace Mesa
{
    /// <summary>
    /// Specifies the xml file to use to determine which properties are browsable
    /// </summary>
    public class PropertyXmlFileAttribute : Attribute
    {
        private string fileName;

        public PropertyXmlFileAttribute(string fileName)
		{
            this.fileName = fileName;
		}

        public string FileName
        {
            get
            {
                // Relative names are resolved through the assembly directory.
                if (Path.IsPathRooted(fileName))
                    return fileName;
                else
                    return MesaUtilsBase.GetAssemblyDirectory(fileName);
            }
        }
    }
}
