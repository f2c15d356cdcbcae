using System;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DataSourceObject.CodeGeneration;

namespace PELTELOR.ElreVia.DataSourceObject
{
	/// <summary>
	/// Volatile variable item.
	/// </summary>
	[DebuggerDisplay("VolatileVariablePathItem: {Name}")]
	[StorageVersion("3.3.0.0")]
	[TypeGuid("{81115036-A275-4521-B514-9EDD822447D0}")]
	class VolatileVariablePathItem : VariablePathItemBase, ICompilerelevantUpdateable, IVolatileVariablePathItem
	{

		/// <summary>
		/// The offset of the variable within the making file of the application.
		/// The identification is done by the OnlineID.
		/// </summary>
		[DefaultSerialization("Offset")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		int _nOffset;

		// WORD / BOOL addressing
		[DefaultSerialization("InputAssigns")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		string _stInputAssigns; // Definition of the input assignments. For it won't be a IInputAssign array but "var0a := FALSE; var0b := TRUE; ..." to reduce runtime efforts.

		// ExtraVariableAttributes : Properties
		[DefaultSerialization("PropertyInfo")]
		[StorageVersion("3.4.1.0")]
		[StorageDefaultValueAttribute(PropertyMonitoringState.NoProperty)]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		PropertyMonitoringState _propertyInfo;

		#region initialization
		/// <summary>
		/// Constructor
		/// </summary>
		public VolatileVariablePathItem()
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
        /// <param name="walkInfo">The walk information that is the context of this item. Must not be null.</param>
		/// <param name="optSignature"> </param>
		/// <param name="variable">The variable that reflects the monitored variable.</param>
        /// <param name="stName">The name.</param>
        /// <param name="stQualifiedName">The qualified name.</param>
        /// <param name="addressInfo">The address info.</param>
        /// <exception cref="ArgumentNullException">walkInfo is null</exception>
        /// <exception cref="ArgumentNullException">variable is null</exception>
        /// <exception cref="ArgumentNullException">addressinfo is null</exception>
        public VolatileVariablePathItem(WalkCompileContextInfo walkInfo, ISignature optSignature, IVariable variable, string stName, string stQualifiedName, IAddressInfo addressInfo)
            :this(stName, stQualifiedName)
		{
            if(walkInfo == null) throw new ArgumentNullException("walkInfo");
            if(variable == null) throw new ArgumentNullException("variable");
            if(addressInfo == null) throw new ArgumentNullException("addressinfo");
            // A non-null address info that the factory cannot convert is rejected here, before any
            // state is derived.
            if (!SerializableAddressInfoFactory.Singleton.CanCreate(addressInfo)) throw new ArgumentException("addressinfo");
            DeriveTypeInformation(walkInfo, optSignature, variable);

            // An offset of -1 marks a variable that has no data location.
            if (variable.DataLocation != null)
                _nOffset = variable.DataLocation.Offset;
            else
                _nOffset = -1;
            // The incoming address info is converted by the factory rather than kept as given, so
            // the stored value is the factory's serializable form.
            _addrInfo = SerializableAddressInfoFactory.Singleton.Create(addressInfo);
            _stIcon = Utilities.GetIconFromVariable(variable);
            _icon = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), _stIcon);

            // Attributes copied from the variable are added after the constructor chain has set
            // MonitorByDefault, so a variable attribute of the same name meets that default here.
            AttributesTransferrer.CopyAttributes(this, variable);

            // Runs last because it overwrites the _stType set by DeriveTypeInformation, but only
            // for arrays; every other type keeps the derived string.
            SetArrayTypeWithoutConstants(walkInfo, variable);
		}

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="walkInfo">The walk information that is the context of this item. Must not be null.</param>
        /// <param name="optSignature">The opt signature.</param>
        /// <param name="variable">The variable.</param>
        /// <param name="stName">The name.</param>
        /// <param name="stQualifiedName">The qualified name.</param>
        /// <param name="bEmptyAddrInfo">if set to <c>true</c> [b empty addr info].</param>
        /// <exception cref="ArgumentNullException">walkInfo is null</exception>
        /// <exception cref="ArgumentNullException">variable is null</exception>
        /// <exception cref="ArgumentNullException">variable.Type is null</exception>
        public VolatileVariablePathItem(WalkCompileContextInfo walkInfo, ISignature optSignature, IVariable variable, string stName, string stQualifiedName, bool bEmptyAddrInfo)
            :this(stName, stQualifiedName)
        {
            if (walkInfo == null) throw new ArgumentNullException("walkInfo");
            if (variable == null) throw new ArgumentNullException("variable");
            if (variable.Type == null) throw new ArgumentNullException("variable.Type");

            DeriveTypeInformation(walkInfo, optSignature, variable);

            if (variable.DataLocation != null)
                _nOffset = variable.DataLocation.Offset;
            else
                _nOffset = -1;
            _stIcon = Utilities.GetIconFromVariable(variable);
            _icon = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), _stIcon);
            // Unlike the first constructor, no address is taken from the variable, so
            // InitAddressInfo later emits no addrInfo statements for this item.
            _addrInfo = SerializableAddressInfoFactory.Singleton.CreateEmpty();
            SetArrayTypeWithoutConstants(walkInfo, variable);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="walkInfo">The walk information that is the context of this item. Must not be null.</param>
        /// <param name="variable">The dummy variable.</param>
        /// <param name="stName">The name.</param>
        /// <param name="iSize">The size.</param>
        /// <exception cref="ArgumentNullException">walkInfo is null</exception>
        /// <exception cref="ArgumentNullException">variable is null</exception>
        /// <exception cref="ArgumentNullException">variable.Type is null</exception>
        public VolatileVariablePathItem(WalkCompileContextInfo walkInfo, IVariable variable, string stName, int iSize)
            :this(stName, "")
        {
            if (walkInfo == null) throw new ArgumentNullException("walkInfo");
            if (variable == null) throw new ArgumentNullException("variable");
            if (variable.Type == null) throw new ArgumentNullException("variable.Type");

            // The item is shown as a raw byte block of iSize bytes; for iSize 4 this gives
            // "ARRAY[0..3] OF BYTE". An iSize of 0 gives the bound 0..-1.
            _stType = String.Format("ARRAY[0..{0}] OF BYTE", iSize - 1);
            // -> no constant occurenced here
            _tc = TypeClass.Pointer;
            _stBaseType = string.Empty;

            if (variable.DataLocation != null)
                _nOffset = variable.DataLocation.Offset;
			else
				_nOffset = -1;
            _stIcon = Utilities.GetIconFromVariable(variable);
            _icon = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), _stIcon);

            _addrInfo = SerializableAddressInfoFactory.Singleton.CreateEmpty();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="stName">The name.</param>
        /// <param name="stQualifiedName">The qualified name.</param>
        /// <param name="icon">The icon.</param>
        public VolatileVariablePathItem(string stName, string stQualifiedName, Icon icon)
            : this(stName, stQualifiedName)
        {
            _icon = icon;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="stName">The name.</param>
        /// <param name="stQualifiedName">The qualified name.</param>
        VolatileVariablePathItem(string stName, string stQualifiedName) : base(stName, stQualifiedName)
		{
			// Every item starts with MonitorByDefault set to false and with write access; both are
			// set before any public constructor body runs.
			AddAttribute("MonitorByDefault", "false"); //converted to monitoring without modificator
			_accessRight = DataSourceAccessRights.Write; // default
		}

        /// <summary>
        /// Recursive method that checks for constants, used for dimensional declarations
        /// </summary>
        /// <param name="walkInfo">The walk information that is the context of this item. Must not be null.</param>
        /// <param name="type"> </param>
        private string CheckArrayConstants(WalkCompileContextInfo walkInfo, ICompiledType type)
        {
            if (type.Class == TypeClass.Array)
            {
                ICompiledType targetType = (type as IArrayType).Base as ICompiledType;
                IArrayDimension[] arDims = (type as IArrayType).Dimensions;
                StringBuilder sbDim = new StringBuilder();
                sbDim.Append("ARRAY [");
                for (int i = 0; i < arDims.Length; i++)
                {
                    bool bIsNull = false;
                    // bIsNull is shared by both bounds and never read, so a bound that cannot be
                    // resolved is not detected here. The bounds are evaluated in walkInfo.Scope,
                    // so a constant used as a bound becomes its number: [0..MAX] with MAX = 9 is
                    // written as "0..9".
                    int iLo = (int) arDims[i].LowerBorderInt(ref bIsNull, walkInfo.Scope);
                    int iUp = (int) arDims[i].UpperBorderInt(out bIsNull, walkInfo.Scope);
                    sbDim.AppendFormat("{0}..{1}", iLo, iUp);
                    // Dimensions are comma-separated with no trailing comma; a 2-D array gives
                    // "ARRAY [0..9, 1..3] OF ...".
                    if (i < arDims.Length - 1)
                        sbDim.Append(", ");
                }
                // Recurses into the element type, so nested arrays resolve their constants at
                // every level; the recursion ends at the first type that is not an array.
                sbDim.AppendFormat("] OF {0}", CheckArrayConstants(walkInfo, targetType));
                return sbDim.ToString();
            }
            else
                return DeriveType(walkInfo, type);
        }

        /// <summary>
        /// Initializes the type information of this item according to the variable provided.
        /// </summary>
        /// <remarks>Inherited classes may override to add further initialization or call this method.</remarks>
        /// <param name="walkInfo">The walk information that is the context of this item. Must not be null.</param>
        /// <param name="optSignature">Signature of the answer provided by the VariousVars interface of the DeviceObject, may be null</param>
        /// <param name="variable">The variable this item is to be initialized of. Must not be null.</param>
        protected override void DeriveTypeInformation(WalkCompileContextInfo walkInfo, ISignature optSignature, IVariable variable)
        {
            base.DeriveTypeInformation(walkInfo, optSignature, variable);
            // Runs after the base call so the property monitoring state uses a variable already
            // set up by the base; optSignature may be null.
            _propertyInfo = SymbolTypeItem.GetOptionalPropertyInfo(variable, optSignature).MonitoringType;
        }

        /// <summary>
        /// Sets the type of the _ST.
        /// Constants in array dimension declaration must be resolved.
        /// </summary>
        /// <param name="walkInfo">The walk information that is the context of this item. Must not be null.</param>
        /// <param name="variable">The variable.</param>
        private void SetArrayTypeWithoutConstants(WalkCompileContextInfo walkInfo, IVariable variable)
        {
            // Reads CompiledType.Class with no null check, so the variable must carry a compiled
            // type.
            if (variable != null && variable.CompiledType.Class == TypeClass.Array)
            {
                _stType = CheckArrayConstants(walkInfo, variable.CompiledType);
            }
        }
		#endregion
		#region Properties
        public override string NodeType
        {
            get 
            {
                // The NodeType strings are fully qualified names written into generated code, so
                // they must match the target names exactly. GetNodeType returns the same mapping
                // from an ICompiledType.
                switch (_tc)
                {
                    case TypeClass.Array:
                        return "Data_Server.SymbolicVarsBase.Collections.InstancePathBuildingNodeType.ArrayNode";
                    case TypeClass.StructUnion:
                        return "Data_Server.SymbolicVarsBase.Collections.InstancePathBuildingNodeType.StructuredNode";
                    case TypeClass.Pointer:
                        return "Data_Server.SymbolicVarsBase.Collections.InstancePathBuildingNodeType.PointerNode";
                    default:
                        return "Data_Server.SymbolicVarsBase.Collections.InstancePathBuildingNodeType.ValueNode";
                }
            }
        }
		
		public SymbolAccess MapToSymbolAccess(DataSourceAccessRights accessRight)
		{
			// Only Write and Input map to access; every other right, including Constant, becomes
			// None.
			switch(accessRight)
			{					
				case DataSourceAccessRights.Write:
					return SymbolAccess.ReadWrite;
					
				case DataSourceAccessRights.Input:
					return SymbolAccess.Read;
					
				default:
					return SymbolAccess.None;
			}
		}
		#endregion

        /// <summary>
        /// Adds the declarations for this item and all its child items to the two stringbuilders
        /// provided.
        /// </summary>
        /// <param name="sbBranches">
        /// A <see cref="StringBuilder"/> that will receive all declarations for
        /// structures and arrays.
        /// </param>
        /// <param name="sbLeafs">
        /// A <see cref="StringBuilder"/> that will receive all declarations for
        /// all values.
        /// </param>
        /// <param name="stPrefix">
        /// This prefix will be prepended to all names
        /// </param>
        [Obsolete("Textual language model is no longer up to date. Use FillDeclarations instead")]
        public override void AddDeclarations(
            StringBuilder sbBranches,
            StringBuilder sbLeafs,
            string stPrefix)
        {
            // nothing to do
        }

        internal override void FillDeclarations(List<Variable> result, string prefix)
        {
            // nothing to do
        }

        internal override void FillInitCode(ISequenceStatement2 result, LanguageModelHelper lmHelp)
        {
            System.Diagnostics.Debug.Assert(result != null, "result != null");
            System.Diagnostics.Debug.Assert(lmHelp != null, "lmHelp != null");

            IExpression outExpression = VariableNameExpr(lmHelp);
            // The interface variable is assigned first; every later statement writes through the
            // same instance expression.
            result.AddStatement(lmHelp.Builder.CreateAssignmentStatement(null, VariableNameInterfaceExpr(lmHelp), outExpression));

            // Each use goes through DUP, which keeps outExpression from being reused as a single
            // node. The parent must be a SymbolPathItem, otherwise the cast throws.
            result.AddStatement(lmHelp.CreateAssignToCompo(lmHelp.DUP(outExpression), "_Father", ((SymbolPathItem)this.Parent).VariableNameExpr(lmHelp)));
            result.AddStatement(lmHelp.CreateAssignToCompo(lmHelp.DUP(outExpression), "_pstName", lmHelp.CreateAdrExpression(lmHelp.LIT(Name))));
            result.AddStatement(lmHelp.CreateAssignToCompo(lmHelp.DUP(outExpression), "_ITypeDesc", lmHelp.Builder.ParseExpression(_stBaseType, true)));
            // Parsed once here and duplicated at its second use for pLocVarBaseAddr, so _pAddress
            // and pLocVarBaseAddr hold the same address.
            IExpression instanceName = lmHelp.Builder.ParseExpression((DeriveInstanceName()), true);
            result.AddStatement(lmHelp.CreateAssignToCompo(lmHelp.DUP(outExpression), "_pAddress", lmHelp.CreateAdrExpression(instanceName)));
            // Written as the integer value of SymbolAccess, as the textual form does with {1:d}.
            result.AddStatement(lmHelp.CreateAssignToCompo(lmHelp.DUP(outExpression), "_accessRights", lmHelp.LIT((int)MapToSymbolAccess(_accessRight))));

            IExpression info = lmHelp.CreateCompoAccess(lmHelp.DUP(outExpression), "_info");
            result.AddStatement(lmHelp.CreateAssignToCompo(info, "pLocVarBaseAddr", lmHelp.CreateAdrExpression(lmHelp.DUP(instanceName))));

            // Address info comes last because it writes into the _info part that pLocVarBaseAddr
            // was just placed in.
            InitAddressInfo(result, lmHelp);
        }

        [Obsolete("Textual language model is no longer up to date. Use FillInitCode instead")]
        public override void AddInitcode(StringBuilder sbInit)
        {
            //set info for this variable
            sbInit.AppendFormat("{0} := {1};\n", VariableNameInterface, VariableName);
            sbInit.AppendFormat("{0}._Father := {1};\n", VariableName, ((SymbolPathItem)this.Parent).VariableName);
            sbInit.AppendFormat("{0}._pstName := ADR('{1}');\n", VariableName, Name);
            sbInit.AppendFormat("{0}._ITypeDesc := {1};\n", VariableName, _stBaseType);
            // derive instance name
            string instanceName = DeriveInstanceName();
            sbInit.AppendFormat("{0}._pAddress := ADR({1});\n", VariableName, instanceName.ToString()); //deref pointers
            sbInit.AppendFormat("{0}._accessRights := {1:d};\n", VariableName, MapToSymbolAccess(_accessRight));
            sbInit.AppendFormat("{0}._info.pLocVarBaseAddr := ADR({1});\n", VariableName, instanceName.ToString());
            InitAddressInfo_Textual(sbInit);
        }

        /// <summary>
        /// Builds a dotted path by prepending ancestor names; for a variable v under parent P under
        /// root R it gives "R.P.v".
        /// </summary>
        string DeriveInstanceName()
        {
            //derive instance name
            StringBuilder curInstanceName = new StringBuilder(_stName);
            SymbolPathItem symPathItem = (SymbolPathItem)this.Parent;
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 0))
            {
                while (symPathItem != null)
                {
                    curInstanceName.Insert(0, symPathItem.Name + ".");
                    symPathItem = (SymbolPathItem)symPathItem.Parent;
                }
            }
            else
            {
                while (symPathItem != null && symPathItem.Parent != null)
                {
                    curInstanceName.Insert(0, symPathItem.Name + ".");
                    symPathItem = (SymbolPathItem)symPathItem.Parent;
                }
            }
            return curInstanceName.ToString();

        }


        [Obsolete("Textual language model is no longer up to date. Use InitAddressInfo instead")]
        void InitAddressInfo_Textual(StringBuilder sbInit)
        {
            // Generated statements depend on the compiler. From 3.4.1 on, a typed addrInfo union
            // is written; older compilers use flat fields with a bAbsoluteAddr flag.
            if (_addrInfo is IAbsoluteAddressInfo)
            {
                IAbsoluteAddressInfo addressInfo = (IAbsoluteAddressInfo)_addrInfo;
                if (CompilerVersions.GE_V34_1)
                {
                    sbInit.AppendFormat("{0}._info.addrInfoType := DataItemAddrInfoType.Absolute;\n", VariableName);
                    sbInit.AppendFormat("{0}._info.addrInfo.absolute.wRemoteVarArea := {1};\n", VariableName, addressInfo.Area);
                    sbInit.AppendFormat("{0}._info.addrInfo.absolute.dwRemoteVarBaseOffset := {1};\n", VariableName, addressInfo.Offset);
                    sbInit.AppendFormat("{0}._info.addrInfo.absolute.btRemoteVarBitOffset := {1};\n", VariableName, addressInfo.BitOffset);
                }
                else
                {
                    sbInit.AppendFormat("{0}._info.bAbsoluteAddr := TRUE;\n", VariableName);
                    sbInit.AppendFormat("{0}._info.wRemoteVarArea := {1};\n", VariableName, addressInfo.Area);
                    sbInit.AppendFormat("{0}._info.dwRemoteVarBaseOffset := {1};\n", VariableName, addressInfo.Offset);
                    if(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 1, 20))
                        sbInit.AppendLine(string.Format("{{IF defined(variable:__DATASERVER_VERSION_3_2_0_3)}}\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t{0}._info.btRemoteVarBitOffset := {1};\r\n\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t{{END_IF}}", VariableName, addressInfo.BitOffset));
                }
            }
            else if (_addrInfo is IPropertyAddressInfo)
            {
                IPropertyAddressInfo addressInfo = (IPropertyAddressInfo)_addrInfo;
                if (CompilerVersions.GE_V34_1)
                {
                    sbInit.AppendFormat("{0}._info.addrInfoType := DataItemAddrInfoType.PropertyByCall;\n", VariableName);
                    sbInit.AppendFormat("{0}._info.addrInfo.propByCall.iRemoteAreaInst := {1};\n", VariableName, addressInfo.AreaInstance);
                    sbInit.AppendFormat("{0}._info.addrInfo.propByCall.diRemoteOffsetInst := {1};\n", VariableName, addressInfo.OffsetInstance);
                    sbInit.AppendFormat("{0}._info.addrInfo.propByCall.iRemoteAreaCode := {1};\n", VariableName, addressInfo.AreaProperty);
                    sbInit.AppendFormat("{0}._info.addrInfo.propByCall.diRemoteOffsetGet := {1};\n", VariableName, addressInfo.OffsetGet);
                    sbInit.AppendFormat("{0}._info.addrInfo.propByCall.diRemoteOffsetSet := {1};\n", VariableName, addressInfo.OffsetSet);
                }
                else
                {
                    // Before 3.4.1, property addresses have no fields to fill, so they are only
                    // flagged as not absolute.
                    sbInit.AppendFormat("{0}._info.bAbsoluteAddr := FALSE;\n", VariableName);
                }
            }
            else
            {
                // From 3.4.1 on, nothing is written when no address kind is set.
                if (!CompilerVersions.GE_V34_1)
                {
                    sbInit.AppendFormat("{0}._info.bAbsoluteAddr := FALSE;\n", VariableName);
                }
            }
        }

        /// <summary>
        /// Inits the address info.
        /// </summary>
        /// <param name="result">The result. Must not be null.</param>
        /// <param name="lmHelp">The language model helper. Must not be null.</param>
        private void InitAddressInfo(ISequenceStatement2 result, LanguageModelHelper lmHelp)
        {
            System.Diagnostics.Debug.Assert(result != null, "result != null");
            System.Diagnostics.Debug.Assert(lmHelp != null, "lmHelp != null");

            IAbsoluteAddressInfo addressInfo = _addrInfo as IAbsoluteAddressInfo;
            IPropertyAddressInfo property = _addrInfo as IPropertyAddressInfo;

            // With no absolute or property address, such as an empty address info, no statements
            // are added; unlike the textual form, there is no check of the compiler version here.
            if (addressInfo != null)
            {
                InitAbsoluteAddressInfo(addressInfo, result, lmHelp);
            }
            else if (property != null)
            {
                InitPropertyAddressInfo(property, result, lmHelp);
            }
        }

        /// <summary>
        /// Inits the absolute address info.
        /// </summary>
        /// <param name="addressInfo">The address info. Must not be null.</param>
        /// <param name="result">The result. Must not be null.</param>
        /// <param name="lmHelp">The language model helper. Must not be null.</param>
        private void InitAbsoluteAddressInfo(IAbsoluteAddressInfo addressInfo, ISequenceStatement2 result, LanguageModelHelper lmHelp)
        {
            System.Diagnostics.Debug.Assert(addressInfo != null, "addressInfo != null");
            System.Diagnostics.Debug.Assert(result != null, "result != null");
            System.Diagnostics.Debug.Assert(lmHelp != null, "lmHelp != null");

            //              VariableNameInterface  .  _info    .  addrInfo    .  absolute    .  
            IExpression info = lmHelp.CreateCompoAccess(VariableNameExpr(lmHelp), "_info");
            // The same absolute expression node is reused across the three assignments below
            // without DUP, unlike info.
            IExpression absolute = lmHelp.CreateCompoAccess(lmHelp.CreateCompoAccess(info, "addrInfo"), "absolute");

            result.AddStatement(lmHelp.CreateAssignToCompo(lmHelp.DUP(info), "addrInfoType", lmHelp.CreateCompoAccess("DataItemAddrInfoType", "Absolute")));
            result.AddStatement(lmHelp.CreateAssignToCompo(absolute, "wRemoteVarArea", lmHelp.LIT(addressInfo.Area)));
            result.AddStatement(lmHelp.CreateAssignToCompo(absolute, "dwRemoteVarBaseOffset", lmHelp.LIT(addressInfo.Offset)));
            // BitOffset is cast to int before it becomes a literal.
            result.AddStatement(lmHelp.CreateAssignToCompo(absolute, "btRemoteVarBitOffset", lmHelp.LIT((int)addressInfo.BitOffset)));
        }

        /// <summary>
        /// Inits the property address info.
        /// </summary>
        /// <param name="prop">The property address info. Must not be null.</param>
        /// <param name="result">The result. Must not be null.</param>
        /// <param name="lmHelp">The language model helper. Must not be null.</param>
        private void InitPropertyAddressInfo(IPropertyAddressInfo prop, ISequenceStatement2 result, LanguageModelHelper lmHelp)
        {
            System.Diagnostics.Debug.Assert(result != null, "prop != null");
            System.Diagnostics.Debug.Assert(result != null, "result != null");
            System.Diagnostics.Debug.Assert(lmHelp != null, "lmHelp != null");

            //              VariableNameInterface  .  _info    .  addrInfo    .  propByCall  .
            IExpression info = lmHelp.CreateCompoAccess(VariableNameExpr(lmHelp), "_info");
            IExpression propByCall = lmHelp.CreateCompoAccess(lmHelp.CreateCompoAccess(info, "addrInfo"), "propByCall");

            result.AddStatement(lmHelp.CreateAssignToCompo(lmHelp.DUP(info), "addrInfoType", lmHelp.CreateCompoAccess("DataItemAddrInfoType", "PropertyByCall")));
            result.AddStatement(lmHelp.CreateAssignToCompo(propByCall, "iRemoteAreaInst", lmHelp.LIT(prop.AreaInstance)));
            result.AddStatement(lmHelp.CreateAssignToCompo(propByCall, "diRemoteOffsetInst", lmHelp.LIT(prop.OffsetInstance)));
            result.AddStatement(lmHelp.CreateAssignToCompo(propByCall, "iRemoteAreaCode", lmHelp.LIT(prop.AreaProperty)));
            result.AddStatement(lmHelp.CreateAssignToCompo(propByCall, "diRemoteOffsetGet", lmHelp.LIT(prop.OffsetGet)));
            result.AddStatement(lmHelp.CreateAssignToCompo(propByCall, "diRemoteOffsetSet", lmHelp.LIT(prop.OffsetSet)));
        }

        /// <summary>
        /// Gets the type of the node.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        public static string GetNodeType(ICompiledType type)
        {
            switch(type.Class)
            {
                case TypeClass.Array:
                    return "Data_Server.SymbolicVarsBase.Collections.InstancePathBuildingNodeType.ArrayNode";
                case TypeClass.StructUnion:
                    return "Data_Server.SymbolicVarsBase.Collections.InstancePathBuildingNodeType.StructuredNode";
                case TypeClass.Pointer:
                    return "Data_Server.SymbolicVarsBase.Collections.InstancePathBuildingNodeType.PointerNode";
                default:
                    return "Data_Server.SymbolicVarsBase.Collections.InstancePathBuildingNodeType.ValueNode";
            }
        }

        /// <summary>
        /// Creates a deep copy of this instance. The copy is not connected to any parent in any parent/child relationship
        /// that might exist for this instance.
        /// The copy and all of its children are not initialized.
        /// </summary>
        /// <returns>IDataSourceItem</returns>
        /// <exception cref="NotSupportedException">The item or children could not be duplicated</exception>
        public override IDataSourceItem Duplicate()
        {
            // Offset, input assigns and property state are copied by hand; DuplicateBase copies
            // the fields that are declared in the base.
            VolatileVariablePathItem newItem = new VolatileVariablePathItem();
            newItem._nOffset = _nOffset;
            newItem._stInputAssigns = _stInputAssigns;
            newItem._propertyInfo = _propertyInfo; // ExtraVariableAttributes : Properties
            DuplicateBase(newItem);

            return newItem;
        }

        #region ExtraVariableAttributes : Properties
        /// <summary>
        /// An item property storing its address
        /// </summary>
        public int Offset
        {
            get { return _nOffset; }
            set { _nOffset = value; }
        }
        /// <summary>
        /// Gets or sets the StmInterface handling of an item implementing IPropertyMonitoringInfo (excluding dynamic info).
        /// </summary>
        /// <value>
        /// <see cref="PropertyMonitoringState"/>
        /// </value>
        public PropertyMonitoringState PropertyInfo
        {
            get { return _propertyInfo; }
            set { _propertyInfo = value; }
        }
        #endregion
     }
}
