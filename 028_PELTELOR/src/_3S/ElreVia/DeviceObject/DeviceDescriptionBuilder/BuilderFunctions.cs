/*
 * Builds the XML nodes for device parameters and logical devices on top of NodeBuilder, a small
 * in-memory tree that is later written out with an XmlWriter. ParameterBuilder creates a Parameter
 * node with an Attributes child, a default value and a name. Each of its setters then adds one
 * attribute to that Attributes node and throws ApplicationException if the same attribute was
 * already set. LogicalDeviceBuilder and MatchingLogicalDeviceBuilder build a LogicalDevice node
 * and its MatchingLogicalDevice children, and AddLogicalDeviceHelper attaches a new logical device
 * to an owning builder. NodeBuilder keeps its children as a linked list with a cached tail and
 * writes a node and its following siblings recursively in Dump.
 */
using System;
using System.Xml;
using PELTELOR.ElreVia.Utilities;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>
    /// Builds one Parameter element. The constructor lays down the fixed children, and each setter
    /// adds one attribute to the Attributes child, so every setter can succeed at most once per
    /// instance.
    /// </summary>
    class ParameterBuilder : BuilderBase, IBuilderParameter10, IBuilderParameter9, IBuilderParameter8, IBuilderParameter7, IBuilderParameter6, IBuilderParameter5, IBuilderParameter4, IBuilderParameter3, IBuilderParameter2, IBuilderParameter, IBuilderAddCustomType, IBuilderSetDescription, IBuilderSetUnit, IBuilderSetFilter
    {
        /// <summary>
        /// Child element names handed to the base builder; filled once by the static constructor
        /// and shared by all instances.
        /// </summary>
        static string[] s_childNames;

        static ParameterBuilder()
        {
            s_childNames = new string[]{
                    "Name",
                    "Unit",
                    "Description",
                    "FilterFlags",
                    "Custom"
                    };
        }

        /// <summary>
        /// Created last in the constructor with this builder as owner; the matching public methods
        /// only forward to them.
        /// </summary>
        private SetFilterHelper _setFilterHelper = null;
        private SetUnitHelper _setUnitHelper = null;
        private SetDescriptionHelper _setDescriptionHelper = null;
        private CustomTypeHelper _customTypeHelper = null;
        /// <summary>
        /// The Attributes child of the Parameter element. Every setter checks and writes its
        /// attribute here, while the Parameter element itself holds only ParameterId and type.
        /// </summary>
        private NodeBuilder _xmlAttributes;

        /// <summary>
        /// Children are added in call order: Attributes first, then the default value or an empty
        /// Default, then Name through InsertChild.
        /// </summary>
        public ParameterBuilder(BuilderContext context, int nParameterId, string stType, IBuilderStringRef name, IBuilderValueType defaultValueType)
            : base(context, s_childNames)
        {
            _xmlElement = new NodeBuilder("Parameter");
            _xmlElement.AddStringAttribute("ParameterId", nParameterId.ToString());

            // The type name is normalised by the context before validation, so the check and the
            // written attribute both see the normalised form. A rejected name throws
            // ApplicationException after only ParameterId has been set.
            stType = _context.MakeTypeName(stType);
            if (!_context.IsTypeSyntaxOk(stType))
            {
                throw new ApplicationException("stType is not a correct Type");
            }
            _xmlElement.AddStringAttribute("type", stType);

            _xmlAttributes = _xmlElement.AppendChild("Attributes");

            // default value
            if (defaultValueType != null)
            {
                // The cast requires the default value to come from a ValueTypeBuilder; any other
                // IBuilderValueType implementation throws InvalidCastException here. The value
                // builder is locked only after its node is attached.
                ValueTypeBuilder valueType = (ValueTypeBuilder)defaultValueType;
                _xmlElement.AppendChild(valueType.Value);
                valueType.SetLock();
            }
            else
            {
                // Without a default value an empty Default element is still added, so the
                // Parameter always has a default child.
                _xmlElement.AppendChild("Default");
            }

            // name
            NodeBuilder nodeName = AddStringRef(null, "Name", name);
            // Name is placed through the base class InsertChild rather than appended directly like
            // Attributes and Default.
            InsertChild(nodeName);


            // helper class for some methods
            _setFilterHelper = new SetFilterHelper(this);
            _setUnitHelper = new SetUnitHelper(this);
            _setDescriptionHelper = new SetDescriptionHelper(this);
            _customTypeHelper = new CustomTypeHelper(this);
        }

        public void SetDescription(IBuilderStringRef description)
        {
            _setDescriptionHelper.SetDescription(description);
        }

        public void SetAttributeDownload(bool bDownload)
        {
            // Pattern shared by all setters: GetAttribute returns null when the attribute is
            // absent, so a second call with the same attribute name throws ApplicationException
            // instead of adding it again. Example: SetAttributeDownload(true) writes
            // download="true", and a later SetAttributeDownload(false) throws.
            if (_xmlAttributes.GetAttribute("download") == null)
            {
                _xmlAttributes.AddBoolAttribute("download", bDownload);
            }
            else
            {
                throw new ApplicationException("Only one download Attribute per Parameter is allowed");
            }
        }

        public void SetAttributeFunctional(bool bFunctional)
        {
            if (_xmlAttributes.GetAttribute("functional") == null)
            {
                _xmlAttributes.AddBoolAttribute("functional", bFunctional);
            }
            else
            {
                throw new ApplicationException("Only one functional Attribute per Parameter is allowed");
            }
        }

        public void SetAttributeOnlineAccess(AccessRight onlineAccess)
        {
            if (_xmlAttributes.GetAttribute("onlineaccess") == null)
            {
                // Starts at "readwrite", so an AccessRight value not listed in the switch is
                // written as readwrite.
                string str = "readwrite";
                switch (onlineAccess)
                {
                    case AccessRight.ReadWrite:
                        str = "readwrite";
                        break;
                    case AccessRight.Read:
                        str = "read";
                        break;
                    case AccessRight.Write:
                        str = "write";
                        break;
                    case AccessRight.None:
                        str = "none";
                        break;
                }
                _xmlAttributes.AddStringAttribute("onlineaccess", str);
            }
            else
            {
                throw new ApplicationException("Only one onlineaccess Attribute per Parameter is allowed");
            }
        }

        public void SetAttributeOfflineAccess(AccessRight offlineAccess)
        {
            if (_xmlAttributes.GetAttribute("offlineaccess") == null)
            {
                // Same mapping as online access, stored under offlineaccess; the two attributes
                // are checked independently.
                string str = "readwrite";
                switch (offlineAccess)
                {
                    case AccessRight.ReadWrite:
                        str = "readwrite";
                        break;
                    case AccessRight.Read:
                        str = "read";
                        break;
                    case AccessRight.Write:
                        str = "write";
                        break;
                    case AccessRight.None:
                        str = "none";
                        break;
                }
                _xmlAttributes.AddStringAttribute("offlineaccess", str);
            }
            else
            {
                throw new ApplicationException("Only one offlineaccess Attribute per Parameter is allowed");
            }
        }

        public void AddCustomType( XmlElement xmlCustomType )
        {
            _customTypeHelper.AddCustomType( xmlCustomType );
        }

        public void AddCustomType( string stCustomType )
        {
            _customTypeHelper.AddCustomType( stCustomType );
        }

        public void SetAttributeChannel(ChannelType channelType)
        {
            if (_xmlAttributes.GetAttribute("channel") == null)
            {
                // Any ChannelType value outside the listed cases stays "none".
                string str = "none";
                switch (channelType)
                {
                    case ChannelType.Input:
                        str = "input";
                        break;
                    case ChannelType.Output:
                        str = "output";
                        break;
                    case ChannelType.OutputReadOnly:
                        str = "output_readonly";
                        break;
                    case ChannelType.None:
                        str = "none";
                        break;
                }
                _xmlAttributes.AddStringAttribute("channel", str);
            }
            else
            {
                throw new ApplicationException("Only one channel Attribute per Parameter is allowed");
            }
        }


        public void SetAttributeDiag(DiagType diagType)
        {
            // Diag values are written under the same channel attribute as SetAttributeChannel. A
            // parameter therefore carries either a channel type or a diag type, and calling both
            // throws on the second call.
            if (_xmlAttributes.GetAttribute("channel") == null)
            {
                string str = "none";
                switch (diagType)
                {
                    case DiagType.Diag:
                        str = "diag";
                        break;
                    case DiagType.DiagAck:
                        str = "diagAck";
                        break;
                    case DiagType.None:
                        str = "none";
                        break;
                }
                _xmlAttributes.AddStringAttribute("channel", str);
            }
            else
            {
                throw new ApplicationException("Only one channel Attribute per Parameter is allowed");
            }
        }


        public void SetAttributeCreateDownloadStructure(bool bCreateDownloadStructure)
        {
            if (_xmlAttributes.GetAttribute("createDownloadStructure") == null)
            {
                _xmlAttributes.AddBoolAttribute("createDownloadStructure", bCreateDownloadStructure);
            }
            else
            {
                throw new ApplicationException("Only one createDownloadStructure Attribute per Parameter is allowed");
            }
        }

        #region IBuilderParameter2 Members

        public void SetUnit(IBuilderStringRef unit)
        {
            _setUnitHelper.SetUnit(unit);
        }

        #endregion

        #region IBuilderSetFilter Members

        public void SetFilter(string stFilterList)
        {
            _setFilterHelper.SetFilter( stFilterList );
        }

        #endregion

        #region IBuilderParameter3 Members

        public void SetCreateInHostConnector(bool bCreateInHostConnector)
        {
            if (_xmlAttributes.GetAttribute("createInHostConnector") == null)
            {
                _xmlAttributes.AddBoolAttribute("createInHostConnector", bCreateInHostConnector);
            }
            else
            {
                throw new ApplicationException("Only one createInHostConnector Attribute per Parameter is allowed");
            }
        }

        #endregion

        #region IBuilderParameter4 Members

        public void SetCreateInChildConnector(bool bCreateInChildConnector)
        {
            if (_xmlAttributes.GetAttribute("createInChildConnector") == null)
            {
                _xmlAttributes.AddBoolAttribute("createInChildConnector", bCreateInChildConnector);
            }
            else
            {
                throw new ApplicationException("Only one createInChildConnector Attribute per Parameter is allowed");
            }
        }

        #endregion

        #region IBuilderParameter5 Members

        public void SetOnlineParameter(bool bOnlineParameter)
        {
            if (_xmlAttributes.GetAttribute("onlineparameter") == null)
            {
                _xmlAttributes.AddBoolAttribute("onlineparameter", bOnlineParameter);
            }
            else
            {
                throw new ApplicationException("Only one onlineparameter Attribute per Parameter is allowed");
            }
        }

        #endregion

        #region IBuilderParameter6 Members

        public void SetNoManualAddress(bool bNoManualAddress)
        {
            if (_xmlAttributes.GetAttribute("noManualAddress") == null)
            {
                _xmlAttributes.AddBoolAttribute("noManualAddress", bNoManualAddress);
            }
            else
            {
                throw new ApplicationException("Only one noManualAddress Attribute per Parameter is allowed");
            }
        }

        #endregion

        #region IBuilderParameter Members
        public void SetLogicalParameter(bool bLogicalParameter)
        {
            if (_xmlAttributes.GetAttribute("logicalParameter") == null)
            {
                _xmlAttributes.AddBoolAttribute("logicalParameter", bLogicalParameter);
            }
            else
            {
                throw new ApplicationException("Only one logicalParameter Attribute per Parameter is allowed");
            }
        }
        #endregion

        #region IBuilderParameter9 Members
        public void SetMapOnlyNew(bool bMapOnlyNew)
        {
            if (_xmlAttributes.GetAttribute("mapOnlyNew") == null)
            {
                _xmlAttributes.AddBoolAttribute("mapOnlyNew", bMapOnlyNew);
            }
            else
            {
                throw new ApplicationException("Only one mapOnlyNew Attribute per Parameter is allowed");
            }
        }
        #endregion

        #region IBuilderParameter7 Members
        public void SetMapSize(ulong ulMapSize)
        {
            if (_xmlAttributes.GetAttribute("mapSize") == null)
            {
                // Written in decimal, e.g. 4096 becomes mapSize="4096".
                _xmlAttributes.AddStringAttribute("mapSize", ulMapSize.ToString());
            }
            else
            {
                throw new ApplicationException("Only one mapSize Attribute per Parameter is allowed");
            }
        }
        #endregion

        #region IBuilderParameter8 Members
        public void SetMapOffset( ulong ulMapOffset )
        {
            if ( _xmlAttributes.GetAttribute( "mapOffset" ) == null )
            {
                // Same decimal form as mapSize, under its own attribute name.
                _xmlAttributes.AddStringAttribute( "mapOffset", ulMapOffset.ToString() );
            }
            else
            {
                throw new ApplicationException( "Only one mapOffset Attribute per Parameter is allowed" );
            }
        }
        #endregion

        #region IBuilderParameter10 Members

        public void SetOnlineChangeEnabled( bool bEnabled )
        {
            if ( _xmlAttributes.GetAttribute( "OnlineChangeEnabled" ) == null )
            {
                _xmlAttributes.AddBoolAttribute( "OnlineChangeEnabled", bEnabled );
            }
            else
            {
                throw new ApplicationException( "Only one OnlineChangeEnabled Attribute per Parameter is allowed" );
            }
        }

        public void SetTraceSystemRecord( bool bEnabled )
        {
            if ( _xmlAttributes.GetAttribute( "TraceSystemRecord" ) == null )
            {
                _xmlAttributes.AddBoolAttribute( "TraceSystemRecord", bEnabled );
            }
            else
            {
                throw new ApplicationException( "Only one TraceSystemRecord Attribute per Parameter is allowed" );
            }
        }

        public void SetConstantValue( bool bEnabled )
        {
            if ( _xmlAttributes.GetAttribute( "constantValue" ) == null )
            {
                _xmlAttributes.AddBoolAttribute( "constantValue", bEnabled );
            }
            else
            {
                throw new ApplicationException( "Only one constantValue Attribute per Parameter is allowed" );
            }
        }

        public void SetDriverSpecific( string stDriverSpecific )
        {
            if ( _xmlAttributes.GetAttribute( "driverSpecific" ) == null )
            {
                _xmlAttributes.AddStringAttribute( "driverSpecific", stDriverSpecific );
            }
            else
            {
                throw new ApplicationException( "Only one driverSpecific Attribute per Parameter is allowed" );
            }
        }

        public void SetOnlineHelpUrl( string stUrl )
        {
            if ( _xmlAttributes.GetAttribute( "onlineHelpUrl" ) == null )
            {
                _xmlAttributes.AddStringAttribute( "onlineHelpUrl", stUrl );
            }
            else
            {
                throw new ApplicationException( "Only one onlineHelpUrl Attribute per Parameter is allowed" );
            }
        }

        public void SetAlwaysMapping( bool bAlwaysMapping )
        {
            if ( _xmlAttributes.GetAttribute( "alwaysmapping" ) == null )
            {
                _xmlAttributes.AddBoolAttribute( "alwaysmapping", bAlwaysMapping );
            }
            else
            {
                throw new ApplicationException( "Only one alwaysmapping Attribute per Parameter is allowed" );
            }
        }

        public void SetAlwaysMappingMode( AlwaysMappingMode mode )
        {
            if ( _xmlAttributes.GetAttribute( "alwaysmappingMode" ) == null )
            {
                string val = string.Empty;

                // The enum member name is written verbatim as the attribute value, e.g.
                // AlwaysInBusCycle becomes alwaysmappingMode="AlwaysInBusCycle".
                switch ( mode )
                {
                    case AlwaysMappingMode.OnlyIfUnused:
                        val = "OnlyIfUnused";
                        break;
                    case AlwaysMappingMode.AlwaysInBusCycle:
                        val = "AlwaysInBusCycle";
                        break;
                }
                _xmlAttributes.AddStringAttribute( "alwaysmappingMode", val );
            }
            else
            {
                throw new ApplicationException( "Only one alwaysmappingMode Attribute per Parameter is allowed" );
            }
        }

        public void SetInstanceVariable( string stVariable )
        {
            if ( _xmlAttributes.GetAttribute( "instanceVariable" ) == null )
            {
                _xmlAttributes.AddStringAttribute( "instanceVariable", stVariable );
            }
            else
            {
                throw new ApplicationException( "Only one instanceVariable Attribute per Parameter is allowed" );
            }
        }

        public void SetPreparedValueAccess( bool bAccess )
        {
            if ( _xmlAttributes.GetAttribute( "preparedValueAccess" ) == null )
            {
                _xmlAttributes.AddBoolAttribute( "preparedValueAccess", bAccess );
            }
            else
            {
                throw new ApplicationException( "Only one preparedValueAccess Attribute per Parameter is allowed" );
            }
        }

        public void SetUseRefactoring( bool bEnable )
        {
            if ( _xmlAttributes.GetAttribute( "useRefactoring" ) == null )
            {
                _xmlAttributes.AddBoolAttribute( "useRefactoring", bEnable );
            }
            else
            {
                throw new ApplicationException( "Only one useRefactoring Attribute per Parameter is allowed" );
            }
        }

        #endregion
    }

    #region IBuilderAddLogicalDevice

    internal class AddLogicalDeviceHelper : HelperBase, IBuilderAddLogicalDevice
    {
        #region IBuilderAddLogicalDevice implementation
        public AddLogicalDeviceHelper(BuilderBase builder) :
            base(builder)
        {
        }

        /// <summary>
        /// Creates the logical device node and places it into the owning builder through
        /// InsertChild. The builder is returned so the caller can go on setting its index and
        /// matching devices.
        /// </summary>
        public IBuilderLogicalDevice AddLogicalDevice()
        {
            LogicalDeviceBuilder logicalDevice = new LogicalDeviceBuilder(_context);
            NodeBuilder node = logicalDevice.Value;
            _builder.InsertChild(node);
            return logicalDevice;
        }
        #endregion
    }
    #endregion

    #region LogicalDeviceBuilder

    internal class LogicalDeviceBuilder : BuilderBase, IBuilderLogicalDevice
    {
        #region IBuilderLogicalDevice implementation
        public LogicalDeviceBuilder(BuilderContext context) :
            base(context)
        {
            _xmlElement = new NodeBuilder("LogicalDevice");
        }

        public void SetInsertAutoIndex(uint uiInsertAutoIndex)
        {
            // The check is on the LogicalDevice element itself, because this builder has no
            // separate Attributes child; a second call throws.
            if (_xmlElement.GetAttribute("insertAutoIndex") == null)
            {
                _xmlElement.AddStringAttribute("insertAutoIndex", uiInsertAutoIndex.ToString());
            }
            else
            {
                throw new ApplicationException("Only one insertAutoIndex per logical device is allowed");
            }
        }

        /// <summary>
        /// Each call appends another MatchingLogicalDevice child, so one logical device can list
        /// several matches; there is no duplicate check.
        /// </summary>
        public void AddMatchingLogicalDevice(int nDeviceType, string stDeviceId, string stVersion)
        {
            MatchingLogicalDeviceBuilder mdb = new MatchingLogicalDeviceBuilder(_context, nDeviceType, stDeviceId, stVersion);
            NodeBuilder node = mdb.Value;
            _xmlElement.AppendChild(node);
        }

        /// <summary>
        /// Module-id form of the match; both overloads may be mixed on the same logical device.
        /// </summary>
        public void AddMatchingLogicalDevice(string stModuleId)
        {
            MatchingLogicalDeviceBuilder mdb = new MatchingLogicalDeviceBuilder(_context, stModuleId);
            NodeBuilder node = mdb.Value;
            _xmlElement.AppendChild(node);
        }
        #endregion
    }

    #endregion

    #region MatchingLogicalDeviceBuilder

    internal class MatchingLogicalDeviceBuilder : BuilderBase
    {
        public MatchingLogicalDeviceBuilder(BuilderContext context, int nDeviceType, string stDeviceId, string stVersion) :
            base(context)
        {
            _xmlElement = new NodeBuilder("MatchingLogicalDevice");
            // The device reference identification built from type, id and version becomes the only
            // child of the match.
            DeviceRefIdentificationBuilder drib = new DeviceRefIdentificationBuilder(_context, nDeviceType, stDeviceId, stVersion);
            _xmlElement.AppendChild(drib.Value);
            
        }

        public MatchingLogicalDeviceBuilder(BuilderContext context, string stModuleId) :
            base(context)
        {
            _xmlElement = new NodeBuilder("MatchingLogicalDevice");
            // This form holds the match as a LocalModuleId text child instead of a device
            // identification.
            _xmlElement.AppendChild("LocalModuleId", stModuleId);
        }
    }

    #endregion

    #region NodeBuilder

    /// <summary>
    /// This class is an helper class for more flexible XML creation. The creation of the content is
    /// separated from the management of nodes, which follows a simpler API than XmlDocument or XmlWriter,
    /// respectively.
    /// </summary>
    internal class NodeBuilder : System.Collections.IEnumerable
    {
        /// <summary>
        /// Sibling and child links. _child is the first child, and the first child's _prev points
        /// at the last child (at itself when alone), while the last child's _next is null, so
        /// appending finds the tail without walking the list. Example: children A, B, C give
        /// A._prev = C and C._next = null.
        /// </summary>
        private NodeBuilder _parent;
        private NodeBuilder _next;
        private NodeBuilder _prev;
        private NodeBuilder _child;

        private string _stName;
        /// <summary>
        /// A node holds either text content or a cloned XmlElement. Once _xmlContent is set, every
        /// structural operation throws InvalidOperationException, and Dump writes that element
        /// instead of the name, attributes and children.
        /// </summary>
        private string _stContent;
        private XmlElement _xmlContent;
        /// <summary>
        /// Created lazily on the first attribute; HasAttributes and Dump treat null as no
        /// attributes.
        /// </summary>
        private LDictionary<string, string> _attributes;

        public NodeBuilder(string stName)
            : this(stName, null, null)
        {
        }

        public NodeBuilder(string stName, string stContent)
            : this(stName, stContent, null)
        {
        }

        public NodeBuilder(string stName, XmlElement xmlContent)
            : this(stName, null, xmlContent)
        {
        }

        private NodeBuilder(string stName, string stContent, XmlElement xmlContent)
        {
            _stName = stName;
            _stContent = stContent;
            if (xmlContent != null)
            {
                // Deep clone, so later changes to the caller's element do not reach the stored
                // content.
                _xmlContent = (XmlElement)xmlContent.CloneNode(true);
            }
            else
            {
                _xmlContent = null;
            }
            _next = null;
            _prev = null;
            _parent = null;
            _child = null;
            _attributes = null;
        }

        /// <summary>
        /// Allowed even for a node with xml content, though Dump then does not use the name.
        /// </summary>
        public void Rename(string stNewName)
        {
            _stName = stNewName;
        }

        /// <summary>
        /// Renames every direct child with the old name, not just the first, and leaves
        /// grandchildren untouched.
        /// </summary>
        public void ChildRename(string stOldName, string stNewName)
        {
            if (_xmlContent != null)
            {
                throw new InvalidOperationException("Not valid operation for a node with an xml content");
            }

            for (NodeBuilder child = _child; child != null; child = child._next)
            {
                if (child._stName == stOldName)
                {
                    child._stName = stNewName;
                }
            }
        }

        /// <summary>
        /// Returns null when there is no attribute dictionary or the key is missing; callers use
        /// that null as the "not yet set" test.
        /// </summary>
        public string GetAttribute(string stName)
        {
            if (_xmlContent != null)
            {
                throw new InvalidOperationException("Not valid operation for a node with an xml content");
            }

            if (_attributes != null && _attributes.ContainsKey(stName))
            {
                return _attributes[stName];
            }
            else
            {
                return null;
            }
        }

        public void AddBoolAttribute(string stName, bool bValue)
        {
            if (_xmlContent != null)
            {
                throw new InvalidOperationException("Not valid operation for a node with an xml content");
            }
            string stValue = "false";
            if (bValue)
            {
                stValue = "true";
            }
            AddStringAttribute(stName, stValue);
        }

        public void AddStringAttribute(string stName, string stValue)
        {
            if (_xmlContent != null)
            {
                throw new InvalidOperationException("Not valid operation for a node with an xml content");
            }
            if (_attributes == null)
            {
                _attributes = new LDictionary<string, string>();
            }

            // No presence check here; callers that must not repeat an attribute test GetAttribute
            // first.
            _attributes.Add(stName, stValue);
        }

        public void PrependChild(NodeBuilder child)
        {
            if (_xmlContent != null)
            {
                throw new InvalidOperationException("Not valid operation for a node with an xml content");
            }

            // Keeps the tail pointer. The new first child inherits the old first child's _prev
            // (the tail), and in an empty list it points at itself because it is also the tail.
            child._parent = this;
            if ( _child != null )
            {
                child._prev = _child._prev;
                _child._prev = child;
                child._next = _child;
                _child = child;
            }
            else
            {
                _child = child;
                _child._prev = child;
            }
        }

        public NodeBuilder AppendChild(string stName)
        {
            if (_xmlContent != null)
            {
                throw new InvalidOperationException("Not valid operation for a node with an xml content");
            }

            // Convenience overload: creates the node, appends it through the NodeBuilder overload
            // and returns it so the caller can fill it.
            NodeBuilder nb = new NodeBuilder(stName);
            AppendChild(nb);
            
            return nb;
        }

        public NodeBuilder AppendChild(string stName, string stContent)
        {
            if (_xmlContent != null)
            {
                throw new InvalidOperationException("Not valid operation for a node with an xml content");
            }

            NodeBuilder nb = new NodeBuilder(stName, stContent);
            AppendChild(nb);

            return nb;
        }

        public void AppendChild(NodeBuilder child)
        {
            if (_xmlContent != null)
            {
                throw new InvalidOperationException("Not valid operation for a node with an xml content");
            }

            // Only a child that already has links is checked. The walk starts at this node's first
            // child, follows parent links upward, and throws if it meets the child.
            if (child._parent != null || child._prev != null || child._next != null)
            {
                for (NodeBuilder parent = _child; parent != null; parent = parent._parent)
                {
                    if (parent == child)
                    {
                        throw new InvalidOperationException("child is already in list, loop may occurr");
                    }
                }
            }

            child._parent = this;
            if ( _child != null )
            {
                // InsertAfter can add nodes past the cached tail without updating it, so the
                // cached tail is first advanced along _next until it is really the last node.
                // Example: the tail is cached at B but B._next is C, so _child._prev moves to C
                // before the new node is linked after it.
                if ( _child._prev != null )
                {
                    while ( _child._prev._next != null )
                        _child._prev = _child._prev._next;
                }
                child._prev = _child._prev;
                _child._prev._next = child;
                _child._prev = child;
            }
            else
            {
                // Empty list: the child becomes first, and its _prev points at itself as the tail.
                _child = child;
                _child._prev = child;
            }
        }

        public void InsertAfter(NodeBuilder newChild, NodeBuilder refChild)
        {
            if (_xmlContent != null)
            {
                throw new InvalidOperationException("Not valid operation for a node with an xml content");
            }

            // Splices newChild right after refChild and patches the following node's _prev. When
            // refChild is the last child, the first child's cached tail is left as is, and
            // AppendChild advances it later.
            newChild._parent = this;
            newChild._next = refChild._next;
            newChild._prev = refChild;
            newChild._prev._next = newChild;
            if ( newChild._next != null )
            {
                newChild._next._prev = newChild;
            }
        }

        public void InsertBefore(NodeBuilder newChild, NodeBuilder refChild)
        {
            if (_xmlContent != null)
            {
                throw new InvalidOperationException("Not valid operation for a node with an xml content");
            }

            newChild._parent = this;
            newChild._next = refChild;
            // Inserting before the first child makes newChild the head, so it takes over the tail
            // pointer from refChild._prev. Otherwise it is spliced between refChild._prev and
            // refChild.
            if ( refChild == _child )
            {
                _child = newChild;
                newChild._prev = refChild._prev;
                refChild._prev = newChild;
            }
            else
            {
                newChild._prev = refChild._prev;
                newChild._next._prev = newChild;
                newChild._prev._next = newChild;
            }
        }

        public NodeBuilder CloneNode()
        {
            if (_xmlContent != null)
            {
                throw new InvalidOperationException("Not valid operation for a node with an xml content");
            }
            return CloneNode(null);
        }

        /// <summary>
        /// Deep copy: the name (or the new name), text content and attributes are copied, and each
        /// child is cloned recursively and appended. A child with xml content makes the whole clone
        /// throw InvalidOperationException, because the recursive CloneNode refuses it.
        /// </summary>
        public NodeBuilder CloneNode(string stNewName)
        {
            if (_xmlContent != null)
            {
                throw new InvalidOperationException("Not valid operation for a node with an xml content");
            }
            string stName;
            if (stNewName == null)
            {
                stName = _stName;
            }
            else
            {
                stName = stNewName;
            }

            NodeBuilder clone = new NodeBuilder(stName, _stContent);
            if (_attributes != null)
            {
                clone._attributes = new LDictionary<string, string>();
                foreach (KeyValuePair<string, string> attr in _attributes)
                {
                    clone._attributes.Add(attr.Key, attr.Value);
                }
            }

            for (NodeBuilder child = _child; child != null; child = child._next)
            {
                clone.AppendChild(child.CloneNode());
            }

            return clone;
        }

        public bool HasChildNodes
        {
            get
            {
                return _child != null;
            }
        }

        public bool HasAttributes
        {
            get
            {
                return _attributes != null && _attributes.Count > 0;
            }
        }

        /// <summary>
        /// Writes this node and then every following sibling. The first child's Dump writes the
        /// whole child list, and the trailing _next call walks the siblings, so recursion depth
        /// grows with the length of a sibling list. Calling Dump on a middle child writes it and
        /// the siblings after it, not those before it.
        /// </summary>
        public void Dump(XmlWriter writer)
        {
            if (_xmlContent != null)
            {
                _xmlContent.WriteTo(writer);
            }
            else
            {
                writer.WriteStartElement(_stName);
                if (_attributes != null)
                {
                    if (_attributes.Count > 0)
                    {
                        foreach (KeyValuePair<string, string> attr in _attributes)
                        {
                            writer.WriteAttributeString(attr.Key, attr.Value);
                        }
                    }
                }
                if (_stContent != null)
                {
                    // Empty text writes no content. Text beginning with a CDATA opener goes to
                    // WriteRaw unescaped, and any other text is escaped by WriteString.
                    if (_stContent != "")
                    {
                        if (_stContent.StartsWith("<![CDATA["))
                        {
                            writer.WriteRaw(_stContent);
                        }
                        else
                        {
                            writer.WriteString(_stContent);
                        }
                    }
                }
                if (_child != null)
                {
                    _child.Dump(writer);
                }
                writer.WriteEndElement();
            }
            if (_next != null)
            {
                _next.Dump(writer);
            }
        }

        public string Name
        {
            get
            {
                return _stName;
            }
        }

        #region IEnumerable Members

        /// <summary>
        /// Enumerates the direct children only, in list order.
        /// </summary>
        public System.Collections.IEnumerator GetEnumerator()
        {
            if (_xmlContent != null)
            {
                throw new InvalidOperationException("Not valid operation for a node with an xml content");
            }

            // child enumerator
            return new ChildEnumerator(this);
        }

        #endregion

        #region Helper Class

        private class ChildEnumerator : System.Collections.IEnumerator
        {
            private NodeBuilder _node;
            private NodeBuilder _current;
            #region IEnumerator Members

            internal ChildEnumerator(NodeBuilder node)
            {
                _node = node;
            }

            public void Reset()
            {
                _current = null;
            }

            public object Current
            {
                get
                {
                    return _current;
                }
            }

            /// <summary>
            /// The first call, or the first after Reset, starts at the node's first child. Later
            /// calls follow _next, and false is returned once past the last child.
            /// </summary>
            public bool MoveNext()
            {
                if (_current == null)
                {
                    _current = _node._child;
                }
                else
                {
                    _current = _current._next;
                }
                return (_current != null);
            }
            #endregion
        }
        #endregion
    }

    #endregion
}
