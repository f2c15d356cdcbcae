#region Using directives

using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TrendRecordingObjects.CodeGeneration;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Messages;
using System.Collections.Generic;
using PELTELOR.ElreVia.DataSourceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.TrendRecordingObjects.Limits;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using System.Reflection;

#endregion

namespace PELTELOR.ElreVia.TrendRecordingObjects
{
	/// <summary>
	/// The class carries the serialized settings and builds generated code from them. It is sealed,
	/// and its persistent fields are marked with serialization names, the storage version they
	/// belong to, and deep or shallow duplication.
	/// </summary>
	[TypeGuid("{ABF325DA-EDEF-4010-9B49-0DE4EC1BB653}")] 
	[StorageVersion("3.5.5.0")]
	sealed class TrendRecordingObject : AbstractTrendRecordingObject,ITrendRecordingObject2, ILanguageModelProvider, IStructuredLanguageModelProvider, IStructuredDataSourceLanguageModelProvider
	{
		/// <summary>
		/// Each explicit IUniqueIdGenerator member below forwards to the base method of the same
		/// name, so callers going through the interface get DefaultUniqueIdGenerator's behaviour
		/// unchanged.
		/// </summary>
		private class LocalUniqueIdGenerator : DefaultUniqueIdGenerator, IUniqueIdGenerator
		{
			#region IUniqueIdGenerator explicit members
			void IUniqueIdGenerator.Reset()
			{
				base.Reset();
			}
		
			long IUniqueIdGenerator.GetNext(bool bMarkAsUsed)
			{
				return base.GetNext(bMarkAsUsed);
			}
		
			void IUniqueIdGenerator.Use(long nId)
			{
				base.Use(nId);
			}
		
			bool IUniqueIdGenerator.IsUsed(long nId)
			{
				return base.IsUsed(nId);
			}
		
			void IUniqueIdGenerator.RestoreFromString(string st)
			{
				base.RestoreFromString(st);
			}
		
			string IUniqueIdGenerator.StoreToString()
			{
				return base.StoreToString();
			}
			#endregion
		}
		
		/// <summary>
		/// Trace packet with task, name, buffer entries, condition and variables. It is duplicated
		/// deeply, so a copied object gets its own packet. It stays null when CreateInstance cannot
		/// create one, and AddToLanguageModel then emits no validation or packet assignments.
		/// </summary>
		[DefaultSerialization("Packet")]
		[StorageVersion("3.5.5.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		
		ITraceMgrPacket _packet = null;
		
		/// <summary>
		/// Upper bound on the variable count. AddToLanguageModel reports an error when the packet
		/// has more variables than this, and writes it into the online-change-inhibited block.
		/// DetermineMaxRecordCount and DetermineMaxFileSize use it to size an entry as (1 + count)
		/// * 8.
		/// </summary>
		[DefaultSerialization("MaxNumberOfVariables")]
		[StorageVersion("3.5.5.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		
		byte _byMaxNumberOfVariables = 0;
		
		/// <summary>
		/// File limit whose Type selects how record counts and file sizes are derived. A new object
		/// starts with NoLimit; CreateInstance replaces it with a 16 MB storage size limit.
		/// </summary>
		[DefaultSerialization("Limit")]
		[StorageVersion("3.5.5.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		
		IFileLimit _fileLimit = new Limits.NoLimit();
		
		/// <summary>
		/// Store interval passed to RegisterTrendRecording. A value of 0 makes FB_Init carry an
		/// error, and values below CRITICAL_STORE_EVERY_N_MILLSECONS carry a warning.
		/// </summary>
		[DefaultSerialization("StoreEveryNMilliseconds")]
		[StorageVersion("3.5.5.0")]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		
		uint _uiStoreEveryNMilliseconds = 0;
		
		/// <summary>
		/// Returned by UniqueIdGenerator. Unlike the fields above, it has no serialization
		/// attributes.
		/// </summary>
		LocalUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();
		
		/// <summary>
		/// Threshold for the store-interval warning. It is also passed into the warning text, so
		/// the message shows 500.
		/// </summary>
		private const uint CRITICAL_STORE_EVERY_N_MILLSECONS = 500;
		
		/// <summary>
		/// Supplies the instance guids of the generated function block, FB_Init,
		/// GetInitializeVersion and the inhibit block. Only UpdateGuids replaces it.
		/// </summary>
		[DefaultSerialization("LanguageModelData")]
		[StorageVersion("3.5.5.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		
		TrendRecordingLanguageModelData _trendRecordingLanguageModelData = new TrendRecordingLanguageModelData();
		
		/// <summary>
		/// Reached only through the BufferSize property. It has no serialization attributes, and
		/// the generated register call takes the packet's BufferEntries instead of this value.
		/// </summary>
		uint _uiBufferSize = 0;
		
		/// <summary>
		/// Read from the PlugInGuid attribute of this assembly, and used as the namespace for the
		/// name-based guid of RegisterVariables.
		/// </summary>
		private static readonly System.Guid PLUGIN_GUID = PlugInGuidAttribute.FromAssembly(Assembly.GetExecutingAssembly()).Guid;
		/// <summary>
		/// Value returned by the Namespace property.
		/// </summary>
		internal static readonly Guid TREND_RECORDING_CLASS_NAMESPACE = new Guid("{97CA6D03-29C4-4C3D-9AA6-BA4A397EBD28}");

		
		
		// IMetaCore
		public Guid Namespace { get { return TREND_RECORDING_CLASS_NAMESPACE; } }
		
		// IMetaCore
		public bool CheckName(string stName)
		{
			// Accepts only ASCII letters, digits, underscore and hyphen. The * quantifier also
			// lets an empty name match.
			System.Text.RegularExpressions.Regex regEx = new System.Text.RegularExpressions.Regex(@"^[a-zA-Z0-9_-]*$");
			return regEx.IsMatch(stName);
		}
		
		public bool CanRename { get { return true; } }
		
		public void HandleRenamed()
		{
			// Keeps the packet name equal to the object name after a rename. The name feeds
			// g_sPacketName, m_sPacketName and the storage file name, so all of them follow the
			// rename on the next generation.
			if(null != _packet)
			{
				_packet.PacketName = _metaObject.Name;
			}
		}
		
		public string GetPositionText(long nPosition)
		{
			int variableIndex = -1;
			// The calculator splits the encoded position into a position kind and a variable
			// index; variableIndex stays -1 unless it is filled in.
			EEditorPosition type = APEnvironment.EditorPositionCalculator.DetermineEditorPosition((EEditorPosition)nPosition, ref variableIndex);
			string result = string.Empty;
			switch(type)
			{
				case EEditorPosition.epVariables:
				{
					// The label is 1-based: variable index 0 is formatted with 1. Any kind other
					// than variables or record condition yields an empty string.
					result = string.Format(Strings.Variable_Text, variableIndex + 1);
					break;
				}
				case EEditorPosition.epRecordCondition:
				{
					result = Strings.RecordCondition_Text;
					break;
				}
			}
			return result;
		}
		
		public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
		{
			// No content is offered for a position, and nPosition and nLength are left unchanged.
			return string.Empty;
		}
		
		public IEmbeddedObject[] EmbeddedObjects { get { return null; } }
		
		public IUniqueIdGenerator UniqueIdGenerator { get { return _idGen; } }
		
		public bool AcceptsParentObject(IObject parentObject)
		{
			// Only a trend recording manager can be the parent, and no child type is accepted.
			return parentObject is ITrendRecordingManagerObject;
		}
		
		public bool AcceptsChildObject(Type childObjectType)
		{
			return false;
		}
		
		public int CheckRelationships(IObject parentObject, IObject[] childObjects)
		{
			return (int)RelationType.Nothing;
		}
		
		public ITraceMgrPacket Packet
		{
			get { return _packet; }
			set { _packet = value; }
		}
		
		public byte MaxNumberOfVariables
		{
			get { return _byMaxNumberOfVariables; }
			set { _byMaxNumberOfVariables = value; }
		}
		
		public IFileLimit Limit
		{
			get { return _fileLimit; }
			set { _fileLimit = value; }
		}
		
		public uint StoreEveryNMilliseconds
		{
			get { return _uiStoreEveryNMilliseconds; }
			set { _uiStoreEveryNMilliseconds = value; }
		}
		
		public string GetLanguageModel()
		{
			// The flat text model is always empty; code is produced only through the structured
			// builder methods.
			return string.Empty;
		}
		
		public ILanguageModel GetStructuredLanguageModel(ILanguageModelBuilder lmbuilder)
		{
			IMetaObjectStub parentObject = null;
			Guid guidParentObject = Guid.Empty;
			Guid guidParentType = Guid.Empty;
			// GetParentObjects fills the parent type and stub. Without a parent, both guids passed
			// to CreateLanguageModel stay Guid.Empty.
			GetParentObjects(out guidParentType, out parentObject);
			if (null != parentObject)
			{
				guidParentObject = parentObject.ObjectGuid;
			}
			ILanguageModel compilationUnit = lmbuilder.CreateLanguageModel(guidParentObject, guidParentType, _metaObject.ObjectGuid, string.Empty);
			// Passing false produces the full output: GVL with attributes, the function block, its
			// methods and the inhibit block.
			AddToLanguageModel(lmbuilder, compilationUnit, false);
			return compilationUnit;
		}
		
		public void GetLanguageModel(string stPrefix, string stAppPath, ICollection<IDutEntryMember> dutMembers, ILanguageModel languageModel, ILanguageModelBuilder3 builder)
		{
			// Passing true limits the output to the GVL constants. The prefix, path and DUT member
			// arguments are not used.
			AddToLanguageModel(builder, languageModel, true);
		}

		#region Private stuff

		#region Language model generation
		
		/// <summary>
		/// Create method RegisterVariables for the trend recording function block
		/// </summary>
        /// <param name="lmbuilder">Language model.</param>
		/// <param name="fb">Trend recording function block.</param>
		private void AddMethodRegisterVariables(ILanguageModelBuilder lmbuilder, IFunctionBlockBuilder fb)
		{
			// RegisterVariables needs non-formal call statements, which only
			// ILanguageModelBuilder3 offers. With an older compiler version or another builder, no
			// method is added and the block has no RegisterVariables.
			ILanguageModelBuilder3 lmbuilder3 = lmbuilder as ILanguageModelBuilder3;
			if(CodeGeneration.CompilerVersions.GE_V35_10 && null != lmbuilder3)
			{
				string stMethodName = "RegisterVariables";
				// A version 5 name-based guid from the plugin guid, the object guid and the method
				// name. The same object therefore gets the same method guid on every generation.
				Guid guidInstance = GuidHelper.CreateNameBasedGuid(PLUGIN_GUID, this.MetaObject.ObjectGuid, stMethodName, GuidHelper.UUIDVersion.Version5);
				IMethodBuilder method = APEnvironment.CreateMethodBuilder();
				method.Initialize(lmbuilder, guidInstance, _metaObject.ObjectGuid);
				method.Name = stMethodName;
				method.AddVariableDeclaration(null, VarFlag.Input, "paitfTraceMgrVariables", "POINTER TO ARRAY [0..0] OF VisuTrendStorageAccess.ITraceMgrVariable");
				method.AddVariableDeclaration(null, VarFlag.Input, "iCountVariables", TypeClass.INT);
				method.AddVariableDeclaration(null, VarFlag.Local, "i", TypeClass.INT);
				
				// The whole method body is guarded by {IF defined(g_Datasources)}. Without that
				// global, the method compiles with an empty body.
				IExpression2 gDatasources = lmbuilder.CreateVariableExpression(null, "g_Datasources");
				IVariableReference gDatasourcesVariableReference = lmbuilder.CreateVariableReference(null, gDatasources);
				IDefinedExpression registerDefineExpression = lmbuilder.CreateDefinedExpression(null, gDatasourcesVariableReference);
				
				ISequenceStatement2 sequenceStatement = lmbuilder.CreateSequenceStatement(null);
				
				// The sequence emits, in this order: g_Datasources.BeginDataConfiguration(TRUE); a
				// loop that calls UseData for each variable name; UseData(ADR(condition)) when
				// there is a condition; and EndDataConfiguration(). Begin and End must enclose the
				// UseData calls.
				IExpression2 compoAccess = lmbuilder.CreateCompoAccessExpression(null, lmbuilder.CreateVariableExpression(null, "g_Datasources"), lmbuilder.CreateVariableExpression(null, "BeginDataConfiguration"));
				ILiteralExpression literal = lmbuilder.CreateLiteralExpression(null, true  );
				List<IExpression> arguments = new List<IExpression>();
				arguments.Add(literal);
				sequenceStatement.AddStatement(lmbuilder3.CreateNonFormalCallStatement(null, compoAccess, null, null, arguments, new List<IAssignmentExpression>()));
				
				ISequenceStatement forStatement = lmbuilder.CreateSequenceStatement(null);
				
				compoAccess = lmbuilder.CreateCompoAccessExpression(null, lmbuilder.CreateVariableExpression(null, "g_Datasources"), lmbuilder.CreateVariableExpression(null, "UseData"));
				// Builds paitfTraceMgrVariables^[i].GetVariableName(). The array is declared
				// [0..0] behind a pointer, so the index i runs past the declared bound up to
				// iCountVariables - 1.
				IExpression ptrVariable = lmbuilder.CreateIndexAccessExpression(null, lmbuilder.CreateDeRefAccessExpression(null, lmbuilder.CreateVariableExpression(null, "paitfTraceMgrVariables")), lmbuilder.CreateVariableExpression(null, "i"));
				IExpression2 getVariableNameAccess = lmbuilder.CreateCompoAccessExpression(null, ptrVariable, lmbuilder.CreateVariableExpression(null, "GetVariableName"));
				arguments = new List<IExpression>();
				arguments.Add(lmbuilder3.CreateNonFormalCallExpression(null, getVariableNameAccess, null, null, new List<IExpression>(), new List<IAssignmentExpression>()));
				forStatement.AddStatement(lmbuilder3.CreateNonFormalCallStatement(null, compoAccess, null, null, arguments, new List<IAssignmentExpression>()));
				
				// FOR i := 0 TO iCountVariables - 1 BY 1. The bound is the runtime input, so a
				// call with 3 visits indices 0, 1 and 2, and a call with 0 runs no iteration.
				sequenceStatement.AddStatement(lmbuilder.CreateForStatement(null, 
					lmbuilder.CreateAssignmentExpression(null, lmbuilder.CreateVariableExpression(null, "i"), lmbuilder.CreateLiteralExpression(null, 0)), 
					lmbuilder.CreateOperatorExpression(null, Operator.Minus, lmbuilder.CreateVariableExpression(null, "iCountVariables"), lmbuilder.CreateLiteralExpression(null, 1)), 
					lmbuilder.CreateLiteralExpression(null, 1), 
					forStatement));
				
				// Reads the field _packet directly, while AddToLanguageModel reads the packet
				// through _metaObject.Object.
				if(null != _packet && !string.IsNullOrEmpty(_packet.Condition))
				{
					compoAccess = lmbuilder.CreateCompoAccessExpression(null, lmbuilder.CreateVariableExpression(null, "g_Datasources"), lmbuilder.CreateVariableExpression(null, "UseData"));
					arguments = new List<IExpression>();
					arguments.Add(lmbuilder.CreateOperatorExpression(null, Operator.Adr, lmbuilder.CreateLiteralExpression(null, _packet.Condition)));
					sequenceStatement.AddStatement(lmbuilder3.CreateNonFormalCallStatement(null, compoAccess, null, null, arguments, new List<IAssignmentExpression>()));
				}
				
				compoAccess = lmbuilder.CreateCompoAccessExpression(null, lmbuilder.CreateVariableExpression(null, "g_Datasources"), lmbuilder.CreateVariableExpression(null, "EndDataConfiguration"));
				sequenceStatement.AddStatement(lmbuilder3.CreateNonFormalCallStatement(null, compoAccess, null, null, new List<IExpression>(), new List<IAssignmentExpression>()));

				method.AddStatement(null, lmbuilder.CreatePragmaIfStatement(null, registerDefineExpression, sequenceStatement, null));
				fb.AddMethod(method);
			}
		}
		private void AddToLanguageModel(ILanguageModelBuilder lmbuilder, ILanguageModel languageModel, bool bCodegenerationForHMI)
		{
			IMetaObjectStub parentObject = null;
			Guid guidParentObject = Guid.Empty;
			Guid guidParentType = Guid.Empty;
			string stParentName = string.Empty;
			
			GetParentObjects(out guidParentType, out parentObject);
			if (null != parentObject)
			{
				guidParentObject = parentObject.ObjectGuid;
				stParentName = parentObject.Name;
			}
			
			// For an object named Trend1 this gives the block name __TrendRecording__Trend1, and
			// the next line gives __TrendRecording__Trend1__InhibitOnlineChange.
			string stFunctionBlockName = string.Format("__TrendRecording__{0}",string.Format(_metaObject.Name));
			string stInhibitOnlineChangeName = string.Format("__TrendRecording__{0}__InhibitOnlineChange",string.Format(_metaObject.Name));
			
			ITraceMgrPacket packet = null;
			int iCountVariables = 0;
			string stTaskName = null;
			string stPacketName = string.Empty;
			uint uiBufferSize = 0;
			uint uiStoreEveryNMilliseconds = 0;
			uint uiMaxRecordCount = 0;
			byte byMaxNumberOfVariables = 0;
			
			// The values are read through the interface on the meta object's object. If that cast
			// fails, every count, name and size keeps its zero, empty or null default.
			ITrendRecordingObject2 trendRecordingObject = _metaObject.Object as ITrendRecordingObject2;
			if(null != trendRecordingObject)
			{
				packet = trendRecordingObject.Packet;
				if(null != packet && null != packet.Variables)
				{
					// All four packet values are read only when the variable array exists. A
					// packet with a null Variables array leaves the count at 0, the names null or
					// empty and the buffer size 0.
					iCountVariables = packet.Variables.Length;
					stTaskName = packet.TaskName;
					stPacketName = packet.PacketName;
					uiBufferSize = packet.BufferEntries;
				}
				uiStoreEveryNMilliseconds = trendRecordingObject.StoreEveryNMilliseconds;
				// Derived from the limit: a record count limit gives its count, and a storage size
				// limit gives a count computed from KB and the variable maximum.
				uiMaxRecordCount = DetermineMaxRecordCount(trendRecordingObject);
				byMaxNumberOfVariables = trendRecordingObject.MaxNumberOfVariables;
			}

			// locale datenhaltung
			IGVLBuilder gv = APEnvironment.CreateGVLBuilder();
			gv.Initialize(lmbuilder, _metaObject.ObjectGuid, _metaObject.ObjectGuid);
			// For Trend1 the list is named __GVL__TrendRecording__Trend1, the name GetGvlName
			// builds.
			gv.Name = GetGvlName(_metaObject.Name);
			
			if(!bCodegenerationForHMI)
			{
				// Function block
				gv.AddAttribute(null, VarFlag.Global, "DataSourceIgnore");
				// The instance g_TrendRecording_<name> of the generated block. It and the inhibit
				// instance are marked DataSourceIgnore.
				gv.AddVariableDeclaration(null, VarFlag.Global, string.Format("g_TrendRecording_{0}", _metaObject.Name), stFunctionBlockName);
				
				// Function block inhibit online change 
				gv.AddAttribute(null, VarFlag.Global, "DataSourceIgnore");
				gv.AddVariableDeclaration(null, VarFlag.Global, string.Format("g_TrendRecording_{0}_InhibitOnlineChange", _metaObject.Name), stInhibitOnlineChangeName);
			}

			// Constants
			gv.AddVariableDeclaration(null, VarFlag.ReadOnly|VarFlag.Global, "g_iCountVariables", TypeClass.INT, lmbuilder.CreateLiteralExpression(null, iCountVariables));
			// The string type is sized to the name length plus one, for example Trend1 gives
			// STRING(7) initialised to 'Trend1'.
			gv.AddVariableDeclaration(null, VarFlag.ReadOnly|VarFlag.Global, "g_sPacketName", string.Format("STRING({0})", stPacketName.Length + 1), lmbuilder.CreateLiteralExpression(null, stPacketName));
			if(CodeGeneration.CompilerVersions.GE_V35_11_20)
			{
				// The variable name embeds ObjectVersion, the meta object time stamp, so the name
				// changes whenever the time stamp changes.
				gv.AddVariableDeclaration(null, VarFlag.Global, string.Format("g_ocdetection_{0}", ObjectVersion), TypeClass.BOOL);
			}

			if(!bCodegenerationForHMI)
			{
				// The init slot, forced HMI signature and the attributes apply only to the full
				// output; the HMI output carries none of them.
				gv.SetGlobalInitSlot("60000");
				gv.SetSignatureFlag(SignatureFlag.ForceHMISignature);
				gv.AddAttribute("DataSourceForceSignature");
				gv.AddAttribute("TrendRecording");
				
				// ADD DataSourceLanguagemodel provider
				string stReferenceToObjectGuid = _metaObject.ObjectGuid.ToString();
				// The object guid as hyphenated text without braces becomes the value of the
				// DataSourceLanguageModelProvider attribute.
				stReferenceToObjectGuid = stReferenceToObjectGuid.Replace("{", string.Empty).Replace("}", string.Empty);
				gv.AddAttribute("DataSourceLanguageModelProvider", stReferenceToObjectGuid);
			}
			gv.AddToLanguageModel(null, languageModel);
				
			if(!bCodegenerationForHMI)
			{
				// FB 
				IFunctionBlockBuilder fb = APEnvironment.CreateFunctionBlockBuilder();
				// The block extends VisuTrendStorageAccess.TrendFbTrendRecordingLocal.
				fb.Initialize(lmbuilder, _trendRecordingLanguageModelData.FbInstanceGuid, _metaObject.ObjectGuid);
				fb.Name = stFunctionBlockName;
				fb.SetExtends(null, "VisuTrendStorageAccess", "TrendFbTrendRecordingLocal");
				// Both arrays are declared [0..count], so they hold one element more than there
				// are variables. With 3 variables they are [0..3], and with none they are [0..0].
				fb.AddVariableDeclaration(null, VarFlag.Local, "arrItfTraceMgrVariables", string.Format("ARRAY [0..{0}] OF VisuTrendStorageAccess.ITraceMgrVariable", iCountVariables));
				fb.AddVariableDeclaration(null, VarFlag.Local, "arrTraceMgrVariablesImpl", string.Format("ARRAY [0..{0}] OF VisuTrendStorageAccess.VisuFbTraceMgrVariable", iCountVariables));
				// Initialised with the parent name, whose address is later passed as
				// psApplication. The STRING length is the name length plus one.
				fb.AddVariableDeclaration(null, VarFlag.Local, "sApplicationForTraceRecording", string.Format("STRING({0})", stParentName.Length + 1), lmbuilder.CreateLiteralExpression(null, stParentName));
				fb.AddVariableDeclaration(null, VarFlag.Local, "traceMgrPacket", "VisuTrendStorageAccess.VisuFbTraceMgrPacket");
				
				// FB INIT
				IMethodBuilder fbInit = APEnvironment.CreateMethodBuilder();
				fbInit.Initialize(lmbuilder, _trendRecordingLanguageModelData.MethodFB_InitGuid, _metaObject.ObjectGuid);
				fbInit.Name = "FB_Init";
				fbInit.AddVariableDeclaration(null, VarFlag.Input, "bInitRetains", TypeClass.BOOL);
				fbInit.AddVariableDeclaration(null, VarFlag.Input, "bInCopyCode", TypeClass.BOOL);
				// The property info struct used by the generated variable descriptions lives in
				// __SYSTEM from compiler version 3.5.10 on, and is unqualified before that.
				if(CodeGeneration.CompilerVersions.GE_V35_10)
				{
					fbInit.AddVariableDeclaration(null, VarFlag.Local, "pis", "__SYSTEM.__PropertyInfoStruct");
				}
				else
				{
					fbInit.AddVariableDeclaration(null, VarFlag.Local, "pis", "__PropertyInfoStruct");
				}
				fbInit.AddVariableDeclaration(null, VarFlag.Local, "i", TypeClass.INT);
				fbInit.SetReturnType(TypeClass.BOOL);
				
				// Validation, packet filling and per-variable code are generated only when a
				// packet exists. The copy loop and the register call below are emitted in either
				// case.
				if(null != packet)
				{
					// Each failed check becomes a compiler message attached to an empty statement
					// in FB_Init, so the problem is reported when the generated code compiles.
					if(string.IsNullOrEmpty(stTaskName))
					{
						fbInit.AddStatement(null, CreateMessageStatement(lmbuilder, Strings.TraceNoTaskConfigured_Error, Severity.Error));
					}
					if(string.IsNullOrEmpty(stPacketName))
					{
						fbInit.AddStatement(null, CreateMessageStatement(lmbuilder, Strings.TraceEmptyPacketNameConfigured_Error, Severity.Error));
					}
					// For example, 12 variables with a maximum of 10 gives the too-many-variables
					// error; exactly 10 passes.
					if(byMaxNumberOfVariables < iCountVariables)
					{
						fbInit.AddStatement(null, CreateMessageStatement(lmbuilder, Strings.TrendTooManyVariables_Error, Severity.Error));
					}
					// 0 is an error and 1 to 499 is a warning; 500 and more pass without a
					// message.
					if(0 == uiStoreEveryNMilliseconds)
					{
						fbInit.AddStatement(null, CreateMessageStatement(lmbuilder, Strings.StoreEveryNMillisecondsInvalid_Error, Severity.Error));
					}
					else if(uiStoreEveryNMilliseconds < CRITICAL_STORE_EVERY_N_MILLSECONS)
					{
						string stMessage = string.Format(Strings.StoreEveryNMillisecondsTooSmall_Warning, CRITICAL_STORE_EVERY_N_MILLSECONS);
						fbInit.AddStatement(null, CreateMessageStatement(lmbuilder, stMessage, Severity.Warning));
					}
					
					// Bounds in KB for the size from DetermineMaxFileSize. The ceiling evaluates
					// to 2097152 and the floor is 512, and sizes between them pass.
					ulong ulMaxALLOWED = 2147483648/1024;
					ulong ulMINimum = 512;
					ulong ulMaxFileSize = 0;
					switch(_fileLimit.Type)
					{
						case FileLimit.NoLimit:
						{
							fbInit.AddStatement(null, CreateMessageStatement(lmbuilder, Strings.NoLimit_Warning, Severity.Warning));
							break;
						}
						// Example: 10 variables and 1000 records give 256 KB in
						// DetermineMaxFileSize. That is below 512, so the too-low warning is added
						// with 512 in its text.
						case FileLimit.CountRecords:
						{
							ulMaxFileSize = DetermineMaxFileSize(this);
							if(ulMaxFileSize > ulMaxALLOWED)
							{
								fbInit.AddStatement(null, CreateMessageStatement(lmbuilder, Strings.RecordCountLimitTooHigh_Warning, Severity.Warning));
							}
							else if(ulMaxFileSize < ulMINimum)
							{
								string stMessage = string.Format(Strings.RecordCountLimitTooLow_Warning, ulMINimum);
								fbInit.AddStatement(null, CreateMessageStatement(lmbuilder, stMessage, Severity.Warning));
							}
							break;
						}
						// Example: the 16 MB default from CreateInstance gives 16 * 1024 = 16384
						// KB, which lies between 512 and 2097152 and adds no warning.
						case FileLimit.StorageSize:
						{
							ulMaxFileSize = DetermineMaxFileSize(this);
							if(ulMaxFileSize > ulMaxALLOWED)
							{
								fbInit.AddStatement(null, CreateMessageStatement(lmbuilder, Strings.StorageSizeLimitTooHigh_Warning, Severity.Warning));
							}
							else if(ulMaxFileSize < ulMINimum)
							{
								string stMessage = string.Format(Strings.StorageSizeLimitTooSmall_Warning, ulMINimum);
								fbInit.AddStatement(null, CreateMessageStatement(lmbuilder, stMessage, Severity.Warning));
							}
							break;
						}
					}
					
					// message if no cmptracemgr is available
					IExpression trendMgrGetConfigFromFilePtr = GetFullyQualifiedEnumMember(lmbuilder, "CmpTraceMgr", "TraceMgrGetConfigFromFile");
					IPouReference trendMgrGetConfigFromFileRef = lmbuilder.CreatePouReference(null, trendMgrGetConfigFromFilePtr);
					IDefinedExpression existDefineExpression = lmbuilder.CreateDefinedExpression(null, trendMgrGetConfigFromFileRef);
					ISequenceStatement2 sequenceThenExist = lmbuilder.CreateSequenceStatement(null);
					// The then branch holds only an empty statement, so nothing is executed when
					// the POU exists.
					sequenceThenExist.AddStatement(lmbuilder.CreateEmptyStatement(null));//Dummy
					
					ISequenceStatement2 sequenceElse = lmbuilder.CreateSequenceStatement(null);
					sequenceElse.AddStatement(CreateMessageStatement(lmbuilder, Strings.OldCmpTraceMgr_Error, Severity.Warning));
					
					fbInit.AddStatement(null, lmbuilder.CreatePragmaIfStatement(null, existDefineExpression, sequenceThenExist, sequenceElse));
					
					// ADD PACKET TO MANAGER
					VisuFbTraceMgrPacketAssignmentBuilder traceMgrPacketAssignmentBuilder = new VisuFbTraceMgrPacketAssignmentBuilder("traceMgrPacket", lmbuilder);
					
					fbInit.AddStatement(null, traceMgrPacketAssignmentBuilder.CreateAssignment("m_sPacketName", lmbuilder.CreateLiteralExpression(null, packet.PacketName)));
					fbInit.AddStatement(null, traceMgrPacketAssignmentBuilder.CreateAssignment("m_sTaskName", lmbuilder.CreateLiteralExpression(null, packet.TaskName)));
					// The comment and the condition are assigned only when they are non-empty;
					// otherwise the members keep their declared initial values.
					if(!String.IsNullOrEmpty(packet.Comment))
					{
						fbInit.AddStatement(null, traceMgrPacketAssignmentBuilder.CreateAssignment("m_sComment", lmbuilder.CreateLiteralExpression(null, packet.Comment)));
					}
					fbInit.AddStatement(null, traceMgrPacketAssignmentBuilder.CreateAssignment("m_udiBufferEntries", lmbuilder.CreateLiteralExpression(null, packet.BufferEntries)));
					fbInit.AddStatement(null, traceMgrPacketAssignmentBuilder.CreateAssignment("m_udiEveryNCycles", lmbuilder.CreateLiteralExpression(null, packet.EveryNCycles)));
					fbInit.AddStatement(null, traceMgrPacketAssignmentBuilder.CreateAssignment("m_ePacketFlags", lmbuilder.CreateLiteralExpression(null, (uint)packet.PacketFlags)));
					// The trigger flags are always set to
					// VisuTrendStorageAccess.ETriggerFlags.Undefined, whatever the packet holds.
					fbInit.AddStatement(null, traceMgrPacketAssignmentBuilder.CreateAssignment("m_eTriggerFlags", GetFullyQualifiedEnumMember(lmbuilder, "ETriggerFlags", "Undefined")));
					if(!String.IsNullOrEmpty(packet.Condition))
					{
						fbInit.AddStatement(null, traceMgrPacketAssignmentBuilder.CreateAssignment("m_sCondition", lmbuilder.CreateLiteralExpression(null, packet.Condition)));
						RecordConditionAssignmentBuilder recordConditionInfoAssignmentBuilder = new RecordConditionAssignmentBuilder("traceMgrPacket", "m_ConditionInfo", lmbuilder);
						// The condition is described with the record condition position and index
						// -1. Its address info goes into traceMgrPacket.m_ConditionInfo.
						AddVariableDescription(lmbuilder, recordConditionInfoAssignmentBuilder, fbInit, packet.Condition, EEditorPosition.epRecordCondition, -1);
					}
					
					VisuFbTraceMgrVariableAssignmentBuilder traceMgrVariableAssignmentBuilder = new VisuFbTraceMgrVariableAssignmentBuilder("arrTraceMgrVariablesImpl", lmbuilder);
					ITraceMgrVariable[] variables = packet.Variables;
					if(null != variables)
					{
						for(int iVariableIndex = 0; iVariableIndex < variables.Length; iVariableIndex++)
						{
							// All per-variable values go into arrTraceMgrVariablesImpl[index]. The
							// copy loop later assigns each element to the interface array.
							fbInit.AddStatement(null, traceMgrVariableAssignmentBuilder.CreateAssignment(iVariableIndex, "m_sVariableName", lmbuilder.CreateLiteralExpression(null, variables[iVariableIndex].VariableName)));
							
							// The optional interface casts decide which newer properties are
							// written. A variable that implements only the base interface gets the
							// name, graph color and type, warnings and the address description.
							ITraceMgrVariable2 variable2 = variables[iVariableIndex] as ITraceMgrVariable2;
							ITraceMgrVariable4 variable4 = variables[iVariableIndex] as ITraceMgrVariable4;
							ITraceMgrVariable5 variable5 = variables[iVariableIndex] as ITraceMgrVariable5;
							
							if(null != variable2 && null != variable2.GraphStyleColor)
							{
								AddStyleColorAssignment(lmbuilder, traceMgrVariableAssignmentBuilder, fbInit, variable2.GraphStyleColor, "arrTraceMgrVariablesImpl", iVariableIndex, "m_diGraphColor");
							}
							else
							{
								fbInit.AddStatement(null, traceMgrVariableAssignmentBuilder.CreateAssignment(iVariableIndex, "m_diGraphColor", lmbuilder.CreateLiteralExpression(null, variables[iVariableIndex].GraphColor, TypeClass.DWORD, 16)));
							}
							
							fbInit.AddStatement(null, traceMgrVariableAssignmentBuilder.CreateAssignment(iVariableIndex, "m_eGraphType", lmbuilder.CreateLiteralExpression(null, (int)variables[iVariableIndex].GraphType)));
							
							// The maximum warning area and color are generated only when the
							// warning is active; otherwise these members keep their initial
							// values. The minimum warning below follows the same rule.
							if(variables[iVariableIndex].ActivateMaxWarning)
							{
								fbInit.AddStatement(null, traceMgrVariableAssignmentBuilder.CreateAssignment(iVariableIndex, "m_xActivateMaxWarning", lmbuilder.CreateLiteralExpression(null, variables[iVariableIndex].ActivateMaxWarning)));
								fbInit.AddStatement(null, traceMgrVariableAssignmentBuilder.CreateAssignment(iVariableIndex, "m_rMaxWarningArea", lmbuilder.CreateLiteralExpression(null, (double)variables[iVariableIndex].MaxWarningArea)));
								if(null != variable2 && null != variable2.MaxStyleColor)
								{
									AddStyleColorAssignment(lmbuilder, traceMgrVariableAssignmentBuilder, fbInit, variable2.MaxStyleColor, "arrTraceMgrVariablesImpl", iVariableIndex, "m_diMaxColor");
								}
								else
								{
									IExpression color = lmbuilder.CreateLiteralExpression(null, (uint)variables[iVariableIndex].MaxColor, TypeClass.DWORD, 16);
									// From compiler version 3.5.8 on, the hexadecimal DWORD
									// literal is wrapped in a DWORD-to-DINT conversion before it
									// is assigned to m_diMaxColor.
									if (CompilerVersions.GE_V35_8)
									{
										color = lmbuilder.CreateConversionExpression(null, TypeClass.DWORD, TypeClass.DINT, color);
									}
									fbInit.AddStatement(null, traceMgrVariableAssignmentBuilder.CreateAssignment(iVariableIndex, "m_diMaxColor", color));
								}
							}
							if(variables[iVariableIndex].ActivateMinWarning)
							{
								fbInit.AddStatement(null, traceMgrVariableAssignmentBuilder.CreateAssignment(iVariableIndex, "m_xActivateMinWarning", lmbuilder.CreateLiteralExpression(null, variables[iVariableIndex].ActivateMinWarning)));
								fbInit.AddStatement(null, traceMgrVariableAssignmentBuilder.CreateAssignment(iVariableIndex, "m_rMinWarningArea", lmbuilder.CreateLiteralExpression(null, (double)variables[iVariableIndex].MinWarningArea)));
								if(null != variable2 && null != variable2.MinStyleColor)
								{
									AddStyleColorAssignment(lmbuilder, traceMgrVariableAssignmentBuilder, fbInit, variable2.MinStyleColor, "arrTraceMgrVariablesImpl", iVariableIndex, "m_diMinColor");
								}
								else
								{
									IExpression color = lmbuilder.CreateLiteralExpression(null, (uint)variables[iVariableIndex].MinColor, TypeClass.DWORD, 16);
									if (CompilerVersions.GE_V35_8)
									{
										color = lmbuilder.CreateConversionExpression(null, TypeClass.DWORD, TypeClass.DINT, color);
									}
									fbInit.AddStatement(null, traceMgrVariableAssignmentBuilder.CreateAssignment(iVariableIndex, "m_diMinColor", color));
								}
							}
							
							// The address description for this variable goes into
							// arrTraceMgrVariablesImpl[index].m_VariableInfo, at the editor
							// position of that variable index.
							VisuFbTraceMgrInfoAssignmentBuilder traceMgrInfoAssignmentBuilder = new VisuFbTraceMgrInfoAssignmentBuilder("arrTraceMgrVariablesImpl", iVariableIndex, "m_VariableInfo", lmbuilder);
							AddVariableDescription(lmbuilder, traceMgrInfoAssignmentBuilder, fbInit, variables[iVariableIndex].VariableName, EEditorPosition.epVariables, iVariableIndex);
							// These assignments are wrapped in {IF
							// defined(VisuTrendStorageAccess._TRACEMANAGERUTILS_VERSION_LARGEROREQUAL_3_5_7_0_)},
							// so they compile away against an older library.
							// m_xDisplayVariableName is always set inside the guard; the
							// description ID and Y axis only when they are non-empty.
							if(CodeGeneration.CompilerVersions.GE_V35_7 && null != variable4)
							{
								IExpression2 versionDefineAccess = lmbuilder.CreateCompoAccessExpression(null, lmbuilder.CreateVariableExpression(null, "VisuTrendStorageAccess"), lmbuilder.CreateVariableExpression(null, "_TRACEMANAGERUTILS_VERSION_LARGEROREQUAL_3_5_7_0_"));
								IVariableReference versionVariableReference = lmbuilder.CreateVariableReference(null, versionDefineAccess);
								IDefinedExpression defineExpressionVersion = lmbuilder.CreateDefinedExpression(null, versionVariableReference);
								
								ISequenceStatement2 sequenceThenVersion = lmbuilder.CreateSequenceStatement(null);
								if(!String.IsNullOrEmpty(variable4.DescriptionTextID))
								{
									sequenceThenVersion.AddStatement(traceMgrVariableAssignmentBuilder.CreateAssignment(iVariableIndex, "m_sDescriptionTextID", lmbuilder.CreateLiteralExpression(null, variable4.DescriptionTextID)));
								}
								sequenceThenVersion.AddStatement(traceMgrVariableAssignmentBuilder.CreateAssignment(iVariableIndex, "m_xDisplayVariableName", lmbuilder.CreateLiteralExpression(null, variable4.DisplayVariableName)));
								string yAxis = variable4.AttachedYAxis;
								if (!string.IsNullOrEmpty(yAxis))
								{
									List<IAssignmentExpression> argumentsYAxis = new List<IAssignmentExpression>();
									argumentsYAxis.Add(lmbuilder.CreateAssignmentExpression(null, lmbuilder.CreateVariableExpression(null, "wsYAxisDescription"), lmbuilder.CreateLiteralExpression(null, yAxis, TypeClass.WSTRING)));
									// Emits
									// arrTraceMgrVariablesImpl[index].SetYAxisDescription(wsYAxisDescription
									// := <axis>) with the axis text as a WSTRING literal.
									sequenceThenVersion.AddStatement(traceMgrVariableAssignmentBuilder.CreateMethodCall(iVariableIndex, "SetYAxisDescription", argumentsYAxis));
								}
								
								fbInit.AddStatement(null, lmbuilder.CreatePragmaIfStatement(null, defineExpressionVersion, sequenceThenVersion, null));
							}
							if (CompilerVersions.GE_V35_8 && null != variable5)
							{
								if (variable5.LineStyle != EPenStyle.psSolid || 1 < variable5.LineWidth)
								{
									IExpression2 versionDefineAccess = lmbuilder.CreateCompoAccessExpression(null, lmbuilder.CreateVariableExpression(null, "VisuTrendStorageAccess"), lmbuilder.CreateVariableExpression(null, "_TRACEMANAGERUTILS_VERSION_LARGEROREQUAL_3_5_8_0_"));
									IVariableReference versionVariableReference = lmbuilder.CreateVariableReference(null, versionDefineAccess);
									IDefinedExpression defineExpressionVersion = lmbuilder.CreateDefinedExpression(null, versionVariableReference);

									ISequenceStatement2 sequenceThenVersion = lmbuilder.CreateSequenceStatement(null);
									if (variable5.LineStyle != EPenStyle.psSolid)
									{
										sequenceThenVersion.AddStatement(traceMgrVariableAssignmentBuilder.CreateAssignment(iVariableIndex, "m_eLineStyle", lmbuilder.CreateLiteralExpression(null, (int)variable5.LineStyle)));
									}
									if (1 < variable5.LineWidth)
									{
										sequenceThenVersion.AddStatement(traceMgrVariableAssignmentBuilder.CreateAssignment(iVariableIndex, "m_usiLineWidth", lmbuilder.CreateLiteralExpression(null, variable5.LineWidth)));
									}

									fbInit.AddStatement(null, lmbuilder.CreatePragmaIfStatement(null, defineExpressionVersion, sequenceThenVersion, null));
								}
							}
						}
					}
				}
				// The copy loop is skipped when there are no variables. The register call still
				// follows with a count of 0.
				if(0 < iCountVariables)
				{
					// This must come before the register call, because RegisterTrendRecording
					// receives the address of arrItfTraceMgrVariables, which this loop fills.
					fbInit.AddStatement(null, CreateCopyForLoopStatement(lmbuilder, iCountVariables));
				}

				fbInit.AddStatement(null, CreateCallRegisterStatement(lmbuilder, iCountVariables, uiBufferSize, uiStoreEveryNMilliseconds, uiMaxRecordCount));
				fb.AddMethod(fbInit);
				
				// GetInitializeVersion
				IMethodBuilder getVersion = APEnvironment.CreateMethodBuilder();
				getVersion.Initialize(lmbuilder, _trendRecordingLanguageModelData.FbGetInitializeVersionInstanceGuid, _metaObject.ObjectGuid);
				getVersion.Name = "GetInitializeVersion";
				getVersion.SetReturnType(TypeClass.UDINT);
				// The 64-bit time stamp is cast to uint without a checked context, so only its low
				// 32 bits reach the generated UDINT return value.
				uint uiObjectVersion = (uint)ObjectVersion;
				getVersion.AddStatement(null, lmbuilder.CreateAssignmentStatement(null, lmbuilder.CreateVariableExpression(null, "GetInitializeVersion"), lmbuilder.CreateLiteralExpression(null, uiObjectVersion)));
				fb.AddMethod(getVersion);
				
				// REGISTER METHOD
				AddMethodRegisterVariables(lmbuilder, fb);
				
				fb.AddToLanguageModel(null, languageModel);

				// FB INHIBIT ONLINE CHANGE 
				fb = APEnvironment.CreateFunctionBlockBuilder();
				fb.Initialize(lmbuilder, _trendRecordingLanguageModelData.FbInhibitOnlineChangeInstanceGuid, _metaObject.ObjectGuid);
				fb.Name = stInhibitOnlineChangeName;
				// A separate block with online change inhibited. Its inputs hold the variable
				// maximum, the variable count and, by compiler version, counts of variables with
				// description IDs, with wider lines or with non-solid lines.
				fb.SetInhibitOnlineChange(true);
				
				IExpression maxUsed = lmbuilder.CreateLiteralExpression(null, byMaxNumberOfVariables);
				fb.AddVariableDeclaration(null, VarFlag.Input, "m_byMaxNumberOfVariables", TypeClass.BYTE, maxUsed);
				// The count is cast to byte, matching the BYTE input it initialises.
				IExpression countUsed = lmbuilder.CreateLiteralExpression(null, (byte)iCountVariables);
				fb.AddVariableDeclaration(null, VarFlag.Input, "m_byCountVariables", TypeClass.BYTE, countUsed);
				if(CodeGeneration.CompilerVersions.GE_V35_7)
				{
					short sCountDescription = 0;
					// Counts variables that implement ITraceMgrVariable4 and have a non-empty
					// description ID. The input is declared even with no packet, then with 0.
					ITraceMgrVariable[] variables = null != packet ? packet.Variables : null;
					if(null != variables)
					{
						foreach(ITraceMgrVariable iv in variables)
						{
							ITraceMgrVariable4 variable = iv as ITraceMgrVariable4;
							if(null != variable && !string.IsNullOrEmpty(variable.DescriptionTextID))
							{
								++sCountDescription;
							}
						}
					}
					IExpression countDescription = lmbuilder.CreateLiteralExpression(null, sCountDescription);
					fb.AddVariableDeclaration(null, VarFlag.Input, "m_iCountVariablesWithDescription", TypeClass.INT, countDescription);
				}
				if (CompilerVersions.GE_V35_8)
				{
					short sCountLineWidthGon1 = 0;
					short sCountLineStyleNotSolid = 0;
					// These two inputs are declared only when the packet has a variable array.
					// Example: widths 1, 2, 3 with styles solid, dash, solid give 2 wider lines
					// and 1 non-solid line.
					ITraceMgrVariable[] variables = null != packet ? packet.Variables : null;
					if (null != variables)
					{
						foreach (ITraceMgrVariable iv in variables)
						{
							ITraceMgrVariable5 variable = iv as ITraceMgrVariable5;
							if (null != variable)
							{
								if ((1 < variable.LineWidth))
								{
									++sCountLineWidthGon1;
								}
								if ((variable.LineStyle != EPenStyle.psSolid))
								{
									++sCountLineStyleNotSolid;
								}
							}
						}
						IExpression countLineWidthGon1 = lmbuilder.CreateLiteralExpression(null, sCountLineWidthGon1);
						fb.AddVariableDeclaration(null, VarFlag.Input, "m_iCountVariablesWithLineWidthGreater1", TypeClass.INT, countLineWidthGon1);
						IExpression countLineStyleNotSolid = lmbuilder.CreateLiteralExpression(null, sCountLineStyleNotSolid);
						fb.AddVariableDeclaration(null, VarFlag.Input, "m_iCountVariablesWithLineStyleNotSolid", TypeClass.INT, countLineStyleNotSolid);
					}
				}
					
				fb.AddToLanguageModel(null, languageModel);
			}
		}
		/// <summary>
		/// Calculate object version
		/// </summary>
		private long ObjectVersion
		{
			get
			{
				// Returns the meta object's TimeStamp when it implements IMetaObject3, otherwise
				// 0.
				long vers = 0;
				IMetaObject3 meta = _metaObject as IMetaObject3;
				if(null != meta)
				{
					vers = meta.TimeStamp;
				}
				return vers;
			}
		}
		/// <summary>
		/// Converts the limit to KB by falling through the larger units with goto. For example, 2
		/// TByte gives 2 * 1024 * 1024 * 1024 = 2147483648 KB, and 16 MByte gives 16384 KB. Byte
		/// divides by 1024 and truncates, so 1500 bytes gives 1 KB.
		/// </summary>
		private ulong GetMaxFileSizeInKB(IStorageSizeLimit storageSizeLimit)
		{
			ulong ul = storageSizeLimit.Size;
			StorageSizeUnit unit = storageSizeLimit.Unit;
			switch(unit)
			{
				case StorageSizeUnit.TByte:
				{
					ul = ul * 1024;
					goto case StorageSizeUnit.GByte;
				}
				case StorageSizeUnit.GByte:
				{
					ul = ul * 1024;
					goto case StorageSizeUnit.MByte;
				}
				case StorageSizeUnit.MByte:
				{
					ul = ul * 1024;
					goto case StorageSizeUnit.KByte;
				}
				case StorageSizeUnit.KByte:
				{
					break;
				}
				case StorageSizeUnit.Byte:
				{
					ul = ul / 1024;
					break;
				}
			}
			return ul;
		}
		private uint DetermineMaxRecordCount(ITrendRecordingObject2 trendRecordingObject)
		{
			// The result stays 0 when there is no limit, for NoLimit, or when the limit object
			// does not implement the interface its Type names.
			uint uiMaxRecordCount = 0;
			IFileLimit limit = trendRecordingObject.Limit;
			if(null != limit)
			{
				switch(limit.Type)
				{
					case FileLimit.CountRecords:
					{
						ICountRecordsLimit countRecordsLimit = limit as ICountRecordsLimit;
						if(null != countRecordsLimit)
						{
							uiMaxRecordCount = (uint)countRecordsLimit.CountRecords;
						}
						break;
					}
					case FileLimit.StorageSize:
					{
						IStorageSizeLimit storageSizeLimit = limit as IStorageSizeLimit;
						if(null != storageSizeLimit)
						{
							ulong ulMaxFileSize = GetMaxFileSizeInKB(storageSizeLimit);
							ushort count = trendRecordingObject.MaxNumberOfVariables;
							ulong ulPaddingMaxBufferMgrCreate = 171;
							// A size of 171 KB or less, or a variable maximum of 0, gives 0
							// records. Example: 16384 KB and 10 variables give (1 + 10) * 8 = 88
							// and 1024 / 88 = 11, so (16384 - 171) * 11 = 178343 records.
							if(0 != ulMaxFileSize && 0 != count && ulMaxFileSize > ulPaddingMaxBufferMgrCreate)
							{
								uint uiSizeOfeachEntryInBit = (uint)((1 + count) * 8);
								uint uiCountEntriesPerKilobyte = 1024/uiSizeOfeachEntryInBit;
								// From 128 variables on, an entry takes more than a KB: the count is
								// then the size in bytes divided by the size of an entry.
								uiMaxRecordCount = (uint)(0 != uiCountEntriesPerKilobyte ? (ulMaxFileSize - ulPaddingMaxBufferMgrCreate) * uiCountEntriesPerKilobyte : (ulMaxFileSize - ulPaddingMaxBufferMgrCreate) * 1024 / uiSizeOfeachEntryInBit);
							}
						}
						break;
					}
				}
			}
			return uiMaxRecordCount;
		}
		/// <summary>
		/// Gives the size in KB that AddToLanguageModel checks against its bounds. A record count
		/// limit adds the records' size to 171, a storage size limit multiplies by its unit, and
		/// NoLimit returns ulong.MaxValue. The result stays 0 when there is no limit.
		/// </summary>
		private ulong DetermineMaxFileSize(ITrendRecordingObject2 trendRecordingObject)
		{
			ulong ulMaxFileSize = 0;
			IFileLimit limit = trendRecordingObject.Limit;
			if(null != limit)
			{
				switch(limit.Type)
				{
					case FileLimit.CountRecords:
					{
						ICountRecordsLimit countRecordsLimit = limit as ICountRecordsLimit;
						if(null != countRecordsLimit)
						{
							// The maximum variable count is used rather than the packet's current
							// count, so the estimate covers the largest configured packet.
							ushort count = trendRecordingObject.MaxNumberOfVariables;
							uint uiSizeOfeachEntryInBit = (uint)((1 + count) * 8);
							// From 3.5.10 on, the entries per KB are kept as a fraction. With 10
							// variables and 1000 records that gives 171 + 1000/11.636, which is
							// 256 KB after truncation. The integer path gives 171 + 1000/11 = 261
							// KB. From 128 variables on an entry takes more than a KB, which the
							// integer path would count as 0 entries per KB: the fraction is kept.
							if(CompilerVersions.GE_V35_10 || 1024 < uiSizeOfeachEntryInBit)
							{
								double uiCountEntriesPerKilobyte = 1024.0/uiSizeOfeachEntryInBit;
								ulMaxFileSize = (ulong)(171 + (countRecordsLimit.CountRecords / uiCountEntriesPerKilobyte));
							}
							else
							{
								ulong uiCountEntriesPerKilobyte = 1024/uiSizeOfeachEntryInBit;
								ulMaxFileSize = 171 + (countRecordsLimit.CountRecords / uiCountEntriesPerKilobyte);
							}
						}
						break;
					}
					case FileLimit.StorageSize:
					{
						IStorageSizeLimit storageSizeLimit = limit as IStorageSizeLimit;
						if(null != storageSizeLimit)
						{
							// KByte, MByte and GByte set the multiplier; any other unit leaves it
							// at 0.
							ulong MULTI = 0;
							switch(storageSizeLimit.Unit)
							{
								case StorageSizeUnit.KByte:
								{
									MULTI = 1;
									break;
								}
								case StorageSizeUnit.MByte:
								{
									MULTI = 1024;
									break;
								}
								case StorageSizeUnit.GByte:
								{
									MULTI = 1024*1024;
									break;
								}
							}
							// Example: 16 MByte gives 1024 * 16 = 16384 KB.
							ulMaxFileSize = MULTI*storageSizeLimit.Size;
						}
						break;
					}
					case FileLimit.NoLimit:
					{
						// NoLimit returns the largest value, but AddToLanguageModel warns about
						// NoLimit before it would ever compare that value.
						ulMaxFileSize = ulong.MaxValue;
						break;
					}
				}
			}
			return ulMaxFileSize;
		}
		/// <summary>
		/// Emits RegisterTrendRecording with named arguments: the local packet, the addresses of
		/// the interface array and of the application name, the variable count, Key as buffer key,
		/// the packet's buffer entries, the store interval and the derived maximum record count.
		/// All numbers are literals fixed at generation time.
		/// </summary>
		private IStatement CreateCallRegisterStatement(ILanguageModelBuilder lmbuilder, int iCountVariables, uint uiBufferEntries, uint uiStoreEveryNMilliseconds, uint uiMaxRecordCount)
		{
			List<IAssignmentExpression> arguments = new List<IAssignmentExpression>();
			arguments.Add(lmbuilder.CreateAssignmentExpression(null, lmbuilder.CreateVariableExpression(null, "itfTraceMgrPacket"), lmbuilder.CreateVariableExpression(null, "traceMgrPacket")));
			arguments.Add(lmbuilder.CreateAssignmentExpression(null,  lmbuilder.CreateVariableExpression(null, "pArrItfTraceMgrVariables"), lmbuilder.CreateOperatorExpression(null, Operator.Adr, lmbuilder.CreateVariableExpression(null, "arrItfTraceMgrVariables"))));
			arguments.Add(lmbuilder.CreateAssignmentExpression(null,  lmbuilder.CreateVariableExpression(null, "iCountVariables"), lmbuilder.CreateLiteralExpression(null, iCountVariables)));
			arguments.Add(lmbuilder.CreateAssignmentExpression(null,  lmbuilder.CreateVariableExpression(null, "psApplication"), lmbuilder.CreateOperatorExpression(null, Operator.Adr, lmbuilder.CreateVariableExpression(null, "sApplicationForTraceRecording"))));
			arguments.Add(lmbuilder.CreateAssignmentExpression(null,  lmbuilder.CreateVariableExpression(null, "sBufferSizeManagerKey"), lmbuilder.CreateLiteralExpression(null, Key)));
			arguments.Add(lmbuilder.CreateAssignmentExpression(null,  lmbuilder.CreateVariableExpression(null, "udiDefaultBufferSize"), lmbuilder.CreateLiteralExpression(null, uiBufferEntries)));
			arguments.Add(lmbuilder.CreateAssignmentExpression(null,  lmbuilder.CreateVariableExpression(null, "udiStoreEveryNMilliseconds"), lmbuilder.CreateLiteralExpression(null, uiStoreEveryNMilliseconds)));
			arguments.Add(lmbuilder.CreateAssignmentExpression(null,  lmbuilder.CreateVariableExpression(null, "udiMaxRecordCount"), lmbuilder.CreateLiteralExpression(null, uiMaxRecordCount)));

			IExpression callExpression = lmbuilder.CreateCallExpression(null, lmbuilder.CreateVariableExpression(null, "RegisterTrendRecording"), null, null, arguments, new List<IAssignmentExpression>());
			return lmbuilder.CreateExpressionStatement(callExpression);
		}

		/// <summary>
		/// Emits FOR i := 0 TO n - 1 BY 1 DO arrItfTraceMgrVariables[i] :=
		/// arrTraceMgrVariablesImpl[i]. The bound is computed here, so 3 variables give TO 2. The
		/// caller emits this only for at least one variable.
		/// </summary>
		private IStatement CreateCopyForLoopStatement(ILanguageModelBuilder lmbuilder, int iCountVariables)
		{
			ISequenceStatement sequenceStatement0 = lmbuilder.CreateSequenceStatement(null);
			sequenceStatement0.AddStatement(lmbuilder.CreateAssignmentStatement(null, CreateIndexAccessExpression(lmbuilder, "arrItfTraceMgrVariables", "i"), CreateIndexAccessExpression(lmbuilder, "arrTraceMgrVariablesImpl", "i")));
			return lmbuilder.CreateForStatement(null, 
				lmbuilder.CreateAssignmentExpression(null, lmbuilder.CreateVariableExpression(null, "i"), lmbuilder.CreateLiteralExpression(null, 0)), 
				lmbuilder.CreateLiteralExpression(null, iCountVariables - 1), 
				lmbuilder.CreateLiteralExpression(null, 1), 
				sequenceStatement0);
		}

		private IIndexAccessExpression CreateIndexAccessExpression(ILanguageModelBuilder lmbuilder, string stBase, string stIndex)
		{
			return lmbuilder.CreateIndexAccessExpression(null, lmbuilder.CreateVariableExpression(null, stBase), lmbuilder.CreateVariableExpression(null, stIndex));
		}

		/// <summary>
		/// Generates the address description for one variable or for the condition; an empty text
		/// adds nothing. A parameter location yields constant parameter data or an error. Other
		/// text containing % yields an error, and text that does not parse yields an error.
		/// Otherwise the method emits a guarded block that fills the description at run time.
		/// </summary>
		private void AddVariableDescription(ILanguageModelBuilder lmbuilder, ITraceMgrInfoAssignmentBuilder traceMgrInfoAssignmentBuilder, IMethodBuilder fbInitMethod, string stVariable, EEditorPosition editorPosition, int iVariableIndex)
		{
			if(!string.IsNullOrEmpty(stVariable))
			{
				// The editor position ties later compiler messages to this variable, or to the
				// record condition, in the editor.
				long position = (long)APEnvironment.EditorPositionCalculator.CalculateEditorPosition(editorPosition, iVariableIndex);
				IExprementPosition eposition = lmbuilder.CreateExprementPosition(position);
				if (APEnvironment.ParamHelper.IsParamLoc(stVariable))
				{
					IParamInfo info = APEnvironment.ParamHelper.GetParamInfo(stVariable);
					// Each state other than found adds an error naming the variable. The reference
					// state only asserts in debug builds and adds nothing.
					switch (info.State)
					{
						case EParamState.epsFound:
							{
								fbInitMethod.AddStatement(null, traceMgrInfoAssignmentBuilder.CreateAssignment("m_eAddressFlags", GetFullyQualifiedEnumMember(lmbuilder, "EAddressFlags", "IOConfig")));
								fbInitMethod.AddStatement(null, traceMgrInfoAssignmentBuilder.CreateAssignment("m_udiParameterID", lmbuilder.CreateLiteralExpression(null, (long)info.ParameterId)));
								fbInitMethod.AddStatement(null, traceMgrInfoAssignmentBuilder.CreateAssignment("m_udiModuleType", lmbuilder.CreateLiteralExpression(null, (long)info.ModuleType)));
								fbInitMethod.AddStatement(null, traceMgrInfoAssignmentBuilder.CreateAssignment("m_udiInstance", lmbuilder.CreateLiteralExpression(null, (long)info.Instance)));
								fbInitMethod.AddStatement(null, traceMgrInfoAssignmentBuilder.CreateAssignment("m_udiOffset", lmbuilder.CreateLiteralExpression(null, (long)info.Offset)));
								fbInitMethod.AddStatement(null, traceMgrInfoAssignmentBuilder.CreateAssignment("m_usiSize", lmbuilder.CreateLiteralExpression(null, (long)info.Size)));
								// The type class is written as a number: it is cast to int, then
								// to long, for the literal.
								fbInitMethod.AddStatement(null, traceMgrInfoAssignmentBuilder.CreateAssignment("m_Type", lmbuilder.CreateLiteralExpression(null, (long)(int)info.Clazz)));
								break;
							}
						case EParamState.epsNotFound:
							{
								fbInitMethod.AddStatement(null, CreateMessageStatement(lmbuilder, string.Format(Strings.TraceParameterNotFound_Error, stVariable), Severity.Error));
								break;
							}
						case EParamState.epsReference:
							{
								Debug.Assert(false);
								break;
							}
						case EParamState.epsIllegalString:
							{
								fbInitMethod.AddStatement(null, CreateMessageStatement(lmbuilder, string.Format(Strings.TraceInvalidParameter_Error, stVariable), Severity.Error));
								break;
							}
						case EParamState.epsIllegalParam:
							{
								fbInitMethod.AddStatement(null, CreateMessageStatement(lmbuilder, string.Format(Strings.TraceInvalidParameterType_Error, stVariable), Severity.Error));
								break;
							}
						default:
							{
								fbInitMethod.AddStatement(null, CreateMessageStatement(lmbuilder, string.Format(Strings.TraceInvalidParameter2_Error, stVariable), Severity.Error));
								break;
							}
					}
					// A parameter location never goes on to the symbolic path below, whatever its
					// state.
					return;
				}
				else
				{
					if (stVariable.Contains("%"))
					{
						fbInitMethod.AddStatement(null, CreateMessageStatement(lmbuilder, string.Format(Strings.TraceInvalidVariable_Error, stVariable), Severity.Error));
						return;
					}
				}
				// The text is parsed again for each generated use below, so every statement
				// receives its own expression object.
				IExpression expressionInfo = GetExpression(stVariable, position);
				if(null == expressionInfo)
				{
					fbInitMethod.AddStatement(null, CreateMessageStatement(lmbuilder, string.Format(Strings.TraceCannotParseVariable_Error, stVariable), Severity.Error));
					return;
				}
				
				IVariableReference pointerVariableReference = lmbuilder.CreateVariableReference(null, expressionInfo);
				// {IF defined(<variable>)}: if the variable does not exist, the else branch
				// reports the invalid-variable error at the variable's editor position.
				IDefinedExpression pointerDefineExpression = lmbuilder.CreateDefinedExpression(null, pointerVariableReference);
				ISequenceStatement2 sequenceThen = lmbuilder.CreateSequenceStatement(null);
				
				expressionInfo = GetExpression(stVariable, position);
				sequenceThen.AddStatement(traceMgrInfoAssignmentBuilder.CreateAssignment("m_usiSize", lmbuilder.CreateOperatorExpression(null, Operator.SizeOf, expressionInfo)));
				// An expression statement applies the dereference operator to the variable and
				// pis. The pis members are then tested by the IF that follows.
				sequenceThen.AddStatement(lmbuilder.CreateExpressionStatement(lmbuilder.CreateOperatorExpression(null, Operator.Dereference, expressionInfo, lmbuilder.CreateVariableExpression(null, "pis"))));
				
				// pis.pInstance <> 0 && pis.pGetter <> 0
				IExpression2 instanceAccess = lmbuilder.CreateCompoAccessExpression(null, lmbuilder.CreateVariableExpression(null, "pis"), lmbuilder.CreateVariableExpression(null, "pInstance"));
				IExpression2 getterAccess = lmbuilder.CreateCompoAccessExpression(null, lmbuilder.CreateVariableExpression(null, "pis"), lmbuilder.CreateVariableExpression(null, "pGetter"));
				// Both pInstance and pGetter must be non-zero for the property branch. Otherwise
				// only pis.pVarAdr is stored as the address.
				IExpression defineExpression = lmbuilder.CreateOperatorExpression(null, Operator.And, lmbuilder.CreateOperatorExpression(null, Operator.NotEquals, lmbuilder.CreateLiteralExpression(null, 0), instanceAccess), lmbuilder.CreateOperatorExpression(null, Operator.NotEquals, lmbuilder.CreateLiteralExpression(null, 0), getterAccess));
				
				ISequenceStatement2 sequenceProperty = lmbuilder.CreateSequenceStatement(null);
				sequenceProperty.AddStatement(traceMgrInfoAssignmentBuilder.CreateAssignment("m_eAddressFlags", GetFullyQualifiedEnumMember(lmbuilder, "EAddressFlags", "Prop")));
				sequenceProperty.AddStatement(traceMgrInfoAssignmentBuilder.CreateAssignment("m_pbyAddress", lmbuilder.CreateCompoAccessExpression(null, lmbuilder.CreateVariableExpression(null, "pis"), lmbuilder.CreateVariableExpression(null, "pInstance"))));
				sequenceProperty.AddStatement(traceMgrInfoAssignmentBuilder.CreateAssignment("m_pbyAddressPropertyFunction", lmbuilder.CreateCompoAccessExpression(null, lmbuilder.CreateVariableExpression(null, "pis"), lmbuilder.CreateVariableExpression(null, "pGetter"))));
				
				ISequenceStatement2 sequenceVariable = lmbuilder.CreateSequenceStatement(null);
				sequenceVariable.AddStatement(traceMgrInfoAssignmentBuilder.CreateAssignment("m_pbyAddress", lmbuilder.CreateCompoAccessExpression(null, lmbuilder.CreateVariableExpression(null, "pis"), lmbuilder.CreateVariableExpression(null, "pVarAdr"))));
				
				sequenceThen.AddStatement(lmbuilder.CreateIfStatement(null, defineExpression, sequenceProperty, sequenceVariable));
				
				expressionInfo = GetExpression(stVariable, position);
				// TYPEOF and BITOFFSETOF of the variable complete the description after its size
				// and address.
				sequenceThen.AddStatement(traceMgrInfoAssignmentBuilder.CreateAssignment("m_Type", lmbuilder.CreateOperatorExpression(null, Operator.TypeOf, expressionInfo)));
				expressionInfo = GetExpression(stVariable, position);
				sequenceThen.AddStatement(traceMgrInfoAssignmentBuilder.CreateAssignment("m_iBitOffset", lmbuilder.CreateOperatorExpression(null, Operator.BitOffsetOf, expressionInfo)));
				
				ISequenceStatement2 sequenceElse = lmbuilder.CreateSequenceStatement(null);
				sequenceElse.AddStatement(CreateMessageStatement(lmbuilder, eposition, string.Format(Strings.TraceInvalidVariable_Error, stVariable), Severity.Error));
				
				IPragmaIfStatement ifStatement = lmbuilder.CreatePragmaIfStatement(null, pointerDefineExpression, sequenceThen, sequenceElse);
				fbInitMethod.AddStatement(null, ifStatement);
			}
		}
		
		private IStatement CreateMessageStatement(ILanguageModelBuilder lmbuilder, IExprementPosition experimentPosition, string msg, Severity sev)
		{
			IStatement emptyStatement = lmbuilder.CreateEmptyStatement(null);
			lmbuilder.CreateCompilerMessage(experimentPosition, emptyStatement, msg, sev);
			return emptyStatement;
		}
		
		private IStatement CreateMessageStatement(ILanguageModelBuilder lmbuilder, string msg, Severity sev)
		{
			// Passes a null position, so the message carries no editor location.
			return CreateMessageStatement(lmbuilder, null, msg, sev);
		}
		
		private IExpression GetFullyQualifiedEnumMember(ILanguageModelBuilder lmbuilder, string stEnumName, string stEnumMember)
		{
			// Builds VisuTrendStorageAccess.<enum>.<member>, for example
			// VisuTrendStorageAccess.EAddressFlags.IOConfig. It is also used for the CmpTraceMgr
			// POU reference.
			return lmbuilder.CreateCompoAccessExpression(null, lmbuilder.CreateCompoAccessExpression(null, lmbuilder.CreateVariableExpression(null, "VisuTrendStorageAccess"), lmbuilder.CreateVariableExpression(null, stEnumName)), lmbuilder.CreateVariableExpression(null, stEnumMember));
		}
		
		/// <summary>
		/// Parse expression
		/// </summary>
		/// <param name="stExpression">Expression</param>
		/// <param name="lPosition">Editor position</param>
		/// <returns>Language model expression</returns>
		private IExpression GetExpression(string stExpression, long lPosition)
		{
			// The text is prefixed with a {p <position>} marker: position 42 and MyVar become {p
			// 42}MyVar. The caller treats a null result as a parse failure.
			string stPrefix = string.Format("{{p {0}}}", lPosition);
			stExpression = stPrefix + stExpression;
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stExpression, false, false, false, false);
			return (APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2).ParseExpression();
		}
		private void AddStyleColorAssignment(ILanguageModelBuilder lmbuilder, VisuFbTraceMgrVariableAssignmentBuilder traceMgrVariableAssignmentBuilder, IMethodBuilder fbInitMethod, INamedStyleColor namedStyleColor, string stArray, int iIndex, string stMember)
		{
			// The identifier of the named style is built twice, once for the defined check and
			// once for the assignment, so each use has its own expression.
			IExpression2 rightId = APEnvironment.StylesNamedObjectsHelperImpl.GetNamedObjectIdentifier(lmbuilder, null, namedStyleColor.CanonicalName, true);
			IVariableReference existVariableReference = lmbuilder.CreateVariableReference(null, rightId);
			IDefinedExpression existDefineExpression = lmbuilder.CreateDefinedExpression(null, existVariableReference);

			ISequenceStatement2 sequenceThen = lmbuilder.CreateSequenceStatement(null);
			rightId = APEnvironment.StylesNamedObjectsHelperImpl.GetNamedObjectIdentifier(lmbuilder, null, namedStyleColor.CanonicalName, true);
			IExpression castExpression = lmbuilder.CreateConversionExpression(null, TypeClass.DWORD, TypeClass.DINT, rightId);
			sequenceThen.AddStatement(traceMgrVariableAssignmentBuilder.CreateAssignment(iIndex, stMember, castExpression));

			ISequenceStatement2 sequenceElse = lmbuilder.CreateSequenceStatement(null);
			// When the style is not defined, the fallback value converted to uint is written as a
			// hexadecimal DWORD literal, converted to DINT the same way as the styled branch.
			castExpression = lmbuilder.CreateConversionExpression(null, TypeClass.DWORD, TypeClass.DINT, lmbuilder.CreateLiteralExpression(null, Convert.ToUInt32(namedStyleColor.FallbackValue), TypeClass.DWORD, 16));
			sequenceElse.AddStatement(traceMgrVariableAssignmentBuilder.CreateAssignment(iIndex, stMember, castExpression));

			// Selects the style value or the fallback for this member of
			// arrTraceMgrVariablesImpl[index] when the generated code compiles.
			IPragmaIfStatement ifStatement = lmbuilder.CreatePragmaIfStatement(null, existDefineExpression, sequenceThen, sequenceElse);
			fbInitMethod.AddStatement(null, ifStatement);
		}
		#endregion
		#endregion
		
		/// <summary>
		/// Key for buffer management (metaobject guid)
		/// </summary>
		internal string Key { get { return _metaObject.ObjectGuid.ToString("N"); } }
		/// <summary>
		/// Buffer size (optional)
		/// </summary>
		internal uint BufferSize {
			get { return _uiBufferSize; }
			set { _uiBufferSize = value; }
		}
		/// <summary>
		/// Trend storage file name
		/// </summary>
		internal string TrendStorageFileName {
			// The name for the initial storage version, which carries no version suffix.
			get { return this.GetTrendStorageFileName(ETrendStorageVersionsIncompatibleChanges.Version0_Initial); }
		}
		
		internal string GetTrendStorageFileName(ETrendStorageVersionsIncompatibleChanges eVersionOfIncompatibleChange)
		{
			if(null != _packet)
			{
				// The owning application, if any, becomes a prefix. Without a packet, the result
				// is an empty string.
				IMetaObjectStub stub = APEnvironment.ObjectMgrUtilities.FindOwningObject(_metaObject.ProjectHandle, _metaObject.ObjectGuid, typeof(IApplicationObject));
				string stApplicationPrefix = string.Empty;
				if(null != stub)
				{
					stApplicationPrefix = string.Format("{0}.", stub.Name);
				}
				string stVersion = string.Empty;
				if(eVersionOfIncompatibleChange != ETrendStorageVersionsIncompatibleChanges.Version0_Initial)
				{
					// Any version other than the initial one adds its integer value. For
					// application App, packet Trend1 and a version whose value is 2, the result is
					// App.Trend1.2.sqlite; the initial version gives App.Trend1.sqlite.
					stVersion = string.Format(".{0}", (int)eVersionOfIncompatibleChange);
				}
				return string.Format("{0}{1}{2}.sqlite", stApplicationPrefix, _packet.PacketName, stVersion);
			}
			return string.Empty;
		}

		internal string GetTrendStorageMetaDataFileName(ETrendStorageVersionsIncompatibleChanges eVersionOfIncompatibleChange)
		{
			// Empty whenever the storage name is empty, that is, without a packet; otherwise the
			// storage name plus .metadata, such as App.Trend1.sqlite.metadata.
			string stFileName = this.GetTrendStorageFileName(eVersionOfIncompatibleChange);
			if (string.IsNullOrEmpty(stFileName))
			{
				return string.Empty;
			}
			return string.Format("{0}.metadata", stFileName);
		}

		internal static TrendRecordingObject CreateInstance()
		{
			TrendRecordingObject trendRecordingObject = new TrendRecordingObject();
			
			// When no packet can be created, Packet stays null and the remaining defaults are
			// still set.
			ITraceMgrPacket3 packet = APEnvironment.TryCreateTraceMgrPacket();
			if(null != packet)
			{
				trendRecordingObject.Packet = packet.CreateDefaultInstance();
			}
			// Defaults: a 16 MB storage size limit, storing every 1000 ms and at most 10
			// variables. These pass every FB_Init size and interval check.
			Limits.StorageSizeLimit storageSize = new Limits.StorageSizeLimit();
			storageSize.Unit = StorageSizeUnit.MByte;
			storageSize.Size = 16;
			trendRecordingObject.Limit = storageSize;
			trendRecordingObject.StoreEveryNMilliseconds = 1000;
			trendRecordingObject.MaxNumberOfVariables = 10;
			
			return trendRecordingObject;
		}

		internal static string GetGvlName(string stObjectName)
		{
			// Same name that AddToLanguageModel gives the generated GVL, so callers can find that
			// list by object name.
			return string.Format("__GVL__TrendRecording__{0}", stObjectName);
		}
		
		internal void UpdateGuids()
		{
			// A new data instance replaces the guids used for the function block, FB_Init,
			// GetInitializeVersion and the inhibit block on the next generation. The
			// RegisterVariables guid is name-based and does not change.
			_trendRecordingLanguageModelData = new TrendRecordingLanguageModelData();
		}
	}
}
