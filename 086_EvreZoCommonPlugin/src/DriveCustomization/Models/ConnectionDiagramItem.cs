/*
 * Holds the stored state of a connection line on a diagram: the GUIDs of the two items it joins,
 * their connector names, arrow symbols, anchor angles, anchor coordinates and the line's shape.
 * Each property stores its value and then raises a change notification under its own name. The
 * shape exists twice: as a PathGeometry object, which carries XmlIgnore, and as XAML text in
 * PathGeometryString, which is serialized. The deserializing flag decides which of the two drives
 * the other. Anchor points also exist twice, as Point properties and as separate stored X and Y
 * doubles.
 */
using EvreZo.Common.SoftParameters;
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Windows;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Storage;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Windows.Media;
using System.Xml;

namespace EvreZo.Common.Plugin.DriveCustomization.Models
{
    [TypeGuid("{60BEE866-4FB9-43A4-93DD-F7C484339DB3}")]
    [StorageVersion("3.5.1.0")]
    public class ConnectionDiagramItem : DiagramItem, IConnectionDiagramItem
    {
        /// <summary>
        /// Backing stores for SourceGuid and SinkGuid, the identities of the two joined items.
        /// </summary>
        private Guid sourceID;
        private Guid sinkID;
        private PathGeometry pathGeometry;

        private string pathGeometryString;

        /// <summary>
        /// Connector names and arrow symbols are plain strings, stored as given with no check
        /// against the joined items.
        /// </summary>
        private string sourceConnectorName;
        private string sinkConnectorName;
        private string sourceArrowSymbol;
        private string sinkArrowSymbol;

        /// <summary>
        /// The Point anchor properties carry no serialization attribute; only the X and Y doubles
        /// are stored. No code in this class copies values between a Point and its X and Y fields.
        /// </summary>
        private Point anchorPositionSource;
       
        private double anchorPositionSourceX;
        private double anchorPositionSourceY;
        private Point anchorPositionSink;
        private double anchorPositionSinkX;
        private double anchorPositionSinkY;

        private double anchorAngleSink;

        private double anchorAngleSource;

        private void source_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        private void sink_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
        /// <summary>
        /// Outside loading, every assignment re-serializes the geometry into PathGeometryString;
        /// during loading this happens only when no string is held yet. On a new item, where
        /// deserializing starts true, the first assignment therefore serializes the geometry, and
        /// the string setter then parses that text back and assigns it here. The field ends up
        /// holding the parsed copy rather than the object passed in, and the flag is cleared.
        /// </summary>
        [XmlIgnore]
        public PathGeometry PathGeometry
        {
            get
            {
                return this.pathGeometry;
            }
            set
            {
                this.pathGeometry = value;
                if (deserializing == false || string.IsNullOrEmpty(this.PathGeometryString))
                {
                    // No need to serialize info already serialized
                    PathGeometryString = System.Windows.Markup.XamlWriter.Save(pathGeometry);
                }
                OnPropertyChanged("PathGeometry");
            }
        }
        [DefaultSerialization("PathGeometryString")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("3.5.1.0")]
        public string PathGeometryString
        {
            get
            {
                return this.pathGeometryString;
            }
            set
            {
                this.pathGeometryString = value;
                // While deserializing, the first assignment rebuilds PathGeometry from the text
                // and then clears the flag, so later assignments only store the string. A null
                // string skips parsing but still clears the flag. An exception from parsing is
                // swallowed before the flag is cleared, which leaves the flag set so the next
                // assignment parses again. The change notification is raised in every case.
                try
                {
                    if (this.deserializing)
                    {
                        if (this.pathGeometryString != null)
                            this.PathGeometry = LoadPathGeometry(this.pathGeometryString);

                        this.deserializing = false;
                    }
                }
                catch
                {
                }
                OnPropertyChanged("PathGeometryString");
            }
        }

        /// <summary>
        /// Returns null without a full load when a pre-scan of the XAML node stream finds a start
        /// object whose type cannot be resolved, is a markup extension, or comes from outside the
        /// assembly and namespace of Geometry. The full XamlReader.Load runs only after every node
        /// passes, and a result that is not a PathGeometry also comes back as null. Malformed XML
        /// throws from the XmlReader instead of returning null.
        /// </summary>
        private static PathGeometry LoadPathGeometry(string xaml)
        {
            // Only geometry objects from the WPF media namespace may appear in the stored markup
            Type geometryType = typeof(Geometry);
            using (System.Xaml.XamlXmlReader xamlReader = new System.Xaml.XamlXmlReader(XmlReader.Create(new System.IO.StringReader(xaml)), System.Windows.Markup.XamlReader.GetWpfSchemaContext()))
            {
                while (xamlReader.Read())
                {
                    if (xamlReader.NodeType == System.Xaml.XamlNodeType.StartObject)
                    {
                        // A start object with no resolvable type yields null here and is rejected
                        // by the check below.
                        Type type = xamlReader.Type == null ? null : xamlReader.Type.UnderlyingType;
                        if (type == null || xamlReader.Type.IsMarkupExtension || type.Assembly != geometryType.Assembly || type.Namespace != geometryType.Namespace)
                            return null;
                    }
                }
            }
            // The text is parsed a second time from a fresh reader because the scanning reader has
            // already been consumed.
            return System.Windows.Markup.XamlReader.Load(XmlReader.Create(new System.IO.StringReader(xaml))) as PathGeometry;
        }

        /// <summary>
        /// Anchor angles and coordinates are only stored and announced here; nothing in this class
        /// computes them.
        /// </summary>
        [DefaultSerialization("AnchorAngleSink")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("3.5.1.0")]
        public double AnchorAngleSink
        {
            get
            {
                return this.anchorAngleSink;
            }
            set
            {
                this.anchorAngleSink = value;
                OnPropertyChanged("AnchorAngleSink");
            }
        }

        public Point AnchorPositionSink
        {
            get
            {
                return this.anchorPositionSink;
            }
            set
            {
                this.anchorPositionSink = value;
                OnPropertyChanged("AnchorPositionSink");
            }
        }
        [DefaultSerialization("AnchorPositionSinkX")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("3.5.1.0")]
        public double AnchorPositionSinkX
        {
            get
            {
                return this.anchorPositionSinkX;
            }
            set
            {
                this.anchorPositionSinkX = value;
                OnPropertyChanged("AnchorPositionSinkX");
            }
        }
        [DefaultSerialization("AnchorPositionSinkY")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("3.5.1.0")]
        public double AnchorPositionSinkY
        {
            get
            {
                return this.anchorPositionSinkY;
            }
            set
            {
                this.anchorPositionSinkY = value;
                OnPropertyChanged("AnchorPositionSinkY");
            }
        }

        [DefaultSerialization("AnchorAngleSource")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("3.5.1.0")]
        public double AnchorAngleSource
        {
            get
            {
                return this.anchorAngleSource;
            }
            set
            {
                this.anchorAngleSource = value;
                OnPropertyChanged("AnchorAngleSource");
            }
        }

        public Point AnchorPositionSource
        {
            get
            {
                return this.anchorPositionSource;
            }
            set
            {
                this.anchorPositionSource = value;
                OnPropertyChanged("AnchorPositionSource");
            }
        }
        [DefaultSerialization("AnchorPositionSourceX")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("3.5.1.0")]
        public double AnchorPositionSourceX
        {
            get
            {
                return this.anchorPositionSourceX;
            }
            set
            {
                this.anchorPositionSourceX = value;
                OnPropertyChanged("AnchorPositionSourceX");
            }
        }
        [DefaultSerialization("AnchorPositionSourceY")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("3.5.1.0")]
        public double AnchorPositionSourceY
        {
            get
            {
                return this.anchorPositionSourceY;
            }
            set
            {
                this.anchorPositionSourceY = value;
                OnPropertyChanged("AnchorPositionSourceY");
            }
        }

        [DefaultSerialization("SourceGuid")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("3.5.1.0")]
        public Guid SourceGuid
        {
            get
            {
                return this.sourceID;
            }
            set
            {
                this.sourceID = value;
                OnPropertyChanged("SourceGuid");
            }
        }

        [DefaultSerialization("SinkGuid")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("3.5.1.0")]
        public Guid SinkGuid
        {
            get
            {
                return this.sinkID;
            }
            set
            {
                this.sinkID = value;
                OnPropertyChanged("SinkGuid");
            }
        }
        [DefaultSerialization("SourceConnectorName")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("3.5.1.0")]
        public string SourceConnectorName
        {
            get
            {
                return this.sourceConnectorName;
            }
            set
            {
                this.sourceConnectorName = value;
                OnPropertyChanged("SourceConnectorName");
            }
        }

        [DefaultSerialization("SinkConnectorName")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("3.5.1.0")]
        public string SinkConnectorName
        {
            get
            {
                return this.sinkConnectorName;
            }
            set
            {
                this.sinkConnectorName = value;
                OnPropertyChanged("SinkConnectorName");
            }
        }

        [DefaultSerialization("SourceArrowSymbol")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("3.5.1.0")]
        public string SourceArrowSymbol
        {
            get
            {
                return this.sourceArrowSymbol;
            }
            set
            {
                this.sourceArrowSymbol = value;
                OnPropertyChanged("SourceArrowSymbol");
            }
        }

        [DefaultSerialization("SinkArrowSymbol")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("3.5.1.0")]
        public string SinkArrowSymbol
        {
            get
            {
                return this.sinkArrowSymbol;
            }
            set
            {
                this.sinkArrowSymbol = value;
                OnPropertyChanged("SinkArrowSymbol");
            }
        }

        /// <summary>
        /// Starts true so that the first PathGeometryString assignment parses the text into
        /// PathGeometry. The string setter clears it once that parse succeeds or when the text is
        /// null.
        /// </summary>
        bool deserializing = true;

        public ConnectionDiagramItem()
        {
        }

        /// <summary>
        /// Releases nothing of its own; all disposal work is left to the base diagram item.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
        }

    }
}
