/*
 * Writes an object graph to XML elements and fills objects back from such XML through reflection.
 * Serialize names the root element after the type and records its full type name and module file
 * name. Nested objects become child elements named after CBPropertyDescriptor properties, and
 * values that have no properties become element text. DeSerialize either creates the root object
 * from those attributes or fills one it is given. It then matches child element names to public
 * properties, converts text with GetValueFromString, and descends into existing nested instances.
 */
using System;
using System.Xml;
using System.IO;
using System.ComponentModel;
using System.Reflection;
using System.Drawing;
using System.Windows.Forms;

using Mesa;
using GotDotNet.XPath;

namespace MesaUtilities
{
  public class XmlSerializerCB
  {
    /// <summary>
    /// Every element is created by this one static document, so a caller placing the results in
    /// another document must import them first.
    /// </summary>
    private static XmlDocument xmlDoc = new XmlDocument();
    private static FontConverter fontConverter = new FontConverter();

    //===========================================================
    // Serialize, very crude never seen this doen in dotnet
    //===========================================================
    public static XmlElement Serialize(object objectToSerialize)
    {
      return Serialize(objectToSerialize, null);
    }

    private static XmlElement Serialize(object objectToSerialize, CBPropertyDescriptor property)
    {
      PropertyDescriptorCollection properties = GetProperties(objectToSerialize, property);
      return Serialize(objectToSerialize, properties, property);
    }

    private static XmlElement Serialize(object objectToSerialize, PropertyDescriptorCollection properties, CBPropertyDescriptor property)
    {
      XmlElement xmlElement = null;
      if (objectToSerialize != null)
      {
        Type type = objectToSerialize.GetType();
        string elementName = string.Empty;
        // Only the root element gets the type name and the type and assembly attributes. Children
        // are named after their property, and on reading their type comes from the owning property
        // instead.
        if (property == null)
          elementName = type.Name;
        else
          elementName = property.Name;


        xmlElement = xmlDoc.CreateElement(elementName);

        if (property == null)
        {
          xmlElement.SetAttribute("type", type.FullName);
          xmlElement.SetAttribute("assembly", type.Assembly.ManifestModule.Name);
        }

        if (properties != null && properties.Count > 0)
        {
          //serialize properties
          object value = null;
          XmlElement propertyElement = null;
          CBPropertyDescriptor cbPropDescriptor = null;
          String str = String.Empty;

          for (int index = 0; index < properties.Count; index++)
          {
            cbPropDescriptor = properties[index] as CBPropertyDescriptor;

            // Only serializable CBPropertyDescriptor entries are written, and null values produce
            // no element, so on reading those properties keep whatever value the target already
            // has.
            if (cbPropDescriptor != null && cbPropDescriptor.IsSerializable)
            {
              value = cbPropDescriptor.GetValue(objectToSerialize);
              if (value != null)
              {
                propertyElement = Serialize(value, cbPropDescriptor);
                if (propertyElement != null)
                  xmlElement.AppendChild(propertyElement);
              }
            }
          }// end of for per property
        } //end if properties.Count > O
        else
        {
          // A null or empty property collection marks a leaf value, which is written as text.
          xmlElement.InnerText = GetStringFromValue(objectToSerialize);
        }
      }

      return xmlElement;
    }

    //===========================================================
    // Deserialize, very crude never seen this doen in dotnet
    //===========================================================
    public static object DeSerialize(string xml)
    {
      object deSerializedObject = null;

      if (!string.IsNullOrEmpty(xml))
        deSerializedObject = DeSerialize(CreateReader(xml));

      return deSerializedObject;
    }

    public static object DeSerialize(XmlReader reader)
    {
      object deSerializedObject = null;
      if (reader != null && reader.NodeType == XmlNodeType.Element)
        deSerializedObject = CreateInstance(reader);
      DeSerialize(reader, deSerializedObject);

      return deSerializedObject;
    }

    private static object CreateInstance(XmlReader reader)
    {
      // GetAssemblyName takes a file path, so the stored module name is resolved against the
      // current directory. Activator.CreateInstance then needs the type to have a public
      // parameterless constructor.
      AssemblyName assemblyName = AssemblyName.GetAssemblyName(reader.GetAttribute("assembly"));
      Type objectType = Assembly.Load(assemblyName).GetType(reader.GetAttribute("type"));
      return Activator.CreateInstance(objectType);
    }

    public static void DeSerialize(string xml, string xpath, object deSerializedObject)
    {
      if (!string.IsNullOrEmpty(xml))
      {
        // The reader is advanced to the xpath match before filling, so only that subtree is read
        // into the given object.
        XPathReader reader = new XPathReader(new StringReader(xml), xpath);
        reader.ReadUntilMatch();

        DeSerialize(reader, deSerializedObject);
      }
    }

    public static void DeSerialize(string xml, object deSerializedObject)
    {
      if (!string.IsNullOrEmpty(xml))
        DeSerialize(CreateReader(xml), deSerializedObject);
    }

    private static XmlTextReader CreateReader(string xml)
    {
      XmlTextReader reader = new XmlTextReader(new StringReader(xml));
      // A document containing a DTD makes reading throw an XmlException. MoveToContent then skips
      // the declaration, comments and whitespace, leaving the reader on the root element.
      reader.DtdProcessing = DtdProcessing.Prohibit;
      reader.MoveToContent();
      return reader;
    }

    public static void DeSerialize(XmlReader reader, object deSerializedObject)
    {
      if (reader != null && reader.NodeType == XmlNodeType.Element)
      {
        Type deSerializedObjectType = null;

        if (deSerializedObject == null)
        {
          deSerializedObject = CreateInstance(reader);
          deSerializedObjectType = deSerializedObject.GetType();
        }
        else
        {
          deSerializedObjectType = deSerializedObject.GetType();
        }

        PropertyInfo childProperty = null;

        // The loop stops at the first end tag it meets. Child elements are handled by the property
        // overload, which consumes their content, so that end tag is normally the root's own.
        while (reader.Read())
        {
          if (reader.NodeType == XmlNodeType.EndElement)
          {
            //exit
            break;
          }

          if (reader.NodeType == XmlNodeType.Element)
          {
            // Type.GetProperty matches names case-sensitively and returns null when there is no
            // such public property; that element is then not handed to a handler.
            childProperty = deSerializedObjectType.GetProperty(reader.Name);
            if (childProperty != null)
              DeSerialize(reader, childProperty, deSerializedObject);
          }
        }
      }
    }

    private static void DeSerialize(XmlReader reader, PropertyInfo property, object mainObject)
    {
      if (reader != null && reader.NodeType == XmlNodeType.Element && property != null)
      {
        Type deSerializedType = property.PropertyType;
        object deSerializedObject = null;

        // Leaf types are converted from the element text and assigned only when the property has a
        // public setter, so read-only leaf properties keep their value.
        if (!HasProperties(deSerializedType))
        {
          deSerializedObject = GetValueFromString(reader.ReadString(), deSerializedType);

          MethodInfo setMethod = property.GetSetMethod();
          if (setMethod != null)
            property.SetValue(mainObject, deSerializedObject, null);
        }
        else
        {
          // Composite properties are never replaced. The instance returned by the getter is filled
          // in place, so a class must create its own nested objects for them to be restored.
          deSerializedObject = property.GetValue(mainObject, null);
          if (deSerializedObject != null)
          {
            PropertyInfo childProperty = null;
            while (reader.Read())
            {
              if (reader.NodeType == XmlNodeType.EndElement)
              {
                //exit
                break;
              }

              if (reader.NodeType == XmlNodeType.Element)
              {
                childProperty = deSerializedType.GetProperty(reader.Name);
                if (childProperty != null)
                  DeSerialize(reader, childProperty, deSerializedObject);
              }
            }
          }
          else if (!reader.IsEmptyElement)
          {
            // With no instance to fill, the reader skips forward to the end tag at this element's
            // depth, so its children are not mistaken for siblings.
            int depth = reader.Depth;
            while (reader.Read() && (reader.NodeType != XmlNodeType.EndElement || reader.Depth > depth))
            {
            }
          }
        }
      }
    }

    //===========================================================
    // Helper methods
    //===========================================================
    private static string GetStringFromValue(object objectToSerialize)
    {
      string ret = string.Empty;
      if (objectToSerialize != null)
      {
        Type type = objectToSerialize.GetType();
        // Colors are written in HTML notation and fonts as the invariant converter string, the
        // same forms GetValueFromString parses back. Enums are written as their integer value.
        if (objectToSerialize is Color)
          ret = System.Drawing.ColorTranslator.ToHtml((Color)objectToSerialize);
        else if (type.IsEnum)
          ret = ((int)objectToSerialize).ToString();
        else if (objectToSerialize is Font)
          ret = fontConverter.ConvertToInvariantString((Font)objectToSerialize);
        else
          ret = MesaUtilsBase.ParseString(objectToSerialize);
      }
      return ret;
    }

    private static object GetValueFromString(string value, Type conversionType)
    {
      object ret = null;
      // Null or empty text yields null for every target type.
      if (!string.IsNullOrEmpty(value))
      {
        if (conversionType != null)
        {
          if (conversionType == typeof(Color))
            ret = System.Drawing.ColorTranslator.FromHtml(value);
          else if (conversionType == typeof(Font))
            ret = fontConverter.ConvertFromInvariantString(value);
          else if (conversionType == typeof(Guid))
            ret = MesaUtilsBase.ParseGuid(value);
          else if (conversionType.IsEnum)
            ret = MesaUtilsBase.ParseInteger(value, -1);
          else
            ret = Convert.ChangeType(value, conversionType);
        }
      }

      return ret;
    }

    private static bool HasProperties(Type objectType)
    {
      // Composite types are classes other than string and Font. Structs such as Color and Guid,
      // enums and primitives are handled as text values.
      return objectType != null && objectType.IsClass && objectType != typeof(string) &&
        objectType != typeof(Color) && objectType != typeof(Font);
    }

    private static PropertyDescriptorCollection GetProperties(object objectToSerialize, CBPropertyDescriptor property)
    {
      PropertyDescriptorCollection props = null;

      if (objectToSerialize != null && HasProperties(objectToSerialize.GetType()))
      {
        props = CBTypeConverter.GetProperties(property, objectToSerialize, true);
      }

      return props;
    }

  }
}
