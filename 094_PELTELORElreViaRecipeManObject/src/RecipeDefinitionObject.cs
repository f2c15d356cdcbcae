using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Refactoring;

namespace PELTELOR.ElreVia.RecipeManObject
{
    /// <summary>
    /// Stores recipe mananger definitions
    /// </summary>
    [TypeGuid("{6B3DFB6A-1865-4356-A39B-1FE0EF89651C}")]
    [StorageVersion("3.3.0.0")]
    public partial class RecipeDefinitionObject : GenericObject2, IRecipeDefinitionObject2,
        ILanguageModelProviderWithDependencies, IFindReplace, IUpdateableGuids, IRefactoringCommandContext
    {
        #region internal members

        // Stores the meta object.
        private IMetaObject _metaObject;

        // Unique ID generator used for ids for recipes and variables. As this is not serializable,
        // a string "proxy" is required
        [DefaultSerialization("UniqueIdGenerator")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.IDuplicatable)]
        private string UniqueIdGeneratorString
        {
            // The generator itself is not serializable, so its state travels as this string; the
            // getter runs on save and the setter on load or duplication.
            get
            {
                return this._idGen.StoreToString();
            }

            set
            {
                this._idGen.RestoreFromString(value);
            }
        }

        /// <summary>
        /// Created eagerly because the serialization proxy property reads and writes it before any
        /// other initialization could run.
        /// </summary>
        private LocalUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();

        // List of recipes.
        [DefaultSerialization("Recipes")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private RecipeList _recipes = new RecipeList();

        // List of variables.
        [DefaultSerializationAttribute("RecipeVariables")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplicationAttribute(DuplicationMethod.Clone)]
        private RecipeVariableList _recipeVariables = new RecipeVariableList();

        // List of language model guids.
        [DefaultSerialization("LMGuids")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private LanguageModelGuidHelper _lmGuids = new LanguageModelGuidHelper(new RecipeMethodsEntryProvider());

        // Namespace used for the comparison of duplicate ids.
        internal static readonly Guid GUID_POUNAMESPACE = new Guid("{E5B60C93-5445-4e40-ADA9-CD9C005549B4}");

        #endregion


        #region constructors

        /// <summary>
        /// Standard constructor
        /// </summary>
        public RecipeDefinitionObject()
            : base()
        {
            // Both lists must point back to this object and the recipes must be bound to the
            // variable list; the same three steps are repeated after deserialization and cloning,
            // because those paths do not run this constructor.
            this._recipes.ParentObject = this;
            this._recipeVariables.ParentObject = this;
            this._recipes.AttachToVariableList(this._recipeVariables);
        }

        /// <summary>
        /// Creates a new recipe with the given name.
        /// </summary>
        public IRecipe CreateRecipe(string stName)
        {
            if (stName == null)
            {
                throw new ArgumentNullException("stName");
            }

            // Each recipe receives its values from the shared variable list and a fresh id from
            // the same generator as variables, so recipe and variable ids never collide within one
            // definition.
            return new Recipe(stName, this._recipeVariables, this._idGen.GetNext(true));
        }

        /// <summary>
        /// Creates a new recipe variable.
        /// </summary>
        public IRecipeVariable CreateVariable()
        {
            // Reads MetaObject.ObjectGuid, so calling this before a meta object is assigned throws
            // a null reference; the MetaObject setter later refreshes this guid for all variables
            // anyway.
            return new RecipeVariable(this._idGen.GetNext(true)) {DefinitionObjectGuid = this.MetaObject.ObjectGuid};
        }

        #endregion
        #region public members

        /// <summary>
        /// Gets the Recipe List.
        /// </summary>
        public IRecipeList Recipes
        {
            get { return this._recipes; }
        }

        /// <summary>
        /// Gets the variable list.
        /// </summary>
        public IRecipeVariableList Variables
        {
            get { return this._recipeVariables; }
        }

        /// <summary>
        /// Gets the instance of the source position helper.
        /// </summary>
        public ISourcePositionHelper SourcePositionHelper
        {
            // A new helper is created on every access; it holds no state of its own beyond the
            // reference to this object.
            get { return new SourcePositionHelperImpl(this); }
        }

        /// <summary>
        /// Defines relationships between this object and other objects e.g. place resources for this component to given devices, or
        /// place networks used by this component to one or more devices. Hereby the component's developer can impose restrictions at which
        /// place in an project's structure the component may be built in; horizontal as well as vertical.
        /// </summary>
        /// <returns>Error code for the reason of why checking the relationships failed.</returns>
        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            return Common.CheckRelationShipRecipeDefinition(parentObject, childObjects);
        }

        /// <summary>
        /// Defines whether an object/resource may be renamed.
        /// </summary>
        public bool CanRename
        {
            get { return true; }
        }


        /// <summary>
        /// Defines whether an object/resource may contain children of suggested type.
        /// </summary>
        public bool AcceptsChildObject(Type childObjectType)
        {
            // A recipe definition is always a leaf in the object tree.
            return false;
        }


        /// <summary>
        /// Gets the namespace of this object for the comparison of duplicate ids
        /// </summary>
        public Guid Namespace
        {
            get { return GUID_POUNAMESPACE; }
        }

        /// <summary>
        /// Defines, whether the object may be placed below the given parent object.
        /// </summary>
        public bool AcceptsParentObject(IObject parentObject)
        {
            return Common.AcceptsParentObjectRecipeDef(parentObject, true);
        }


        /// <summary>
        /// Handle rename operation
        /// </summary>
        public void HandleRenamed()
        {
        }

        /// <summary>
        /// nPosition is passed whole here, unlike GetContentString and Replace, which split it into
        /// object and text parts first.
        /// </summary>
        public string GetPositionText(long nPosition)
        {
            SourcePositionTool srcPosTool = new SourcePositionTool(nPosition);
            return srcPosTool.GetPositionText(this);
        }

        /// <summary>
        /// Gets/Sets the inherited IMetaObject.
        /// When Setting, we have to update the DefinitionObjectGuid within all recipe variables.
        /// </summary>
        public IMetaObject MetaObject
        {
            get {return _metaObject;}
            // Variables store the owning object's guid, so every reassignment must push the new
            // guid into all of them; assigning null leaves the old guids in place.
            set 
            {
                this._metaObject = value;
                if (MetaObject != null)
                {
                    foreach (RecipeVariable recipeVariable in this._recipeVariables)
                    {
                        recipeVariable.DefinitionObjectGuid = this.MetaObject.ObjectGuid;
                    }
                }
            }
        }

        /// <summary>
        /// Defines whether the name of an object/resource is correct. Deny by returning false.
        /// </summary>
        public bool CheckName(string stName)
        {
            if (!Common.IsValidIdentifier(stName))
            {
                return false;
            }
            // These names are reserved and rejected case-insensitively, e.g. "RecipeManager" and
            // "recipemanager" both fail.
            if (stName.ToUpperInvariant() == "RECIPEDEFINITION" || stName.ToUpperInvariant() == "RECIPEMANAGER" || stName.ToUpperInvariant() == "RECIPEDESCRIPTION")
            {
                return false;
            }
            return true;
        }
        

        /// <summary>
        /// List of embedded text objects
        /// </summary>
        public IEmbeddedObject[] EmbeddedObjects
        {
            get
            {
                // This object embeds no text objects; callers receive null rather than an empty
                // array.
                return null;
            }
        }


        /// <summary>
        /// Provides a unique id generator for this object
        /// </summary>
        public IUniqueIdGenerator UniqueIdGenerator
        {
            get
            {
                return this._idGen;
            }
        }


        /// <summary>
        /// Gets a word ( some term consisting of alphanumeric and '_' characters only ) at the given position.
        /// Will be used by refactoring commands.
        /// The position is changed when extending the begining or end of the word.
        /// </summary>
        /// <param name="nPosition">The position inside the object contents. 
        ///          This is an encoded position, that can be decoded using the functions in "PositionHelper".<br></br>
        ///          (<b>IN/OUT</b>) If nLength is zero and bWord is set,
        ///          this position is moved to the beginning of the whole word.</param>
        /// <param name="nLength">(<b>IN/OUT</b>) The length of the word. If length is 0 while the method is called and bWord is set,
        ///          the whole word will be returned and its length is stored here.</param>
        /// <param name="bWord">if set to <c>true</c> only a word (some term consisting of alphanumeric and '_' characters only) at 
        /// the given position will be searched for. Otherwise the whole content will be returned.</param>
        /// <returns>The contents of the object at the given position with the given text length.</returns>
        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            long nObjectPosition;
            short nTextPosition;
            // A position packs an object position and a short text offset into one long; only the
            // object part selects which field's text is read.
            PositionHelper.SplitPosition(nPosition, out nObjectPosition, out nTextPosition);
            SourcePositionTool srcPosTool = new SourcePositionTool(nObjectPosition);
            
            string stContent = srcPosTool.GetContent(this);
            // Empty or missing content returns an empty string and leaves nPosition and nLength
            // untouched.
            if (stContent == null || stContent.Length == 0)
            {
                return string.Empty;
            }

            // nLength 0 means "expand": with bWord the position and length are rewritten to cover
            // the whole word under the cursor, otherwise the entire field text is returned.
            if (nLength == 0)
            {
                if (bWord)
                {
                    int nNewTextPosition = TextUtilities.FindWordStart(stContent, nTextPosition);
                    int nEnd = TextUtilities.FindWordEnd(stContent, nTextPosition);
                    // The text offset is narrowed to short, so offsets beyond 32767 do not survive
                    // the round trip.
                    nPosition = PositionHelper.CombinePosition(nObjectPosition, (short)nNewTextPosition);
                    nLength = nEnd - nNewTextPosition;
                    Debug.Assert(!(stContent.Length <= nNewTextPosition || nNewTextPosition + nLength > stContent.Length));
                    return stContent.Substring(nNewTextPosition, nLength);
                }
                else
                {
                    return stContent;
                }
            }
            else
            {
                // With an explicit length the range is taken as given; an out-of-range position or
                // length throws from Substring in release builds.
                Debug.Assert(!(stContent.Length <= nTextPosition || nTextPosition + nLength > stContent.Length));
                return stContent.Substring(nTextPosition, nLength);
            }
        }

        /// <summary>
        /// Gets all searchable text blocks within the project object.<br></br>
        /// This supports the "find and replace"-functionallity.
        /// </summary>
        public SearchableTextBlock[] GetSearchableTextBlocks()
        {
            ArrayList varNames = new ArrayList();

            // Produces one block per variable holding its variable name, type and name, and a
            // second block for the limits only when boundaries exist; the same position tool is
            // reused by changing VariableInfo between texts.
            foreach (IRecipeVariable var in this._recipeVariables)
            {
                SourcePositionTool varPosTool = SourcePositionTool.CreateForVariable(var, VariablePositionInfo.VarName);
                SearchableTextBlockHelper varNameBlock = new SearchableTextBlockHelper();
                varNameBlock.AddText(var.VariableName, varPosTool.Position);
                
                varPosTool.VariableInfo = VariablePositionInfo.Type;
                varNameBlock.AddText(var.TypeAsString, varPosTool.Position);

                varPosTool.VariableInfo = VariablePositionInfo.Name;
                varNameBlock.AddText(var.Name, varPosTool.Position);

                varNames.Add(varNameBlock.GetTextBlock());
                
                if (var.Boundaries != null)
                {
                    SearchableTextBlockHelper varTextBlockLimits = new SearchableTextBlockHelper();
                    varPosTool.VariableInfo = VariablePositionInfo.MinBoundary;
                    varTextBlockLimits.AddText(var.Boundaries.LowerBound, varPosTool.Position);

                    varPosTool.VariableInfo = VariablePositionInfo.MaxBoundary;
                    varTextBlockLimits.AddText(var.Boundaries.UpperBound, varPosTool.Position);
                    varNames.Add(varTextBlockLimits.GetTextBlock());
                }
            }
            foreach (IRecipe recipe in this.Recipes)
            {
                SourcePositionTool recPosTool = SourcePositionTool.CreateForRecipeName(recipe);
                SearchableTextBlockHelper recTextBlock = new SearchableTextBlockHelper();
                recTextBlock.AddText(recipe.Name, recPosTool.Position);

                // Empty or null recipe values are skipped so they never appear as search hits,
                // while the index i still matches the variable column.
                for (int i = 0; i < recipe.RecipeValues.Length; i++)
                {
                    IRecipeValue recValue = recipe.RecipeValues[i];
                    if (recValue.Value != null && recValue.Value.Length > 0)
                    {
                        recPosTool = SourcePositionTool.CreateForRecipe(recipe, i);
                        recTextBlock.AddText(recipe.RecipeValues[i].Value, recPosTool.Position);
                    }
                }

                varNames.Add(recTextBlock.GetTextBlock());
            }

            // The ArrayList holds only SearchableTextBlock items, so CopyTo into the typed array
            // cannot fail on element type.
            SearchableTextBlock[] result = new SearchableTextBlock[varNames.Count];
            varNames.CopyTo(result);
            return result;
        }

        /// <summary>
        /// Replaces a word with another word at the given position.<br></br>
        /// This supports the "find and replace"-functionallity.
        /// </summary>
        /// <param name="nPosition">The position.</param>
        /// <param name="nLength">The length.</param>
        /// <param name="stReplacement">The replacement.</param>
        public void Replace(long nPosition, int nLength, string stReplacement)
        {
            long nObjectPosition;
            short nTextPosition;
            PositionHelper.SplitPosition(nPosition, out nObjectPosition, out nTextPosition);
            ISourcePositionInfo srcInfo = this.SourcePositionHelper.GetPositionInfo(nObjectPosition);
            // Variable positions take precedence; once a variable is matched the method returns
            // even for detail kinds not handled below, such as Type or Name, which are left
            // unchanged.
            if (srcInfo.Variable != null)
            {
                IRecipeVariable var = srcInfo.Variable;
                switch (srcInfo.VariableDetails)
                {
                    case VariablePositionInfo.VarName:
                        var.VariableName = Common.GetReplacement(var.VariableName, nTextPosition, nLength, stReplacement);
                        break;
                    case VariablePositionInfo.MinBoundary:
                        Debug.Assert(var.Boundaries != null);
                        var.Boundaries.LowerBound = Common.GetReplacement(var.Boundaries.LowerBound, nTextPosition, nLength, stReplacement);
                        break;
                    case VariablePositionInfo.MaxBoundary:
                        Debug.Assert(var.Boundaries != null);
                        var.Boundaries.UpperBound = Common.GetReplacement(var.Boundaries.UpperBound, nTextPosition, nLength, stReplacement);
                        break;
                }
                return;
            }
            if (srcInfo.Recipe != null)
            {
                IRecipe recipe = srcInfo.Recipe;
                // Replacing inside a recipe name is ignored; only value cells within range are
                // edited, so a stale position from an earlier search does nothing.
                if (!srcInfo.RecipeName && srcInfo.RecipeValueNumber >= 0 && srcInfo.RecipeValueNumber < recipe.RecipeValues.Length)
                {
                    IRecipeValue recValue = recipe.RecipeValues[srcInfo.RecipeValueNumber];
                    recValue.Value = Common.GetReplacement(recValue.Value, nTextPosition, nLength, stReplacement);
                }
                return;
            }
        }

        #endregion

        #region ILanguageModelProvider Members

        /// <summary>
        /// Generates the needed Language Model for Recipe Definitions
        /// </summary>
        /// <returns>Recipe Definition Language Model</returns>
        public string GetLanguageModel()
        {
            // Both the application lookup and the object ids in the output depend on the meta
            // object.
            if (_metaObject == null)
            {
                throw new InvalidOperationException("This object does not belong to a meta object.");
            }

            // Returns an empty model rather than an empty language-model element when recipes are
            // not kept in the controller.
            if (PreventLanguageModel)
            {
                return string.Empty;
            }

            // Evaluated before any XML is written, so a missing application throws without
            // producing partial output.
            Guid applicationGuid = ApplicationGuid;
            StringWriter stringWriter = new StringWriter();
            XmlTextWriter writer = new XmlTextWriter(stringWriter);
            writer.WriteStartElement("language-model");
            writer.WriteAttributeString("application-id", applicationGuid.ToString());
            writer.WriteAttributeString("object-id", _metaObject.ObjectGuid.ToString());

            
            // Must run before either branch below because it may register a new guid for the
            // data-server program name, and both branches emit that program.
            string stDSPrgName = SafeGetDataServerAwarenessPrgName();
            LanguageModelHelper lmh = new LanguageModelHelper(this);
            string stPrecompileErrors = lmh.CheckForPrecompileErrors();
            Debug.Assert(stPrecompileErrors != null);

            // With precompile errors on a new enough compiler, only stub declarations carrying the
            // error text are emitted, so the controller build reports the errors instead of
            // failing on generated bodies.
            if (CompilerVersions.GE_34_0_0 && stPrecompileErrors.Length > 0)
            {//create special language model with error information
                CreatePrecompileErrorLanguageModel(writer, stDSPrgName, lmh, stPrecompileErrors);
            }
            else
            {//create norm language model
                // create POU for RecipeDefinition
                CreatePou(writer, (_metaObject.Name + Common.RECIPEDEF_FB_EXTENSION), _metaObject.ObjectGuid, lmh.RecipeInterface, lmh.RecipeBody);

                // create POU for Dataserver-Program in RecipeDefinition iff dataserver awareness is included in current compiler
                if (Common.CompilerVersionIncludesDataServerAwareness)
                {
                    // The program guid is looked up by prefix because the full name carries a
                    // random suffix chosen when the entry was created.
                    CreatePou(writer, stDSPrgName, _lmGuids.GetGuidByPrefix(Methods.DataServerAwarenewssPrgNamePrefix), lmh.DataServerPrgInterface(stDSPrgName), lmh.DataServerPrgBody(stDSPrgName));
                }

                // create LM for RecipeDefinition methods
                CreateMethod(writer, Methods.FillDescription, lmh.FillDescriptionInterface, lmh.FillDescriptionBody);
                // Read and Write receive the data-server program name so their bodies can call it.
                CreateMethod(writer, Methods.Read, lmh.ReadInterface, lmh.ReadBody(stDSPrgName));
                CreateMethod(writer, Methods.Write, lmh.WriteInterface, lmh.WriteBody(stDSPrgName));
                CreateMethod(writer, Methods.UpdateFromDescription, lmh.UpdateFromDescriptionInterface, lmh.UpdateFromDescriptionBody);
                CreateProperty(writer, Methods.Name, lmh.NameInterfaceGetName, lmh.NameBodyGetName, false);
                // The name setter is emitted only for compilers that support it; the getter is
                // always emitted.
                if (CompilerVersions.GE_33_1_10)
                {
                    CreateProperty(writer, Methods.Name, lmh.NameInterfaceSetName, lmh.NameBodySetName, true);
                }

                // create LM for recipe init function
                CreatePou(writer, LanguageModelHelper.ValueInitFunction(_metaObject.Name),
                    _lmGuids[Methods.ValuesInit], lmh.RecipeInitInterface, lmh.RecipeInitBody);
            }

            // Closing the writer flushes it into the StringWriter, which is read afterwards.
            writer.WriteEndElement();
            writer.Close();

            return stringWriter.ToString();
        }

        private bool PreventLanguageModel
        {
            get
            {
                // On older compilers the model is always generated; from 34_1 a parent whose
                // RecipesInPlc is false suppresses it, and a parent of another type does not.
                if (CompilerVersions.GE_34_1)
                {//for 34_1 check if "recipes in plc" is active
                    IRecipeManObject3 parentObj = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid).Object as IRecipeManObject3;
                    if (parentObj != null && (!parentObj.RecipesInPlc))
                    {//if "recipes in plc" is not active dont create a language model
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// creates a languagemodel that generates compiler erorrs (with error information)
        /// </summary>
        /// <param name="xmlwriter">xml writer to write to</param>
        /// <param name="stDSPrgName">dataserver program name</param>
        /// <param name="lmh">language model helper to use</param>
        /// <param name="stPrecompileErrors">errors to print</param>
        private void CreatePrecompileErrorLanguageModel(XmlTextWriter xmlwriter, string stDSPrgName, LanguageModelHelper lmh, string stPrecompileErrors)
        {
            string stPouName = _metaObject.Name + Common.RECIPEDEF_FB_EXTENSION;
            // The error text becomes the body of the function block, so the compiler raises it at
            // this POU; the interface still declares the name variables so other code keeps
            // resolving.
            CreatePou(xmlwriter, stPouName, _metaObject.ObjectGuid, string.Format("\r\n{{implicit}}\r\nFUNCTION_BLOCK {0} IMPLEMENTS IRecipe\r\nVAR_INPUT\r\n\t{{attribute 'property'}}\r\n\tName : STRING;\r\n\t{1} : STRING;\r\nEND_VAR", stPouName, LanguageModelHelper.NAMEVAR), stPrecompileErrors);
            CreateMethod(xmlwriter, Methods.FillDescription, lmh.FillDescriptionInterface, string.Empty);
            CreateMethod(xmlwriter, Methods.Read, lmh.ReadInterface, string.Empty);
            CreateMethod(xmlwriter, Methods.Write, lmh.WriteInterface, string.Empty);
            CreateMethod(xmlwriter, Methods.UpdateFromDescription, string.Format("\r\nMETHOD {0} : BOOL \r\nVAR_INPUT \r\n\tdesc : REFERENCE TO {1}; \r\nEND_VAR", Methods.UpdateFromDescription, LibraryIdentifiersFactory.CreateLibraryIdentifiers(_metaObject).RecipeDescription), string.Empty);
            CreateProperty(xmlwriter, Methods.Name, lmh.NameInterfaceGetName, string.Empty, false);
            CreateProperty(xmlwriter, Methods.Name, lmh.NameInterfaceSetName, string.Empty, true);
            CreatePou(xmlwriter, LanguageModelHelper.ValueInitFunction(_metaObject.Name), _lmGuids[Methods.ValuesInit], string.Format("{{implicit}}PROGRAM {0}", LanguageModelHelper.ValueInitFunction(_metaObject.Name)), string.Empty);
            // The stub emits the data-server program even when the current compiler lacks
            // data-server awareness, unlike the normal branch.
            CreatePou(xmlwriter, stDSPrgName, _lmGuids.GetGuidByPrefix(Methods.DataServerAwarenewssPrgNamePrefix), string.Format("{{implicit}}PROGRAM {0}", stDSPrgName), string.Empty);
        }



        #region Inner helper classes

        internal static class Methods
        {
            public const string FillDescription = "FillDescription";
            public const string Read = "Read";
            public const string Write = "Write";
            public const string UpdateFromDescription = "UpdateFromDescription";
            public const string Name = "Name";
            public const string NameSet = "NameSET";
            public const string ValuesInit = "ValuesInit";
            public const string PrvFillDataserverStructures = "prvFillDataServerStructures";
            public const string DataServerAwarenewssPrgNamePrefix = "REC_DS_PRG__";

            /// <summary>
            /// Each read yields a new name with a random 32-hex-digit suffix, so the value must be
            /// stored once and looked up again by prefix.
            /// </summary>
            public static string DataServerAwarenessPrgNameWithNewGuid
            {
                get
                {
                    return DataServerAwarenewssPrgNamePrefix + Guid.NewGuid().ToString("N");
                }
            }
        }

        #endregion
        #endregion
        #region IUpdateableGuids Members

        /// <summary>
        /// Gets the ids of the objects containing the object to update,
        /// here the parent object of the recipe definition.
        /// </summary>
        public Guid[] ObjectsToUpdate
        {
            get
            {
                // Always exactly one entry, the parent; a missing meta object throws a null
                // reference in release builds.
                Guid[] updateableIds = new Guid[1];
                Debug.Assert(this._metaObject != null);
                updateableIds[0] = _metaObject.ParentObjectGuid;
                return updateableIds;
            }
        }

        #endregion

        #region GenericObject2 Members

        /// <summary>
        /// Called after object was deserialized.
        /// </summary>
        /// <remarks>
        /// Clients who overwrite this method have to call the base method.
        /// </remarks>
        public override void AfterDeserialize()
        {
            // The base call must come first; afterwards the deserialized lists are relinked to
            // this instance, since serialization does not restore these links.
            base.AfterDeserialize();
            _recipeVariables.ParentObject = this;
            _recipes.ParentObject = this;
            _recipes.AttachToVariableList(_recipeVariables);
        }

        /// <summary>
        /// Called after object was cloned. Overwrite this method, if object needs to 
        /// do any additionel initialization after cloning.
        /// </summary>
        public override void AfterClone()
        {
            // Cloned lists still point to the source object until they are reparented and rebound
            // here.
            base.AfterClone();
            _recipeVariables.ParentObject = this;
            _recipes.ParentObject = this;
            _recipes.AttachToVariableList(this._recipeVariables);
        }


        /// <summary>
        /// Updates all guids of the Language Model Guid-Helper
        /// </summary>
        public void UpdateGuids()
        {
            // Replaces the whole helper, so every generated POU and method id changes, including
            // the data-server program name, which is created again on the next generation.
            this._lmGuids = new LanguageModelGuidHelper(new RecipeMethodsEntryProvider());
        }

        /// <summary>
        /// Gets a Guid which can be used to compare an object to another 
        /// object of the same kind.
        /// </summary>
        public Guid GetComparisonGuid()
        {
            // Uses the FillDescription method guid, which is stable until UpdateGuids replaces the
            // helper.
            return _lmGuids[Methods.FillDescription];
        }

        #endregion

        #region internal methods

        // Returns the id helper for the LM Gerneration
        internal LanguageModelGuidHelper LanguageModelGuids
        {
            get
            {
                return this._lmGuids;
            }
        }

        string SafeGetDataServerAwarenessPrgName()
        {
            // Reuses the stored name when present so the program keeps the same name and guid
            // across generations.
            string stName = _lmGuids.GetNameByPrefix(Methods.DataServerAwarenewssPrgNamePrefix);
            if (stName != null)
            {
                return stName;
            }
            stName = Methods.DataServerAwarenessPrgNameWithNewGuid;
            _lmGuids.AddGuid(stName);
            return stName;
        }

        /// <summary>
        /// Gets the application guid or throws an exception if it could not be found.
        /// </summary>
        /// <value>The application GUID.</value>
        private Guid ApplicationGuid
        {
            get
            {
                if (_metaObject == null)
                {
                    throw new InvalidOperationException("This object does not belong to a meta object.");
                }
                // An empty guid means no enclosing application was found; this is treated as an
                // error instead of emitting a model with an empty id.
                Guid applicationGuid = Common.GetApplicationGuid(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
                if (applicationGuid == Guid.Empty)
                {
                    throw new InvalidOperationException("RecipeDefinition.ApplicationGuid, Application not found");
                }
                return applicationGuid;
            }
        }


        // Creates a language model xml snipplet for a method.
        private void CreateMethod(XmlWriter writer, string stName, string stInterface, string stBody)
        {
            writer.WriteStartElement("method");
            writer.WriteAttributeString("id", XmlConvert.ToString(_lmGuids[stName]));
            writer.WriteAttributeString("pou-id", XmlConvert.ToString(_metaObject.ObjectGuid));
            writer.WriteAttributeString("name", stName);
            string stInterfaceText = string.Empty;
            // On 3.5.8 and later every interface is prefixed with the no-analysis attribute;
            // CreateProperty and CreatePou repeat this rule.
            if (CompilerVersions.GE_V35_8)
            {
                stInterfaceText += "{attribute 'no-analysis'}\r\n";
            }
            writer.WriteElementString("interface", stInterfaceText + stInterface);
            writer.WriteElementString("body", stBody);
            writer.WriteEndElement();
        }

        private void CreateProperty(XmlWriter writer, string stName, string stInterface, string stBody, bool bSet)
        {
            writer.WriteStartElement("method");
            string stMethodName = stName;
            if (bSet)
            {
                // Setter ids are registered under the name plus "SET", e.g. "NameSET", while the
                // emitted name attribute stays "Name", so getter and setter share a name but have
                // different ids.
                stMethodName += "SET";
            }
            writer.WriteAttributeString("id", XmlConvert.ToString(_lmGuids[stMethodName]));
            writer.WriteAttributeString("pou-id", XmlConvert.ToString(_metaObject.ObjectGuid));
            writer.WriteAttributeString("name", stName);
            string stInterfaceText = string.Empty;
            if (CompilerVersions.GE_V35_8)
            {
                stInterfaceText += "{attribute 'no-analysis'}\r\n";
            }
            stInterfaceText += "{attribute 'property'}\r\n{attribute 'hide'}";
            // The implicit markers wrap only the interface text; the body is written unchanged.
            string stMethod = "{implicit on}\r\n" + stInterfaceText + stInterface + "\r\n{implicit off}";
            writer.WriteElementString("interface", stMethod);
            writer.WriteElementString("body", stBody);
            writer.WriteEndElement();
        }

        // Creates a language model xml snipplet for a pou.
        private void CreatePou(XmlWriter writer, string stName, Guid gd, string stInterface, string stBody)
        {
            writer.WriteStartElement("pou");
            writer.WriteAttributeString("id", XmlConvert.ToString(gd));
            writer.WriteAttributeString("name", stName);
            string stInterfaceText = string.Empty;
            if (CompilerVersions.GE_V35_8)
            {
                stInterfaceText += "{attribute 'no-analysis'}\r\n";
            }
            writer.WriteElementString("interface", stInterfaceText + stInterface);
            writer.WriteElementString("body", stBody);
            writer.WriteEndElement();
        }

        // Message Guid Pragma
        private string MessageGuidPragma
        {
            get
            {
                Guid gd = Guid.Empty;
                if (_metaObject != null)
                {
                    gd = _metaObject.ObjectGuid;
                }
                // The doubled braces yield literal braces, e.g. "{messageguid '<guid>'}" followed
                // by a newline.
                return String.Format("{{messageguid '{0}'}}\n", gd);
            }
        }

        #endregion

        #region IRecipeDefinitionObject2 Members

        internal long NextId()
        {
            return this._idGen.GetNext(true);
        }

        public IRecipeDefinitionOnlineAccess CreateOnlineAccess()
        {
            return new RecipeDefinitionOnlineAccess(this);
        }

        public IRecipeDefinitionFileAccess CreateFileAccess()
        {
            return new RecipeDefinitionFileAccess(this);
        }

        #endregion

        #region IRefactoringCommandContext Members

        /// <summary>
        /// Gets the current refactoring context.
        /// </summary>
        /// <param name="signatureGuid">The signature guid of the context (method guid, variable guid, ...).</param>
        /// <param name="stDescription">The description of the signature.</param>
        /// <returns>Refactoring context type, RefactoringContextType.None if the object is not the context at the specified location.</returns>
        public RefactoringContextType GetRefactoringContext(out Guid signatureGuid, out string stDescription)
        {
            // Without a meta object this object is reported as no refactoring context, with empty
            // outputs.
            if (this._metaObject != null)
            {
                signatureGuid = this._metaObject.ObjectGuid;
                stDescription = _metaObject.Name;
                return RefactoringContextType.RecipeDefinition;
            }
            else
            {
                signatureGuid = Guid.Empty;
                stDescription = string.Empty;
                return RefactoringContextType.None;
            }
        }

        #endregion
    }
}
