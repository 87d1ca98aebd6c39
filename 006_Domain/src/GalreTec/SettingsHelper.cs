/*
 * Loads a CBInfo settings object from an XML file and offers XML helpers that rename an element,
 * append a serialized object under a node and render a node as indented text. loadCbSettings never
 * returns null: a missing or unreadable file yields a new CBInfo, and missing defaults are filled
 * in either way.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using MesaUtilities;
using Models;


namespace Domain.GalreTec
{
    public class SettingsHelper
    {
        /// <summary>
        /// Built once and shared by every loadCbSettings call, since creating an XmlSerializer for
        /// a type is costly.
        /// </summary>
        private static XmlSerializer _cbSettingsSerializer = new XmlSerializer(typeof(Models.CBInfo));

        #region settings file definitions
        public static CBInfo loadCbSettings(string configFile, ICBRequestManager _requestManager)
        {
            CBInfo serializeCBInfo = null;
            if (File.Exists(configFile))
            {
                using (Stream fileStream = new FileStream(configFile, FileMode.Open, FileAccess.Read))
                {
                    try
                    {
                        // Any deserialization exception is swallowed, so a malformed file falls
                        // through to the new default object below instead of failing the caller.
                        serializeCBInfo = _cbSettingsSerializer.Deserialize(fileStream) as CBInfo;
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            if (serializeCBInfo == null)
            {
                serializeCBInfo = new CBInfo();
            }

            // Runs on both loaded and newly created objects, so settings absent from the file
            // still get default values.
            serializeCBInfo.SetMissingDefaultSettings();

            return serializeCBInfo;
        }

        public static void renameXMLNode(XmlDocument doc, XmlNode oldRoot, string newname)
        {
            var newRoot = doc.CreateElement(newname);
            foreach (XmlNode child in oldRoot.ChildNodes)
            {
                // Only child nodes are deep-cloned into the new element; attributes on the old
                // element are not carried over.
                newRoot.AppendChild(child.CloneNode(true));
            }

            XmlNode parent = oldRoot.ParentNode;
            // The renamed element is added as the parent's last child, so it does not keep the old
            // element's position among its siblings.
            parent.AppendChild(newRoot);
            parent.RemoveChild(oldRoot);

        }
        public static void serializeAppendObjToXmlNode(XmlNode parentNode, Object obj)
        {
            using (var writer = parentNode.CreateNavigator().AppendChild())
            {
                XmlSerializer xser = new XmlSerializer(obj.GetType());
                writer.WriteWhitespace("");
                xser.Serialize(writer, obj);
                writer.Close();
            }
        }

        public static string getFormattedXmlNodeString(XmlNode node)
        {
            var stream = new MemoryStream();
            var xmlTextWriter = new XmlTextWriter(stream, Encoding.Unicode);

            //Format the XML text so it is human readable     
            xmlTextWriter.Formatting = Formatting.Indented;
            // WriteTo writes the node itself together with all of its children.
            node.WriteTo(xmlTextWriter);

            //Empty buffer of the XmlTextWriter and flush to the Memory Stream
            xmlTextWriter.Flush();
            stream.Flush();

            //Reset the Memory Steam Positon
            stream.Position = 0;

            //Read the Memory Stream to the end
            return new StreamReader(stream).ReadToEnd();
        }
        #endregion
    }
}
