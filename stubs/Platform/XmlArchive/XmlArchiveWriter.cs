// Stand-in for the platform's XML archive writer: writes an archivable object, its values and the
// objects and collections they hold as XML.
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.XmlArchive
{
    [TypeGuid("{faf50513-65d5-400a-9c60-0f93d2fe68a2}")]
    public class XmlArchiveWriter : IArchiveWriter
    {
        Stream _stream;
        Encoding _encoding;

        /// <summary>The stream stays open; the archive is written at its position.</summary>
        public void Initialize(Stream stream, Encoding encoding)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");
            _stream = stream;
            _encoding = encoding ?? Encoding.UTF8;
        }

        /// <summary>Writes the archive to a new file of that name (replacing one that exists).</summary>
        public void Initialize(string stFileName, Encoding encoding)
        {
            _stFileName = stFileName;
            Initialize(new MemoryStream(), encoding);
        }

        string _stFileName;

        /// <summary>True where the archive is written into another document (no XML declaration).</summary>
        protected virtual bool OmitXmlDeclaration
        {
            get { return false; }
        }

        public void Save(IArchivable obj)
        {
            if (_stream == null)
                throw new InvalidOperationException("The writer is not initialized.");
            var settings = new XmlWriterSettings { Encoding = _encoding, Indent = true, CloseOutput = false, NewLineHandling = NewLineHandling.Entitize, OmitXmlDeclaration = OmitXmlDeclaration };
            using (XmlWriter writer = XmlWriter.Create(_stream, settings))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement(XmlArchiveFormat.Archive);
                WriteValue(writer, null, obj);
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
            if (_stFileName != null)
                File.WriteAllBytes(_stFileName, ((MemoryStream)_stream).ToArray());
        }

        static void WriteValue(XmlWriter writer, string stName, object value)
        {
            if (value == null)
            {
                writer.WriteStartElement(XmlArchiveFormat.Null);
                WriteName(writer, stName);
                writer.WriteEndElement();
                return;
            }
            Type type = value.GetType();
            if (XmlArchiveFormat.IsSimple(type))
            {
                writer.WriteStartElement(XmlArchiveFormat.Value);
                WriteName(writer, stName);
                writer.WriteAttributeString(XmlArchiveFormat.Type, XmlArchiveFormat.TypeName(type));
                writer.WriteString(XmlArchiveFormat.ToText(value));
                writer.WriteEndElement();
                return;
            }
            IArchivable archivable = value as IArchivable;
            if (archivable != null)
            {
                TypeGuidAttribute typeGuid = TypeGuidAttribute.FromType(type);
                if (typeGuid == null)
                    throw new ArgumentException("The class " + type.FullName + " has no type guid and cannot be archived.");
                GenericObject2 genericObject = value as GenericObject2;
                if (genericObject != null)
                    genericObject.BeforeSerialize();
                writer.WriteStartElement(XmlArchiveFormat.Object);
                WriteName(writer, stName);
                writer.WriteAttributeString(XmlArchiveFormat.TypeGuid, typeGuid.Guid.ToString("B"));
                foreach (string stValueName in archivable.SerializableValueNames)
                    WriteValue(writer, stValueName, archivable.GetSerializableValue(stValueName));
                writer.WriteEndElement();
                return;
            }
            IDictionary dictionary = value as IDictionary;
            if (dictionary != null)
            {
                writer.WriteStartElement(XmlArchiveFormat.Dictionary);
                WriteName(writer, stName);
                writer.WriteAttributeString(XmlArchiveFormat.Type, XmlArchiveFormat.TypeName(type));
                foreach (DictionaryEntry entry in dictionary)
                {
                    writer.WriteStartElement(XmlArchiveFormat.Entry);
                    WriteValue(writer, null, entry.Key);
                    WriteValue(writer, null, entry.Value);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                return;
            }
            IList list = value as IList;
            if (list != null)
            {
                writer.WriteStartElement(XmlArchiveFormat.List);
                WriteName(writer, stName);
                writer.WriteAttributeString(XmlArchiveFormat.Type, XmlArchiveFormat.TypeName(type));
                foreach (object item in list)
                    WriteValue(writer, null, item);
                writer.WriteEndElement();
                return;
            }
            throw new ArgumentException("A value of the type " + type.FullName + " cannot be archived.");
        }

        static void WriteName(XmlWriter writer, string stName)
        {
            if (stName != null)
                writer.WriteAttributeString(XmlArchiveFormat.Name, stName);
        }
    }
}
