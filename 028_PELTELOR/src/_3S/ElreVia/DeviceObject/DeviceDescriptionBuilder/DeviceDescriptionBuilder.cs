/*
 * Root builder of a device description document. It owns the BuilderContext, whose root node
 * receives fixed namespace attributes and the Types, ParameterFilter, Strings, Files and Device
 * sections in that order. The add and create methods hand the shared context to specialised
 * builders or append type nodes to Types directly. Type names are checked against the context's
 * TypeNames list, which GetNewUniqueTypeName also reads. BuildDeviceDescription is the last step:
 * it fills any namespace attribute not yet set from the context and writes the tree as indented
 * UTF-8 XML to the caller's stream.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    [TypeGuid("{7BAC9D1C-3D8C-4ce4-B614-108CF39EEEF3}")]
    internal class DeviceDescriptionBuilder : BuilderBase, IBuilder7, IBuilder6, IBuilder5, IBuilder4, IBuilder3, IBuilder2, IBuilder
    {
        /// <summary>
        /// Each flag records that the matching namespace setter has run, so a second call throws
        /// even when the first one left an existing attribute untouched.
        /// </summary>
        private bool _bStringsNamespace;
        private bool _bTypesNamespace;
        private bool _bFilesNamespace;
        private Random _random;

        public DeviceDescriptionBuilder()
            : base(new BuilderContext())
        {
            this._random = new Random();

            // The section order fixed here is the order written out. Nodes appended to the root
            // later, such as plugin versions, come after the Device section.
            NodeBuilder xmlElement = this._context.DeviceDescription;
            xmlElement.AddStringAttribute("xmlns", s_stXmlns);
            xmlElement.AddStringAttribute("xmlns:ts", s_stXmlns_ts);
            xmlElement.AddStringAttribute("xmlns:xsi", s_stXmlns_xsi);
            xmlElement.AppendChild(this._context.Types);
            xmlElement.AppendChild(this._context.ParameterFilter);
            xmlElement.AppendChild(this._context.Strings);
            xmlElement.AppendChild(this._context.Files);
            xmlElement.AppendChild(this._context.Device);
        }

		internal static readonly Encoding s_encoding = Encoding.UTF8; //UTF-8

        /// <summary>
        /// Written as an XML comment right after the declaration, ahead of the root element.
        /// </summary>
        internal static readonly string s_stComment = "created with ElreVia 3.0 (http://www.automation.example) by DeviceDescriptionBuilder (Example Automation Ltd)";
        internal static readonly string s_stXmlns = "http://www.automation.example/schemas/DeviceDescription-1.0.xsd";
        internal static readonly string s_stXmlns_ts = "http://www.automation.example/schemas/TargetSettings-0.1.xsd";
        internal static readonly string s_stXmlns_xsi = "http://www.w3.org/2001/XMLSchema-instance";

        #region IBuilder2 Members
        /// <summary>
        /// Null and empty are both rejected with ArgumentNullException. If the Strings node already
        /// has a namespace attribute, neither the attribute nor the context value changes, but the
        /// call still counts as done.
        /// </summary>
        public void SetStringsNamespace(string stNamespace)
        {
            if (stNamespace == null || stNamespace == "")
            {
                throw new ArgumentNullException("stNamespace");
            }
            if (!_bStringsNamespace)
            {
                if (_context.Strings.GetAttribute("namespace") == null)
                {
                    _context.StringNamespace = stNamespace;
                    _context.Strings.AddStringAttribute("namespace", stNamespace);
                }
                _bStringsNamespace = true;
            }
            else
            {
                throw new ApplicationException("StringNamespace is already set");
            }
        }

        /// <summary>
        /// Same once-only rules as SetStringsNamespace, applied to the Types node and the context's
        /// type namespace.
        /// </summary>
        public void SetTypesNamespace(string stNamespace)
        {
            if (stNamespace == null || stNamespace == "")
            {
                throw new ArgumentNullException("stNamespace");
            }
            if (!_bTypesNamespace)
            {
                if (_context.Types.GetAttribute("namespace") == null)
                {
                    _context.TypeNamespace = stNamespace;
                    _context.Types.AddStringAttribute("namespace", stNamespace);
                }
                _bTypesNamespace = true;
            }
            else
            {
                throw new ApplicationException("TypeNamespace is already set");
            }
        }

        /// <summary>
        /// Same once-only rules as SetStringsNamespace, applied to the Files node and the context's
        /// file namespace.
        /// </summary>
        public void SetFilesNamespace(string stNamespace)
        {
            if (stNamespace == null || stNamespace == "")
            {
                throw new ArgumentNullException("stNamespace");
            }
            if (!_bFilesNamespace)
            {
                if (_context.Files.GetAttribute("namespace") == null)
                {
                    _context.FileNamespace = stNamespace;
                    _context.Files.AddStringAttribute("namespace", stNamespace);
                }
                _bFilesNamespace = true;
            }
            else
            {
                throw new ApplicationException("FilesNamespace is already set");
            }
        }

        /// <summary>
        /// These factory methods pass the shared context to a new builder and return it; nothing is
        /// appended to the tree by the method itself.
        /// </summary>
        public IBuilderStructType AddStructType(string stName)
        {
            return new StructTypeBuilder(this._context, stName);
        }

        public IBuilderValueType CreateValueType(string stType)
        {
            return new ValueTypeBuilder(this._context, stType);
        }

        public IBuilderEnumType AddEnumType(string stName, string stBaseType)
        {
            return new EnumTypeBuilder(this._context, stName, stBaseType);
        }

        /// <summary>
        /// AddParameterSection and BuilderBase.AddStringRef cast string references to
        /// StringRefBuilder, so the references passed to them must come from this method.
        /// </summary>
        public IBuilderStringRef AddStringRef(string stLanguage, string stIdentifier, string stValue)
        {
            return new StringRefBuilder(this._context, stLanguage, stIdentifier, stValue);
        }

        public IBuilderParameterFilter AddParameterFilter(string stName)
        {
            return new ParameterFilterBuilder(this._context, stName);
        }

        public IBuilderDevice CreateDevice(IBuilderDeviceIdentification deviceIdentification, IBuilderDeviceInfo deviceInfo)
        {
            // Delegates with bHideInCatalogue set to false.
            return CreateDevice(false, deviceIdentification, deviceInfo);
        }

        public IBuilderDevice CreateDevice(bool bHideInCatalogue, IBuilderDeviceIdentification deviceIdentification, IBuilderDeviceInfo deviceInfo)
        {
            return new DeviceBuilder(this._context, bHideInCatalogue, deviceIdentification, deviceInfo);
        }

        public IBuilderModuleDevice AddModuleDevice(string stModuleId, IBuilderDeviceInfo deviceInfo)
        {
            return new ModuleDeviceBuilder(this._context, stModuleId, deviceInfo);
        }

        public IBuilderBitfieldType AddBitfieldType(string stName, string stBaseType)
        {
            return new BitfieldTypeBuilder(this._context, stName, stBaseType);
        }

        public IBuilderDeviceInfo CreateDeviceInfo(IBuilderStringRef name, IBuilderStringRef description, IBuilderStringRef vendor, string stOrderNumber, IBuilderFileRef image, IBuilderFileRef icon)
        {
            return new DeviceInfoBuilder(this._context, name, description, vendor, stOrderNumber, image, icon);
        }

        public IBuilderDeviceInfo CreateDeviceInfo(IBuilderStringRef name, IBuilderStringRef description, IBuilderStringRef vendor, string stOrderNumber, IBuilderFileRef image, IBuilderFileRef icon, IBuilderStringRef defaultInstanceName)
        {
            return new DeviceInfoBuilder(this._context, name, description, vendor, stOrderNumber, image, icon, defaultInstanceName);
        }

        /// <summary>
        /// All five strings must be non-empty, and stName must not already be in TypeNames. Min,
        /// Max and Default are written as given, with no check that they fit the base type or each
        /// other. Example: ("Percent", "INT", "0", "100", "50") yields a RangeType named Percent
        /// with basetype INT, Min 0, Max 100 and Default 50. The name is registered only after the
        /// node is appended.
        /// </summary>
        public void AddRangeType(string stName, string stBaseType, string stMin, string stMax, string stDefault)
        {
            if (stName == null || stName == "")
            {
                throw new ArgumentNullException("stName");
            }
            if (stBaseType == null || stBaseType == "")
            {
                throw new ArgumentNullException("stBaseType");
            }
			if ( stMin == null || stMin == "" )
			{
				throw new ArgumentNullException( "stMin" );
			}
			if ( stMax == null || stMax == "" )
			{
				throw new ArgumentNullException( "stMax" );
			}
			if ( stDefault == null || stDefault == "" )
			{
				throw new ArgumentNullException( "stDefault" );
			}
            if (this._context.TypeNames.ContainsKey(stName))
            {
                throw new ApplicationException("stName has to be unique according stTypeNamespace");
            }

            NodeBuilder xmlElement = new NodeBuilder("RangeType");
            xmlElement.AddStringAttribute("name", stName);
            xmlElement.AddStringAttribute("basetype", stBaseType);
            xmlElement.AppendChild("Min", stMin);
            xmlElement.AppendChild("Max", stMax);
            xmlElement.AppendChild("Default", stDefault);
            this._context.Types.AppendChild(xmlElement);
            this._context.TypeNames.Add(stName, null);
        }

        public IBuilderDeviceIdentification CreateDeviceIdentification(int nType, string stId, string stVersion)
        {
            return new DeviceIdentificationBuilder(this._context, nType, stId, stVersion);
        }

        public IBuilderFileRef AddFileRef(string stLanguage, string stFileRefType, string stIdentifier, string stFileName)
        {
            return new FileRefBuilder(this._context, stLanguage, stFileRefType, stIdentifier, stFileName);
        }

		/// <summary>
		/// Namespaces that were never set explicitly are taken from the context's values before
		/// anything is written.
		/// </summary>
		public void BuildDeviceDescription(Stream stream)
		{
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            //if missing namespace, create it from context
            if (_context.Types.GetAttribute("namespace") == null)       { _context.Types.AddStringAttribute("namespace", _context.TypeNamespace); }
            if (_context.Strings.GetAttribute("namespace") == null)     { _context.Strings.AddStringAttribute("namespace", _context.StringNamespace); }
            if (_context.Files.GetAttribute("namespace") == null)       { _context.Files.AddStringAttribute("namespace", _context.FileNamespace); }

			// The writer is flushed but not closed, so the stream stays open for the caller.
			// WriteStartDocument(false) puts standalone="no" in the declaration.
			XmlTextWriter xmlWriter = new XmlTextWriter(stream, s_encoding);
			xmlWriter.Formatting = Formatting.Indented;

			xmlWriter.WriteStartDocument(false);
            xmlWriter.WriteComment(s_stComment);
            this._context.DeviceDescription.Dump(xmlWriter);
			xmlWriter.WriteEndDocument();
			xmlWriter.Flush();
    	}

        #endregion

        #region IBuilder3 Members

        /// <summary>
        /// Same as CreateDevice, returned through IBuilderDevice2, with bHideInCatalogue passed as
        /// false.
        /// </summary>
        public IBuilderDevice2 CreateDevice2(IBuilderDeviceIdentification deviceIdentification, IBuilderDeviceInfo deviceInfo)
        {
            return new DeviceBuilder(this._context, false, deviceIdentification, deviceInfo);
        }

        public IBuilderDevice2 CreateDevice2(bool bHideInCatalogue, IBuilderDeviceIdentification deviceIdentification, IBuilderDeviceInfo deviceInfo)
        {
            return new DeviceBuilder(this._context, bHideInCatalogue, deviceIdentification, deviceInfo);
        }

        /// <summary>
        /// Builds the same ModuleDeviceBuilder as AddModuleDevice, returned through the newer
        /// interface.
        /// </summary>
        public IBuilderModuleDevice2 AddModuleDevice2(string stModuleId, IBuilderDeviceInfo deviceInfo)
        {
            return new ModuleDeviceBuilder(this._context, stModuleId, deviceInfo);
        }

        #endregion

        #region IBuilder4 Members

        public string GetNewUniqueTypeName()
        {
            return GetNewUniqueTypeName(null, null);
        }

        /// <summary>
        /// stPräfix becomes the prefix, with no suffix.
        /// </summary>
        public string GetNewUniqueTypeName(string stPräfix)
        {
            return GetNewUniqueTypeName(stPräfix, null);
        }

        /// <summary>
        /// Counts up from 100 and returns the first prefix+number+suffix that is not in TypeNames;
        /// a null or empty part is left out. Example: with prefix T and suffix X, if T100X is taken
        /// the result is T101X. The name is not reserved, so two calls with no type added in
        /// between return the same name.
        /// </summary>
        public string GetNewUniqueTypeName(string stPraefix, string stSufix)
        {
            LStringBuilder lStringBuilder = new LStringBuilder();
            int currentNumber = 100;
            bool contains;
            do
            {
                lStringBuilder.Length = 0;
                if (stPraefix != null && stPraefix != "") { lStringBuilder.Append(stPraefix); }
                lStringBuilder.Append(currentNumber.ToString());
                if (stSufix != null && stSufix != "") { lStringBuilder.Append(stSufix); }

                contains = ContainsTypeName(lStringBuilder.ToString());
                currentNumber++;
            }
            while (contains == true);

            return lStringBuilder.ToString();
        }

        public bool ContainsTypeName(string stName)
        {
            return this._context.TypeNames.ContainsKey(stName);
        }

        /// <summary>
        /// A dimension is written only when its lower border is at most its upper, so the defaults
        /// 0 and -1 leave out the second and third dimensions.
        /// </summary>
        public void AddArrayType(string stName, string stBaseType, int iLowerBorder, int iUpperBorder)
        {
            AddArrayType(stName, stBaseType, iLowerBorder, iUpperBorder, 0, -1, 0, -1);
        }

        public void AddArrayType(string stName, string stBaseType, int iLowerBorderFirst, int iUpperBorderFirst, int iLowerBorderSecond, int iUpperBorderSecond)
        {
            AddArrayType(stName, stBaseType, iLowerBorderFirst, iUpperBorderFirst, iLowerBorderSecond, iUpperBorderSecond, 0, -1);
        }

        /// <summary>
        /// Same non-empty and unique-name rules as AddRangeType; borders are written as decimal
        /// strings.
        /// </summary>
        public void AddArrayType(string stName, string stBaseType, int iLowerBorderFirst, int iUpperBorderFirst, int iLowerBorderSecond, int iUpperBorderSecond, int iLowerBorderThird, int iUpperBorderThird)
        {
            if (stName == null || stName == "")
            {
                throw new ArgumentNullException("stName");
            }
            if (stBaseType == null || stBaseType == "")
            {
                throw new ArgumentNullException("stBaseType");
            }
            // TypeNames is shared with AddRangeType, so a range type and an array type cannot use
            // the same name.
            if (this._context.TypeNames.ContainsKey(stName))
            {
                throw new ApplicationException("stName has to be unique according stTypeNamespace");
            }

            NodeBuilder xmlElement = new NodeBuilder("ArrayType");
            xmlElement.AddStringAttribute("name", stName);
            xmlElement.AddStringAttribute("basetype", stBaseType);
            // Each dimension is tested on its own. Example: (0,-1) for the first and (1,4) for the
            // second writes only SecondDimension.
            if (iLowerBorderFirst <= iUpperBorderFirst)
            {
                NodeBuilder first = xmlElement.AppendChild("FirstDimension");
                first.AppendChild("LowerBorder", iLowerBorderFirst.ToString());
                first.AppendChild("UpperBorder", iUpperBorderFirst.ToString());
            }
            if (iLowerBorderSecond <= iUpperBorderSecond)
            {
                NodeBuilder second = xmlElement.AppendChild("SecondDimension");
                second.AppendChild("LowerBorder", iLowerBorderSecond.ToString());
                second.AppendChild("UpperBorder", iUpperBorderSecond.ToString());
            }
            if (iLowerBorderThird <= iUpperBorderThird)
            {
                NodeBuilder third = xmlElement.AppendChild("ThirdDimension");
                third.AppendChild("LowerBorder", iLowerBorderThird.ToString());
                third.AppendChild("UpperBorder", iUpperBorderThird.ToString());
            }

            this._context.Types.AppendChild(xmlElement);
            this._context.TypeNames.Add(stName, null);
        }

        #endregion

        #region IBuilder5 Members

        /// <summary>
        /// Appended to the root after the sections added in the constructor. Each call adds another
        /// element, and a null version throws when ToString is called on it.
        /// </summary>
        public void SetImportPluginVersion(Version version)
        {
            NodeBuilder xmlElement = new NodeBuilder("ImportPluginVersion", version.ToString());
            this._context.DeviceDescription.AppendChild(xmlElement);
        }

        #endregion

        #region IBuilder6 Members

        public void SetExternalConverterPluginVersion(Version version)
        {
            NodeBuilder xmlElement = new NodeBuilder("ExternalConverterPluginVersion", version.ToString());
            this._context.DeviceDescription.AppendChild(xmlElement);
        }

        /// <summary>
        /// Writes the same element as SetExternalConverterPluginVersion, but with empty text.
        /// </summary>
        public void SetExternalConverterMissing()
        {
            NodeBuilder xmlElement = new NodeBuilder("ExternalConverterPluginVersion", string.Empty);
            this._context.DeviceDescription.AppendChild(xmlElement);
        }

        #endregion

        #region IBuilder7 Members

        /// <summary>
        /// Builds the same ValueTypeBuilder as CreateValueType, returned through the newer
        /// interface.
        /// </summary>
        public IBuilderValueType2 CreateValueType2(string stType)
        {
            return new ValueTypeBuilder(this._context, stType);
        }

        #endregion
    }
}
