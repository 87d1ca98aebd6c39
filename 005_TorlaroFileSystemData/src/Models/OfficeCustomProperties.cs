using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Torlaro.FileSystem.Data.Models
{
    /// <summary>
    /// The custom document properties part of an Office Open XML file (docProps/custom.xml).
    /// </summary>
    public class OfficeCustomProperties
    {
        internal static readonly XNamespace PropertiesNamespace = "http://schemas.openxmlformats.org/officeDocument/2006/custom-properties";
        internal static readonly XNamespace VariantTypesNamespace = "http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes";
        internal const string UserDefinedFormatId = "{D5CDD505-2E9C-101B-9397-08002B2CF9AE}";

        private readonly XElement _root;

        public OfficeCustomProperties()
            : this(new XElement(PropertiesNamespace + "Properties", new XAttribute(XNamespace.Xmlns + "vt", VariantTypesNamespace)))
        {
        }

        private OfficeCustomProperties(XElement root)
        {
            _root = root;
        }

        public static OfficeCustomProperties FromXElement(XElement root)
        {
            return new OfficeCustomProperties(root);
        }

        /// <summary>
        /// Gets the named property; one that does not exist yet is added by its <see cref="OfficeCustomProperty.SaveChanges"/>.
        /// </summary>
        public OfficeCustomProperty this[string name]
        {
            get { return new OfficeCustomProperty(this, name, FindElement(name)); }
        }

        /// <summary>
        /// Gets the named property, or null when the document does not hold it.
        /// </summary>
        public OfficeCustomProperty GetProperty(string name)
        {
            var element = FindElement(name);
            return element == null ? null : new OfficeCustomProperty(this, name, element);
        }

        public void WriteToStream(Stream stream)
        {
            new XDocument(new XDeclaration("1.0", "UTF-8", "yes"), _root).Save(stream, SaveOptions.DisableFormatting);
        }

        private XElement FindElement(string name)
        {
            return _root.Elements(PropertiesNamespace + "property").FirstOrDefault(e => (string)e.Attribute("name") == name);
        }

        internal XElement AddElement(string name)
        {
            // pids of user-defined properties start at 2.
            var pid = _root.Elements(PropertiesNamespace + "property").Select(e => (int?)e.Attribute("pid") ?? 1).DefaultIfEmpty(1).Max() + 1;
            var element = new XElement(PropertiesNamespace + "property",
                new XAttribute("fmtid", UserDefinedFormatId),
                new XAttribute("pid", pid),
                new XAttribute("name", name));
            _root.Add(element);
            return element;
        }
    }

    /// <summary>
    /// One property of <see cref="OfficeCustomProperties"/>. <see cref="SetValue"/> is kept until <see cref="SaveChanges"/>.
    /// </summary>
    public class OfficeCustomProperty
    {
        private readonly OfficeCustomProperties _properties;
        private XElement _element;
        private string _newValue;
        private string _newType;

        internal OfficeCustomProperty(OfficeCustomProperties properties, string name, XElement element)
        {
            _properties = properties;
            Name = name;
            _element = element;
        }

        public string Name { get; private set; }

        public string Value
        {
            get { return _element?.Elements().FirstOrDefault()?.Value; }
        }

        /// <param name="value">The new value</param>
        /// <param name="type">The variant type, e.g. "lpwstr"</param>
        public void SetValue(string value, string type)
        {
            _newValue = value;
            _newType = type;
        }

        public void SaveChanges()
        {
            if (_newType == null)
            {
                return;
            }

            if (_element == null)
            {
                _element = _properties.AddElement(Name);
            }

            _element.ReplaceNodes(new XElement(OfficeCustomProperties.VariantTypesNamespace + _newType, _newValue ?? ""));
            _newValue = null;
            _newType = null;
        }
    }
}
