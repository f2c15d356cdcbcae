/*
 * Supports importing GSDML into the device description builder. GsdmlImport is an XML-serializable
 * options element in the urn:PNCustom namespace. ObjectNode lets such an object sit in an
 * XmlDocument tree and be serialized when the tree is written. GraphicItemFactory resolves icons
 * and images for access points, modules and submodules from the GSDML graphics list. When the
 * GSDML gives none, it falls back to built-in icons, each written to the temp folder at most once
 * per factory and then reused by path.
 */
using System;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.IO;
using System.Drawing;


using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;
using PELTELOR.ElreVia.ProfinetIO.GSDML;



namespace PELTELOR.ElreVia.ProfinetIO.Import
{
    /// <summary>
    /// Element whose written output is produced by XmlSerializer from the wrapped object rather
    /// than from child nodes, so its own name and owner document do not appear in what WriteTo
    /// emits.
    /// </summary>
    public class ObjectNode : System.Xml.XmlElement
    {
        private object serializableObject;

        public ObjectNode(object serializableObject) : base(String.Empty, "xml", String.Empty, new XmlDocument())
        {
            this.serializableObject = serializableObject;
        }

        public override void WriteTo(XmlWriter w)
        {
            XmlSerializer xs = new XmlSerializer(serializableObject.GetType());
            xs.Serialize(w, serializableObject, GsdmlImport.s_namespaces);
        }

        /// <summary>
        /// The clone wraps the same object reference, so deep and shallow clones behave alike.
        /// </summary>
        public override XmlNode CloneNode(bool deep)
        {
            return new ObjectNode(serializableObject);
        }
    }

    [System.Xml.Serialization.XmlRootAttribute(ElementName = "GsdmlImport", Namespace = "urn:PNCustom", IsNullable = false)]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class GsdmlImport
    {
        /// <summary>
        /// Maps the empty prefix to urn:PNCustom, so serialized output declares it as the default
        /// namespace instead of adding a prefix.
        /// </summary>
        internal static XmlSerializerNamespaces s_namespaces = new XmlSerializerNamespaces(new XmlQualifiedName[] { new XmlQualifiedName("", "urn:PNCustom") });

        private bool structuredIO = false;

        [System.Xml.Serialization.XmlAttribute("structuredIO")]
        public bool StructuredIO
        {
            get { return this.structuredIO; }
            set { this.structuredIO = value; }
        }

        /// <summary>
        /// Returns null if the root deserializes to some other type; XmlSerializer throws on input
        /// it cannot deserialize.
        /// </summary>
        internal static GsdmlImport Read(string xmlString)
        {
            XmlSerializer xs = new XmlSerializer(typeof(GsdmlImport));

            using (StringReader stringReader = new StringReader(xmlString))
            {
                object result = xs.Deserialize(stringReader);
                GsdmlImport import = result as GsdmlImport;

                return import;
            }
        }

        /// <summary>
        /// Marking this property with XmlNamespaceDeclarations makes the serializer emit the
        /// namespace declaration on the root element.
        /// </summary>
        [System.Xml.Serialization.XmlNamespaceDeclarations]
        public XmlSerializerNamespaces Namespaces
        {
            get
            {
                return s_namespaces;
            }
        }
    }


    class GraphicItemFactory
    {
        /// <summary>
        /// Parsed GSDML and the builder that receives the file references; _graphicItems may be
        /// null when the GSDML has no graphics list.
        /// </summary>
        ISO15745Profile _gsd;
        IBuilder2 _builder;
        GraphicItemT[] _graphicItems;

        /// <summary>
        /// Temp-file paths of the fallback icons, created lazily. They stay null until first
        /// needed, or after a failed save, in which case the next request tries again.
        /// </summary>
        string fSubmoduleIconFileName;
        string submoduleIconFileName;
        string moduleIconFileName;
        string deviceIconFileName;

        internal GraphicItemFactory(IBuilder2 builder, ISO15745Profile gsd)
        {
            _gsd = gsd;
            _builder = builder;
            _graphicItems = _gsd.ProfileBody.ApplicationProcess.GraphicsList;
        }

        /// <summary>
        /// Prefers a DeviceIcon reference that resolves to a graphic item, referenced by that
        /// item's ID and file name plus ".ico". Otherwise it uses the PROFIsafe icon for a
        /// PROFIsafe submodule, or else the generic module icon.
        /// </summary>
        internal IBuilderFileRef GetIcon(SubmoduleItemBaseT submoduleItem)
        {
            GraphicsReferenceTGraphicItemRef graphicRef = FindIconGraphicRef(submoduleItem.Graphics);
            if (graphicRef != null)
            {
                GraphicItemT graphicItem = FindGraphicItem(graphicRef);
                if (graphicItem != null)
                {
                    string fileName = graphicItem.GraphicFile + ".ico";
                    IBuilderFileRef fileRef = _builder.AddFileRef("", "local", graphicItem.ID, fileName);
                    return fileRef;
                }
            }

            if (submoduleItem.PROFIsafeSupported)
            {
                if (fSubmoduleIconFileName == null)
                {
                    fSubmoduleIconFileName = this.CreateDeviceIconFile(Images.ProfinetFSubmodule, "FSubmodule.ico");
                }
                IBuilderFileRef fileRef = _builder.AddFileRef("", "local", "FmoduleIcon", fSubmoduleIconFileName);
                return fileRef;
            }
            else
            {
                if (submoduleIconFileName == null)
                {
                    submoduleIconFileName = this.CreateDeviceIconFile(Images.Module, "Module.ico");
                }
                IBuilderFileRef fileRef = _builder.AddFileRef("", "local", "moduleIcon", submoduleIconFileName);
                return fileRef;
            }
        }

        /// <summary>
        /// Same lookup as for submodules, except the PROFIsafe icon is chosen when any virtual
        /// submodule of the module supports PROFIsafe.
        /// </summary>
        internal IBuilderFileRef GetIcon(ModuleItemT moduleItem)
        {
            GraphicsReferenceTGraphicItemRef graphicRef = FindIconGraphicRef(moduleItem.Graphics);
            if (graphicRef != null)
            {
                GraphicItemT graphicItem = FindGraphicItem(graphicRef);
                if (graphicItem != null)
                {
                    string fileName = graphicItem.GraphicFile + ".ico";
                    IBuilderFileRef fileRef = _builder.AddFileRef("", "local", graphicItem.ID, fileName);
                    return fileRef;
                }
            }

            if (moduleItem.VirtualSubmoduleList != null)
            {
                foreach (BuiltInSubmoduleItemT submoduleItem in moduleItem.VirtualSubmoduleList)
                {
                    if (submoduleItem.PROFIsafeSupported)
                    {
                        if (fSubmoduleIconFileName == null)
                        {
                            fSubmoduleIconFileName = this.CreateDeviceIconFile(Images.ProfinetFSubmodule, "FSubmodule.ico");
                        }
                        IBuilderFileRef fileRef = _builder.AddFileRef("", "local", "FmoduleIcon", fSubmoduleIconFileName);
                        return fileRef;
                    }
                }
            }



			if (moduleIconFileName == null)
			{
                moduleIconFileName = this.CreateDeviceIconFile(Images.Module, "Module.ico");
            }
            IBuilderFileRef moduleIconRef = _builder.AddFileRef("", "local", "moduleIcon", moduleIconFileName);
            return moduleIconRef;
        }

        /// <summary>
        /// Uses the GSDML DeviceIcon if it resolves; otherwise uses the built-in slave icon.
        /// </summary>
        internal IBuilderFileRef GetIcon(DeviceAccessPointItemT deviceItem)
        {
            GraphicsReferenceTGraphicItemRef graphicRef = FindIconGraphicRef(deviceItem.Graphics);
            if (graphicRef != null)
            {
                GraphicItemT graphicItem = FindGraphicItem(graphicRef);
                if (graphicItem != null)
                {
                    string fileName = graphicItem.GraphicFile + ".ico";
                    IBuilderFileRef fileRef = _builder.AddFileRef("", "local", graphicItem.ID, fileName);
                    return fileRef;
                }
            }

            if (deviceIconFileName == null)
            {
                deviceIconFileName = this.CreateDeviceIconFile(Images.Slave, "Slave.ico");
            }
            IBuilderFileRef deviceIconRef = _builder.AddFileRef("", "local", "deviceIcon", deviceIconFileName);
            return deviceIconRef;
        }


        
        /// <summary>
        /// Looks only for a BackgroundImage reference and appends ".bmp" to its file name. Returns
        /// null when there is no such reference or it does not resolve.
        /// </summary>
        internal IBuilderFileRef GetImage(GraphicsReferenceTGraphicItemRef[] graphics)
        {
            GraphicsReferenceTGraphicItemRef graphicRef = FindImageGraphicRef(graphics);
            {
                if (graphicRef != null)
                {
                    GraphicItemT graphicItem = FindGraphicItem(graphicRef);
                    if (graphicItem != null)
                    {
                        string fileName = graphicItem.GraphicFile + ".bmp";
                        IBuilderFileRef fileRef = _builder.AddFileRef("", "local", graphicItem.ID, fileName);
                        return fileRef;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Writes the icon to the temp folder under a fixed name, replacing any earlier file of
        /// that name. Returns null for a null icon or when saving throws; exceptions from opening
        /// the file are not caught. The stream is closed in every case once opened.
        /// </summary>
        private string CreateDeviceIconFile(Icon icon, string stIcon)
        {
            string iconFileName = null;
            if (icon != null)
            {
                iconFileName = System.IO.Path.GetTempPath() + stIcon;
                FileStream stream = System.IO.File.Open(iconFileName, FileMode.Create, FileAccess.Write, FileShare.None);
                try
                {
                    icon.Save(stream);
                }
                catch
                {
                    iconFileName = null;
                }
                finally
                {
                    stream.Close();
                }
            }
            return iconFileName;
        }

        /// <summary>
        /// Returns the first graphic item whose ID equals the reference target, or null if the list
        /// is absent or holds no such ID.
        /// </summary>
        private GraphicItemT FindGraphicItem(GraphicsReferenceTGraphicItemRef graphicItemRef)
        {
            if (_graphicItems != null)
            {
                foreach (GraphicItemT it in _graphicItems)
                {
                    if (it.ID == graphicItemRef.GraphicItemTarget)
                    {
                        return it;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first DeviceIcon reference, or null when there are no references.
        /// </summary>
        private GraphicsReferenceTGraphicItemRef FindIconGraphicRef(GraphicsReferenceTGraphicItemRef[] graphicsReferences)
        {
            if (graphicsReferences != null)
            {
                foreach (GraphicsReferenceTGraphicItemRef gr in graphicsReferences)
                {
                    if (gr.Type == GraphicsTypeEnumT.DeviceIcon)
                    {
                        return gr;
                    }
                }
            }
            return null;
        }

        private GraphicsReferenceTGraphicItemRef FindImageGraphicRef(GraphicsReferenceTGraphicItemRef[] graphicsReferences)
        {
			if (graphicsReferences != null)
            {
                foreach (GraphicsReferenceTGraphicItemRef gr in graphicsReferences)
				{
					if ((gr.Type == GraphicsTypeEnumT.BackgroundImage))
					{
                        return gr;
                    }
                }
            }
            return null;
        }
    }

}
