// Stand-in for the platform's XML archive reader: reads back what the XML archive writer wrote,
// creating each archived object by its type guid through the component manager.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.XmlArchive
{
    [TypeGuid("{0062bbb3-1cc2-4e64-b515-cab76c9f7ebb}")]
    public class XmlArchiveReader : IArchiveReader
    {
        Stream _stream;

        public XmlArchiveReader()
        {
            ThrowIfTypeIsMissing = true;
        }

        /// <summary>When false, an object whose type guid no loaded class has is read as null.</summary>
        public bool ThrowIfTypeIsMissing { get; set; }

        public void Initialize(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");
            _stream = stream;
        }

        /// <summary>Reads the archive from the file of that name.</summary>
        public void Initialize(string stFileName)
        {
            Initialize(new MemoryStream(File.ReadAllBytes(stFileName)));
        }

        public IArchivable Load()
        {
            return ReadValue(ReadRoot()) as IArchivable;
        }

        /// <summary>Sets the archived values of the root object on the given object.</summary>
        public void Fill(IArchivable obj)
        {
            XElement root = ReadRoot();
            if (root.Name != XmlArchiveFormat.Object)
                throw new FormatException("The archive holds no object.");
            FillObject(obj, root);
        }

        XElement ReadRoot()
        {
            if (_stream == null)
                throw new InvalidOperationException("The reader is not initialized.");
            XDocument document;
            using (XmlReader reader = XmlReader.Create(_stream, new XmlReaderSettings { CloseInput = false }))
                document = XDocument.Load(reader, LoadOptions.PreserveWhitespace);
            XElement archive = document.Root;
            if (archive == null || archive.Name != XmlArchiveFormat.Archive || !archive.Elements().Any())
                throw new FormatException("The stream holds no archive.");
            return archive.Elements().First();
        }

        object ReadValue(XElement element)
        {
            string stKind = element.Name.LocalName;
            if (stKind == XmlArchiveFormat.Null)
                return null;
            if (stKind == XmlArchiveFormat.Value)
                return XmlArchiveFormat.FromText(element.Value, XmlArchiveFormat.ResolveType((string)element.Attribute(XmlArchiveFormat.Type)));
            if (stKind == XmlArchiveFormat.Object)
            {
                Guid typeGuid = new Guid((string)element.Attribute(XmlArchiveFormat.TypeGuid));
                if (ComponentManager.Singleton.GetPlugInType(typeGuid, ThrowIfTypeIsMissing) == null)
                    return null;
                IArchivable obj = (IArchivable)ComponentManager.Singleton.CreateInstance(typeGuid);
                FillObject(obj, element);
                return obj;
            }
            Type type = XmlArchiveFormat.ResolveType((string)element.Attribute(XmlArchiveFormat.Type));
            if (stKind == XmlArchiveFormat.Dictionary)
            {
                IDictionary dictionary = (IDictionary)Activator.CreateInstance(type, true);
                foreach (XElement entry in element.Elements(XmlArchiveFormat.Entry))
                {
                    XElement[] pair = entry.Elements().ToArray();
                    object key = ReadValue(pair[0]);
                    if (key != null)
                        dictionary[key] = ReadValue(pair[1]);
                }
                return dictionary;
            }
            if (stKind == XmlArchiveFormat.List)
            {
                object[] items = element.Elements().Select(ReadValue).ToArray();
                if (type.IsArray)
                {
                    Array array = Array.CreateInstance(type.GetElementType(), items.Length);
                    Array.Copy(items, array, items.Length);
                    return array;
                }
                IList list = (IList)Activator.CreateInstance(type, true);
                foreach (object item in items)
                    list.Add(item);
                return list;
            }
            throw new FormatException("Unknown archive element " + stKind + ".");
        }

        void FillObject(IArchivable obj, XElement element)
        {
            foreach (XElement value in element.Elements())
                obj.SetSerializableValue((string)value.Attribute(XmlArchiveFormat.Name), ReadValue(value));
            GenericObject2 genericObject = obj as GenericObject2;
            if (genericObject != null)
                genericObject.AfterDeserialize();
        }
    }
}
