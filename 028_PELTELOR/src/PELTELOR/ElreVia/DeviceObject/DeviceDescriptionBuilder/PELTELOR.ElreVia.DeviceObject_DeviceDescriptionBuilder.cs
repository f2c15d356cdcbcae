/*
 * Builds the XML description of a device: its info block, identification, modules, connectors with
 * their adapters, required libraries with function block instances, and parameter sections. Each
 * builder creates one NodeBuilder element in _xmlElement, fills it from constructor arguments, and
 * exposes Add and Set methods that add children or attributes. A parent takes a child builder's
 * element through its Value property. Adapter and module-list builders are locked with SetLock
 * once a parent has taken their nodes. Many Set methods allow one call per attribute and throw
 * ApplicationException on a second call.
 */
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Xml;
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
#region Internal Types
	internal class DeviceInfoBuilder : BuilderBase, IBuilderDeviceInfo2, IBuilderDeviceInfo, IBuilderAddCustomType
	{
    /// <summary>
    /// Child names handed to the base constructor. The Add methods below insert elements with
    /// exactly these names through InsertChild, while the fixed header elements are appended
    /// directly in the constructor.
    /// </summary>
    private static string[] s_childNames = new string[] {
      "Category",
      "Family",
      "AdditionalFiles",
      "Custom"};
    /// <summary>
    /// Shared with the custom-type helper, which receives this builder, so both AddCustomType
    /// overloads write into this same element.
    /// </summary>
    private CustomTypeHelper _customTypeHelper;
    /// <summary>
    /// Created on the first AddFileRef call and reused after that, so all extra files end up under
    /// one AdditionalFiles element.
    /// </summary>
    private NodeBuilder _xmlAdditionalFiles;

    /// <summary>
    /// Runs the seven-argument constructor first, so DefaultInstanceName comes after Icon in the
    /// element.
    /// </summary>
    public DeviceInfoBuilder(
      BuilderContext context,
      IBuilderStringRef name,
      IBuilderStringRef description,
      IBuilderStringRef vendor,
      string stOrderNumber,
      IBuilderFileRef image,
      IBuilderFileRef icon,
      IBuilderStringRef defaultInstanceName)
      : this(context, name, description, vendor, stOrderNumber, image, icon)
    {
      AddStringRef(_xmlElement, "DefaultInstanceName", defaultInstanceName);
    }

    /// <summary>
    /// The header children are appended in a fixed order (Name, Description, Vendor, OrderNumber,
    /// Image, Icon) before any Add method can insert further children.
    /// </summary>
    public DeviceInfoBuilder(
      BuilderContext context,
      IBuilderStringRef name,
      IBuilderStringRef description,
      IBuilderStringRef vendor,
      string stOrderNumber,
      IBuilderFileRef image,
      IBuilderFileRef icon)
      : base(context, s_childNames)
    {
      _xmlElement = new NodeBuilder("DeviceInfo");

      AddStringRef(_xmlElement, "Name", name);
      AddStringRef(_xmlElement, "Description", description);
      AddStringRef(_xmlElement, "Vendor", vendor);
      _xmlElement.AppendChild("OrderNumber", stOrderNumber);
      AddFileRef(_xmlElement, "Image", image);
      AddFileRef(_xmlElement, "Icon", icon);

      // Created last, after _xmlElement exists, because the helper is given this builder.
      _customTypeHelper = new CustomTypeHelper(this);
    }

    public void AddCategory(int nCategory)
    {
      // The category number is written in decimal text, for example 4096 becomes the content
      // "4096".
      NodeBuilder xmlCategoryEntry = new NodeBuilder("Category", nCategory.ToString());
      // Inserted through InsertChild rather than appended, so the placement follows the base
      // handling of the names in s_childNames. Repeated calls add more Category elements.
      InsertChild(xmlCategoryEntry);
    }

    public void AddFamily(string stFamily)
    {
      NodeBuilder xmlFamilyEntry = new NodeBuilder("Family", stFamily);
      InsertChild(xmlFamilyEntry);
    }

    /// <summary>
    /// Example: AddFileRef("Manual", f) followed by AddFileRef("Schema", g) gives one
    /// AdditionalFiles element holding two File elements, with key attributes "Manual" and
    /// "Schema".
    /// </summary>
    public void AddFileRef(string stKey, IBuilderFileRef file)
    {
      if (_xmlAdditionalFiles == null)
      {
        _xmlAdditionalFiles = new NodeBuilder("AdditionalFiles");
        InsertChild(_xmlAdditionalFiles);
      }
      // base. is needed because this class declares its own two-argument AddFileRef. The node
      // returned by the base overload then gets the key attribute.
      base.AddFileRef(_xmlAdditionalFiles, "File", file).AddStringAttribute("key", stKey);
    }

    public void AddCustomType(XmlElement xmlCustomType)
    {
      _customTypeHelper.AddCustomType(xmlCustomType);
    }

    public void AddCustomType(string stCustomType)
    {
      _customTypeHelper.AddCustomType(stCustomType);
    }

    public void AddSubCategory(IBuilderStringRef subCategory, string stTypeCategory)
    {
      // The TypeCategory attribute goes on the SubCategory node that AddStringRef returns.
      // SubCategory is appended directly to the element, not through InsertChild.
      AddStringRef(_xmlElement, "SubCategory", subCategory)
        .AddStringAttribute("TypeCategory", stTypeCategory);
    }
	}

	/// <summary>
	/// Writes type, id and version as child elements. DeviceRefIdentificationBuilder writes the
	/// same three values as attributes of an element with the same tag name.
	/// </summary>
	internal class DeviceIdentificationBuilder : BuilderBase, IBuilderDeviceIdentification
	{
    public DeviceIdentificationBuilder(BuilderContext context, int nType, string stId, string stVersion)
      : base(context)
    {
      // Type is written in decimal text, and Id and Version are written as passed, even when
      // empty.
      _xmlElement = new NodeBuilder("DeviceIdentification");
      _xmlElement.AppendChild("Type", nType.ToString());
      _xmlElement.AppendChild("Id", stId);
      _xmlElement.AppendChild("Version", stVersion);
    }
	}

	/// <summary>
	/// Used wherever another device is referenced, such as in modules, constraints and allow-only
	/// entries.
	/// </summary>
	internal class DeviceRefIdentificationBuilder : BuilderBase, IBuilderDeviceIdentification
	{
    public DeviceRefIdentificationBuilder(BuilderContext context, int nType, string stId, string stVersion)
      : base(context)
    {
      _xmlElement = new NodeBuilder("DeviceIdentification");
      _xmlElement.AddStringAttribute("deviceType", nType.ToString());
      _xmlElement.AddStringAttribute("deviceId", stId);
      // The version attribute is left out when stVersion is null or empty, so a reference can omit
      // it.
      if(!string.IsNullOrEmpty(stVersion))
        _xmlElement.AddStringAttribute("version", stVersion);
    }
	}
  
  /// <summary>
  /// A module names either a device, through a nested reference identification, or a local module
  /// through LocalModuleId. The constructor overload used decides which one.
  /// </summary>
  internal class ModuleBuilder : BuilderBase, IBuilderModule2, IBuilderModule
  {
    public ModuleBuilder(BuilderContext context, int nDeviceType, string stDeviceId, string stVersion)
      : base(context)
    {
      _xmlElement = new NodeBuilder("Module");

      DeviceRefIdentificationBuilder deviceIdentification = new DeviceRefIdentificationBuilder(_context,
                                                              nDeviceType, stDeviceId, stVersion);
      // Only the child's element is kept. The temporary DeviceRefIdentificationBuilder is not
      // stored.
      _xmlElement.AppendChild(deviceIdentification.Value);
    }
    public ModuleBuilder(BuilderContext context, string stModuleId)
      : base(context)
    {
      _xmlElement = new NodeBuilder("Module");
      _xmlElement.AppendChild("LocalModuleId", stModuleId);
    }
    
    public void SetBasename(string stBasename)
    {
      // A single check rejects both a second basename and a null or empty name. Both cases throw
      // the same exception.
      if ((_xmlElement.GetAttribute("basename") == null) && (stBasename != null) && (stBasename != ""))
        _xmlElement.AddStringAttribute("basename", stBasename);
      else
        throw new ApplicationException("Only one basename Attribute per Module is allowed");
    }
  }

	/// <summary>
	/// All connector creation goes through AddConnectorHelper, which is given this group.
	/// </summary>
	internal class ConnectorGroupBuilder : BuilderBase, IBuilderConnectorGroup2, IBuilderConnectorGroup, IBuilderAddConnector, IBuilderAddConnector2
	{
    private AddConnectorHelper _addConnectorHelper;

    public ConnectorGroupBuilder(BuilderContext context)
      : base(context)
    {
      _xmlElement = new NodeBuilder("ConnectorGroup");
      _addConnectorHelper = new AddConnectorHelper(this);
    }

    public IBuilderConnector AddConnector(int nModuleType, string stInterface, IBuilderAdapter adapter)
    {
      return _addConnectorHelper.AddConnector(nModuleType, stInterface, adapter);
    }
    public IBuilderConnector2 AddConnector2(int nModuleType, string stInterface, IBuilderAdapter adapter)
    {
      return _addConnectorHelper.AddConnector2(nModuleType, stInterface, adapter);
    }
	}

	/// <summary>
	/// Each AddRequiredLib call appends a new RequiredLib or RequiredLibEx element and returns its
	/// builder, so FB instances can be added to it. No check is made for duplicate libraries.
	/// </summary>
	internal class ExtendedDriverInfoBuilder : BuilderBase, IBuilderExtendedDriverInfo3, IBuilderExtendedDriverInfo2, IBuilderExtendedDriverInfo
	{
    public ExtendedDriverInfoBuilder(BuilderContext context, bool bNeedsBusCycle)
      : base(context)
    {
      _xmlElement = new NodeBuilder("DriverInfo");
      _xmlElement.AddBoolAttribute("needsBusCycle", bNeedsBusCycle);
    }

    /// <summary>
    /// The four overloads differ only in which of client and placeholder library are passed as
    /// empty strings.
    /// </summary>
    public IBuilderLib AddRequiredLib(string stLibname, string stVendor, string stVersion, string stIdentifier)
    {
      // An empty client makes RequiredLibBuilder use the tag RequiredLib. An empty placeholder
      // leaves out the placeholderlib attribute.
      RequiredLibBuilder rec = new RequiredLibBuilder(_context, stLibname, stVendor, stVersion, stIdentifier, string.Empty, string.Empty);
      _xmlElement.AppendChild(rec.Value);
      return rec;
    }
    public IBuilderLib AddRequiredLibEx(string stLibname, string stVendor, string stVersion, string stIdentifier, string stClient)
    {
      RequiredLibBuilder rec = new RequiredLibBuilder(_context, stLibname, stVendor, stVersion, stIdentifier, stClient, string.Empty);
      _xmlElement.AppendChild(rec.Value);
      return rec;
    }
    public IBuilderLib AddRequiredLib(string stLibname, string stVendor, string stVersion, string stIdentifier, string stPlaceHolderLib)
    {
      RequiredLibBuilder rec = new RequiredLibBuilder(_context, stLibname, stVendor, stVersion, stIdentifier, string.Empty, stPlaceHolderLib);
      _xmlElement.AppendChild(rec.Value);
      return rec;
    }
    public IBuilderLib AddRequiredLibEx(string stLibname, string stVendor, string stVersion, string stIdentifier, string stClient, string stPlaceHolderLib)
    {
      RequiredLibBuilder rec = new RequiredLibBuilder(_context, stLibname, stVendor, stVersion, stIdentifier, stClient, stPlaceHolderLib);
      _xmlElement.AppendChild(rec.Value);
      return rec;
    }
	}

	internal class RequiredLibBuilder : BuilderBase, IBuilderLib3, IBuilderLib2, IBuilderLib
	{
    public RequiredLibBuilder(BuilderContext context, string stLibname, string stVendor, string stVersion, string stIdentifier, string stClient, string stPlaceholderlib)
      : base(context)
    {
      // The identifier is checked before any XML is built, so an invalid identifier throws and
      // nothing is added. Its fourth argument is false, while the FB instance checks that carry
      // the "empty allowed" comment pass true.
      if(!_context.IsIdentifierSyntaxOk(stIdentifier, true, true, false))
        throw new ApplicationException("stIdentifier is not a correct IEC Identifier");
      // The client decides the tag name. For example, stClient "MyClient" gives RequiredLibEx with
      // a client attribute, and null or "" gives RequiredLib with no client attribute.
      if((stClient != null) && (stClient != ""))
        _xmlElement = new NodeBuilder("RequiredLibEx");
      else
        _xmlElement = new NodeBuilder("RequiredLib");
      // libname and vendor are always written. The remaining attributes are written only when
      // their values are non-empty.
      _xmlElement.AddStringAttribute("libname", stLibname);
      _xmlElement.AddStringAttribute("vendor", stVendor);
      if((stVersion != null) && (stVersion != ""))
        _xmlElement.AddStringAttribute("version", stVersion);
      if((stIdentifier != null) && (stIdentifier != ""))
        _xmlElement.AddStringAttribute("identifier", stIdentifier);
      if((stClient != null) && (stClient != ""))
        _xmlElement.AddStringAttribute("client", stClient);
      if ((stPlaceholderlib != null) && (stPlaceholderlib != string.Empty))
        _xmlElement.AddStringAttribute("placeholderlib", stPlaceholderlib);
    }

    /// <summary>
    /// Each overload appends a new FBInstance child to this library and returns its builder, so
    /// Initialize and cyclic calls can be added to it later.
    /// </summary>
    public IBuilderFB AddFBInstance(string stFBName, string stBasename)
    {
      // An empty stFbNameDiag leaves out the fbnamediag attribute.
      FBInstanceBuilder fbInstance = new FBInstanceBuilder(_context, stFBName, string.Empty, stBasename);
      _xmlElement.AppendChild(fbInstance.Value);
      return fbInstance;
    }
    public IBuilderFB AddFBInstance(string stFBName, string stFBNameDiag, string stBasename)
    {
      FBInstanceBuilder fbInstance = new FBInstanceBuilder(_context, stFBName, stFBNameDiag, stBasename);
      _xmlElement.AppendChild(fbInstance.Value);
      return fbInstance;
    }
    public IBuilderFB AddFBInstanceDiag(string stFBNameDiag, string stBasename)
    {
      // stFBName is passed as an empty string here, and it goes through the fbname identifier
      // check in the FBInstanceBuilder constructor.
      FBInstanceBuilder fbInstance = new FBInstanceBuilder(_context, string.Empty, stFBNameDiag, stBasename);
      _xmlElement.AppendChild(fbInstance.Value);
      return fbInstance;
    }

    public void LoadAsSystemLibrary(bool bEnable)
    {
      // The attribute can be set once. A second call throws, even when it passes the same value.
      if (_xmlElement.GetAttribute("loadAsSystemLibrary") == null)
        _xmlElement.AddBoolAttribute("loadAsSystemLibrary", bEnable);
      else
        throw new ApplicationException("Only one loadAsSystemLibrary attribute per RequiredLib is alowed");
    }
	}
  
  internal class FBInstanceBuilder : BuilderBase, IBuilderFB
  {
    /// <summary>
    /// Remembers whether Initialize was already set, and so enforces at most one per instance.
    /// </summary>
    NodeBuilder _xmlInitialize;

    public FBInstanceBuilder(BuilderContext context, string stFBName, string stFbNameDiag, string stBasename)
      : base(context)
    {
      // All three names are validated before the element is created, so any bad name throws and no
      // FBInstance node is made.
      if(!_context.IsIdentifierSyntaxOk(stFBName, false, false, false))
          throw new ApplicationException("stFBName is not a correct IEC Identifier");
      if(!_context.IsIdentifierSyntaxOk(stBasename, false, false, true)) //empty allowed
        throw new ApplicationException("stBasename is not a correct IEC Identifier");
      if(!_context.IsIdentifierSyntaxOk(stFbNameDiag, false, false, true)) //empty allowed
        throw new ApplicationException("stFbNameDiag is not a correct IEC Identifier");

      _xmlElement = new NodeBuilder("FBInstance");
      // fbname, fbnamediag and basename are each written only when non-empty.
      if (!String.IsNullOrEmpty(stFBName))
        _xmlElement.AddStringAttribute("fbname", stFBName);
      if (!String.IsNullOrEmpty(stFbNameDiag))
        _xmlElement.AddStringAttribute("fbnamediag", stFbNameDiag);
      if((stBasename != null) && (stBasename != ""))
        _xmlElement.AddStringAttribute("basename", stBasename);
    }

    public void SetInitialize(string stMethodName)
    {
      if(!_context.IsIdentifierSyntaxOk(stMethodName, false, false, false))
        throw new ApplicationException("stMethodName is not a correct IEC Identifier");
      if(_xmlInitialize == null)
      {
        _xmlInitialize = new NodeBuilder("Initialize");
        _xmlInitialize.AddStringAttribute("methodName", stMethodName);
        // Prepended, so Initialize stays the first child even when AddCyclicCall was called
        // earlier.
        _xmlElement.PrependChild(_xmlInitialize);
      }
      else
        throw new ApplicationException("only one Initialize is allowed");
    }
    /// <summary>
    /// Converts both enums to the fixed strings in the XML, then appends one CyclicCall. For
    /// example, AfterReadInputs with BusCycleTask gives whentocall "afterReadInputs" and task
    /// "#buscycletask".
    /// </summary>
    public void AddCyclicCall(string stMethodName, CallSpec whenToCall, TaskSpec task)
    {
      if(!_context.IsIdentifierSyntaxOk(stMethodName, false, false, false))
        throw new ApplicationException("stMethodName is not a correct IEC Identifier");
      string whenToCallString;
      // An enum value outside the four cases throws before any node is built, so nothing is added.
      if(whenToCall == CallSpec.AfterReadInputs)
        whenToCallString = "afterReadInputs";
      else if(whenToCall == CallSpec.AfterWriteOutputs)
        whenToCallString = "afterWriteOutputs";
      else if(whenToCall == CallSpec.BeforeReadInputs)
        whenToCallString = "beforeReadInputs";
      else if(whenToCall == CallSpec.BeforeWriteOutputs)
        whenToCallString = "beforeWriteOutputs";
      else
        throw new ApplicationException("Unknown CallSpec");
      string taskString;
      // The task strings start with '#'.
      if(task == TaskSpec.BusCycleTask)
        taskString = "#buscycletask";
      else if(task == TaskSpec.EachTask)
        taskString = "#eachtask";
      else if(task == TaskSpec.UserDefTask)
        taskString = "#userdeftask";
      else
        throw new ApplicationException("Unknown TaskSpec");

      NodeBuilder ct = new NodeBuilder("CyclicCall");
      ct.AddStringAttribute("methodname", stMethodName);
      ct.AddStringAttribute("whentocall", whenToCallString);
      ct.AddStringAttribute("task", taskString);
      // Appended, so cyclic calls keep their call order after any Initialize.
      _xmlElement.AppendChild(ct);
    }
  }

	/// <summary>
	/// Keeps a fixed layout at the front of the connector: an optional InterfaceName first, then
	/// the adapters in the order they were added. Other children are appended or inserted through
	/// InsertChild. Event calls go to an environment-provided extension provider, while function
	/// calls are handled here.
	/// </summary>
	internal class ConnectorBuilder : BuilderBase, IBuilderConnector7, IBuilderConnector6, IBuilderConnector5, IBuilderConnector4, IBuilderConnector3, IBuilderConnector2, IBuilderConnector, IBuilderAddParameter, IBuilderSetExtendedDriverInfo, ElreVia.Core.IGenericInterfaceExtensionProvider
	{
    private AddParameterHelper _addParameterHelper;
    private SetDriverInfoHelper _setDriverInfoHelper;
    private NodeBuilder _xmlInterfaceName;
    private NodeBuilder _xmlAdapter;
    private NodeBuilder _xmlAppearance;

    /// <summary>
    /// Can be null when the environment creates no provider. In that case the event methods throw
    /// NotImplementedException.
    /// </summary>
    ElreVia.Core.IGenericInterfaceExtensionProvider _baseGenericInterfaceExtensionProvider;

    public ConnectorBuilder(BuilderContext context, int nModuleType, string stInterface, IBuilderAdapter adapter)
      : base(context)
    {
      _baseGenericInterfaceExtensionProvider = PELTELOR.ElreVia.DeviceRepository.APEnvironment.TryCreateGenericInterfaceExtensionProviderImpl();

      _xmlElement = new NodeBuilder("Connector");
      _xmlElement.AddStringAttribute("moduleType", nModuleType.ToString());
      _xmlElement.AddStringAttribute("interface", stInterface);
      // The first adapter is added while _xmlInterfaceName is still null, so it is prepended. A
      // later SetInterfaceName is prepended in front of it.
      AddAdapter(adapter);

      // Unlike ParameterSectionBuilder, which passes null, the connector gives its helper the name
      // HostParameterSet. The driver-info helper shares this same parameter helper.
      _addParameterHelper = new AddParameterHelper(this, "HostParameterSet");
      _setDriverInfoHelper = new SetDriverInfoHelper(this, _addParameterHelper);
    }

    /// <summary>
    /// Still forwards to SetExtendedDriverInfo, but returns null, so callers of this method get no
    /// driver-info builder back.
    /// </summary>
    [Obsolete("This Methode is obsolete !")]
    public IBuilderDriverInfo SetDriverInfo(bool bNeedsBusCycle)
    {
      _setDriverInfoHelper.SetExtendedDriverInfo(bNeedsBusCycle);
      return null;
    }
    public void SetConnectorRole(ConnectorRole role)
    {
      // The role can be set once. An unknown enum value throws before the attribute is written.
      if (_xmlElement.GetAttribute("role") == null)
      {
        string roleString;
        if (role == ConnectorRole.Parent)
          roleString = "parent";
        else if (role == ConnectorRole.Child)
          roleString = "child";
        else
          throw new ApplicationException("Unknown ConnectorRole");
        _xmlElement.AddStringAttribute("role", roleString);
      }
      else
        throw new ApplicationException("Only one role Attribute per Connector is allowed");
    }
    public void SetInterfaceName(IBuilderStringRef name)
    {
      if(_xmlInterfaceName == null)
      {
				// The string-ref node is built without a parent (null) and then placed at the very
				// front by hand.
				_xmlInterfaceName = AddStringRef(null, "InterfaceName", name);
				_xmlElement.PrependChild(_xmlInterfaceName);
			}
      else
        throw new ApplicationException("Only one InterfaceName per Connector is allowed");
    }
    public void SetExplicit(bool bExplicit)
    {
      if(_xmlElement.GetAttribute("explicit") == null)
        _xmlElement.AddBoolAttribute("explicit", bExplicit);
      else
        throw new ApplicationException("Only one explicit Attribute per Connector is alowed");
    }
    public void SetHostPath(int nHostPath)
    {
      if(_xmlElement.GetAttribute("hostpath") == null)
        _xmlElement.AddStringAttribute("hostpath", nHostPath.ToString());
      else
        throw new ApplicationException("Only one hostpath Attribute per Connector is alowed");
    }
    public void SetConnectorId(int nConnectorId)
    {
      if (_xmlElement.GetAttribute("connectorId") == null)
        _xmlElement.AddStringAttribute("connectorId", nConnectorId.ToString());
      else
        throw new ApplicationException("Only one connectorId Attribute per Connector is alowed");
    }

    /// <summary>
    /// Expects an AdapterBuilder. Its element is taken and the builder is locked, so later SetMax
    /// or SetModuleList calls on it throw.
    /// </summary>
    public void AddAdapter(IBuilderAdapter adapter)
    {
      AdapterBuilder adapterBuilder = adapter as AdapterBuilder;
      NodeBuilder newAdapter = adapterBuilder.Value;
      adapterBuilder.SetLock();
      // Each new adapter goes right after the last one, which keeps the adapters in call order.
      // For example, adding A in the constructor, then B, then calling SetInterfaceName gives
      // InterfaceName, A, B.
      if(_xmlAdapter != null)
      {
        _xmlElement.InsertAfter(newAdapter, _xmlAdapter);
        _xmlAdapter = newAdapter;
      }
      else
      {
        // The first adapter goes after the interface name when there is one, and otherwise at the
        // front.
        if(_xmlInterfaceName == null)
          _xmlElement.PrependChild(newAdapter);
        else
          _xmlElement.InsertAfter(newAdapter, _xmlInterfaceName);
        _xmlAdapter = newAdapter;
      }
    }

    /// <summary>
    /// Appended at the end of the connector, and one element is added per call. It is also
    /// reachable through CallFunction.
    /// </summary>
    public void AddAdditionalInterface(string stInterface)
    {
      NodeBuilder xmlAddionalInterface = new NodeBuilder("AdditionalInterface");
      xmlAddionalInterface.AddStringAttribute("interface", stInterface);
      _xmlElement.AppendChild(xmlAddionalInterface);
    }

    public IBuilderParameter AddParameter(int nParameterId, string stType, IBuilderStringRef name, IBuilderValueType defaultValueType)
    {
      return _addParameterHelper.AddParameter(nParameterId, stType, name, defaultValueType);
    }

    public IBuilderParameterSection AddParameterSection(IBuilderStringRef name)
    {
      return _addParameterHelper.AddParameterSection(name);
    }

    public IBuilderExtendedDriverInfo SetExtendedDriverInfo(bool bNeedsBusCycle)
    {
      return _setDriverInfoHelper.SetExtendedDriverInfo(bNeedsBusCycle);
    }

    public void AttachToEvent(string stEvent, ElreVia.Core.GenericEventDelegate callback)
    {
      if (null != _baseGenericInterfaceExtensionProvider)
      {
        _baseGenericInterfaceExtensionProvider.AttachToEvent(stEvent, callback);
      }
      else
      {
        throw new NotImplementedException();
      }
    }

    public void DetachFromEvent(string stEvent, ElreVia.Core.GenericEventDelegate callback)
    {
      if (null != _baseGenericInterfaceExtensionProvider)
      {
        _baseGenericInterfaceExtensionProvider.DetachFromEvent(stEvent, callback);
      }
      else
      {
        throw new NotImplementedException();
      }
    }

    public void RaiseEvent(string stEvent, XmlDocument eventData)
    {
      if (null != _baseGenericInterfaceExtensionProvider)
      {
        _baseGenericInterfaceExtensionProvider.RaiseEvent(stEvent, eventData);
      }
      else
      {
        throw new NotImplementedException();
      }
    }

    /// <summary>
    /// The only function name reported as available is AddAdditionalInterface, matching what
    /// CallFunction carries out.
    /// </summary>
    public bool IsFunctionAvailable(string stFunction)
    {
      if (null == stFunction)
        throw new ArgumentNullException("stFunction");

      if (stFunction == "AddAdditionalInterface")
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// The output is always a document with an empty Output root. An unknown function name does
    /// nothing and returns that empty output.
    /// </summary>
    public XmlDocument CallFunction(string stFunction, XmlDocument functionData)
    {
      if (null == stFunction)
        throw new ArgumentNullException("stFunction");
      if (null == functionData)
        throw new ArgumentNullException("functionData");

      XmlDocument document = new XmlDocument();
      document.AppendChild(document.CreateElement("Output"));

      if (stFunction == "AddAdditionalInterface")
      {
        // Expects functionData's root element to have a child named value, whose text becomes the
        // interface attribute.
        this.AddAdditionalInterface(functionData.DocumentElement["value"].InnerText);
      }

      return document;
    }

    /// <summary>
    /// Creates the Appearance element once through InsertChild. Every ShowEditor entry is appended
    /// inside it in call order.
    /// </summary>
    public void AddShowEditor(string stEditor)
    {
      if (_xmlAppearance == null)
      {
        _xmlAppearance = new NodeBuilder("Appearance");
        InsertChild(_xmlAppearance);
      }
      _xmlAppearance.AppendChild("ShowEditor", stEditor);
    }

    /// <summary>
    /// MaxNumber is written as an unsigned decimal and CheckRecursive as a boolean attribute. The
    /// constrained device follows as a reference identification whose version may be left out.
    /// </summary>
    public void AddConstraint(uint uiMaxNumber, bool bCheckRecursive, int nDeviceType, string stDeviceId, string stVersion)
    {
      NodeBuilder xmlConstraint = new NodeBuilder("Constraint");
      xmlConstraint.AddStringAttribute("MaxNumber", uiMaxNumber.ToString());
      xmlConstraint.AddBoolAttribute("CheckRecursive", bCheckRecursive);
      // Inserted before its child is appended. The node object is then filled in after insertion.
      InsertChild(xmlConstraint);
      DeviceRefIdentificationBuilder deviceIdentification = new DeviceRefIdentificationBuilder(_context,
                                                              nDeviceType, stDeviceId, stVersion);
      xmlConstraint.AppendChild(deviceIdentification.Value);
    }
    /// <summary>
    /// Same as the overload above, but it refers to a local module by id instead of a device
    /// reference.
    /// </summary>
    public void AddConstraint(uint uiMaxNumber, bool bCheckRecursive, string stModuleId)
    {
      NodeBuilder xmlConstraint = new NodeBuilder("Constraint");
      xmlConstraint.AddStringAttribute("MaxNumber", uiMaxNumber.ToString());
      xmlConstraint.AddBoolAttribute("CheckRecursive", bCheckRecursive);
      InsertChild(xmlConstraint);
      xmlConstraint.AppendChild("LocalModuleId", stModuleId);
    }
    
    /// <summary>
    /// Each call adds a separate AllowOnly element. A device reference or a LocalModuleId is
    /// appended inside it, depending on the overload.
    /// </summary>
    public void AddAllowOnly(int nDeviceType, string stDeviceId, string stVersion)
    {
      NodeBuilder xmlAllowOnly = new NodeBuilder("AllowOnly");
      InsertChild(xmlAllowOnly);
      DeviceRefIdentificationBuilder deviceIdentification = new DeviceRefIdentificationBuilder(_context,
                                                              nDeviceType, stDeviceId, stVersion);
      xmlAllowOnly.AppendChild(deviceIdentification.Value);
    }
    public void AddAllowOnly(string stModuleId)
    {
      NodeBuilder xmlAllowOnly = new NodeBuilder("AllowOnly");
      InsertChild(xmlAllowOnly);
      xmlAllowOnly.AppendChild("LocalModuleId", stModuleId);
    }

    /// <summary>
    /// These boolean Set methods each allow one call per connector. A second call throws regardless
    /// of its value.
    /// </summary>
    public void SetAlwaysMapping(bool bAlwaysMapping)
    {
      if (_xmlElement.GetAttribute("alwaysmapping") == null)
        _xmlElement.AddBoolAttribute("alwaysmapping", bAlwaysMapping);
      else
        throw new ApplicationException("Only one alwaysmapping Attribute per Connector is allowed");
    }
    public void SetHideInStatusPage(bool bHideInStatusPage)
    {
      if (_xmlElement.GetAttribute("hideInStatusPage") == null)
        _xmlElement.AddBoolAttribute("hideInStatusPage", bHideInStatusPage);
      else
        throw new ApplicationException("Only one hideInStatusPage Attribute per Connector is alowed");
    }

    public void SetUpdateAllowes(bool bUpdateAllowed)
    {
      if (_xmlElement.GetAttribute("updateAllowed") == null)
        _xmlElement.AddBoolAttribute("updateAllowed", bUpdateAllowed);
      else
        throw new ApplicationException("Only one updateAllowed Attribute per connector is allowed");
    }

    public void SetAlwaysMappingDisabled(bool bAlwaysMappingDisabled)
    {
      if (_xmlElement.GetAttribute("alwaysmappingDisabled") == null)
        _xmlElement.AddBoolAttribute("alwaysmappingDisabled", bAlwaysMappingDisabled);
      else
        throw new ApplicationException("Only one alwaysmappingDisabled Attribute per connector is allowed");
    }
    
    /// <summary>
    /// The flag is written as an unsigned decimal, for example 3 becomes "3".
    /// </summary>
    public void SetInitialStatusFlag(uint uiInitialStatusFlag)
    {
      if (_xmlElement.GetAttribute("initialStatusFlag") == null)
        _xmlElement.AddStringAttribute("initialStatusFlag", uiInitialStatusFlag.ToString());
      else
        throw new ApplicationException("Only one initialStatusFlag Attribute per connector is allowed");
    }

    public void SetUseBlobInitConst(bool bEnabled)
    {
      if (_xmlElement.GetAttribute("useBlobInitConst") == null)
        _xmlElement.AddBoolAttribute("useBlobInitConst", bEnabled);
      else
        throw new ApplicationException("Only one useBlobInitConst Attribute per connector is allowed");
    }
    
    /// <summary>
    /// Maps the mode to its attribute text. A value outside the two named cases falls to default
    /// and writes the attribute with an empty string.
    /// </summary>
    public void SetAlwaysMappingMode(AlwaysMappingMode mode)
    {
      if (_xmlElement.GetAttribute("alwaysmappingMode") == null)
      {
        string modeString = string.Empty;
        switch (mode)
        {
          case AlwaysMappingMode.OnlyIfUnused:
            modeString = "OnlyIfUnused";
            break;
          case AlwaysMappingMode.AlwaysInBusCycle:
            modeString = "AlwaysInBusCycle";
            break;
          default:
            break;
        }
        _xmlElement.AddStringAttribute("alwaysmappingMode", modeString);
      }
      else
        throw new ApplicationException("Only one alwaysmappingMode Attribute per Connector is alowed");
    }
  }

  /// <summary>
  /// Base for all adapter kinds. It only creates the element with the given tag, and locking comes
  /// from LockAbleBuilderBase.
  /// </summary>
  internal class AdapterBuilder : LockAbleBuilderBase
  {
    public AdapterBuilder(BuilderContext context, string stTagName)
      : base(context)
    {
      _xmlElement = new NodeBuilder(stTagName);
    }
  }

  /// <summary>
  /// A fixed adapter copies the modules of the given list as clones at construction time. Later
  /// changes to the list's own element do not reach it.
  /// </summary>
  internal class FixedAdapterBuilder : AdapterBuilder, IBuilderFixedAdapter, IBuilderAdapter
  {
    public FixedAdapterBuilder(BuilderContext context, IBuilderModuleList modulList)
      : base(context, "Fixed")
    {
      // Expects a ModuleListBuilder. The list is locked after its node is read, so AddModule on it
      // then throws.
      ModuleListBuilder moduleListBuilder = modulList as ModuleListBuilder;
      NodeBuilder xmlNOdeModuleList = moduleListBuilder.Value;
			moduleListBuilder.SetLock();
			foreach (NodeBuilder module in xmlNOdeModuleList)
				_xmlElement.AppendChild(module.CloneNode());
    }
  }
  
  /// <summary>
  /// The moduleList error message below says SlotAdapter although the class is VarAdapterBuilder.
  /// </summary>
  internal class VarAdapterBuilder : AdapterBuilder, IBuilderVarAdapter2, IBuilderVarAdapter, IBuilderAdapter
	{
    private NodeBuilder _xmlModuleList;

    public VarAdapterBuilder(BuilderContext context)
      : base(context, "Var") 
    {
    }

    /// <summary>
    /// Refused once the adapter is locked, which happens when AddAdapter takes it.
    /// </summary>
    public void SetMax(int nMax)
    {
      if (_bLock)
        throw new ApplicationException("This VarAdapter is not allowed to change");
      _xmlElement.AddStringAttribute("max", nMax.ToString());
    }
    /// <summary>
    /// Null is rejected before the lock check. The list can be set once, and each module is cloned
    /// into the adapter with CloneNode given the name DefaultModule.
    /// </summary>
    public void SetModuleList(IBuilderModuleList moduleList)
    {
      if (moduleList == null)
        throw new ArgumentNullException("moduleList");
      if (_bLock)
        throw new ApplicationException("This SlotAdapter is not allowed to change");
      if (_xmlModuleList == null)
      {
        ModuleListBuilder moduleListBuilder = moduleList as ModuleListBuilder;
        // Also used as the marker that a list was already set. A second call throws.
        _xmlModuleList = moduleListBuilder.Value;
				moduleListBuilder.SetLock();
				foreach (NodeBuilder module in _xmlModuleList)
				{
					NodeBuilder clone = module.CloneNode("DefaultModule");
					_xmlElement.AppendChild(clone);
				}
      }
      else
        throw new ApplicationException("moduleList is already set");
    }
  }
  
  internal class SlotAdapterBuilder : AdapterBuilder, IBuilderSlotAdapter2, IBuilderSlotAdapter, IBuilderAdapter
  {
    private NodeBuilder _xmlModuleList;

		/// <summary>
		/// count and allowEmpty are always written. startSlotNumber is a string and is written only
		/// when non-empty.
		/// </summary>
		public SlotAdapterBuilder(BuilderContext context, int nCount, bool bAllowEmpty, string stStartSlotNumber)
      : base(context, "Slot")
    {
      _xmlElement.AddStringAttribute("count", nCount.ToString());
      _xmlElement.AddBoolAttribute("allowEmpty", bAllowEmpty);
      if(!String.IsNullOrEmpty(stStartSlotNumber))
        _xmlElement.AddStringAttribute("startSlotNumber", stStartSlotNumber);
    }
    /// <summary>
    /// Works like VarAdapterBuilder.SetModuleList: null throws, a locked adapter throws, the list
    /// can be set once, and modules are cloned under the name DefaultModule.
    /// </summary>
    public void SetModuleList(IBuilderModuleList moduleList)
    {
      if(moduleList == null)
        throw new ArgumentNullException("moduleList");
      if(_bLock)
        throw new ApplicationException("This SlotAdapter is not allowed to change");
      if(_xmlModuleList == null)
      {
        ModuleListBuilder moduleListBuilder = moduleList as ModuleListBuilder;
        _xmlModuleList = moduleListBuilder.Value;
				moduleListBuilder.SetLock();
				foreach (NodeBuilder module in _xmlModuleList)
				{
					NodeBuilder clone = module.CloneNode("DefaultModule");
					_xmlElement.AppendChild(clone);
				}
      }
      else
        throw new ApplicationException("moduleList is already set");
    }
    /// <summary>
    /// Appends one SlotName element per call in call order. There is no lock check.
    /// </summary>
    public void AddSlotName(string stSlotName)
    {
      _xmlElement.AppendChild("SlotName", stSlotName);
    }
  }
  
	/// <summary>
	/// A module list always starts with at least the module passed to the constructor. Every module
	/// must be a ModuleBuilder.
	/// </summary>
	internal class ModuleListBuilder : LockAbleBuilderBase, IBuilderModuleList
	{
		public ModuleListBuilder(BuilderContext context, IBuilderModule modul)
      : base(context)
    {
      _xmlElement = new NodeBuilder("ModuleList");
      _xmlElement.AppendChild((modul as ModuleBuilder).Value);
    }
    public void AddModule(IBuilderModule module)
    {
      // Adding throws once the list was locked by an adapter that took its nodes.
      if(_bLock)
        throw new ApplicationException("IBuilderModuleList is not allowed to change");
      _xmlElement.AppendChild((module as ModuleBuilder).Value);
    }
	}

  /// <summary>
  /// Creating this builder adds its ParameterFilterFlag element to the context's shared
  /// ParameterFilter node, so every construction registers one more flag.
  /// </summary>
  internal class ParameterFilterBuilder : BuilderBase, IBuilderParameterFilter
  {
    public ParameterFilterBuilder(BuilderContext context, string stName )
      : base(context)
    {
      _xmlElement = new NodeBuilder("ParameterFilterFlag");
      _xmlElement.AddStringAttribute("name", stName);
      _context.ParameterFilter.AppendChild(_xmlElement);
    }
    public void AddParameterFilter(IBuilderStringRef parameterFilter)
    {
      // Each call appends another DisplayName string-ref to the flag.
      AddStringRef(_xmlElement, "DisplayName", parameterFilter);
    }
  }

  /// <summary>
  /// A section can hold parameters and further sections. Its helper receives null where the
  /// connector passes HostParameterSet.
  /// </summary>
  internal class ParameterSectionBuilder : BuilderBase, IBuilderParameterSection, IBuilderAddParameter, IBuilderSetDescription
  {
    SetDescriptionHelper _setDescriptionHelper;
    AddParameterHelper _addParameterHelper;

    public ParameterSectionBuilder(BuilderContext context, IBuilderStringRef name)
      : base(context)
    {
      _xmlElement = new NodeBuilder("ParameterSection");
      // Name comes first. The description and the parameters added later through the helpers
      // follow it.
      AddStringRef(_xmlElement, "Name", name);
      _setDescriptionHelper = new SetDescriptionHelper(this);
      _addParameterHelper = new AddParameterHelper(this, null);
    }

    public void SetDescription(IBuilderStringRef description) 
    {
      _setDescriptionHelper.SetDescription(description);
    }
    public IBuilderParameter AddParameter(int nParameterId, string stType, IBuilderStringRef name, IBuilderValueType defaultValueType)
    {
      return _addParameterHelper.AddParameter(nParameterId, stType, name, defaultValueType);
    }
    public IBuilderParameterSection AddParameterSection(IBuilderStringRef name)
    {
      return _addParameterHelper.AddParameterSection(name);
    }
  }
#endregion
}
