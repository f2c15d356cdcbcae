/*
 * Implements the standard composer extension. It supplies subeditor, instance data and generator
 * factories, and it defines the grammar of the "std" sections of an AC module declaration, each
 * section paired with a checker delegate. It also applies insert defaults to new module instances.
 * SecOpt, DefMand and DefOpt build the specs, DeclSpec hands CheckAll over for the whole
 * declaration, and every checker reports through Error, Warning, Related or args.Messages and
 * returns false on failure. Checkers get both the source form (mdcl, sec), used for positions and
 * explicit entries, and the filled form (mdclFull, secFull), which carries default values. Apart
 * from the interface members, all helpers are static and keep no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ComposerAuthoring;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ApplicationComposer;
using PELTELOR.ElreVia.Core.Extensions;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.CompilerCommon;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.Composer
{
	/// <summary>An implementation of the standard composer extension.</summary>
	[TypeGuid("{D381AE4C-07E2-4887-9E1A-7830A645EB13}")]
	public class StandardExtension : IComposerExtension3
	{
		/// <summary>A step in a path through variables.</summary>
		struct FBVarInfo
		{
			/// <summary>The kind of the variable reference.</summary>
			public enum EKind
			{
				/// <summary>Points to a parameter in the parameters section.</summary>
				Param,
				/// <summary>Points to an IO variable in the IO section.</summary>
				Io,
				/// <summary>Points to a slot variable in the slots section.</summary>
				Slot,
				/// <summary>Points to a variable in the variable array section.</summary>
				VarArray,
				/// <summary>Points to an instance pointer in the instance pointer section.</summary>
				InstRef,
				/// <summary>Points to a var count variable of a section (master).</summary>
				VarCountMaster,
				/// <summary>Points to a var count variable of a section (slave).</summary>
				VarCountSlave
			}

			/// <summary>
			/// Both fields are written only by the constructor, so an FBVarInfo is a fixed pairing
			/// of the def that names a variable path and the role that path plays. CheckAll
			/// collects these pairs under their path text to find variables used by more than one
			/// def.
			/// </summary>
			IDef m_def;
			EKind m_kind;

			public FBVarInfo(IDef def, EKind kind)
			{
				m_def = def;
				m_kind = kind;
			}

			public IDef Def
			{
				get { return m_def; }
			}

			public EKind Kind
			{
				get { return m_kind; }
			}
		}

		/// <summary>Gets the variable prefix used in this extension.</summary>
		/// <remarks>Used in scripting in order to identify the objects belonging to this extension.
		/// For example the visualization instance data.</remarks>
		/// <value>The prefix to use.</value>
		public static string SPrefix
		{
			// ExtensionPrefix returns this value, and every GetInstanceData lookup in the defaults
			// code uses it as the first key. Changing it changes where the visu instance data of
			// an instance is looked up.
			get { return "std"; }
		}

		#region IComposerExtension2 Members

		/// <summary>Returns the prefix string for the script name convention used by this
		/// extension.</summary>
		/// <value>Prefix for the script name convention used by this extension.</value>
		/// <remarks>See <see cref="IComposerExtension2.ExtensionPrefix"/>.</remarks>
		public string ExtensionPrefix
		{
			get { return SPrefix; }
		}

		#region IScriptObjectExtender Members

		/// <summary>Gets the script extenders.</summary>
		/// <param name="mio">Not used, may be null.</param>
		/// <returns>The script extenders, a single element enumeration.</returns>
		/// <remarks>All objects that implement IScriptObjectExtender can be passed as dispatch
		/// object to the automation object. The implementations of these objects can be extended.
		/// See <see cref="IComposerExtension2.GetScriptObjectExtender"/>.</remarks>
		public IEnumerable<object> GetScriptObjectExtender(IModuleInstanceObject mio)
		{
			// Because this is an iterator, the extender is created only when the sequence is
			// enumerated. Each enumeration creates a new extender around the given mio, which may
			// be null.
			yield return new ScriptVisuInstanceDataExtender(mio);
		}

		#endregion

		#region IScriptModuleExtender Members

		/// <summary>Gets the script extenders.</summary>
		/// <param name="md">Not used, may be null.</param>
		/// <returns>Always null.</returns>
		/// <remarks>See <see cref="IComposerExtension2.GetScriptModuleExtender"/>.</remarks>
		public IEnumerable<object> GetScriptModuleExtender(IModule md)
		{
            return null;
		}

		#endregion

		#endregion

		#region IComposerExtension Members

		/// <summary>Sets the Composer helper class.</summary>
		/// <param name="helperClass">The helper class.</param>
		/// <remarks>See <see cref="IComposerExtension.SetComposerHelperClass"/>.</remarks>
		public void SetComposerHelperClass(IComposerHelper helperClass)
		{
		}

		/// <summary>Gets the subeditor factories of this extension.</summary>
		/// <value>The subeditor factories.</value>
		/// <remarks>See <see cref="IComposerExtension.SubeditorFactories"/>.</remarks>
		public IModuleInstanceSubeditorFactory[] SubeditorFactories
		{
			get
			{
				// Each read builds a new array with eight new factory instances, so two reads
				// never return the same factory objects.
				return new IModuleInstanceSubeditorFactory[]
					{
						new ToplevelEditorFactory(),
						new PersistenceEditorFactory(),
						new ParamEditorFactory(),
						new IoEditorFactory(),
						new GenVisuEditorFactory(),
						new InstRefEditorFactory(),
						new InfoEditorFactory(),
						new GenericEditorFactory(),
					};
			}
		}

		/// <summary>Gets the instance data factories of this extension.</summary>
		/// <value>The instance data factories.</value>
		/// <remarks>See <see cref="IComposerExtension.InstanceDataFactories"/>.</remarks>
		public IModuleInstanceDataFactory[] InstanceDataFactories
		{
			get 
			{ 
				// Like SubeditorFactories, each read creates new factory objects: one for visu
				// instance data and one for persistence instance data.
				return new IModuleInstanceDataFactory[]
					{
						new VisuInstanceDataFactory(),
						new PersistenceInstanceDataFactory()
					};
			}
		}

		/// <summary>Gets all generators provided by this extension.</summary>
		/// <value>The list of generator factories.</value>
		/// <remarks>see <see cref="IComposerExtension.GeneratorFactories"/>.</remarks>
		public IGeneratorFactory[] GeneratorFactories
		{
			get
			{
				// Each read returns four new generator factories, in the order standard,
				// persistence, visu, device.
				return new IGeneratorFactory[]
					{
						new GenStandardFactory(),
						new GenPersistenceFactory(),
						new GenVisuFactory(),
                        new GenDeviceFactory(),
					};
			}
		}

		/// <summary>Gets the general declaration specification provided by this extensions.</summary>
		/// <value>The extension part of the AC declarations.</value>
		/// <remarks>See <see cref="IComposerExtension.DeclSpec"/>.</remarks>
		public IDeclSpec DeclSpec
		{
			get
			{
                // CheckAll is the whole-declaration check, and each of the eleven section specs
                // carries its own section checker. The tuple fixes which top-level sections a full
                // module declaration may contain. The two creators are passed on as extension
                // declaration creators for visu and device generator declarations.
                CheckDecl checkAll = new CheckDecl(CheckAll);
				return new DeclSpec(checkAll, Fun.Tuple<ISecSpec>(MetaDataSpec(), 
					ToplevelSpec(),
					SlotsSpec(),
					ParametersSpec(),
					IoSpec(),
					VarArraysSpec(),
					InstRefsSpec(),
					ConstraintsSpec(),
					VisuSpec(),
					ProxySpec(),
                    DevGenSpec()
                ),
                Fun.Tuple<IExtensionDeclCreator>(new ModuleVisuDeclCreator(), new DevGenDeclCreator()));
			}
		}

        /// <summary>Gets the insert declaration specifications provided by this extensions.</summary>
        /// <value>The extension part of the insert AC declarations.</value>
        /// <remarks>See <see cref="IComposerExtension.InsertDeclSpecs"/>.</remarks>
        public IEnumerable<IInsertDeclSpec> InsertDeclSpecs
        {
            get
            {
                // Both insert specs share the same four defaults sections and the always-true
                // CheckAllDefaults. They differ only in the path string, one for
                // Default_Allocation under Slot and one for Default_Allocation under Slot_Multi,
                // so any change to the defaults grammar applies to both.
                CheckDecl checkAll = new CheckDecl(CheckAllDefaults);
                return Fun.Tuple<InsertsDeclSpec>
                    (
                        new InsertsDeclSpec(checkAll, Fun.Tuple<IEntrySpec>(
                                                                              EmbVisuDefaultsSpec(),
                                                                              PageVisuDefaultsSpec(),
                                                                              IODefaultsSpec(),
                                                                              ParameterDefaultsSpec()
                                                                           ), "std.Slots.Slot.Default_Allocation"),
                        new InsertsDeclSpec(checkAll, Fun.Tuple<IEntrySpec>(
                                                                              EmbVisuDefaultsSpec(),
                                                                              PageVisuDefaultsSpec(),
                                                                              IODefaultsSpec(),
                                                                              ParameterDefaultsSpec()
                                                                           ), "std.Slots.Slot_Multi.Default_Allocation")
                    );
            }
        }

		/// <summary>Gets the general declaration specification provided by this extension
		/// for purposes of extension modules.</summary>
		/// <value>The extension part of the AC declaration for extension modules.</value>
		public static IDeclSpec DeclSpecExtensionModule
		{
			get
   			{
                // This reduced grammar for extension modules contains only MetaData, Parameters,
                // Io and Visu. It still uses CheckAll, so the double-use, persistence channel and
                // instance prefix checks also run for extension modules.
                CheckDecl checkAll = new CheckDecl(CheckAll);
                return new DeclSpec(checkAll, Fun.Tuple<ISecSpec>(MetaDataSpec(),
					ParametersSpec(),
					IoSpec(),
					VisuSpec()),
					Fun.Tuple<IExtensionDeclCreator>(
						new ModuleVisuDeclCreator()));
			}
		}

        #region inserts defaults specs

        /// <summary>
        /// VisuEmbeddings has no target. It holds an optional Empty flag and any number of targeted
        /// Embedding sections, each of which requires VisuName. SetDefaultEmbeddedVisus reads the
        /// same entry names, so renaming an entry here has to be mirrored there.
        /// </summary>
        private static IEntrySpec EmbVisuDefaultsSpec()
        {
            return
                SecOpt(
                    "VisuEmbeddings", Fun.Tuple<string>("UPDATE"), false, CheckEmbVisuDefaults,
                    Fun.Tuple<IEntrySpec>(
                    DefOpt("Empty", DTBoolFlag.Instance),
                    SecOpt(
                        "Embedding", Fun.Tuple<string>("UPDATE"), true, CheckVisuEmbedding,
                        Fun.Tuple<IEntrySpec>(
                        DefOpt("LinkId", DTLiteral.Instance),
                        DefOpt("Target", DTLiteral.Instance),
                        DefMand("VisuName", DTLiteral.Instance))
                    ))
                );
        }

        /// <summary>
        /// Both entries are optional. SetDefaultPageVisus applies each one that is present
        /// independently of the other.
        /// </summary>
        private static IEntrySpec PageVisuDefaultsSpec()
        {
            return

                SecOpt(
                    "PageVisu", Fun.Tuple<string>("UPDATE"), false, CheckPageVisuDefaults,
                    Fun.Tuple<IEntrySpec>(
                    DefOpt("VisuName", DTLiteral.Instance),
                    DefOpt("TopLevelTab", DTBoolFlag.Instance))
                );
        }

        /// <summary>
        /// The target of each Mapping section names the IO it maps. NoMapping and STExpression are
        /// both optional in the grammar. CheckMappingDefaults turns giving both into an error and
        /// giving neither into a warning.
        /// </summary>
        private static IEntrySpec IODefaultsSpec()
        {
            return
                SecOpt(
                    "IOMappings", Fun.Tuple<string>("UPDATE"), false, CheckIODefaults,
                    Fun.Tuple<IEntrySpec>(
                    SecOpt(
                        "Mapping", Fun.Tuple<string>("UPDATE"), true, CheckMappingDefaults,
                            Fun.Tuple<IEntrySpec>(
                            DefOpt("NoMapping", DTBoolFlag.Instance),
                            DefOpt("STExpression", DTStringLit.Instance))
                    ))
                );
        }

        /// <summary>
        /// The target of each Param section names a parameter and Value is mandatory.
        /// CheckParamDefaults validates Value as an ST expression, and SetDefaultParameters applies
        /// it to the instance as text.
        /// </summary>
        private static IEntrySpec ParameterDefaultsSpec()
        {
            return
                SecOpt(
                    "Parameters", Fun.Tuple<string>("UPDATE"), false, CheckParametersDefaults,
                    Fun.Tuple<IEntrySpec>(
                    SecOpt(
                        "Param", Fun.Tuple<string>("UPDATE"), true, CheckParamDefaults,
                            Fun.Tuple<IEntrySpec>(
                            DefMand("Value", DTLiteral.Instance))
                    ))
                );
        }

        #region defaults check funcs
        /// <summary>
        /// This whole-declaration check for insert defaults accepts everything, so all validation
        /// of defaults happens in the per-section checkers below.
        /// </summary>
        private static bool CheckAllDefaults(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull)
        {
            return true;
        }
        /// <summary>
        /// Returns true as soon as the enumeration yields a first entry, without counting the rest.
        /// An empty Entries sequence gives false.
        /// </summary>
        private static bool CheckIfOneEnt(ISec secFull)
        {
            bool bOneEnt = false;
            foreach(IEntry ent in secFull.Entries)
            {
                bOneEnt = true;
                break;
            }
            return bOneEnt;
        }
        /// <summary>
        /// A defaults section without entries only warns and the check still passes. The message
        /// names the section and appends " : " plus the target when there is one. For example, a
        /// section Mapping with target xIn gives "Mapping : xIn", while a section with an empty
        /// target gives just its name.
        /// </summary>
        private static bool CheckIODefaults(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            if(!CheckIfOneEnt(secFull))
                 Warning(args, String.Format(Strings.Warning_Defaults_OnDefHasToBeSet, secFull.SecSyn.Name, (secFull.SecSyn.Target == "") ? "" : " : " + secFull.SecSyn.Target), secFull.SecSyn.Pos);
            return true;
        }
        /// <summary>
        /// This is the same empty-section warning as in CheckIODefaults, here for the Parameters
        /// defaults section; an empty section never fails.
        /// </summary>
        private static bool CheckParametersDefaults(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            if(!CheckIfOneEnt(secFull))
                 Warning(args, String.Format(Strings.Warning_Defaults_OnDefHasToBeSet, secFull.SecSyn.Name, (secFull.SecSyn.Target == "") ? "" : " : " + secFull.SecSyn.Target), secFull.SecSyn.Pos);
            return true;
        }
        /// <summary>
        /// An empty PageVisu warns and returns true early, since it has no VisuName to check.
        /// </summary>
        private static bool CheckPageVisuDefaults(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            if(!CheckIfOneEnt(secFull))
            {
                 Warning(args, String.Format(Strings.Warning_Defaults_OnDefHasToBeSet, secFull.SecSyn.Name, (secFull.SecSyn.Target == "") ? "" : " : " + secFull.SecSyn.Target), secFull.SecSyn.Pos);
                 return true;
            }

            bool bRes = true;

            // Check VisuName existence/validity
            IDef defVisuName = MDH.GetDef(secFull, "VisuName");
            // VisuName is optional here. When it is present, its value, with "None" as fallback,
            // must be the %PAGE_VISU% placeholder or a visu that VisuChecker can resolve for the
            // FB implementing the module.
            if(defVisuName != null)
            {
                string stVisuName = MDH.GetDefOptVal<string>(defVisuName, "None");
                if(!CheckDefaultedEmbeddedVisu(mdclFull.ImplementedBy, stVisuName, defVisuName.EntrySyn.Pos, args.CompileInfo, args.Messages))
                    bRes = false;
            }
            return bRes;
        }
        /// <summary>
        /// Rejects an Empty flag combined with embeddings. An empty section only warns and skips
        /// the consistency test.
        /// </summary>
        private static bool CheckEmbVisuDefaults(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            if(!CheckIfOneEnt(secFull))
            {
                 Warning(args, String.Format(Strings.Warning_Defaults_OnDefHasToBeSet, secFull.SecSyn.Name, (secFull.SecSyn.Target == "" ? "" : " : " + secFull.SecSyn.Target)), secFull.SecSyn.Pos);
                 return true;
            }

            bool bRes = true;

            // Check Empty Flag vs Embedding consitency
            bool bEmpty = MDH.GetDefOptVal<bool>(secFull, "Empty", false);
            // Without Empty the loop does nothing. With Empty only one error is given, at the
            // first Embedding, because the loop breaks after reporting it; further Embedding
            // sections are not listed.
            foreach(ISec secEmb in MDH.GetSecs(secFull.Entries, "Embedding"))
            {
                if(bEmpty)
                {
                    Error(args, Strings.Err_VisuDefaults_NoEmbInEmpty, secEmb.SecSyn.Pos);
                    bRes = false;
                    break;
                }
            }
            return bRes;
        }
        private static bool CheckParamDefaults(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            bool bRes = true;

			// Check Default value expression
			IDef defVal = MDH.GetDef(secFull, "Value");
			// Value is mandatory, so this test only guards against a missing def.
			// CheckSTExpression returns an empty string on success and otherwise the message,
			// which is reported at the Value def.
			if(defVal != null)
			{
				string stRes = CheckSTExpression((string)defVal.Value);
				if(stRes != string.Empty)
				{
					Error(args, stRes, defVal.DefSyn.Pos);
					bRes = false;
				}
			}
            return bRes;
        }
        /// <summary>
        /// STExpression together with NoMapping is an error reported at NoMapping. The expression
        /// is still parsed, so both errors can appear for one Mapping. NoMapping alone passes
        /// silently, and neither of them only warns.
        /// </summary>
        private static bool CheckMappingDefaults(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            bool bRes = true;

			// Check STExpression if NoMapping is not present
			IDef defSTExpr = MDH.GetDef(secFull, "STExpression");
			IDef defNoMapping = MDH.GetDef(secFull, "NoMapping");
			if(defSTExpr != null)
			{
                if(defNoMapping != null)
                {
                    Error(args, Strings.Err_IODefaults_MappingNotBoth, defNoMapping.DefSyn.Pos);
                    bRes = false;
                }

                string stRes = CheckSTExpression((string)defSTExpr.Value);
				if(stRes != string.Empty)
				{
					Error(args, stRes, defSTExpr.DefSyn.Pos);
					bRes = false;
				}
			}
            else if(defSTExpr == null && defNoMapping == null)
            {
                 Warning(args, String.Format(Strings.Warning_Defaults_OnDefHasToBeSet, secFull.SecSyn.Name, (secFull.SecSyn.Target == "" ? "" : " : " + secFull.SecSyn.Target)), secFull.SecSyn.Pos);
            }
            return bRes;
        }
        private static bool CheckVisuEmbedding(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            bool bRes = true;

            // Check VisuName validity
            IDef defVisuName = MDH.GetDef(secFull, "VisuName");
            // A VisuName value that is not a string is treated as an empty name and passed on to
            // CheckDefaultedEmbeddedVisu, which then decides whether it resolves.
            string stVisuName = defVisuName.Value is string ? (string)defVisuName.Value : string.Empty;
            if(!CheckDefaultedEmbeddedVisu(mdclFull.ImplementedBy, stVisuName, defVisuName.EntrySyn.Pos, args.CompileInfo, args.Messages))
                bRes = false;
            return bRes;
        }
        #endregion

        #region defaults interpretation funcs
        /// <summary>
        /// Accepts the %PAGE_VISU% placeholder in any letter case without a lookup. Any other name
        /// passes only when VisuChecker.CheckVisu returns a visual object. CheckVisu is handed
        /// msgs, and this method adds no message of its own.
        /// </summary>
        private static bool CheckDefaultedEmbeddedVisu(IDecl dclFB, string stVisuName, ISourcePos posVisuRef, ICompileInfo ci, IList<IMsg> msgs)
        {
            // Page visu placeholder -> accept unconditionally
			if(GenH.StrEqCI("%PAGE_VISU%", stVisuName)) return true;

            // Check visu reference
            IList<IVisualInterfaceVariable2> visuVars;
            IVisualObject visuObj = VisuChecker.CheckVisu(dclFB, stVisuName, posVisuRef, msgs, out visuVars);
            return visuObj != null;
        }
        /// <summary>
        /// Parses the text through the language model manager's precompile context, with Guid.Empty
        /// for both the context and the object. A null info means the text could not be parsed, and
        /// a null Type means no type could be derived. Callers treat the empty string as success
        /// and any other result as the message to report.
        /// </summary>
        private static string CheckSTExpression(string stExpression)
        {
            ILanguageModelManager4 lmm = SystemInstances.LanguageModelMgr as ILanguageModelManager4;
            IPreCompileContext precompctx = lmm.GetPrecompileContext(Guid.Empty);
            IExpressionInfo info = precompctx.GetExpressionInfo(Guid.Empty, stExpression);
            if(info == null)
            {
                return Strings.Gen_H_InvalidExpression;
            }
            else if(info.Type == null)
            {
                return Strings.Gen_H_InvalidExpressionT;
            }
            return string.Empty;
        }

        /// <summary>Sets the default visualisations to the given module instance object.</summary>
        /// <param name="visuEmbeddingsSec">The declaration source defining the visualisations.</param>
        /// <param name="mio">The module to set the visualisations.</param>
        private static void SetDefaultEmbeddedVisus(ISec visuEmbeddingsSec, IModuleInstanceObject mio)
        {
            // The Empty flag takes precedence over any Embedding sections. An empty list goes to
            // SetEmbeddedVisus and the method returns before reading embeddings. If the instance
            // has no visu instance data, nothing is set.
            if(MDH.GetDefOptVal<bool>(visuEmbeddingsSec, "Empty", false))
            {
                VisuInstanceData visuInDat = mio.GetInstanceData(SPrefix, VisuInstanceDataFactory.SDataId) as VisuInstanceData;
                if(visuInDat != null)
                    visuInDat.SetEmbeddedVisus(new List<IEmbeddedVisuInfo>());
                return;
            }

            IList<IEmbeddedVisuInfo> embVisus = new List<IEmbeddedVisuInfo>();
            foreach(ISec visuEmbeddingSec in MDH.GetSecs(visuEmbeddingsSec.Entries, "Embedding"))
            {
                // LinkId defaults to "0". Convert.ToUInt32 throws FormatException or
                // OverflowException for text that is not an unsigned 32-bit number, for example
                // "-1" or "x", and nothing here catches it.
                string stLinkId = MDH.GetDefOptVal<string>(visuEmbeddingSec, "LinkId", "0");
                uint uiLinkId = Convert.ToUInt32(stLinkId);
                string stTarget = MDH.GetDefOptVal<string>(visuEmbeddingSec, "Target", "");
                string stVisuName = MDH.GetDefOptVal<string>(visuEmbeddingSec, "VisuName", "");
                if(stVisuName == "") return;
                embVisus.Add(new EmbeddedVisuInfo(uiLinkId, stTarget, stVisuName));
            }
            // Embeddings are set only when at least one was collected. A VisuEmbeddings section
            // with neither Embedding sections nor Empty leaves the instance data as it was.
            if(embVisus.Count > 0)
            {
                VisuInstanceData visuInDat = mio.GetInstanceData(SPrefix, VisuInstanceDataFactory.SDataId) as VisuInstanceData;
                if(visuInDat != null)
                    visuInDat.SetEmbeddedVisus(embVisus);
            }
        }

        /// <summary>Sets the default page visues to the given module instance object.</summary>
        /// <param name="visuPageSec">The declaration source defining the page visu.</param>
        /// <param name="mio">The module to set the visualisations.</param>
        private static void SetDefaultPageVisus(ISec visuPageSec, IModuleInstanceObject mio)
        {
            // VisuName and TopLevelTab are handled independently, so either one can be set without
            // the other. Each looks up the visu instance data separately and does nothing if the
            // instance has none.
            IDef defPageVisu = MDH.GetDef(visuPageSec, "VisuName");
            IDef defTopLevelTab = MDH.GetDef(visuPageSec, "TopLevelTab");
            if(defPageVisu != null)
            {
                string stPageVisuName = (string)defPageVisu.Value;
                VisuInstanceData visuInDat = mio.GetInstanceData(SPrefix, VisuInstanceDataFactory.SDataId) as VisuInstanceData;
                if(visuInDat != null)
                    visuInDat.SetPageVisu(stPageVisuName);
            }
            if(defTopLevelTab != null)
            {
                bool bToplevelTab = (bool)defTopLevelTab.Value;
                VisuInstanceData visuInDat = mio.GetInstanceData(SPrefix, VisuInstanceDataFactory.SDataId) as VisuInstanceData;
                if(visuInDat != null)
                    visuInDat.SetToplevelTab(bToplevelTab);
            }
        }

        /// <summary>Sets the default io mappings to the given module instance object.</summary>
        /// <param name="ioSec">The declaration source defining the io mappings.</param>
        /// <param name="mio">The module to set the io mappings.</param>
        private static void SetDefaultIOs(ISec ioSec, IModuleInstanceObject mio)
        {
            // IO
            foreach(ISec mappingSec in MDH.GetSecs(ioSec.Entries, "Mapping"))
            {
                // The Mapping target names the IO. NoMapping takes precedence and maps the IO to a
                // void connection. Otherwise STExpression maps it to the expression text, and a
                // Mapping with neither is skipped without a message.
                IDef defNoMapping = MDH.GetDef(mappingSec, "NoMapping");
                if(defNoMapping != null) // Default mapping = none
                {
                    IIoVoidConnection ioVoidCon = new IoVoidConnection();
                    IIoMapping ioVoidMapping = new IoMapping(mappingSec.SecSyn.Target, ioVoidCon);
                    mio.MapIo(ioVoidMapping);
                }
                else // Default mapping = STExpression
                {
                    IDef defSTExpr = MDH.GetDef(mappingSec, "STExpression");
                    if(defSTExpr != null)
                    {
                        string stSTExpr = (string)defSTExpr.Value;
                        IIoExpression ioExpr = new IoExpression(stSTExpr);
                        IIoMapping ioMapping = new IoMapping(mappingSec.SecSyn.Target, ioExpr);
                        mio.MapIo(ioMapping);
                    }
                }
            }
        }

        /// <summary>Sets the default parameter values to the given module instance object.</summary>
        /// <param name="paramSec">The declaration source defining the parameters.</param>
        /// <param name="mio">The module to set the parameters.</param>
        private static void SetDefaultParameters(ISec paramSec, IModuleInstanceObject mio)
        {
            // Parameters
            foreach(ISec paramDefSec in MDH.GetSecs(paramSec.Entries, "Param"))
            {
                // The Param target names the parameter. A Param without Value is skipped, and the
                // value is handed to ParamValue as raw text without parsing.
                IDef defParam = MDH.GetDef(paramDefSec, "Value");
                if(defParam != null)
                {
                    string stVal = (string)defParam.Value;
                    IParamValue dflParamVal = new ParamValue(paramDefSec.SecSyn.Target, stVal);
                    mio.SetParamValue(dflParamVal);
                }
            }
        }
        #endregion

        #region creation interpretation

        /// <summary>Called when a new module instance is created or activated.</summary>
        /// <param name="defSec">The AC declaration in source format.</param>
        /// <param name="mio">The newly created instance, without the extension data set yet.</param>
        public void SetDefaultModuleInstanceData(ISec defSec, IModuleInstanceObject mio)
        {
            // Each of the four defaults sections is optional and applied only if present, in the
            // order embedded visus, page visu, IO mappings, parameters. The section names must
            // match those declared in the insert default specs above.
            ISec visuEmbeddingsSec = MDH.GetSec(defSec.Entries, "VisuEmbeddings");
            if(visuEmbeddingsSec != null)
            {
                SetDefaultEmbeddedVisus(visuEmbeddingsSec, mio);
            }
            ISec visuPageSec = MDH.GetSec(defSec.Entries, "PageVisu");
            if(visuPageSec != null)
            {
                SetDefaultPageVisus(visuPageSec, mio);
            }	
            ISec ioSec = MDH.GetSec(defSec.Entries, "IOMappings");
            if(ioSec != null)
            {
                SetDefaultIOs(ioSec, mio);
            }
            ISec paramSec = MDH.GetSec(defSec.Entries, "Parameters");
            if(paramSec != null)
            {
                SetDefaultParameters(paramSec, mio);
            }
        }
        #endregion

        #endregion

		/// <summary>Check the AC declaration.</summary>
		/// <param name="args">The analyzer args.</param>
		/// <param name="mdcl">The AC declaration as written in source, used to determine source
		/// locations.</param>
		/// <param name="mdclFull">The AC declaration with all default values.</param>
        private static bool CheckAll(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull)
		{
			// bRes collects failures without stopping, so one run reports every problem. The later
			// checks are written as X && bRes so that X is always evaluated even after an earlier
			// failure; swapping the operands would skip the later checks and their messages.
			bool bRes = true;

			// Check that MetaData section is present
			if(MDH.GetSec(mdcl, "MetaData") == null && MDH.GetSec(mdclFull, "MetaData") != null)
			{
				// MetaData that exists only in the filled declaration came purely from defaults.
				// The error points at the declaration, and the related info points at the
				// defaulted MetaData section.
				string stError = Strings.StdExt_MetadataNotUpdated;
				Error(args, stError, mdcl.DeclSyn.Pos, MDH.GetSec(mdclFull, "MetaData").SecSyn.Pos);
				bRes = false;
			}

			// look for double usage of the same variables by different defs
			// Create a dictionary with variable strings a keys, and the variable defs as values
			Dictionary<string, List<FBVarInfo>> dictVarDef =
				new Dictionary<string, List<FBVarInfo>>(StringComparer.InvariantCultureIgnoreCase);
			// add var count variables from the count info
			IEnumerable<IEntry> ents =
				Fun.Join(MDH.FindByPath(mdclFull, "Slots", "Slot_Multi", "Var_Count"),
                         MDH.FindByPath(mdclFull, "InstRefs", "InstRef_Multi", "Var_Count"));
			// Var_Count paths of Slot_Multi and InstRef_Multi are masters, and those of VarArray
			// (next loop) are slaves. dictVarDef ignores case, so "nCount" and "NCOUNT" end up in
			// the same list.
			foreach(IDef def in ents)
			{
				string stVarPath = def.Value.ToString();
				GenH.Insert<string, FBVarInfo>(dictVarDef, stVarPath, VarInfo(def, FBVarInfo.EKind.VarCountMaster));
			}
			foreach(IDef def in MDH.FindByPath(mdclFull, "VarArrays", "VarArray", "Var_Count"))
			{
				string stVarPath = def.Value.ToString();
				GenH.Insert<string, FBVarInfo>(dictVarDef, stVarPath, VarInfo(def, FBVarInfo.EKind.VarCountSlave));
			}
			// add var variables from the other sections
			IEnumerable<FBVarInfo> varInfos =
				Fun.Join(Fun.Map<IEntry, FBVarInfo>(SlotInfo, MDH.FindByPath(mdclFull, "Slots", "Slot", "Variable")),
							Fun.Map<IEntry, FBVarInfo>(SlotInfo, MDH.FindByPath(mdclFull, "Slots", "Slot_Multi", "Variable")),
							Fun.Map<IEntry, FBVarInfo>(ParamInfo, MDH.FindByPath(mdclFull, "Parameters", "Param", "Variable")),
							Fun.Map<IEntry, FBVarInfo>(IoInfo, MDH.FindByPath(mdclFull, "Io", "Input", "Variable")),
							Fun.Map<IEntry, FBVarInfo>(IoInfo, MDH.FindByPath(mdclFull, "Io", "Output", "Variable")),
							Fun.Map<IEntry, FBVarInfo>(VarArrayInfo, MDH.FindByPath(mdclFull, "VarArrays", "VarArray", "Variable")),
							Fun.Map<IEntry, FBVarInfo>(InstRefInfo, MDH.FindByPath(mdclFull, "InstRefs", "InstRef", "Variable")),
							Fun.Map<IEntry, FBVarInfo>(InstRefInfo, MDH.FindByPath(mdclFull, "InstRefs", "InstRef_Multi", "Variable")));
			// Every Variable def of the slot, parameter, IO, var-array and instance-ref sections
			// is filed under its path text. After this loop each list holds every use of one path
			// across the declaration.
			foreach(FBVarInfo info in varInfos)
			{
				string stVarPath = info.Def.Value.ToString();
				GenH.Insert<string, FBVarInfo>(dictVarDef, stVarPath, info);
			}
			// Check for doubles
			foreach(List<FBVarInfo> defs in dictVarDef.Values)
			{
				// Uses are counted per path by kind. A Param also counts as a master, so a
				// parameter can serve as the count variable that VarArray sections refer to.
				int nParams = 0;
				int nVarCountMaster = 0;
				int nVarCountSlave = 0;
				int nIo = 0;
				int nRest = 0;
				foreach(FBVarInfo vari in defs)
				{
                    switch(vari.Kind)
                    {
                        case FBVarInfo.EKind.VarCountMaster:
                            nVarCountMaster++;
                            break;
                        case FBVarInfo.EKind.VarCountSlave:
                            nVarCountSlave++;
                            break;
                        case FBVarInfo.EKind.Param:
                            nParams++;
                            nVarCountMaster++;
                            break;
                        case FBVarInfo.EKind.Io:
                            nIo++;
                            break;
                        default:
                            nRest++;
                            break;
                    }
				}
                // A path used only as VarArray Var_Count has no master and is an error at the
                // first slave def. This covers a single VarArray count used nowhere else and two
                // VarArrays sharing one count.
                if(nVarCountSlave > 0 && nVarCountMaster == 0 && nParams == 0 && nIo == 0 && nRest == 0)
				{
					FBVarInfo first = Fun.Filter(fbv => fbv.Kind == FBVarInfo.EKind.VarCountSlave, defs).First();
					string stError = string.Format(Strings.StdExt_NotCorrectVarCount, first.Def.EntrySyn.Name);
					Error(args, stError, first.Def.DefSyn.Pos, first.Def.DefSyn.Pos);
					bRes = false;
				}
				else if(defs.Count > 1)
				{
                    // Allowed sharings: one master with any slaves (a Slot_Multi count plus a
                    // VarArray count gives master 1, slave 1), a Param with slaves, and a Param
                    // with one Io (params 1, master 1, io 1). Rejected: two Params (master 2), Io
                    // with a VarArray count (master 0), Io with Param and a slave, two Ios, and
                    // any shared Slot, VarArray or InstRef variable (rest above 0).
                    if(nRest > 0 || nIo > 1
                        || nIo > 0 && (nVarCountMaster - nParams > 0)
                        || (nIo > 0 && nParams > 0 && nVarCountSlave > 0)
                        || nVarCountMaster != 1)
                    {
                        // One error goes to the first def and a related info to every other def of
                        // the same path, so each use of the duplicated variable is marked.
                        FBVarInfo first = defs[0];
                        // Syntax of first.Def.DefSyn is e.g.: Param: Variable = 'Term1', so we can use it also for define of vatCount
                        string stVarPath = ((object)first.Def.Value).ToString();
                        string stError = string.Format(Strings.StdExt_VarUsedMoreThanOnce_1, stVarPath);
                        Error(args, stError, defs[0].Def.DefSyn.Pos);
                        for (int i = 1; i != defs.Count; i++)
                        {
                            Related(args, defs[i].Def.DefSyn.Pos);
                        }
                        bRes = false;
                        continue;
                    }
				}				
            }

            // Check persistence channel
            bRes = CheckPersistenceChannel(args, mdclFull) && bRes;

            // Check wheter member prefixes are used that are not allowed (because instance prefixes are defined on modules referencing
            // this FB.
            bRes = CheckInstancePrefixes(args, mdclFull) && bRes;

            // Check if declared IO task exists
            ISec secTL = MDH.FindSec(mdclFull, "Toplevel", "");
            // IO task references can only be resolved against a Toplevel section, so declarations
            // without one skip CheckIoTasks.
            if (secTL != null)
            {
                // Only check if toplevel exist (not stateless)
                bRes = CheckIoTasks(args, mdclFull, secTL) && bRes;
            }

			return bRes;
		}

        /// <summary>Check if TaskRef's in Io section are valid.</summary>
        /// <param name="args">The analyzer args.</param>
        /// <param name="mdclFull">The AC declaration with all default values.</param>
        /// <param name="secTL">The toplevel section.</param>
        /// <returns><c>true</c> if successful, <c>false</c> otherwise.</returns>
        private static bool CheckIoTasks(IAnalyzerArgs args, IMDecl mdclFull, ISec secTL)
        {
            // For every Input and Output section that carries UpdateInTask, the task reference
            // must name a Standard_Task or Custom_Task section inside Toplevel. Each reference
            // that cannot be resolved adds its own error at the UpdateInTask def.
            bool bRes = true;
            IEnumerable<IEntry> ies =
                Fun.Join(MDH.FindByPath(mdclFull, "Io", "Input"),
                         MDH.FindByPath(mdclFull, "Io", "Output"));
            foreach (IEntry ie in ies)
            {
                ISec secIo = ie as ISec;
                if (secIo != null)
                {
                    IDef defUpdateInTask = MDH.GetDef(secIo, "UpdateInTask");
                    if (defUpdateInTask != null)
                    {
                        IModuleTaskRef taskref = (IModuleTaskRef)defUpdateInTask.Value;
                        ISec secTask = FindTaskSecByRef(secTL, taskref);
                        if (secTask == null)
                        {
                            string stMsg = string.Format(Strings.Err_Check_IoTaskDoesNotExistInTLModule_1, taskref);
                            args.Messages.Add(new Msg(ELogSeverity.Error, stMsg, defUpdateInTask.DefSyn.Pos));
                            bRes = false;
                        }
                    }
                }
            }
            return bRes;
        }

        private static ISec FindTaskSecByRef(ISec secTL, IModuleTaskRef tr)
        {
            // A standard reference matches a Standard_Task section whose target is the text of the
            // task enum value. A custom reference matches a Custom_Task section by its task name.
            // Any other reference kind yields null, which CheckIoTasks reports as a missing task.
            if (tr is IModuleTaskRefStandard)
            {
                IModuleTaskRefStandard mtrs = (IModuleTaskRefStandard)tr;
                return MDH.FindSec(secTL.Entries,
                                    "Standard_Task",
                                    mtrs.Task.ToString());
            }
            else if (tr is IModuleTaskRefCustom)
            {
                IModuleTaskRefCustom mtrc = (IModuleTaskRefCustom)tr;
                return MDH.FindSec(secTL.Entries,
                                    "Custom_Task",
                                    mtrc.TaskName);
            }
            else
            {
                return null;
            }
		}

        /// <summary>
        /// These adapters let Fun.Map tag each Variable entry with the kind of its section, so
        /// CheckAll can count uses by role.
        /// </summary>
        private static FBVarInfo SlotInfo(IEntry e)
		{
			return VarInfo(e, FBVarInfo.EKind.Slot);
		}

		private static FBVarInfo ParamInfo(IEntry e)
		{
			return VarInfo(e, FBVarInfo.EKind.Param);
		}

		private static FBVarInfo IoInfo(IEntry e)
		{
			return VarInfo(e, FBVarInfo.EKind.Io);
		}

		private static FBVarInfo VarArrayInfo(IEntry e)
		{
			return VarInfo(e, FBVarInfo.EKind.VarArray);
		}

		private static FBVarInfo InstRefInfo(IEntry e)
		{
			return VarInfo(e, FBVarInfo.EKind.InstRef);
		}

		/// <summary>
		/// The entry is cast to IDef, so only def entries may be passed. Any other entry throws
		/// InvalidCastException.
		/// </summary>
		private static FBVarInfo VarInfo(IEntry e, FBVarInfo.EKind k)
		{
			return new FBVarInfo((IDef)e, k);
		}

        /// <summary>
        /// Only FBs that LMH recognizes as persistence channels are checked; all other FBs pass
        /// untouched.
        /// </summary>
        private static bool CheckPersistenceChannel(IAnalyzerArgs args, IMDecl mdcl)
        {
            bool bRes = true;
            IDecl dclFB = mdcl.ImplementedBy;

            // A channel FB needs an input uiNumberOfLists of type UINT and an input pinstlist of
            // type POINTER TO PersistentInstanceList. Names and type names are compared as text
            // ignoring case. Each missing or mistyped input gives its own error, with the
            // declaration as related position.
            if(LMH.IsPersistenceChannel(args.CompileInfo, dclFB))
            {
                string stNumOfLists = "uiNumberOfLists";
                IVar v1 = Fun.Find(v => GenH.StrEqCI(stNumOfLists, v.Name), dclFB.Inputs);
                if(v1 == null) // Not present
                {
                    Error(args, String.Format(Strings.StdExt_PersistChannelLacksInput_1, stNumOfLists), dclFB.Pos, mdcl.DeclSyn.Pos);
                    bRes = false;
                }
                else if(!GenH.StrEqCI("UINT", v1.Type.Name))
                {
                    Error(args, String.Format(Strings.StdExt_PersistenceChannelInputType_2, stNumOfLists, "UINT"), v1.Pos, mdcl.DeclSyn.Pos);
                    bRes = false;
                }

                string stPLists = "pinstlist";
                IVar v2 = Fun.Find(v => GenH.StrEqCI(stPLists, v.Name), dclFB.Inputs);
                if(v2 == null) // Not present
                {
                    Error(args, String.Format(Strings.StdExt_PersistChannelLacksInput_1, stPLists), dclFB.Pos, mdcl.DeclSyn.Pos);
                    bRes = false;
                }
                else if(!GenH.StrEqCI("POINTER TO PersistentInstanceList", v2.Type.Name))
                {
                    Error(args, String.Format(Strings.StdExt_PersistenceChannelInputType_2, stPLists, "POINTER TO PersistentInstanceList"), v2.Pos, mdcl.DeclSyn.Pos);
                    bRes = false;
                }
            }
            return bRes;
        }

		private static bool CheckInstancePrefixes(IAnalyzerArgs args, IMDecl mdclFull)
		{
			bool bRes = true;

			// Every variable and sub-declaration name of the FB is tested against all prefixes in
			// use, including the fixed "AC_", ignoring case. For example, with prefixes AC_ and
			// In_, a variable "in_Speed" or a method "AC_Init" is rejected.
			IList<string> stsPrefixes = GetUsedInstPrefixes(mdclFull);
            IDecl dclFB = mdclFull.ImplementedBy;

			// check variable names for prefix
            foreach(IVar v in dclFB.AllVariables)
			{
				if(StartsWithPrefix(v.Name, stsPrefixes))
				{
					// The message labels the member as a transition or a property when it carries
					// that attribute, tested in that order, and as a variable otherwise.
					string stObjType = Strings.StdExt_Variable;
					if(HasAttr(v, "transition"))
						stObjType = Strings.StdExt_Transition;
					else if(HasAttr(v, "property"))
						stObjType = Strings.StdExt_Property;

					Error(args, string.Format(
                            Strings.StdExt_MemberStartsWithInstancePrefix_4,
                            stObjType, 
                            dclFB.Name,
                            v.Name,
                            mdclFull.DeclSyn.ModuleName.Name),
						v.Pos,
                        mdclFull.DeclSyn.Pos
						);
					bRes = false;
				}
			}
            // check subdecl names for prefix
            foreach(IDecl subdcl in dclFB.SubDecls)
            {
                // All sub-declarations are reported as methods, whatever their kind, with the
                // module declaration as related position.
                if(StartsWithPrefix(subdcl.Name, stsPrefixes))
				{
					string stObjType = Strings.StdExt_Method;
					Error(args, string.Format(
                            Strings.StdExt_MemberStartsWithInstancePrefix_4,
							stObjType, 
                            dclFB.Name,
                            subdcl.Name,
                            mdclFull.DeclSyn.ModuleName.Name),
						subdcl.Pos,
                        mdclFull.DeclSyn.Pos
						);
					bRes = false;
				}
            }

			return bRes;
		}

        /// <summary>
        /// Attribute keys match ignoring case, and the search returns on the first match.
        /// </summary>
        private static bool HasAttr(IVar v, string stAttr)
        {
            foreach(IDeclAttrib att in v.Attributes)
            {
                if(GenH.StrEqCI(att.Key, stAttr)) return true;
            }
            return false;
        }

		private static bool StartsWithPrefix(string st, IEnumerable<string> prefixes)
		{
			foreach(string stPrefix in prefixes)
			{
				// InvariantCultureIgnoreCase makes "ac_x" match the prefix "AC_". An empty prefix
				// would match every name; GetUsedInstPrefixes skips empty strings before adding.
				if(st.StartsWith(stPrefix, StringComparison.InvariantCultureIgnoreCase)) return true;
			}
			return false;
		}

		private static IList<string> GetUsedInstPrefixes(IMDecl mdclFull)
		{
			List<string> res = new List<string>();
			
			// "AC_" is always reserved. When the declaration has no Slots section it is the only
			// prefix, and MetaData is not consulted.
			res.Add("AC_");
			
			bool bUseDefaultPrefix = false;
			
			ISec secSlots = MDH.GetSec(mdclFull, "Slots");
			if(secSlots == null) return res;
			foreach(IEntry e in secSlots.Entries)
			{
				ISec sec = e as ISec;
				if(sec == null) continue;
				if(GenH.StrEqCI(((IEntrySyn)sec.SecSyn).Name, "Slot") 
					|| GenH.StrEqCI(((IEntrySyn)sec.SecSyn).Name, "Slot_Multi"))
				{
                    // A slot without Inst_Prefix falls back to the module-wide prefix. An empty
                    // Inst_Prefix means the slot uses no prefix. Any other value is added once.
                    IDef inst_prefix = MDH.GetDef(sec, "Inst_Prefix");
                    string str = inst_prefix != null ? (string)inst_prefix.Value : null;

					if(str == null)
					{
						bUseDefaultPrefix = true;
						continue;
					}
					if(str.Length == 0) continue;
					AddIfMissing(res, str);
				}
			}
			
			ISec secMeta = MDH.GetSec(mdclFull, "MetaData");
			// The module-wide prefix is reserved only when some slot relies on it. It is
			// MetaData's Inst_Prefix if that is set, otherwise GenH.DEFAULT_INST_PREFIX, and
			// nothing if the chosen value is empty. It is also skipped when there is no MetaData
			// section.
			if(secMeta != null && bUseDefaultPrefix)
			{
                IDef inst_prefix = MDH.GetDef(secMeta, "Inst_Prefix");
				string st = inst_prefix != null ? (string)inst_prefix.Value : null;
				string stPrefix = st != null ? st : GenH.DEFAULT_INST_PREFIX;
				if(stPrefix.Length > 0)
				{
					AddIfMissing(res, stPrefix);
				}
			}

			return res;
		}

		/// <summary>
		/// This is a linear, case-insensitive membership test, so "In_" and "IN_" count as one
		/// prefix and the spelling seen first is kept.
		/// </summary>
		private static void AddIfMissing(List<string> sts, string st)
		{
		    bool bInList = false;
		    foreach(string stInList in sts)
		    {
		        if(GenH.StrEqCI(stInList, st)) bInList = true;
		    }
		    if(!bInList) sts.Add(st);
		}

        //--------------------------------------------------
        // MetaData Section spec

        private static ISecSpec MetaDataSpec()
        {
            // Desc, Category and both icon entries are mandatory. Inst_Prefix is read by
            // GetUsedInstPrefixes as the module-wide instance prefix.
            return SecOpt(
                    "MetaData", Fun.Tuple<string>("UPDATE"), false, CheckMetaData,
                    Fun.Tuple<IEntrySpec>(
                    // Desc is mandatory even with UPDATE modifier
                    DefMandText("Desc"),
                    DefMand("Category", DTCategoryPath.Instance),
                    DefMandImage("Icon_16"),
                    DefMandImage("Icon_32"),
                    DefOpt("Inst_Prefix", DTIdOrNothing.Instance),
                    DefOptText("Default_Inst_Name")));
        }

        private static bool CheckMetaData(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            bool bRes = true;

            // Desc is read from the source section, not the filled one. With UPDATE, the rule
            // passes only when Desc is written explicitly next to the modifier.
            IDef defDesc = MDH.GetDef(sec, "Desc");
            IDef defDefInstName = MDH.GetDef(sec, "Default_Inst_Name");

            // Desc must be set when UPDATE modifier is present
            if(MDH.HasModifier(sec.SecSyn, "UPDATE") 
                && defDesc == null)
            {
                string stError = string.Format(Strings.StdExt_DefMustBeUpdated_2, "MetaData", "Desc");
                Error(args, stError,
                        sec.SecSyn.Pos);
                bRes = false;
            }

            // Check existance of Text references
            CheckTextIfPresent(defDesc, args.Messages);
            CheckTextIfPresent(defDefInstName, args.Messages);

			// Category
			IDef defCat = MDH.GetDef(sec, "Category");
			if(defCat != null)
			{
				// each component may not contain '|'
				DPath path = (DPath)defCat.Value;
				// Each component that contains "|", CR or LF gives its own error at the Category
				// def, so a path with two such components yields two errors.
				foreach(string s in path.Components)
				{
					if(s.IndexOfAny(new char[]{'|', '\r', '\n'}) != -1)
					{
						Error(args, Strings.StdExt_CatCompInvChar, defCat.DefSyn.Pos);
						bRes = false;
					}
				}
			}

			// Name is obsolete
			IDef defName = MDH.GetDef(sec, "Name");
			// The obsolete Name and Collection defs only warn and do not clear bRes.
			if(defName != null)
			{
				Warning(args, "The definition 'Name' is obsolete", defName.DefSyn.Pos);
			}

			// Collection is obsolete
			IDef defCollec = MDH.GetDef(sec, "Collection");
			if(defCollec != null)
			{
				Warning(args, "The definition 'Collection' is obsolete, use 'Category' instead", defCollec.DefSyn.Pos);
			}

			// check if icon pools and entries exist
			CheckIconIfPresent(MDH.GetDef(sec, "Icon_16"), args.Messages);
			CheckIconIfPresent(MDH.GetDef(sec, "Icon_32"), args.Messages);			

			return bRes;
        }

        //--------------------------------------------------
        // Toplevel spec

        private static ISecSpec ToplevelSpec()
        {
            // Standard_Task targets are matched against EStandardTask names by CheckStandardTask.
            // Custom_Task targets name an FB method checked by CheckCustomTask. Priority must lie
            // between 0 and 31.
            return SecOpt(
                    "Toplevel", Fun.Tuple<string>("UPDATE"), false, CheckToplevel,
                    Fun.Tuple<IEntrySpec>(
                    DefOpt("GVL_Name", DTStringLit.Instance),
                    DefOpt("DisablePage_Toplevel", DTBoolFlag.Instance),
                    DefOpt("Default_Application", DTQId.Instance),
                    DefOpt("Default_POUPool", DTBoolFlag.Instance),
                    DefOpt("Pragmas", DTPragmaList.Instance),
                    SecOpt(
                            "Standard_Task", Fun.Tuple<string>("UPDATE"), true, CheckStandardTask,
                            Fun.Tuple<IEntrySpec>(
                            DefMand("Name", DTId.Instance),
                            DefMandText("Desc"),
                            DefMand("Flags", DTStdTaskFlags.Instance))
                          ),
                    SecOpt(
                            "Custom_Task", Fun.Tuple<string>("Update"), true, CheckCustomTask,
                            Fun.Tuple<IEntrySpec>(
                            DefMand("Priority", new DTSubrange(0, 31)),
                            DefMand("Interval", DTTime.Instance),
                            DefMand("Flags", DTCustomTaskFlags.Instance))
                          ))
                    );
        }

        private static bool CheckToplevel(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            bool bRes = true;

            IDef defDefApp = MDH.GetDef(secFull, "Default_Application");
            IDef defDefPoup = MDH.GetDef(secFull, "Default_POUPool");
            // Default_Application and Default_POUPool are mutually exclusive. The error points at
            // Default_Application, with Default_POUPool as related position.
            if(defDefApp != null && defDefPoup != null)
            {
                string stError = string.Format(Strings.StdExt_DefsMutuallyExclusive_2, "Default_Application", "Default_POUPool");
                Error(args, stError, defDefApp.DefSyn.Pos, defDefPoup.DefSyn.Pos);
                bRes = false;
            }

            // check validity of Default_Application
            DPath defaultApp;
            if(defDefApp != null)
            {
                defaultApp = (DPath)defDefApp.Value;
                // Default_Application must be a path with exactly two components. A path with one
                // component or three components is rejected.
                if(defaultApp.NumComponents != 2)
                {
                    Error(args, Strings.StdExt_DefAppName, defDefApp.DefSyn.Pos);
                    bRes = false;
                }
            }

            IDef defGVLName = MDH.GetDef(sec, "GVL_Name");
            if(defGVLName != null)
            {
                // check for valid project names
                string stGVLName = GenH.GetGVLName((string)defGVLName.Value, "a");
				// The GVL name from the source section is expanded through GenH.GetGVLName, and
				// the result must be a valid IEC identifier.
				if(!CompileInfo.Singleton.IsIECIdentifier(stGVLName))
                {
                    Error(args, Strings.StdExt_GVLNameInvalid, defGVLName.DefSyn.Pos);
                    bRes = false;
                }
            }

			// check if there is any task and collect the I/O tasks
			bool bTaskSecPresent = false;
			List<ISec> secsIOTask = new List<ISec>();
			// Flags are read from the filled task sections and default to no flags when missing. A
			// task without the IoTask flag still counts as a task.
			foreach(ISec secTask in MDH.GetSecs(secFull.Entries, "Standard_Task"))
			{
				bTaskSecPresent = true;
				EModuleStandardTaskFlags flags = MDH.GetDefOptVal<EModuleStandardTaskFlags>(secTask, "Flags", (EModuleStandardTaskFlags)0);
				if((flags & EModuleStandardTaskFlags.IoTask) != 0)
					secsIOTask.Add(secTask);
			}
			foreach(ISec secCustomTask in MDH.GetSecs(secFull.Entries, "Custom_Task"))
			{
				bTaskSecPresent = true;
				EModuleCustomTaskFlags flags = MDH.GetDefOptVal<EModuleCustomTaskFlags>(secCustomTask, "Flags", (EModuleCustomTaskFlags)0);
				if((flags & EModuleCustomTaskFlags.IoTask) != 0)
					secsIOTask.Add(secCustomTask);
			}

			// There must be at least one task and exactly one I/O task
			if(!bTaskSecPresent)
			{
				// Exactly one IO task is required. No task at all, tasks without the IoTask flag,
				// and two or more IoTask tasks each give one error. For duplicates the second task
				// is reported with the first as related, and any later ones are not listed.
				string stError = Strings.StdExt_NoTaskDefined;
				Error(args, stError, sec.SecSyn.Pos);
				bRes = false;
			}
			else if(secsIOTask.Count == 0)
			{
				string stError = Strings.StdExt_NoIoTaskDefined;
				Error(args, stError, sec.SecSyn.Pos);
				bRes = false;
			}
			else if(secsIOTask.Count > 1)
			{
				string stError = Strings.StdExt_MoreThanOneIoTask;
				Error(args, stError, secsIOTask[1].SecSyn.Pos, secsIOTask[0].SecSyn.Pos);
				bRes = false;
			}

			return bRes;
		}

		private static bool CheckStandardTask(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
		{
			// check the def Target of the section
			string stTaskName = sec.SecSyn.Target;
			bool bFound = false;
			// Task names match EStandardTask names ignoring case, and the error lists all valid
			// names. The Desc text is checked even after a mismatch, and the result reflects only
			// whether the name was found.
			foreach(string s in Enum.GetNames(typeof(EStandardTask)))
			{
				if(GenH.StrEqCI(s, stTaskName))
				{
					bFound = true;
					break;
				}
			}
			if(!bFound)
			{
				string stError = string.Format(Strings.StdExt_InvStdTaskPrio_2, stTaskName, 
					ListH.ToStr(Enum.GetNames(typeof(EStandardTask))));
				Error(args, stError, sec.SecSyn.Pos);
			}
			CheckTextIfPresent(MDH.GetDef(sec, "Desc"), args.Messages);
			return bFound;
		}

		private static bool CheckCustomTask(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
		{
			bool bRes = true;
			// check def Value
			if(!MDH.HasUpdateOrHide(sec.SecSyn))
			{
				// The method lookup runs only for sections without UPDATE or HIDE. The target must
				// name a method of the implementing FB that takes no arguments, and each case has
				// its own error.
				IDecl dclFB = mdclFull.ImplementedBy;
				string stMethodName = sec.SecSyn.Target;
				IDecl dclMethod = GenH.FindMethod(dclFB, stMethodName);
				if(dclMethod == null)
				{
					string stError = string.Format(Strings.StdExt_MethodNotFound_2, dclFB.Name, stMethodName);
					Error(args, stError, sec.SecSyn.Pos, dclFB.Pos);
					bRes = false;
				}
				else if(GenH.MethodHasArguments(dclMethod))
				{
					string stError = string.Format(Strings.StdExt_MethodHasArgs_2, dclFB.Name, dclMethod.Name);
					Error(args, stError, sec.SecSyn.Pos, dclMethod.Pos);
					bRes = false;
				}
			}
			return bRes;
		}

        //--------------------------------------------------
        // Slots spec

        private static ISecSpec SlotsSpec()
        {
            // Slot and Slot_Multi share most entries. Slot_Multi adds the mandatory Var_Count and
            // Cardinality. Slot adds DefaultModule and DefaultName. Default_Allocation is
            // untargeted under Slot and targeted under Slot_Multi.
            return SecOpt(
                    "Slots", Fun.Tuple<string>("UPDATE"), false, CheckSlots,
                    Fun.Tuple<IEntrySpec>(
                    SecOpt(
                            "Slot", Fun.Tuple<string>("UPDATE", "HIDE"), true, CheckSlot,
                            Fun.Tuple<IEntrySpec>(
                            DefMandVar("Variable"),
                            DefMandText("Role"),
                            DefMand("Type", DTSlotType.Instance),
                            DefOpt("Inst_Prefix", DTIdOrNothing.Instance),
                            DefOpt("Optional", DTBoolFlag.Instance),
                            DefOpt("Pragmas", DTPragmaList.Instance),
                            DefOptText("Default_Inst_Name"),
                            DefOpt("DefaultModule", DTQId.Instance),
                            DefOpt("DefaultName", DTId.Instance),
                            SecOpt(
                                    "Default_Allocation", Fun.Tuple<string>("UPDATE", "HIDE"), false, CheckDefaultAllocation,
                                    Fun.Tuple<IEntrySpec>(
                                    DefMand("Module_Name", DTQId.Instance),
                                    DefMand("Instance_Name", DTId.Instance))
                                  ))
                          ),
                    SecOpt(
                            "Slot_Multi", Fun.Tuple<string>("UPDATE", "HIDE"), true, CheckSlotMulti,
                            Fun.Tuple<IEntrySpec>(
                            DefMandVar("Variable"),
                            DefMandVar("Var_Count"),
                            DefMandText("Role"),
                            DefMand("Cardinality", DTCard.Instance),
                            DefMand("Type", DTSlotType.Instance),
                            DefOpt("Inst_Prefix", DTIdOrNothing.Instance),
                            DefOpt("Pragmas", DTPragmaList.Instance),
                            DefOptText("Default_Inst_Name"),
                            SecOpt(
                                    "Default_Allocation", Fun.Tuple<string>("UPDATE", "HIDE"), true, CheckDefaultAllocation,
                                    Fun.Tuple<IEntrySpec>(
                                    DefMand("Module_Name", DTQId.Instance),
                                    DefMand("Instance_Name", DTId.Instance))
                                  ))
                          ))
                    );
        }

        private static bool CheckSlots(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            bool bRes = true;

            // Check unique DefaultName and Default_Allocation.Instance_Name
            Dictionary<string, IDef> dictDefaultNames = new Dictionary<string, IDef>(
                StringComparer.InvariantCultureIgnoreCase);
            
            // 1. single slots
            foreach(ISec slotSec in MDH.GetSecs(secFull.Entries, "Slot"))
            {
                // Slot DefaultName values and Slot_Multi Default_Allocation Instance_Name values
                // share one case-insensitive namespace. A Slot named "Motor" and an allocation
                // "MOTOR" collide, and the later one is reported with the first as related.
                IDef defDefName = MDH.GetDef(slotSec, "DefaultName");
                if(defDefName != null)
                {
                    string stDefName = (string)defDefName.Value;
                    if(dictDefaultNames.ContainsKey(stDefName))
                    {
                        string stError = string.Format(Strings.StdExt_DuplicateDefName_1, stDefName);
                        Error(args, stError, defDefName.DefSyn.Pos, dictDefaultNames[stDefName].DefSyn.Pos);
                        bRes = false;
                    }
                    else
                    {
                        dictDefaultNames.Add(stDefName, defDefName);
                    }
                }
            }
            // 2. multi slots
            foreach(ISec slotSec in MDH.GetSecs(secFull.Entries, "Slot_Multi"))
            {
                foreach(ISec slotAllocSec in MDH.GetSecs(slotSec.Entries, "Default_Allocation"))
                {
                    IDef defInstName = MDH.GetDef(slotAllocSec, "Instance_Name");
                    // Instance_Name is mandatory in Default_Allocation, so its value is read and
                    // cast to string without a null test.
                    string stInstName = (string)defInstName.Value;
                    if(dictDefaultNames.ContainsKey(stInstName))
                    {
                        string stError = string.Format(Strings.StdExt_DuplicateInstName_1, stInstName);
                        Error(args, stError, defInstName.DefSyn.Pos, dictDefaultNames[stInstName].DefSyn.Pos);
                        bRes = false;
                    }
                    else
                    {
                        dictDefaultNames.Add(stInstName, defInstName);
                    }
                }
            }

			// check unique slot ids
			Dictionary<string, ISec> dictIds = new Dictionary<string, ISec>(
				StringComparer.InvariantCultureIgnoreCase);
			// Slot ids are the section targets and must be unique across Slot and Slot_Multi
			// together, ignoring case. Other entries in Slots are skipped.
			foreach(IEntry e in secFull.Entries)
			{
				ISec secSlot = e as ISec;
				if(secSlot == null) continue;
				if(!GenH.StrEqCI(((IEntrySyn)secSlot.SecSyn).Name, "Slot") 
					&& !GenH.StrEqCI(((IEntrySyn)secSlot.SecSyn).Name, "Slot_Multi"))
					continue;

				if(dictIds.ContainsKey(secSlot.SecSyn.Target))
				{
					string stError = string.Format(Strings.StdExt_DuplicateSlodId_1, secSlot.SecSyn.Target);
					Error(args, stError, sec.SecSyn.Pos, dictIds[secSlot.SecSyn.Target].SecSyn.Pos);
					bRes = false;
				}
				else
				{
					dictIds.Add(secSlot.SecSyn.Target, secSlot);
				}
			}
			return bRes;
        }

		private static bool CheckSlot(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
		{
            // The common slot checks run first and their result is kept. After that, DefaultModule
            // and DefaultName must appear together, and a DefaultModule that is present is also
            // resolved through CheckDefaultModule.
            bool bRes = CheckSlotCommon(args, mdcl, mdclFull, sec, secFull, false);
			// If both, Module and Name, are given, Module must exist, Name must be a valid id and Module is not
			// a reference to another slot (e.g. slot type != em_ref.Instance)

			IDef defDefMod = MDH.GetDef(secFull, "DefaultModule");
			IDef defDefName = MDH.GetDef(secFull, "DefaultName");
			IDef defType = MDH.GetDef(secFull, "Type");
			// At most one of these three pair errors is reported, tested in this order: name
			// without module, module without name, invalid name. The invalid-name error is placed
			// at the DefaultModule def.
			if(defDefName != null && defDefMod == null)
			{
				Error(args, Strings.StdExt_DefModuleNameWithoudDefModule,
					defDefName.DefSyn.Pos);
				bRes = false;
			}
			else if(defDefName == null && defDefMod != null)
			{
				Error(args, Strings.StdExt_DefModuleWithoutName,
					defDefMod.DefSyn.Pos);
				bRes = false;
			}
            else if(defDefName != null && !GenH.IsValidModuleName((string)defDefName.Value))
			{
				string stError = string.Format(Strings.StdExt_InvalidDefModuleName_1,
                                               defDefName.Value);
				Error(args, stError, defDefMod.DefSyn.Pos);
				bRes = false;
			}
            // A slot of type Reference may not name a default module. This is tested independently
            // of the pair checks above.
            if(defDefMod != null && (ESlotOwnership)defType.Value == ESlotOwnership.Reference)
			{
				string stError = Strings.StdExt_DefModuleForRef;
				Error(args, stError, defDefMod.DefSyn.Pos);
				bRes = false;
			}

			if(defDefMod != null)
			{
                bRes = CheckDefaultModule(args, mdcl, defDefMod) && bRes;
			}

			return bRes;
		}

        private static bool CheckDefaultModule(IAnalyzerArgs args, IMDecl mdcl, IDef defDefModuleName)
        {
            bool bRes = true;
            // defModuleName is valid
            DPath defModuleName = (DPath)defDefModuleName.Value;

            // check referenced project name valid
            ILibManItem lib;
            // The module path is resolved to a library handle and a module name. A failure to
            // analyze the path reports at the def and returns false at once.
            Pair<int, string>? projMod = MDeclAnalyzer.AnalyzeModulePath(mdcl.DeclSyn.Pos.ProjectHandle,
                                                                         defModuleName,
                                                                         out lib);
            if(!projMod.HasValue)
            {
                string stError = string.Format(Strings.StdExt_DefModuleLibNotFound_1, defModuleName);
                Error(args, stError, defDefModuleName.DefSyn.Pos);
                return false;
            }

            DPath dpLib = null;
            // The library's namespace in the project is prefixed to the module name to form the
            // full name. An ArgumentException from the lookup counts as a namespace that was not
            // found.
            try
            {
                dpLib = LibH.GetNamespaceFromLibHandle(((AnalyzerArgs)args).ProjectHandle, 
                                                       Guid.Empty,
                                                       projMod.Value.first);
            }
            catch(ArgumentException)
            {
                dpLib = null;
            }
            if(dpLib == null)
            {
                string stError = string.Format(Strings.StdExt_DefModLibNotFoundInProj, defModuleName, lib.Name);
                Error(args, stError, defDefModuleName.DefSyn.Pos);
                return false;
            }
            string stFqModuleName = (dpLib + projMod.Value.second).ToString();

            // check if module is in repository
            IModuleRepository2 repository = args.Repository as IModuleRepository2;
            // The repository test is skipped when args.Repository is not an IModuleRepository2.
            // Otherwise the full name must be among AllModulePathes.
            if(repository != null && !repository.AllModulePathes.Contains(stFqModuleName))
            {
                string stError = string.Format(Strings.Err_Check_DefaultModuleMissing, stFqModuleName);
                Error(args, stError, defDefModuleName.DefSyn.Pos);
                return false;
            }
            return bRes;
        }

        private static bool CheckSlotMulti(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            // Var_Count is taken from the source section, so it is checked only when it is written
            // explicitly. An empty chain from CheckVarCount marks failure.
            bool bRes = CheckSlotCommon(args, mdcl, mdclFull, sec, secFull, true);

            // check Var_Count
            IDef defVarCount = MDH.GetDef(sec, "Var_Count");
            if(defVarCount != null)
            {
                bRes = (CheckVarCount(args, mdclFull, defVarCount).Count == 0 ? false : true) && bRes;
            }

            // Check number of Default_Allocation secs <= Cardinality max number
            IDef defCard = MDH.GetDef(secFull, "Cardinality");
            Pair<int, int> crd = (Pair<int, int>)defCard.Value;
            int nAllocSecs = MDH.GetSecs(secFull.Entries, "Default_Allocation").Count();
            // A Cardinality maximum of 0 disables the limit. For example, Cardinality (1, 4) with
            // five Default_Allocation sections reports 5 against 4.
            if(crd.second != 0 && nAllocSecs > crd.second)
            {
                string stError = string.Format(Strings.StdExt_TooManyDefAllocs_2, nAllocSecs, crd.second);
                Error(args, stError, sec.SecSyn.Pos);
                bRes = false;
            }

            // Check for Type==reference with some Default_Alloc
            IDef defType = MDH.GetDef(secFull, "Type");
            // A Reference multi slot may not carry any Default_Allocation. The error is placed at
            // the first allocation only.
            if(nAllocSecs != 0 && (ESlotOwnership)defType.Value == ESlotOwnership.Reference)
            {
                Error(args, Strings.StdExt_DefModuleForRef,
                    MDH.GetSecs(secFull.Entries, "Default_Allocation").First().SecSyn.Pos);
                bRes = false;
            }

            return bRes;
        }

        private static bool CheckDefaultAllocation(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            bool bRes = true;

            // defInstanceName is valid
            IDef defInstanceName = MDH.GetDef(secFull, "Instance_Name");
            // The instance name must be a valid module name. The module path is checked as well,
            // even when the name fails, so both errors can appear.
            if(!GenH.IsValidModuleName((string)defInstanceName.Value))
            {
                string stError = string.Format(Strings.StdExt_InvalidDefModuleName_1, (string)defInstanceName.Value);
                Error(args, stError, defInstanceName.DefSyn.Pos);
                bRes = false;
            }

            IDef defModuleName = MDH.GetDef(secFull, "Module_Name");
            bRes = CheckDefaultModule(args, mdcl, defModuleName) && bRes;

            return bRes;
        }

        /// <summary>
        /// Returns the access chain to the count variable, or an empty sequence after reporting an
        /// error, so callers treat an empty result as failure. The last chain element holds the
        /// variable itself, which must have an integral type.
        /// </summary>
        private static IList<Pair<IDecl, IVar>> CheckVarCount(IAnalyzerArgs args, IMDecl mdcl, IDef defVarCount)
        {
            IDecl dclFB = mdcl.ImplementedBy;
            IInstanceAccess varCount = (IInstanceAccess)defVarCount.Value;
            IList<Pair<IDecl, IVar>> chain = MDH.FindInputVarP(args.CompileInfo, dclFB, varCount);
            IVar var = chain.Count == 0 ? null : chain.Last().second;
            if(var == null)
            {
                string stError = string.Format(Strings.StdExt_VarInputNotFound_2, varCount, dclFB.Name);
                Error(args, stError, defVarCount.DefSyn.Pos, dclFB.Pos);
                return Fun.Tuple<Pair<IDecl, IVar>>();
            }
            if(!args.CompileInfo.IsIntegralType(var.Type))
            {
                string stError = string.Format(Strings.StdExt_VarNotIntegral_2, dclFB.Name, varCount);
                Error(args, stError, defVarCount.DefSyn.Pos, var.Pos);
                return Fun.Tuple<Pair<IDecl, IVar>>();
            }
            return chain;
        }

        /// <summary>
        /// For a multi slot the variable is dereferenced, so it must be a pointer to an interface;
        /// for a single slot the variable itself must be an interface. A missing variable ends the
        /// check at once, while type errors still let the text and Reference checks run.
        /// </summary>
        private static bool CheckSlotCommon(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull, bool bIsMultiSlot)
        {
            // Check general and explicit data
            // get declaration interface data
            IDecl dclFB = mdclFull.ImplementedBy;
            // get referenced variable name
            IInstanceAccess varPath = GetVarPath(args, secFull);
            // Variable is an element of FBInterface or a path to a property of interface variable?
            // Variable type must be in Object ....
            IVar vRef = MDH.FindInputVar(args.CompileInfo, dclFB, varPath);
            if (vRef == null)
            {
				string stError = string.Format(Strings.StdExt_VarInputNotFound_2, varPath, dclFB.Name);
				Error(args, stError, sec.SecSyn.Pos, dclFB.Pos);
				return false;
			}
			bool bRes = true;
            IIECType tVarPath = (bIsMultiSlot ? MDH.DeRef(vRef.Type) : vRef.Type);
            // A null type after dereferencing is reported as a pointer-type error that shows the
            // variable's declared type name.
            if (tVarPath == null)
			{
                string stError = string.Format(Strings.StdExt_VarWrongType_4, 
                    dclFB.Name, varPath, Strings.StdExt_PointerType, vRef.Type.Name);
                Error(args, stError, sec.SecSyn.Pos, vRef.Pos);
				bRes = false;
			}
			else if(!args.CompileInfo.IsInterfaceType(tVarPath))
			{
				string stError = string.Format(Strings.StdExt_VarWrongType_4, 
					dclFB.Name, varPath, Strings.StdExt_InterfaceType, tVarPath.Name);
				Error(args, stError, sec.SecSyn.Pos, vRef.Pos);
				bRes = false;
			}

			// Role and Default_Inst_Name are GVL_STId
			CheckTextIfPresent(MDH.GetDef(sec, "Role"), args.Messages);
            CheckTextIfPresent(MDH.GetDef(sec, "Default_Inst_Name"), args.Messages);

			// defs not applying for type==slot
			IDef defType = MDH.GetDef(secFull, "Type");
			IDef defInstPrefix = MDH.GetDef(secFull, "Inst_Prefix");
            if(defInstPrefix != null && (ESlotOwnership)defType.Value == ESlotOwnership.Reference)
			{
				string stError = string.Format(Strings.StdExt_DefNotApplicableForSlots_2, 
                    ((IEntry)defInstPrefix).EntrySyn.Name, defType.Value);
				Error(args, stError, defInstPrefix.DefSyn.Pos);
				bRes = false;
			}
			IDef defPragmas = MDH.GetDef(secFull, "Pragmas");
            if(defPragmas != null && (ESlotOwnership)defType.Value == ESlotOwnership.Reference)
			{
				string stError = string.Format(Strings.StdExt_DefNotApplicableForSlots_2, 
                    ((IEntry)defPragmas).EntrySyn.Name, defType.Value);
				Error(args, stError, defPragmas.DefSyn.Pos);
				bRes = false;
			}
			return bRes;
		}

		private static IInstanceAccess GetVarPath(IAnalyzerArgs args, ISec sec)
		{
			// Reads the mandatory Variable def as an instance access. The args parameter is not
			// used.
			return (IInstanceAccess)MDH.GetDefVal<IInstanceAccess>(sec, "Variable");
		}

        //--------------------------------------------------
        // Parameters spec

        private static ISecSpec ParametersSpec()
        {
            // The Parameters container itself is not checked. All rules apply per Param section
            // through CheckParam.
            return SecOpt(
                    "Parameters", Fun.Tuple<string>("UPDATE"), false, NoCheck,
                    Fun.Tuple<IEntrySpec>(
                    SecOpt(
                            "Param", Fun.Tuple<string>("UPDATE", "HIDE"), true, CheckParam,
                            Fun.Tuple<IEntrySpec>(
                            DefMandVar("Variable"),
                            DefMandText("Name"),
                            DefMandText("Desc"),
                            DefOpt("Default", DTLiteral.Instance),
						DefOpt("Min", DTLiteral.Instance),
						DefOpt("Max", DTLiteral.Instance))
                          ))
                    );
        }

        /// <summary>Check the general validity of a declaration section.</summary>
        /// <param name="args">The analyzer args.</param>
        /// <param name="mdcl">The not filled module declaration.</param>
        /// <param name="mdclFull">The filled module declaration.</param>
        /// <param name="sec">The declaration section.</param>
        /// <param name="secFull">The filled declaration section.</param>
        /// <returns><c>true</c> if the section is valid, <c>false</c> otherwise.</returns>
        private static bool CheckParam(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            // Resolves the Variable path to an access chain. Its last element gives the variable
            // and the declaration holding it, which the initial-value lookup needs. An empty chain
            // leaves both null.
            IInstanceAccess varPath = GetVarPath(args, secFull);
            IDecl dclFB = mdclFull.ImplementedBy;
            IList<Pair<IDecl, IVar>> chain = MDH.FindInputVarP(args.CompileInfo, dclFB, varPath);
            Pair<IDecl, IVar> chainMember = new Pair<IDecl, IVar>(null, null);
            IVar var = null;
            if(chain.Count != 0)
            {
                chainMember = chain.Last();
                var = chainMember.second;
            }
            string stRawDefault = null; // The raw value of parameter (default or min or max)
            // Sections without UPDATE or HIDE get the interface checks, and any failure there
            // returns immediately. With UPDATE or HIDE, stRawDefault stays null while var may
            // still be set from the chain.
            if(!MDH.HasUpdateOrHide(sec.SecSyn))
            {
                // Check the general declaration data

                // 1. Variable is a SimpleType
                // Variable is an element of FBInterface or a path to a property of interface variable?
                if(var == null)
                {
                    string stError = string.Format(Strings.StdExt_VarInputNotFound_2, varPath, dclFB.Name);
                    Error(args, stError, sec.SecSyn.Pos, dclFB.Pos);
                    return false;
                }
                if(!args.CompileInfo.IsPrimitiveType(var.Type.Name)
                    && !args.CompileInfo.IsEnumType(dclFB, var.Type.Name))
				{
					string stError = string.Format(Strings.StdExt_VarWrongType_4, dclFB.Name, varPath, Strings.StdExt_PrimitiveOrEnumType, var.Type.Name);
					Error(args, stError, sec.SecSyn.Pos, var.Pos);
					return false;
				}
				// Variable must have an initial value
				string stReason = null;
				// The variable's initial value is fetched as literal text. A null result fails
				// with the given reason, or with a generic no-initial-value text when the reason
				// is empty.
				stRawDefault = CompileInfo.GetInitialValueLit(dclFB, ((object)varPath).ToString(), chainMember, out stReason);
				if(stRawDefault == null) // no inital value found
				{
					if(stReason == "") stReason = Strings.CompileInfo_NoInitialValue;
					string stError = string.Format(Strings.StdExt_VarGenericMsg_3, dclFB.Name, varPath, stReason);
					Error(args, stError, sec.SecSyn.Pos, var.Pos);
					return false;				
				}

                // 1a. check default value
                if(!args.CompileInfo.IsValidLiteral(dclFB, stRawDefault, var.Type.Name))
                {
					// The initial value must be a valid literal of the variable type and a
					// constant expression. It is then normalized to an IEC literal, and the range
					// check at the end uses that normalized form.
					string stError = string.Format(Strings.StdExt_ParamInitValInvalid_3, dclFB.Name, varPath, stRawDefault);
					Error(args, stError, sec.SecSyn.Pos, var.Pos);
                    return false;
                }
				// 1d. check if literal is constant
				if(!((ICompileInfo2)args.CompileInfo).IsConstantExpression(dclFB, stRawDefault))
				{
					string stError = string.Format(Strings.StdExt_ParamInitValInvalid_3, dclFB.Name, varPath, stRawDefault);
					Error(args, stError, sec.SecSyn.Pos, var.Pos);
                    return false;
				}
				// 1e. convert to IEC literal
                stRawDefault = CompileInfo.FromConstantExpressionToIEC(dclFB, stRawDefault, var.Type.Name, var.Type.LMMType.Class);
                if(stRawDefault == null)
                {
					string stError = string.Format(Strings.StdExt_ParamInitValInvalid_3, dclFB.Name, varPath, stRawDefault);
					Error(args, stError, sec.SecSyn.Pos, var.Pos);
                    return false;
                }
			}

            // Check the explicit declaration data

            // 1. Name
            CheckTextIfPresent(MDH.GetDef(sec, "Name"), args.Messages);
            // 2. Description
            CheckTextIfPresent(MDH.GetDef(sec, "Desc"), args.Messages);

            bool bRes = true;
			
            // 3. Default - validity check
            string stValToUse = null;
            // From here on, errors only clear bRes, so all explicit entries get checked. A Default
            // that is not a direct literal but is a constant expression is converted to an IEC
            // literal into stValToUse. This is the only place stValToUse is filled.
            IDef defDefault = MDH.GetDef(secFull, "Default");
            if(defDefault != null && var != null)
            {
                if(!args.CompileInfo.IsValidLiteral(dclFB, (string)defDefault.Value, var.Type.Name))
				{
					if(!((ICompileInfo2)args.CompileInfo).IsConstantExpression(dclFB, (string)defDefault.Value))
					{
						string stError = string.Format(Strings.StdExt_VarInvalidDefault_3, dclFB.Name, varPath, var.Type.Name);
						Error(args, stError, defDefault.DefSyn.Pos, var.Pos);
						bRes = false;
					}
					else
					{
						stValToUse = CompileInfo.FromConstantExpressionToIEC(dclFB, (string)defDefault.Value, var.Type.Name, var.Type.LMMType.Class);
						if(stValToUse == null)
						{
							string stError = string.Format(Strings.StdExt_VarInvalidDefault_3, dclFB.Name, varPath, var.Type.Name);
							Error(args, stError, defDefault.DefSyn.Pos, var.Pos);
							bRes = false;
						}
					}
				}
			}
			// 4. Maximum - validity check
			IDef defMax = MDH.GetDef(secFull, "Max");
            // Max and Min each pass when they are a valid literal or a constant expression. Each
            // invalid one gives its own error at its def.
            if(defMax != null && var != null)
			{
				if(!args.CompileInfo.IsValidLiteral(dclFB, (string)defMax.Value, var.Type.Name)
					&& !((ICompileInfo2)args.CompileInfo).IsConstantExpression(dclFB, (string)defMax.Value))
				{
					string stError = string.Format(Strings.StdExt_VarInvalidMax_3, dclFB.Name, varPath, var.Type.Name);
					Error(args, stError, defMax.DefSyn.Pos, var.Pos);
					bRes = false;
				}
			}
			// 5. Min - validity check
			IDef defMin = MDH.GetDef(secFull, "Min");
            if(defMin != null && var != null)
			{
				if(!args.CompileInfo.IsValidLiteral(dclFB, (string)defMin.Value, var.Type.Name)
					&& !((ICompileInfo2)args.CompileInfo).IsConstantExpression(dclFB, (string)defMin.Value))
				{
					string stError = string.Format(Strings.StdExt_VarInvalidMin_3, dclFB.Name, varPath, var.Type.Name);
					Error(args, stError, defMin.DefSyn.Pos, var.Pos);
					bRes = false;
				}
			}


			// if min or max is present it must be a numeric- or time-type
			if((defMin != null || defMax != null) && var != null
				&& (!TypeH.IsNumeric(var.Type.LMMType.Class) && !TypeH.IsTime(var.Type.LMMType.Class)))
			{
				// Limits are allowed only for numeric or time types. The error points at Min when
				// present, otherwise at Max.
				string stError = string.Format(Strings.StdExt_VarMinMaxOnlyNumeric);
				Error(args, stError, (defMin != null ? defMin : defMax).DefSyn.Pos, var.Pos);
				bRes = false;
			}

			// check defaults in limits
			if(!bRes || var == null) return bRes;
			// The limit comparisons run only when every earlier check passed and the variable was
			// found.
			string stMsg = "";

			// 1. make sure all values are given as IEC literals

            // Test for Max/Min
            string stMaxLit = null;
            string stMinLit = null;
            // Max and Min are converted to IEC literals so that TypeH compares values of one form.
            // A failed conversion reports and leaves that literal null, which then skips the Min
            // <= Max test.
            if(defMax != null)
			{
                stMaxLit = CompileInfo.FromConstantExpressionToIEC(dclFB, (string)defMax.Value, var.Type.Name, var.Type.LMMType.Class);
				if(stMaxLit == null)
				{
					string stError = string.Format(Strings.StdExt_VarInvalidMax_3, dclFB.Name, varPath, var.Type.Name);
					Error(args, stError, defMax.DefSyn.Pos, var.Pos);
					bRes = false;
				}
			}
			if(defMin != null)
			{
                stMinLit = CompileInfo.FromConstantExpressionToIEC(dclFB, (string)defMin.Value, var.Type.Name, var.Type.LMMType.Class);
				if(stMinLit == null)
				{
					string stError = string.Format(Strings.StdExt_VarInvalidMin_3, dclFB.Name, varPath, var.Type.Name);
					Error(args, stError, defMin.DefSyn.Pos, var.Pos);
					bRes = false;
				}
			}
            // Test for Min <= Max
            if(stMaxLit != null && stMinLit != null)
            {
                stMsg = "";
                // IsMinMaxInLimits can return detail through stMsg, which is appended after ": "
                // when it is not empty.
                if(!TypeH.IsMinMaxInLimits(stMaxLit, stMinLit, var.Type.Name, ref stMsg))
                {
                    string stError = Strings.StdExt_LimitsNotCorrect + (stMsg != string.Empty ? ": " + stMsg : string.Empty);
                    Error(args, stError, sec.SecSyn.Pos, var.Pos);
                    bRes = false;
                }
            }

			// check if default value is min respect max
			stValToUse = (stValToUse != null ? stValToUse : stRawDefault);

			// The value tested is stValToUse when the constant-expression path ran, otherwise the
			// initial value. Either limit may be null when its def is absent or failed to convert.
			// Types that are neither numeric nor time are not range-checked.
			if(stValToUse != null)
			{
				if(TypeH.IsNumeric(var.Type.LMMType.Class)
					|| TypeH.IsTime(var.Type.LMMType.Class))
				{
					stMsg = "";
					if(!TypeH.IsValueInLimits(stValToUse, stMinLit, stMaxLit, var.Type.LMMType.Class, out stMsg))
					{
						string stError = Strings.StdExt_InitialNotInLimit + (stMsg != string.Empty ? ": " + stMsg : string.Empty);
						Error(args, stError, sec.SecSyn.Pos, var.Pos);
						bRes = false;
					}
				}
			}
			return bRes;
		}

        //--------------------------------------------------
        // IO

        private static ISecSpec IoSpec()
        {
            // Input and Output have identical entries. UpdateInTask is validated separately by
            // CheckIoTasks from CheckAll.
            return SecOpt(
                    "Io", Fun.Tuple<string>("UPDATE"), false, CheckIos,
                    Fun.Tuple<IEntrySpec>(
                    SecOpt(
                            "Input", Fun.Tuple<string>("UPDATE", "HIDE"), true, CheckIoInput,
                            Fun.Tuple<IEntrySpec>(
                            DefMandVar("Variable"),
                            DefMandText("Name"),
                            DefMandText("Desc"),
                            DefOpt("UpdateInTask", DTTaskRef.Instance))
                            ),
                    SecOpt(
                            "Output", Fun.Tuple<string>("UPDATE", "HIDE"), true, CheckIoOutput,
                            Fun.Tuple<IEntrySpec>(
                            DefMandVar("Variable"),
                            DefMandText("Name"),
                            DefMandText("Desc"),
                            DefOpt("UpdateInTask", DTTaskRef.Instance))
                            ))
                    );
        }

        private static bool CheckIos(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            bool bRes = true;

			// check unique ids
			Dictionary<string, ISec> dictIds = new Dictionary<string, ISec>(
				StringComparer.InvariantCultureIgnoreCase);
			// IO ids are the section targets and must be unique across Input and Output together,
			// ignoring case. Other entries are skipped.
			foreach(IEntry e in secFull.Entries)
			{
				ISec secIo = e as ISec;
				if(secIo == null) continue;
				if(!GenH.StrEqCI(((IEntrySyn)secIo.SecSyn).Name, "Input") 
					&& !GenH.StrEqCI(((IEntrySyn)secIo.SecSyn).Name, "Output"))
					continue;

				if(dictIds.ContainsKey(secIo.SecSyn.Target))
				{
					string stError = string.Format(Strings.StdExt_DuplicateIoId_1, secIo.SecSyn.Target);
					Error(args, stError, sec.SecSyn.Pos, dictIds[secIo.SecSyn.Target].SecSyn.Pos);
					bRes = false;
				}
				else
				{
					dictIds.Add(secIo.SecSyn.Target, secIo);
				}
			}
            return bRes;
        }

        private static bool CheckIoInput(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            // These wrappers only choose the direction. An input searches the VAR_INPUT section
            // and an output the VAR_OUTPUT section.
            return CheckIoCommon(args, mdclFull.ImplementedBy, sec, secFull, true);
        }

        private static bool CheckIoOutput(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            return CheckIoCommon(args, mdclFull.ImplementedBy, sec, secFull, false);
        }

        private static bool CheckIoCommon(IAnalyzerArgs args, IDecl dclFB, ISec sec, ISec secFull, bool bIsInput)
        {
			// Check the general declaration validity
			bool bRes = true;
			// The variable lookup runs only without UPDATE or HIDE. The variable must exist in the
			// chosen section and have a primitive or enum type.
			if(!MDH.HasUpdateOrHide(sec.SecSyn))
			{
				IInstanceAccess varPath = GetVarPath(args, secFull);
				IList<Pair<IDecl, IVar>> chain =
                    CompileInfo.FindVarP(args.CompileInfo,
                    dclFB,
                    (bIsInput ? CompileInfo.EVarSection.var_input : CompileInfo.EVarSection.var_output),
                    varPath);
                Pair<IDecl, IVar> chainMember = new Pair<IDecl, IVar>(null, null);
                IVar var = null;
                if(chain.Count != 0)
                {
                    chainMember = Fun.Last(chain);
                    var = chainMember.second;
                }
				if(var == null)
				{
					string stVarInpOutp = bIsInput ? Strings.StdExt_Input : Strings.StdExt_Output;
					string stError = string.Format(Strings.StdExt_VarNotFound_3,
						stVarInpOutp, dclFB.Name, varPath);
					Error(args, stError, sec.SecSyn.Pos, dclFB.Pos);
					bRes = false;
				}
				else if(!args.CompileInfo.IsPrimitiveType(var.Type.Name)
					&& !args.CompileInfo.IsEnumType(dclFB, var.Type.Name))
				{
					string stError = string.Format(Strings.StdExt_VarWrongType_4,
						dclFB.Name, varPath, Strings.StdExt_PrimitiveOrEnumType, var.Type.Name);
					Error(args, stError, sec.SecSyn.Pos, var.Pos);
					bRes = false;
				}
				else
				{
                    string stError;
					// A null initial value is accepted only when no reason comes back. A value
					// that is found is validated as a literal in the context of chainMember.first,
					// the declaration that owns the variable, which can differ from the FB when
					// the path runs through a member.
					string stInitVal = CompileInfo.GetInitialValueLit(dclFB, ((object)varPath).ToString(), chainMember, out stError);
					if(stInitVal == null && stError != "") // initial value is valid then it may be null, when enum with no id assigned
					{
						string stAtom = string.Format(Strings.StdExt_VarCouldNotDetermineInitVal_2,
							dclFB.Name, varPath);
						Error(args, stAtom, sec.SecSyn.Pos, var.Pos);
						bRes = false;
					}
					else if(stInitVal != null && !args.CompileInfo.IsValidLiteral(chainMember.first, stInitVal, var.Type.Name))
					{
						string stAtom = string.Format(Strings.StdExt_VarWrongInitVal_3,
							dclFB.Name, varPath, stInitVal);
						Error(args, stAtom, sec.SecSyn.Pos, var.Pos);
						bRes = false;
					}
				}
			}

			// Checks for explicit data
			CheckTextIfPresent(MDH.GetDef(sec, "Name"), args.Messages);
			CheckTextIfPresent(MDH.GetDef(sec, "Desc"), args.Messages);

			return bRes;
        }

        private static ISecSpec VarArraysSpec()
        {
            // VarArray sections accept no modifiers, which is why CheckVarArray's HasUpdateOrHide
            // test is always false for them in source written to this grammar.
            return
                SecOpt(
                    "VarArrays", Fun.Tuple<string>("UPDATE"), false, CheckVarArrays,
                        Fun.Tuple<IEntrySpec>(
                        SecOpt(
                                "VarArray", Fun.Tuple<string>(), true, CheckVarArray,
                                    Fun.Tuple<IEntrySpec>(
                                    DefMandVar("Variable"),
                                    DefMandVar("Var_Count"),
                                    DefOpt("Inst_Name", DTStringLit.Instance),
                                    DefOpt("Pragmas", DTPragmaList.Instance))
                              ))
                      );
        }

        private static bool CheckVarArrays(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            bool bRes = true;

			// check unique Inst_Name defs VARIABLEPATH
            Dictionary<string, IDef> dictDefaultNames = new Dictionary<string, IDef>(
                StringComparer.InvariantCultureIgnoreCase);

            foreach(ISec varArraySec in MDH.GetSecs(secFull.Entries, "VarArray"))
            {
                IDef defInstName = MDH.GetDef(varArraySec, "Inst_Name");
				// The uniqueness test skips empty names and names containing %VARIABLEPATH% in any
				// case, such as "Arr_%VariablePath%". Any other names collide when they are equal
				// ignoring case.
				string stInstName = MDH.GetDefOptVal<string>(defInstName, "");
				string stUpperInst = stInstName.ToUpperInvariant();
				if(stUpperInst == "" || stUpperInst.Contains("%VARIABLEPATH%"))
					continue; // no need to check on non unique name

                if(dictDefaultNames.ContainsKey(stInstName))
                {
                    string stError = string.Format(Strings.StdExt_DuplicateInstName_1, stInstName);
                    Error(args, stError, defInstName.DefSyn.Pos, dictDefaultNames[stInstName].DefSyn.Pos);
                    bRes = false;
                }
                else
                {
                    dictDefaultNames.Add(stInstName, defInstName);
                }
            }
            return bRes;
        }

		private static bool CheckVarArray(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
		{
			bool bRes = true;
			// Var: Must be present. The FBVar to reference. Each FBVarPath may be referenced at most once.
			// Var_Count: The var holding the array dimension.
			
			// check variables if sec has def update
			IDecl dclFB = mdclFull.ImplementedBy;
			// The variable must be a pointer to a non-pointer type. For example, POINTER TO INT
			// passes, while INT or POINTER TO POINTER TO INT fails.
			if(!MDH.HasUpdateOrHide(sec.SecSyn))
			{
				IInstanceAccess varPath = GetVarPath(args, secFull);
				IVar varRef = MDH.FindInputVar(args.CompileInfo, dclFB, varPath);
				if(varRef == null)
				{
					string stError = string.Format(Strings.StdExt_VarInputNotFound_2, varPath, dclFB.Name);
					Error(args, stError, sec.SecSyn.Pos, dclFB.Pos);
					bRes = false;
				}
				else
				{
					// type must be a pointer to a non pointer type
					if(!(varRef.Type is IIECPointerType) || MDH.DeRef(varRef.Type) is IIECPointerType)
					{
						Error(args, Strings.StdExt_ExpectedPointerToT, sec.SecSyn.Pos, varRef.Pos);
						bRes = false;
					}
				}
			}

			// check arraysizevar (if present)
			IDef defVarCount = MDH.GetDef(sec, "Var_Count");
			// Var_Count is taken from the source section and resolved through CheckVarCount, and
			// an empty chain marks failure.
			if(defVarCount != null)
			{
                IList<Pair<IDecl, IVar>> chain = CheckVarCount(args, mdcl, defVarCount);
                if(chain.Count == 0) bRes = false;
            }
			return bRes;
		}

        private static ISecSpec InstRefsSpec()
        {
            // InstRef and InstRef_Multi mirror Slot and Slot_Multi. The multi form adds a
            // mandatory Var_Count and Cardinality.
            return SecOpt(
                    "InstRefs", Fun.Tuple<string>("UPDATE"), false, CheckInstRefs,
                    Fun.Tuple<IEntrySpec>(
                    SecOpt(
                            "InstRef", Fun.Tuple<string>("UPDATE", "HIDE"), true, CheckInstRef,
                            Fun.Tuple<IEntrySpec>(
                            DefMandVar("Variable"),
                            DefMandText("Desc"),
                            DefOpt("Optional", DTBoolFlag.Instance))
                          ),
                    SecOpt(
                            "InstRef_Multi", Fun.Tuple<string>("UPDATE", "HIDE"), true, CheckInstRefMulti,
                            Fun.Tuple<IEntrySpec>(
                            DefMandVar("Variable"),
                            DefMandVar("Var_Count"),
                            DefMandText("Desc"),
                            DefMand("Cardinality", DTCard.Instance))
                          ))
                    );
        }

        private static bool CheckInstRefs(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
			bool bRes = true;

			// check unique references
			Dictionary<string, ISec> dictIds = new Dictionary<string, ISec>(
				StringComparer.InvariantCultureIgnoreCase);
			// Instance-ref ids are the section targets and must be unique across InstRef and
			// InstRef_Multi together, ignoring case.
			foreach(IEntry e in secFull.Entries)
			{
				ISec secInstRef = e as ISec;
				if(secInstRef == null) continue;
				if(!GenH.StrEqCI(((IEntrySyn)secInstRef.SecSyn).Name, "InstRef") 
					&& !GenH.StrEqCI(((IEntrySyn)secInstRef.SecSyn).Name, "InstRef_Multi"))
					continue;

				if(dictIds.ContainsKey(secInstRef.SecSyn.Target))
				{
					string stError = string.Format(Strings.StdExt_DuplicateInstRef_1, secInstRef.SecSyn.Target);
					Error(args, stError, sec.SecSyn.Pos, dictIds[secInstRef.SecSyn.Target].SecSyn.Pos);
					bRes = false;
				}
				else
				{
					dictIds.Add(secInstRef.SecSyn.Target, secInstRef);
				}
			}
            return bRes;
        }

        private static bool CheckInstRef(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            return CheckInstRefCommon(args, mdcl, mdclFull, sec, secFull, false);
        }

        private static bool CheckInstRefMulti(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            // The multi form adds the Var_Count check on top of the common variable checks. Both
            // results are combined so that both sets of messages appear.
            bool bRes = CheckInstRefCommon(args, mdcl, mdclFull, sec, secFull, true);

            // for multi instref Var_Count must be present and integral type
            IDef defVarCount = MDH.GetDef(sec, "Var_Count");
            if(defVarCount != null)
            {
                bRes = (CheckVarCount(args, mdcl, defVarCount).Count == 0 ? false : true) && bRes;
            }
            return bRes;
        }

        private static bool CheckInstRefCommon(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull, bool bIsMulti)
        {
            bool bRes = true;
            ICompileInfo ci = args.CompileInfo;
			// Variable checks run only without UPDATE or HIDE. A multi reference is dereferenced
			// first, like a multi slot, and the Desc text is checked in every case.
			if(!MDH.HasUpdateOrHide(sec.SecSyn))
			{
				IDecl dclFB = mdclFull.ImplementedBy;
				// get referenced variable name
				IInstanceAccess varPath = GetVarPath(args, secFull);
                // Variable is an element of FBInterface or a path to a property of interface variable?
                IVar var = MDH.FindInputVar(args.CompileInfo, dclFB, varPath);
                if(var == null)
                {
    				string stError = string.Format(Strings.StdExt_VarInputNotFound_2, varPath, dclFB.Name);
					Error(args, stError, sec.SecSyn.Pos, dclFB.Pos);
                    return false;
                }
                // Variable type must be in Object ....
                IIECType tVarPath = (bIsMulti ? MDH.DeRef(var.Type) : var.Type);
				// A null type after dereferencing is a pointer-type error. Otherwise the type must
				// be an interface, or a pointer to an FB or struct type.
				if(tVarPath == null)
				{
					string stError = string.Format(Strings.StdExt_VarWrongType_4, 
						dclFB.Name, varPath, Strings.StdExt_PointerType, var.Type.Name);
					Error(args, stError, sec.SecSyn.Pos, var.Pos);
					bRes = false;
				}
                else if (!ci.IsInterfaceType(tVarPath))
				{
					// allow also = pointer to Struct or FB:  FBType* myFB
					// -> if this is the case, accessing myFB[index] returns a
					// simple reference to myFB and optimizes the expression to a no-op
					// (the address of FB expression stays the same). This can be used by
					// a macrogen to write out a generic. 
					//
					// Example: 'SingleInstRef = ^MyStruct'
					// In application: FbWithInstRef(&myArrStruct) results in Generic.Evaluate()
					// being transformed to: Generic.Evaluate(&myArrStruct[0], 1)
					if(!(tVarPath is IECPointerType) || !ci.IsFBOrStructType(MDH.DeRef(tVarPath)))
					{
						string stError = string.Format(Strings.StdExt_ExpectedPointerToT_3, 
							dclFB.Name, varPath, tVarPath.Name);
						Error(args, stError, sec.SecSyn.Pos, var.Pos);
						bRes = false;
					}
				}

			}
			// checks for explicit data
			CheckTextIfPresent(MDH.GetDef(sec, "Desc"), args.Messages);
			return bRes;
        }

        private static ISecSpec ConstraintsSpec()
        {
            return SecOpt(
                    "Constraints", Fun.Tuple<string>("UPDATE"), false, CheckConstraints,
                        Fun.Tuple<IEntrySpec>(
                        DefOptDecl("Referenced_By"))
                    );
        }

        private static bool CheckConstraints(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            IDef defRefBy = MDH.GetDef(sec, "Referenced_By");
            // Referenced_By is resolved in the project and object GUID of the FB's own declaration
            // position. It must name an interface declaration, and anything else, including
            // nothing found, fails.
            if(defRefBy != null)
            {
                DPath dp = (DPath)defRefBy.Value;
                // Reference must be resolved at module deployment
                ISourcePos posModDecl = mdclFull.ImplementedBy.Pos; // from here we have the lib's GUID, which is not known in the declaration
                IDecl dcl = args.CompileInfo.FindDeclaration(posModDecl.ProjectHandle, posModDecl.ObjectGuid, dp.ToString());
                if(dcl == null || dcl.DeclType != EDeclType.Interface)
                {
                    Error(args, Strings.StdExt_ExpectedInterfaceType, defRefBy.DefSyn.Pos);
                    return false;
                }
            }
            return true;
        }

        private static ISecSpec VisuSpec()
        {
            return SecOpt(
                    "Visu", Fun.Tuple<string>("UPDATE"), false, CheckVisu,
                        Fun.Tuple<IEntrySpec>(
                        DefOptVisuList("Embedded"),
                        DefOptVisuList("Page"),
                        DefOpt("Toplevel_Tab", DTBoolFlag.Instance))
                    );
        }

        private static bool CheckVisu(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            bool bRes = true;
            IDecl dclFB = mdclFull.ImplementedBy;
            IDef defPage = MDH.GetDef(secFull, "Page");
            IDef defEmbedded = MDH.GetDef(secFull, "Embedded");
            // A missing Page or Embedded def is treated as an empty list of visu names.
            List<string> visuPageNames = MDH.GetDefOptVal<List<string>>(defPage, new List<string>());
            List<string> visuEmbeddedNames = MDH.GetDefOptVal<List<string>>(defEmbedded, new List<string>());

            VisuChecker visuChecker = new VisuChecker();

            // 1. page visus
            foreach(string visuName in visuPageNames)
            {
				// The %PAGE_VISU% placeholder may not appear among page visus. Each occurrence
				// reports at the Page def and is skipped.
				if(GenH.StrEqCI("%PAGE_VISU%", visuName))
				{
					string stError = string.Format(Strings.StdExt_VisuPlaceHolder_1, "%PAGE_VISU%");
					Error(args, stError, defPage.DefSyn.Pos);
					bRes = false;
					continue;
				}
				// GetMaxConnections is bound to the filled declaration, so CheckPageVisu can ask
				// for the maximum connection count of a slot id.
				if(!visuChecker.CheckPageVisu(dclFB, 
					Fun.Bind1st<IMDecl, string, int>(GetMaxConnections, mdclFull),
                    visuName, 
                    defPage.DefSyn.Pos,
                    args.Messages))
                    bRes = false;
            }

            // 2. embedded visus
            foreach(string visuName in visuEmbeddedNames)
            {
				// In the embedded list the placeholder is allowed only if at least one page visu
				// is declared. Even then it is not passed to CheckEmbeddedVisu.
				if(GenH.StrEqCI("%PAGE_VISU%", visuName) && visuPageNames.Count == 0)
				{
					string stError = string.Format(Strings.StdExt_VisuPalceholderWithoutPage_1, "%PAGE_VISU%");
					Error(args, stError, defEmbedded.DefSyn.Pos);
					bRes = false;
					continue;
				}
				if(!visuChecker.CheckEmbeddedVisu(dclFB, visuName, defEmbedded.DefSyn.Pos, args.CompileInfo, args.Messages))
					bRes = false;
            }
            return bRes;
        }

        /// <summary>
        /// A Slot id gives 1, and a Slot_Multi id gives its Cardinality maximum, which is 0 when
        /// that maximum is unlimited under CheckSlotMulti's rule. An unknown id or a missing Slots
        /// section gives -1. Single slots are searched first, ignoring case.
        /// </summary>
        private static int GetMaxConnections(IMDecl mdcl, string stSlotId)
        {
            ISec secSlots = MDH.GetSec(mdcl, "Slots");
            if(secSlots != null)
            {
                foreach(ISec secSlot in MDH.GetSecs(secSlots.Entries, "Slot"))
                {
                    if(GenH.StrEqCI(stSlotId, secSlot.SecSyn.Target))
                    {
                        return 1;
                    }
                }
                foreach(ISec secSlotMulti in MDH.GetSecs(secSlots.Entries, "Slot_Multi"))
                {
                    if(GenH.StrEqCI(stSlotId, secSlotMulti.SecSyn.Target))
                    {
                        Pair<int, int> card = MDH.GetDefVal<Pair<int, int>>(secSlotMulti, "Cardinality");
                        return card.second;
                    }
                }
            }
            return -1;
        }

        private static ISecSpec ProxySpec()
        {
            // MirrorVar sections use the dummy checker. Their real checks run once per Proxy from
            // CheckProxy through CheckMirrorVar, after the FB has been confirmed.
            return SecOpt(
                    "Proxies", Fun.Tuple<string>("UPDATE"), false, NoCheck,
                        Fun.Tuple<IEntrySpec>(
                        SecOpt(
                                "Proxy", Fun.Tuple<string>("UPDATE"), true, CheckProxy,
                                    Fun.Tuple<IEntrySpec>(
                                    DefMandDecl("FB"),
                                    SecOpt(
                                            "MirrorVar", Fun.Tuple<string>("UPDATE"), true, CheckMirrorVarDummy,
                                                Fun.Tuple<IEntrySpec>(
                                                DefMandVar("Variable"))
                                                ))
                                ))
                    );
        }

        /// <summary>
        /// Accepts every MirrorVar section, because CheckProxy validates them through
        /// CheckMirrorVar.
        /// </summary>
        private static bool CheckMirrorVarDummy(
			IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec secProxy, ISec secFullProxy)
        {
            return true;
        }

		/// <summary>
		/// Relies on CheckProxy having confirmed that the FB def names an FB declaration, since
		/// dclFBProxy is used without a null test. Every MirrorVar path must exist in both the
		/// proxy FB and the module FB, with equal type names ignoring case, and both types must be
		/// primitive.
		/// </summary>
		private static bool CheckMirrorVar(
			IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec secProxy, ISec secFullProxy)
		{
			ICompileInfo ci = args.CompileInfo;
			ISourcePos pos = mdclFull.DeclSyn.Pos;
			IDef defFB = MDH.GetDef(secFullProxy, "FB");
			string fbStr = ((DPath)defFB.Value).ToString();
			// FB must be derived from other FB
			IDecl dclFBProxy = ci.FindDeclaration(pos.ProjectHandle, pos.ObjectGuid, fbStr);

			IDecl dclFBMod = mdclFull.ImplementedBy;
			bool bRes = true;
			foreach(ISec secMV in MDH.GetSecs(secFullProxy.Entries, "MirrorVar"))
			{
				IInstanceAccess varPath = MDH.GetDefOptVal<IInstanceAccess>(secMV, "Variable", null);
				if(varPath == null)
				{
					string msg = Strings.Err_Check_InvalidVarAccess;
					args.Messages.Add(new Msg(ELogSeverity.Error, msg, secMV.SecSyn.Pos));
					bRes = false;
					continue;
				}
				IVar varProxy = MDH.FindAnyVar(ci, dclFBProxy, varPath);
				IVar varModule = MDH.FindAnyVar(ci, dclFBMod, varPath);
				// A path missing in either FB reports and skips the type checks for that
				// MirrorVar. The type mismatch and the two primitive-type checks can all report
				// together.
				if(varProxy == null)
				{
					string msg = string.Format(Strings.Err_Check_ProxyNoProxyVar_2, 
						((object)varPath).ToString(), dclFBProxy.Name);
					args.Messages.Add(new Msg(ELogSeverity.Error, msg, secMV.SecSyn.Pos));
					bRes = false;
					continue;
				}
				if(varModule == null)
				{
					string msg = string.Format(Strings.Err_Check_ProxyNoModuleVar_2,
						((object)varPath).ToString(), dclFBMod.Name);
					args.Messages.Add(new Msg(ELogSeverity.Error, msg, secMV.SecSyn.Pos));
					bRes = false;
					continue;
				}
				if(!GenH.StrEqCI(varProxy.Type.Name, varModule.Type.Name))
				{
					string msg = string.Format(Strings.Err_Check_ProxyVarsDiffType_1,
						((object)varPath).ToString());
					args.Messages.Add(new Msg(ELogSeverity.Error, msg, secMV.SecSyn.Pos));
					bRes = false;
				}
				if(!ci.IsPrimitiveType(varProxy.Type.Name))
				{
					string msg = string.Format(Strings.Err_Check_ProxyProxVarOnlyPrimitve_1,
						((object)varPath).ToString());
					args.Messages.Add(new Msg(ELogSeverity.Error, msg, secMV.SecSyn.Pos));
					bRes = false;
				}
				if(!ci.IsPrimitiveType(varModule.Type.Name))
				{
					string msg = string.Format(Strings.Err_Check_ProxyModVarOnlyPrimitve_1,
						((object)varPath).ToString());
					args.Messages.Add(new Msg(ELogSeverity.Error, msg, secMV.SecSyn.Pos));
					bRes = false;
				}
			}
			return bRes;
		}

        private static bool CheckProxy(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
			ICompileInfo ci = args.CompileInfo;
			ISourcePos pos = mdclFull.DeclSyn.Pos;
			IDef defFB = MDH.GetDef(secFull, "FB");
			string fbStr = ((DPath)defFB.Value).ToString();
			// FB must be derived from other FB
			IDecl dclFBProxy = ci.FindDeclaration(pos.ProjectHandle, pos.ObjectGuid, fbStr);
			// The FB def must resolve, in the module's project and object, to an FB declaration.
			// Otherwise the proxy checks stop here.
			if(dclFBProxy == null || dclFBProxy.DeclType != EDeclType.FB)
			{
				string msg = string.Format(Strings.Err_Check_ProxyFBNotFound_1, fbStr);
				args.Messages.Add(new Msg(ELogSeverity.Error, msg, defFB.DefSyn.Pos));
				return false;
			}
			bool bRes = true;

			// ensure that the derived FB implements IBaseInstance but not IModule
			int hModuleBaseLib = LibH.GetModuleBaseLibHandle(args.CompileInfo);
			// A handle of -1 means the module base library could not be found. IBaseInstance and
			// IModule are looked up in that library and must both be interfaces.
			if(hModuleBaseLib == -1)
			{
				string msg = Strings.Err_Check_ACModuleBaseNotFoundInPool;
				args.Messages.Add(new Msg(ELogSeverity.Error, msg, defFB.DefSyn.Pos));
				return false;
			}
			IDecl dclIBaseInstance = ci.FindDeclaration(hModuleBaseLib, Guid.Empty, "IBaseInstance");
			if(dclIBaseInstance == null || dclIBaseInstance.DeclType != EDeclType.Interface)
			{
				string msg = Strings.Err_Check_IBaseInstanceNotFound;
				args.Messages.Add(new Msg(ELogSeverity.Error, msg, defFB.DefSyn.Pos));
				return false;
			}
			IDecl dclIModule = ci.FindDeclaration(hModuleBaseLib, Guid.Empty, "IModule");
			if(dclIModule == null || dclIModule.DeclType != EDeclType.Interface)
			{
				string msg = Strings.Err_Check_IModuleNotFound;
				args.Messages.Add(new Msg(ELogSeverity.Error, msg, defFB.DefSyn.Pos));
				return false;
			}
			// The proxy FB must implement IBaseInstance but not IModule. Each violation adds an
			// error plus a related info at the FB, and both can occur together.
			if(!ci.ImplementsInterface(dclFBProxy, dclIBaseInstance))
			{
				string msg = string.Format(Strings.Err_Check_ProxyFBDoesNotImplementIBaseInstance_1, fbStr);
				args.Messages.Add(new Msg(ELogSeverity.Error, msg, defFB.DefSyn.Pos));
				args.Messages.Add(new Msg(ELogSeverity.Info, Strings.Inf_RelatedMessage, dclFBProxy.Pos));
				bRes = false;
			}
			if(ci.ImplementsInterface(dclFBProxy, dclIModule))
			{
				string msg = string.Format(Strings.Err_Check_ProxyFBDoesImplementIModule_1, fbStr);
				args.Messages.Add(new Msg(ELogSeverity.Error, msg, defFB.DefSyn.Pos));
				args.Messages.Add(new Msg(ELogSeverity.Info, Strings.Inf_RelatedMessage, dclFBProxy.Pos));
				bRes = false;
			}

			// proxy FB must have SetProxyIdentification(ByteArray, dwTypeId, dwInstId, MEnv)
			bRes = CheckSetProxyIdentification(dclFBProxy, defFB.DefSyn.Pos, args.Messages) && bRes;
			// check MirroVar
			bRes = CheckMirrorVar(args, mdcl, mdclFull, sec, secFull) && bRes;

            return bRes;
        }

		private static bool CheckSetProxyIdentification(
			IDecl dclFB, ISourcePos pos, IList<IMsg> msgs)
		{
			IDecl dclMeth = null;
			// The method must take pointer to BYTE, two UDINT and pointer to MEnv, with no further
			// inputs or outputs listed. dclMeth receives the method found, for the error position.
			EMethodCheckRes methRes = GenH.HasMethodWithSignature(dclFB,
				"SetProxyIdentification",
				Fun.Tuple(
					"POINTER TO BYTE",
					"UDINT",
					"UDINT",
					"POINTER TO MEnv"),
				new string[] { },
					new string[] { },
				out dclMeth);

			// Any result other than OK or MethodNotFound is reported as a wrong signature at the
			// found method. The order of the case labels has no effect in C#.
			switch(methRes)
			{
				case EMethodCheckRes.MethodNotFound:
					{
						string msg = string.Format(Strings.Err_Check_ProxyFBNoSetIdentification_1,
							dclFB.Name);
						msgs.Add(new Msg(ELogSeverity.Error, msg, pos));
						msgs.Add(new Msg(ELogSeverity.Info, Strings.Inf_RelatedMessage, dclFB.Pos));
						return false;
					}
				default:
					{
						string msg = string.Format(Strings.Err_Check_ProxyFBSetIdentificationWrongSignature_1,
							dclFB.Name);
						msgs.Add(new Msg(ELogSeverity.Error, msg, pos));
						msgs.Add(new Msg(ELogSeverity.Info, Strings.Inf_RelatedMessage, dclMeth.Pos));
						return false;
					}
				case EMethodCheckRes.OK:
					break;
			}
			return true;
		}

        private static ISecSpec DevGenSpec()
        {
            // Each Device section allows an Identification, Wildcard or FlexibleWildcard
            // subsection and an optional Parent. The Parameters, IOMapping and InstRefMapping
            // sections are siblings of Device, each with its own checker.
            return SecOpt(
                    "DeviceGenerator", Fun.Tuple<string>("UPDATE"), false, NoCheck,
                        Fun.Tuple<IEntrySpec>(
                        SecOpt(
                                "Device", Fun.Tuple<string>("UPDATE"), true, CheckDevice,
                                Fun.Tuple<IEntrySpec>(
                                SecOpt(
                                        "Identification", Fun.Tuple<string>("UPDATE"), false, CheckDeviceId,
                                            Fun.Tuple<IEntrySpec>(
                                            DefMand("Type", DTStringLit.Instance),
                                            DefMand("ID", DTStringLit.Instance),
                                            DefMand("Version", DTStringLit.Instance),
                                            DefOpt("ModuleID", DTStringLit.Instance))
                                        ),
                                SecOpt(
                                    "Wildcard", Fun.Tuple<string>("UPDATE"), true, CheckDeviceWildcard,
                                        Fun.Tuple<IEntrySpec>(
                                        DefMandText("Desc"))
                                    ),
                                SecOpt(
                                    "FlexibleWildcard", Fun.Tuple<string>("UPDATE"), true, CheckDeviceFlexibleWildcard,
                                        Fun.Tuple<IEntrySpec>(
                                        DefMandText("Desc"),
                                        DefMand("Maximum", DTLiteral.Instance))
                                    ),
                                    DefOpt("Parent", DTId.Instance))
                                ),
                             SecOpt(
                                "Parameters", Fun.Tuple<string>("UPDATE"), true, CheckDeviceParameters,
                                    Fun.Tuple<IEntrySpec>(
                                    SecOpt(
                                        "SetParameter", Fun.Tuple<string>("UPDATE"), true, CheckDeviceSetParameter,
                                            Fun.Tuple<IEntrySpec>(
                                            DefMand("ParameterID", DTStringLit.Instance),
                                            DefMand("ElemPath", DTStringLit.Instance),
                                            DefMand("Value", DTStringLit.Instance),
                                            DefOpt("ConnectorID", DTStringLit.Instance))
                                         ),
                                    SecOpt("AddParameter", Fun.Tuple<string>("UPDATE"), true, CheckDeviceAddParameter,
                                            Fun.Tuple<IEntrySpec>(
                                            DefMand("ParameterID", DTStringLit.Instance),
                                            DefOpt("ConnectorID", DTStringLit.Instance),
                                            DefMand("ParameterName", DTStringLit.Instance),
                                            DefMand("ParameterType", DTStringLit.Instance))
                                    ))
                                ),
                             SecOpt(
                                "IOMapping", Fun.Tuple<string>("UPDATE"), true, CheckIOMapping,
                                    Fun.Tuple<IEntrySpec>(
                                    SecOpt("Connect", Fun.Tuple<string>("UPDATE"), false, CheckIOConnect,
                                            Fun.Tuple<IEntrySpec>(
                                            DefMand("ParameterID", DTStringLit.Instance),
                                            DefMand("ElemPath", DTStringLit.Instance),
                                            DefOpt("ConnectorID", DTStringLit.Instance))
                                        ),
                                    SecOpt("Demand", Fun.Tuple<string>("UPDATE"), false, CheckIODemand,
                                            Fun.Tuple<IEntrySpec>(
                                            DefMandText("Desc"),
                                            DefMand("Properties", DTIdList.Instance))
                                    ),
                                                    DefOpt("Parent", DTId.Instance))
                                ),
                             SecOpt(
                                "InstRefMapping", Fun.Tuple<string>("UPDATE"), true, CheckInstRefMapping,
                                                Fun.Tuple<IEntrySpec>(
                                                SecOpt(
                                                        "Demand", Fun.Tuple<string>("UPDATE"), false, CheckInstRefDemand,
                                                            Fun.Tuple<IEntrySpec>(
                                                            DefMandText("Desc"),
                                                            DefMand("Properties", DTIdList.Instance))
                                                        ),
                                                    DefOpt("Parent", DTId.Instance))
                                ))
                    );
        }

        private static bool CheckDeviceParameters(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, 
                                                       ISec sec, ISec secFull)
        {
            return true;
        }

        private static bool CheckDeviceAddParameter(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull,
                                                    ISec sec, ISec secFull)
        {
            return CheckParameter(args, mdcl, mdclFull, sec, secFull);
            
        }

        private static bool CheckDeviceSetParameter(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull,
                                                    ISec sec, ISec secFull)
        {
            return CheckParameter(args, mdcl, mdclFull, sec, secFull);
        }



        private static bool CheckDeviceId(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull,
                                                         ISec sec, ISec secFull)
        {
            bool bRes = true; 
            IDef defType = MDH.GetDef(secFull, "Type");
            // Type must parse as an int. A parse failure reports the exception message at the Type
            // def, leaves iType at 0 and continues with the repository lookup.
            int iType = 0;
            try
            {
                iType = int.Parse((string)defType.Value);
            }
            catch(Exception exc)
            {
                bRes = false;
                args.Messages.Add(new Msg(ELogSeverity.Error, exc.Message, defType.DefSyn.Pos));
            }
            
            string version  = MDH.GetDefVal<string>(secFull, "Version");
            string id       = MDH.GetDefVal<string>(secFull, "ID");
            string moduleId = MDH.GetDefOptVal<string>(secFull, "ModuleID", null);

            IDeviceIdentification devId = null;
            
            // A Version of "*" in any case is replaced by the newest known version for the type
            // and id. A ModuleID that is present switches to a module identification.
            if(moduleId != null)
            {
                devId = DGH.DeviceRepository.CreateModuleIdentification(iType, id,
                                                                      (GenH.StrEqCI(version, "*")) 
                                                                      ? DGH.NewestDeviceVersion(iType, id)
                                                                      : version,
                                                                      moduleId); 
            }
            else
            {
                 devId = DGH.DeviceRepository.CreateDeviceIdentification(iType, id,
                                                                      (GenH.StrEqCI(version, "*")) 
                                                                       ? DGH.NewestDeviceVersion(iType, id)
                                                                       : version); 
            }

            // The device must exist in the device repository. Otherwise the error names the Device
            // target.
            if(DGH.DeviceRepository.GetDevice(devId) == null)
            {
                bRes = false;
                args.Messages.Add(new Msg(ELogSeverity.Error, string.Format(Strings.DevGen_Err_DevNotInRepository_1,
                                                                             secFull.SecSyn.Target),
                                                              sec.SecSyn.Pos));
            }
            return bRes;
        }
   
        private static bool CheckDevice(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull,
                                                               ISec sec, ISec secFull)
        {
            bool bRes = true;
            // These flags record which of Identification, Wildcard and FlexibleWildcard are
            // present. More than one kind present is an error, for example Identification plus
            // Wildcard.
            bool[] bSecsPresent = new bool[] { !Fun.IsEmpty(MDH.GetSecs(secFull.Entries, "Identification")),
                                    !Fun.IsEmpty(MDH.GetSecs(secFull.Entries, "Wildcard")),
                                    !Fun.IsEmpty(MDH.GetSecs(secFull.Entries, "FlexibleWildcard"))};

            if(Fun.Count(Fun.Filter<bool>(bPresent => bPresent, bSecsPresent)) > 1)
            {
                   bRes = false;
                   args.Messages.Add(new Msg(ELogSeverity.Error, string.Format(Strings.DevGen_Err_NotIdAndWildPossible_1,
                                                                                secFull.SecSyn.Target),
                                                                 sec.SecSyn.Pos));
            }

            // Each kind may also occur at most once, and each repeated kind adds its own error.
            // The IsEmpty test is implied by a count above 1.
            if(!Fun.IsEmpty(MDH.GetSecs(secFull.Entries, "Wildcard")) && 
                Fun.Count(MDH.GetSecs(secFull.Entries, "Wildcard")) > 1)
            {
                   bRes = false;
                   args.Messages.Add(new Msg(ELogSeverity.Error, Strings.DevGen_Err_ToManyWildcardSections,
                                                                 sec.SecSyn.Pos));
            }

            if(!Fun.IsEmpty(MDH.GetSecs(secFull.Entries, "Identification")) && 
                Fun.Count(MDH.GetSecs(secFull.Entries, "Identification")) > 1)
            {
                   bRes = false;
                   args.Messages.Add(new Msg(ELogSeverity.Error, Strings.DevGen_Err_ToManyIdSections,
                                                                 sec.SecSyn.Pos));
            }
            
            if(!Fun.IsEmpty(MDH.GetSecs(secFull.Entries, "FlexibleWildcard")) && 
                Fun.Count(MDH.GetSecs(secFull.Entries, "FlexibleWildcard")) > 1)
            {
                   bRes = false;
                   args.Messages.Add(new Msg(ELogSeverity.Error, Strings.DevGen_Err_ToManyFlexiWildcards,
                                                                 sec.SecSyn.Pos));
            }

            return bRes;
        }

        #region generated code parameter check    

        private static bool CheckIOConnect(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            return CheckParameter(args, mdcl, mdclFull, sec, secFull);         
        }



        /// <summary>
        /// ParameterID must parse as long and an optional ConnectorID as int. defParameterId is
        /// switched to ConnectorID before that parse, so the exception message lands at whichever
        /// def failed. For example, ConnectorID "1x" reports a FormatException there, and
        /// "3000000000" reports an OverflowException.
        /// </summary>
        private static bool CheckParameter(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            bool bRes = true;
            IDef defParameterId = MDH.GetDef(secFull, "ParameterID");
            try
            {
                long.Parse((string)defParameterId.Value);
                defParameterId = MDH.GetDef(secFull, "ConnectorID");
                if(defParameterId != null)
                {
                    int.Parse((string)defParameterId.Value);
                }
            }
            catch(Exception exc)
            {
                bRes = false;
                args.Messages.Add(new Msg(ELogSeverity.Error, exc.Message, defParameterId.DefSyn.Pos));
            }
            return bRes;
        }

        private static bool CheckIOMapping(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            bool bRes = true;
            bool bExisting = false;
            // The IOMapping target must match the target of an Input or Output section, ignoring
            // case.
            ISec secIO = MDH.GetSec(mdclFull, "IO");
            if(secIO != null)
            {
                foreach(ISec IOSec in Fun.Join(MDH.GetSecs(secIO.Entries, "Input"),
                                               MDH.GetSecs(secIO.Entries, "Output")))
                {
                    if(GenH.StrEqCI(IOSec.SecSyn.Target, secFull.SecSyn.Target))
                    {
                        bExisting = true;
                        break;
                    }
                }
            }
            
            if(!bExisting)
            {
                bRes = false;
                args.Messages.Add(new Msg(ELogSeverity.Error, string.Format(Strings.DevGen_Err_NoIOChannelFound_1,
                                                                            secFull.SecSyn.Target),
                                                              sec.SecSyn.Pos));
            }



            // Connect and Demand are mutually exclusive within one IOMapping.
            if(MDH.GetSec(secFull.Entries, "Connect") != null &&
               MDH.GetSec(secFull.Entries, "Demand") != null)
            {
                bRes = false;
                args.Messages.Add(new Msg(ELogSeverity.Error, string.Format(Strings.DevGen_Err_NotConnectAndDemandPossible_1,
                                                                           secFull.SecSyn.Target),
                                                              sec.SecSyn.Pos));
                
            }
            return bRes;
        }

        

        private static bool CheckIODemand(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            return true;
        }

        private static bool CheckInstRefMapping(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            bool bRes = true;
            bool bExisting = false;
            // The InstRefMapping target must match the target of an InstRef section; InstRef_Multi
            // sections are not searched.
            ISec secInRef = MDH.GetSec(mdclFull, "InstRefs");
            if(secInRef != null)
            {
                foreach(ISec IOSec in Fun.Join(MDH.GetSecs(secInRef.Entries, "InstRef")))
                {
                    if(GenH.StrEqCI(IOSec.SecSyn.Target, secFull.SecSyn.Target))
                    {
                        bExisting = true;
                        break;
                    }
                }
            }

            if(!bExisting)
            {
                bRes = false;
                args.Messages.Add(new Msg(ELogSeverity.Error, string.Format(Strings.DevGen_Err_NoInstRefFound_1,
                                                                             secFull.SecSyn.Target),
                                                              sec.SecSyn.Pos));
            }
            return bRes;
        }

        private static bool CheckInstRefDemand(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            return true;
        }

        private static bool CheckDeviceWildcard(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull,
                                                    ISec sec, ISec secFull)
        {
            return true;
        }

        private static bool CheckDeviceFlexibleWildcard(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull,
                                                    ISec sec, ISec secFull)
        {
            return true;
        }

        #endregion

        #endregion

		/// <summary>Formatted error message.</summary>
		/// <param name="args">the analyzer args for error output.</param>
		/// <param name="stMsg">The error string.</param>
		/// <param name="pos">The error position.</param>
		/// <param name="posRelated">The position of the related source if applicable, otherwise null.</param>
		private static void Error(IAnalyzerArgs args, string stMsg, ISourcePos pos, ISourcePos posRelated)
		{
			// Adds the error, then an info message at posRelated when one is given, so the related
			// note always follows its error in the message list.
			args.Messages.Add(new Msg(ELogSeverity.Error, stMsg, pos));
            if(posRelated != null)
            {
                Related(args, posRelated);
            }
		}

		/// <summary>Formatted warning message.</summary>
		/// <param name="args">the analyzer args for error output.</param>
		/// <param name="stMsg">The warning string.</param>
		/// <param name="pos">The warning position.</param>
		/// <param name="posRelated">The position of the related source if applicable, otherwise null.</param>
		private static void Warning(IAnalyzerArgs args, string stMsg, ISourcePos pos, ISourcePos posRelated)
		{
			args.Messages.Add(new Msg(ELogSeverity.Warning, stMsg, pos));
            if(posRelated != null)
            {
                Related(args, posRelated);
            }
		}

        /// <summary>Write msg "Additional info: 'Related to'.".</summary>
        /// <param name="args">the analyzer args for error output.</param>
        /// <param name="pos">The posistion of the related information.</param>
        private static void Related(IAnalyzerArgs args, ISourcePos pos)
        {
            // Emits the fixed related-info text at pos. Error, Warning and the double-use report
            // in CheckAll all add it after their main message.
            args.Messages.Add(new Msg(ELogSeverity.Info, Strings.StdExt_RelatedMsg, pos));
        }

		/// <summary>Formatted error message.</summary>
		/// <param name="args">the analyzer args for error output.</param>
		/// <param name="stMsg">The error string.</param>
		/// <param name="pos">The error position.</param>
		private static void Error(IAnalyzerArgs args, string stMsg, ISourcePos pos)
		{
            Error(args, stMsg, pos, null);
		}

		/// <summary>Formatted warning message.</summary>
		/// <param name="args">the analyzer args for error output.</param>
		/// <param name="stMsg">The warning string.</param>
		/// <param name="pos">The warning position.</param>
		private static void Warning(IAnalyzerArgs args, string stMsg, ISourcePos pos)
		{
			Warning(args, stMsg, pos, null);
		}

        /// <summary>
        /// Used for container sections whose entries carry the real checks.
        /// </summary>
        private static bool NoCheck(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            return true;
        }


		// Create a section specification.
		// stName: the section name.
		// allowedMods: The modifiers this section is allowed to carry.
		// bHasTarget: true, if the section is allowed to have a target, false otherwise.
		// check: The function to call to perform section type specific checks.
		// entries: The entries of the section.
		// returns: The section specification.
		private static ISecSpec SecMand(string stName, IList<string> allowedMods, bool bHasTarget, SectionChecker check, IEnumerable<IEntrySpec> entries)
		{
			// SecMand and SecOpt differ only in the mandatory flag passed to SecSpec; the checker
			// goes last in the SecSpec argument list.
			return new SecSpec(stName, true, allowedMods, bHasTarget, entries, check);
		}

		// Create a section specification.
		// stName: the section name.
		// allowedMods: The modifiers this section is allowed to carry.
		// bHasTarget: true, if the section is allowed to have a target, false otherwise.
		// check: The function to call to perform section type specific checks.
		// entries: The entries of the section.
		// returns: The section specification.
		private static ISecSpec SecOpt(string stName, IList<string> allowedMods, bool bHasTarget, SectionChecker check, IEnumerable<IEntrySpec> entries)
		{
			return new SecSpec(stName, false, allowedMods, bHasTarget, entries, check);
		}

		// Create a mandatory def specification.
		// stName: the def name.
		// dt: The def's definition type.
		// returns: The specification.
		private static IEntrySpec DefMand(string stName, IDefType dt)
		{
			return new DefSpec(stName, true, dt);
		}

		// Create a mandatory FB variable reference def specification.
		// stName: the def name.
		// returns: The specification.
		private static IEntrySpec DefMandVar(string stName)
		{
			// The DefMand/DefOpt variants choose a DefSpec subtype by value kind: FB variable,
			// declaration, image, text or visu list.
			return new DefSpecFBVar(stName, true);
		}

		// Create a mandatory FB declaration reference def specification.
		// stName: the def name.
		// returns: The specification.
		private static IEntrySpec DefMandDecl(string stName)
		{
			return new DefSpecDecl(stName, true);
		}

		// Create a mandatory image def specification.
		// stName: the def name.
		// returns: The specification.
		private static IEntrySpec DefMandImage(string stName)
		{
			return new DefSpecImage(stName, true);
		}

		// Create a mandatory text def specification.
		// stName: the def name.
		// returns: The specification.
		private static IEntrySpec DefMandText(string stName)
		{
			return new DefSpecText(stName, true);
		}

		// Create an optional def specification.
		// stName: the def name.
		// dt: The def's definition type.
		// returns: The specification.
		private static IEntrySpec DefOpt(string stName, IDefType dt)
		{
			return new DefSpec(stName, false, dt);
		}

		// Create an optional Decl def specification.
		// stName: the def name.
		// returns: The specification.
		private static IEntrySpec DefOptDecl(string stName)
		{
			return new DefSpecDecl(stName, false);
		}

		// Create an optional Text def specification.
		// stName: the def name.
		// returns: The specification.
		private static IEntrySpec DefOptText(string stName)
		{
			return new DefSpecText(stName, false);
		}

		// Create an optional VisuList def specification.
		// stName: the def name.
		// returns: The specification.
		private static IEntrySpec DefOptVisuList(string stName)
		{
			return new DefSpecVisuList(stName, false);
		}

		/// <summary>
		/// A missing optional def is skipped, so icons are checked only when written.
		/// </summary>
		private static void CheckIconIfPresent(IDef def, IList<IMsg> msgs)
		{
			if(def != null)
				CheckIcon(def, msgs);
		}

        private static void CheckIcon(IDef def, IList<IMsg> msgs)
        {
            ISourcePos pos = def.DefSyn.Pos;
            // The def value holds two strings that are passed to IPH.LoadIcon. A null result warns
            // with the returned debug text, so a missing icon never fails a check.
            Pair<string, string> dp = (Pair<string, string>)def.Value;
            string stDebug;
            if(IPH.LoadIcon(pos.ProjectHandle, dp.first, dp.second, out stDebug) == null)
            {
                msgs.Add(new Msg(ELogSeverity.Warning, stDebug, pos));
            }
        }

        private static void CheckTextIfPresent(IDef def, IList<IMsg> msgs)
		{
			if(def != null)
				CheckText(def, msgs);
		}

        private static void CheckText(IDef def, IList<IMsg> msgs)
        {
            ISourcePos pos = def.DefSyn.Pos;
            // The def value is a TextRef naming a text list and an id. If the text cannot be
            // loaded, a warning with the debug text is issued, so a missing text never fails a
            // check.
            TextRef dp = (TextRef)def.Value;
            string stDebug;
            if(TLH.LoadText(pos.ProjectHandle, dp.TextlistName, dp.Id, out stDebug) == null)
            {
                msgs.Add(new Msg(ELogSeverity.Warning, stDebug, pos));
            }
        }
    }
}
