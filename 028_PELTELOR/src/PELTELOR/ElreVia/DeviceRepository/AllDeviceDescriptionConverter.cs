/*
 * Imports a device description file by picking a concrete converter and forwarding to it. Two
 * static tables shared by all instances map file extensions and XML names or text to converter
 * type GUIDs. The first instance to be constructed fills each table with built-in entries plus
 * those listed by the registered converters. Import picks a GUID by extension. When that GUID is
 * this class's own, it scans the start of the XML for a known element name or text. The chosen
 * converter is kept in _converter, and DeviceDescriptionCount, GetDeviceDescription, Messages and
 * CleanUp forward to it, so Import must run before them.
 */
#region Using directives
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;
using System;
using PELTELOR.ElreVia.DeviceObject;
using System.Collections.Generic;
using System.IO;
using System.Xml;
#endregion

namespace PELTELOR.ElreVia.DeviceRepository
{
    /// <summary>
    /// Reads a file with a content type depending on the file extension. Then this class delegates on the implementation of
    /// the right converter
    /// </summary>
    [TypeGuid("{4E7AFD9F-3DE8-4B38-B484-35762D0CCB97}")]
    public class AllDeviceDescriptionConverter : IDeviceDescriptionConverter2, IDeviceDescriptionConverterMessages, IFileDescriptionConverter
    {
        #region Fields
        /// <summary>
        /// Keys are matched with StartsWith against the lower-cased extension of the stream name,
        /// in enumeration order, so the first key that is a prefix wins.
        /// </summary>
        internal static LDictionary<string, Guid> _liFileConverters = new LDictionary<string, Guid>();
        /// <summary>
        /// Keys are XML element names or text values; Import looks them up exactly, with no case
        /// folding.
        /// </summary>
        internal static LDictionary<string, Guid> _liXmlConverters = new LDictionary<string, Guid>();

        /// <summary>
        /// Set by Import to the converter it delegates to; it is null before any Import and after
        /// an Import that found no converter.
        /// </summary>
        IDeviceDescriptionConverter _converter;
        /// <summary>
        /// Holds this class's own messages; Import adds one error for each call that finds no
        /// converter, and entries are never removed.
        /// </summary>
        List<ConverterMessage> _liMessages = new List<ConverterMessage>();
        #endregion

        #region ConstructorsAndDestructor
        public AllDeviceDescriptionConverter()
        {
            // The tables are static and filled only while empty, so later instances reuse the
            // entries and do not re-read the registered converters.
            if (_liXmlConverters.Count == 0)
            {
                _liXmlConverters["DeviceDescription"] = new Guid("{134D9BB0-6272-43d5-B377-D47899D6A0AB}");
                _liXmlConverters["EtherCATInfo"] = new Guid("{C4AFD144-43DA-4046-8C57-EDD48E9BE8ED}");
                // Two root element names lead to the same converter GUID.
                _liXmlConverters["EtherCATModule"] = new Guid("{C4AFD144-43DA-4046-8C57-EDD48E9BE8ED}");
                _liXmlConverters["Device"] = new Guid("{4847EC7B-9354-4187-A77C-C5E839BC8F38}");
                _liXmlConverters["PROFINET Device Profile"] = new Guid("{32AF40AC-EB08-4906-8A88-550476259782}");
                _liXmlConverters["IODevice"] = new Guid("{59A66A7A-BB9D-404A-A587-63B66DBEC605}");

                foreach (IXmlDescriptionConverter fd in APEnvironment.CreateXmlDescriptionConverters())
                {
                    foreach (string extension in fd.XmlRootElements)
                    {
                        // Registered converters are written after the built-in entries, each root
                        // element keyed to the converter's TypeGuid.
                        _liXmlConverters[extension] = TypeGuidAttribute.FromObject(fd).Guid;
                    }
                }
            }
            if (_liFileConverters.Count == 0)
            {
                _liFileConverters[".eds"] = new Guid("{9D85D9DF-EDB2-4e13-A1B2-09E24D558CBB}");
                _liFileConverters[".dcf"] = new Guid("{9D85D9DF-EDB2-4e13-A1B2-09E24D558CBB}");
                _liFileConverters[".gs"] = new Guid("{C250D992-E487-4b8d-9B38-1CC94C504684}");
                _liFileConverters[".xdc"] = new Guid("{95998D83-C375-4995-A1AE-468D71274C6D}");
                // Two extensions again share one converter GUID, as with .eds and .dcf above.
                _liFileConverters[".xdd"] = new Guid("{95998D83-C375-4995-A1AE-468D71274C6D}");

                foreach (IFileDescriptionConverter fd in APEnvironment.CreateFileDescriptionConverters())
                {
                    foreach (string extension in fd.FileExtensions)
                    {
                        // Each extension a registered file converter lists maps to that
                        // converter's TypeGuid; this class lists ".xml" through FileExtensions.
                        _liFileConverters[extension] = TypeGuidAttribute.FromObject(fd).Guid;
                    }
                }
            }
        }
        #endregion

        #region IFileDescriptionConverter Members
        public bool Import(Stream stream, string stStreamName)
        {
            return Import(stream, stStreamName, null);
        }
        public bool Import(Stream stream, string stStreamName, DeviceConverterNotificationHandler handler)
        {
            Guid guidDeviceConverter = Guid.Empty;
            // Path.GetExtension keeps only the last extension, so "Io.devdesc.XML" gives ".xml".
            string ext = Path.GetExtension(LongPath.GetFileName(stStreamName)).ToLowerInvariant();
            // Prefix matching means ".gs" also claims ".gsd" or ".gsdml" names: "a.gsdml" gives
            // ".gsdml", which starts with ".gs".
            foreach (KeyValuePair<string, Guid> item in _liFileConverters)
            {
                if (ext.StartsWith(item.Key))
                {
                    guidDeviceConverter = item.Value;
                    break;
                }
            }

            // Only an extension whose entry carries this class's own TypeGuid leads into the
            // content scan; no match leaves Guid.Empty and skips it.
            if(guidDeviceConverter == TypeGuidAttribute.FromObject(this).Guid)
            {
                // handled by this converter -> determine file content and try to identify format
                guidDeviceConverter = Guid.Empty;
                XmlTextReader reader = new XmlTextReader(stream);
                // With a null XmlResolver, the reader does not load external resources such as
                // DTDs while the format is being sniffed.
                reader.XmlResolver = null;
                reader.Read();
                // The scan stops at the first end element or at end of input (NodeType None), or
                // through the break below once a known name or text is found.
                while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            // On a miss the reader advances one node, which moves into the
                            // element's content, so nested elements are checked in document order.
                            if (!_liXmlConverters.TryGetValue(reader.Name, out guidDeviceConverter))
                            {
                                reader.Read();
                            }
                            break;
                        // Text nodes are looked up too, which lets a key containing spaces, such
                        // as "PROFINET Device Profile", match on content rather than on an element
                        // name.
                        case XmlNodeType.Text:
                            if (!_liXmlConverters.TryGetValue(reader.Value, out guidDeviceConverter))
                            {
                                reader.Read();
                            }
                            break;
                        default:
                            // Declarations, comments, whitespace and other node kinds are skipped
                            // without being looked up.
                            reader.Skip();
                            break;
                    }
                    if (Guid.Empty != guidDeviceConverter)
                    {
                        break;
                    }
                }
            }

            // create matching converter
            if (Guid.Empty != guidDeviceConverter)
            {
                // The sniffing reader has already consumed part of the stream, so it is rewound
                // before the real converter reads it; the stream must therefore be seekable.
                _converter = APEnvironment.CreateDeviceDescriptionConverter(guidDeviceConverter);
                stream.Position = 0;
                // The notification handler is passed on only when the chosen converter supports
                // IDeviceDescriptionConverter2 and a handler was given; otherwise the two-argument
                // Import runs and any handler is dropped.
                if (_converter is IDeviceDescriptionConverter2 && handler != null)
                {
                    return (_converter as IDeviceDescriptionConverter2).Import(stream, stStreamName, handler);
                }
                else
                {
                    return _converter.Import(stream, stStreamName);
                }
            }
            // Clearing _converter makes the forwarding members return 0, an empty string, and this
            // class's own message list.
            _converter = null;
            _liMessages.Add(new ConverterMessage(DeviceDescriptionMessageSeverity.Error, Strings.ErrorUnknownFile, string.Empty));
            return false;
        }

        public void CleanUp()
        {
            // Only converters that implement IDeviceDescriptionConverter2 are cleaned up; nothing
            // happens if Import has not chosen one.
            if (_converter != null && _converter is IDeviceDescriptionConverter2)
            {
                (_converter as IDeviceDescriptionConverter2).CleanUp();
            }
        }
        #endregion

        #region IDeviceDescriptionConverter Members
        public int DeviceDescriptionCount
        {
            get
            {
                if (_converter != null)
                {
                    return _converter.DeviceDescriptionCount;
                }
                return 0;
            }
        }

        public string GetDeviceDescription(int nIndex, Stream stream)
        {
            if (_converter != null)
            {
                return _converter.GetDeviceDescription(nIndex, stream);
            }
            return string.Empty;
        }
        public List<ConverterMessage> Messages
        {
            get
            {
                // A delegated converter's own message list takes precedence; otherwise this
                // class's list is returned, which after a failed Import holds the ErrorUnknownFile
                // entry.
                if (_converter is IDeviceDescriptionConverterMessages)
                {
                    return (_converter as IDeviceDescriptionConverterMessages).Messages;
                }
                else
                {
                    return _liMessages;
                }
            }
        }
        #endregion

        #region IFileDescriptionConverter Members

        public string[] FileExtensions
        {
            // A new one-element array is returned on every read.
            get { return new string[] { ".xml" }; }
        }
        #endregion
    }
}
