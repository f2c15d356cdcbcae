/*
 * Shared base for device and module builders. It fixes the order of a device's children and serves
 * the add and create calls by delegating to helpers or by building nodes itself. Every child goes
 * through InsertChild, so Connector nodes precede ConnectorGroup, the parameter set, driver info,
 * Functional and the rest, whatever order the calls come in. Functional, ExtendedSettings and
 * DependentDevice are each created once on first use, and later calls append to them. The Create
 * methods only construct builders and insert nothing into this device.
 */
using System;
using System.Xml;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	internal abstract class DeviceBuilderBase : BuilderBase	, IBuilderDeviceModuleElements5, IBuilderDeviceModuleElements4,	IBuilderDeviceModuleElements3,	IBuilderDeviceModuleElements2, IBuilderDeviceModuleElements, IBuilderAddConnector, IBuilderAddParameter, IBuilderSetExtendedDriverInfo, IBuilderAddCustomType, IBuilderAddConnector2, IBuilderAddLogicalDevice, IBuilderDependentDevice2, IBuilderDependentDevice
    {
        #region constructor

        static DeviceBuilderBase()
        {
            // Slot order for InsertChild: every node inserted by this class or its helpers must
            // carry one of these names, or InsertChild throws.
            DeviceBuilderBase.s_childNames = new string[]  {
				"Connector",
				"ConnectorGroup",
				"DeviceParameterSet",
				"DriverInfo",
				"Functional",
				"ExtendedSettings",
                "Custom",
                "LogicalDevice",
                "DependentDevice"
            };

        }

        public DeviceBuilderBase(BuilderContext context)
            : base(context, DeviceBuilderBase.s_childNames)
        {
            // The helpers are built while _xmlElement is still null, because derived constructors
            // have not yet run. AddConnectorHelper, AddParameterHelper and CustomTypeHelper add
            // their nodes through this builder's InsertChild, which reads the element at call
            // time.
            this._addConnectorHelper = new AddConnectorHelper(this);
            // All parameters and sections go into one DeviceParameterSet wrapper, and the driver
            // info helper is handed this same parameter helper.
            this._addParameterHelper = new AddParameterHelper(this, "DeviceParameterSet");
            this._setDriverInfoHelper = new SetDriverInfoHelper(this, this._addParameterHelper);
            this._customTypeHelper = new CustomTypeHelper(this);
            this._addLogicalDeviceHelper = new AddLogicalDeviceHelper(this);
        }

        #endregion

		#region fields

        protected static string[] s_childNames;

        protected AddConnectorHelper _addConnectorHelper;
        protected AddParameterHelper _addParameterHelper;
        protected SetDriverInfoHelper _setDriverInfoHelper;
        protected CustomTypeHelper _customTypeHelper;

        protected NodeBuilder _xmlFunctional;
        protected NodeBuilder _xmlExtendedSettings;
        protected AddLogicalDeviceHelper _addLogicalDeviceHelper;
        protected NodeBuilder _xmlDependentDevice;

		#endregion

		#region methods IBuilderDeviceModuleElements

		public void AddFunctionalChildObject( bool bRequired, Guid obejctGuid, string stObjectName )
		{
			if ( this._xmlFunctional == null )
			{
				this._xmlFunctional = new NodeBuilder( "Functional" );
				InsertChild( this._xmlFunctional );
			}
			// Each call adds another ChildObject, with required as a bool attribute and the Guid
			// in its default hyphenated form; duplicate objects are not checked.
			NodeBuilder xmlChild = this._xmlFunctional.AppendChild( "ChildObject" );
			xmlChild.AddBoolAttribute( "required", bRequired );
			xmlChild.AppendChild( "ObjectGuid", obejctGuid.ToString() );
			xmlChild.AppendChild( "ObjectName", stObjectName );
		}

		public void AddFunctionalAttribute(string stKey, string stValue)
		{
			if ( this._xmlFunctional == null )
			{
				this._xmlFunctional = new NodeBuilder( "Functional" );
				InsertChild( this._xmlFunctional );
			}
			// The value becomes the element text and the key goes in a name attribute, so repeated
			// keys produce repeated Attribute elements.
			NodeBuilder xmlChild = this._xmlFunctional.AppendChild( "Attribute", stValue );
			xmlChild.AddStringAttribute( "name", stKey );
		}

        /// <summary>
        /// Returns a new builder bound to the shared context; nothing is inserted into this device
        /// here.
        /// </summary>
        public IBuilderModule CreateModule(int nDeviceType, string stDeviceId, string stVersion)
		{
            return new ModuleBuilder(this._context, nDeviceType, stDeviceId, stVersion);
        }

        public IBuilderModule CreateModuleDevice(string stModuleId)
        {
            return new ModuleBuilder(this._context, stModuleId);
        }
        #endregion

        #region methods IBuilderDeviceModuleElements2

        public IBuilderConnectorGroup AddConnectorGroup()
        {
            return AddConnectorGroup2();
        }

        public IBuilderFixedAdapter CreateFixedAdapter(IBuilderModuleList modulList)
        {
            return new FixedAdapterBuilder(this._context, modulList);
        }

		public void AddExtendedSetting(XmlElement xmlSetting)
		{
			if ( this._xmlExtendedSettings == null )
			{
				this._xmlExtendedSettings = new NodeBuilder("ExtendedSettings");
				this.InsertChild( this._xmlExtendedSettings );
			}

            NodeBuilder xmlElement = new NodeBuilder(xmlSetting.Name,xmlSetting);
			this._xmlExtendedSettings.AppendChild( xmlElement );
		}

        /// <summary>
        /// ExtendedSettings is created before parsing, so malformed XML throws from LoadXml after
        /// an empty ExtendedSettings node is already in place.
        /// </summary>
        public void AddExtendedSetting(string stSetting)
        {
			if (this._xmlExtendedSettings == null)
			{
				this._xmlExtendedSettings = new NodeBuilder("ExtendedSettings");
				this.InsertChild(this._xmlExtendedSettings);
			}

            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the setting text are not
            // fetched.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(stSetting);

            XmlElement settingElement = xmlDoc.DocumentElement;

            NodeBuilder xmlElement = new NodeBuilder(settingElement.Name, settingElement);
			this._xmlExtendedSettings.AppendChild(xmlElement);
        }
        #endregion

        #region methods IBuilderDeviceModuleElements

        public void AddCustomType(XmlElement xmlCustomType)
        {
            this._customTypeHelper.AddCustomType(xmlCustomType);
        }

        public void AddCustomType(string stCustomType)
        {
            this._customTypeHelper.AddCustomType(stCustomType);
        }

        #endregion


        #region methods IBuilderAddConnectorGroup

        public IBuilderVarAdapter CreateVarAdapter()
        {
            return new VarAdapterBuilder(_context);
        }

        /// <summary>
        /// Without a start slot the adapter receives null. The overload below passes the start
        /// number as its decimal string, so 5 becomes "5".
        /// </summary>
        public IBuilderSlotAdapter CreateSlotAdapter(int nCount, bool bAllowEmpty)
        {
            return new SlotAdapterBuilder(_context, nCount, bAllowEmpty, null);
        }

        public IBuilderSlotAdapter CreateSlotAdapter(int nCount, bool bAllowEmpty, uint uiStartSlotNumber)
        {
            return new SlotAdapterBuilder(_context, nCount, bAllowEmpty, uiStartSlotNumber.ToString());
        }

        #endregion

        public IBuilderModuleList CreateModuleList(IBuilderModule modul)
        {
            return new ModuleListBuilder(this._context, modul);
        }

        #region methods IBuilderAddConnector

        public IBuilderConnector AddConnector(int nModuleType, string stInterface, IBuilderAdapter adapter)
		{
            return this._addConnectorHelper.AddConnector(nModuleType, stInterface, adapter);			
		}
        public IBuilderConnector2 AddConnector2(int nModuleType, string stInterface, IBuilderAdapter adapter)
        {
            return this._addConnectorHelper.AddConnector2(nModuleType, stInterface, adapter);
        }

        #endregion

        #region methods IBuilderAddParameter

        public IBuilderParameter AddParameter(int nParameterId, string stType, IBuilderStringRef name, IBuilderValueType defaultValueType)
        {
            return this._addParameterHelper.AddParameter(nParameterId, stType, name, defaultValueType);
        }

        public IBuilderParameterSection AddParameterSection(IBuilderStringRef name)
        {
            return this._addParameterHelper.AddParameterSection(name);
        }

        #endregion

        #region methods IBuilderSetExtendedDriverInfo

        public IBuilderExtendedDriverInfo SetExtendedDriverInfo(bool bNeedsBusCycle)
        {
            return this._setDriverInfoHelper.SetExtendedDriverInfo( bNeedsBusCycle );
        }

        #endregion

        #region methods IBuilderDeviceModuleElements3

        /// <summary>
        /// The group node goes through InsertChild, so it lands in its slot whenever it is added;
        /// AddConnectorGroup returns this same builder.
        /// </summary>
        public IBuilderConnectorGroup2 AddConnectorGroup2()
        {
            ConnectorGroupBuilder builder = new ConnectorGroupBuilder(this._context);
            NodeBuilder xmlElement = builder.Value;
            InsertChild(xmlElement);
            return builder;
        }
        #endregion

        #region IBuilderDeviceModuleElements4 Members

        public IBuilderLogicalDevice AddLogicalDevice()
        {
            return this._addLogicalDeviceHelper.AddLogicalDevice();
        }

        #endregion

        #region IBuilderDeviceModuleElements5 Members

        /// <summary>
        /// Both overloads share the DependentDevice node, which whichever runs first creates. Each
        /// call appends the identification's node, so the argument must be a
        /// DeviceIdentificationBuilder.
        /// </summary>
        public void AddDependentDevice(IBuilderDeviceIdentification deviceIdentification)
        {
            if (this._xmlDependentDevice == null)
            {
                this._xmlDependentDevice = new NodeBuilder("DependentDevice");
                InsertChild(this._xmlDependentDevice);
            }
            this._xmlDependentDevice.AppendChild(((DeviceIdentificationBuilder)deviceIdentification).Value);                
        }

        /// <summary>
        /// AutoInsertDependentDevices is written only when this call creates the node. A later
        /// call's flag is ignored, and if the one-argument overload ran first, the attribute is
        /// never written.
        /// </summary>
        public void AddDependentDevice(IBuilderDeviceIdentification deviceIdentification, bool bAutoInsertDevice)
        {
            if (this._xmlDependentDevice == null)
            {
                this._xmlDependentDevice = new NodeBuilder("DependentDevice");
                this._xmlDependentDevice.AddBoolAttribute("AutoInsertDependentDevices",bAutoInsertDevice);
                InsertChild(this._xmlDependentDevice);
            }
            this._xmlDependentDevice.AppendChild(((DeviceIdentificationBuilder)deviceIdentification).Value);
        }
        #endregion
    }
}
