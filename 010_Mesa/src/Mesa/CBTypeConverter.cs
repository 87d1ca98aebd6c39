/*
 * Filters and adjusts a component's property descriptors according to rules read from an XML file
 * named by a PropertyXmlFileAttribute on the component. The rules live in one static dictionary
 * keyed by type name or "type_property", each entry mapping property names to raw browsable,
 * condition, read-only and serializable settings. A call without a context descriptor reloads the
 * dictionary from the component's file. Nested calls from CBObjectConverter reuse whatever was
 * loaded last. Each descriptor is wrapped in a CBPropertyDescriptor and adjusted by the most
 * specific matching rule. With no dictionary loaded, an empty collection is returned.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Drawing.Design;
using System.Windows.Forms;
using MesaUtilities;

namespace Mesa
{
    public class CBTypeConverter
    {
        /// <summary>
        /// Shared by all calls and replaced whenever a top-level call finds a file attribute, so
        /// nested lookups depend on the preceding top-level load.
        /// </summary>
        static Dictionary<string, Dictionary<string, CBProperty>> propertyDictionary = null;

        public CBTypeConverter()
		{}

        internal static PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            PropertyDescriptor propDesc = null;
            // The context descriptor's name becomes the parent property name for "type_property"
            // keys.
            if (context != null) propDesc = context.PropertyDescriptor;

            return GetProperties(propDesc, value, attributes, false);
        }

        /// <summary>
        /// Initializes a new instance using the current global propertyDictionary
        /// </summary>
        /// <param name="value">control</param>
        /// <returns></returns>
        public static PropertyDescriptorCollection GetProperties(object value, bool allProperties)
        {
            // With no context descriptor this counts as a top-level call and reloads the
            // dictionary.
            return GetProperties(null, value, null, allProperties);
        }

        /// <summary>
        /// Initializes a new instance using the current global propertyDictionary
        /// </summary>
        /// <param name="value">control</param>
        /// <returns></returns>
        public static PropertyDescriptorCollection GetProperties(PropertyDescriptor contextPropertyDesc, object value, bool allProperties)
        {
            return GetProperties(contextPropertyDesc, value, null, allProperties);
        }


        private static PropertyDescriptorCollection GetProperties(PropertyDescriptor contextPropertyDesc, object value, Attribute[] attributes, bool allProperties)
        {
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(value, attributes);
            PropertyDescriptorCollection newProperties = new PropertyDescriptorCollection(null);
            string contextPropertyName = string.Empty;
            // Keys use the runtime type's short name, without namespace.
            string controlTypeName = value.GetType().Name;
            if (contextPropertyDesc != null)
                contextPropertyName = contextPropertyDesc.DisplayName;

            CBPropertyDescriptor pd = null;

            // Only top-level calls reload. A type without the attribute keeps the previous rules
            // in force.
            if (contextPropertyDesc == null)
            {
                AttributeCollection attrs = TypeDescriptor.GetAttributes(value);
                PropertyXmlFileAttribute propXMLFileAttr = attrs[typeof(PropertyXmlFileAttribute)] as PropertyXmlFileAttribute;

                // use the type's property file, if one is specified
                if (propXMLFileAttr != null) InitializeDictionary(propXMLFileAttr.FileName);
            }

            // these assume the previous initialization was performed
            if (propertyDictionary != null)
            {
                foreach (PropertyDescriptor pDesc in properties)
                {
                    // A property is wrapped only if it is already browsable or allProperties is
                    // set. The rule may then hide it again.
                    if (pDesc.IsBrowsable || allProperties)
                    {							
                        pd = CBTypeConverter.GetProperties(contextPropertyName, controlTypeName, pDesc, properties, value);

                        if (pd.IsBrowsable || allProperties)
                            newProperties.Add(pd);
                    }
                }
            }


            return newProperties;
        }

        /// <summary>
        /// Chosen from where '*' wildcards appear in a rule's conValue.
        /// </summary>
        private enum CompareType
        {
            Equals,
            StartsWith,
            EndsWith,
            Contains,
            NotEmpty
        }

        private static void InitializeDictionary(string xmlFilePath)
        {
            // Cleared first, so a missing file leaves no rules and GetProperties returns an empty
            // collection.
            propertyDictionary = null;
			
            if (File.Exists(xmlFilePath))
            {
                // create a new instance
                propertyDictionary = new Dictionary<string, Dictionary<string, CBProperty>>();

                XmlTextReader xmlReader = new XmlTextReader(xmlFilePath);
                // With no resolver, external DTDs or entities referenced by the file are not
                // fetched.
                xmlReader.XmlResolver = null;

                InitializeDictionary(xmlReader, null);
            }
        }

        /// <summary>
        /// Reads until the first end element at this level. Each Object element opens a new inner
        /// dictionary and recurses, returning at its closing tag. Property elements must be
        /// self-closing, since an end tag would end the level early.
        /// </summary>
        private static void InitializeDictionary(XmlTextReader xmlReader, Dictionary<string, CBProperty> curDictionary)
        {
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.EndElement)
                {
                    return;
                }
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    if (xmlReader.Name == "Object")
                    {
                        string typeName = xmlReader.GetAttribute("type");
                        string propertyName = xmlReader.GetAttribute("name");						
                        // For example, type "TextBox" with name "Font" gives the key
                        // "TextBox_Font", and with no name just "TextBox".
                        string dictionaryKey = string.Empty;

                        //  create a new dictionary
                        if (!string.IsNullOrEmpty(propertyName)) dictionaryKey = string.Format("{0}_{1}", typeName, propertyName);
                        else dictionaryKey = typeName;

                        curDictionary = new Dictionary<string, CBProperty>();
                        // Dictionary.Add throws if two Object elements produce the same key.
                        propertyDictionary.Add(dictionaryKey, curDictionary);

                        //  recurse on dictionary
                        InitializeDictionary(xmlReader, curDictionary);
                    }
                    else if (xmlReader.Name == "Property")
                    {
                        CBProperty curProperty = GetProperty(xmlReader);
                        // A Property is added to whichever Object dictionary is currently open.
                        // Duplicate names throw.
                        curDictionary.Add(curProperty.Name, curProperty);
                    }
                }
            }
        }

        private static CBProperty GetProperty(XmlTextReader xmlReader)
        {
            // Attributes are copied as raw strings. GetAttribute yields null for an absent
            // attribute.
            CBProperty temp = new CBProperty()
                              {
                                  Name = xmlReader.GetAttribute("name"),
                                  Browsable = xmlReader.GetAttribute("browsable"),
                                  ConProperty = xmlReader.GetAttribute("conProperty"),
                                  ConValue = xmlReader.GetAttribute("conValue"),
                                  ReadOnly = xmlReader.GetAttribute("readonly"),
                                  Serializable = xmlReader.GetAttribute("serializable")
                              };

            return temp;
        }

        /// <summary>
        /// Key lookup falls back step by step. For type "TextBox", parent "Font" and property
        /// "Size", it tries "TextBox_Font", then "TextBox", then "All". If none holds "Size", the
        /// default CBProperty with a null Name is kept and the descriptor is returned unadjusted.
        /// </summary>
        private static CBPropertyDescriptor GetProperties(string basePropertyName, string typeName, PropertyDescriptor property, PropertyDescriptorCollection properties, object control)
        {
            CBPropertyDescriptor pd = new CBPropertyDescriptor(property);

            if (propertyDictionary != null)
            {

                // locate the correct property here
                CBProperty tempProp = new CBProperty();
                string dictionaryKey = string.Empty;
				
				// generate starter
                if (string.IsNullOrEmpty(basePropertyName)) dictionaryKey = typeName;
                else dictionaryKey = string.Format("{0}_{1}", typeName, basePropertyName);

                // try to find the type matches the most restrictive key
                if (!propertyDictionary.ContainsKey(dictionaryKey) || !propertyDictionary[dictionaryKey].ContainsKey(property.Name))
                {
                    // then try to match if the type matches but doesn't have a base name
                    if (!string.IsNullOrEmpty(basePropertyName)) dictionaryKey = typeName;

                    // if not found, try one more level deep
                    if (!propertyDictionary.ContainsKey(dictionaryKey) || !propertyDictionary[dictionaryKey].ContainsKey(property.Name))
                    {
                        // default to all
                        dictionaryKey = "All";
                    }
                }

                if (propertyDictionary.ContainsKey(dictionaryKey) && propertyDictionary[dictionaryKey].ContainsKey(property.Name))
                {
                    tempProp = propertyDictionary[dictionaryKey][property.Name];
                }

                if (!string.IsNullOrEmpty(tempProp.Name))
                {
                    if (tempProp.Browsable == "No")
                    {
                        pd.SetBrowsable(false);
                    }
                    else if (tempProp.Browsable == "Conditional")
                    {
                        // A conditional property starts hidden and stays hidden unless the named
                        // sibling property's value matches.
                        pd.SetBrowsable(false);
                        string conProperty = tempProp.ConProperty;
                        string conValue = tempProp.ConValue;
                        CompareType cType = CompareType.Equals;

                        // An empty conValue defaults to this property's own name.
                        if (string.IsNullOrEmpty(conValue)) conValue = property.Name;

                        // For example, "*" means any non-empty value, "*Edit*" contains "Edit",
                        // "*Edit" ends with it and "Edit*" starts with it. Without a '*' an exact
                        // match is needed.
                        if (conValue == "*")
                            cType = CompareType.NotEmpty;
                        else if (conValue.StartsWith("*") && conValue.EndsWith("*"))
                            cType = CompareType.Contains;
                        else if (conValue.StartsWith("*"))
                            cType = CompareType.EndsWith;
                        else if (conValue.EndsWith("*"))
                            cType = CompareType.StartsWith;

                        conValue = conValue.Replace("*", string.Empty);
						
                        // Looks up the sibling by name among the same component's descriptors. If
                        // it is not found, the property remains hidden.
                        PropertyDescriptor controlPD = properties[conProperty];
                        if (controlPD != null)
                        {
                            string controlValue = MesaUtilsBase.ParseString(controlPD.GetValue(control));
                            switch (cType)
                            {
                                case CompareType.Equals:
                                    // Comparisons ignore case by lowercasing both sides.
                                    pd.SetBrowsable(controlValue.ToLower() == conValue.ToLower());
                                    break;
                                case CompareType.StartsWith:
                                    pd.SetBrowsable(controlValue.ToLower().StartsWith(conValue.ToLower()));
                                    break;
                                case CompareType.EndsWith:
                                    pd.SetBrowsable(controlValue.ToLower().EndsWith(conValue.ToLower()));
                                    break;
                                case CompareType.Contains:
                                    pd.SetBrowsable(controlValue.ToLower().Contains(conValue.ToLower()));
                                    break;
                                case CompareType.NotEmpty:
                                    pd.SetBrowsable(!string.IsNullOrEmpty(controlValue));
                                    break;
                            }
                        }
                    }

                    // The read-only rule applies only to visible properties, with the current flag
                    // passed as ParseBoolean's fallback.
                    if (pd.IsBrowsable) pd.SetReadOnly(MesaUtilsBase.ParseBoolean(tempProp.ReadOnly, pd.IsReadOnly));
                    // SetBrowsable has already tied serializable to visibility. An explicit
                    // serializable attribute overrides that. Without one, any rule other than "No"
                    // forces serialization on, so a hidden conditional property is still
                    // serialized.
                    if (!string.IsNullOrEmpty(tempProp.Serializable)) pd.IsSerializable = MesaUtilsBase.ParseBoolean(tempProp.Serializable, pd.IsBrowsable);
                    else if (tempProp.Browsable != "No") pd.IsSerializable = true;
                }
            }

            return pd;
        }

        /// <summary>
        /// Raw attribute strings of one Property element. They stay unparsed until applied, and
        /// absent attributes are null.
        /// </summary>
        private struct CBProperty
        {
            public string Name;
            public string Browsable;
            public string ConProperty;
            public string ConValue;
            public string ReadOnly;
            public string Serializable;

            /// <summary>
            /// Sets every field other than Name to an empty string rather than null.
            /// </summary>
            public CBProperty(string name)
            {
                Name = name; Browsable = string.Empty; ConProperty = string.Empty; ConValue = string.Empty; ReadOnly = string.Empty; Serializable = string.Empty;
            }


        }
    }
}
