// Stand-in for Syncfusion DocIO, written from the callers (005 FileSystemUtilities): a Word document's custom
// properties, read, added, removed and saved. The body of the document is kept as it is. The work is handed on to
// DocumentFormat.OpenXml for .docx (docProps/custom.xml) and to NPOI's POIFS/HPSF for binary .doc
// (the custom section of the DocumentSummaryInformation property set).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.CustomProperties;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.VariantTypes;
using NPOI.HPSF;
using NPOI.POIFS.FileSystem;
using Syncfusion.DocIO.DLS;

namespace Syncfusion.DocIO
{
	/// <summary>
	/// Only the binary and Open XML Word formats exist here. The DocIO enum also names Rtf, Txt,
	/// Html, Automatic and others.
	/// </summary>
	public enum FormatType { Doc, Docx }
}

namespace Syncfusion.DocIO.DLS
{
	/// <summary>
	/// Only Name and Value are kept. The DocIO class also offers typed accessors such as Text,
	/// Boolean, Int32 and DateTime, and a PropertyType.
	/// </summary>
	public class DocumentProperty
	{
		public DocumentProperty(string name, object value) { Name = name; Value = value; }

		public string Name { get; }
		public object Value { get; set; }
	}

	public class CustomDocumentProperties
	{
		internal readonly List<DocumentProperty> Items = new List<DocumentProperty>();

		/// <summary>The property of that name, or null when the document has none.</summary>
		public DocumentProperty this[string name] => Items.FirstOrDefault(p => p.Name == name);

		public DocumentProperty Add(string name, object value)
		{
			if (this[name] != null)
				throw new ArgumentException("The document already has a custom property named " + name, nameof(name));
			var property = new DocumentProperty(name, value);
			Items.Add(property);
			return property;
		}

		public void Remove(string name) => Items.RemoveAll(p => p.Name == name);
	}

	public class WordDocument
	{
		private const string CustomFormatId = "{D5CDD505-2E9C-101B-9397-08002B2CF9AE}";
		private byte[] _content;
		private readonly FormatType _format;

		public WordDocument(string path)
		{
			_content = File.ReadAllBytes(path);
			using (var stream = new MemoryStream(_content))
				_format = POIFSFileSystem.HasPOIFSHeader(stream) ? FormatType.Doc : FormatType.Docx;
			if (_format == FormatType.Doc)
				ReadDoc();
			else
				ReadDocx();
		}

		public CustomDocumentProperties CustomDocumentProperties { get; } = new CustomDocumentProperties();

		/// <summary>Writes the document with its current custom properties; the stand-in keeps the format it was opened in.</summary>
		public void Save(string path, FormatType formatType)
		{
			if (_content == null)
				throw new ObjectDisposedException(nameof(WordDocument));
			if (formatType != _format)
				throw new NotSupportedException("The stand-in does not convert between .doc and .docx.");
			File.WriteAllBytes(path, _format == FormatType.Doc ? WriteDoc() : WriteDocx());
		}

		public void Close() => _content = null;

		private void ReadDocx()
		{
			using (var stream = new MemoryStream(_content, false))
			using (var document = WordprocessingDocument.Open(stream, false))
			{
				var properties = document.CustomFilePropertiesPart?.Properties;
				if (properties == null)
					return;
				foreach (var property in properties.Elements<CustomDocumentProperty>())
					CustomDocumentProperties.Items.Add(new DocumentProperty(property.Name?.Value, FromVariant(property.FirstChild)));
			}
		}

		private byte[] WriteDocx()
		{
			using (var stream = new MemoryStream())
			{
				stream.Write(_content, 0, _content.Length);
				using (var document = WordprocessingDocument.Open(stream, true))
				{
					var part = document.CustomFilePropertiesPart ?? document.AddCustomFilePropertiesPart();
					var properties = new Properties();
					int id = 2;
					foreach (var item in CustomDocumentProperties.Items)
					{
						var property = new CustomDocumentProperty { FormatId = CustomFormatId, PropertyId = id++, Name = item.Name };
						property.AppendChild(ToVariant(item.Value));
						properties.AppendChild(property);
					}
					part.Properties = properties;
					properties.Save();
				}
				return stream.ToArray();
			}
		}

		private static object FromVariant(DocumentFormat.OpenXml.OpenXmlElement value)
		{
			switch (value)
			{
				case VTInt32 i: return int.Parse(i.Text, CultureInfo.InvariantCulture);
				case VTBool b: return b.Text == "true" || b.Text == "1";
				case VTDouble d: return double.Parse(d.Text, CultureInfo.InvariantCulture);
				case VTFileTime t: return DateTime.Parse(t.Text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
				default: return value?.InnerText;
			}
		}

		private static DocumentFormat.OpenXml.OpenXmlElement ToVariant(object value)
		{
			switch (value)
			{
				case int i: return new VTInt32(i.ToString(CultureInfo.InvariantCulture));
				case bool b: return new VTBool(b ? "true" : "false");
				case double d: return new VTDouble(d.ToString("R", CultureInfo.InvariantCulture));
				case DateTime t: return new VTFileTime(t.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture));
				default: return new VTLPWSTR(Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty);
			}
		}

		private void ReadDoc()
		{
			var summary = ReadSummary(new POIFSFileSystem(new MemoryStream(_content, false)));
			if (summary?.CustomProperties == null)
				return;
			foreach (CustomProperty property in summary.CustomProperties.Values)
				CustomDocumentProperties.Items.Add(new DocumentProperty(property.Name, property.Value));
		}

		private byte[] WriteDoc()
		{
			var fileSystem = new POIFSFileSystem(new MemoryStream(_content, false));
			var summary = ReadSummary(fileSystem) ?? PropertySetFactory.CreateDocumentSummaryInformation();
			var custom = new CustomProperties();
			foreach (var item in CustomDocumentProperties.Items)
			{
				switch (item.Value)
				{
					case int i: custom.Put(item.Name, i); break;
					case bool b: custom.Put(item.Name, b); break;
					case double d: custom.Put(item.Name, d); break;
					case DateTime t: custom.Put(item.Name, t); break;
					default: custom.Put(item.Name, Convert.ToString(item.Value, CultureInfo.InvariantCulture) ?? string.Empty); break;
				}
			}
			summary.CustomProperties = custom;
			if (fileSystem.Root.HasEntry(DocumentSummaryInformation.DEFAULT_STREAM_NAME))
				fileSystem.Root.GetEntry(DocumentSummaryInformation.DEFAULT_STREAM_NAME).Delete();
			summary.Write(fileSystem.Root, DocumentSummaryInformation.DEFAULT_STREAM_NAME);
			using (var output = new MemoryStream())
			{
				fileSystem.WriteFileSystem(output);
				return output.ToArray();
			}
		}

		private static DocumentSummaryInformation ReadSummary(POIFSFileSystem fileSystem)
		{
			if (!fileSystem.Root.HasEntry(DocumentSummaryInformation.DEFAULT_STREAM_NAME))
				return null;
			return (DocumentSummaryInformation)PropertySetFactory.Create(fileSystem.Root, DocumentSummaryInformation.DEFAULT_STREAM_NAME);
		}
	}
}
