using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Xml;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Resources;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.RecipeManObject
{
	#region RecipeManObject

	/// <summary>
	/// Persistable object with a fixed type GUID; it accepts only recipe definitions as children,
	/// cannot be renamed and produces generated code but no editable text.
	/// </summary>
	[TypeGuid("{09ECC42E-586D-4A08-932F-5BDCAC20BB55}"), StorageVersion("3.3.0.0")]
	public class RecipeManObject : GenericObject2, IRecipeManObject3, ILanguageModelProvider, IHasLocalizedDisplayName, IUpdateableGuids
	{

		#region Variables

		/// <summary>
		/// Serialized and deep-copied on duplication; it may stay null after loading because the
		/// StorageSettings getter creates it lazily on first access.
		/// </summary>
		[DefaultSerialization("StorageSettings")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private RecipeManagerStorageSettings _storageSettings;

		/// <summary>
		/// Stays false until the RecipesInPlc setter runs, and older storage without this field
		/// loads as false, so a stored _bRecipesInPlc value is honored only once a user has
		/// explicitly chosen it.
		/// </summary>
		[DefaultSerialization("RecipesInPlcAssigned")]
		[StorageVersion("3.4.1.0")]
		[StorageDefaultValue(false)]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		private bool _bRecipesInPlcExplicitlyAssigned;

		private IMetaObject _metaObject;

		/// <summary>
		/// Maps each entry name from RecipeManLMMEntryProvider to the GUID used as an XML element
		/// id; serialized so the ids stay stable across save and load.
		/// </summary>
		[DefaultSerialization("LMGuids")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private LanguageModelGuidHelper _lmGuids = new LanguageModelGuidHelper(new RecipeManLMMEntryProvider());

		/// <summary>
		/// The user's choice of whether recipes go to the PLC; RecipesInPlc reads it only when
		/// target settings allow it and the explicit flag is set.
		/// </summary>
		[DefaultSerialization("RecipesInPlc")]
		[StorageVersion("3.4.1.0")]
		[StorageDefaultValue(true)]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		private bool _bRecipesInPlc = true;

		/// <summary>
		/// Not serialized, so every instance, including loaded and duplicated ones, starts with its
		/// own fresh LocalUniqueIdGenerator.
		/// </summary>
		private IUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();

		#endregion

		#region RecipeManObject Implementation
		public int CheckRelationships(IObject parentObject, IObject[] childObjects)
		{
			// Relationship checking is delegated entirely to Common, so this class has no parent
			// or child rules of its own here.
			return Common.CheckRelationShipRecipeMan(parentObject, childObjects);
		}

		public bool CanRename
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Any type assignable to IRecipeDefinitionObject passes, including derived classes and
		/// other implementations of the interface.
		/// </summary>
		public bool AcceptsChildObject(Type childObjectType)
		{
			// only recipe definitions are allowed!
			return typeof(IRecipeDefinitionObject).IsAssignableFrom(childObjectType);				
		}

		public Guid Namespace
		{
			get
			{
				return Guid.Empty;
			}
		}

		public void HandleRenamed()
		{
		}
		
		public string GetPositionText (long nPosition)
		{
			return null;
		}

		public IMetaObject MetaObject
		{
			get
			{
				return _metaObject;
			}
			set
			{
				_metaObject = value;
			}
		}

		public bool CheckName(string stName)
		{
			return true;
		}

		public IEmbeddedObject[] EmbeddedObjects
		{
			get 
			{
				return null;
			}
		}

		public IUniqueIdGenerator UniqueIdGenerator
		{
			get 
			{
				return _idGen;
			}
		}

		public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
		{
			return null;
		}

		public bool AcceptsParentObject(IObject parentObject)
		{
			return Common.AcceptsParentObjectRecipeMan (parentObject, true);
		}

		/// <summary>
		/// Builds the complete language model in one pass. It throws when the object is not
		/// attached to a meta object, returns an empty string when GE_34_1 holds and recipes are
		/// not kept in the PLC, and otherwise writes the factory function block, the initialization
		/// code and one or two global variable lists into a single "language-model" element.
		/// </summary>
		public string GetLanguageModel ()
		{
			if (_metaObject == null)
			{
				throw new InvalidOperationException ("This object does not belong to a meta object.");
			}

			// An empty string means no code at all, so with the GE_34_1 flag and RecipesInPlc
			// false the project gets no factory, no init code and no globals from this object.
			if (CompilerVersions.GE_34_1 && !RecipesInPlc)
			{
				return string.Empty;
			}

			// Resolved before any XML is written, so an application lookup failure throws without
			// producing partial output.
			Guid gdApplication = ApplicationGuid;

			System.IO.StringWriter stringWriter = new System.IO.StringWriter();
			XmlTextWriter writer = new XmlTextWriter(stringWriter);

			writer.WriteStartElement("language-model");
			writer.WriteAttributeString("application-id", gdApplication.ToString());
			writer.WriteAttributeString("object-id", _metaObject.ObjectGuid.ToString());

			// One helper serves the whole document; its getters that build text clear its shared
			// buffers before they return, so reading them one after another here does not mix
			// their output.
			LanguageModelHelper helper = new LanguageModelHelper(this);

			CreateFunctionBlock(writer, Names.RecipeFactoryFb, helper.FactoryInterface, helper.FactoryBody);

			// The methods are tied to the factory POU through the pou-id attribute, which is the
			// same GUID that CreateFunctionBlock writes as the factory's own id.
			CreateMethod(writer, LanguageModelGuids[Names.RecipeFactoryFb], LanguageModelGuids[Names.RecipeFactoryFb + Names.InitFbInit],
						 Names.InitFbInit, helper.InitFbInitInterface, helper.FactoryFBInitBody);

			CreateMethod(writer, LanguageModelGuids[Names.RecipeFactoryFb], LanguageModelGuids[Names.RecipeFactoryFb + Names.FactoryCreate],
						 Names.FactoryCreate, helper.FactoryCreateInterface, helper.FactoryCreateBody);

			CreateMethod(writer, LanguageModelGuids[Names.RecipeFactoryFb], LanguageModelGuids[Names.RecipeFactoryFb + Names.FactoryFree],
						 Names.FactoryFree, helper.FactoryFreeInterface, helper.FactoryFreeBody);

			// With GE_35_5 the init code becomes three standalone functions driven by call-slot
			// attributes; otherwise a RecipeManagementInit function block with three methods is
			// generated, and GlobalVariables declares its instance.
			if (CompilerVersions.GE_35_5)
			{
				ILibraryIdentifiers ids = LibraryIdentifiersFactory.CreateLibraryIdentifiers(MetaObject);

				// if a recipe management exists, first be notified of an online change in order to lock the commands
				string recManInitBefore_Interface = 
				  @"
{attribute 'call_before_online_change_concurrent_slot' := '1000'}
{attribute 'signature_flag' := '1073741824'}
FUNCTION RecipeManagementInitBeforeOnlineChange : BOOL
VAR
END_VAR";

				string recManInitBefore_Body = 
					"Recipe_Management.g_RecipeManCommandsHelp^.s_bRecipeManagerLocked := TRUE;";

				// The GUID keys reuse the entries of the older init function block and its methods
				// ("RecipeManagementInit" equals Names.InitFb plus nothing), so no new provider
				// entries are needed for this branch.
				CreatePou(writer, "RecipeManagementInitBeforeOnlineChange", LanguageModelGuids["RecipeManagementInit"], 
					recManInitBefore_Interface, recManInitBefore_Body);

				// if recipes are created, recreate them.
				string recManInitAfterGlobInit_Vars = @"bCreateRecipes : BOOL;
";
				string recManInitAfterGlobInit_Interface = "{attribute 'call_after_global_init_slot' := '151000'}";

				string recManInitAfterOnlineChange_pragma = "{attribute 'call_after_online_change_concurrent_slot' := '1000'}";
				string recManInitAfterOnlineChange_pragma_2 = 
					string.Format("{{attribute '{0}' := '{1}'}}", CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG, 1073741824L);

				// Placeholders {4} to {6} put three attribute lines above the FUNCTION header, and
				// {3} injects the bCreateRecipes declaration into VAR just before END_VAR.
				recManInitAfterGlobInit_Interface =
					string.Format(
@"{4}
{5}
{6}
FUNCTION {0} : BOOL
VAR_INPUT
	bInitRetains: BOOL;
END_VAR
VAR
pColl:POINTER TO {1};
cur : {2};
{3}END_VAR
",
							  "RecipeManagementInitAfterGlobalInit", ids.RecipeCollection, ids.IRecipeSelection, recManInitAfterGlobInit_Vars, 
							  recManInitAfterGlobInit_Interface, recManInitAfterOnlineChange_pragma, recManInitAfterOnlineChange_pragma_2);

				// After global init the code reuses the online-change initializer, passing
				// bOnlyCodeChanged FALSE so the full setup runs instead of only unlocking.
				string recManInitAfterGlobInit_Body = string.Format("{0}(bInitRetains:=bInitRetains, bOnlyCodeChanged:=FALSE);",
							  "RecipeManagementInitAfterOnlineChange");

				CreatePou(writer, "RecipeManagementInitAfterGlobalInit", LanguageModelGuids["RecipeManagementInitFB_Init"], 
					          recManInitAfterGlobInit_Interface, recManInitAfterGlobInit_Body);

				// Interface and body come from the helper; under GE_35_5 they declare the FUNCTION
				// RecipeManagementInitAfterOnlineChange with a bOnlyCodeChanged input, matching
				// the call built above.
				CreatePou(writer, "RecipeManagementInitAfterOnlineChange", LanguageModelGuids["RecipeManagementInitInitialize"], 
					          helper.InitFbMyInitInterface, helper.InitFbMyInitBody);				   						   
			}
			else
			{
				// Older path: the FB_Init, FB_Reinit and Initialize methods below all attach to
				// this function block through its GUID entry.
				CreateFunctionBlock(writer, Names.InitFb, helper.InitFbInterface, helper.InitFbBody);
				CreateMethod(writer, LanguageModelGuids[Names.InitFb], LanguageModelGuids[Names.InitFb + Names.InitFbInit],
							 Names.InitFbInit, helper.InitFbInitInterface, helper.InitFbInitBody);

				CreateMethod(writer, LanguageModelGuids[Names.InitFb], LanguageModelGuids[Names.InitFb + Names.InitFbReinit],
							 Names.InitFbReinit, helper.InitFbReInitInterface, helper.InitFbReInitBody);

				CreateMethod(writer, LanguageModelGuids[Names.InitFb], LanguageModelGuids[Names.InitFb + Names.InitFbMyInit],
							 Names.InitFbMyInit, helper.InitFbMyInitInterface, helper.InitFbMyInitBody);
			}


			CreateGVL(writer, Names.GVL, helper.GlobalVariables, true);

			if (CompilerVersions.GE_33)
			{
			   // The second list exists only under GE_33 and is keyed by Names.GVL_3300, which is
			   // why that name is among the provider entries.
			   CreateGVL (writer, Names.GVL_3300, helper.GlobalVariables3300, false);
			}

			writer.WriteEndElement();
			writer.Close();

			return stringWriter.ToString();
		}

		/// <summary>
		/// Size of each per-definition recipe pool in the generated factory. It is 1 only when
		/// GE_V35_9 holds and the settings implement IRecipeManagerStorageSettings2 with
		/// AutoSaveRecipes on; every other case gives 50, so FactoryInterface declares ARRAY[0..49]
		/// pools.
		/// </summary>
		public int RecipeBufferCount
		{
			get
			{
                if (CompilerVersions.GE_V35_9)
                {
                    if (StorageSettings is IRecipeManagerStorageSettings2)
                    {
                        IRecipeManagerStorageSettings2 ss = (IRecipeManagerStorageSettings2)StorageSettings;
                        // no buffer is necessary because every recipe can be saved
                        if (ss.AutoSaveRecipes)
                        {
                            return 1;
                        }
                    }
                }

                return 50;				
			}
		}
		#endregion

		#region Helpers

		/// <summary>
		/// Looks up the owning application from the project handle and object GUID; it throws both
		/// when there is no meta object and when the lookup returns Guid.Empty.
		/// </summary>
		Guid ApplicationGuid
		{
			get
			{
				if (_metaObject == null)
				{
					throw new InvalidOperationException ("This object does not belong to a meta object.");
				}

				Guid appGuid = Common.GetApplicationGuid(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
				if (appGuid == Guid.Empty)
				{
					throw new InvalidOperationException("RecipeManager.ApplicationGuid, Application not found");
				}

				return appGuid;
			}
		}

		private void CreatePou(XmlWriter writer, string stName, Guid gd, string stInterface, string stBody)
		{
			writer.WriteStartElement ("pou");
			writer.WriteAttributeString ("id", XmlConvert.ToString(gd));
			writer.WriteAttributeString ("name", stName);
			writer.WriteElementString ("interface", stInterface);
			writer.WriteElementString ("body", stBody);
			writer.WriteEndElement ();
		}

		private void CreateMethod (XmlWriter writer, Guid gdPou, Guid gdMethod, string stName, string stInterface, string stBody)
		{
			writer.WriteStartElement ("method");
			writer.WriteAttributeString ("id", XmlConvert.ToString(gdMethod));
			writer.WriteAttributeString ("pou-id", XmlConvert.ToString(gdPou));
			writer.WriteAttributeString ("name", stName);
			writer.WriteElementString ("interface", MessageGuidPragma + stInterface);
			writer.WriteElementString ("body", MessageGuidPragma + stBody);
			writer.WriteEndElement ();
		}

		/// <summary>
		/// The id comes from LanguageModelGuids under stName, so stName must be one of the
		/// provider's entry names or the indexer lookup is used with an unknown key.
		/// </summary>
		private void CreateFunctionBlock (XmlWriter writer, string stName, string stInterface, string stBody)
		{			
			writer.WriteStartElement ("pou");
			writer.WriteAttributeString ("id", XmlConvert.ToString(LanguageModelGuids[stName]));
			writer.WriteAttributeString ("name", stName);	
			writer.WriteElementString ("interface", MessageGuidPragma + stInterface);
			writer.WriteElementString ("body", MessageGuidPragma + stBody);	
			writer.WriteEndElement ();
		}

		private void CreateGVL(XmlWriter writer, string stName, string stInterface, bool bTopLevel)
		{
			writer.WriteStartElement ("global-interface");
           
		       if (bTopLevel)
		       {
		            writer.WriteAttributeString ("id", XmlConvert.ToString(_metaObject.ObjectGuid));
		       }
		       else
		       {
		           writer.WriteAttributeString ("id", XmlConvert.ToString(LanguageModelGuids[stName]));
		       }

			writer.WriteAttributeString ("name", stName);
			writer.WriteElementString ("interface", (bTopLevel ? SignatureFlagTopLevel : "") + MessageGuidPragma + stInterface);
			writer.WriteEndElement ();
		}

		private string SignatureFlagTopLevel
		{
			get
			{
				return string.Format("{{attribute '{0}' := '{1}'}}", CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG, 1073741824L);
			}
		}

		/// <summary>
		/// With no meta object it falls back to Guid.Empty rather than throwing, unlike
		/// ApplicationGuid.
		/// </summary>
		private string MessageGuidPragma
		{
			get
			{
				Guid gdObject = Guid.Empty;
				if (_metaObject != null)
				{
					gdObject = _metaObject.ObjectGuid;
				}
				return GetMessageGuidPragma (gdObject);
			}
		}
		private static string GetMessageGuidPragma (Guid gdObject)
		{
			return string.Format ("{{messageguid '{0}'}}\n", gdObject);
		}

		internal LanguageModelGuidHelper LanguageModelGuids
		{
			get
			{
				return _lmGuids;
			}
		}

		#endregion

		#region IHasLocalizedDisplayName Members

		public string LocalizedDisplayName
		{
			get 
			{
				return Strings.RecipeManObject_Name;
			}
		}

		#endregion

		/// <summary>
		/// Discards the current id map and builds a new helper over the same entry list, so every
		/// generated element id comes from the new helper after this call.
		/// </summary>
		public void UpdateGuids()
		{
			_lmGuids = new LanguageModelGuidHelper(new RecipeManLMMEntryProvider());
		}

		public Guid GetComparisonGuid()
		{
			// The factory function block's GUID is the single value offered for comparing this
			// object's identity.
			return _lmGuids[RecipeManObject.Names.RecipeFactoryFb];
		}

        #region StorageSettings
        #region External interface
        /// <summary>
        /// Lazily created and cached on first read, so callers never see null even when the
        /// serialized field was missing.
        /// </summary>
        public IRecipeManagerStorageSettings StorageSettings
        {
            get
            {
                if (_storageSettings == null)
                {
                    _storageSettings = new RecipeManagerStorageSettings(this);
                }
                return _storageSettings;
            }
        }
        #endregion
        #endregion

        #region RecipesInPlc

        /// <summary>
        /// Target settings decide whenever their access is Forced or Disabled, or when the user
        /// never assigned a value explicitly; only an explicit assignment with other access levels
        /// returns the stored _bRecipesInPlc.
        /// </summary>
        public bool RecipesInPlc
        {
            get
            {
                // A new RecipeManagerTargetsettings is created on every read, so the result
                // follows the current target settings rather than a cached copy.
                RecipeManagerTargetsettings settings = new RecipeManagerTargetsettings(this);
                
                if ((settings.RecipesInPlcAccess == TargetSettings.TargetSettingAccess.Forced) ||
                    (settings.RecipesInPlcAccess == TargetSettings.TargetSettingAccess.Disabled) ||
                    !_bRecipesInPlcExplicitlyAssigned)
                {
                    return settings.RecipesInPlc;
                }
                return _bRecipesInPlc;
            }
            set
            {
                _bRecipesInPlc = value;
                // Marking the value as explicit makes later reads prefer it, unless the target
                // forces or disables the setting.
                _bRecipesInPlcExplicitlyAssigned = true;

                // Enabling recipes in the PLC also asks Common to add the recipe library to the
                // project; this is skipped while the object has no meta object, and disabling
                // never removes it.
                if (value && (MetaObject != null))
                {
                    Common.TryToInsertRecipeLibrary(MetaObject.ProjectHandle, MetaObject.ObjectGuid);
                }
            }
        }
        #endregion

        #region LanguageModelHelper

        /// <summary>
        /// Produces all Structured Text fragments for one RecipeManObject. Definitions are fixed at
        /// construction, and getters that build text use _sbTemp (and _sbTemp2 for the init body)
        /// and return through GetReturnValue, which empties both.
        /// </summary>
        class LanguageModelHelper
		{
			#region Públics

			public LanguageModelHelper (RecipeManObject obj)
			{
				// Both the object and its meta object must be set; the constructor reads the meta
				// object's sub-objects and project handle right away.
				Debug.Assert (obj != null && obj.MetaObject != null);
				_obj = obj;
				List<string> lstDefinitions = new List<string> ();
				Dictionary<string, IRecipeDefinitionObject> defDict = new Dictionary<string, IRecipeDefinitionObject>();

				_identifiers = LibraryIdentifiersFactory.CreateLibraryIdentifiers(obj.MetaObject);

				// Every sub-object is loaded for reading, but only those whose object type is
				// assignable to IRecipeDefinitionObject are kept, keyed by name.
				foreach (Guid gdChild in obj.MetaObject.SubObjectGuids)
				{
					IMetaObject subObject = APEnvironment.ObjectMgr.GetObjectToRead(obj.MetaObject.ProjectHandle, gdChild);
					if (typeof(IRecipeDefinitionObject).IsAssignableFrom(subObject.Object.GetType()))
					{
						defDict[subObject.Name] = (IRecipeDefinitionObject)subObject.Object;
						lstDefinitions.Add(subObject.Name);
					}
				}
                // Without the GE_34_1 flag the order is the sub-object enumeration order; with it,
                // definitions are sorted by name, so array index i in the generated code always
                // names the same definition.
                if (CompilerVersions.GE_34_1)
                {
                    // now the indices lead to the correct recipedefinition
                    lstDefinitions.Sort();
                }

				_stsDefinitions = lstDefinitions.ToArray();

				// now order _rdoChildren
				List<IRecipeDefinitionObject> lstOrderedDefs = new List<IRecipeDefinitionObject>();
				// Rebuilds the definition list in the final name order, so _stsDefinitions[i] and
				// _rdoChildren[i] always describe the same definition.
				foreach (string stDefinition in lstDefinitions)
				{
				  IRecipeDefinitionObject def = defDict[stDefinition];
				  lstOrderedDefs.Add(def);
				}

				_rdoChildren = lstOrderedDefs.ToArray();
				Debug.Assert(_stsDefinitions.Length == _rdoChildren.Length);
			}

			/// <summary>
			/// Extra globals for the GE_33 list: only the visualization command object, built on
			/// the manager instance, and an empty (hidden under GE_33_2) VAR_GLOBAL when there are
			/// no definitions.
			/// </summary>
			public string GlobalVariables3300
			{
				get
				{
					if (!HasRecipeDefinitions)
					{
						if (CompilerVersions.GE_33_2)
						{
							return
@"{attribute 'hide'}
VAR_GLOBAL
END_VAR";
						}
						else
						{
							return
@"VAR_GLOBAL
END_VAR";
						}
					}					
					string pragma = string.Empty;
					// Produces "g_VisuRecipeCommands : <Visu_RecipeCommands
					// type>(g__RecipeManager__inst);", so the command object is initialized with
					// the manager instance declared in the main list.
					string g_variable = string.Format("{0} : {1}({2});", "g_VisuRecipeCommands", _identifiers.Visu_RecipeCommands, "g__RecipeManager__inst");

					// The init-slot attribute is emitted only when the data-server-aware compiler
					// flag is set; otherwise {0} expands to an empty line.
					if (Common.CompilerVersionIncludesDataServerAwareness)
					{
						pragma = "{attribute 'global_init_slot' := '150000'}";
					}

                    if (CompilerVersions.GE_33_1)
                    {
                        string stHideReplacement = "\r\n";

					    // Under GE_33_1 the block is marked hidden, and the "\r\n" passed as {2}
					    // puts {implicit on} on its own line after the attribute.
					    _sbTemp.AppendFormat(
@"{{attribute 'hide'}}{2}{{implicit on}}
{0}
VAR_GLOBAL
    {1}
{{implicit off}}
END_VAR
", pragma, g_variable, stHideReplacement);
                    }
                    else
                    {
					_sbTemp.AppendFormat(
@"{{implicit on}}
{0}
VAR_GLOBAL
    {1}
{{implicit off}}
END_VAR
", pragma, g_variable);
                    }
					return GetReturnValue();
				}
			}

			/// <summary>
			/// Declares the recipe-management globals: factory and manager instances, the
			/// definition arrays, the shared data and description arrays, the persistency helper
			/// and, for older compilers, the init FB instance.
			/// </summary>
			public string GlobalVariables
			{
				get
				{

					if (!HasRecipeDefinitions)
					{
						if (CompilerVersions.GE_33_2)
						{
							return
@"{attribute 'hide'}
VAR_GLOBAL
END_VAR";
						}
						else
						{
							return
@"VAR_GLOBAL
END_VAR";
						}
					}

					// Array bounds follow the definitions; with two definitions holding 3 and 2
					// variables, iRecipeCount is 5, so g__IRecipeDefs and g__RecipeDefinitions are
					// ARRAY[0..1], g__RecipeDefs is ARRAY[0..9] and g__RecipeVariableDescriptions
					// is ARRAY[0..4].
					int iRecipeCount = RecipeVariablesCount;
					string pragma = string.Empty;
					string helper = _identifiers.TxtManyFilesPersistantRecipeHelper;
					string g_manager = string.Empty;
					string g_factory = string.Empty;	
		
					// The text helper is the default; the GE_33 flag enables choosing the binary
					// helper and adds interface references for the manager and factory, which stay
					// empty strings otherwise.
					if (CompilerVersions.GE_33)
					{
						if (_obj.StorageSettings.StorageType == RecipeManagerStorageType.InBinary)
						{
							helper = _identifiers.BinaryManyFilesPersistantRecipeHelper;
						}

						g_manager = string.Format("{0} : {1} := {2};", "g_RecipeManager", _identifiers.IRecipeManager, "g__RecipeManager__inst");
						g_factory = string.Format("{0} : {1} := {2};", "g_RecipeFactory", _identifiers.IRecipeFactory, "g__RecipeFactory__inst");
					}

					if (Common.CompilerVersionIncludesDataServerAwareness)
					{
						pragma = "{attribute 'global_init_slot' := '150000'}";
					}

                    if (CompilerVersions.GE_33_1)
                    {
                        string stHideReplacement = "\r\n";
					// g__RecipeDefs is twice the variable count because InitFbMyInitBody gives
					// each definition one block for _recDesc and a second for _internalRecDesc.
					_sbTemp.AppendFormat(
@"{{attribute 'hide'}}{22}{{implicit on}}
{12}
VAR_GLOBAL
	{0} : {1};
	{2} : {14};
	{3} : ARRAY[0..{4}] OF {15};
	{5} : ARRAY[0..{6}] OF {16};
{7} : {13};
	{8} : {17};			// this variable is needed because we cannot assign the ADR(g_PersistentHelper) TO a Pointer TO IPersistentHelper directly
	{9} : ARRAY[0..{4}] OF {18};
    {10} : ARRAY[0..{11}] OF {19};
    {20}
    {21}
",

	"g__RecipeFactory__inst",
	"RecipeFactory",
	"g__RecipeManager__inst",
	"g__IRecipeDefs",
	_stsDefinitions.Length - 1,
	"g__RecipeDefs",
	iRecipeCount * 2 - 1,
	"g__RecipePersistencyHelper",
	"g__tempPersistencyHelperInterface",
	"g__RecipeDefinitions",
	"g__RecipeVariableDescriptions",
	iRecipeCount - 1,
	pragma,
	helper,
	_identifiers.RecipeManager,
	_identifiers.IRecipeDefinition,			
	_identifiers.RecipeDataValue,
	_identifiers.IPersistentRecipeHelper,
	_identifiers.RecipeDefinition,
	_identifiers.RecipeVariableDescription,
	g_manager,
	g_factory, 
    stHideReplacement
	);
                    }
                    else
                    {
					_sbTemp.AppendFormat(
@"{{implicit on}}
{12}
VAR_GLOBAL
	{0} : {1};
	{2} : {14};
	{3} : ARRAY[0..{4}] OF {15};
	{5} : ARRAY[0..{6}] OF {16};
{7} : {13};
	{8} : {17};			// this variable is needed because we cannot assign the ADR(g_PersistentHelper) TO a Pointer TO IPersistentHelper directly
	{9} : ARRAY[0..{4}] OF {18};
    {10} : ARRAY[0..{11}] OF {19};
    {20}
    {21}
",
	"g__RecipeFactory__inst",
	"RecipeFactory",
	"g__RecipeManager__inst",
	"g__IRecipeDefs",
	_stsDefinitions.Length - 1,
	"g__RecipeDefs",
	iRecipeCount * 2 - 1,
	"g__RecipePersistencyHelper",
	"g__tempPersistencyHelperInterface",
	"g__RecipeDefinitions",
	"g__RecipeVariableDescriptions",
	iRecipeCount - 1,
	pragma,
	helper,
	_identifiers.RecipeManager,
	_identifiers.IRecipeDefinition,			
	_identifiers.RecipeDataValue,
	_identifiers.IPersistentRecipeHelper,
	_identifiers.RecipeDefinition,
	_identifiers.RecipeVariableDescription,
	g_manager,
	g_factory
					);
                    }

                    // The init FB instance is declared only when GetLanguageModel generates the
                    // RecipeManagementInit function block, that is, when the GE_35_5 flag is not
                    // set.
                    if (!CompilerVersions.GE_35_5)
                    {                 
					_sbTemp.AppendFormat("g__ImplRecipeInit : {0};\r\n", "RecipeManagementInit");
                    }
                    // Closes the implicit block and the VAR_GLOBAL opened by the format above; the
                    // format deliberately leaves them open so the optional init instance can be
                    // added.
                    _sbTemp.Append("{implicit off}\r\nEND_VAR\r\n");
					return GetReturnValue();
				}
			}

			/// <summary>
			/// Declares the RecipeFactory function block with one fixed-size recipe pool and one
			/// matching occupancy flag array per definition, plus a BUFFERSIZE constant equal to
			/// the pool size.
			/// </summary>
			public string FactoryInterface
			{
				get
				{
                    if (CompilerVersions.GE_33_2)
                    {
                        _sbTemp.Append("{attribute 'hide'}");
                    }
					_sbTemp.Append("{implicit on}\r\n");

					_sbTemp.AppendFormat("FUNCTION_BLOCK {0} IMPLEMENTS {1}\r\n" , "RecipeFactory", _identifiers.IRecipeFactory);						
										 					
					_sbTemp.Append("//The factory is created as a buffer of recipes, could be changed to dynamic memory too, if it will work\r\n");					
					_sbTemp.Append("VAR\r\n");

					// Pools are named by definition index; with definitions "A" and "B" and 50
					// buffers this yields defPool_0 : ARRAY[0..49] OF A plus the extension,
					// boolPool_0 : ARRAY[0..49] OF BOOL, and the same with index 1 for B.
					for (int i = 0; i < _stsDefinitions.Length; i ++)
					{
					_sbTemp.AppendFormat("{0} : ARRAY[0..{1}] OF {2};\r\n", PoolName (i), _obj.RecipeBufferCount - 1, _stsDefinitions[i] + Common.RECIPEDEF_FB_EXTENSION);
					_sbTemp.AppendFormat("{0} : ARRAY[0..{1}] OF BOOL;\r\n", BoolArray (i), _obj.RecipeBufferCount - 1);
					}

					_sbTemp.Append("END_VAR\r\n");				
					_sbTemp.AppendFormat("VAR CONSTANT\r\n{0} : INT := {1};\r\nEND_VAR", BUFFERSIZE, _obj.RecipeBufferCount);
					_sbTemp.Append("{implicit off}\r\n");
					return GetReturnValue();
				}
			}
			
			public string FactoryBody
			{
				get
				{
 					return string.Empty;
				}
			}
			public string FactoryFBInitBody
			{
				get
				{
					// Registers the factory instance through g_RecipeFactory when the library
					// version variable is defined, and otherwise through the library's own
					// G_RecipeFactory reference.
					return string.Format("{{IF defined(variable:{2})}}\r\n\t{0} := THIS^;\r\n{{ELSE}}\r\n    {1} := THIS^;\r\n{{END_IF}}", "g_RecipeFactory", _identifiers.G_RecipeFactory, _identifiers.RecipeManager_Version_AtLeast_3_3_0_0);
				}
			}
			public string FactoryCreateInterface
			{
				get
				{
					return
					string.Format(
@"METHOD CreateRecipe : {0}
VAR_INPUT
	stDefinitionName : STRING;
	stRecipeName : STRING;
END_VAR

VAR
	i: INT;
END_VAR
", _identifiers.IRecipe);				
				}
			}
			/// <summary>
			/// Generates one IF per definition name: it scans that definition's flag array for the
			/// first free slot, marks it used, returns the pooled instance and sets its name. When
			/// no name matches or the pool is full, control falls through to the optional log
			/// output.
			/// </summary>
			public string FactoryCreateBody
			{
				get
				{				
					_sbTemp.Append("{implicit on}");
					for (int i = 0; i < _stsDefinitions.Length; i ++)
					{
						_sbTemp.AppendFormat(
@"IF stDefinitionName = '{0}' THEN
	FOR i := 0 TO {1} - 1 DO
		IF NOT {2}[i] THEN
			{2}[i] := TRUE;
			CreateRecipe := {3}[i];
			{3}[i].{4} := stRecipeName;
			RETURN;
		END_IF
	END_FOR
END_IF
", _stsDefinitions[i], BUFFERSIZE, BoolArray(i), PoolName (i), "_stName");
					}

					// Reached only when no IF block returned, meaning the definition name is
					// unknown or all BUFFERSIZE slots are taken.
					_sbTemp.Append(LanguageModelUtilities.GetOptionalLogOutput("RecipeManObject", "No Recipe created! -> Possible crash afterwards, maybe the maximal number of recipes has been exceeded"));
					
					_sbTemp.Append("{implicit off}");
					return GetReturnValue();
				}
			}
			
			public string FactoryFreeInterface
			{
				get
				{
					return
					string.Format(
@"METHOD FreeRecipe : BOOL
VAR_INPUT
	stDefinitionName : STRING;
	rec : {0};
END_VAR
VAR
	i: INT;
END_VAR
", _identifiers.IRecipe);	
				}
			}
			/// <summary>
			/// Mirrors CreateRecipe: for the matching definition it clears the first occupied slot
			/// whose instance name equals the recipe's name, releasing it for reuse; nothing
			/// happens when no slot matches.
			/// </summary>
			public string FactoryFreeBody
			{
				get
				{
					for (int i = 0; i < _stsDefinitions.Length; i ++)
					{
						_sbTemp.AppendFormat(
@"IF stDefinitionName = '{0}' THEN
	FOR i := 0 TO {1} - 1 DO
		IF {2}[i] THEN
			IF {3}[i].{4} = rec.Name THEN
				{2}[i] := FALSE;
				RETURN;
			END_IF
		END_IF
	END_FOR
END_IF

", _stsDefinitions[i], BUFFERSIZE, BoolArray(i), PoolName (i), "Name");
					}

					return GetReturnValue();
				}
			}
			public string InitFbInterface
			{
				get
				{
					return string.Format("FUNCTION_BLOCK {0}\r\n", "RecipeManagementInit");
				}
			}
			public string InitFbBody
			{
				get
				{
					return string.Empty;
				}
			}
			/// <summary>
			/// Shared by the factory and the init FB; GetLanguageModel pairs it with
			/// FactoryFBInitBody or InitFbInitBody.
			/// </summary>
			public string InitFbInitInterface
			{
				get
				{
					return
@"METHOD FB_Init: BOOL
VAR_INPUT
	bInitRetains,bInCopyCode: BOOL;
END_VAR
";
				}
			}
			public string InitFbInitBody
			{
				get
				{
					// The init FB's FB_Init only forwards both flags to its Initialize method.
					return string.Format("{0}(bInitRetains,bInCopyCode);\r\n", "Initialize");
				}
			}
			public string InitFbMyInitInterface
			{
				get
				{
					string vars = string.Empty;

					// bCreateRecipes is needed by the GE_33_0_20 body, which decides first and
					// creates predefined recipes afterwards.
					if (CompilerVersions.GE_33_0_20)
					{
						// if recipes are created, recreate them.
						vars = @"bCreateRecipes : BOOL;
";
					}

					if (CompilerVersions.GE_35_5)
					{
						string pragma = "{attribute 'call_after_online_change_concurrent_slot' := '1000'}";
						string pragma_2 = string.Format("{{attribute '{0}' := '{1}'}}", CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG, 1073741824L);

						return
						  string.Format(
@"{4}
{5}
FUNCTION {0} : BOOL
VAR_INPUT
	bInitRetains: BOOL;
	bOnlyCodeChanged:BOOL;
END_VAR
VAR
pColl:POINTER TO {1};
cur : {2};
{3}END_VAR
",
								  "RecipeManagementInitAfterOnlineChange", _identifiers.RecipeCollection, _identifiers.IRecipeSelection, vars, pragma, pragma_2);
					}
					else
					{
					
					return
					  string.Format(
@"METHOD {0} : BOOL
VAR_INPUT
	bInitRetains,bInCopyCode: BOOL;
END_VAR
VAR
pColl:POINTER TO {1};
cur : {2};
{3}END_VAR
",
							  "Initialize", _identifiers.RecipeCollection, _identifiers.IRecipeSelection, vars);
					}
				}
			}
			/// <summary>
			/// Builds the initialization code: it wires every definition into the manager, sets up
			/// storage paths, loads or creates recipes and registers the visualization commands.
			/// The definition part is guarded by a check that the library's RecipeDefinition POU
			/// exists, and a compile error is emitted otherwise.
			/// </summary>
			public string InitFbMyInitBody
			{
				get
				{
					// iGlobalIndex walks g__RecipeDefs, which has two blocks per definition; the
					// other index walks g__RecipeVariableDescriptions, which has one.
					int iGlobalIndex = 0;
					int g__tempPersistencyHelperInterfaceIndex = 0;

					if (HasRecipeDefinitions)
					{
						// An online change that altered only code just unlocks the commands that
						// the before-online-change function locked, and skips re-initialization.
						if (CompilerVersions.GE_35_5)
						{
						  _sbTemp.AppendFormat(@"IF bOnlyCodeChanged THEN
{0}^.s_bRecipeManagerLocked := FALSE;
RETURN;
END_IF", _identifiers.G_RecipeManCommandsHelp);
						}

						_sbTemp2.Append("{implicit on}\r\n");
						// The manager receives the address of the definition interface array and
						// the definition count.
						_sbTemp2.AppendFormat("{0}.Initialize(ADR({1}), {2});\r\n", "g__RecipeManager__inst", "g__IRecipeDefs", _rdoChildren.Length);

						string stExtension = _obj.StorageSettings.FileExtension;
						string stPath = _obj.StorageSettings.FilePath;

						// the extension is added internally so it should be clear who is right
						if (!stExtension.StartsWith ("."))
						{
							// For example a stored extension "txt" becomes ".txt", while ".txt" is
							// kept as is.
							stExtension = "." + stExtension;
						}

                        // replace backslashs with forward slashes if RecipeManager is newer than 3.4.0.0
                        if (CompilerVersions.GE_34_0_0 && stPath.Contains("\\"))
                        {
                            // For example "D:\Recipes" becomes "D:/Recipes" here and "D:/Recipes/"
                            // after the trailing-separator step below; without the GE_34_0_0 flag
                            // it becomes "D:\Recipes\".
                            stPath = stPath.Replace('\\', '/');
                        }

                        // A trailing separator is added only when the path already contains one,
                        // so a bare path such as "Recipes" or an empty path is left unchanged.
                        if (stPath.Contains("\\") && !stPath.EndsWith("\\"))
						{
						   stPath += "\\";
						}
						else if (stPath.Contains("/") && !stPath.EndsWith("/"))
						{
						   stPath += "/";
						}

						if (CompilerVersions.GE_33)
						{
							// The warning text is localized and emitted with this object's
							// messageguid, so it is reported against the recipe manager.
							string stCheck3_3_0_0 = string.Format("{{messageguid '{0}'}}{{warning '{1}' show_compile}}\r\n",
											   _obj.MetaObject.ObjectGuid, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Incompatible3300LibraryVersion_Error"));

							// Emits the warning when the recipe manager library and the
							// visualization base library disagree about the version tested by
							// these variables.
							_sbTemp2.AppendLine(
							string.Format(
@"
{{IF (defined(variable:{0}) AND defined(variable:VisuElems._VISUELEMFCT_VERSION_LARGEROREQUAL_3_0_2_1_) AND NOT defined(variable:VisuElems._VISUELEMBASE_VERSION_LARGEROREQUAL_3_3_0_0_)) OR
(defined(variable:VisuElems._VISUELEMBASE_VERSION_LARGEROREQUAL_3_3_0_0_) AND NOT defined(variable:{0}))}}
	{1};
{{END_IF}}", _identifiers.RecipeManager_Version_AtLeast_3_3_0_0, stCheck3_3_0_0));

							// Binary storage needs only extension and path; text storage also
							// passes the token separator and the column list.
							if (_obj.StorageSettings.StorageType == RecipeManagerStorageType.InBinary)
							{
								_sbTemp2.AppendFormat("{{IF defined(variable:{3})}}\r\n{0}._stExtension := '{1}';\r\n{0}._stPath := '{2}';\r\n{{END_IF}}", "g__RecipePersistencyHelper", stExtension, stPath, _identifiers.RecipeManager_Version_AtLeast_3_2_0_2);
							}							
							else
							{
							_sbTemp2.AppendFormat("{{IF defined(variable:{5})}}\r\n{0}._stExtension := '{1}';\r\n{0}._stPath := '{2}';\r\n{0}._stSeparator := '{3}';\r\n{0}._stColumns := '{4}';\r\n{{END_IF}}",
								"g__RecipePersistencyHelper", stExtension, stPath, _obj.StorageSettings.TokenSeparator, _obj.StorageSettings.ColumnList, _identifiers.RecipeManager_Version_AtLeast_3_2_0_2);

							}
							// Connects the persistency helper, the visualization commands and the
							// library's manager reference to the manager instance, only when the
							// library defines the version variable.
							_sbTemp2.AppendFormat("{{IF defined(variable:{4})}}\r\n{0}.SetRecipeManager({1});\r\n{2}.SetRecipeManager({1});\r\n{3} := {1};\r\n{{END_IF}}", "g__RecipePersistencyHelper", "g__RecipeManager__inst", "g_VisuRecipeCommands", _identifiers.G_RecipeManagerHelp, _identifiers.RecipeManager_Version_AtLeast_3_3_0_0);					
						}

						// report an error if the device does not support the recipe management
						if (CompilerVersions.GE_35_1)
						{
							// An unsupported device produces a compile error in the generated code
							// rather than an exception here, so the error appears with the build
							// messages.
							if (!Common.SupportsRecipeManagerByDevice(_obj.MetaObject))
							{
								string stCheckSupported3_5_1 = string.Format("{{messageguid '{0}'}}{{error '{1}' show_compile}}\r\n",
												   _obj.MetaObject.ObjectGuid, APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RecipeManagementNotSupported_Error"));
								_sbTemp2.AppendLine(
									string.Format("{0};", 
									stCheckSupported3_5_1));
							}
						}

						// Assigning the helper to an interface variable first lets each definition
						// take ADR of that variable below.
						_sbTemp2.AppendFormat("{0} := {1};\r\n", "g__tempPersistencyHelperInterface", "g__RecipePersistencyHelper");

						for (int i = 0; i < _rdoChildren.Length; i ++)
						{
							IRecipeDefinitionObject defObj = _rdoChildren[i];

							int varCount = defObj.Variables.Count;

							IRecipeVariableList lstVars = defObj.Variables;

							//for the export of the variables needed by importing techvars
							for(int v=0;v<lstVars.Count;v++)
							{
								// Runs only for the GE_33 checks below, which reject separator
								// characters that would break the text storage's columns.
								IRecipeVariable rvar = lstVars[v];

								if (CompilerVersions.GE_33)
								{
									// of the variable name contains a token separator, no 3 is permitted as column for the far subdata storage
									if (rvar.Name.Contains(_obj.StorageSettings.TokenSeparator) && _obj.StorageSettings.ColumnList.IndexOf('3') >= 0)
									{
									  SourcePositionTool pos = SourcePositionTool.CreateForVariable(rvar, VariablePositionInfo.Name);
									  string stError = string.Format("{{messageguid '{0}'}}{{error '{1}' show_compile}}\r\n",
										  defObj.MetaObject.ObjectGuid, Strings.SeparatorInName_Error);
									  _sbTemp2.AppendFormat("{0}{1}\r\n", pos.PositionPragma, stError);
									}

									// of the variable comment contains a token separator, no 4 is permitted as column for the far subdata storage
									if (rvar is IRecipeVariable2 && ((IRecipeVariable2)rvar).Comment.Contains(_obj.StorageSettings.TokenSeparator) && _obj.StorageSettings.ColumnList.IndexOf('4') >= 0)
									{
									  SourcePositionTool pos = SourcePositionTool.CreateForVariable(rvar, VariablePositionInfo.Name);
									  string stError = string.Format("{{messageguid '{0}'}}{{error '{1}' show_compile}}\r\n",
										  defObj.MetaObject.ObjectGuid, Strings.SeparatorInComment_Error);
									  _sbTemp2.AppendFormat("{0}{1}\r\n", pos.PositionPragma, stError);
                                    }
                                }
							}
							
							// Each definition's instance is addressed as g__RecipeDefinitions[i],
							// matching the sorted order of _rdoChildren.
							string stParent = string.Format ("{0}[{1}]", "g__RecipeDefinitions", i);

                            if (CompilerVersions.GE_V35_6_40)
                            {
                                // The instance is exited first so that re-initialization, such as
                                // after an online change, starts from a clean definition.
                                _sbTemp2.AppendFormat("{0}.FB_Exit(TRUE);\r\n", stParent);
                            }							
							_sbTemp2.AppendFormat("{0}.{1} := '{2}';\r\n", stParent, "_stName", defObj.MetaObject.Name);

							string stHeadAdr;
							string stDescAdr;
							// A definition without variables gets null addresses ("0") instead of
							// an index into the shared arrays.
							if (varCount > 0)
							{
								stHeadAdr = string.Format ("ADR({0}[{1}])", "g__RecipeDefs", iGlobalIndex);
								stDescAdr = string.Format ("ADR({0}[{1}])", "g__RecipeVariableDescriptions", g__tempPersistencyHelperInterfaceIndex);
							}
							else
							{
								stHeadAdr = "0";
								stDescAdr = "0";
							}

							if (CompilerVersions.GE_33)
							{
                                _sbTemp2.AppendLine(string.Format("{{IF defined(variable:{3})}}\r\n	{0}._RecipeManager := {1};\r\n    {0}._RecipeFactory := {2};\r\n{{END_IF}}",
                                        stParent, "g__RecipeManager__inst", "g__RecipeFactory__inst", 
                                        _identifiers.RecipeManager_Version_AtLeast_3_3_0_0));
							}

							_sbTemp2.AppendFormat("{0}.{1}.{2} := {3};\r\n", stParent, "_recDesc", "data.pData", stHeadAdr);
							_sbTemp2.AppendFormat("{0}.{1}.{2} := {3};\r\n", stParent, "_recDesc", "data.iDataCount", varCount);
							_sbTemp2.AppendFormat("{0}.{1}.{2} := {3};\r\n", stParent, "_recDesc", "descData.pData", stDescAdr);
							_sbTemp2.AppendFormat("{0}.{1}.{2} := {3};\r\n", stParent, "_recDesc", "descData.iCount", varCount);

							// Worked example with definitions of 3 and 2 variables: the first uses
							// data blocks 0 and 3 and description 0, the second uses data blocks 6
							// and 8 and description 3, and iGlobalIndex ends at 10, matching the
							// assert below.
							iGlobalIndex += varCount;

							if (varCount > 0)
							{
								// The internal descriptor points at the second block, right after
								// the varCount entries used by _recDesc, but it shares the same
								// description entries.
								stHeadAdr = string.Format ("ADR({0}[{1}])", "g__RecipeDefs", iGlobalIndex);			
							}
							else
							{
								stHeadAdr = "0";
							}
							_sbTemp2.AppendFormat("{0}.{1}.{2} := {3};\r\n", stParent, "_internalRecDesc", "data.pData", stHeadAdr);
							_sbTemp2.AppendFormat("{0}.{1}.{2} := {3};\r\n", stParent, "_internalRecDesc", "data.iDataCount", varCount);
							_sbTemp2.AppendFormat("{0}.{1}.{2} := {3};\r\n", stParent, "_internalRecDesc", "descData.pData", stDescAdr);
							_sbTemp2.AppendFormat("{0}.{1}.{2} := {3};\r\n", stParent, "_internalRecDesc", "descData.iCount", varCount);
						

							_sbTemp2.AppendFormat("{0}.{1} := ADR({2});\r\n", stParent, "_ppersistencyHelper", "g__tempPersistencyHelperInterface");
							// The definition is added to the manager only after all its
							// descriptors and helpers are set.
							_sbTemp2.AppendFormat("{0}.AddRecipeDefinition({1});\r\n", "g__RecipeManager__inst", stParent);

							iGlobalIndex += varCount;
							g__tempPersistencyHelperInterfaceIndex += defObj.Variables.Count;

							// The autosave setting affects the store's path and save flags and,
							// below, whether predefined recipes are saved and a dummy recipe is
							// created.
							bool bAutoSave = ((RecipeManagerStorageSettings)(_obj.StorageSettings)).AutoSaveRecipes;

							if (CompilerVersions.GE_33_0_20)
							{
								string sautosavecheck = string.Empty;
								if (!bAutoSave)
								{
								  // With autosave off, the global recipe store and each definition
								  // instance get _bAutoSave set to FALSE.
								  sautosavecheck = string.Format("{0}._bAutoSave := FALSE;\r\n" ,  _identifiers.G_RecipeStore);
								}

								_sbTemp2.AppendLine(
									string.Format(
@"{{IF defined(variable:{3})}}
	    {0}
        {1}._stPath := '{2}';
    {{END_IF}}", 
									  sautosavecheck, _identifiers.G_RecipeStore, stPath, 
									  _identifiers.RecipeManager_Version_AtLeast_3_3_0_20));

								if (!bAutoSave)
								{
								_sbTemp2.AppendFormat("{0}._bAutoSave := FALSE;\r\n", stParent);
								}
							}

							StringBuilder sbRecipes = new StringBuilder();

							// the defs in _rdoChildren are already in the correct order!
							IRecipeList lstRecipes = defObj.Recipes;

							// ai cannot be used because these are no statements which accept pragmas.

							for (int j = 0; j < lstRecipes.Count; j ++)
							{
								IRecipe rec = lstRecipes[j];

								// Predefined recipes are saved on creation only when autosave is
								// on and the GE_33_1_10 flag holds.
								string stIsReadCurrent = "FALSE";

								if (CompilerVersions.GE_33_1_10 & bAutoSave)
								{
									stIsReadCurrent = "TRUE";
								}
								// One CreateRecipe call per predefined recipe; a failed call
								// produces the optional log output naming the recipe.
								sbRecipes.AppendFormat("IF NOT {0}.CreateRecipe('{1}', FALSE (*read current*), {3} (* save only in autosave mode *)) THEN\r\n{2}\r\nEND_IF\r\n",
									               stParent, rec.Name, LanguageModelUtilities.GetOptionalLogOutput(defObj.MetaObject.Name, "Could not create predefined recipe <" + rec.Name + ">."), stIsReadCurrent);
							}

							if ((lstRecipes.Count == 0) & bAutoSave && CompilerVersions.GE_34_2) 
							{
								// With autosave on and no predefined recipes, a placeholder recipe
								// is created and all stored recipes are loaded.
								sbRecipes.AppendFormat("IF NOT {0}.CreateRecipe('Dummy', FALSE (*read current*), FALSE (* save only in autosave mode *)) THEN\r\n{1}\r\nEND_IF\r\n{0}.LoadAll(FALSE);\r\n",
													stParent, LanguageModelUtilities.GetOptionalLogOutput(defObj.MetaObject.Name, "Could not create predefined recipe <Dummy>."));
							}

							// After the recipes are created, the definition's generated value-init
							// function fills them with their initial values.
							sbRecipes.AppendFormat("{0}();\r\n",
								RecipeDefinitionObject.LanguageModelHelper.ValueInitFunction(defObj.MetaObject.Name));

                            // On an init with retains, recipes are created from scratch; otherwise
                            // stored recipes are loaded, and under GE_33_0_20 a failed LoadAll
                            // also leads to creating the predefined recipes.
                            _sbTemp2.AppendFormat("IF bInitRetains THEN\r\n");

							if (CompilerVersions.GE_33_0_20)
							{
							  _sbTemp2.Append("bCreateRecipes := TRUE;\r\n");
							}
							else
							{
							  _sbTemp2.Append(sbRecipes.ToString());
							}
							
							_sbTemp2.Append ("ELSE\r\n");						
							
							if (CompilerVersions.GE_33_0_20)
							{
							  _sbTemp2.AppendFormat("bCreateRecipes := NOT({0}.LoadAll(TRUE));\r\n", stParent);
							}
							else
							{
							  _sbTemp2.AppendFormat("{0}.LoadAll(TRUE);\r\n", stParent);
							}

							_sbTemp2.Append ("END_IF\r\n");

							if (CompilerVersions.GE_33_0_20)
							{
							  _sbTemp2.AppendFormat("IF bCreateRecipes THEN\r\n", stParent);
							  _sbTemp2.Append(sbRecipes.ToString());
							  _sbTemp2.Append ("END_IF\r\n");
							}
						}

						// Both indices must have covered exactly the arrays declared by
						// GlobalVariables: two blocks per variable for data, one per variable for
						// descriptions.
						Debug.Assert (iGlobalIndex == RecipeVariablesCount * 2);
						Debug.Assert (g__tempPersistencyHelperInterfaceIndex == RecipeVariablesCount);

						_sbTemp2.Append("{implicit off}\r\n");
					}
					else
					{
						// With no definitions the guarded part is a single empty statement, so the
						// generated IF block still has a body.
						_sbTemp2.Append (";");
					}

					string stError0 = string.Format("{{error '{0}' show_compile}}\r\n",
								   Strings.LibNotAvailable_Error);

					// When the library does not provide RecipeDefinition, the whole definition
					// setup is replaced by a compile error.
					_sbTemp.AppendFormat(@"{{IF defined(pou:{2})}}
{0}
{{ELSE}}
{1}
{{END_IF}}
", 
_sbTemp2.ToString(),
stError0,
_identifiers.RecipeDefinition);

					if (CompilerVersions.GE_32_0_4)
					{
						// Command registration is emitted only when a visualization is present,
						// detected by this POU under GE_32_0_4 and by Visu_PRG otherwise.
						_sbTemp.Append("{implicit on} {IF defined(pou:Visu__VisualManager__InitializationProgram)} {implicit off}\r\n");
					}
					else
					{
						_sbTemp.Append("{IF defined(pou:Visu_PRG)}\r\n");
					}

					string stCommandManagerFqVarname = "VisuElems.VisuElemBase.Visu_Interfaces.g_VisuCommandManager";

					if (CompilerVersions.GE_35_5)
					{
					  // GE_35_5 registers with the second command manager variable, and the
					  // VisuDialogs registration below uses the same choice.
					  stCommandManagerFqVarname = "VisuElems.VisuElemBase.Visu_Interfaces.g_VisuCommandManager2";						
					}

					if (CompilerVersions.GE_33)
					{
                        if (CompilerVersions.GE_35_5)
                        {
                            // Under GE_35_5 registration also requires g_VisuRecipeCommands to
                            // exist, because that variable is declared only when definitions
                            // exist.
                            _sbTemp.AppendLine(string.Format("{{IF defined(variable:{0})}}", "g_VisuRecipeCommands"));
                        }

						_sbTemp.Append(string.Format(
@"{{IF defined(variable:{4})}}
	{0}.{1}({2});
{{ELSE}}
    {3}();
{{END_IF}}
",
							"g_VisuRecipeCommands", "RegisterCommands", stCommandManagerFqVarname, _identifiers.Visu_RecipeCommands, _identifiers.RecipeManager_Version_AtLeast_3_3_0_0));
                        
                        if (CompilerVersions.GE_35_5)
                        {
                            _sbTemp.Append("{END_IF}");
                        }
					}
					else
					{
						_sbTemp.AppendFormat(@"{0}();

", _identifiers.Visu_RecipeCommands);
					}

					_sbTemp.AppendLine("{END_IF}");

					if (CompilerVersions.GE_35_5)
					{
                        // Missing library version variables turn into compile errors asking for
                        // the version given in the message.
                        _sbTemp.AppendFormat(
@"{{IF NOT defined(variable:{0})}}
	{{error '{1}' show_compile}}
{{END_IF}}"		, _identifiers.RecipeManager_Version_AtLeast_3_5_5, 
                string.Format(Strings.WrongLibraryVersion_Error, "3.5.5"));
                    }

                    if (CompilerVersions.GE_V35_9)
                    {
                        _sbTemp.AppendFormat(
@"{{IF NOT defined(variable:{0})}}
	{{error '{1}' show_compile}}
{{END_IF}}"
        , _identifiers.RecipeManager_Version_AtLeast_3_5_9,
        string.Format(Strings.WrongLibraryVersion_Error, "3.5.9"));
					}

					if (CompilerVersions.GE_35_1)
					{
						_sbTemp.AppendLine("{IF defined(pou:Visu__VisualManager__InitializationProgram)}");
					}

					string stDialogsCheck = "";
                    if (CompilerVersions.GE_35_5)
                    {
                        stDialogsCheck =
@"{IF NOT defined(variable:VisuDialogs.Dialog_Constants.VISUDIALOGS_VERSION_ATLEAST_3_5_5)}
	{error 'Please update the library VisuDialogs to versions of at least 3.5.5' show_compile}
{END_IF}";
                    }

                    // stDialogsCheck is appended right after the registration call, so the
                    // VisuDialogs version check is emitted only where VisuDialogs is present.
                    if (CompilerVersions.GE_34_0_0)
                    {
                        _sbTemp.Append(string.Format(
@"{{IF defined(variable:{0})}}
	{0}.{1}({2});{3}
{{END_IF}}
",
	"VisuDialogs.Dialog_Variables.g_VisuDialogsCommands", "RegisterCommands", stCommandManagerFqVarname, stDialogsCheck));
                    }

					if (CompilerVersions.GE_35_1)
					{
						_sbTemp.AppendLine("{END_IF}");
					}

					// The data server reference is set only when the library provides it; under
					// GE_33 it is further limited to the library range between the two version
					// variables.
					if (Common.CompilerVersionIncludesDataServerAwareness)
					{
						if (CompilerVersions.GE_33)
						{
							_sbTemp.AppendLine(string.Format(
@"{{IF defined(variable:g_DataServer) AND defined(variable:{1}) AND NOT defined(variable:{2})}}
	                        {0} := g_DataServer;
                            {{END_IF}}",
							                 _identifiers.G_RecipeManagerDataServerReference, 
							                 _identifiers.RecipeManager_Version_AtLeast_3_2_0_0, _identifiers.RecipeManager_Version_AtLeast_3_3_0_0));

						}
						else
						{
						_sbTemp.AppendLine(string.Format(
@"{{IF defined(variable:g_DataServer) AND defined(variable:{1})}}
	{0} := g_DataServer;
{{END_IF}}",
							_identifiers.G_RecipeManagerDataServerReference, _identifiers.RecipeManager_Version_AtLeast_3_2_0_0));
						}
					}

					// Final unlock, pairing with the lock set by
					// RecipeManagementInitBeforeOnlineChange.
					if (HasRecipeDefinitions && CompilerVersions.GE_35_5)
					{
						// at the end, initialization is completed -> allow modifications again					
				      _sbTemp.AppendFormat("{0}^.s_bRecipeManagerLocked := FALSE;\r\n", _identifiers.G_RecipeManCommandsHelp);
					}

					return GetReturnValue();
				}
			}

			public string InitFbReInitInterface
			{
				get
				{
					return
@"METHOD FB_Reinit: BOOL
";
				}
			}
			public string InitFbReInitBody
			{
				get
				{
					// Reinit repeats the full initialization with both flags FALSE, so stored
					// recipes are loaded instead of created.
					return string.Format("{0}(FALSE,FALSE);\r\n", "Initialize");
				}
			}
			#endregion

			#region Internals

			/// <summary>
			/// Returns the accumulated _sbTemp text and empties both builders, so the next getter
			/// starts with clean buffers.
			/// </summary>
			string GetReturnValue()
			{
				string stReturn = _sbTemp.ToString();
				Clear();

				return stReturn;
			}

			void Clear()
			{
				_sbTemp.Remove(0, _sbTemp.Length);
				_sbTemp2.Remove(0, _sbTemp2.Length);
			}

			string PoolName(int iDefIndex)
			{
				// Pool names carry only the definition index, so FactoryInterface,
				// FactoryCreateBody and FactoryFreeBody must all use the same index order.
				return string.Format("defPool_{0}", iDefIndex);
			}

			string BoolArray(int iIndex)
			{
				return string.Format("boolPool_{0}", iIndex);
			}

			string RecipeInstance(int iRecipeDefIndex, int iRecipeNr)
			{
				return string.Format("{0}[{1}]", RecipeArray(iRecipeDefIndex), iRecipeNr);
			}

			string RecipeArray(int iRecipeDefIndex)
			{
				return string.Format("g__recipeInstances_{0}", iRecipeDefIndex);
			}

			/// <summary>
			/// Total variables over all definitions; it sizes the shared arrays and serves as the
			/// expected value for the init-body asserts.
			/// </summary>
			int RecipeVariablesCount
			{
				get
				{
					int iCount = 0;

					foreach (IRecipeDefinitionObject def in _rdoChildren)
					{
						iCount += def.Variables.Count;
					}

					return iCount;
				}
			}

			bool HasRecipeDefinitions
			{
				get
				{
					// Based on the name list built in the constructor, which always has the same
					// length as _rdoChildren.
					return _stsDefinitions.Length > 0;
				}
			}
			#endregion

			#region Variables

			readonly RecipeManObject _obj;
			/// <summary>
			/// _sbTemp holds the getter's result; _sbTemp2 holds only the inner part of the init
			/// body before it is wrapped in the library-presence check.
			/// </summary>
			private StringBuilder _sbTemp = new StringBuilder();
			private StringBuilder _sbTemp2 = new StringBuilder();
			private string[] _stsDefinitions;
			private IRecipeDefinitionObject[] _rdoChildren;
			private ILibraryIdentifiers _identifiers;

			/// <summary>
			/// Name of the generated constant, used as the loop bound in the create and free
			/// methods.
			/// </summary>
			public const string BUFFERSIZE = "BUFFERSIZE";

			#endregion
		}
		#endregion

		/// <summary>
		/// Lists the name keys that get GUIDs. The top-level GVL is absent because it uses the
		/// object's own GUID, and the GE_35_5 functions reuse the InitFb keys.
		/// </summary>
		class RecipeManLMMEntryProvider : ILanguageModelGuidEntryProvider
		{
			#region ILanguageModelGuidEntryProvider Members

			public string[] EntryNames
			{
				get 
				{
					return new string[]
					{
						RecipeManObject.Names.RecipeFactoryFb,				
						RecipeManObject.Names.RecipeFactoryFb + RecipeManObject.Names.InitFbInit, 
						RecipeManObject.Names.RecipeFactoryFb + RecipeManObject.Names.FactoryCreate,
						RecipeManObject.Names.RecipeFactoryFb + RecipeManObject.Names.FactoryFree,
						RecipeManObject.Names.InitFb,
						RecipeManObject.Names.InitFb + RecipeManObject.Names.InitFbInit,
						RecipeManObject.Names.InitFb + RecipeManObject.Names.InitFbReinit,
						RecipeManObject.Names.InitFb + RecipeManObject.Names.InitFbMyInit,
						RecipeManObject.Names.GVL_3300
					};
				}
			}

			#endregion
		}


		/// <summary>
		/// Shared names for POUs and methods; combined names such as "RecipeFactoryFB_Init" serve
		/// as GUID keys for methods.
		/// </summary>
		internal static class Names
		{
			public const string RecipeFactoryFb = "RecipeFactory";
			public const string FactoryCreate = "CreateRecipe";
			public const string FactoryFree = "FreeRecipe";
			// frame
			public const string InitFb = "RecipeManagementInit";
			public const string InitFbInit = "FB_Init";
			public const string InitFbReinit = "FB_Reinit";
			public const string InitFbMyInit = "Initialize";
			public const string GVL = "GVL_RecipeManagement";
			public const string GVL_3300 = "GVL_RecipeManagement_3300";
		}
	}
	#endregion
}
