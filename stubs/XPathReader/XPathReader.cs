// Stand-in for the vendor library GotDotNet XPathReader: a forward-only XmlReader that stops on
// elements matching a simple location path ("A/B/C", "/A/B", "//B"), built over XmlReader.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace GotDotNet.XPath
{
	public class XPathReader : XmlReader
	{
		private readonly XmlReader reader;
		private readonly string[] steps;
		private readonly bool anyDepth;
		private readonly List<string> open = new List<string>();

		public XPathReader(TextReader textReader, string xpath) : this(XmlReader.Create(textReader, ReaderSettings()), xpath)
		{
		}

		/// <summary>
		/// Reads the XML file at the path.
		/// </summary>
		public XPathReader(string path, string xpath) : this(XmlReader.Create(path, ReaderSettings()), xpath)
		{
		}

		private XPathReader(XmlReader xmlReader, string xpath)
		{
			reader = xmlReader;
			anyDepth = xpath.StartsWith("//");
			steps = xpath.Trim('/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
		}

		private static XmlReaderSettings ReaderSettings()
		{
			XmlReaderSettings settings = new XmlReaderSettings();
			settings.DtdProcessing = DtdProcessing.Prohibit;
			return settings;
		}

		/// <summary>
		/// Reads on until the reader stands on an element that the path matches; false at the end.
		/// </summary>
		public bool ReadUntilMatch()
		{
			while (Read())
			{
				if (reader.NodeType == XmlNodeType.Element && IsMatch())
					return true;
			}
			return false;
		}

		private bool IsMatch()
		{
			if (anyDepth ? open.Count < steps.Length : open.Count != steps.Length)
				return false;
			int offset = open.Count - steps.Length;
			for (int i = 0; i < steps.Length; i++)
			{
				if (steps[i] != "*" && steps[i] != open[offset + i])
					return false;
			}
			return true;
		}

		public override bool Read()
		{
			// The element stack follows the reader: an end tag (or an empty element) closes its level.
			reader.MoveToElement();
			if (reader.NodeType == XmlNodeType.EndElement || (reader.NodeType == XmlNodeType.Element && reader.IsEmptyElement))
				open.RemoveAt(open.Count - 1);
			bool read = reader.Read();
			if (read && reader.NodeType == XmlNodeType.Element)
				open.Add(reader.LocalName);
			return read;
		}

		public override XmlNodeType NodeType { get { return reader.NodeType; } }
		public override string LocalName { get { return reader.LocalName; } }
		public override string NamespaceURI { get { return reader.NamespaceURI; } }
		public override string Prefix { get { return reader.Prefix; } }
		public override string Value { get { return reader.Value; } }
		public override int Depth { get { return reader.Depth; } }
		public override string BaseURI { get { return reader.BaseURI; } }
		public override bool IsEmptyElement { get { return reader.IsEmptyElement; } }
		public override int AttributeCount { get { return reader.AttributeCount; } }
		public override bool EOF { get { return reader.EOF; } }
		public override ReadState ReadState { get { return reader.ReadState; } }
		public override XmlNameTable NameTable { get { return reader.NameTable; } }
		public override string GetAttribute(string name) { return reader.GetAttribute(name); }
		public override string GetAttribute(string name, string namespaceURI) { return reader.GetAttribute(name, namespaceURI); }
		public override string GetAttribute(int i) { return reader.GetAttribute(i); }
		public override bool MoveToAttribute(string name) { return reader.MoveToAttribute(name); }
		public override bool MoveToAttribute(string name, string ns) { return reader.MoveToAttribute(name, ns); }
		public override bool MoveToFirstAttribute() { return reader.MoveToFirstAttribute(); }
		public override bool MoveToNextAttribute() { return reader.MoveToNextAttribute(); }
		public override bool MoveToElement() { return reader.MoveToElement(); }
		public override bool ReadAttributeValue() { return reader.ReadAttributeValue(); }
		public override string LookupNamespace(string prefix) { return reader.LookupNamespace(prefix); }
		public override void ResolveEntity() { reader.ResolveEntity(); }
		public override void Close() { reader.Close(); }
	}
}
