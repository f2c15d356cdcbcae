using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml;
using System.Reflection;
using System.Text;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.VarDeclObject;

using PELTELOR.ElreVia.RecipeManObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.OnlineUI;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Refactoring;
using LocalTargetSettings=PELTELOR.ElreVia.GVLObject.TargetSettings;


namespace PELTELOR.ElreVia.GVLObject
{
	#region class VarPersistentObject
	/// <summary>
	/// implementation of the persistent variables
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.TypeGuid("{261bd6e6-249c-4232-bb6f-84c2fbeef430}")]
	[StorageVersion("3.3.0.0")]
	public class VarPersistentObject : GenericObject2, IPersistentGVLObject3, IPersistentGVLObject2, IPersistentGVLObject, IGVLObject2, IGVLObject, IObject, ILanguageModelProvider, IFindReplace2, IFindReplace, ILanguageModelProviderWithDependencies, IGenericInterfaceExtensionProvider, ISupportRefactoring, ILanguageModelProviderBuildPropertiesControl
	{
		#region impl .ctor

		private static readonly Guid GUID_GUIDGVL = new Guid("{32296483-2FDA-4B85-BF20-32B829E00490}");

		private static readonly Guid GUID_POUNAMESPACE = new Guid("{E5B60C93-5445-4e40-ADA9-CD9C005549B4}");

		private static string s_stDeclString =@"
			VAR_GLOBAL PERSISTENT {0}
			";

		private static string s_stImplVarsTemplate =
		   @"
				{{attribute 'hide'}}
				__stApplicationName : STRING(31) := '{1}';
				{{attribute 'hide'}}
				__dwChecksum : DWORD := __CRC({0});
				{{attribute 'hide'}}
				__ulLength : DWORD := __MaxOffset({0});
				{{attribute 'hide'}}
				__bInitNew : BOOL  := FALSE;
				{{attribute 'hide'}}
				__bDummyForAlignment   : ARRAY [0..2] OF BYTE;
			";

		/// <summary>declaration text of the call after global init flag variable</summary>
		public static string s_stGlobalDecl = @"
			{implicit on}
			{attribute 'qualified_only'}
			VAR_GLOBAL CONSTANT
				{attribute 'hide'}
				{attribute 'noinit'}
				{warning disable C0228}
				__bInitNew2 : ARRAY [0..0] OF BOOL;
			END_VAR
			{implicit off}
			";

		/// <summary>declaration text of the call after global init flag variable</summary>
		public static string s_stGlobalDecl_3560 = @"
			{implicit on}
			{attribute 'qualified_only'}
			VAR_GLOBAL CONSTANT
				{attribute 'hide'}
				{attribute 'noinit'}
				{warning disable C0228}
				__bInitNew2 : ARRAY [0..0] OF BOOL := [0];
			END_VAR
			{implicit off}
			";

		/// <summary>guid authentification in object snippet</summary>
		public static Guid GUID_AUTHENTIFICATION = new Guid("{d433c4d1-208a-4b7a-b4ba-e3c77e67e46b}");

		private IVarDeclObject _interface = null;
		private NetVarProperties _netVarProperties = null;

		/// <summary>Guid of the RecipeManager factory</summary>
        static readonly Guid RecipeManObjectFactory = new Guid("{E0FF89FC-3462-44FD-9A21-620B3680F5E6}");

		/// <summary>Guid of the RecipeDefinition factory</summary>
        static readonly Guid RecipeDefinitionObjectFactory = new Guid("{9A012DC5-D96A-468E-B79B-735DAE2DBD47}");

		/// <summary>create the object</summary>
		public VarPersistentObject()
		{
			Interface = APEnvironment.CreateVarDeclObject();

			// Get generic interface provider from engine
			_baseGenericInterfaceExtensionProvider = APEnvironment.TryCreateGenericInterfaceExtensionProviderImpl();

			// Only the access matters, since it creates the manager instance; pvm is not used.
			PersistentVariableManager pvm = PersistentVariableManager.Singleton; // creating instance!
		}

		/// <summary>Object to store our persistent variables into the project.</summary>
		/// <remarks>Problem with Serialization: cannot serialize structs. Change wouldn't be so easy, because other functions in modules
		/// already use that struct. On the other hand that struct doesn't contain any serializable values, i.e. when restoring the structs
		/// it would loose its information (e.g. checksum etc.). Another solution would be to copy all(!) variables of the struct and
		/// rebuilt them when forming the list again (new keyword for variables in the struct!). Also it is possibly necessary to port 
		/// existing projects, i.e. in old projects the list had to be rebuilt (runtime projects as well, since ImportExportMgr stores engine
		/// objects as well!). I've taken the first solution.</remarks>
		[DefaultSerialization("persvarlist"), StorageVersion("3.4.4.20"), DefaultDuplication(DuplicationMethod.Deep)]
		[StorageDefaultValue(null)]
		private PersVariable[] ListToSerialize
		{
			get
			{
				// The getter always returns null, so nothing is ever written under "persvarlist".
				// The setter takes effect only when loaded data holds a non-empty array.
				return null; // set -> getter isn't valid !!!!!!!!!!!!!!!!DO NOT CHANGE!!!!!!!!!!!!!
			}
			set
			{
				// Copy the serialized array into the LList and finish
				if (value != null && value.Length != 0)
				{
					// During loading the meta object is not set yet, and MyPersistents is keyed by
					// its guid. The entries wait here until the MetaObject setter moves them
					// across.
					_persvariableTemp = new LList<PersVariable>();
					_persvariableTemp.AddRange(value);
				}
			}
		}

		// stores the persistent variables before meta-object fall-back has been called. inspired by MenuObject
		private LList<PersVariable> _persvariableTemp = null;

		// indicates if we have cleaned the list. If so we do no internal check for list integrity.
		private bool _bDoInternalList;

		internal bool DoInternalList
		{
			get { return _bDoInternalList; }
			set { _bDoInternalList = value; }
		}

		#endregion

		#region impl properties

		/// <summary>Get guid of the initializing function.</summary>
		/// <remarks>
		/// This initializing method will be implicitly called if determined so. Therefore it has to be identified
		/// uniquely
		/// </remarks>
		[DefaultSerialization("guidinit"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		private Guid _guidInitFunction = Guid.NewGuid();

		/// <summary>Get guid of the cyclic checking function.</summary>
		/// <remarks>
		/// This initializing method will be implicitly called if determined so. Therefore it has to be identified
		/// uniquely
		/// </remarks>
		[DefaultSerialization("guidcyclic"), StorageVersion("3.3.1.0"), DefaultDuplication(DuplicationMethod.Deep)]
		private Guid _guidCyclicFunction = Guid.NewGuid();

		/// <summary>Gets or sets the variable declaration object.</summary>
		[DefaultSerialization("Interface"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		public IVarDeclObject Interface
		{
			get { return _interface; }
			set
			{
				_interface = value;
				// value must not be null, because OwnerObject is set on it.
				_interface.OwnerObject = this;
			}
		}

		/// <summary>Gets or sets the network variable properties.</summary>
		[DefaultSerialization("NetVarProperties"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		public INetVarProperties NetVarProperties
		{
			get { return _netVarProperties; }
			// With the as-cast, any other INetVarProperties implementation is stored as null.
			set { _netVarProperties = value as NetVarProperties; }
		}

		/// <summary>creates new network variable properties with fresh task slot guids</summary>
		public INetVarProperties CreateNetVarProperties()
		{
			return new NetVarProperties() { guidTaskStartSlot = Guid.NewGuid(), guidTaskEndSlot = Guid.NewGuid() };
		}

		/// <summary>Gets the variable declaration object.</summary>
		public IVarDeclObject VarDeclObject
		{
			get { return Interface; }
		}

		/// <summary>the object may be renamed</summary>
		public bool CanRename
		{
			get { return true; }
		}

		/// <summary>Gets the namespace of this object.</summary>
		public Guid Namespace
		{
			get { return NamespaceGuid; }
		}

		/// <summary>Gets the namespace guid of persistent variable lists.</summary>
		public static Guid NamespaceGuid
		{
			get { return GUID_POUNAMESPACE; }
		}

		//-------------------------------------------------

		/// <summary>This counter is incremented when the list is cleaned. It should prevent multiple dummy names</summary>
		[DefaultSerialization("dymmattributecount"), StorageVersion("3.4.4.30-3.4.999.999;3.5.1.0"), StorageDefaultValue(0), DefaultDuplication(DuplicationMethod.Deep)]
		int _nDummyAttributeCount;

		/// <summary>
		/// Store our Meta object (it is a transient member, so the object factory won't duplicate or snapshot it).
		/// May be null (see <see cref="IObject.MetaObject"/>).
		/// </summary>
		private IMetaObject _metaObject = null;

		/// <summary>
		/// The Generic Interface extension provider of the engine object. Needed for the delegation of all calls
		/// to our IGenericInterfaceExtensionProvider interface to the engine.
		/// </summary>
		private IGenericInterfaceExtensionProvider _baseGenericInterfaceExtensionProvider = null;

		#endregion impl properties

		#region impl IPersistentGVLObject Members

        /// <summary>Returns the object Guid of this object.</summary>
        public static Guid TypeGuid
        {
            get
            {
                object[] attr = typeof(VarPersistentObject).GetCustomAttributes(typeof(PELTELOR.ElreVia.Core.Components.TypeGuidAttribute), false);
                // The TypeGuid attribute sits on this class, so the array is not empty.
                PELTELOR.ElreVia.Core.Components.TypeGuidAttribute typeGuidAttr = (PELTELOR.ElreVia.Core.Components.TypeGuidAttribute)attr[0];
                return typeGuidAttr.Guid;
            }
        }		

		/// <summary>Gets valid help url for completion.</summary>
		/// <param name="nPosition">position within snippet.</param>
		/// <returns>text position associated with the position. null if the position is not valid.</returns>
		public string GetPositionText(long nPosition)
		{
			if (_interface == null)
			{
				return null;
			}

			return ((IEmbeddedObject)_interface).GetPositionText(nPosition);
		}


		/// <summary>gets content string</summary>
		/// <param name="nPosition">position in document</param>
		/// <param name="nLength">length of content string</param>
		/// <param name="bWord">if true then return string should have word boundaries</param>
		/// <returns>text string for document's implementation between</returns>
		public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
		{
			if (_interface == null)
			{
				return null;
			}

			return ((IEmbeddedObject)_interface).GetContentString(ref nPosition, ref nLength, bWord);
		}


		/// <summary>every object has a meta object, accessible via this property. Maybe null if this object doesn't belong to an meta object!</summary>
		/// <remarks>Property is transient and has to be set explicitly after (creation and) snapshotting of the object</remarks>
		public IMetaObject MetaObject
		{
			get { return _metaObject; }
			set
			{
				_metaObject = value;

				// have we read the varlist during deserialization of this object?
				if (_persvariableTemp != null && _metaObject != null)
				{
					MyPersistents.AddRange(_persvariableTemp);
					_persvariableTemp = null;
				}
			}
		}

		/// <summary>check object name</summary>
		/// <param name="stName">object name to check</param>
		/// <returns>true if valid object name</returns>
		public bool CheckName(string stName)
		{
			return Common.CheckIdentifier(stName);
		}

		/// <summary>Auxillary function for <see cref="IObject.HandleRenamed"/>.</summary>
		public void HandleRenamed()
		{
		}

		/// <summary>get the guid array of object that might be changed if this object gets renamed</summary>
		public Guid[] ObjectsToUpdate
		{
			get
			{
				// Requires a meta object. The parent is returned only when it is an application.
				if (_metaObject.ParentObjectGuid != Guid.Empty)
				{
					IMetaObjectStub stubApp = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
					if (stubApp == null || stubApp.ObjectGuid == Guid.Empty || !typeof(ApplicationObject.IApplicationObject).IsAssignableFrom(stubApp.ObjectType))
					{
						return new Guid[] { };
					}

					return new Guid[] { _metaObject.ParentObjectGuid };
				}
				else
				{
					return new Guid[] { };
				}
			}
		}

		/// <summary>
		/// True, if at least 3.3.1.40 is active
		/// </summary>
		public static bool CompilerVersionGreater33140
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,3,1,40) ||
					   APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,4,0,0);
			}
		}

		/// <summary>
		/// True, if at least 3.4.0.0 is active
		/// </summary>
		public static bool CompilerVersionGreater34000
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,4,0,0);
			}
		}

		/// <summary>
		/// True, if at least 3.3.2.10 is active
		/// </summary>
		public static bool CompilerVersionGreater33210
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,3,2,10);
			}
		}

		/// <summary>
		/// True, if at least 3.3.1.0 is active
		/// </summary>
		public static bool CompilerVersionGreater3310
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,3,1,0);
			}
		}

		/// <summary>calculates declaration text</summary>
		/// <param name="sign">existing signature of declared variables (may be null)</param>
		/// <param name="stInterface">signature declaration text</param>
		/// <param name="stName">ElreVia object name</param>
		/// <param name="stApplicationName">application name in text description (.G.S.V.I.T. notation)</param>
		/// <param name="signout">new signature of declared variables including additional variables for internal use. If sign == null it is initialized with the result of ParseSignature(sign).</param>
		/// <param name="varsSorted"></param>
		/// <param name="bExtendedPersistent"></param>
		/// <returns>declaration text</returns>
		public string GetInterface(ISignature2 sign, string stInterface, string stName, string stApplicationName, out ISignature2 signout, LList<PersVariable> varsSorted, bool bExtendedPersistent)
		{
			string stVarClass = String.Empty;

			// kann eigentlich nie leer sein
			if (sign.All.Length > 0)
			{
				if (sign.All[0].GetFlag(VarFlag.Retain))
				{
					stVarClass = "RETAIN";
				}
			}

			// Example: with stVarClass "RETAIN" the header reads "VAR_GLOBAL PERSISTENT RETAIN".
			string stHeader = string.Format(s_stDeclString, stVarClass);
			StringBuilder sb = new StringBuilder();

			#region variable declaration
			
			bool bC31125 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,4,1,80);

			bool bRequiresMessages           = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,4,2,0); // 3.4.0.0 is already in use, so 3.4.2.0 fits
			bool bRequiresAttributeValues    = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,4,4,0);
			bool bRequiresVarfiledInitOnly   = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,4,4,30);
			bool bRequiresExtendedAttributes = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,4,5,0);
			bool bRequiresOverwrittenHashs   = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,4,5,20);
			bool bVariableExtraDummies       = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,4,5,60);
			bool bVariableCalculation        = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,4,5,110);

			bool bRequiresVarinitOnlyNew     = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,0,0);
			bool bRequiresExtendedAttributes2= APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,1,0);
			bool bRequiresVarfiledInitOnly1  = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,2,0);
			bool bRequiresOverwrittenHashs1  = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,3,40);
			bool bRequiresReloadingChecksum  = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,4,0);
			bool bVariableDummies1           = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,5,0);
			bool bVariableExtraDummies1      = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,6,40);
			bool bAttributeSeparator         = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,7,0);
			bool bVariableCalculation1       = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,7,30);
			bool bUnifiedVariableDummies     = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,9,0);

			string stAttributeFormat = "attribute '{0}'";
			string stAttributeFormatValue = "attribute '{0}' := '{1}'";


			bool bRequiresVarfiledInitOnly2  = bRequiresVarfiledInitOnly && (!bRequiresVarinitOnlyNew || bRequiresExtendedAttributes2);
			bool bRequiresFreewheelSupport   = bRequiresExtendedAttributes && (!bRequiresVarinitOnlyNew || bRequiresVarfiledInitOnly1);
			bool bVariableDummies2           = bRequiresOverwrittenHashs && (!bRequiresVarinitOnlyNew || bRequiresExtendedAttributes2);
			bool bVariableCalculation2       = bVariableExtraDummies && (!bRequiresVarinitOnlyNew || bRequiresOverwrittenHashs1);
			bool bUnionHandling1             = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,3,50);
			bool bVariableExtraDummiesFix    = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,4,5,61);
			bool bVariableExtraDummiesFix1   = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,4,5,70);
			bool bVariableExtraDummies2      = bVariableExtraDummiesFix && (!bRequiresVarinitOnlyNew || bRequiresReloadingChecksum);
			bool bUnionHandling              = bVariableExtraDummiesFix && (!bRequiresVarinitOnlyNew || bUnionHandling1);
			bool bVariableExtraDummies3      = bVariableExtraDummiesFix1 && (!bRequiresVarinitOnlyNew || bRequiresReloadingChecksum);

			

			bool bError = false;
			// Any error or fatal error in the signature sets bError. The method then returns right
			// after the header with the user's text unchanged.
			if (bRequiresVarfiledInitOnly2)
			{
				foreach (IMessage mess in sign.Messages)
				{
					if (mess.Severity == PELTELOR.ElreVia.Core.Messages.Severity.Error ||
						mess.Severity == PELTELOR.ElreVia.Core.Messages.Severity.FatalError)
					{
						// Panic! The parser cannot really produce valid signatures in case of errors. We are not able to 
						// get correct text values of the signature!
						// We just heal it by creating an all-style interface. (i.e. all persistent variables will be overwritten at download)
						bError = true;
					}
				}
			}

			if (bRequiresAttributeValues)
			{
				foreach (string stAttr in sign.Attributes)
				{
					string stValue = sign.GetAttributeValue(stAttr);
					if (bAttributeSeparator && stAttr == CompileAttributes.ATTRIBUTE_COMMENT)
					{
						sb.AppendLine("(*" + stValue + "*)");
					}
					else if (bAttributeSeparator && stAttr == CompileAttributes.ATTRIBUTE_DOCUCOMMENT)
					{
						string str = stValue.Replace("\r\n", "\r\n///");
						sb.AppendLine("///" + str);
					}
					else
					{
						string strvalnew = null;
						if (string.IsNullOrEmpty(stValue))
						{
							strvalnew = string.Format(stAttributeFormat, stAttr);
						}
						else
						{
							strvalnew = string.Format(stAttributeFormatValue, stAttr, stValue);
						}
						sb.AppendLine("{"+strvalnew+"}");
					}
				}
			}

			if (bExtendedPersistent && bRequiresVarfiledInitOnly2)
			{
				// generate checksums for overwriting:
				// - this checksum is valid even if the object's code has to be changed

				ISignature2 signOld;
				// This call passes no sorted list and bExtendedPersistent false, so it takes only
				// the plain per-variable path and never reaches this branch again. Its text is the
				// plain layout of the same declaration.
				string stDeclOld = GetInterface(sign, stInterface, stName, stApplicationName, out signOld, null, false); // recursive call !!!

				// The whole plain text is parsed again, so the checksums below come from that
				// parse, not from the out value of the recursive call.
				IScanner scan = APEnvironment.LanguageModelMgr.CreateScanner(stDeclOld, false, false, true, false);
				scan.AllowMultipleUnderlines = true;
				IParser3 parser = APEnvironment.LanguageModelMgr.CreateParser(scan) as IParser3;
				signOld = parser.ParseGlobalVarlist(stName) as ISignature2;

				// The plain layout's checksums go to the compiler as overrides. Hidden and dummy
				// variables added by the extended layout below therefore do not change the
				// reported checksum pair.
				sb.AppendLine("{attribute 'checksum_override' := '" + ((ISignature4)(signOld as ISignature4)).Checksum + "'}");
				sb.AppendLine("{attribute 'checksumnoinit_override' := '" + ((ISignature4)(signOld as ISignature4)).ChecksumNoInit + "'}");

				if (bRequiresOverwrittenHashs1)
				{
					string stInitFB = string.Format("attribute 'init_related_code' := '{0}'", _guidInitFunction.ToString());
					sb.AppendLine("{" + stInitFB + "}");
				}
			}

			sb.AppendLine("{attribute 'authentification' := '" + GUID_AUTHENTIFICATION + "'}");

			// Don't initialize the Persistent Declaration -> initialization implicidly (after download)
			bool bVarfileInitOnly = bRequiresVarinitOnlyNew || (bC31125 && !bRequiresMessages) ||
				(bVariableCalculation && !bRequiresVarinitOnlyNew);

			if (bVarfileInitOnly)
			{
				sb.AppendLine("{attribute 'vfinitonly'}");
			}
			else
			{
				sb.AppendLine("{attribute 'noinit'}");
			}
			
			
			sb.AppendLine("{implicit on}");

			// write "holy cow" implicitly declared variables

			sb.AppendLine(stHeader);

			sb.AppendLine(string.Format(s_stImplVarsTemplate, stName, stApplicationName));

			sb.AppendLine("{implicit off}");
			sb.AppendLine("END_VAR");

			// no hash signature check if 3.3.1.0 not supported
			if (!CompilerVersionGreater3310 || bError)
			{
				sb.Append(stInterface);
				signout = sign;
				return sb.ToString();
			}

			StringBuilder sbDecl = new StringBuilder();
			sbDecl.AppendLine("{implicit on}");
			sbDecl.AppendLine(stHeader);

			// Numbers the hidden mapping variables in declaration order: __m0, __m1 and so on.
			// Only mapped variables advance it.
			int nMapCpt = 0;

			if (!bExtendedPersistent)
			{
				foreach (IVariable3 var in sign.All)
				{
					string stInit = string.Empty;
					sbDecl.Append("{messageguid '" + sign.ObjectGuid + "'}");

					#region add variable attributes
					// adding pragma method:
					// - missing persistent pragma in pou attaches this attribute to the var-section so we are safe:

					if (bRequiresAttributeValues)
					{
						foreach (string stAttr in var.Attributes)
						{
							// GLOBALS General tab has no entry for comments, but they are (more or less) part of the declaration
							string stValue = var.GetAttributeValue(stAttr);
							if (bVariableCalculation1 && stAttr == CompileAttributes.ATTRIBUTE_COMMENT)
							{
							}
							else
							{
								if (bRequiresVarfiledInitOnly1)
								{
									if (stAttr == CompileAttributes.ATTRIBUTE_COMMENT && !bVariableExtraDummies1)
									{
										if (bVariableDummies1)
										{
											sbDecl.AppendLine("(*" + stValue + "*)");
										}
										else
										{
											sbDecl.AppendLine("//" + stValue);
										}
									}
									else if (stAttr == CompileAttributes.ATTRIBUTE_DOCUCOMMENT)
									{
										sbDecl.AppendLine("///" + stValue);
									}
									else
									{
										string strvalnew = null;
										if (string.IsNullOrEmpty(stValue))
										{
											strvalnew = string.Format(stAttributeFormat, stAttr);
										}
										else
										{
											strvalnew = string.Format(stAttributeFormatValue, stAttr, stValue);
										}
										sbDecl.AppendLine("{"+strvalnew+"}");
									}
								}
								else
								{
									string strvalnew = null;
									if (string.IsNullOrEmpty(stValue))
									{
										strvalnew = string.Format(stAttributeFormat, stAttr);
									}
									else
									{
										strvalnew = string.Format(stAttributeFormatValue, stAttr, stValue);
									}
									sbDecl.AppendLine("{"+strvalnew+"}");
								}

							}
						}
					}
					#endregion

					// A dotted name is an instance path and is not declared under its own name. A
					// hidden variable __mN (or __mapvarN) holds the storage, and map_to records
					// the path for the copy code built in GetWriteInstanceFunctionCode.
					if (var.Name.Contains("."))
					{
						sbDecl.AppendLine("{attribute 'hide'}");
						string stMapping = string.Format("attribute 'map_to' := '{0}'", var.OrgName);
						sbDecl.AppendLine("{"+stMapping+"}");
						string stMapVarname = null;
						if (bUnifiedVariableDummies)
						{
							// The short name is padded with spaces to at least the path's length.
							// Example: path "inst.a.b" (8 characters) gives "__m0" followed by
							// four spaces.
							stMapVarname = "__m" + nMapCpt;
							while (var.OrgName.Length > stMapVarname.Length) stMapVarname += " ";
						}
						else
						{
							stMapVarname = "__mapvar" + nMapCpt;
						}
						nMapCpt++;
						if (var.Initial != null)
						{
							stInit = string.Format("{0} : {1} := {2};\r\n", stMapVarname, var.Type, var.Initial);
						}
						else
						{
							stInit = string.Format("{0} : {1};\r\n", stMapVarname, var.Type);
						}
					}
					else if (CompilerVersionGreater33140)
					{
						string stAssignAt = string.Empty;
						if (var.Address != null)
						{
							stAssignAt = string.Format("AT {0}", var.Address.ToString());
						}

						string stAssignment = string.Empty;
						if (var.Initial != null)
						{
							stAssignment = string.Format(":= {0}", var.Initial.ToString());
						}
						stInit = string.Format("{0} {1}: {2} {3};\r\n", var.OrgName, stAssignAt, var.Type, stAssignment);
					}
					else if (var.Initial != null)
					{
						stInit = string.Format("{0} : {1} := {2};\r\n", var.OrgName, var.Type, var.Initial);
					}
					else
					{
						stInit = string.Format("{0} : {1};\r\n", var.OrgName, var.Type);
					}

					sbDecl.Append("{p " + var.SourcePosition.Position + "}");
					sbDecl.Append(' ', (int)var.SourcePosition.PositionOffset);
					sbDecl.Append(stInit);

					if (bVariableExtraDummies1 && !string.IsNullOrEmpty(var.Comment))
					{
						sbDecl.AppendLine("(*" + var.Comment + "*)");
					}
				}
			}
			else if (bExtendedPersistent)
			{
				nMapCpt = 0;
				bool bFake = false;
				#region special case when syntax check fails or initial compile of new gvl: set signature to varsSorted so writing the declarations will work!
				// With an empty sorted list and a non-empty signature, the signature is copied in
				// declaration order. bFake makes the end of this branch clear the list again, so
				// the caller's list is left empty. varsSorted must not be null in the extended
				// branch.
				if (varsSorted.Count == 0 && sign.All.Length > 0)
				{
					bFake = true;
					foreach (IVariable varAll in sign.All)
					{
						IVariable3 var = (IVariable3)varAll;
						PersVariable pvar = new PersVariable();
						PersistentVariableManager.CopyVar(var, out pvar);
						varsSorted.Add(pvar); // sorted!
					}
				}
				#endregion
				
				foreach (PersVariable pvar in varsSorted)
				{
					string stInit = string.Empty;
					sbDecl.Append("{messageguid '" + sign.ObjectGuid + "'}");
					if (pvar.Name.StartsWith("Dummy__"))
					{
						sbDecl.Append("{p -1}"); // exclude dummies from debugging
					}

					#region add variable attributes
					// adding pragma method
					// - missing persistent pragma in pou attaches this attribute to the var-section so we are safe

					string[] attrNames  = pvar.Attributes;
					IList<string> attrValues = pvar.AttributesValue;

					// attrValues is read at the same index as attrNames, so it needs at least as
					// many entries.
					if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0))
					{
						for (int i = 0; i < attrNames.Length; i++)
						{
							string stAttr = attrNames[i];
							string stValue = attrValues[i];
							if (bVariableCalculation1 && stAttr == CompileAttributes.ATTRIBUTE_COMMENT)
							{
							}
							else
							{
								if (bRequiresOverwrittenHashs1)
								{
									if (stAttr == CompileAttributes.ATTRIBUTE_COMMENT)
									{
										sbDecl.AppendLine("(*" + stValue + "*)");
									}
									else if (stAttr == CompileAttributes.ATTRIBUTE_DOCUCOMMENT)
									{
										sbDecl.AppendLine("///" + stValue);
									}
									else
									{
										string strvalnew = null;
										if (string.IsNullOrEmpty(stValue))
										{
											strvalnew = string.Format(stAttributeFormat, stAttr);
										}
										else
										{
											strvalnew = string.Format(stAttributeFormatValue, stAttr, stValue);
										}
										sbDecl.AppendLine("{"+strvalnew+"}");
									}
								}
								else
								{
									string strvalnew = null;
									if (string.IsNullOrEmpty(stValue))
									{
										strvalnew = string.Format(stAttributeFormat, stAttr);
									}
									else
									{
										strvalnew = string.Format(stAttributeFormatValue, stAttr, stValue);
									}
									sbDecl.AppendLine("{"+strvalnew+"}");
								}
							}
						}
					}
					else
					{
						int nCpt=0;
						foreach (string attrName in attrNames)
						{
							string stValue = pvar.AttributesValue[nCpt];
							if (bVariableCalculation1 && attrName == CompileAttributes.ATTRIBUTE_COMMENT)
							{
							}
							else
							{
								if (bRequiresOverwrittenHashs1)
								{
									if (attrName == CompileAttributes.ATTRIBUTE_COMMENT)
									{
										sbDecl.AppendLine("(*" + stValue + "*)");
									}
									else if (attrName == CompileAttributes.ATTRIBUTE_DOCUCOMMENT)
									{
										sbDecl.AppendLine("///" + stValue);
									}
									else
									{
										string strvalnew = null;
										if (string.IsNullOrEmpty(stValue))
										{
											strvalnew = string.Format(stAttributeFormat, attrName);
										}
										else
										{
											strvalnew = string.Format(stAttributeFormatValue, attrName, stValue);
										}
										sbDecl.AppendLine("{"+strvalnew+"}");
										nCpt++;
									}
								}
								else
								{
									string strvalnew = null;
									if (string.IsNullOrEmpty(stValue))
									{
										strvalnew = string.Format(stAttributeFormat, attrName);
									}
									else
									{
										strvalnew = string.Format(stAttributeFormatValue, attrName, stValue);
									}
									sbDecl.AppendLine("{"+strvalnew+"}");
									nCpt++;
								}
							}
						}
					}
					#endregion attributes
					
					#region create new variables
					// Dotted dummy names are not mapped. They fall through to the else branch and
					// are renamed there.
					if (pvar.Name.Contains(".") && !pvar.Name.Contains("Dummy__"))
					{
						sbDecl.AppendLine("{attribute 'hide'}");
						string stMapping = string.Format("attribute 'map_to' := '{0}'", pvar.Name);
						if (bAttributeSeparator)
						{
							// From the separator version on, a mapped variable carries its path in
							// upper case and its type CRC. The checksum is then taken on the path,
							// not on the hidden __mN name.
							string ascheck = string.Format("attribute 'Checksum_Name' := '{0}'", pvar.Name.ToUpperInvariant());
							sbDecl.AppendLine("{"+ascheck+"}");
							string astypecheck = string.Format("attribute 'Checksum_Type' := '{0}'", pvar.TypeCRC.ToString());
							sbDecl.AppendLine("{"+astypecheck+"}");
						}
						sbDecl.AppendLine("{"+stMapping+"}");
						string stMapVarname = null;
						if (bUnifiedVariableDummies)
						{
							stMapVarname = "__m" + nMapCpt;
							while (pvar.Name.Length > stMapVarname.Length) stMapVarname += " ";
						}
						else
						{
							stMapVarname = "__mapvar" + nMapCpt;
						}
						nMapCpt++;
						if (pvar.Initial != string.Empty)
						{
							stInit = string.Format("{0}: {1} := {2};\r\n", stMapVarname, pvar.Type, pvar.Initial);
						}
						else
						{
							stInit = string.Format("{0}: {1};\r\n", stMapVarname, pvar.Type);
						}
					}
					else
					#endregion
					{
						#region new variable defines
						string name = pvar.Name;
						// Dummy names must become legal identifiers. Dots, and in the varfile
						// versions also brackets, turn into double underscores: "Dummy__a.b[1]"
						// becomes "Dummy__a__b__1__". The scanners set AllowMultipleUnderlines so
						// such names are accepted.
						if (name.Contains(".") && name.Contains("Dummy__"))
						{
							name = name.Replace(".", "__");
						}
						if(name.Contains("Dummy__") && bRequiresVarfiledInitOnly2)
						{
							if(name.Contains("[") && name.Contains("Dummy__"))
								name = name.Replace("[", "__");
							if(name.Contains("]") && name.Contains("Dummy__"))
								name = name.Replace("]", "__");
						}

						#region add initial values
						string stAssignAt = string.Empty;
						if (pvar.Address != string.Empty)
						{
							stAssignAt = string.Format("AT {0}", pvar.Address);
						}

						string stAssignment = string.Empty;
						if (pvar.Initial != string.Empty)
						{
							stAssignment = string.Format(":= {0}", pvar.Initial);
						}
						#endregion initial values
						
						#region skip certain hide variables
						bool hideVar = false;
						string type;
						// dummy handling! only do this in pers vars, not in retains etc!!!
						if (pvar.Name.StartsWith("Dummy__"))
						{
							hideVar = true;
							// skip hide variable which exist because of members with attribute 'hide'
							// the hide variable must not be created but properly handled in CalculateChecksumNew
							// bug happens for array of UDT with members attribute 'hide' or delegating with 'hide'
							// => the number of members of the corresponding array in memory is not in-/decreasing
							//    and therefore the checksum calculation for all variables in memory and the new interface fails
							// e.g. wrong number of hide variables that need to be cared for
							//      wrong size of hide byte array
							if (bRequiresFreewheelSupport && pvar.TypeCRC == 0)
							{
								continue;
							}
							if (bVariableDummies2)
							{
								// dummy variables get no initial value
								stAssignment = string.Empty;
							}
							sbDecl.AppendLine("{attribute 'hide'}");

							if (bRequiresVarfiledInitOnly2)
							{
								string stDummyCheck;
								if (bVariableDummies2)
								{
									// Substring(7) drops the "Dummy__" prefix, which is 7
									// characters, and the part after the last "__" is cut off.
									// Example: "Dummy__var__2" gives "VAR". This uses pvar.Name,
									// not the renamed name above.
									string stFMName = pvar.Name.Substring(7).ToUpperInvariant();
									if (stFMName.Contains("__"))
									{
										int ipos = stFMName.LastIndexOf("__");
										stFMName = stFMName.Substring(0, ipos); // extract name to build checkum - if more than one hide variables for one dummy
									}
									stDummyCheck = string.Format("attribute 'Checksum_Name' := '{0}'", stFMName);
								}
								else
								{
									stDummyCheck = string.Format("attribute 'Checksum_Name' := '{0}'", pvar.Name.Substring(7).ToUpperInvariant());
								}
								sbDecl.AppendLine("{"+stDummyCheck+"}");
							}
							sbDecl.AppendLine("{attribute 'hide'}");
						}

						#endregion
						
						#region set type
						type = pvar.Type;
						if (bRequiresVarfiledInitOnly2)
						{
							// A hidden variable marked as a union (TypeSize -1) is declared as
							// DWORD and gets no Checksum_Type attribute.
							if (pvar.TypeSize == -1 && bUnionHandling && hideVar)
							{
								// check unions here
								type = "DWORD";
							}
							else
							{
								string stTypeCheck = string.Format("attribute 'Checksum_Type' := '{0}'", pvar.TypeCRC.ToString());
								sbDecl.AppendLine("{"+stTypeCheck+"}");

								// Convert hide variables (e.g. __bDummyForAlignment__0) that were aligned due to their
								// neighborhood with underlying arrays (e.h. byte[10]/array[0..18] in UDT persList).
								// In older versions these varibles are converted to
								// 10 instead of 16 bytes, what will cause an overwrite of following variables (16 bytes hide).
								int iSize = pvar.TypeSize;
								// A hidden placeholder's size is its compiled size when that is
								// above zero, otherwise TypeSize; GapBefore is added when it is
								// zero or more. Example: TypeSize 10, CompiledTypeSize 16,
								// GapBefore 2 gives 18 bytes.
								if (hideVar && bVariableExtraDummies2)
								{
									if (pvar.CompiledTypeSize > 0)
									{
										iSize = pvar.CompiledTypeSize;
									}

									if (pvar.GapBefore >= 0)
									{
										iSize += pvar.GapBefore;
									}

									// This writes into the caller's PersVariable. After one call
									// CompiledTypeSize holds the summed size and GapBefore is 0,
									// so a later call on the same list does not add the gap again.
									if (bVariableExtraDummies3)
									{
										pvar.CompiledTypeSize = iSize;
										pvar.GapBefore = 0;
									}

								}
								if (hideVar && bVariableCalculation2)
								{
									// The byte count is left to the compiler as an expression.
									// With iSize 18 the type reads "ARRAY [0..18-1] OF BYTE",
									// which is 18 bytes.
									type = string.Format("ARRAY [0..{0}-1] OF BYTE", iSize);
								}
							}
						}
						#endregion
						
						stInit = string.Format("{0} {1}: {2} {3};\r\n", name, stAssignAt, type, stAssignment);

						#endregion

					}

					sbDecl.Append("{p " + pvar.SourcePosition + "}");
					sbDecl.Append(' ', pvar.SourcePositionOffset);
					sbDecl.Append(stInit);

					if (bVariableCalculation1 && !string.IsNullOrEmpty(pvar.Comment))
					{
						sbDecl.AppendLine("(*" + pvar.Comment + "*)");
					}
				}

				if (bFake)
				{
					varsSorted.Clear();
				}
			}
			#endregion
			sbDecl.AppendLine("END_VAR");
			sbDecl.AppendLine("{implicit off}");

			string stSigString = sbDecl.ToString();

			// This signature is parsed from the per-variable section only. It contains the hidden
			// mapping and dummy variables but not the implicit header variables, and
			// GetLanguageModel builds the init and copy code from it.
			signout = ParseSignature(stName, stSigString);

			// Attribute and header part first, then the per-variable section.
			return (sb.ToString() + sbDecl.ToString());
		}

		/// <summary>Scans signature string and parses signature.</summary>
		public static ISignature2 ParseSignature(string stName, string stInterface)
		{
			string stDecl;
			if (CompilerVersionGreater3310)
			{
				stDecl = @"{allowpaths}" + stInterface;
			}
			else
			{
				stDecl = stInterface;
			}
			bool bVersion3532x3540 = false; // bugfix for 3.5.3.2
			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0))
			{
				bVersion3532x3540 = true;
			}
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stDecl, bVersion3532x3540, false, true, false);
			// Needed for the repeated underscores in dummy and hidden names.
			scanner.AllowMultipleUnderlines = true;
			IParser3 parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser3;
			return parser.ParseGlobalVarlist(stName) as ISignature2;
		}

		/// <summary>retuns the number of variables that need declaring for the indexed variables implicitly</summary>
		public static int GetArrayRanges(IType type)
		{
			if (type.Class != TypeClass.Array)
			{
				return 0;
			}

			IArrayType arrayType = type as IArrayType;
			// One per dimension, including the dimensions of nested array base types. Example:
			// ARRAY[0..1,0..2] OF ARRAY[0..3] OF INT gives 2 + 1 = 3. A non-array gives 0.
			return arrayType.Dimensions.Length + GetArrayRanges(arrayType.Base);
		}

		/// <summary>returns the number of implicitly declared index variables needed to address the persistent structure
		/// </summary>
		public static int GetNumberOfImplicitIndexVariables(ISignature signPersistent)
		{
			int nBaseVarCount = 0;
			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 10))
			{
				nBaseVarCount = 3;
			}

			foreach (IVariable var in signPersistent.All)
			{
				int nArrDims = GetArrayRanges(var.Type);
				if (nBaseVarCount < nArrDims) nBaseVarCount = nArrDims; // maximum!
			}

			return nBaseVarCount;
		}


		/// <summary>composes code for initialisation of persistent variables</summary>
		/// <param name="sign">signature for the declared persistent variables</param>
		/// <param name="stName">ElreVia object name</param>
		/// <param name="bExtendedPersistent"></param>
		/// <returns></returns>
		public static string GetInitialisationFunctionInterface(ISignature2 sign, string stName, bool bExtendedPersistent)
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("{implicit on}");

			bool bVar3434x3440 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,4,4,30);
			bool bFreewheel    = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,0,0);
			bool bFreewheel1   = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,1,0);

			bool bPOU = bVar3434x3440 && !bFreewheel || bFreewheel1;
			if (bPOU && bExtendedPersistent)
			{
				string astr = string.Format("attribute '{0}' := '{1}'", CompileAttributes.ATTRIBUTE_POU_FLAG, "32");
				sb.AppendLine("{"+astr+"}");
			}

			sb.AppendLine("FUNCTION __persinit");

			#region variables
			sb.AppendLine("VAR");
			sb.AppendFormat("dwChecksumNew : DWORD := __CRC({0});\r\n", stName);
			sb.AppendFormat("ulLengthNew : UDINT := __MaxOffset({0});\r\n", stName);
			sb.AppendLine("ulStartOffsetToInit : UDINT := 0;");
			sb.AppendLine("bInitRetains : BOOL := TRUE;");
			sb.AppendLine("bInCopyCode : BOOL := FALSE;");

			// Without a signature no index variables are declared.
			if (sign != null)
			{
				for (int nCpt = 0; nCpt < GetNumberOfImplicitIndexVariables(sign); nCpt++)
				{
					if (CompilerVersionGreater33210)
					{
						sb.AppendFormat("__Index__{0} : DINT;\r\n", nCpt);
					}
					else
					{
						sb.AppendFormat("__Index__{0} : INT;\r\n", nCpt);
					}
				}

			}
			sb.AppendLine("END_VAR");
			#endregion

			sb.AppendLine("{implicit off}");

			return sb.ToString();
		}


		/// <summary>composes code for initialisation of persistent variables</summary>
		/// <param name="sign">signature for the declared persistent variables</param>
		/// <param name="stName">ElreVia object name</param>
		/// <param name="stApplicationName">application name in .G.S.V.I.T. style descriptor for text placeholders</param>
		/// <param name="guidObject"></param>
		/// <returns></returns>
		internal static string GetInitialisationFunctionCode(ISignature2 sign, string stName, string stApplicationName, Guid guidObject)
		{
			if (sign == null)
			{
				// Without a signature the body is empty.
				return String.Empty;
			}

			StringBuilder sb = new StringBuilder();

			sb.AppendLine("{implicit on}");
			// An unchanged checksum means the layout matches what is in memory, so nothing is
			// initialised.
			sb.AppendFormat("IF {0}.__dwChecksum = dwChecksumNew THEN\r\n", stName);
			sb.AppendLine("RETURN;");
			sb.AppendLine("END_IF");

			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0))
			{
				sb.AppendFormat("IF {0}__GVL.__bInitNew2[0] THEN\r\n", stName);
			}
			else
			{
				sb.AppendFormat("IF {0}.__bInitNew THEN\r\n", stName);
			}
			sb.AppendFormat("ulStartOffsetToInit := {0}.__ulLength;\r\n", stName);
			sb.AppendLine("END_IF");


			foreach (IVariable var in sign.All)
			{
				// initialize new variables:
				sb.AppendFormat("IF DINT_TO_UDINT(__LOCALOFFSET({0}.{1})/8) >= ulStartOffsetToInit THEN\r\n", stName, var.Name); // fix CR 15775
				sb.AppendFormat("__INIT({0}.{1});\r\n", stName, var.Name);
				sb.AppendLine("END_IF");
			}

			// IEC identifiers are case-insensitive, so __dwCheckSum and dwCheckSumNew name the
			// variables declared above. The new checksum and length are stored only after
			// initialisation.
			sb.AppendFormat("{0}.__dwCheckSum := dwCheckSumNew;\r\n", stName);
			sb.AppendFormat("{0}.__ulLength := ulLengthNew;\r\n", stName);
			sb.AppendFormat("{0}.__stApplicationName := '{1}';\r\n", stName, stApplicationName);

			bool bRequiresCopyCodeWrite = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,4,0,0);
			
			if (bRequiresCopyCodeWrite)
			{
				// The call is wrapped in a defined() check because the copy function exists only
				// while at least one variable carries map_to.
				sb.Append("{IF defined(pou: __var_persistent_write)}");
				sb.Append("__var_persistent_write();");
				sb.Append("{END_IF}");
			}
			sb.Append("{implicit off}");
			return sb.ToString();
		}

		/// <summary>
		/// Writes all instance persistent mappings implicitly. A forced read twice is written
		/// via __var_persistent_write calls implicitly.
		/// </summary>
		/// <param name="sign"></param>
		/// <param name="stName"></param>
		/// <returns></returns>
		internal static string GetWriteInstanceFunctionInterface(ISignature2 sign, string stName)
		{
			if (sign == null || !CompilerVersionGreater3310)
			{
				return null;
			}

			// Any single map_to attribute is enough to need the copy function.
			bool bHasMappings = false;
			foreach (IVariable var in sign.All)
			{
				if (var.HasAttribute("map_to"))
				{
					bHasMappings = true;
					break;
				}
			}

			// Without any mapping this returns null, and GetLanguageModel then removes the copy
			// POU instead of emitting an empty one.
			if (!bHasMappings)
			{
				return null;
			}

			StringBuilder sb = new StringBuilder();
			if(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 40))
			{
				sb.AppendLine("{attribute 'signature_flag' := '1073742080'}");
				sb.AppendLine("{attribute 'pou_flag' := '32'}");
			}
			else
			{
				sb.AppendLine("{attribute 'signature_flag' := '1073741824'}"); // 1073741824 is 0x40000000 !?
			}
			sb.AppendLine("{attribute 'call_after_global_init_slot' := '123'}");

			sb.AppendLine("{implicit on}");

			sb.AppendLine("FUNCTION __var_persistent_write");

			#region variables
			sb.AppendLine("VAR");
			sb.AppendLine("END_VAR");
			#endregion

			sb.AppendLine("{implicit off}");

			return sb.ToString();
		}

		/// <summary>
		/// Writes all instance persistent mappings implicitly. A forced read twice is written
		/// via __var_persistent_write calls implicitly.
		/// </summary>
		/// <param name="sign"></param>
		/// <param name="guidObject"></param>
		/// <returns></returns>
		internal static string GetWriteInstanceFunctionCode(ISignature2 sign, Guid guidObject)
		{
			if (sign == null || !CompilerVersionGreater3310)
			{
				return string.Empty;
			}

			StringBuilder sb = new StringBuilder();

			sb.AppendLine("{implicit on}");

			foreach (IVariable var in sign.All)
			{
				if (var.HasAttribute("map_to"))
				{
					string stMapTo = var.GetAttributeValue("map_to");

					// A mapping is written only when the target path exists. Otherwise a warning
					// is placed at the variable's source position, spanning the path's length from
					// the versions that pass Length.
					string stIf = string.Format("IF defined (variable:{0})", stMapTo);
					sb.Append("{" + stIf + "}\r\n");

					if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0))
					{
						string stIfType = string.Format("IF hastype (variable:{0}, {1})", stMapTo, var.OriginalType.ToString());
						sb.Append("{" + stIfType + "}\r\n");
					}

					string stRight = var.Name;
					if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0))
					{
						stRight = sign.OrgName + "." + var.OrgName;
					}

					sb.AppendFormat("{0} := {1};\r\n", stMapTo, stRight);

					if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0))
					{
						sb.Append("{ELSE}\r\n");
						sb.Append("{messageguid '" + guidObject.ToString() + "'}");
						sb.Append("{p " + var.SourcePosition.Position + "}\t");
						string stErrorMsg = "Type of mapped variable is not equal to original type";
						sb.Append("{error '" + stErrorMsg + "'");
						sb.AppendFormat(", Length := {0}", stMapTo.Length);
						sb.Append("}");
						sb.Append("{END_IF}\r\n");
					}

					sb.Append("{ELSE}\r\n");
					sb.Append("{messageguid '" + guidObject.ToString() + "'}");
					sb.Append("{p " + var.SourcePosition.Position + "}\t");
					string stWarning = string.Format(((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(PELTELOR.ElreVia.GVLObject.Strings), "WarningInstancePath"), stMapTo);

					if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0) || (
						APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 70) && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0)))
					{
						sb.Append("{warning '" + stWarning + "'");
						sb.AppendFormat(", Length := {0}", stMapTo.Length);
						sb.Append("}");
					}
					else
					{
						sb.Append("{warning '" + stWarning + "'}");
					}
					sb.Append("{END_IF}\r\n");
				}
			}
			sb.Append("{implicit off}");

			return sb.ToString();
		}
		#endregion IPersistentGVL Members

		#region CheckUnique
		// verify if a persistent variable GVL is correctly embedded into exactly one application

		// now checks, that no application (POU namespace) contains more then one persistent variable (GVL)

		/// <summary>checks unique name / guid of variable</summary>
		/// <param name="nProjectHandle">project handle</param>
		/// <param name="message">message string</param>
		/// <returns>true if unique name / guid</returns>
		private bool CheckUnique(int nProjectHandle, out string message)
		{
			message = "";
			LHashSet<Guid> guidSet = new LHashSet<Guid>();

			Guid[] guids = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);

			foreach (Guid guid in guids)
			{
				IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
				if (typeof(IPersistentGVLObject).IsAssignableFrom(mo.ObjectType))
				{
					Guid parent = mo.ParentObjectGuid;
					// Walks every ancestor, so each non-device application may hold only one
					// persistent list below it, at any depth. The first application met twice
					// yields the message and false.
					while (parent != Guid.Empty)
					{
						IMetaObjectStub parentmo = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, parent);
						bool isapplication = typeof(ApplicationObject.IApplicationObject).IsAssignableFrom(parentmo.ObjectType);
						bool isdevice = typeof(ApplicationObject.IDeviceApplication).IsAssignableFrom(parentmo.ObjectType);
						if (isapplication && !isdevice)
						{
							if (guidSet.Contains(parent))
							{
								message = String.Format(Strings.AmbiguousPersistantVarsList, parentmo.Name);
								return false;
							}
							guidSet.Add(parent);
						}
						parent = parentmo.ParentObjectGuid;
					}
				}
			}
			return true;
		}

		#endregion

		#region IGVLObject members

		/// <summary>returns GVL Language model</summary>
		/// <returns></returns>
		public string GetLanguageModel()
		{
			if (_metaObject == null)
			{
				throw new InvalidOperationException("This object does not belong to a meta object.");
			}

			Guid guidPOU = Guid.Empty;
			string sAppName = string.Empty;
			IMetaObject moApp = null;
			if (_metaObject.ParentObjectGuid != Guid.Empty)
			{
				moApp = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
				Debug.Assert(moApp != null);
				if (moApp.Object is ApplicationObject.IApplicationObject)
				{
					guidPOU = moApp.ObjectGuid;
					sAppName = moApp.Name;
				}
				else
				{
					Debug.Assert(false); // should not happen anymore, because the compiler now polls for right parents
				}
			}

			// build compiler document
			StringWriter sw = new StringWriter();
			XmlTextWriter xtw = new XmlTextWriter(sw);

			xtw.WriteStartElement("language-model");
			if (guidPOU != Guid.Empty)
			{
				xtw.WriteAttributeString("application-id", guidPOU.ToString());
			}

			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 1, 20))
			{
				xtw.WriteAttributeString("object-id", _metaObject.ObjectGuid.ToString());
			}

			IProject proj = APEnvironment.Engine.Projects.GetProjectByHandle(_metaObject.ProjectHandle);
			Debug.Assert(proj != null);
			if (proj.Library)
			{
				xtw.WriteAttributeString("library-id", proj.Id);
			}

			xtw.WriteStartElement("global-interface");

			xtw.WriteAttributeString("id", XmlConvert.ToString(_metaObject.ObjectGuid));
			xtw.WriteAttributeString("name", _metaObject.Name);

			string stTypeDecl = GetDeclarationSnippet();
			ISignature2 sign = ParseSignature(_metaObject.Name, stTypeDecl);

			// signature2 of declared variables is filled in set via reference
			ISignature2 signout = null;

			string stGVLTextDecl;
			// With DoInternalList the stored persistent list and extended mode drive the layout.
			// Otherwise the plain layout is built and the stored list is not used.
			if (DoInternalList)
			{
				stGVLTextDecl = GetInterface(sign, stTypeDecl, _metaObject.Name, sAppName, out signout, MyPersistents, ExtendedPersistent());
			}
			else
			{
				stGVLTextDecl = GetInterface(sign, stTypeDecl, _metaObject.Name, sAppName, out signout, null, false);
			}
			string stGVLTextImpl = ((ILanguageModelSnippetProvider)Interface).GetImplementationSnippet();

			StringBuilder sbInterface = new StringBuilder();

			string strErrorMsg;
			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0) && moApp != null)
			{
				if (!CheckUnique(moApp.ProjectHandle, out strErrorMsg))
				{
					// The uniqueness error goes in front of the declaration so it shows up as a
					// compile error for this list.
					sbInterface.Append(string.Format("{{error '{0}'}}", strErrorMsg));
				}
			}

			sbInterface.Append(stGVLTextDecl);
			// look for child object with implicit declarations (e.g. pragma)
			foreach (Guid guid in _metaObject.SubObjectGuids)
			{
				IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, guid);
				Debug.Assert(mo != null);
				if (mo.Object is IImplicitDeclarationSnippetProvider)
				{
					string strSnippet = ((IImplicitDeclarationSnippetProvider)mo.Object).GetImplicitDeclarationSnippet();
					if (strSnippet != null)
					{
						sbInterface.AppendFormat("{0}\r\n", strSnippet);
					}
				}
			}

			if (sbInterface.Length > 0)
			{
				xtw.WriteElementString("interface", sbInterface.ToString());
			}
			if (stGVLTextImpl != null)
			{
				xtw.WriteElementString("body", stGVLTextImpl);
			}
			xtw.WriteEndElement();


			// store non-persistent flag variable for call after global init
			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0))
			{
				xtw.WriteStartElement("global-interface");
				xtw.WriteAttributeString("id", XmlConvert.ToString(GUID_GUIDGVL));
				xtw.WriteAttributeString("name", _metaObject.Name + "__GVL");
				if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0))
				{
					xtw.WriteElementString("interface", s_stGlobalDecl_3560);
				}
				else
				{
					xtw.WriteElementString("interface", s_stGlobalDecl);
				}
				xtw.WriteEndElement();
			}

			#region write init code
			// create the pou GVLId.P_Init
			xtw.WriteStartElement("pou");
			// The same guid is referenced by the init_related_code attribute written in
			// GetInterface.
			xtw.WriteAttributeString("id", _guidInitFunction.ToString());
			xtw.WriteAttributeString("name", "__persinit");
			xtw.WriteAttributeString("online_change_slot", "8465");
			xtw.WriteAttributeString("download_slot", "8465");
			// Both parts get signout, the signature produced by GetInterface, not sign.
			xtw.WriteElementString("interface", GetInitialisationFunctionInterface(signout, _metaObject.Name, ExtendedPersistent()));
			xtw.WriteElementString("body", GetInitialisationFunctionCode(signout, _metaObject.Name, sAppName, _metaObject.ObjectGuid));
			xtw.WriteEndElement();
			#endregion

			#region write copy code
			string stInstanceWrite = GetWriteInstanceFunctionInterface(signout, _metaObject.Name);

			if (stInstanceWrite == null) // do not write the function
			{
				// remove if existent e.g. all references where deleted in the PERSISTENT VARS, because we don't create empty POUs!
				((ILanguageModelManager21)APEnvironment.LanguageModelMgr).RemoveLanguageModelOfObject(_metaObject.ProjectHandle, _guidCyclicFunction);
			}
			else if (stInstanceWrite != null)
			{
				// create the pou GVLId.P_CopyCode
				xtw.WriteStartElement("pou");
				xtw.WriteAttributeString("id", _guidCyclicFunction.ToString());
				xtw.WriteAttributeString("name", "__var_persistent_write");
				xtw.WriteAttributeString("slot", "32500");
				xtw.WriteElementString("interface", stInstanceWrite);
				xtw.WriteElementString("body", GetWriteInstanceFunctionCode(signout, _metaObject.ObjectGuid));
				xtw.WriteEndElement();
			}
			#endregion

			xtw.WriteEndElement(); // language-model

			xtw.Close();


			return sw.ToString();
		}

		#endregion IGVLObject

		#region ICompilableObject members

		/// <summary>ask the object if it accepts <paramref name="childObjectType"></paramref> as some child object</summary>
		/// <param name="childObjectType">Type of child object</param>
		/// <returns>if object acccepts child object type</returns>
		public bool AcceptsChildObject(Type childObjectType)
		{
			return Common.AcceptsChildObject(childObjectType);
		}

		/// <summary>Asks this object whether it accepts being added to the parent object
		/// <paramref name="parentObject"></paramref>. In the later case, <c>true</c> will be returned.</summary>
		/// <param name="parentObject">parent object to be tested i.e. Is instance of a <see cref="IApplicationObject"/>,
		/// if this is accepted as a parent</param>
		/// <returns>checks if parent object can accept this variable declaration</returns>
		public bool AcceptsParentObject(IObject parentObject)
		{
			return VarPersistentObjectFactory.CheckAcceptsParentObject(parentObject);
		}

		/// <summary>check relationships</summary>
		/// <param name="parentObject">parent object to check</param>
		/// <param name="childObjects">child objects to check</param>
		/// <returns>0 if successfull</returns>
		public int CheckRelationships(IObject parentObject, IObject[] childObjects)
		{
			return Common.CheckRelationships(parentObject, childObjects);
		}

		#endregion

		#region specialized version of IEmbeddedObject methods

		#region implementation of IEmbeddedObject

		/// <summary>
		/// expose the embedded objects of this object: GVLs have 1.
		/// </summary>
		public IEmbeddedObject[] EmbeddedObjects
		{
			get 
			{ 
				return new IEmbeddedObject[] { _interface };
			}
		}

		LocalUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();
		/// <summary>
		/// share a unique id generator for all embeddes objects
		/// </summary>
		public IUniqueIdGenerator UniqueIdGenerator
		{
			get
			{
				return _idGen;
			}
		}

		#endregion

		#region implementation of IFindReplace

		/// <summary>get text blocks of the object's content for finding</summary>
		/// <returns>array of text blocks (of the content) to search for</returns>
		public SearchableTextBlock[] GetSearchableTextBlocks()
		{
			IFindReplace search = (_interface as IFindReplace);
			if (search == null)
			{
				return null;
			}

			return search.GetSearchableTextBlocks();
		}

		#endregion

		#region implementation of IFindReplace2
		/// <summary>Calculates the text which should be find in the YES-style.</summary>
		/// <param name="nPosition">position in content</param>
		/// <param name="nLength">length in text content</param>
		/// <returns>The list of searchable text blocks</returns>
		/// <remarks>Offset reconciliation will be done by search framework already</remarks>
		public SearchableTextBlock[] GetSearchableTextBlocks(long nPosition, int nLength)
		{
			SearchableTextBlock[] searchableTextBlocks = null;

			// IFindReplace2 is preferred. Otherwise the call goes through the generic extension
			// using the XML shape CallFunction produces, and ids or offsets that do not parse are
			// dropped. The result is null when neither path is available.
			if (_interface != null && _interface is IFindReplace2)
			{
				searchableTextBlocks = (_interface as IFindReplace2).GetSearchableTextBlocks(nPosition, nLength);
			}
			else if (_interface != null && _interface is IGenericInterfaceExtensionProvider)
			{
				if ((_interface as IGenericInterfaceExtensionProvider).IsFunctionAvailable("GetSearchableTextBlocks"))
				{
					XmlDocument input = new XmlDocument();
					input.AppendChild(input.CreateElement("Input"));
					input.DocumentElement.AppendChild(input.CreateElement("nPosition"));
					input.DocumentElement["nPosition"].InnerText = nPosition.ToString();
					input.DocumentElement.AppendChild(input.CreateElement("nLength"));
					input.DocumentElement["nLength"].InnerText = nLength.ToString();

					XmlDocument output = (_interface as IGenericInterfaceExtensionProvider).CallFunction("GetSearchableTextBlocks", input);

					List<SearchableTextBlock> list = new List<SearchableTextBlock>();
					foreach (System.Xml.XmlNode node in output.DocumentElement.ChildNodes)
					{
						if ((node is XmlElement) && (node.Name == "SearchableTextBlock"))
						{
							SearchableTextBlock textBlock = new SearchableTextBlock();

							textBlock.Text = (((XmlElement)node)["Text"] != null) ? ((XmlElement)node)["Text"].InnerText : null;

							if (((XmlElement)node)["PositionIds"] != null)
							{
								List<long> posIds = new List<long>();
								foreach (System.Xml.XmlNode node2 in ((XmlElement)node)["PositionIds"].ChildNodes)
								{
									if ((node2 is XmlElement) && (node2.Name == "PositionId"))
									{
										long l;
										if (long.TryParse(((XmlElement)node2).InnerText, out l))
										{
											posIds.Add(l);
										}
									}
								}
								textBlock.PositionIds = posIds.ToArray();
							}
							else
							{
								textBlock.PositionIds = null;
							}

							if (((XmlElement)node)["PositionOffsets"] != null)
							{
								List<int> posOffsets = new List<int>();
								foreach (System.Xml.XmlNode node2 in ((XmlElement)node)["PositionOffsets"].ChildNodes)
								{
									if ((node2 is XmlElement) && (node2.Name == "PositionOffset"))
									{
										int i;
										if (int.TryParse(((XmlElement)node2).InnerText, out i))
										{
											posOffsets.Add(i);
										}
									}
								}
								textBlock.PositionOffsets = posOffsets.ToArray();
							}
							else
							{
								textBlock.PositionOffsets = null;
							}

							list.Add(textBlock);
						}
					}
					searchableTextBlocks = list.ToArray();
				}
			}
			
			return searchableTextBlocks;
		}

		/// <summary>replaces the found text</summary>
		/// <param name="nPosition">position of replacement</param>
		/// <param name="nLength">length of the token to replace</param>
		/// <param name="stReplacement">replacement text</param>
		public void Replace(long nPosition, int nLength, string stReplacement)
		{
			IFindReplace search = (_interface as IFindReplace);
			if (search != null)
			{
				search.Replace(nPosition, nLength, stReplacement);
			}
		}
		#endregion

		#region implementation of IGenericInterfaceExtensionProvider

		/// <summary>Raises an event on this interface. No data means null.</summary>
		public void RaiseEvent(string stEvent, XmlDocument eventData)
		{
			if (_baseGenericInterfaceExtensionProvider != null)
			{
				_baseGenericInterfaceExtensionProvider.RaiseEvent(stEvent, eventData);
				return;
			}
			// Without the engine's provider every event call throws NotImplementedException.
			throw new NotImplementedException();
		}

		/// <summary>Attaches an external receiver to an event of this interface.</summary>
		public void AttachToEvent(string stEvent, GenericEventDelegate callback)
		{
			if (_baseGenericInterfaceExtensionProvider != null)
			{
				_baseGenericInterfaceExtensionProvider.AttachToEvent(stEvent, callback);
				return;
			}
			throw new NotImplementedException();
		}

		/// <summary>Detaches an external receiver from an event of this interface.</summary>
		public void DetachFromEvent(string stEvent, GenericEventDelegate callback)
		{
			if (_baseGenericInterfaceExtensionProvider != null)
			{
				_baseGenericInterfaceExtensionProvider.DetachFromEvent(stEvent, callback);
				return;
			}
			throw new NotImplementedException();
		}

		/// <summary>Checks whether the given function is available.</summary>
		public bool IsFunctionAvailable(string stFunction)
		{
			if (stFunction == null)
			{
				throw new ArgumentNullException("stFunction");
			}

			if (stFunction == "GetSearchableTextBlocks")
			{
				return true;
			}

			return false;
		}

		/// <summary>Calls a specific function.</summary>
		public XmlDocument CallFunction(string stFunction, XmlDocument functionData)
		{
			if (stFunction == null)
			{
				throw new ArgumentNullException("stFunction");
			}
			if (functionData == null)
			{
				throw new ArgumentNullException("functionData");
			}

			XmlDocument output = new XmlDocument();
			output.AppendChild(output.CreateElement("Output"));

			// Only GetSearchableTextBlocks is handled; any other name returns an empty Output
			// element. A missing or malformed nPosition or nLength throws from Parse.
			if (stFunction == "GetSearchableTextBlocks")
			{
			long nPos = long.Parse(functionData.DocumentElement["nPosition"].InnerText);
			int nLength = int.Parse(functionData.DocumentElement["nLength"].InnerText);

			SearchableTextBlock[] blocks = GetSearchableTextBlocks(nPos, nLength);

			if (blocks != null)
			{
				foreach (SearchableTextBlock block in blocks)
				{
					XmlElement blockNode = output.CreateElement("SearchableTextBlock");
					output.DocumentElement.AppendChild(blockNode);

					if (block.Text != null)
					{
						XmlElement textNode = output.CreateElement("Text");
						blockNode.AppendChild(textNode);
						textNode.InnerText = block.Text;
					}

					if (block.PositionIds != null)
					{
						XmlElement posIdsNode = output.CreateElement("PositionIds");
						blockNode.AppendChild(posIdsNode);
						foreach (long posId in block.PositionIds)
						{
							XmlElement posIdNode = output.CreateElement("PositionId");
							posIdsNode.AppendChild(posIdNode);
							posIdNode.InnerText = posId.ToString();
						}
					}

					if (block.PositionOffsets != null)
					{
						XmlElement posOffsetsNode = output.CreateElement("PositionOffsets");
						blockNode.AppendChild(posOffsetsNode);
						foreach (int posOffset in block.PositionOffsets)
						{
							XmlElement posOffsetNode = output.CreateElement("PositionOffset");
							posOffsetsNode.AppendChild(posOffsetNode);
							posOffsetNode.InnerText = posOffset.ToString();
						}
					}
				}
			}
			}

			return output;
		}
		#endregion

		#endregion

		internal string GetDeclarationSnippet()
		{
			bool bVar3434x3440 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,4,4,30);
			bool bVar3450x3500 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,0,0);
			if ((bVar3434x3440 && !bVar3450x3500) || APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0))
			{
				if (ExtendedPersistent())
				{
					// The dummy attribute carries _nDummyAttributeCount, which CleanList
					// increments, so the declaration text differs after each clean of a list with
					// gaps. The version window is the same as for the POU flag in
					// GetInitialisationFunctionInterface.
					return string.Concat(@"{attribute 'dummy' := '" + _nDummyAttributeCount.ToString() + "'}" + "\r\n",
						((ILanguageModelSnippetProvider)Interface).GetDeclarationSnippet());
				}
				else
				{
					return ((ILanguageModelSnippetProvider)Interface).GetDeclarationSnippet();
				}
			}
			else
			{
				return ((ILanguageModelSnippetProvider)Interface).GetDeclarationSnippet();
			}
		}

		/// <summary>returns persistent variables of this object, convenience !</summary>
		public LList<PersVariable> MyPersistents
		{
			// Get own persistent variables from list, internal use only without getter/setter.
			// If you want them, because you have a project open, call PersistentVariableManager.GetPersistentVariables().
			// But in case you need the original order according to declaration use GetPersistentVariablesSorted!
			get
			{
				if (_metaObject == null)
				{
					// Without a meta object a new empty list is returned each time, so anything
					// added to it is lost.
					return new LList<PersVariable>(0);
				}
				return PersistentVariableManager.Singleton.GetPersistentVariablesByGuid(_metaObject.ObjectGuid);
			}
		}

		#region localization tool related members

		#region impl properties

		public bool ShowPropertiesDialog
		{
			get { return true; }
		}

		public bool ExcludeFromBuildEnabled
		{
			get { return true; }
		}

		public bool ExternalEnabled
		{
			get { return false; }
		}

		public bool EnableSystemCallEnabled
		{
			get { return false; }
		}

		public bool LinkAlwaysEnabled
		{
			get { return true; }
		}

		public bool CompilerDefinesEnabled
		{
			get { return false; }
		}
		#endregion

		#endregion


		/// <summary>
		/// check if persLists in meta-object and Interface are identic
		/// </summary>
		/// <returns>True if list has to be refreshed, otherwise False</returns>
		public bool CheckIfListIsChanged()
		{
			bool bFoundDummy = false;
			bool bChanged = false;
			// An empty list counts as unchanged, and any Dummy__ entry counts as changed without
			// parsing. Otherwise count and names are compared position by position, ignoring case,
			// so reordering counts as a change.
			if (MyPersistents.Count == 0) return false;
			foreach (PersVariable pers in MyPersistents)
			{
				if (pers.Name.StartsWith("Dummy__"))
				{
					bFoundDummy = true;
					break;
				}
			}
			if (!bFoundDummy)
			{
				string strVarlist = GetDeclarationSnippet();
				ISignature2 sign = ParseSignature(MetaObject.Name, strVarlist);

				if (sign.All.Length != MyPersistents.Count)
				{
					bChanged = true;
				}
				else
				{
					for (int n = 0; n < MyPersistents.Count; n++)
					{
						IVariable varDecl = sign.All[n];
						PersVariable persVarList = MyPersistents[n];
						if (!string.Equals(varDecl.Name, persVarList.Name, StringComparison.OrdinalIgnoreCase))
						{
							bChanged = true;
							break;
						}
					}
				}
			}
			return bFoundDummy || bChanged;
		}
		/// <summary>
		/// clean the persistent list, strongly recommended after renaming an existing variable!
		/// </summary>
		public void CleanList()
		{
			bool bFoundDummy = false;
			bool bChanged = false;
			if (MyPersistents.Count == 0) return;
			foreach (PersVariable pers in MyPersistents)
			{
				if (pers.Name.StartsWith("Dummy__"))
				{
					bFoundDummy = true;
					break;
				}
			}
			if (!bFoundDummy)
			{
				string strVarlist = GetDeclarationSnippet();
				ISignature2 sign = ParseSignature(MetaObject.Name, strVarlist);

				if (sign.All.Length != MyPersistents.Count)
				{
					bChanged = true;
				}
				else
				{
					for (int n = 0; n < MyPersistents.Count; n++)
					{
						IVariable varDecl = sign.All[n];
						PersVariable persVarList = MyPersistents[n];
						if (!string.Equals(varDecl.Name, persVarList.Name, StringComparison.OrdinalIgnoreCase))
						{
							bChanged = true;
							break;
						}
					}
				}
			}
			if (!bFoundDummy && !bChanged)
			{
				MyPersistents.Clear();
				if(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0))
				{
					bool hasmapping;
					bool hasngmapping;
					bool hasunions = false;
					LList<PersistentVariableManager.MMessage> messList = new LList<PersistentVariableManager.MMessage>();
					Guid guidApp = MetaObject.ParentObjectGuid;
					IPreCompileContext4 precom = (APEnvironment.LanguageModelMgr.GetPrecompileContext(guidApp) as IPreCompileContext4);
					PersistentVariableManager.Singleton.UpdatePersistentVarlist(this, MetaObject, precom, out hasmapping, out hasngmapping, hasunions, messList);
				}
			}
			else
			{
				MyPersistents.Clear();
				_nDummyAttributeCount += 1;
			}
		}

		/// <summary>
		/// returns the list of recursive subelements of the persistent type elements
		/// </summary>
		/// <param name="comcon">the precompile context</param>
		/// <param name="stElem">the subelement</param>
		/// <param name="stSignatureName">the signature name. May be null</param>
		/// <returns>the list of recursive subelements.</returns>
		public LList<string> GetRecursiveSubelements(ICompileContext comcon, string stElem, string stSignatureName)
		{
			LList<string> liSubelems = new LList<string>();
			bool bRetain = false;
			string[] arSubelements = comcon.SubElements(stSignatureName, stElem, out bRetain);
			if (arSubelements == null || arSubelements.Length == 0)
			{
				liSubelems.Add(stElem);
			}
			else
			{
				// A single subelement ending in "^" is a dereference, so the element is kept as a
				// leaf instead of being followed.
				if (arSubelements.Length == 1 && arSubelements[0].EndsWith("^"))
				{
					liSubelems.Add(stElem);
				}
				else
				{
					foreach (string stSubElement in arSubelements)
					{
						// Only the top call passes the signature name; deeper levels pass null.
						liSubelems.AddRange(GetRecursiveSubelements(comcon, stSubElement, null));
					}
				}
				
			}
			return liSubelems;
		}

		/// <summary>
		/// Save the actual online values to a recipe on the device
		/// </summary>
		/// <returns>0 if successful, 1 if cancelled, -1 on error</returns>
		public int SaveActualValues()
		{
			#region standard stuff
			const int nSuccessful = 0;
			const int nError = -1;
			const int nCancelled = 1;
			// Uses the primary project's handle, not the meta object's.
			int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			IMetaObjectStub mosParent = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, MetaObject.ParentObjectGuid);
			#endregion

			#region look for existing RecipeManager
			// the RecipeManager's guid
			Guid guidRM = Guid.Empty;
			// the "PersistentVariable" RecipeDefinition's guid
			Guid guidRD = Guid.Empty;

			// look for a RecipeManager child. We currently take the first one we find
			IMetaObjectStub moStub = null;
			Guid[] subObjects = mosParent.SubObjectGuids;
			foreach (Guid guidObject in subObjects)
			{
				moStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidObject);
				if (typeof(RecipeManObject.IRecipeManObject).IsAssignableFrom(moStub.ObjectType))
				{
    				guidRM = guidObject;
					break;
				}
			}

			OnlineUI.IOnlineUIServices5 services = APEnvironment.OnlineUIMgrOrNull;

			if (guidRM == Guid.Empty)
			{
				// if no RecipeManager is found we will create a new one

				IUndoManager undoMgr = APEnvironment.ObjectMgr.GetUndoManager(nProjectHandle);
				try
				{
					// The creation is one undo step. Online modification is allowed only around
					// AddObject, and both are ended in finally even when creation throws.
					undoMgr.BeginCompoundAction("CreateRecipeMgr");

					// create default RecipeManager
					IObject recipeManObject = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(RecipeManObjectFactory).Create();

					// we set RecipesInPlc to false; this means that the RecipeManger is not running in the active PLC.
					// otherwise one would have to start a debugging session before saving and restoring the variables.
					if (recipeManObject is RecipeManObject.IRecipeManObject3)
					{
						((RecipeManObject.IRecipeManObject3)recipeManObject).RecipesInPlc = false;
					}
					if (services != null)
					{
						services.BeginAllowOnlineModification();
					}
					guidRM= APEnvironment.ObjectMgr.AddObject(nProjectHandle, mosParent.ObjectGuid, Guid.NewGuid(), recipeManObject, "", -1);
				}
				finally
				{
					if (services != null)
					{
						services.EndAllowOnlineModification();
					}
					undoMgr.EndCompoundAction(); // end compound insertion
				}
			}
			#endregion

			#region check for file manager's recipe and add if necessary

			IMetaObjectStub moRecipeman = null;
			if (guidRM != Guid.Empty)
			{
				moRecipeman = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidRM);
			}
			else
			{
				return nError;
			}

			// look for the "PersistentVariables" RecipeDefinition
			IMetaObjectStub moRD = null;
			subObjects = moRecipeman.SubObjectGuids;
			foreach (Guid guidObject in subObjects)
			{
				moRD = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidObject);
				if (typeof(IRecipeDefinitionObject).IsAssignableFrom(moRD.ObjectType)
					&& moRD.Name == "PersistentVariables")
    			{
    				guidRD = guidObject;
					break;
				}
			}

			if (guidRD == Guid.Empty)
			{
				// apparently no file manager in the RecipeManObject - create one
				try
				{
					if (services != null)
					{
						services.BeginAllowOnlineModification();
					}
					IObject recipeDefinitionObject = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(RecipeDefinitionObjectFactory).Create();
					guidRD = APEnvironment.ObjectMgr.AddObject(nProjectHandle, guidRM, Guid.NewGuid(), recipeDefinitionObject, "PersistentVariables", -1);
				}
				finally
				{
					if (services != null)
					{
						services.EndAllowOnlineModification();
					}
				}
			}

			// ensure we have a valid guid
			if (guidRD == Guid.Empty)
			{
				return nError;
			}
			#endregion

			#region look if values object already exists
			IMetaObject moRM = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidRD);
			IRecipeDefinitionObject rdo = moRM.Object as IRecipeDefinitionObject;
            // boolRecipeExist is true when "PersVars" is missing, and also when there are no
            // recipes at all. It is false when the recipe exists, and only then does the prompt
            // below ask before overwriting.
            bool boolRecipeExist = true;

		    foreach (object o in rdo.Recipes)
			{
				if (((IRecipe)o).Name == "PersVars")
				{
					boolRecipeExist = false;
					break;
				}
				else
				{
					boolRecipeExist = true;
				}
			}
		
			if (boolRecipeExist == false)
			{
				if (APEnvironment.MessageService.Prompt(Strings.OverwritePersistentVariables, PELTELOR.ElreVia.Core.PromptChoice.YesNo, PELTELOR.ElreVia.Core.PromptResult.OK, "PromptOverwriteValues") == PELTELOR.ElreVia.Core.PromptResult.No)
				{
					return nCancelled;
				}
			}
			#endregion

			// The lengthy operation is always closed by Finish in the outer finally.
			IProgressCallback callback = APEnvironment.Engine.StartLengthyOperation();
			try
			{
				callback.NextTask(Strings.SavingPersistentValues, 1, string.Empty);

				// modification!
				IMetaObject moRecipe = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, guidRD);
				IRecipeDefinitionObject2 rdobj = null;
				try
				{
					rdobj = (moRecipe.Object as IRecipeDefinitionObject2);
					// Here true means the recipe is missing, so it is created.
					if (boolRecipeExist == true)
					{
						IRecipe recipe1 = rdobj.CreateRecipe("PersVars");
						rdobj.Recipes.Add(recipe1);
					}
	
					#region iterate through the variables to be checked
					ICompileContext ctx = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(mosParent.ObjectGuid);
					if (ctx != null)
					{
						ISignature sign = ((ICompileContextCommon)ctx).GetSignature(MetaObject.ObjectGuid);
						Dictionary<string, string> keepVariable = new Dictionary<string, string>();
						#region iterate through the variable in the declaration
						foreach (IVariable var in sign.All)
						{
							string stSubRef = var.OrgName;
							string stSignatureName = sign.OrgName;
							if (var.HasAttribute("map_to"))
							{
								stSubRef = var.GetAttributeValue("map_to");
								stSignatureName = null;
							}

							foreach (string variable in GetRecursiveSubelements(ctx, stSubRef, stSignatureName))
							{
								// Skips every element whose name contains "__", including user
								// names with a double underscore.
								if (variable.Contains("__")) continue; // exclude 
								#region check if variable exists
								string stSub = variable;
								bool bInstanceCheck = false;
								if (stSignatureName != null)
								{
									// An element not starting with the list name makes a matching
									// recipe entry be renamed to the qualified form. Example: list
									// "PV", element "x.a", recipe entry "x.a" becomes "PV.x.a".
									if (!stSub.StartsWith(stSignatureName))
									{
										bInstanceCheck = true;
									}
								}
								bool bNewVar = true;
								foreach (IRecipeVariable rVar in rdobj.Variables)
								{
									if (rVar.VariableName == stSub)
									{
										if (bInstanceCheck)
										{
											rVar.VariableName = stSignatureName + "." + stSub;
										}
										bNewVar = false;
										keepVariable[rVar.VariableName] = rVar.VariableName;
										break;
									}
									else
									{
										bNewVar = true;
									}
								}
								if (bNewVar)
								{
									bInstanceCheck = false;
									string stNewVar = stSub;
									if (stSignatureName != null)
									{
										if (!stSub.StartsWith(stSignatureName))
										{
											stNewVar = stSignatureName + "." + stSub;
										}
										// Reverse case: element "PV.x.a" matching a recipe entry
										// "x.a" renames that entry to "PV.x.a".
										if (stSub.StartsWith(stSignatureName + "."))
										{
											stNewVar = stSub.Substring(stSignatureName.Length + 1);
											bInstanceCheck = true;
										}
	
										foreach (IRecipeVariable rVar in rdobj.Variables)
										{
											if (rVar.VariableName == stNewVar)
											{
												if (bInstanceCheck)
												{
													rVar.VariableName = stSub;
												}
												bNewVar = false;
												keepVariable[rVar.VariableName] = rVar.VariableName;
												break;
											}
											else
											{
												bNewVar = true;
											}
										}
									}
									if (bNewVar)
									{
										IRecipeVariable recipevar = rdobj.CreateVariable();
										string stNewVarName = stSub;
										if (stSignatureName != null)
										{
											if (!stSub.StartsWith(stSignatureName))
											{
												stNewVarName = stSignatureName + "." + stSub;
											}
										}
										recipevar.VariableName = stNewVarName;
										rdobj.Variables.Add(recipevar);
										keepVariable[recipevar.VariableName] = recipevar.VariableName;
									}
								}
								#endregion check if variable exists
							}
						}
						#endregion iteration
						#region clean list
						// Recipe variables not recorded in keepVariable are removed, so the recipe
						// follows the current declaration. Only this branch removes; the branch
						// without a compile context only adds.
						LList<IRecipeVariable> variableToRemove = new LList<IRecipeVariable>();
						foreach (IRecipeVariable rVar in rdobj.Variables)
						{
							if (!keepVariable.ContainsKey(rVar.VariableName))
							{
								variableToRemove.Add(rVar);
							}
						}
						foreach (IRecipeVariable rVar in variableToRemove)
						{
							rdobj.Variables.Remove(rVar);
						}
						#endregion clean list
					}
					else
					{
						// Without a reference context the declaration is parsed and user types are
						// expanded by hand.
						string strVarlist = GetDeclarationSnippet();
						ISignature2 sign2 = ParseSignature(MetaObject.Name, strVarlist);

						foreach (IVariable var2 in sign2.All)
						{
							if (var2.Type.Class == TypeClass.Userdef || var2.Type.Class == TypeClass.Array)
							{
								LList<PersVariable> liPersVars = new LList<PersVariable>();
								LList<PersVariable> liPersVarsPass = new LList<PersVariable>();
								LList<PersVariable> liPersVarsFinish = new LList<PersVariable>();
								LList<PersVariable> liPersVarsFinishOrg = new LList<PersVariable>();

								PersVariable persVarCurr = new PersVariable();
								persVarCurr.Name = var2.OrgName;
								persVarCurr.Type = var2.Type.ToString();
								persVarCurr.TypeUserdef = var2.Type.Class.ToString();
								liPersVars.Add(persVarCurr);

								IPreCompileContext4 precon = (APEnvironment.LanguageModelMgr.GetPrecompileContext(MetaObject.ParentObjectGuid) as IPreCompileContext4);
								bool bAllTmp = true;
								// Each round expands pending entries one level. Userdef and ARRAY
								// members go back to liPersVarsPass, others to liPersVarsFinish,
								// and liPersVarsFinishOrg marks entries already expanded.
								// liPersVarsPass is never cleared, so each round starts with every
								// entry seen so far. The loop ends after a round whose last entry
								// was already expanded.
								while (bAllTmp)
								{
									// We need to walk the complete type tree, so that every user type is dissected, especially within derived UDTs!
									// So we have to iterate until we don't find any further user types.
									bool bDone = false;
									liPersVarsPass.AddRange(liPersVars.ToArray());
									foreach (PersVariable persVarOld in liPersVars)
									{
										// already arrived here
										foreach (PersVariable persVar8 in liPersVarsFinishOrg)
										{
											if (persVarOld.Name == persVar8.Name)
											{
												bDone = true;
												break;
											}
											else
											{
												bDone = false;
											}
										}
										if (bDone)
										{
											bAllTmp = false;
											continue;
										}
										bAllTmp = true;
	
										#region GetAllBefore !!!!!!!!!!!!!!!
										if (persVarOld.TypeUserdef == "Userdef")
										{
											ICompileContext compilecon = APEnvironment.LanguageModelMgr.GetCompileContext(MetaObject.ParentObjectGuid);
											if (compilecon == null) continue;
											IScope2 scopegl = compilecon.CreateGlobalIScope() as IScope2;
	
											IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(persVarOld.Type, false, false, false, false);
											IParser4 parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser4;
											if (parser == null || scopegl == null) continue; // to be on the safe side...
											IExpression expr = parser.ParseExpression();
											ISignature[] sings = scopegl.FindSignature(expr);
											ISignature sing = null;
											if (sings != null && sings.Length == 1)
											{
												sing = sings[0];
											}
											if (sing == null) continue;
											foreach (IVariable varElem in sing.All)
											{
												if (varElem.Name.StartsWith("__")) continue; // ignore implicit variables. any others?!
												string stPersVar = persVarOld.Name + "." + varElem.OrgName;
												string stTypeclassUserdef = (varElem.Type.Class).ToString();
												string stType = (varElem.Type).ToString();
	
												PersVariable persVar = new PersVariable();
												persVar.Name = stPersVar;
												persVar.TypeUserdef = stTypeclassUserdef;
												persVar.Type = stType;
												if (persVar.TypeUserdef == "Userdef" || persVar.Type.StartsWith("ARRAY"))
												{
													liPersVarsPass.Add(persVar);
												}
												else
												{
													liPersVarsFinish.Add(persVar);
												}
											}
										}
										else // standard types - no recursion needed
										{
											bool bRetain = false;
											foreach (IIdentifierInfo idso in precon.FindSubelements(Guid.Empty, MetaObject.Name + "." + persVarOld.Name, FindSubelementsFlags.KeepImplicits , ref bRetain))
											{
												// The subelement name is appended to the variable
												// name without a separator.
												string stPersVar = persVarOld.Name + idso.Name;
												string stTypeClass = idso.Type.Class.ToString();
												string stType = (idso.Type).ToString();
	
												PersVariable persVar = new PersVariable();
												persVar.Name = stPersVar;
												persVar.TypeUserdef = stTypeClass;
												persVar.Type = stType;
												if (persVar.TypeUserdef == "Userdef" || persVar.Type.StartsWith("ARRAY"))
												{
													liPersVarsPass.Add(persVar);
												}
												else
												{
													liPersVarsFinish.Add(persVar);
												}
											}
										}
										liPersVarsFinishOrg.Add(persVarOld);
										#endregion GetAllBefore
									}
									liPersVars.Clear();
									liPersVars.AddRange(liPersVarsPass.ToArray());
								}
								#region do something with it
								foreach (PersVariable FMVarSub1 in liPersVarsFinish)
								{
									if (!String.IsNullOrEmpty(FMVarSub1.Name))
									{
										bool bNewVar = true;
										string stVarName = FMVarSub1.Name;
										foreach (IRecipeVariable rVar in rdobj.Variables)
										{
											if (rVar.VariableName == stVarName)
											{
												bNewVar = false;
												break;
											}
											else
											{
												bNewVar = true;
											}
										}
										if (bNewVar)
										{
											// An unmatched name gets the list name in front before
											// the second search; "x.a" becomes "PV.x.a".
											if (!stVarName.StartsWith(sign2.OrgName))
											{
												stVarName = sign2.OrgName + "." + stVarName;
											}
											foreach (IRecipeVariable rVar in rdobj.Variables)
											{
												if (rVar.VariableName == stVarName)
												{
													bNewVar = false;
													break;
												}
												else
												{
													bNewVar = true;
												}
											}
										}
										if (bNewVar)
										{
											IRecipeVariable recipevar = rdobj.CreateVariable();
											recipevar.VariableName = stVarName;
											rdobj.Variables.Add(recipevar);
										}
									}
								}
								#endregion
							}
							else
							{
								string stVarName = var2.OrgName;
								bool bNewVar = true;
								foreach (IRecipeVariable rVar in rdobj.Variables)
								{
									if (rVar.VariableName == stVarName)
									{
										bNewVar = false;
										break;
									}
									else
									{
										bNewVar = true;
									}
								}
								if (bNewVar)
								{
									if (!stVarName.StartsWith(sign2.OrgName))
									{
										stVarName = sign2.OrgName + "." + stVarName;
									}
									foreach (IRecipeVariable rVar in rdobj.Variables)
									{
										if (rVar.VariableName == stVarName)
										{
											bNewVar = false;
											break;
										}
										else
										{
											bNewVar = true;
										}
									}
								}
								if (bNewVar)
								{
									IRecipeVariable recipevar = rdobj.CreateVariable();
									recipevar.VariableName = stVarName;
									rdobj.Variables.Add(recipevar);
								}
							}
						}
					}
					#endregion

				}
				finally
				{
					// SetObject runs in finally, so the modified definition is stored even when
					// the walk throws.
					APEnvironment.ObjectMgr.SetObject(moRecipe, true, null);
				}

				#region finally read resulting recipe
				// only if we're logged in as we need to access PLC
				IOnlineApplication app = APEnvironment.OnlineMgr.GetApplication(mosParent.ObjectGuid);
				// Login is checked only after the definition is stored. Without a logged-in
				// application the method returns -1, but the definition changes stay.
				if (app == null || !app.IsLoggedIn)
				{
					return nError;
				}

				if (rdobj != null)
				{
					CheckForInvalidTypes(rdobj);
					using (IRecipeDefinitionOnlineAccess rda = rdobj.CreateOnlineAccess())
					{
						if(rda != null)
							rda.ReadToRecipe("PersVars", 3000, null);
					}
				}
				return nSuccessful;
				#endregion
			}
			finally
			{
				callback.Finish();
			}
		}

		/// <summary>
		/// Restore the previously stored values
		/// </summary>
		public bool RestoreValues()
		{
			int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

			IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, MetaObject.ParentObjectGuid);

			Guid guidRM = Guid.Empty;
			Guid guidRD = Guid.Empty;
			
			IRecipeDefinitionObject2 rdo = null;

			// values can only be written if we're logged in
			IOnlineApplication app = APEnvironment.OnlineMgr.GetApplication(mos.ObjectGuid);
			// Login is checked before anything else. Every missing piece (manager, definition,
			// recipe) returns false.
			if (app == null || !app.IsLoggedIn)
			{
				return false;
			}

			// look for a RecipeManager child. We currently take the first one we find
			IMetaObjectStub moStub=null;
			Guid[] subObjects = mos.SubObjectGuids;
			foreach (Guid guidObject in subObjects)
			{
				moStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidObject);
				if (typeof(RecipeManObject.IRecipeManObject).IsAssignableFrom(moStub.ObjectType))
				{
					guidRM = guidObject;
					break;
				}
			}
			if (guidRM == Guid.Empty)
			{
				// there is no RecipeManager, i.e. no values present
    			return false;
			}

			// look for the "PersistentVariables" RecipeDefinition
			IMetaObjectStub moRD=null;
			// moStub is the RecipeManager's stub here, because the search loop broke on it.
			subObjects = moStub.SubObjectGuids;
			foreach (Guid guidObject in subObjects)
			{
				moRD = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidObject);
				if (typeof(IRecipeDefinitionObject).IsAssignableFrom(moRD.ObjectType)
					&& moRD.Name == "PersistentVariables")
    			{
    				guidRD = guidObject;
					break;
				}
			}
			if (guidRD == Guid.Empty)
			{
				// no file manager in the RecipeManObject; no values present
				return false;
			}

            rdo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidRD).Object as IRecipeDefinitionObject2;
            bool boolRecipeExist = false;

		    foreach (object o in rdo.Recipes)
			{
				if (((IRecipe)o).Name == "PersVars")
				{
					boolRecipeExist = true;
					break;
				}
				else
				{
					boolRecipeExist = false;
				}
			}
		
			if (boolRecipeExist == false)
			{
				return false;
			}
		    if (rdo != null)
		    {
		        CheckForInvalidTypes(rdo);
			    using (IRecipeDefinitionOnlineAccess rda = rdo.CreateOnlineAccess())
			    {
				    if(rda != null)
					    rda.WriteRecipe("PersVars", 300, true);
			    }
		    }

            // Also true when CreateOnlineAccess returns null.
            return true;
		}

        private void CheckForInvalidTypes(IRecipeDefinitionObject rdo)
        {
	        Debug.Assert(rdo != null, "rdo != null");
            // Findings go to the message storage; the save or restore goes on regardless.
            IRecipeDefinitionChecker chk = APEnvironment.TryCreateRecipeDefinitionChecker();
            chk.CheckForInvalidTypesToMessageStorage(rdo);		
        }

		/// <summary>shows # dummy gaps if something found</summary>
		public void ShowDummyGaps()
		{
			bool bFoundDummy = false;
			int nFoundDummyCpt = 0;
			if (MyPersistents.Count == 0) return;
			foreach (PersVariable pers in MyPersistents)
			{
				if (pers.Name.StartsWith("Dummy__"))
				{
					bFoundDummy = true;
					nFoundDummyCpt++;
				}
			}
			if (bFoundDummy)
			{
				APEnvironment.MessageService.Information("Actually " + Convert.ToString(nFoundDummyCpt) + " gap(s) found. To save storage space run 'Clean dummy gaps' command.", "DummyVariablesFound", nFoundDummyCpt);
			}
			else
			{
				APEnvironment.MessageService.Information("Actually no dummy variables found.", "NoDummyVariablesFound");
			}
		}

		/// <summary>determines extended persistent support</summary>
		/// <returns>true if extended persistent support</returns>
		public bool ExtendedPersistent()
		{
			bool isstarting35 = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0);
			if (MetaObject == null)
			{
				return false;
			}
			
			ITargetSettings settings = Common.GetTargetSettings(MetaObject.ProjectHandle, MetaObject.ParentObjectGuid);
			if (settings == null)
			{
				return false;
			}

			return settings.GetBoolValue(LocalTargetSettings.ExtendedPersistentVariables.Path, isstarting35);
		}

		#region ISupportRefactoring Members

		public bool Supports(Type operation)
		{
			return GVLObject.RefactoringHelper.CheckRefactoringSupportForEmbeddedObjects(operation, new IEmbeddedObject[] { Interface });
		}

		public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences)
		{
			return GVLObject.RefactoringHelper.PerformRefactoringForEmbeddedObjects(refactoringEvent, crossReferences, new IEmbeddedObject[] { Interface });
		}

		#endregion

	}

	#endregion class VarPersistentObject
}
