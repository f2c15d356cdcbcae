/*
 * Defines the "std" composer extension: the grammar of the standard module declaration sections
 * (metadata, top-level tasks, slots, parameters, I/O, variable arrays, instance references,
 * constraints, visualisation, proxies and device generation), the checks run on them, and the
 * factories for generators, instance data and sub-editors. Spec builders pair each section or
 * definition with a static checker that receives the declaration (mdcl and mdclFull), reports into
 * args.Messages through the Error, Warning and Related helpers or directly, and returns false on
 * errors. CheckAll cross-checks the whole declaration. Defaults allowed inside slot
 * Default_Allocation sections are validated by the *Defaults checkers and applied to an instance
 * by SetDefaultModuleInstanceData.
 */
namespace PELTELOR.ElreVia.Composer
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.LanguageModelUtilities;
    using PELTELOR.ElreVia.LibManObject;
    using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.VisualObject;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The class holds no instance state: every property builds fresh spec, factory or array
    /// objects on each get, and all checkers are static methods wrapped in delegates, so separate
    /// instances behave identically.
    /// </summary>
    [TypeGuid("{D381AE4C-07E2-4887-9E1A-7830A645EB13}")]
    public class StandardExtension : IComposerExtension3, IComposerExtension2, IComposerExtension
    {
        /// <summary>
        /// Shared prefix text. ExtensionPrefix returns it and the SetDefault methods use it to look
        /// up visualisation instance data, while the insertion paths in InsertDeclSpecs spell
        /// "std." literally, so a change here must be mirrored there.
        /// </summary>
        public static string SPrefix
        {
            get
            {
                return "std";
            }
        }

        /// <summary>
        /// Builds the full declaration grammar on each access: eleven optional section specs, the
        /// whole-declaration checker CheckAll, and two extension declaration creators, one for
        /// module visualisation and one for device generation.
        /// </summary>
        public IDeclSpec DeclSpec
        {
            get
            {
                CheckDecl check = new CheckDecl(StandardExtension.CheckAll);
                IList<ISecSpec> list = Fun.Tuple<ISecSpec>(new ISecSpec[] { MetaDataSpec(), ToplevelSpec(), SlotsSpec(), ParametersSpec(), IoSpec(), VarArraysSpec(), InstRefsSpec(), ConstraintsSpec(), VisuSpec(), ProxySpec(), DevGenSpec() });
                return new DeclSpec(check, list, Fun.Tuple<IExtensionDeclCreator>(new IExtensionDeclCreator[] { new ModuleVisuDeclCreator(), new DevGenDeclCreator() }));
            }
        }

        /// <summary>
        /// Reduced grammar with only the MetaData, Parameters, Io and Visu sections and only the
        /// visualisation creator; it still uses CheckAll as its whole-declaration checker.
        /// </summary>
        public static IDeclSpec DeclSpecExtensionModule
        {
            get
            {
                CheckDecl check = new CheckDecl(StandardExtension.CheckAll);
                IList<ISecSpec> list = Fun.Tuple<ISecSpec>(new ISecSpec[] { MetaDataSpec(), ParametersSpec(), IoSpec(), VisuSpec() });
                return new DeclSpec(check, list, Fun.Tuple<IExtensionDeclCreator>(new IExtensionDeclCreator[] { new ModuleVisuDeclCreator() }));
            }
        }

        /// <summary>
        /// Declares what may be inserted into the Default_Allocation section of a Slot and of a
        /// Slot_Multi. Each insertion point gets the same four optional sections (VisuEmbeddings,
        /// PageVisu, IOMappings, Parameters) and the accept-all CheckAllDefaults. The dotted paths
        /// name the prefix, the slot section and the Default_Allocation subsection declared in
        /// SlotsSpec, so renaming either side breaks the match.
        /// </summary>
        public IEnumerable<IInsertDeclSpec> InsertDeclSpecs
        {
            get
            {
                // Both insertion points get separately built but identical entry-spec lists, so no
                // spec object is shared between the two InsertsDeclSpec instances.
                return Fun.Tuple<InsertsDeclSpec>(new InsertsDeclSpec[] { new InsertsDeclSpec(new CheckDecl(CheckAllDefaults), Fun.Tuple<IEntrySpec>(new IEntrySpec[] { EmbVisuDefaultsSpec(), PageVisuDefaultsSpec(), IODefaultsSpec(), ParameterDefaultsSpec() }), "std.Slots.Slot.Default_Allocation"), new InsertsDeclSpec(new CheckDecl(CheckAllDefaults), Fun.Tuple<IEntrySpec>(new IEntrySpec[] { EmbVisuDefaultsSpec(), PageVisuDefaultsSpec(), IODefaultsSpec(), ParameterDefaultsSpec() }), "std.Slots.Slot_Multi.Default_Allocation") });
            }
        }

        /// <summary>
        /// A new array of four factories is returned on each get, so a caller changing the array
        /// does not affect later calls.
        /// </summary>
        public IGeneratorFactory[] GeneratorFactories
        {
            get
            {
                return new IGeneratorFactory[] { new GenStandardFactory(), new GenPersistenceFactory(), new GenVisuFactory(), new GenDeviceFactory() };
            }
        }

        /// <summary>
        /// Returns null rather than an empty sequence, so this extension supplies no module-level
        /// script extender.
        /// </summary>
        public IEnumerable<object> GetScriptModuleExtender(IModule md)
        {
            return null;
        }

        /// <summary>
        /// Iterator method: nothing is created until the sequence is enumerated, and each
        /// enumeration creates a new ScriptVisuInstanceDataExtender around mio.
        /// </summary>
        public IEnumerable<object> GetScriptObjectExtender(IModuleInstanceObject mio)
        {
            yield return new ScriptVisuInstanceDataExtender(mio);
        }

        /// <summary>
        /// The helper is ignored; no member of this class uses a composer helper.
        /// </summary>
        public void SetComposerHelperClass(IComposerHelper helperClass)
        {
        }

        /// <summary>
        /// Two instance-data factories, built anew on each get. The SetDefault methods later fetch
        /// visualisation instance data by SPrefix and VisuInstanceDataFactory.SDataId and skip
        /// their work when it is absent.
        /// </summary>
        public IModuleInstanceDataFactory[] InstanceDataFactories
        {
            get
            {
                return new IModuleInstanceDataFactory[] { new VisuInstanceDataFactory(), new PersistenceInstanceDataFactory() };
            }
        }

        public string ExtensionPrefix
        {
            get
            {
                return StandardExtension.SPrefix;
            }
        }

        /// <summary>
        /// Eight sub-editor factories in a fixed order ending with GenericEditorFactory; a new
        /// array is built on each access.
        /// </summary>
        public IModuleInstanceSubeditorFactory[] SubeditorFactories
        {
            get
            {
                IModuleInstanceSubeditorFactory[] list = new IModuleInstanceSubeditorFactory[] { new ToplevelEditorFactory(), new PersistenceEditorFactory(), new ParamEditorFactory(), new IoEditorFactory(), new GenVisuEditorFactory(), new InstRefEditorFactory(), new InfoEditorFactory(), new GenericEditorFactory() };
                return list;
            }
        }

        /// <summary>
        /// Optional, untargeted VisuEmbeddings section allowing only UPDATE: a boolean Empty flag
        /// plus any number of targeted Embedding subsections, each needing VisuName and optionally
        /// LinkId and Target. CheckEmbVisuDefaults forbids combining Empty with embeddings,
        /// CheckVisuEmbedding validates each VisuName, and SetDefaultEmbeddedVisus applies the
        /// result to an instance.
        /// </summary>
        private static IEntrySpec EmbVisuDefaultsSpec()
        {
            string c = "VisuEmbeddings";
            IList<string> list = Fun.Tuple<string>(new string[] { "UPDATE" });
            bool b = false;
            SectionChecker check = new SectionChecker(StandardExtension.CheckEmbVisuDefaults);
            IEntrySpec[] entries = new IEntrySpec[2];
            entries[0] = StandardExtension.DefOpt("Empty", DTBoolFlag.Instance, null);
            entries[1] = StandardExtension.SecOpt("Embedding", Fun.Tuple<string>(new string[] { "UPDATE" }), true, null, new SectionChecker(StandardExtension.CheckVisuEmbedding), Fun.Tuple<IEntrySpec>(new IEntrySpec[]
            {
                StandardExtension.DefOpt("LinkId", DTLiteral.Instance, null),
                StandardExtension.DefOpt("Target", DTLiteral.Instance, null),
                StandardExtension.DefMand("VisuName", DTLiteral.Instance, null)
            }));
            return StandardExtension.SecOpt(c, list, b, null, check, Fun.Tuple<IEntrySpec>(entries));
        }

        /// <summary>
        /// Optional, untargeted PageVisu section with optional VisuName and TopLevelTab;
        /// CheckPageVisuDefaults only warns when both are missing, and SetDefaultPageVisus applies
        /// each of them independently.
        /// </summary>
        private static IEntrySpec PageVisuDefaultsSpec()
        {
            string c = "PageVisu";
            IList<string> list = Fun.Tuple<string>(new string[] { "UPDATE" });
            return StandardExtension.SecOpt(c, list, false, null, new SectionChecker(StandardExtension.CheckPageVisuDefaults), Fun.Tuple<IEntrySpec>(new IEntrySpec[]
            {
                StandardExtension.DefOpt("VisuName", DTLiteral.Instance, null),
                StandardExtension.DefOpt("TopLevelTab", DTBoolFlag.Instance, null)
            }));
        }

        /// <summary>
        /// IOMappings holds targeted Mapping subsections; the target names the I/O whose default is
        /// set, and each Mapping should give either NoMapping or an STExpression, a rule
        /// CheckMappingDefaults enforces and SetDefaultIOs relies on.
        /// </summary>
        private static IEntrySpec IODefaultsSpec()
        {
            string c = "IOMappings";
            IList<string> list = Fun.Tuple<string>(new string[] { "UPDATE" });
            bool b = false;
            SectionChecker check = new SectionChecker(StandardExtension.CheckIODefaults);
            IEntrySpec[] entries = new IEntrySpec[1];
            entries[0] = StandardExtension.SecOpt("Mapping", Fun.Tuple<string>(new string[] { "UPDATE" }), true, null, new SectionChecker(StandardExtension.CheckMappingDefaults), Fun.Tuple<IEntrySpec>(new IEntrySpec[]
            {
                StandardExtension.DefOpt("NoMapping", DTBoolFlag.Instance, null),
                StandardExtension.DefOpt("STExpression", DTStringLit.Instance, null)
            }));
            return StandardExtension.SecOpt(c, list, b, null, check, Fun.Tuple<IEntrySpec>(entries));
        }

        /// <summary>
        /// Parameters holds targeted Param subsections whose mandatory Value is parsed as an ST
        /// expression by CheckParamDefaults and then stored by SetDefaultParameters under the Param
        /// target.
        /// </summary>
        private static IEntrySpec ParameterDefaultsSpec()
        {
            string c = "Parameters";
            IList<string> list = Fun.Tuple<string>(new string[] { "UPDATE" });
            bool b = false;
            SectionChecker check = new SectionChecker(StandardExtension.CheckParametersDefaults);
            IEntrySpec[] entries = new IEntrySpec[1];
            entries[0] = StandardExtension.SecOpt("Param", Fun.Tuple<string>(new string[] { "UPDATE" }), true, null, new SectionChecker(StandardExtension.CheckParamDefaults), Fun.Tuple<IEntrySpec>(new IEntrySpec[]
            {
                StandardExtension.DefMand("Value", DTLiteral.Instance, null)
            }));
            return StandardExtension.SecOpt(c, list, b, null, check, Fun.Tuple<IEntrySpec>(entries));
        }

        /// <summary>
        /// Whole-declaration checker for the inserted defaults accepts everything; all validation
        /// of defaults happens in the per-section checkers below.
        /// </summary>
        private static bool CheckAllDefaults(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull)
        {
            return true;
        }

        /// <summary>
        /// Returns true as soon as Entries yields one element, so at most one item is enumerated;
        /// an empty section gives false.
        /// </summary>
        private static bool CheckIfOneEnt(ISec secFull)
        {
            bool hasOneEntry = false;
            foreach (IEntry ent in secFull.Entries)
            {
                hasOneEntry = true;
                break;
            }
            return hasOneEntry;
        }

        /// <summary>
        /// An empty IOMappings section only produces a warning and the result stays true, so the
        /// declaration is still accepted.
        /// </summary>
        private static bool CheckIODefaults(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            if (!CheckIfOneEnt(secFull))
            {
                // The message gets the section name and, for a targeted section, " : " plus the
                // target; for IOMappings, which has no target, the suffix is the empty string.
                Warning(args, string.Format(Strings.Warning_Defaults_OnDefHasToBeSet, secFull.SecSyn.Name, secFull.SecSyn.Target == "" ? "" : " : " + secFull.SecSyn.Target), secFull.SecSyn.Pos);
            }
            return true;
        }

        /// <summary>
        /// Same warning-only rule as CheckIODefaults, applied to an empty Parameters defaults
        /// section.
        /// </summary>
        private static bool CheckParametersDefaults(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            if (!CheckIfOneEnt(secFull))
            {
                Warning(args, string.Format(Strings.Warning_Defaults_OnDefHasToBeSet, secFull.SecSyn.Name, secFull.SecSyn.Target == "" ? "" : " : " + secFull.SecSyn.Target), secFull.SecSyn.Pos);
            }
            return true;
        }


        /// <summary>
        /// An empty section warns and returns true before any lookup. Otherwise only VisuName is
        /// validated through CheckDefaultedEmbeddedVisu; TopLevelTab needs nothing beyond the
        /// boolean type its spec already enforces.
        /// </summary>
        private static bool CheckPageVisuDefaults(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            if (!CheckIfOneEnt(secFull))
            {
                Warning(args, string.Format(Strings.Warning_Defaults_OnDefHasToBeSet, secFull.SecSyn.Name, secFull.SecSyn.Target == "" ? "" : " : " + secFull.SecSyn.Target), secFull.SecSyn.Pos);
                return true;
            }
            bool bOk = true;
            IDef defVisu = MDH.GetDef(secFull, "VisuName");
            if (defVisu != null)
            {
                string stVisuName = MDH.GetDefOptVal<string>(defVisu, "None");

                // The name is resolved against the function block implementing the full
                // declaration, and any problem messages go straight into args.Messages.
                if (!CheckDefaultedEmbeddedVisu(mdclFull.ImplementedBy, stVisuName, defVisu.EntrySyn.Pos, args.CompileInfo, args.Messages))
                {
                    bOk = false;
                }
            }
            return bOk;
        }

        /// <summary>
        /// An empty section warns and passes. With Empty set, the first Embedding found is an error
        /// and the loop stops, so one error is reported however many embeddings follow. Without
        /// Empty the loop reports nothing, because each embedding's VisuName is validated
        /// separately by CheckVisuEmbedding.
        /// </summary>
        private static bool CheckEmbVisuDefaults(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            if (!CheckIfOneEnt(secFull))
            {
                Warning(args, string.Format(Strings.Warning_Defaults_OnDefHasToBeSet, secFull.SecSyn.Name, secFull.SecSyn.Target == "" ? "" : " : " + secFull.SecSyn.Target), secFull.SecSyn.Pos);
                return true;
            }

            bool bOk = true;
            // A missing Empty definition counts as false, which allows embeddings.
            bool bEmpty = MDH.GetDefOptVal<bool>(secFull, "Empty", false);
            foreach (ISec secEmb in MDH.GetSecs(secFull.Entries, "Embedding"))
            {
                if (bEmpty)
                {
                    Error(args, Strings.Err_VisuDefaults_NoEmbInEmpty, secEmb.SecSyn.Pos);
                    bOk = false;
                    break;
                }
            }

            return bOk;
        }

        /// <summary>
        /// Validates a default parameter Value as an ST expression; a missing Value skips the check
        /// and the result stays true.
        /// </summary>
        private static bool CheckParamDefaults(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            bool bOk = true;
            IDef defValue = MDH.GetDef(secFull, "Value");
            if (defValue != null)
            {
                // CheckSTExpression returns string.Empty on success, otherwise the message text
                // that becomes the error at the Value definition.
                string stExpr = (string)defValue.Value;
                string stWhy = CheckSTExpression(stExpr);
                if (stWhy != string.Empty)
                {
                    Error(args, stWhy, defValue.DefSyn.Pos);
                    bOk = false;
                }
            }
            return bOk;
        }

        /// <summary>
        /// Four outcomes: STExpression plus NoMapping is an error at NoMapping; STExpression alone
        /// is parsed and a failure reported at its position (both errors can appear together);
        /// NoMapping alone passes silently; neither present only warns.
        /// </summary>
        private static bool CheckMappingDefaults(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            bool bOk = true;
            IDef defExpression = MDH.GetDef(secFull, "STExpression");
            IDef defNoMapping = MDH.GetDef(secFull, "NoMapping");
            if (defExpression != null)
            {
                if (defNoMapping != null)
                {
                    Error(args, Strings.Err_IODefaults_MappingNotBoth, defNoMapping.DefSyn.Pos);
                    bOk = false;
                }
                string stExpr = (string)defExpression.Value;
                string stWhy = CheckSTExpression(stExpr);
                if (stWhy != string.Empty)
                {
                    Error(args, stWhy, defExpression.DefSyn.Pos);
                    bOk = false;
                }
            }
            else if (defExpression == null && defNoMapping == null)
            {
                Warning(args, string.Format(Strings.Warning_Defaults_OnDefHasToBeSet, secFull.SecSyn.Name, secFull.SecSyn.Target == "" ? "" : " : " + secFull.SecSyn.Target), secFull.SecSyn.Pos);
            }
            return bOk;
        }

        /// <summary>
        /// VisuName is mandatory in the Embedding spec, so the definition is expected to be
        /// present; a value that is not a string is treated as an empty name before validation.
        /// </summary>
        private static bool CheckVisuEmbedding(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            bool bOk = true;

            IDef defVisuName = MDH.GetDef(secFull, "VisuName");
            string stVisuName = defVisuName.Value is string ? (string)defVisuName.Value : String.Empty;

            if (!CheckDefaultedEmbeddedVisu(mdclFull.ImplementedBy, stVisuName, defVisuName.EntrySyn.Pos, args.CompileInfo, args.Messages))
            {
                bOk = false;
            }

            return bOk;
        }

        // Signals problem with embedded visu as default via Messages.
        private static bool CheckDefaultedEmbeddedVisu(IDecl dclFB, string stVisuName, ISourcePos posVisuRef, ICompileInfo ci, IList<IMsg> msgs)
        {
            // The %PAGE_VISU% placeholder, compared case-insensitively, is accepted without any
            // lookup. Any other name is resolved by VisuChecker.CheckVisu against the function
            // block, which adds its own messages to msgs; a null visual object means failure.
            if (GenH.StrEqCI("%PAGE_VISU%", stVisuName))
            {
                return true;
            }

            IList<IVisualInterfaceVariable2> varsDummy;
            // varsDummy receives the visualisation's interface variables, which this check does
            // not need.
            IVisualObject4 visu = VisuChecker.CheckVisu(dclFB, stVisuName, posVisuRef, msgs, out varsDummy);

            if (visu == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Parses the text in a precompile context obtained with Guid.Empty and reports the first
        /// problem: no expression info gives Gen_H_InvalidExpression, info without a resolvable
        /// type gives Gen_H_InvalidExpressionT, and success gives string.Empty, which every caller
        /// compares against.
        /// </summary>
        private static string CheckSTExpression(string stExpression)
        {
            ILanguageModelManager4 lmm = SystemInstances.LanguageModelMgr as ILanguageModelManager4;
            IPreCompileContext pcc = lmm.GetPrecompileContext(Guid.Empty);
            IExpressionInfo eInfo = pcc.GetExpressionInfo(Guid.Empty, stExpression);
            if (eInfo == null)
            {
                return Strings.Gen_H_InvalidExpression;
            }
            if (eInfo.Type == null)
            {
                return Strings.Gen_H_InvalidExpressionT;
            }
            return string.Empty;
        }

        /// <summary>
        /// With Empty set, the instance's embedded visualisation list is replaced by an empty list.
        /// Otherwise each Embedding becomes an EmbeddedVisuInfo with LinkId defaulting to "0" and
        /// Target to "", and the list is stored only when it has entries, so a section without
        /// embeddings leaves the instance's list unchanged. Both branches do nothing when the
        /// instance has no VisuInstanceData under SPrefix.
        /// </summary>
        private static void SetDefaultEmbeddedVisus(ISec visuEmbeddingsSec, IModuleInstanceObject mio)
        {
            // Empty takes precedence here: Embedding subsections are ignored, and
            // CheckEmbVisuDefaults reports that combination as an error during checking.
            if (MDH.GetDefOptVal<bool>(visuEmbeddingsSec, "Empty", false))
            {
                VisuInstanceData vidata = ((IModuleInstance)mio).GetInstanceData(StandardExtension.SPrefix, VisuInstanceDataFactory.SDataId) as VisuInstanceData;
                if (vidata != null)
                {
                    vidata.SetEmbeddedVisus(new List<IEmbeddedVisuInfo>());
                }
            }
            else
            {
                IList<IEmbeddedVisuInfo> list = new List<IEmbeddedVisuInfo>();

                foreach (ISec embeddingSec in MDH.GetSecs(visuEmbeddingsSec.Entries, "Embedding"))
                {
                    string stLinkId = MDH.GetDefOptVal<string>(embeddingSec, "LinkId", "0");
                    // Convert.ToUInt32 throws for text that is not an unsigned 32-bit number, for
                    // example "-1" or "abc"; nothing in this method catches it.
                    uint nLinkId = Convert.ToUInt32(stLinkId);
                    string stTarget = MDH.GetDefOptVal<string>(embeddingSec, "Target", "");
                    string stVisuName = MDH.GetDefOptVal<string>(embeddingSec, "VisuName", "");
                    if (stVisuName == "")
                    {
                        return;
                    }
                    list.Add(new EmbeddedVisuInfo(nLinkId, stTarget, stVisuName));
                }

                if (list.Count > 0)
                {
                    VisuInstanceData vidata = ((IModuleInstance)mio).GetInstanceData(StandardExtension.SPrefix, VisuInstanceDataFactory.SDataId) as VisuInstanceData;
                    if (vidata != null)
                    {
                        vidata.SetEmbeddedVisus(list);
                    }
                }
            }
        }

        /// <summary>
        /// VisuName and TopLevelTab are applied independently; each looks up the VisuInstanceData
        /// itself and is skipped when it is absent. The casts rely on the spec types, a literal
        /// string and a boolean flag.
        /// </summary>
        private static void SetDefaultPageVisus(ISec visuPageSec, IModuleInstanceObject mio)
        {
            IDef defVisu = MDH.GetDef(visuPageSec, "VisuName");
            IDef defTLTab = MDH.GetDef(visuPageSec, "TopLevelTab");
            if (defVisu != null)
            {
                string stVisuName = (string)defVisu.Value;
                VisuInstanceData vidata = ((IModuleInstance)mio).GetInstanceData(StandardExtension.SPrefix, VisuInstanceDataFactory.SDataId) as VisuInstanceData;
                if (vidata != null)
                {
                    vidata.SetPageVisu(stVisuName);
                }
            }
            if (defTLTab != null)
            {
                bool bTLTab = (bool)defTLTab.Value;
                VisuInstanceData vidata = ((IModuleInstance)mio).GetInstanceData(StandardExtension.SPrefix, VisuInstanceDataFactory.SDataId) as VisuInstanceData;
                if (vidata != null)
                {
                    vidata.SetToplevelTab(bTLTab);
                }
            }
        }

        /// <summary>
        /// For each Mapping the section target names the I/O. NoMapping takes precedence and maps
        /// it to an IoVoidConnection; otherwise an STExpression becomes an IoExpression; a Mapping
        /// with neither changes nothing.
        /// </summary>
        private static void SetDefaultIOs(ISec ioSec, IModuleInstanceObject mio)
        {
            foreach (ISec secMap in MDH.GetSecs(ioSec.Entries, "Mapping"))
            {
                // NoMapping is tested by presence only, so its flag value plays no role.
                if (MDH.GetDef(secMap, "NoMapping") != null)
                {
                    IIoVoidConnection ioVoidCon = new IoVoidConnection();
                    IIoMapping ioVoidMapping = new IoMapping(secMap.SecSyn.Target, ioVoidCon);
                    mio.MapIo(ioVoidMapping);
                }
                else
                {
                    IDef defExpression = MDH.GetDef(secMap, "STExpression");
                    if (defExpression != null)
                    {
                        string stExpression = (string)defExpression.Value;
                        IIoExpression ioExpr = new IoExpression(stExpression);
                        IIoMapping ioMapping = new IoMapping(secMap.SecSyn.Target, ioExpr);
                        mio.MapIo(ioMapping);
                    }
                }
            }
        }

        /// <summary>
        /// Each Param with a Value becomes a ParamValue keyed by the Param target; the literal text
        /// is passed on as written, without conversion.
        /// </summary>
        private static void SetDefaultParameters(ISec paramSec, IModuleInstanceObject mio)
        {
            foreach (ISec secParam in MDH.GetSecs(paramSec.Entries, "Param"))
            {
                IDef defValue = MDH.GetDef(secParam, "Value");
                if (defValue != null)
                {
                    string stLiteral = (string)defValue.Value;
                    IParamValue paramVal = new ParamValue(secParam.SecSyn.Target, stLiteral);
                    mio.SetParamValue(paramVal);
                }
            }
        }

        /// <summary>
        /// Applies a Default_Allocation defaults section to a module instance: embeddings, page
        /// visualisation, I/O mappings and parameters are applied in that order, each only when its
        /// section is present in defSec.
        /// </summary>
        public void SetDefaultModuleInstanceData(ISec defSec, IModuleInstanceObject mio)
        {
            ISec visuEmbedSec = MDH.GetSec(defSec.Entries, "VisuEmbeddings");
            if (visuEmbedSec != null)
            {
                StandardExtension.SetDefaultEmbeddedVisus(visuEmbedSec, mio);
            }
            ISec visuPageSec = MDH.GetSec(defSec.Entries, "PageVisu");
            if (visuPageSec != null)
            {
                StandardExtension.SetDefaultPageVisus(visuPageSec, mio);
            }
            ISec ioMapSec = MDH.GetSec(defSec.Entries, "IOMappings");
            if (ioMapSec != null)
            {
                StandardExtension.SetDefaultIOs(ioMapSec, mio);
            }
            ISec paramSec = MDH.GetSec(defSec.Entries, "Parameters");
            if (paramSec != null)
            {
                StandardExtension.SetDefaultParameters(paramSec, mio);
            }
        }

        /// <summary>
        /// Whole-declaration checker. It reports a MetaData section found only in mdclFull, then
        /// groups every variable path used by slots, parameters, I/O, var arrays, instance
        /// references and Var_Count entries to find variables used in incompatible roles, and
        /// finally runs the persistence-channel, instance-prefix and, when a Toplevel section
        /// exists, I/O task checks. Errors clear bOk but checking continues, so all problems are
        /// reported in one pass.
        /// </summary>
        private static bool CheckAll(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull)
        {
            bool bOk = true;
            // A MetaData section present in mdclFull but missing from mdcl is reported at the
            // declaration, with the full declaration's MetaData section as related position.
            if (MDH.GetSec(mdcl, "MetaData") == null && MDH.GetSec(mdclFull, "MetaData") != null)
            {
                string stMsg = Strings.StdExt_MetadataNotUpdated;
                Error(args, stMsg, mdcl.DeclSyn.Pos, MDH.GetSec(mdclFull, "MetaData").SecSyn.Pos);
                bOk = false;
            }

            //Collect info about vars used as parameter or io or slot or varcount var etc.
            Dictionary<string, List<FBVarInfo>> mapVarInfo = new Dictionary<string, List<FBVarInfo>>(StringComparer.InvariantCultureIgnoreCase);

            //First the varcount vars as their association is not trivial.
            IEnumerable<IEntry> enumVarCount = Fun.Join<IEntry>(new IEnumerable<IEntry>[] { MDH.FindByPath(mdclFull, new string[] { "Slots", "Slot_Multi", "Var_Count" }), MDH.FindByPath(mdclFull, new string[] { "InstRefs", "InstRef_Multi", "Var_Count" }) });
            // Var_Count variables of Slot_Multi and InstRef_Multi are masters. Keys are the path
            // text, and the dictionary's case-insensitive comparer puts "Count" and "count" into
            // the same list.
            foreach (IEntry ent in enumVarCount)
            {
                IDef def = (IDef)ent;
                // Value.ToString() yields the variable path text used as the grouping key; every
                // role below uses the same conversion, so equal paths meet in one list.
                string stVarPath = def.Value.ToString();
                GenH.Insert<string, FBVarInfo>(mapVarInfo, stVarPath, VarInfo(def, FBVarInfo.EKind.VarCountMaster));
            }
            // Var_Count variables of VarArray sections are slaves: they may share a master's count
            // variable but are rejected when they stand alone.
            IEnumerable<IEntry> enumVarCountSlave = MDH.FindByPath(mdclFull, new string[] { "VarArrays", "VarArray", "Var_Count" });
            foreach (IEntry ent in enumVarCountSlave)
            {
                IDef def = (IDef)ent;
                string stVarPath = def.Value.ToString();
                GenH.Insert<string, FBVarInfo>(mapVarInfo, stVarPath, VarInfo(def, FBVarInfo.EKind.VarCountSlave));
            }

            //Now collect all the other vars.
            IEnumerable<FBVarInfo> enumVarInfos = Fun.Join<FBVarInfo>(new IEnumerable<FBVarInfo>[] {
				Fun.Map<IEntry, FBVarInfo>(new Fun1<IEntry, FBVarInfo>(SlotInfo), MDH.FindByPath(mdclFull, new string[] { "Slots", "Slot", "Variable" })),
				Fun.Map<IEntry, FBVarInfo>(new Fun1<IEntry, FBVarInfo>(SlotInfo), MDH.FindByPath(mdclFull, new string[] { "Slots", "Slot_Multi", "Variable" })),
				Fun.Map<IEntry, FBVarInfo>(new Fun1<IEntry, FBVarInfo>(ParamInfo), MDH.FindByPath(mdclFull, new string[] { "Parameters", "Param", "Variable" })),
				Fun.Map<IEntry, FBVarInfo>(new Fun1<IEntry, FBVarInfo>(IoInfo), MDH.FindByPath(mdclFull, new string[] { "Io", "Input", "Variable" })),
				Fun.Map<IEntry, FBVarInfo>(new Fun1<IEntry, FBVarInfo>(IoInfo), MDH.FindByPath(mdclFull, new string[] { "Io", "Output", "Variable" })),
				Fun.Map<IEntry, FBVarInfo>(new Fun1<IEntry, FBVarInfo>(VarArrayInfo), MDH.FindByPath(mdclFull, new string[] { "VarArrays", "VarArray", "Variable" })),
				Fun.Map<IEntry, FBVarInfo>(new Fun1<IEntry, FBVarInfo>(InstRefInfo), MDH.FindByPath(mdclFull, new string[] { "InstRefs", "InstRef", "Variable" })),
				Fun.Map<IEntry, FBVarInfo>(new Fun1<IEntry, FBVarInfo>(InstRefInfo), MDH.FindByPath(mdclFull, new string[] { "InstRefs", "InstRef_Multi", "Variable" })) });
            // Each info is appended under its variable path, so one list ends up holding every
            // role a single variable plays.
            foreach (FBVarInfo vi in enumVarInfos)
            {
                string stAccPath = vi.Def.Value.ToString();
                GenH.Insert<string, FBVarInfo>(mapVarInfo, stAccPath, vi);
            }

            // Each list is classified by counting its roles; a list with a single entry only fails
            // when that entry is a lone slave.
            foreach (List<FBVarInfo> vis in mapVarInfo.Values)
            {
                int nCountedMasters = 0;
                int nCountedSlaves = 0;
                int nParams = 0;
                int nIos = 0;
                int nOthers = 0;
                foreach (FBVarInfo vi in vis)
                {
                    // Param also counts as a master, so a parameter variable may serve as the
                    // count a VarArray follows; nParams records how many of the masters are
                    // parameters. Slot, VarArray and InstRef uses fall to default and count as
                    // nOthers.
                    switch (vi.Kind)
                    {
                        case FBVarInfo.EKind.VarCountMaster:
                            ++nCountedMasters;
                            break;
                        case FBVarInfo.EKind.VarCountSlave:
                            ++nCountedSlaves;
                            break;
                        case FBVarInfo.EKind.Param:
                            ++nCountedMasters;
                            ++nParams;
                            break;
                        case FBVarInfo.EKind.Io:
                            ++nIos;
                            break;
                        default:
                            ++nOthers;
                            break;
                    }
                };
                // A slave with no other use is an error: a VarArray's Var_Count must also be a
                // multi-slot or multi-reference Var_Count, or a parameter. Example: a VarArray
                // Var_Count "n" used nowhere else gives slaves 1 and every other count 0, so this
                // error is reported at that entry.
                if (nCountedSlaves > 0 && nCountedMasters == 0 && nParams == 0 && nIos == 0 && nOthers == 0)
                {
                    // Reports at the first slave entry in the list, passing its definition
                    // position both as main and as related position.
                    FBVarInfo vi = Fun.First<FBVarInfo>(Fun.Filter<FBVarInfo>(new Fun1<FBVarInfo, bool>((FBVarInfo fbv) => { return fbv.Kind == FBVarInfo.EKind.VarCountSlave; }), vis));
                    string stMsg = string.Format(Strings.StdExt_NotCorrectVarCount, (object)vi.Def.EntrySyn.Name);
                    Error(args, stMsg, vi.Def.DefSyn.Pos, vi.Def.DefSyn.Pos);
                    bOk = false;
                }
                else if (vis.Count > 1 && (nOthers > 0 || nIos > 1 || (nIos > 0 && nCountedMasters - nParams > 0 || (nIos > 0 && nParams > 0 && nCountedSlaves > 0 || nCountedMasters != 1))))
                {
                    {
                        // Reached for shared paths that break the rules: any Slot, VarArray or
                        // InstRef variable shared with anything, two I/Os, an I/O with a
                        // non-parameter master, an I/O plus a parameter plus a slave, or not
                        // exactly one master. Examples: Param with Io gives masters 1, params 1,
                        // ios 1, accepted; Slot_Multi Var_Count with VarArray Var_Count gives
                        // masters 1, slaves 1, accepted; two Params give masters 2, rejected; Io
                        // with a VarArray Var_Count gives masters 0, rejected.
                        FBVarInfo viFirst = vis[0];
                        string stFBAccPath = viFirst.Def.Value.ToString();
                        string stMsg = string.Format(Strings.StdExt_VarUsedMoreThanOnce_1, stFBAccPath);
                        Error(args, stMsg, vis[0].Def.DefSyn.Pos);
                        // The error sits on the first use and every further use gets a related
                        // info message, which is why the loop starts at index 1.
                        for (int i = 1; i != vis.Count; ++i)
                        {
                            Related(args, vis[i].Def.DefSyn.Pos);
                        }
                        bOk = false;
                    }
                }
            }
            // These checks run after the variable analysis whatever its result, each clearing bOk
            // on failure.
            if (!StandardExtension.CheckPersistenceChannel(args, mdclFull))
            {
                bOk = false;
            }
            if (!StandardExtension.CheckInstancePrefixes(args, mdclFull))
            {
                bOk = false;
            }
            // I/O task references can only be resolved against a Toplevel section, so CheckIoTasks
            // is skipped when there is none.
            ISec secTL = MDH.FindSec(mdclFull, "Toplevel", "");
            if (secTL != null)
            {
                if (!StandardExtension.CheckIoTasks(args, mdclFull, secTL))
                {
                    bOk = false;
                }
            }
            return bOk;
        }

        /// <summary>
        /// Each Input or Output carrying UpdateInTask must name a task declared in the Toplevel
        /// section; the reference is resolved by FindTaskSecByRef and a miss is an error at the
        /// UpdateInTask definition. Sections without UpdateInTask are not checked.
        /// </summary>
        private static bool CheckIoTasks(IAnalyzerArgs args, IMDecl mdclFull, ISec secTL)
        {
            bool bOk = true;
            IEnumerable<IEntry> enumIos = Fun.Join<IEntry>(new IEnumerable<IEntry>[] { MDH.FindByPath(mdclFull, new string[] { "Io", "Input" }), MDH.FindByPath(mdclFull, new string[] { "Io", "Output" }) });
            foreach (IEntry entIo in enumIos)
            {
                ISec secIo = entIo as ISec;
                if (secIo != null)
                {
                    IDef defTask = MDH.GetDef(secIo, "UpdateInTask");
                    if (defTask != null)
                    {
                        // UpdateInTask is typed by DTTaskRef in IoSpec, so its value is expected
                        // to be a module task reference.
                        IModuleTaskRef tr = (IModuleTaskRef)defTask.Value;
                        ISec secTask = FindTaskSecByRef(secTL, tr);
                        if (secTask == null)
                        {
                            string sMsg = string.Format(Strings.Err_Check_IoTaskDoesNotExistInTLModule_1, tr);
                            args.Messages.Add(new Msg(ELogSeverity.error, sMsg, defTask.DefSyn.Pos));
                            bOk = false;
                        }
                    }
                }
            }
            return bOk;
        }

        /// <summary>
        /// Standard references match a Standard_Task section whose target equals the text of the
        /// referenced task value; custom references match a Custom_Task section by task name. Any
        /// other reference type yields null and is therefore reported as missing.
        /// </summary>
        private static ISec FindTaskSecByRef(ISec secTL, IModuleTaskRef tr)
        {
            if (tr is IModuleTaskRefStandard)
            {
                IModuleTaskRefStandard trs = (IModuleTaskRefStandard)tr;
                return MDH.FindSec(secTL.Entries, "Standard_Task", trs.Task.ToString());
            }
            if (tr is IModuleTaskRefCustom)
            {
                IModuleTaskRefCustom trs = (IModuleTaskRefCustom)tr;
                return MDH.FindSec(secTL.Entries, "Custom_Task", trs.TaskName);
            }
            return null;
        }


        /// <summary>
        /// This and the next four adapters fix the role kind, so they can be handed to Fun.Map as
        /// one-argument functions when CheckAll collects variable uses.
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
        /// Precondition: every entry found under the Variable and Var_Count paths is a definition,
        /// since the entry is cast to IDef.
        /// </summary>
        private static FBVarInfo VarInfo(IEntry e, FBVarInfo.EKind k)
        {
            return new FBVarInfo((IDef)e, k);
        }

        /// <summary>
        /// Applies only when the implementing function block is a persistence channel. It then
        /// requires an input uiNumberOfLists of type UINT and an input pinstlist of type POINTER TO
        /// PersistentInstanceList; names and type names compare case-insensitively, and both inputs
        /// are checked separately so two problems can be reported together.
        /// </summary>
        private static bool CheckPersistenceChannel(IAnalyzerArgs args, IMDecl mdcl)
        {
            bool bOk = true;
            IDecl dclFB = mdcl.ImplementedBy;
            // For any other function block the check passes without looking at its inputs.
            if (LMH.IsPersistenceChannel(args.CompileInfo, dclFB))
            {
                string stNumOfLists = "uiNumberOfLists";
                IVar varNumOfLists = Fun.Find<IVar>(new Fun1<IVar, bool>((IVar v) => { return GenH.StrEqCI(stNumOfLists, v.Name); }), dclFB.Inputs);
                if (varNumOfLists == null)
                {
                    Error(args, string.Format(Strings.StdExt_PersistChannelLacksInput_1, stNumOfLists), dclFB.Pos, mdcl.DeclSyn.Pos);
                    bOk = false;
                }
                else if (!GenH.StrEqCI("UINT", varNumOfLists.Type.Name))
                {
                    Error(args, string.Format(Strings.StdExt_PersistenceChannelInputType_2, stNumOfLists, "UINT"), varNumOfLists.Pos, mdcl.DeclSyn.Pos);
                    bOk = false;
                }

                string stPLists = "pinstlist";
                IVar varPLists = Fun.Find<IVar>(new Fun1<IVar, bool>((IVar v) => { return GenH.StrEqCI(stPLists, v.Name); }), dclFB.Inputs);
                if (varPLists == null)
                {
                    Error(args, string.Format(Strings.StdExt_PersistChannelLacksInput_1, stPLists), dclFB.Pos, mdcl.DeclSyn.Pos);
                    bOk = false;
                }
                else if (!GenH.StrEqCI("POINTER TO PersistentInstanceList", varPLists.Type.Name))
                {
                    Error(args, string.Format(Strings.StdExt_PersistenceChannelInputType_2, stPLists, "POINTER TO PersistentInstanceList"), varPLists.Pos, mdcl.DeclSyn.Pos);
                    bOk = false;
                }
            }
            return bOk;
        }

        // All variables (normal, transition and property) and methods, must not start with the prefix.
        private static bool CheckInstancePrefixes(IAnalyzerArgs args, IMDecl mdclFull)
        {
            bool bOk = true;
            // The prefix list always contains "AC_", so a member named "ac_Count" is rejected even
            // in a module without slots, since the comparison ignores case.
            IList<string> lstUsedPrefixes = StandardExtension.GetUsedInstPrefixes(mdclFull);
            IDecl dclFB = mdclFull.ImplementedBy;
            foreach (IVar v in dclFB.AllVariables)
            {
                if (!StandardExtension.StartsWithPrefix(v.Name, lstUsedPrefixes))
                {
                    continue;
                }
                // The error names the member kind; transition is tested before property, so a
                // variable with both attributes is reported as a transition.
                string stBy = Strings.StdExt_Variable;
                if (StandardExtension.HasAttr(v, "transition"))
                {
                    stBy = Strings.StdExt_Transition;
                }
                else if (StandardExtension.HasAttr(v, "property"))
                {
                    stBy = Strings.StdExt_Property;
                }
                Error(args, string.Format(Strings.StdExt_MemberStartsWithInstancePrefix_4, new object[] { stBy, dclFB.Name, v.Name, mdclFull.DeclSyn.ModuleName.Name }), v.Pos, mdclFull.DeclSyn.Pos);
                bOk = false;
            }
            // Sub-declarations of the block are checked against the same prefixes and always
            // reported as methods.
            foreach (IDecl m in dclFB.SubDecls)
            {
                if (!StandardExtension.StartsWithPrefix(m.Name, lstUsedPrefixes))
                {
                    continue;
                }
                string stBy = Strings.StdExt_Method;
                Error(args, string.Format(Strings.StdExt_MemberStartsWithInstancePrefix_4, new object[] { stBy, dclFB.Name, m.Name, mdclFull.DeclSyn.ModuleName.Name }), m.Pos, mdclFull.DeclSyn.Pos);
                bOk = false;
            }
            return bOk;
        }

        /// <summary>
        /// Attribute keys compare case-insensitively, so "Transition" and "transition" both match.
        /// </summary>
        private static bool HasAttr(IVar v, string stAttr)
        {
            foreach (IDeclAttrib a in v.Attributes)
            {
                if (GenH.StrEqCI(a.Key, stAttr))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Case-insensitive invariant-culture prefix test; an empty prefix list gives false.
        /// Example: "AC_Init" matches the prefix "ac_".
        /// </summary>
        private static bool StartsWithPrefix(string st, IEnumerable<string> prefixes)
        {
            foreach (string prefix in prefixes)
            {
                if (st.StartsWith(prefix, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Collects the instance prefixes members must avoid. "AC_" always comes first. Each Slot
        /// or Slot_Multi with a non-empty Inst_Prefix adds it; an explicitly empty Inst_Prefix adds
        /// nothing; a slot without Inst_Prefix makes the module prefix apply. Example: slots with
        /// Inst_Prefix "Drv" and without one, MetaData Inst_Prefix "Mod", give "AC_", "Drv", "Mod".
        /// </summary>
        private static IList<string> GetUsedInstPrefixes(IMDecl mdclFull)
        {
            List<string> lstPrefixes = new List<string>();

            // instance data stuff
            lstPrefixes.Add("AC_");

            //Collect all prefixes used in slots
            bool bSlotOrDataModule = false;
            ISec secSlots = MDH.GetSec(mdclFull, "Slots");
            if (secSlots == null)
            {
                // Without a Slots section only "AC_" is returned, and the MetaData prefix is never
                // considered.
                return lstPrefixes;
            }
            foreach (IEntry ent in secSlots.Entries)
            {
                ISec secSlot = ent as ISec;
                if (secSlot != null && (GenH.StrEqCI(ent.EntrySyn.Name, "Slot") || GenH.StrEqCI(ent.EntrySyn.Name, "Slot_Multi")))
                {
                    IDef defInstPrefix = MDH.GetDef(secSlot, "Inst_Prefix");
                    string stDefByInstPrefs = defInstPrefix != null ? (string)defInstPrefix.Value : null;
                    // A null prefix means the slot has no Inst_Prefix definition at all; an empty
                    // string means it was given empty, which adds no prefix for that slot.
                    if (stDefByInstPrefs == null)
                    {
                        bSlotOrDataModule = true;
                    }
                    else if (stDefByInstPrefs != "")
                    {
                        AddIfMissing(lstPrefixes, stDefByInstPrefs);
                    }
                }
            }

            // The module prefix is added only if at least one slot lacked its own prefix and a
            // MetaData section exists; it is MetaData's Inst_Prefix or GenH.DEFAULT_INST_PREFIX
            // when that definition is missing, and an empty result adds nothing.
            if (bSlotOrDataModule)
            {
                ISec secMetaData = MDH.GetSec(mdclFull, "MetaData");
                if (secMetaData != null)
                {
                    IDef defInstPrefix = MDH.GetDef(secMetaData, "Inst_Prefix");
                    string stDefByInstPrefs = defInstPrefix != null ? (string)defInstPrefix.Value : null;
                    string stInstPrefix = (stDefByInstPrefs != null) ? stDefByInstPrefs : GenH.DEFAULT_INST_PREFIX;
                    if (stInstPrefix != "")
                    {
                        AddIfMissing(lstPrefixes, stInstPrefix);
                    }
                }
            }
            return lstPrefixes;
        }

        /// <summary>
        /// Case-insensitive de-duplication by linear scan: adding "DRV" after "Drv" keeps only
        /// "Drv".
        /// </summary>
        private static void AddIfMissing(List<string> sts, string st)
        {
            bool bFound = false;
            foreach (string stOld in sts)
            {
                if (GenH.StrEqCI(stOld, st))
                {
                    bFound = true;
                    break;
                }
            }
            if (!bFound)
            {
                sts.Add(st);
            }
        }

        /// <summary>
        /// Pairs a Variable or Var_Count definition with the role it plays; CheckAll uses it to
        /// group and count the uses of each variable path.
        /// </summary>
        private struct FBVarInfo
        {
            public FBVarInfo(IDef def, StandardExtension.FBVarInfo.EKind kind)
            {
                this.m_def = def;
                this.m_kind = kind;
            }

            public IDef Def
            {
                get
                {
                    return this.m_def;
                }
            }

            public StandardExtension.FBVarInfo.EKind Kind
            {
                get
                {
                    return this.m_kind;
                }
            }

            private IDef m_def;

            private StandardExtension.FBVarInfo.EKind m_kind;

            /// <summary>
            /// CheckAll counts Param, Io, VarCountMaster and VarCountSlave separately; Slot,
            /// VarArray and InstRef all count as other uses.
            /// </summary>
            public enum EKind
            {
                Param,
                Io,
                Slot,
                VarArray,
                InstRef,
                VarCountMaster,
                VarCountSlave
            }
        }

        #region Spec
        /// <summary>
        /// Untargeted MetaData section with mandatory Desc text, Category path and two icons, plus
        /// an optional Inst_Prefix (identifier or nothing) and Default_Inst_Name text; this
        /// Inst_Prefix is the module prefix GetUsedInstPrefixes falls back on.
        /// </summary>
        private static ISecSpec MetaDataSpec()
        {
            string c = "MetaData";
            IList<string> list = Fun.Tuple<string>(new string[] { "UPDATE" });
            bool b = false;
            string stUrlOnlineHelp = "ApplicationComposer.chm::/ac_module_fb_sec_metadata.htm";
            SectionChecker check = new SectionChecker(StandardExtension.CheckMetaData);
            IEntrySpec[] entries = new IEntrySpec[6];
            entries[0] = StandardExtension.DefMandText("Desc", null);
            entries[1] = StandardExtension.DefMand("Category", DTCategoryPath.Instance, null);
            entries[2] = StandardExtension.DefMandImage("Icon_16", null);
            entries[3] = StandardExtension.DefMandImage("Icon_32", null);
            entries[4] = StandardExtension.DefOpt("Inst_Prefix", DTIdOrNothing.Instance, null);
            entries[5] = StandardExtension.DefOptText("Default_Inst_Name", null);
            return StandardExtension.SecOpt(c, list, b, stUrlOnlineHelp, check, Fun.Tuple<IEntrySpec>(entries));
        }

        /// <summary>
        /// Checks Desc, Default_Inst_Name and the icons on sec, while CheckAll compares mdcl with
        /// mdclFull. Unloadable texts and icons only warn. Name and Collection are not declared in
        /// MetaDataSpec but are still looked up so their use gets an obsolescence warning.
        /// </summary>
        private static bool CheckMetaData(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            bool bOk = true;
            IDef defDesc = MDH.GetDef(sec, "Desc");
            IDef defDefInstName = MDH.GetDef(sec, "Default_Inst_Name");
            // A MetaData section carrying UPDATE must restate Desc; without it the error is placed
            // on the section.
            if (MDH.HasModifier(sec.SecSyn, new string[] { "UPDATE" }) && defDesc == null)
            {
                string stMsg = string.Format(Strings.StdExt_DefMustBeUpdated_2, "MetaData", "Desc");
                Error(args, stMsg, sec.SecSyn.Pos);
                bOk = false;
            }
            CheckTextIfPresent(defDesc, args.Messages);
            CheckTextIfPresent(defDefInstName, args.Messages);
            IDef defCat = MDH.GetDef(sec, "Category");
            if (defCat != null)
            {
                DPath dp = (DPath)defCat.Value;
                // Each component containing '|', CR or LF adds its own error, so a category path
                // with two such components reports twice.
                foreach (string stComp in dp.Components)
                {
                    if (stComp.IndexOfAny(new char[] { '|', '\r', '\n' }) != -1)
                    {
                        Error(args, Strings.StdExt_CatCompInvChar, defCat.DefSyn.Pos);
                        bOk = false;
                    }
                }
            }
            IDef defName = MDH.GetDef(sec, "Name");
            if (defName != null)
            {
                Warning(args, "The definition 'Name' is obsolete", defName.DefSyn.Pos);
            }
            IDef defOldCat = MDH.GetDef(sec, "Collection");
            if (defOldCat != null)
            {
                Warning(args, "The definition 'Collection' is obsolete, use 'Category' instead", defOldCat.DefSyn.Pos);
            }
            CheckIconIfPresent(MDH.GetDef(sec, "Icon_16"), args.Messages);
            CheckIconIfPresent(MDH.GetDef(sec, "Icon_32"), args.Messages);
            return bOk;
        }

        private static ISecSpec ToplevelSpec()
        {
            string c = "Toplevel";
            IList<string> list = Fun.Tuple<string>(new string[] { "UPDATE" });
            bool b = false;
            string stUrlOnlineHelp = "ApplicationComposer.chm::/ac_module_fb_sec_toplevel.htm";
            SectionChecker check = new SectionChecker(StandardExtension.CheckToplevel);
            IEntrySpec[] entries = new IEntrySpec[6];
            entries[0] = StandardExtension.DefOpt("GVL_Name", DTStringLit.Instance, null);
            entries[1] = StandardExtension.DefOpt("Default_Application", DTQId.Instance, null);
            entries[2] = StandardExtension.DefOpt("Default_POUPool", DTBoolFlag.Instance, null);
            entries[3] = StandardExtension.DefOpt("Pragmas", DTPragmaList.Instance, null);
            entries[4] = StandardExtension.SecOpt("Standard_Task", Fun.Tuple<string>(new string[] { "UPDATE" }), true, null, new SectionChecker(StandardExtension.CheckStandardTask), Fun.Tuple<IEntrySpec>(new IEntrySpec[]
            {
                StandardExtension.DefMand("Name", DTId.Instance, null),
                StandardExtension.DefMandText("Desc", null),
                StandardExtension.DefMand("Flags", DTStdTaskFlags.Instance, null)
            }));
            entries[5] = StandardExtension.SecOpt("Custom_Task", Fun.Tuple<string>(new string[] { "Update" }), true, null, new SectionChecker(StandardExtension.CheckCustomTask), Fun.Tuple<IEntrySpec>(new IEntrySpec[]
            {
                StandardExtension.DefMand("Priority", new DTSubrange(0L, 31L), null),
                StandardExtension.DefMand("Interval", DTTime.Instance, null),
                StandardExtension.DefMand("Flags", DTCustomTaskFlags.Instance, null)
            }));
            return StandardExtension.SecOpt(c, list, b, stUrlOnlineHelp, check, Fun.Tuple<IEntrySpec>(entries));
        }

        /// <summary>
        /// Default_Application and Default_POUPool exclude each other, and Default_Application must
        /// be a path of exactly two components. GVL_Name is validated on the name GenH.GetGVLName
        /// produces for the argument "a", which must be an IEC identifier.
        /// </summary>
        private static bool CheckToplevel(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            bool bOk = true;
            IDef defApp = MDH.GetDef(secFull, "Default_Application");
            IDef defPool = MDH.GetDef(secFull, "Default_POUPool");
            if (defApp != null && defPool != null)
            {
                string stMsg = string.Format(Strings.StdExt_DefsMutuallyExclusive_2, "Default_Application", "Default_POUPool");
                Error(args, stMsg, defApp.DefSyn.Pos, defPool.DefSyn.Pos);
                bOk = false;
            }
            if (defApp != null)
            {
                DPath dpApp = (DPath)defApp.Value;
                if (dpApp.NumComponents != 2)
                {
                    Error(args, Strings.StdExt_DefAppName, defApp.DefSyn.Pos);
                    bOk = false;
                }
            }
            IDef defGVLName = MDH.GetDef(sec, "GVL_Name");
            if (defGVLName != null)
            {
                string stName = GenH.GetGVLName((string)defGVLName.Value, "a");
                if (!CompileInfo.Singleton.IsIECIdentifier(stName))
                {
                    Error(args, Strings.StdExt_GVLNameInvalid, defGVLName.DefSyn.Pos);
                    bOk = false;
                }
            }
            // Task rules: at least one task, and exactly one I/O task, meaning a standard task
            // flagged MOD_TASK_SHARE_IO or a custom task flagged MOD_TASK_SHARED_OBJECT. Missing
            // flags default to no flags. Example: two standard tasks both with SHARE_IO give
            // ioTasks.Count 2, reported at the second with the first as related position.
            bool gotTask = false;
            List<ISec> ioTasks = new List<ISec>();
            foreach (ISec secStdTask in MDH.GetSecs(secFull.Entries, "Standard_Task"))
            {
                gotTask = true;
                EModuleStandardTaskFlags tf = MDH.GetDefOptVal<EModuleStandardTaskFlags>(secStdTask, "Flags", default(EModuleStandardTaskFlags));
                // Flags are tested bitwise, so a task with SHARE_IO among other flags still counts
                // as an I/O task.
                if ((tf & EModuleStandardTaskFlags.MOD_TASK_SHARE_IO) != 0)
                {
                    ioTasks.Add(secStdTask);
                }
            }
            foreach (ISec secCustomTask in MDH.GetSecs(secFull.Entries, "Custom_Task"))
            {
                gotTask = true;
                EModuleCustomTaskFlags tf = MDH.GetDefOptVal<EModuleCustomTaskFlags>(secCustomTask, "Flags", default(EModuleCustomTaskFlags));
                if ((tf & EModuleCustomTaskFlags.MOD_TASK_SHARED_OBJECT) != 0)
                {
                    ioTasks.Add(secCustomTask);
                }
                // MOD_TASK_OBJECT_BASE only yields an info message and does not change the result.
                if ((tf & EModuleCustomTaskFlags.MOD_TASK_OBJECT_BASE) != 0)
                {
                    args.Messages.Add(new Msg(ELogSeverity.info, Strings.Gen_Std_SharedObsolete, secCustomTask.SecSyn.Pos));
                }
            }
            // The three errors are exclusive: no task at all, tasks but none sharing I/O, or more
            // than one I/O task.
            if (!gotTask)
            {
                string stMsg = Strings.StdExt_NoTaskDefined;
                Error(args, stMsg, sec.SecSyn.Pos);
                bOk = false;
            }
            else if (ioTasks.Count == 0)
            {
                string stMsg = Strings.StdExt_NoIoTaskDefined;
                Error(args, stMsg, sec.SecSyn.Pos);
                bOk = false;
            }
            else if (ioTasks.Count != 1)
            {
                string stMsg = Strings.StdExt_MoreThanOneIoTask;
                Error(args, stMsg, ioTasks[1].SecSyn.Pos, ioTasks[0].SecSyn.Pos);
                bOk = false;
            }
            return bOk;
        }

        /// <summary>
        /// The target must equal one of the EStandardTask names ignoring case, and the error lists
        /// all valid names. Desc text is checked either way, but the result reflects only the name
        /// test.
        /// </summary>
        private static bool CheckStandardTask(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            string target = sec.SecSyn.Target;
            bool isValid = false;
            string[] names = Enum.GetNames(typeof(EStandardTask));
            foreach (string name in names)
            {
                if (GenH.StrEqCI(name, target))
                {
                    isValid = true;
                    break;
                }
            }
            if (!isValid)
            {
                string stMsg = string.Format(Strings.StdExt_InvStdTaskPrio_2, target, ListH.ToStr<string>(Enum.GetNames(typeof(EStandardTask))));
                Error(args, stMsg, sec.SecSyn.Pos);
            }
            CheckTextIfPresent(MDH.GetDef(sec, "Desc"), args.Messages);
            return isValid;
        }

        /// <summary>
        /// Skipped for sections carrying UPDATE or HIDE. Otherwise the target must name a method of
        /// the implementing function block that takes no arguments; a missing method is related to
        /// the block, a method with arguments to that method.
        /// </summary>
        private static bool CheckCustomTask(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            bool bOk = true;
            if (!MDH.HasUpdateOrHide(sec.SecSyn))
            {
                IDecl dclFB = mdclFull.ImplementedBy;
                string target = sec.SecSyn.Target;
                IDecl dclMethod = GenH.FindMethod(dclFB, target);
                if (dclMethod == null)
                {
                    string stMsg = string.Format(Strings.StdExt_MethodNotFound_2, dclFB.Name, target);
                    Error(args, stMsg, sec.SecSyn.Pos, dclFB.Pos);
                    bOk = false;
                }
                else if (GenH.MethodHasArguments(dclMethod))
                {
                    string stMsg = string.Format(Strings.StdExt_MethodHasArgs_2, dclFB.Name, dclMethod.Name);
                    Error(args, stMsg, sec.SecSyn.Pos, dclMethod.Pos);
                    bOk = false;
                }
            }
            return bOk;
        }

        /// <summary>
        /// Slot and Slot_Multi are targeted by the slot id and allow UPDATE and HIDE; their
        /// Variable must be an input. Slot has an untargeted Default_Allocation and the
        /// DefaultModule/DefaultName pair. Slot_Multi adds Var_Count and Cardinality and allows
        /// targeted Default_Allocation sections, which are also the insertion points named in
        /// InsertDeclSpecs.
        /// </summary>
        private static ISecSpec SlotsSpec()
        {
            string c = "Slots";
            IList<string> list = Fun.Tuple<string>(new string[] { "UPDATE" });
            bool b = false;
            string stUrlOnlineHelp = "ApplicationComposer.chm::/ac_module_fb_sec_slots.htm";
            SectionChecker check = new SectionChecker(StandardExtension.CheckSlots);
            IEntrySpec[] entries = new IEntrySpec[2];
            entries[0] = StandardExtension.SecOpt("Slot", Fun.Tuple<string>(new string[] { "UPDATE", "HIDE" }), true, null, new SectionChecker(StandardExtension.CheckSlot), Fun.Tuple<IEntrySpec>(new IEntrySpec[]
            {
                StandardExtension.DefMandVar("Variable", new EVarKind?(EVarKind.VK_INPUT), null),
                StandardExtension.DefMandText("Role", null),
                StandardExtension.DefMand("Type", DTSlotType.Instance, null),
                StandardExtension.DefOpt("Inst_Prefix", DTIdOrNothing.Instance, null),
                StandardExtension.DefOpt("Optional", DTBoolFlag.Instance, null),
                StandardExtension.DefOpt("Pragmas", DTPragmaList.Instance, null),
                StandardExtension.DefOptText("Default_Inst_Name", null),
                StandardExtension.DefOpt("DefaultModule", DTQId.Instance, null),
                StandardExtension.DefOpt("DefaultName", DTId.Instance, null),
                StandardExtension.SecOpt("Default_Allocation", Fun.Tuple<string>(new string[] { "UPDATE", "HIDE" }), false, null, new SectionChecker(StandardExtension.CheckDefaultAllocation), Fun.Tuple<IEntrySpec>(new IEntrySpec[]
                {
                    StandardExtension.DefMand("Module_Name", DTQId.Instance, null),
                    StandardExtension.DefMand("Instance_Name", DTId.Instance, null)
                }))
            }));
            entries[1] = StandardExtension.SecOpt("Slot_Multi", Fun.Tuple<string>(new string[] { "UPDATE", "HIDE" }), true, null, new SectionChecker(StandardExtension.CheckSlotMulti), Fun.Tuple<IEntrySpec>(new IEntrySpec[]
            {
                StandardExtension.DefMandVar("Variable", new EVarKind?(EVarKind.VK_INPUT), null),
                StandardExtension.DefMandVar("Var_Count", new EVarKind?(EVarKind.VK_INPUT), null),
                StandardExtension.DefMandText("Role", null),
                StandardExtension.DefMand("Cardinality", DTCard.Instance, null),
                StandardExtension.DefMand("Type", DTSlotType.Instance, null),
                StandardExtension.DefOpt("Inst_Prefix", DTIdOrNothing.Instance, null),
                StandardExtension.DefOpt("Pragmas", DTPragmaList.Instance, null),
                StandardExtension.DefOptText("Default_Inst_Name", null),
                StandardExtension.SecOpt("Default_Allocation", Fun.Tuple<string>(new string[] { "UPDATE", "HIDE" }), true, null, new SectionChecker(StandardExtension.CheckDefaultAllocation), Fun.Tuple<IEntrySpec>(new IEntrySpec[]
                {
                    StandardExtension.DefMand("Module_Name", DTQId.Instance, null),
                    StandardExtension.DefMand("Instance_Name", DTId.Instance, null)
                }))
            }));
            return StandardExtension.SecOpt(c, list, b, stUrlOnlineHelp, check, Fun.Tuple<IEntrySpec>(entries));
        }

        /// <summary>
        /// Two uniqueness rules over the whole Slots section, both case-insensitive. Default
        /// instance names share one namespace: each Slot's DefaultName and each Instance_Name in a
        /// Slot_Multi's Default_Allocation sections, so DefaultName "Motor" and an allocation named
        /// "motor" clash. Slot ids, the section targets, must be unique across Slot and Slot_Multi
        /// together.
        /// </summary>
        private static bool CheckSlots(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            bool bOk = true;
            Dictionary<string, IDef> mapIds = new Dictionary<string, IDef>(StringComparer.InvariantCultureIgnoreCase);
            foreach (ISec secSlot in MDH.GetSecs(secFull.Entries, "Slot"))
            {
                IDef defName = MDH.GetDef(secSlot, "DefaultName");
                if (defName != null)
                {
                    string stName = (string)defName.Value;
                    if (mapIds.ContainsKey(stName))
                    {
                        string stMsg = string.Format(Strings.StdExt_DuplicateDefName_1, stName);
                        Error(args, stMsg, defName.DefSyn.Pos, mapIds[stName].DefSyn.Pos);
                        bOk = false;
                    }
                    else
                    {
                        mapIds.Add(stName, defName);
                    }
                }
            }
            foreach (ISec secSlotM in MDH.GetSecs(secFull.Entries, "Slot_Multi"))
            {
                foreach (ISec secAllo in MDH.GetSecs(secSlotM.Entries, "Default_Allocation"))
                {
                    IDef defName = MDH.GetDef(secAllo, "Instance_Name");
                    string stName = (string)defName.Value;
                    if (mapIds.ContainsKey(stName))
                    {
                        string stMsg = string.Format(Strings.StdExt_DuplicateInstName_1, stName);
                        Error(args, stMsg, defName.DefSyn.Pos, mapIds[stName].DefSyn.Pos);
                        bOk = false;
                    }
                    else
                    {
                        mapIds.Add(stName, defName);
                    }
                }
            }
            Dictionary<string, ISec> mapSlotIds = new Dictionary<string, ISec>(StringComparer.InvariantCultureIgnoreCase);
            foreach (IEntry ent in secFull.Entries)
            {
                ISec secSlot = ent as ISec;
                if (secSlot != null && (GenH.StrEqCI(secSlot.SecSyn.Name, "Slot") || GenH.StrEqCI(secSlot.SecSyn.Name, "Slot_Multi")))
                {
                    if (mapSlotIds.ContainsKey(secSlot.SecSyn.Target))
                    {
                        string stMsg = string.Format(Strings.StdExt_DuplicateSlodId_1, secSlot.SecSyn.Target);
                        // The duplicate slot id is reported on the Slots section, with the first
                        // slot of that id as related position.
                        Error(args, stMsg, sec.SecSyn.Pos, mapSlotIds[secSlot.SecSyn.Target].SecSyn.Pos);
                        bOk = false;
                    }
                    else
                    {
                        mapSlotIds.Add(secSlot.SecSyn.Target, secSlot);
                    }
                }
            }
            return bOk;
        }

        /// <summary>
        /// Runs the common slot checks, then the single-slot default-module rules: DefaultModule
        /// and DefaultName must come together, the name must be a valid module name, a REFERENCE
        /// slot may not name a default module, and the named module must exist.
        /// </summary>
        private static bool CheckSlot(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            bool bOk = StandardExtension.CheckSlotCommon(args, mdcl, mdclFull, sec, secFull, false);
            IDef defModuleName = MDH.GetDef(secFull, "DefaultModule");
            IDef defName = MDH.GetDef(secFull, "DefaultName");
            IDef defType = MDH.GetDef(secFull, "Type");
            // The chain reports at most one of: name without module, module without name, invalid
            // name. Reaching the third branch implies both definitions are present, so
            // defModuleName is set there.
            if (defName != null && defModuleName == null)
            {
                string stMsg = Strings.StdExt_DefModuleNameWithoudDefModule;
                Error(args, stMsg, defName.DefSyn.Pos);
                bOk = false;
            }
            else if (defName == null && defModuleName != null)
            {
                string stMsg = Strings.StdExt_DefModuleWithoutName;
                Error(args, stMsg, defModuleName.DefSyn.Pos);
                bOk = false;
            }
            else if (defName != null && !GenH.IsValidModuleName((string)defName.Value))
            {
                string stMsg = string.Format(Strings.StdExt_InvalidDefModuleName_1, defName.Value);
                Error(args, stMsg, defModuleName.DefSyn.Pos);
                bOk = false;
            }
            // Type is mandatory in the slot spec, so defType is expected present and its value an
            // ESlotOwnership.
            if (defModuleName != null && (ESlotOwnership)defType.Value == ESlotOwnership.REFERENCE)
            {
                string stMsg = Strings.StdExt_DefModuleForRef;
                Error(args, stMsg, defModuleName.DefSyn.Pos);
                bOk = false;
            }
            // Library information comes from the buffered compile info when available; otherwise a
            // new one is created from CompileInfo.PCU just for this check.
            if (defModuleName != null)
            {
                if (args.CompileInfo is CompileInfoBuffered)
                {
                    if (!CheckDefaultModule(args, mdcl, defModuleName, (args.CompileInfo as CompileInfoBuffered).LibInfo))
                    {
                        bOk = false;
                    }
                }
                else if (!CheckDefaultModule(args, mdcl, defModuleName, CompileInfo.PCU.CreateLibInfo()))
                {
                    bOk = false;
                }
            }
            return bOk;
        }

        /// <summary>
        /// Resolves the module path in the declaring project to a library handle and a path inside
        /// that library, turns the handle into the library's namespace, and joins both into the
        /// full module path, which the module repository must list. The repository check is skipped
        /// when the repository does not implement IModuleRepository2.
        /// </summary>
        private static bool CheckDefaultModule(IAnalyzerArgs args, IMDecl mdcl, IDef defModuleName, IGetLibInformation libInfo)
        {
            bool bOk = true;
            DPath dpModuleName = (DPath)defModuleName.Value;
            ILibManItem lmi;
            // The pair carries the library handle as first and the module path within the library
            // as second; no value means the library is not found, and lmi supplies the library
            // name for the next message.
            Pair<int, string>? pairPath = MDeclAnalyzer.AnalyzeModulePath(mdcl.DeclSyn.Pos.ProjectHandle, dpModuleName, out lmi);
            if (!pairPath.HasValue)
            {
                string stMsg = string.Format(Strings.StdExt_DefModuleLibNotFound_1, dpModuleName);
                Error(args, stMsg, defModuleName.DefSyn.Pos);
                return false;
            }
            DPath dpNs = null;
            // An ArgumentException while deriving the namespace is treated like a null namespace,
            // meaning the library is not part of the project.
            try
            {
                dpNs = LibH.GetNamespaceFromLibHandle((args as AnalyzerArgs).ProjectHandle, Guid.Empty, pairPath.Value.first, libInfo);
            }
            catch (ArgumentException)
            {
                dpNs = null;
            }
            if (dpNs == null)
            {
                string stMsg = string.Format(Strings.StdExt_DefModLibNotFoundInProj, dpModuleName, lmi.Name);
                Error(args, stMsg, defModuleName.DefSyn.Pos);
                return false;
            }
            string defModuleFullPath = (dpNs + pairPath.Value.second).ToString();
            IModuleRepository2 modRepo = args.Repository as IModuleRepository2;
            if (modRepo != null && !modRepo.AllModulePathes.Contains(defModuleFullPath))
            {
                string stMsg = string.Format(Strings.Err_Check_DefaultModuleMissing, defModuleFullPath);
                Error(args, stMsg, defModuleName.DefSyn.Pos);
                bOk = false;
            }
            return bOk;
        }

        /// <summary>
        /// Common slot checks, then the Var_Count variable, then default allocations. An upper
        /// cardinality bound of 0 skips the limit; otherwise the allocation count may not exceed
        /// it, e.g. an upper bound of 2 with three Default_Allocation sections is an error. A
        /// REFERENCE slot may have no allocation; that error points to the first one.
        /// </summary>
        private static bool CheckSlotMulti(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            bool bOk = StandardExtension.CheckSlotCommon(args, mdcl, mdclFull, sec, secFull, true);
            IDef defVarCount = MDH.GetDef(sec, "Var_Count");
            if (defVarCount != null)
            {
                IList<Pair<IDecl, IVar>> varCandidates = StandardExtension.CheckVarCount(args, mdclFull, defVarCount);
                if (varCandidates.Count == 0)
                {
                    bOk = false;
                }
            }
            IDef defCard = MDH.GetDef(secFull, "Cardinality");
            Pair<int, int> pairCard = (Pair<int, int>)defCard.Value;
            int nAllocs = Fun.Count<ISec>(MDH.GetSecs(secFull.Entries, "Default_Allocation"));
            if (pairCard.second != 0 && nAllocs > pairCard.second)
            {
                string stMsg = string.Format(Strings.StdExt_TooManyDefAllocs_2, nAllocs, pairCard.second);
                Error(args, stMsg, sec.SecSyn.Pos);
                bOk = false;
            }
            IDef defType = MDH.GetDef(secFull, "Type");
            if (nAllocs > 0 && (ESlotOwnership)defType.Value == ESlotOwnership.REFERENCE)
            {
                Error(args, Strings.StdExt_DefModuleForRef, Fun.First<ISec>(MDH.GetSecs(secFull.Entries, "Default_Allocation")).SecSyn.Pos);
                bOk = false;
            }
            return bOk;
        }

        /// <summary>
        /// Instance_Name must be a valid module name and Module_Name must resolve through
        /// CheckDefaultModule; both problems are reported when both occur.
        /// </summary>
        private static bool CheckDefaultAllocation(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            bool bOk = true;
            IDef defName = MDH.GetDef(secFull, "Instance_Name");
            if (!GenH.IsValidModuleName((string)defName.Value))
            {
                string stMsg = string.Format(Strings.StdExt_InvalidDefModuleName_1, defName.Value);
                Error(args, stMsg, defName.DefSyn.Pos);
                bOk = false;
            }
            IDef defModuleName = MDH.GetDef(secFull, "Module_Name");
            if (args.CompileInfo is CompileInfoBuffered)
            {
                if (!CheckDefaultModule(args, mdcl, defModuleName, (args.CompileInfo as CompileInfoBuffered).LibInfo))
                {
                    bOk = false;
                }
            }
            else if (!CheckDefaultModule(args, mdcl, defModuleName, CompileInfo.PCU.CreateLibInfo()))
            {
                bOk = false;
            }
            return bOk;
        }

        /// <summary>
        /// Resolves the Var_Count path among the function block's inputs; the last candidate pair
        /// holds the variable at the end of the path, which must have an integral type. On failure
        /// an error is added and an empty list returned, which callers treat as failure; otherwise
        /// the candidate list is returned.
        /// </summary>
        private static IList<Pair<IDecl, IVar>> CheckVarCount(IAnalyzerArgs args, IMDecl mdcl, IDef defVarCount)
        {
            IDecl dclFB = mdcl.ImplementedBy;
            IInstanceAccess vpVarCount = (IInstanceAccess)defVarCount.Value;
            IList<Pair<IDecl, IVar>> varCandidates = MDH.FindInputVarP(args.CompileInfo, dclFB, vpVarCount);
            IVar varCount = (varCandidates.Count == 0) ? null : Fun.Last<Pair<IDecl, IVar>>(varCandidates).second;
            if (varCount == null)
            {
                string sMsg = string.Format(Strings.StdExt_VarInputNotFound_2, vpVarCount, dclFB.Name);
                Error(args, sMsg, defVarCount.DefSyn.Pos, dclFB.Pos);
                return Fun.Tuple<Pair<IDecl, IVar>>(new Pair<IDecl, IVar>[0]);
            }
            if (!args.CompileInfo.IsIntegralType(varCount.Type))
            {
                string sMsg = string.Format(Strings.StdExt_VarNotIntegral_2, dclFB.Name, vpVarCount);
                Error(args, sMsg, defVarCount.DefSyn.Pos, varCount.Pos);
                return Fun.Tuple<Pair<IDecl, IVar>>(new Pair<IDecl, IVar>[0]);
            }
            return varCandidates;
        }

        private static bool CheckSlotCommon(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull, bool bIsMultiSlot)
        {
            IDecl dclFB = mdclFull.ImplementedBy;
            IInstanceAccess stInputVar = GetVarPath(args, secFull);
            IVar vInput = MDH.FindInputVar(args.CompileInfo, dclFB, stInputVar);
            // Without the variable no type check is possible, so the method returns at once and
            // skips the text and ownership checks.
            if (vInput == null)
            {
                string sMsg = string.Format(Strings.StdExt_VarInputNotFound_2, stInputVar, dclFB.Name);
                Error(args, sMsg, sec.SecSyn.Pos, dclFB.Pos);
                return false;
            }
            bool bOk = true;
            IIECType itype = bIsMultiSlot ? MDH.DeRef(vInput.Type) : vInput.Type;
            if (itype == null)
            {
                string sMsg = string.Format(Strings.StdExt_VarWrongType_4, dclFB.Name, stInputVar, Strings.StdExt_PointerType, vInput.Type.Name);
                Error(args, sMsg, sec.SecSyn.Pos, vInput.Pos);
                bOk = false;
            }
            else if (!args.CompileInfo.IsInterfaceType(itype))
            {
                string sMsg = string.Format(Strings.StdExt_VarWrongType_4, dclFB.Name, stInputVar, Strings.StdExt_InterfaceType, itype.Name);
                Error(args, sMsg, sec.SecSyn.Pos, vInput.Pos);
                bOk = false;
            }
            CheckTextIfPresent(MDH.GetDef(sec, "Role"), args.Messages);
            CheckTextIfPresent(MDH.GetDef(sec, "Default_Inst_Name"), args.Messages);
            IDef defType = MDH.GetDef(secFull, "Type");
            IDef defPrefix = MDH.GetDef(secFull, "Inst_Prefix");
            // defType is the mandatory slot Type, so the error message can show its ownership
            // value.
            if (defPrefix != null && (ESlotOwnership)defType.Value == ESlotOwnership.REFERENCE)
            {
                string sMsg = string.Format(Strings.StdExt_DefNotApplicableForSlots_2, defPrefix.EntrySyn.Name, defType.Value);
                Error(args, sMsg, defPrefix.DefSyn.Pos);
                bOk = false;
            }
            IDef defPragmas = MDH.GetDef(secFull, "Pragmas");
            if (defPragmas != null && (ESlotOwnership)defType.Value == ESlotOwnership.REFERENCE)
            {
                string sMsg = string.Format(Strings.StdExt_DefNotApplicableForSlots_2, defPragmas.EntrySyn.Name, defType.Value);
                Error(args, sMsg, defPragmas.DefSyn.Pos);
                bOk = false;
            }
            return bOk;
        }

        /// <summary>
        /// args is not used; the Variable definition's value is returned as an instance access
        /// path.
        /// </summary>
        private static IInstanceAccess GetVarPath(IAnalyzerArgs args, ISec sec)
        {
            return MDH.GetDefVal<IInstanceAccess>(sec, "Variable");
        }

        /// <summary>
        /// Parameters has no section-level check; each targeted Param names an input variable with
        /// Name and Desc texts and optional Default, Min and Max literals, all validated by
        /// CheckParam.
        /// </summary>
        private static ISecSpec ParametersSpec()
        {
            string c = "Parameters";
            IList<string> list = Fun.Tuple<string>(new string[] { "UPDATE" });
            bool b = false;
            string stUrlOnlineHelp = "ApplicationComposer.chm::/ac_module_fb_sec_parameters.htm";
            SectionChecker check = new SectionChecker(StandardExtension.NoCheck);
            IEntrySpec[] entries = new IEntrySpec[1];
            entries[0] = StandardExtension.SecOpt("Param", Fun.Tuple<string>(new string[] { "UPDATE", "HIDE" }), true, null, new SectionChecker(StandardExtension.CheckParam), Fun.Tuple<IEntrySpec>(new IEntrySpec[]
            {
                StandardExtension.DefMandVar("Variable", new EVarKind?(EVarKind.VK_INPUT), null),
                StandardExtension.DefMandText("Name", null),
                StandardExtension.DefMandText("Desc", null),
                StandardExtension.DefOpt("Default", DTLiteral.Instance, null),
                StandardExtension.DefOpt("Min", DTLiteral.Instance, null),
                StandardExtension.DefOpt("Max", DTLiteral.Instance, null)
            }));
            return StandardExtension.SecOpt(c, list, b, stUrlOnlineHelp, check, Fun.Tuple<IEntrySpec>(entries));
        }

        /// <summary>
        /// Validates a parameter in stages. Unless UPDATE or HIDE is present, the input variable
        /// must exist, be primitive or enum, and have an initial value that is a valid literal and
        /// constant expression convertible to IEC; the first failure returns false at once. Then
        /// Default, Min and Max are checked, with Min and Max limited to numeric and time types,
        /// and finally the limits and the effective initial value are compared.
        /// </summary>
        private static bool CheckParam(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            IInstanceAccess stInputVar = GetVarPath(args, secFull);
            IDecl dclFB = mdclFull.ImplementedBy;
            // The last candidate holds the variable at the end of the path; the pair stays (null,
            // null) when the path resolves to nothing, which later checks test before use.
            IList<Pair<IDecl, IVar>> listInputBase = MDH.FindInputVarP(args.CompileInfo, dclFB, stInputVar);
            Pair<IDecl, IVar> pInputBase = new Pair<IDecl, IVar>(null, null);
            IVar vInputBase = null;
            if (listInputBase.Count != 0)
            {
                pInputBase = Fun.Last<Pair<IDecl, IVar>>(listInputBase);
                vInputBase = pInputBase.second;
            }
            string stInitialValueIEC = null;
            // UPDATE or HIDE sections skip the variable checks, leaving stInitialValueIEC null and
            // vInputBase possibly null for the steps below.
            if (!MDH.HasUpdateOrHide(sec.SecSyn))
            {
                //Check input var.
                if (vInputBase == null)
                {
                    string sMsg = string.Format(Strings.StdExt_VarInputNotFound_2, stInputVar, dclFB.Name);
                    Error(args, sMsg, sec.SecSyn.Pos, dclFB.Pos);
                    return false;
                }
                // Only primitive or enum types pass; a struct-typed input, for example, ends the
                // check here.
                if (!args.CompileInfo.IsPrimitiveType(vInputBase.Type.Name) && !args.CompileInfo.IsEnumType(dclFB, vInputBase.Type.Name))
                {
                    string sMsg = string.Format(Strings.StdExt_VarWrongType_4, dclFB.Name, stInputVar, Strings.StdExt_PrimitiveOrEnumType, vInputBase.Type.Name);
                    Error(args, sMsg, sec.SecSyn.Pos, vInputBase.Pos);
                    return false;
                }

                //Determine initial value of var.
                string sReason;
                // The initial value literal is taken from the variable's declaration; when none is
                // found and no reason is given, a generic no-initial-value reason is put into the
                // message.
                stInitialValueIEC = CompileInfo.GetInitialValueLit(dclFB, stInputVar.ToString(), pInputBase, out sReason, MDecls.GetLibInfoFromCI(args.CompileInfo));
                if (stInitialValueIEC == null)
                {
                    if (sReason == "")
                    {
                        sReason = Strings.CompileInfo_NoInitialValue;
                    }
                    string sMsg = string.Format(Strings.StdExt_VarGenericMsg_3, dclFB.Name, stInputVar, sReason);
                    Error(args, sMsg, sec.SecSyn.Pos, vInputBase.Pos);
                    return false;
                }

                //Check whether initial value is valid literal for type.
                if (!args.CompileInfo.IsValidLiteral(dclFB, stInitialValueIEC, vInputBase.Type.Name))
                {
                    string sMsg = string.Format(Strings.StdExt_ParamInitValInvalid_3, dclFB.Name, stInputVar, stInitialValueIEC);
                    Error(args, sMsg, sec.SecSyn.Pos, vInputBase.Pos);
                    return false;
                }

                //Check whether the intitial value is a constant expression.
                if (!(args.CompileInfo as ICompileInfo2).IsConstantExpression(dclFB, stInitialValueIEC))
                {
                    string sMsg = string.Format(Strings.StdExt_ParamInitValInvalid_3, dclFB.Name, stInputVar, stInitialValueIEC);
                    Error(args, sMsg, sec.SecSyn.Pos, vInputBase.Pos);
                    return false;
                }

                //Convert initial value to IEC, for L,T etc.
                stInitialValueIEC = CompileInfo.FromConstantExpressionToIEC(dclFB, stInitialValueIEC, vInputBase.Type.Name, vInputBase.Type.LMMType.Class, MDecls.GetLibInfoFromCI(args.CompileInfo));
                // A null result means the initial value could not be converted to an IEC literal.
                if (stInitialValueIEC == null)
                {
                    string sMsg = string.Format(Strings.StdExt_ParamInitValInvalid_3, dclFB.Name, stInputVar, stInitialValueIEC);
                    Error(args, sMsg, sec.SecSyn.Pos, vInputBase.Pos);
                    return false;
                }
            }
            // Name and Desc text references are checked for every Param, including UPDATE and HIDE
            // ones; problems there are warnings only.
            CheckTextIfPresent(MDH.GetDef(sec, "Name"), args.Messages);
            CheckTextIfPresent(MDH.GetDef(sec, "Desc"), args.Messages);

            bool bOk = true;

            //Convert defaults, min and max parameters for L:= etc.
            string stDefaultExpression = null;
            // A Default that is already a valid literal is accepted unchanged and leaves
            // stDefaultExpression null; only non-literal defaults must be constant expressions,
            // and they are converted to IEC.
            IDef defDefault = MDH.GetDef(secFull, "Default");
            if (defDefault != null && vInputBase != null && !args.CompileInfo.IsValidLiteral(dclFB, (string)defDefault.Value, vInputBase.Type.Name))
            {
                if (!(args.CompileInfo as ICompileInfo2).IsConstantExpression(dclFB, (string)defDefault.Value))
                {
                    string sMsg = string.Format(Strings.StdExt_VarInvalidDefault_3, dclFB.Name, stInputVar, vInputBase.Type.Name);
                    Error(args, sMsg, defDefault.DefSyn.Pos, vInputBase.Pos);
                    bOk = false;
                }
                else
                {
                    stDefaultExpression = CompileInfo.FromConstantExpressionToIEC(dclFB, (string)defDefault.Value, vInputBase.Type.Name, vInputBase.Type.LMMType.Class, MDecls.GetLibInfoFromCI(args.CompileInfo));
                    if (stDefaultExpression == null)
                    {
                        string sMsg = string.Format(Strings.StdExt_VarInvalidDefault_3, dclFB.Name, stInputVar, vInputBase.Type.Name);
                        Error(args, sMsg, defDefault.DefSyn.Pos, vInputBase.Pos);
                        bOk = false;
                    }
                }
            }
            IDef defMax = MDH.GetDef(secFull, "Max");
            // Max is accepted when it is a valid literal or a constant expression; unlike Default
            // nothing is converted yet.
            if (defMax != null && vInputBase != null && !args.CompileInfo.IsValidLiteral(dclFB, (string)defMax.Value, vInputBase.Type.Name) && !(args.CompileInfo as ICompileInfo2).IsConstantExpression(dclFB, (string)defMax.Value))
            {
                string sMsg = string.Format(Strings.StdExt_VarInvalidMax_3, dclFB.Name, stInputVar, vInputBase.Type.Name);
                Error(args, sMsg, defMax.DefSyn.Pos, vInputBase.Pos);
                bOk = false;
            }
            IDef defMin = MDH.GetDef(secFull, "Min");
            // Min follows the same rule as Max.
            if (defMin != null && vInputBase != null && !args.CompileInfo.IsValidLiteral(dclFB, (string)defMin.Value, vInputBase.Type.Name) && !(args.CompileInfo as ICompileInfo2).IsConstantExpression(dclFB, (string)defMin.Value))
            {
                string sMsg = string.Format(Strings.StdExt_VarInvalidMin_3, dclFB.Name, stInputVar, vInputBase.Type.Name);
                Error(args, sMsg, defMin.DefSyn.Pos, vInputBase.Pos);
                bOk = false;
            }
            // Limits apply only to numeric or time types; the error points to Min when present,
            // else to Max.
            if ((defMax != null || defMin != null) && vInputBase != null)
            {
                if (!TypeH.IsNumeric(vInputBase.Type.LMMType.Class) && !TypeH.IsTime(vInputBase.Type.LMMType.Class))
                {
                    string sMsg = string.Format(Strings.StdExt_VarMinMaxOnlyNumeric, new object[0]);
                    Error(args, sMsg, (defMin != null ? defMin : defMax).DefSyn.Pos, vInputBase.Pos);
                    bOk = false;
                }
            }
            // Stops before the limit comparison if anything has failed so far or the variable was
            // not resolved, as in an UPDATE section whose path finds nothing.
            if (!bOk || vInputBase == null)
            {
                return bOk;
            }

            //Check limits.
            string stWhy = "";
            string stMaxIEC = null;
            string stMinIEC = null;
            // Max and Min are now converted to IEC literals for comparison, so a value accepted
            // above can still fail here.
            if (defMax != null)
            {
                stMaxIEC = CompileInfo.FromConstantExpressionToIEC(dclFB, (string)defMax.Value, vInputBase.Type.Name, vInputBase.Type.LMMType.Class, MDecls.GetLibInfoFromCI(args.CompileInfo));
                if (stMaxIEC == null)
                {
                    string sMsg = string.Format(Strings.StdExt_VarInvalidMax_3, dclFB.Name, stInputVar, vInputBase.Type.Name);
                    Error(args, sMsg, defMax.DefSyn.Pos, vInputBase.Pos);
                    bOk = false;
                }
            }
            if (defMin != null)
            {
                stMinIEC = CompileInfo.FromConstantExpressionToIEC(dclFB, (string)defMin.Value, vInputBase.Type.Name, vInputBase.Type.LMMType.Class, MDecls.GetLibInfoFromCI(args.CompileInfo));
                if (stMinIEC == null)
                {
                    string sMsg = string.Format(Strings.StdExt_VarInvalidMin_3, dclFB.Name, stInputVar, vInputBase.Type.Name);
                    Error(args, sMsg, defMin.DefSyn.Pos, vInputBase.Pos);
                    bOk = false;
                }
            }
            // Limits are compared only when both converted; for example Min 10 with Max 5 fails
            // IsMinMaxInLimits, and a non-empty reason is appended after ": ".
            if (stMaxIEC != null && stMinIEC != null)
            {
                stWhy = "";
                if (!TypeH.IsMinMaxInLimits(stMaxIEC, stMinIEC, vInputBase.Type.Name, ref stWhy))
                {
                    string sMsg = Strings.StdExt_LimitsNotCorrect + ((stWhy != string.Empty) ? ": " + stWhy : string.Empty);
                    Error(args, sMsg, sec.SecSyn.Pos, vInputBase.Pos);
                    bOk = false;
                }
            }
            // A converted Default wins over the variable's initial value; a Default written as a
            // plain literal leaves stDefaultExpression null, so the initial value is used. In
            // UPDATE or HIDE sections the initial value is null, so without a converted Default no
            // range check happens. A missing Min or Max is passed as null.
            stInitialValueIEC = stDefaultExpression != null ? stDefaultExpression : stInitialValueIEC;
            if (stInitialValueIEC != null)
            {
                // Only numeric and time types are range-checked; for an enum nothing is compared.
                if (TypeH.IsNumeric(vInputBase.Type.LMMType.Class) || TypeH.IsTime(vInputBase.Type.LMMType.Class))
                {
                    if (!TypeH.IsValueInLimits(stInitialValueIEC, stMinIEC, stMaxIEC, vInputBase.Type.LMMType.Class, out stWhy))
                    {
                        string sMsg = Strings.StdExt_InitialNotInLimit + ((stWhy != string.Empty) ? ": " + stWhy : string.Empty);
                        Error(args, sMsg, sec.SecSyn.Pos, vInputBase.Pos);
                        bOk = false;
                    }
                }
            }
            return bOk;
        }

        /// <summary>
        /// Io holds targeted Input and Output sections whose Variable must be an input or an output
        /// respectively; each has Name and Desc texts and an optional UpdateInTask reference,
        /// resolved later by CheckIoTasks.
        /// </summary>
        private static ISecSpec IoSpec()
        {
            string c = "Io";
            IList<string> list = Fun.Tuple<string>(new string[] { "UPDATE" });
            bool b = false;
            string stUrlOnlineHelp = "ApplicationComposer.chm::/ac_module_fb_sec_io.htm";
            SectionChecker check = new SectionChecker(CheckIos);
            IEntrySpec[] entries = new IEntrySpec[2];
            entries[0] = StandardExtension.SecOpt("Input", Fun.Tuple<string>(new string[] { "UPDATE", "HIDE" }), true, null, new SectionChecker(CheckIoInput), Fun.Tuple<IEntrySpec>(new IEntrySpec[]
            {
            StandardExtension.DefMandVar("Variable", new EVarKind?(EVarKind.VK_INPUT), null),
            StandardExtension.DefMandText("Name", null),
            StandardExtension.DefMandText("Desc", null),
            StandardExtension.DefOpt("UpdateInTask", DTTaskRef.Instance, null) }));
            entries[1] = StandardExtension.SecOpt("Output", Fun.Tuple<string>(new string[] { "UPDATE", "HIDE" }), true, null, new SectionChecker(CheckIoOutput), Fun.Tuple<IEntrySpec>(new IEntrySpec[]
            {
            StandardExtension.DefMandVar("Variable", new EVarKind?(EVarKind.VK_OUTPUT), null),
            StandardExtension.DefMandText("Name", null),
            StandardExtension.DefMandText("Desc", null),
            StandardExtension.DefOpt("UpdateInTask", DTTaskRef.Instance, null) }));
            return StandardExtension.SecOpt(c, list, b, stUrlOnlineHelp, check, Fun.Tuple<IEntrySpec>(entries));
        }

        /// <summary>
        /// I/O ids are the section targets and must be unique across inputs and outputs together,
        /// ignoring case; a duplicate is reported on the Io section with the first holder as
        /// related position.
        /// </summary>
        private static bool CheckIos(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            bool bOk = true;
            Dictionary<string, ISec> ids = new Dictionary<string, ISec>(StringComparer.InvariantCultureIgnoreCase);
            foreach (IEntry ent in secFull.Entries)
            {
                ISec secIo = ent as ISec;
                if (secIo != null && (GenH.StrEqCI(secIo.SecSyn.Name, "Input") || GenH.StrEqCI(secIo.SecSyn.Name, "Output")))
                {
                    if (ids.ContainsKey(secIo.SecSyn.Target))
                    {
                        string stMsg = string.Format(Strings.StdExt_DuplicateIoId_1, secIo.SecSyn.Target);
                        Error(args, stMsg, sec.SecSyn.Pos, ids[secIo.SecSyn.Target].SecSyn.Pos);
                        bOk = false;
                    }
                    else
                    {
                        ids.Add(secIo.SecSyn.Target, secIo);
                    }
                }
            }
            return bOk;
        }

        private static bool CheckIoInput(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            bool ok = CheckIoCommon(args, mdclFull.ImplementedBy, sec, secFull, true);
            return ok;
        }

        private static bool CheckIoOutput(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            bool ok = CheckIoCommon(args, mdclFull.ImplementedBy, sec, secFull, false);
            return ok;
        }

        /// <summary>
        /// Except for the text checks, nothing is checked for UPDATE or HIDE sections. Otherwise
        /// the variable is looked up in the block's input or output section as bIsInput selects; it
        /// must be primitive or enum, and its initial value, when present, must be a valid literal
        /// for its type.
        /// </summary>
        private static bool CheckIoCommon(IAnalyzerArgs args, IDecl dclFB, ISec sec, ISec secFull, bool bIsInput)
        {
            bool bOk = true;
            if (!MDH.HasUpdateOrHide(sec.SecSyn))
            {
                IInstanceAccess stVarPath = GetVarPath(args, secFull);
                // FindVarP searches only the declaration section bIsInput selects, using library
                // information derived from the compile info.
                IList<Pair<IDecl, IVar>> candidates = CompileInfo.FindVarP(args.CompileInfo, dclFB, bIsInput ? CompileInfo.EVarSection.Input : CompileInfo.EVarSection.Output, stVarPath, MDecls.GetLibInfoFromCI(args.CompileInfo));
                // The last candidate's second is the resolved variable and its first the
                // declaration holding it, which is the context for the literal check below.
                Pair<IDecl, IVar> pVarBase = (candidates.Count == 0) ? Fun.Pair<IDecl, IVar>(null, null) : Fun.Last<Pair<IDecl, IVar>>(candidates);
                IVar varBase = pVarBase.second;
                IDecl declBase = pVarBase.first;
                if (varBase == null)
                {
                    string sType = bIsInput ? Strings.StdExt_Input : Strings.StdExt_Output;
                    string sMsg = string.Format(Strings.StdExt_VarNotFound_3, sType, dclFB.Name, stVarPath);
                    Error(args, sMsg, sec.SecSyn.Pos, dclFB.Pos);
                    bOk = false;
                }
                else
                {
                    if (!args.CompileInfo.IsPrimitiveType(varBase.Type.Name) && !args.CompileInfo.IsEnumType(dclFB, varBase.Type.Name))
                    {
                        string sMsg = string.Format(Strings.StdExt_VarWrongType_4, dclFB.Name, stVarPath, Strings.StdExt_PrimitiveOrEnumType, varBase.Type.Name);
                        Error(args, sMsg, sec.SecSyn.Pos, varBase.Pos);
                        bOk = false;
                    }
                    else
                    {
                        string stReason;
                        string stInitialIEC = CompileInfo.GetInitialValueLit(dclFB, stVarPath.ToString(), pVarBase, out stReason, MDecls.GetLibInfoFromCI(args.CompileInfo));
                        // A null initial value with an empty reason means the variable simply has
                        // none and is accepted; a non-empty reason is an error.
                        if (stInitialIEC == null && stReason != "")
                        {
                            string sMsg = string.Format(Strings.StdExt_VarCouldNotDetermineInitVal_2, dclFB.Name, stVarPath);
                            Error(args, sMsg, sec.SecSyn.Pos, varBase.Pos);
                            bOk = false;
                        }
                        else if (stInitialIEC != null && !args.CompileInfo.IsValidLiteral(declBase, stInitialIEC, varBase.Type.Name))
                        {
                            string sMsg = string.Format(Strings.StdExt_VarWrongInitVal_3, dclFB.Name, stVarPath, stInitialIEC);
                            Error(args, sMsg, sec.SecSyn.Pos, varBase.Pos);
                            bOk = false;
                        }
                    }
                }
            }
            CheckTextIfPresent(MDH.GetDef(sec, "Name"), args.Messages);
            CheckTextIfPresent(MDH.GetDef(sec, "Desc"), args.Messages);
            return bOk;
        }

        private static ISecSpec VarArraysSpec()
        {
            string c = "VarArrays";
            IList<string> list = Fun.Tuple<string>(new string[] { "UPDATE" });
            bool b = false;
            string stUrlOnlineHelp = "ApplicationComposer.chm::/ac_module_fb_sec_vararray.htm";
            SectionChecker check = new SectionChecker(StandardExtension.CheckVarArrays);
            IEntrySpec[] entries = new IEntrySpec[1];
            entries[0] = StandardExtension.SecOpt("VarArray", Fun.Tuple<string>(new string[0]), true, null, new SectionChecker(StandardExtension.CheckVarArray), Fun.Tuple<IEntrySpec>(new IEntrySpec[]
            {
            StandardExtension.DefMandVar("Variable", new EVarKind?(EVarKind.VK_INPUT), null),
            StandardExtension.DefMandVar("Var_Count", new EVarKind?(EVarKind.VK_INPUT), null),
            StandardExtension.DefOpt("Inst_Name", DTStringLit.Instance, null),
            StandardExtension.DefOpt("Pragmas", DTPragmaList.Instance, null)
            }));
            return StandardExtension.SecOpt(c, list, b, stUrlOnlineHelp, check, Fun.Tuple<IEntrySpec>(entries));
        }

        /// <summary>
        /// Inst_Name values must be unique ignoring case, but empty names and names containing
        /// %VARIABLEPATH% in any letter case are exempt from the check.
        /// </summary>
        private static bool CheckVarArrays(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            bool bOk = true;
            Dictionary<string, IDef> ids = new Dictionary<string, IDef>(StringComparer.InvariantCultureIgnoreCase);
            foreach (ISec secVA in MDH.GetSecs(secFull.Entries, "VarArray"))
            {
                IDef defName = MDH.GetDef(secVA, "Inst_Name");
                string stName = MDH.GetDefOptVal<string>(defName, "");
                string stNameUpper = stName.ToUpperInvariant();
                if (!stNameUpper.Equals(""))
                {
                    if (!stNameUpper.Contains("%VARIABLEPATH%"))
                    {
                        if (ids.ContainsKey(stName))
                        {
                            string stMsg = string.Format(Strings.StdExt_DuplicateInstName_1, stName);
                            Error(args, stMsg, defName.DefSyn.Pos, ids[stName].DefSyn.Pos);
                            bOk = false;
                        }
                        else
                        {
                            ids.Add(stName, defName);
                        }
                    }
                }
            }
            return bOk;
        }

        /// <summary>
        /// Unless UPDATE or HIDE is present, Variable must be an input whose type is a pointer to a
        /// non-pointer type: POINTER TO INT passes, INT and POINTER TO POINTER TO INT fail. The
        /// Var_Count check runs in every case.
        /// </summary>
        private static bool CheckVarArray(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            bool bOk = true;
            IDecl dclFB = mdclFull.ImplementedBy;
            if (!MDH.HasUpdateOrHide(sec.SecSyn))
            {
                IInstanceAccess stInputVar = GetVarPath(args, secFull);
                IVar vInput = MDH.FindInputVar(args.CompileInfo, dclFB, stInputVar);
                if (vInput == null)
                {
                    string sMsg = string.Format(Strings.StdExt_VarInputNotFound_2, stInputVar, dclFB.Name);
                    Error(args, sMsg, sec.SecSyn.Pos, dclFB.Pos);
                    bOk = false;
                }
                else
                {
                    if (!(vInput.Type is IIECPointerType) || MDH.DeRef(vInput.Type) is IIECPointerType)
                    {
                        Error(args, Strings.StdExt_ExpectedPointerToT, sec.SecSyn.Pos, vInput.Pos);
                        bOk = false;
                    }
                }
            }
            IDef defCount = MDH.GetDef(sec, "Var_Count");
            if (defCount != null)
            {
                IList<Pair<IDecl, IVar>> varCandidates = StandardExtension.CheckVarCount(args, mdcl, defCount);
                if (varCandidates.Count == 0)
                {
                    bOk = false;
                }
            }
            return bOk;
        }

        /// <summary>
        /// InstRef and InstRef_Multi are targeted sections allowing UPDATE and HIDE; both name an
        /// input Variable and Desc text, InstRef adds an Optional flag, and InstRef_Multi adds
        /// Var_Count and Cardinality.
        /// </summary>
        private static ISecSpec InstRefsSpec()
        {
            string c = "InstRefs";
            IList<string> list = Fun.Tuple<string>(new string[] { "UPDATE" });
            bool b = false;
            string stUrlOnlineHelp = "ApplicationComposer.chm::/ac_module_fb_sec_instrefs.htm";
            SectionChecker check = new SectionChecker(StandardExtension.CheckInstRefs);
            IEntrySpec[] entries = new IEntrySpec[2];
            entries[0] = StandardExtension.SecOpt("InstRef", Fun.Tuple<string>(new string[] { "UPDATE", "HIDE" }), true, null, new SectionChecker(StandardExtension.CheckInstRef), Fun.Tuple<IEntrySpec>(new IEntrySpec[]
            {
            StandardExtension.DefMandVar("Variable", new EVarKind?(EVarKind.VK_INPUT), null),
            StandardExtension.DefMandText("Desc", null),
            StandardExtension.DefOpt("Optional", DTBoolFlag.Instance, null)
            }));
            entries[1] = StandardExtension.SecOpt("InstRef_Multi", Fun.Tuple<string>(new string[] { "UPDATE", "HIDE" }), true, null, new SectionChecker(StandardExtension.CheckInstRefMulti), Fun.Tuple<IEntrySpec>(new IEntrySpec[]
            {
            StandardExtension.DefMandVar("Variable", new EVarKind?(EVarKind.VK_INPUT), null),
            StandardExtension.DefMandVar("Var_Count", new EVarKind?(EVarKind.VK_INPUT), null),
            StandardExtension.DefMandText("Desc", null),
            StandardExtension.DefMand("Cardinality", DTCard.Instance, null)
            }));
            return StandardExtension.SecOpt(c, list, b, stUrlOnlineHelp, check, Fun.Tuple<IEntrySpec>(entries));
        }

        /// <summary>
        /// Reference ids are the section targets and must be unique across InstRef and
        /// InstRef_Multi together, ignoring case.
        /// </summary>
        private static bool CheckInstRefs(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            bool bOk = true;
            Dictionary<string, ISec> refs = new Dictionary<string, ISec>(StringComparer.InvariantCultureIgnoreCase);
            foreach (IEntry ent in secFull.Entries)
            {
                ISec secInstRef = ent as ISec;
                if (secInstRef != null && (GenH.StrEqCI(secInstRef.SecSyn.Name, "InstRef") || GenH.StrEqCI(secInstRef.SecSyn.Name, "InstRef_Multi")))
                {
                    if (refs.ContainsKey(secInstRef.SecSyn.Target))
                    {
                        string stMsg = string.Format(Strings.StdExt_DuplicateInstRef_1, secInstRef.SecSyn.Target);
                        Error(args, stMsg, sec.SecSyn.Pos, refs[secInstRef.SecSyn.Target].SecSyn.Pos);
                        bOk = false;
                    }
                    else
                    {
                        refs.Add(secInstRef.SecSyn.Target, secInstRef);
                    }
                }
            }
            return bOk;
        }

        private static bool CheckInstRef(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            return StandardExtension.CheckInstRefCommon(args, mdcl, mdclFull, sec, secFull, false);
        }

        /// <summary>
        /// Common reference checks, then the Var_Count variable must be an integral input; an empty
        /// candidate list marks failure.
        /// </summary>
        private static bool CheckInstRefMulti(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            bool bOk = StandardExtension.CheckInstRefCommon(args, mdcl, mdclFull, sec, secFull, true);
            IDef defCount = MDH.GetDef(sec, "Var_Count");
            if (defCount != null)
            {
                IList<Pair<IDecl, IVar>> varCandidates = StandardExtension.CheckVarCount(args, mdcl, defCount);
                if (varCandidates.Count == 0)
                {
                    bOk = false;
                }
            }
            return bOk;
        }

        /// <summary>
        /// Unless UPDATE or HIDE is present, a single reference uses the variable type as is and a
        /// multi reference its dereferenced type. That type must be an interface, or a pointer to a
        /// function block or struct: a single POINTER TO MyFB passes, and a multi reference needs a
        /// pointer whose target is an interface or such a pointer.
        /// </summary>
        private static bool CheckInstRefCommon(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull, bool bIsMulti)
        {
            bool bOk = true;
            ICompileInfo ci = args.CompileInfo;
            if (!MDH.HasUpdateOrHide(sec.SecSyn))
            {
                IDecl dclFB = mdclFull.ImplementedBy;
                IInstanceAccess stInputVar = GetVarPath(args, secFull);
                IVar vInput = MDH.FindInputVar(args.CompileInfo, dclFB, stInputVar);
                if (vInput == null)
                {
                    string sMsg = string.Format(Strings.StdExt_VarInputNotFound_2, stInputVar, dclFB.Name);
                    Error(args, sMsg, sec.SecSyn.Pos, dclFB.Pos);
                    return false;
                }
                IIECType itype = bIsMulti ? MDH.DeRef(vInput.Type) : vInput.Type;
                if (itype == null)
                {
                    string sMsg = string.Format(Strings.StdExt_VarWrongType_4, dclFB.Name, stInputVar, Strings.StdExt_PointerType, vInput.Type.Name);
                    Error(args, sMsg, sec.SecSyn.Pos, vInput.Pos);
                    bOk = false;
                }
                else if (!ci.IsInterfaceType(itype))
                {
                    if (!(itype is IECPointerType) || !ci.IsFBOrStructType(MDH.DeRef(itype)))
                    {
                        string sMsg = string.Format(Strings.StdExt_ExpectedPointerToT_3, dclFB.Name, stInputVar, itype.Name);
                        Error(args, sMsg, sec.SecSyn.Pos, vInput.Pos);
                        bOk = false;
                    }
                }
            }
            CheckTextIfPresent(MDH.GetDef(sec, "Desc"), args.Messages);
            return bOk;
        }

        /// <summary>
        /// Constraints only holds an optional Referenced_By declaration path.
        /// </summary>
        private static ISecSpec ConstraintsSpec()
        {
            string c = "Constraints";
            IList<string> list = Fun.Tuple<string>(new string[] { "UPDATE" });
            bool b = false;
            string stUrlOnlineHelp = "ApplicationComposer.chm::/ac_module_fb_sec_constraints.htm";
            SectionChecker check = new SectionChecker(CheckConstraints);
            IEntrySpec[] entries = new IEntrySpec[1];
            entries[0] = StandardExtension.DefOptDecl("Referenced_By", null);
            return StandardExtension.SecOpt(c, list, b, stUrlOnlineHelp, check, Fun.Tuple<IEntrySpec>(entries));
        }

        /// <summary>
        /// Referenced_By must resolve, in the project and object of the implementing block, to an
        /// interface declaration; a missing or non-interface declaration fails.
        /// </summary>
        private static bool CheckConstraints(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            IDef def = MDH.GetDef(sec, "Referenced_By");
            if (def != null)
            {
                DPath dp = (DPath)def.Value;
                ISourcePos pos = mdclFull.ImplementedBy.Pos;
                IDecl intf = args.CompileInfo.FindDeclaration(pos.ProjectHandle, pos.ObjectGuid, dp.ToString());
                if (intf == null || intf.DeclType != EDeclType.DECLTYPE_INTERFACE)
                {
                    Error(args, Strings.StdExt_ExpectedInterfaceType, def.DefSyn.Pos);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Untargeted Visu section with Embedded and Page visualisation name lists and a
        /// Toplevel_Tab flag.
        /// </summary>
        private static ISecSpec VisuSpec()
        {
            string stUrlOnlineHelp = "ApplicationComposer.chm::/ac_module_fb_sec_visu.htm";
            SectionChecker check = new SectionChecker(CheckVisu);
            IEntrySpec[] entries = new IEntrySpec[3];
            entries[0] = DefOptVisuList("Embedded", null);
            entries[1] = DefOptVisuList("Page", null);
            entries[2] = DefOpt("Toplevel_Tab", DTBoolFlag.Instance, null);
            return SecOpt("Visu", Fun.Tuple<string>(new string[] { "UPDATE" }), false, stUrlOnlineHelp, check, Fun.Tuple<IEntrySpec>(entries));
        }

        /// <summary>
        /// The %PAGE_VISU% placeholder is not allowed as a page; every other page name goes to
        /// CheckPageVisu. An embedded placeholder is an error only when no page visualisation is
        /// listed; otherwise each embedded name, placeholder included, goes to CheckEmbeddedVisu.
        /// Empty lists are used when a definition is missing.
        /// </summary>
        private static bool CheckVisu(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            bool bOk = true;
            IDecl dclFB = mdclFull.ImplementedBy;
            IDef defPage = MDH.GetDef(secFull, "Page");
            IDef defEmb = MDH.GetDef(secFull, "Embedded");
            List<string> lstPageVisu = MDH.GetDefOptVal(defPage, new List<string>());
            List<string> lstEmbVisu = MDH.GetDefOptVal(defEmb, new List<string>());
            VisuChecker vCheck = new VisuChecker();
            foreach (string stVisuName in lstPageVisu)
            {
                if (GenH.StrEqCI("%PAGE_VISU%", stVisuName))
                {
                    string stMsg = string.Format(Strings.StdExt_VisuPlaceHolder_1, "%PAGE_VISU%");
                    Error(args, stMsg, defPage.DefSyn.Pos);
                    bOk = false;
                }
                else
                {
                    // Fun.Bind1st fixes mdclFull as first argument, turning GetMaxConnections and
                    // IsMultiSlot into functions of the slot id alone for the visualisation
                    // checker.
                    if (!vCheck.CheckPageVisu(dclFB, Fun.Bind1st(new Fun2<IMDecl, string, int>(StandardExtension.GetMaxConnections), mdclFull), Fun.Bind1st(new Fun2<IMDecl, string, bool>(StandardExtension.IsMultiSlot), mdclFull), stVisuName, defPage.DefSyn.Pos, args.Messages))
                    {
                        bOk = false;
                    }
                }
            }
            foreach (string stVisuName in lstEmbVisu)
            {
                // The continue skips CheckEmbeddedVisu for a placeholder that has no page to refer
                // to.
                if (GenH.StrEqCI("%PAGE_VISU%", stVisuName) && lstPageVisu.Count == 0)
                {
                    string stMsg = string.Format(Strings.StdExt_VisuPalceholderWithoutPage_1, "%PAGE_VISU%");
                    Error(args, stMsg, defEmb.DefSyn.Pos);
                    bOk = false;
                    continue;
                }
                if (!vCheck.CheckEmbeddedVisu(dclFB, stVisuName, defEmb.DefSyn.Pos, args.CompileInfo, args.Messages))
                {
                    bOk = false;
                }
            }
            return bOk;
        }

        /// <summary>
        /// Connection count a slot id allows: 1 for a Slot, the cardinality's upper bound for a
        /// Slot_Multi (which may be 0), and -1 when no slot has that id or there is no Slots
        /// section. Ids compare ignoring case and Slot matches are tried first.
        /// </summary>
        private static int GetMaxConnections(IMDecl mdcl, string stSlotId)
        {
            ISec secSlots = MDH.GetSec(mdcl, "Slots");
            if (secSlots != null)
            {
                foreach (ISec secSlot in MDH.GetSecs(secSlots.Entries, "Slot"))
                {
                    if (GenH.StrEqCI(stSlotId, secSlot.SecSyn.Target))
                    {
                        return 1;
                    }
                }
                foreach (ISec secSlotM in MDH.GetSecs(secSlots.Entries, "Slot_Multi"))
                {
                    if (GenH.StrEqCI(stSlotId, secSlotM.SecSyn.Target))
                    {
                        Pair<int, int> pairCard = MDH.GetDefVal<Pair<int, int>>(secSlotM, "Cardinality");
                        return pairCard.second;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// True only for a Slot_Multi with that id; a Slot match, no match or a missing Slots
        /// section gives false.
        /// </summary>
        internal static bool IsMultiSlot(IMDecl mdcl, string stSlotId)
        {
            ISec secSlots = MDH.GetSec(mdcl, "Slots");
            if (secSlots != null)
            {
                foreach (ISec secSlot in MDH.GetSecs(secSlots.Entries, "Slot"))
                {
                    if (GenH.StrEqCI(stSlotId, secSlot.SecSyn.Target))
                    {
                        return false;
                    }
                }
                foreach (ISec secSlotM in MDH.GetSecs(secSlots.Entries, "Slot_Multi"))
                {
                    if (GenH.StrEqCI(stSlotId, secSlotM.SecSyn.Target))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Proxies contains targeted Proxy sections, each naming an FB declaration and any number
        /// of targeted MirrorVar sections with an input Variable.
        /// </summary>
        private static ISecSpec ProxySpec()
        {
            string c = "Proxies";
            IList<string> list = Fun.Tuple<string>(new string[] { "UPDATE" });
            bool b = false;
            string stUrlOnlineHelp = "ApplicationComposer.chm::/ac_module_fb_sec_proxies.htm";
            SectionChecker check = new SectionChecker(NoCheck);
            IEntrySpec[] entries = new IEntrySpec[1];
            entries[0] = StandardExtension.SecOpt("Proxy", Fun.Tuple<string>(new string[] { "UPDATE" }), true, null, new SectionChecker(StandardExtension.CheckProxy), Fun.Tuple<IEntrySpec>(new IEntrySpec[]
            {
            StandardExtension.DefMandDecl("FB", null),
            StandardExtension.SecOpt("MirrorVar", Fun.Tuple<string>(new string[] { "UPDATE" }), true, null, new SectionChecker(StandardExtension.CheckMirrorVarDummy), Fun.Tuple<IEntrySpec>(new IEntrySpec[]
            {
                StandardExtension.DefMandVar("Variable", new EVarKind?(EVarKind.VK_INPUT), null)
            }))
            }));
            return StandardExtension.SecOpt(c, list, b, stUrlOnlineHelp, check, Fun.Tuple<IEntrySpec>(entries));
        }

        /// <summary>
        /// Accepts every MirrorVar section; the mirror checks need the enclosing Proxy section and
        /// run in CheckMirrorVar, called from CheckProxy.
        /// </summary>
        private static bool CheckMirrorVarDummy(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec secProxy, ISec secFullProxy)
        {
            return true;
        }

        /// <summary>
        /// Called only by CheckProxy after the FB was found. For each MirrorVar, the Variable must
        /// exist in both the proxy FB and the module's block; a missing proxy variable is reported
        /// before a missing module variable, and type checks run only when both exist.
        /// </summary>
        private static bool CheckMirrorVar(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec secProxy, ISec secFullProxy)
        {
            ICompileInfo ci = args.CompileInfo;
            ISourcePos posModuleDecl = mdclFull.DeclSyn.Pos;
            IDef defFB = MDH.GetDef(secFullProxy, "FB");
            string stFBName = ((DPath)defFB.Value).ToString();
            IDecl dclFB = ci.FindDeclaration(posModuleDecl.ProjectHandle, posModuleDecl.ObjectGuid, stFBName);
            IDecl dclModule = mdclFull.ImplementedBy;
            bool bOk = true;
            foreach (ISec secMirror in MDH.GetSecs(secFullProxy.Entries, "MirrorVar"))
            {
                // The explicit null fallback turns a missing access path into null, reported as an
                // invalid variable access.
                IInstanceAccess iaVar = MDH.GetDefOptVal(secMirror, "Variable", (IInstanceAccess)null);
                if (iaVar == null)
                {
                    string stMsg = Strings.Err_Check_InvalidVarAccess;
                    args.Messages.Add(new Msg(ELogSeverity.error, stMsg, secMirror.SecSyn.Pos));
                    bOk = false;
                }
                else
                {
                    //Check presence of secMirror vars.
                    IVar vProxy = MDH.FindAnyVar(ci, dclFB, iaVar);
                    IVar vModule = MDH.FindAnyVar(ci, dclModule, iaVar);
                    if (vProxy == null)
                    {
                        string stMsg = string.Format(Strings.Err_Check_ProxyNoProxyVar_2, iaVar.ToString(), dclFB.Name);
                        args.Messages.Add(new Msg(ELogSeverity.error, stMsg, secMirror.SecSyn.Pos));
                        bOk = false;
                    }
                    else if (vModule == null)
                    {
                        string stMsg = string.Format(Strings.Err_Check_ProxyNoModuleVar_2, iaVar.ToString(), dclModule.Name);
                        args.Messages.Add(new Msg(ELogSeverity.error, stMsg, secMirror.SecSyn.Pos));
                        bOk = false;
                    }
                    else
                    {
                        //Check types of vars.
                        if (!GenH.StrEqCI(vProxy.Type.Name, vModule.Type.Name))
                        {
                            string stMsg = string.Format(Strings.Err_Check_ProxyVarsDiffType_1, iaVar.ToString());
                            args.Messages.Add(new Msg(ELogSeverity.error, stMsg, secMirror.SecSyn.Pos));
                            bOk = false;
                        }
                        if (!ci.IsPrimitiveType(vProxy.Type.Name))
                        {
                            string stMsg = string.Format(Strings.Err_Check_ProxyProxVarOnlyPrimitve_1, iaVar.ToString());
                            args.Messages.Add(new Msg(ELogSeverity.error, stMsg, secMirror.SecSyn.Pos));
                            bOk = false;
                        }
                        if (!ci.IsPrimitiveType(vModule.Type.Name))
                        {
                            string stMsg = string.Format(Strings.Err_Check_ProxyModVarOnlyPrimitve_1, iaVar.ToString());
                            args.Messages.Add(new Msg(ELogSeverity.error, stMsg, secMirror.SecSyn.Pos));
                            bOk = false;
                        }
                    }
                }
            }
            return bOk;
        }

        /// <summary>
        /// The FB must be a function block declaration, and the module base library must be in the
        /// pool and provide the IBaseInstance and IModule interfaces; any of these failing returns
        /// false at once. After that, problems are collected: the FB must implement IBaseInstance,
        /// must not implement IModule, needs SetProxyIdentification with the exact signature, and
        /// its mirror variables are checked.
        /// </summary>
        private static bool CheckProxy(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            ICompileInfo ci = args.CompileInfo;
            ISourcePos posDef = mdclFull.DeclSyn.Pos;
            IDef def = MDH.GetDef(secFull, "FB");
            string stFBName = ((DPath)def.Value).ToString();
            IDecl dclFB = ci.FindDeclaration(posDef.ProjectHandle, posDef.ObjectGuid, stFBName);
            if (dclFB == null || dclFB.DeclType != EDeclType.DECLTYPE_FUNCTION_BLOCK)
            {
                string stMsg = string.Format(Strings.Err_Check_ProxyFBNotFound_1, stFBName);
                args.Messages.Add(new Msg(ELogSeverity.error, stMsg, def.DefSyn.Pos));
                return false;
            }
            bool bOk = true;
            // -1 marks the module base library as absent from the pool.
            int nModAhPoolHandle = LibH.GetModuleBaseLibHandle(args.CompileInfo);
            if (nModAhPoolHandle == -1)
            {
                string stMsg = Strings.Err_Check_ACModuleBaseNotFoundInPool;
                args.Messages.Add(new Msg(ELogSeverity.error, stMsg, def.DefSyn.Pos));
                return false;
            }
            // Both interfaces are looked up in the module base library with Guid.Empty as object
            // id and must be interface declarations.
            IDecl iif = ci.FindDeclaration(nModAhPoolHandle, Guid.Empty, "IBaseInstance");
            if (iif == null || iif.DeclType != EDeclType.DECLTYPE_INTERFACE)
            {
                string stMsg = Strings.Err_Check_IBaseInstanceNotFound;
                args.Messages.Add(new Msg(ELogSeverity.error, stMsg, def.DefSyn.Pos));
                return false;
            }
            IDecl iifModule = ci.FindDeclaration(nModAhPoolHandle, Guid.Empty, "IModule");
            if (iifModule == null || iifModule.DeclType != EDeclType.DECLTYPE_INTERFACE)
            {
                string stMsg = Strings.Err_Check_IModuleNotFound;
                args.Messages.Add(new Msg(ELogSeverity.error, stMsg, def.DefSyn.Pos));
                return false;
            }
            if (!ci.ImplementsInterface(dclFB, iif))
            {
                string stMsg = string.Format(Strings.Err_Check_ProxyFBDoesNotImplementIBaseInstance_1, stFBName);
                args.Messages.Add(new Msg(ELogSeverity.error, stMsg, def.DefSyn.Pos));
                args.Messages.Add(new Msg(ELogSeverity.info, Strings.Inf_RelatedMessage, dclFB.Pos));
                bOk = false;
            }
            if (ci.ImplementsInterface(dclFB, iifModule))
            {
                string stMsg = string.Format(Strings.Err_Check_ProxyFBDoesImplementIModule_1, stFBName);
                args.Messages.Add(new Msg(ELogSeverity.error, stMsg, def.DefSyn.Pos));
                args.Messages.Add(new Msg(ELogSeverity.info, Strings.Inf_RelatedMessage, dclFB.Pos));
                bOk = false;
            }
            // Signature and mirror-variable checks run even after an interface error, so all proxy
            // problems appear together.
            if (!StandardExtension.CheckSetProxyIdentification(dclFB, def.DefSyn.Pos, args.Messages))
            {
                bOk = false;
            }
            if (!StandardExtension.CheckMirrorVar(args, mdcl, mdclFull, sec, secFull))
            {
                bOk = false;
            }
            return bOk;
        }

        /// <summary>
        /// Expects SetProxyIdentification taking POINTER TO BYTE, UDINT, UDINT and POINTER TO MEnv,
        /// with empty lists for the other two signature parts. OK gives true; a missing method is
        /// reported at pos with the block as related position; any other result is reported as a
        /// wrong signature related to the method.
        /// </summary>
        private static bool CheckSetProxyIdentification(IDecl dclFB, ISourcePos pos, IList<IMsg> msgs)
        {
            IDecl dclMethod;
            switch (GenH.HasMethodWithSignature(dclFB, "SetProxyIdentification", Fun.Tuple<string>( new string[] { "POINTER TO BYTE", "UDINT", "UDINT", "POINTER TO MEnv" }), Fun.Tuple<string>(new string[0]), Fun.Tuple<string>(new string[0]), out dclMethod))
            {
                case EMethodCheckRes.MethodNotFound:
                    {
                        string stMsg = string.Format(Strings.Err_Check_ProxyFBNoSetIdentification_1, dclFB.Name);
                        msgs.Add(new Msg(ELogSeverity.error, stMsg, pos));
                        msgs.Add(new Msg(ELogSeverity.info, Strings.Inf_RelatedMessage, dclFB.Pos));
                        return false;
                    }
                case EMethodCheckRes.WrongSignature:
                default:
                    {
                        string stMsg = string.Format(Strings.Err_Check_ProxyFBSetIdentificationWrongSignature_1, dclFB.Name);
                        msgs.Add(new Msg(ELogSeverity.error, stMsg, pos));
                        msgs.Add(new Msg(ELogSeverity.info, Strings.Inf_RelatedMessage, dclMethod.Pos));
                        return false;
                    }
                case EMethodCheckRes.OK:
                    {
                        return true;
                    }
            }
        }

        /// <summary>
        /// DeviceGenerator groups four kinds of targeted sections: Device (identification or
        /// wildcards, and a parent), Parameters (SetParameter and AddParameter), IOMapping (Connect
        /// or Demand, and a parent) and InstRefMapping (Demand, and a parent). Ids and types are
        /// string literals, so their numeric form is checked by parsing in the checkers.
        /// </summary>
        private static ISecSpec DevGenSpec()
        {
            string stUrlOnlineHelp = "ApplicationComposer.chm::/ac_module_fb_sec_DeviceGenerator.htm";
            SectionChecker check = new SectionChecker(StandardExtension.NoCheck);
            string c = "DeviceGenerator";
            IList<string> list = Fun.Tuple<string>(new string[] { "UPDATE" });
            bool b = false;
            IEntrySpec[] entries = new IEntrySpec[4];
            entries[0] = StandardExtension.SecOpt("Device", Fun.Tuple<string>(new string[] { "UPDATE" }), true, "ApplicationComposer.chm::/ac_module_fb_sec_DeviceGenerator_device.htm", new SectionChecker(StandardExtension.CheckDevice), Fun.Tuple<IEntrySpec>(new IEntrySpec[]
            {
            StandardExtension.SecOpt("Identification", Fun.Tuple<string>(new string[] { "UPDATE" }), false, null, new SectionChecker(StandardExtension.CheckDeviceId), Fun.Tuple<IEntrySpec>(new IEntrySpec[]
            {
                StandardExtension.DefMand("Type", DTStringLit.Instance, null),
                StandardExtension.DefMand("ID", DTStringLit.Instance, null),
                StandardExtension.DefMand("Version", DTStringLit.Instance, null),
                StandardExtension.DefOpt("ModuleID", DTStringLit.Instance, null)
            })),
            StandardExtension.SecOpt("Wildcard", Fun.Tuple<string>(new string[] { "UPDATE" }), true, "ApplicationComposer.chm::/ac_module_fb_sec_DeviceGenerator_wildcard.htm", new SectionChecker(StandardExtension.CheckDeviceWildcard), Fun.Tuple<IEntrySpec>(new IEntrySpec[]
            {
                StandardExtension.DefMandText("Desc", null)
            })),
            StandardExtension.SecOpt("FlexibleWildcard", Fun.Tuple<string>(new string[] { "UPDATE" }), true, "ApplicationComposer.chm::/ac_module_fb_sec_DeviceGenerator_wildcard.htm", new SectionChecker(StandardExtension.CheckDeviceFlexibleWildcard), Fun.Tuple<IEntrySpec>(new IEntrySpec[]
            {
                StandardExtension.DefMandText("Desc", null),
                StandardExtension.DefMand("Maximum", DTLiteral.Instance, null)
            })),
            StandardExtension.DefOpt("Parent", DTId.Instance, null)
            }));
            entries[1] = StandardExtension.SecOpt("Parameters", Fun.Tuple<string>(new string[] { "UPDATE" }), true, "ApplicationComposer.chm::/ac_module_fb_sec_DeviceGenerator_parameter.htm", new SectionChecker(StandardExtension.CheckDeviceParameters), Fun.Tuple<IEntrySpec>(new IEntrySpec[]
            {
            StandardExtension.SecOpt("SetParameter", Fun.Tuple<string>(new string[] { "UPDATE" }), true, null, new SectionChecker(StandardExtension.CheckDeviceSetParameter), Fun.Tuple<IEntrySpec>(new IEntrySpec[]
            {
                StandardExtension.DefMand("ParameterID", DTStringLit.Instance, null),
                StandardExtension.DefMand("ElemPath", DTStringLit.Instance, null),
                StandardExtension.DefMand("Value", DTStringLit.Instance, null),
                StandardExtension.DefOpt("ConnectorID", DTStringLit.Instance, null)
            })),
            StandardExtension.SecOpt("AddParameter", Fun.Tuple<string>(new string[] { "UPDATE" }), true, null, new SectionChecker(StandardExtension.CheckDeviceAddParameter), Fun.Tuple<IEntrySpec>(new IEntrySpec[]
            {
                StandardExtension.DefMand("ParameterID", DTStringLit.Instance, null),
                StandardExtension.DefOpt("ConnectorID", DTStringLit.Instance, null),
                StandardExtension.DefMand("ParameterName", DTStringLit.Instance, null),
                StandardExtension.DefMand("ParameterType", DTStringLit.Instance, null)
            }))
            }));
            entries[2] = StandardExtension.SecOpt("IOMapping", Fun.Tuple<string>(new string[] { "UPDATE" }), true, "ApplicationComposer.chm::/ac_module_fb_sec_DeviceGenerator_connect.htm", new SectionChecker(StandardExtension.CheckIOMapping), Fun.Tuple<IEntrySpec>(new IEntrySpec[]
            {
            StandardExtension.SecOpt("Connect", Fun.Tuple<string>(new string[] { "UPDATE" }), false, "ApplicationComposer.chm::/ac_module_fb_sec_DeviceGenerator_connect.htm", new SectionChecker(StandardExtension.CheckIOConnect), Fun.Tuple<IEntrySpec>(new IEntrySpec[]
            {
                StandardExtension.DefMand("ParameterID", DTStringLit.Instance, null),
                StandardExtension.DefMand("ElemPath", DTStringLit.Instance, null),
                StandardExtension.DefOpt("ConnectorID", DTStringLit.Instance, null)
            })),
            StandardExtension.SecOpt("Demand", Fun.Tuple<string>(new string[] { "UPDATE" }), false, "ApplicationComposer.chm::/ac_module_fb_sec_DeviceGenerator_demand.htm", new SectionChecker(StandardExtension.CheckIODemand), Fun.Tuple<IEntrySpec>(new IEntrySpec[]
            {
                StandardExtension.DefMandText("Desc", null),
                StandardExtension.DefMand("Properties", DTIdList.Instance, null)
            })),
            StandardExtension.DefOpt("Parent", DTId.Instance, null)
            }));
            entries[3] = StandardExtension.SecOpt("InstRefMapping", Fun.Tuple<string>(new string[] { "UPDATE" }), true, null, new SectionChecker(StandardExtension.CheckInstRefMapping), Fun.Tuple<IEntrySpec>(new IEntrySpec[]
            {
            StandardExtension.SecOpt("Demand", Fun.Tuple<string>(new string[] { "UPDATE" }), false, null, new SectionChecker(StandardExtension.CheckInstRefDemand), Fun.Tuple<IEntrySpec>(new IEntrySpec[]
            {
                StandardExtension.DefMandText("Desc", null),
                StandardExtension.DefMand("Properties", DTIdList.Instance, null)
            })),
            StandardExtension.DefOpt("Parent", DTId.Instance, null)
            }));
            return StandardExtension.SecOpt(c, list, b, stUrlOnlineHelp, check, Fun.Tuple<IEntrySpec>(entries));
        }

        /// <summary>
        /// The Parameters container itself has no rules; its SetParameter and AddParameter
        /// subsections are checked individually.
        /// </summary>
        private static bool CheckDeviceParameters(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            return true;
        }

        /// <summary>
        /// AddParameter and SetParameter both use the numeric id checks of CheckParameter.
        /// </summary>
        private static bool CheckDeviceAddParameter(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            bool bOk = CheckParameter(args, mdcl, mdclFull, sec, secFull);
            return bOk;
        }

        private static bool CheckDeviceSetParameter(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            bool bOk = CheckParameter(args, mdcl, mdclFull, sec, secFull);
            return bOk;
        }

        /// <summary>
        /// Type must parse as Int32; a parse failure adds the exception message, leaves the type 0
        /// and the repository lookup still runs. Version "*", in any case, is replaced by the
        /// newest version known for that type and ID. A ModuleID selects a module identification,
        /// otherwise a device identification; the result must exist in the device repository.
        /// </summary>
        private static bool CheckDeviceId(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            bool bOk = true;
            IDef defType = MDH.GetDef(secFull, "Type");
            int nType = 0;
            try
            {
                nType = Int32.Parse((string)defType.Value);
            }
            catch (Exception ex)
            {
                bOk = false;
                args.Messages.Add(new Msg(ELogSeverity.error, ex.Message, defType.DefSyn.Pos));
            }
            string stVersion = MDH.GetDefVal<string>(secFull, "Version");
            string stID = MDH.GetDefVal<string>(secFull, "ID");
            // The null fallback tells the two identification kinds apart: only a present ModuleID
            // selects the module form.
            string stModuleID = MDH.GetDefOptVal<string>(secFull, "ModuleID", null);
            IDeviceIdentification devId = null;
            if (stModuleID != null)
            {
                //Module in Device
                devId = DGH.DeviceRepository.CreateModuleIdentification(nType, stID, GenH.StrEqCI(stVersion, "*") ? DGH.NewestDeviceVersion(nType, stID) : stVersion, stModuleID);
            }
            else
            {
                //Standard Device
                devId = DGH.DeviceRepository.CreateDeviceIdentification(nType, stID, GenH.StrEqCI(stVersion, "*") ? DGH.NewestDeviceVersion(nType, stID) : stVersion);
            }
            if (DGH.DeviceRepository.GetDevice(devId) == null)
            {
                bOk = false;
                args.Messages.Add(new Msg(ELogSeverity.error, string.Format(Strings.DevGen_Err_DevNotInRepository_1, secFull.SecSyn.Target), sec.SecSyn.Pos));
            }
            return bOk;
        }

        /// <summary>
        /// Counts how many of Identification, Wildcard and FlexibleWildcard occur; more than one
        /// kind is an error, and each kind may also occur at most once. Example: one Identification
        /// plus one Wildcard gives a kind count of 2 and the first error.
        /// </summary>
        private static bool CheckDevice(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            bool bOk = true;
            // Each flag is true when at least one section of that kind exists; filtering the true
            // flags and counting them gives the number of kinds present.
            if (Fun.Count<bool>(Fun.Filter<bool>(new Fun1<bool, bool>((bool b) => { return b; }), Fun.Tuple<bool>(new bool[]{!Fun.IsEmpty<ISec>(MDH.GetSecs(secFull.Entries, "Identification")),
                !Fun.IsEmpty<ISec>(MDH.GetSecs(secFull.Entries, "Wildcard")),
                !Fun.IsEmpty<ISec>(MDH.GetSecs(secFull.Entries, "FlexibleWildcard"))}))) > 1)
            {
                bOk = false;
                args.Messages.Add(new Msg(ELogSeverity.error, string.Format(Strings.DevGen_Err_NotIdAndWildPossible_1, secFull.SecSyn.Target), sec.SecSyn.Pos));
            }
            // Separate from the kind rule: two Wildcard sections give the too-many-wildcards error
            // even without an Identification.
            if (!Fun.IsEmpty<ISec>(MDH.GetSecs(secFull.Entries, "Wildcard")) && Fun.Count<ISec>(MDH.GetSecs(secFull.Entries, "Wildcard")) > 1)
            {
                bOk = false;
                args.Messages.Add(new Msg(ELogSeverity.error, Strings.DevGen_Err_ToManyWildcardSections, sec.SecSyn.Pos));
            }
            if (!Fun.IsEmpty<ISec>(MDH.GetSecs(secFull.Entries, "Identification")) && Fun.Count<ISec>(MDH.GetSecs(secFull.Entries, "Identification")) > 1)
            {
                bOk = false;
                args.Messages.Add(new Msg(ELogSeverity.error, Strings.DevGen_Err_ToManyIdSections, sec.SecSyn.Pos));
            }
            if (!Fun.IsEmpty<ISec>(MDH.GetSecs(secFull.Entries, "FlexibleWildcard")) && Fun.Count<ISec>(MDH.GetSecs(secFull.Entries, "FlexibleWildcard")) > 1)
            {
                bOk = false;
                args.Messages.Add(new Msg(ELogSeverity.error, Strings.DevGen_Err_ToManyFlexiWildcards, sec.SecSyn.Pos));
            }
            return bOk;
        }

        /// <summary>
        /// Connect uses the same ParameterID and ConnectorID parsing as the device parameter
        /// sections.
        /// </summary>
        private static bool CheckIOConnect(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            return StandardExtension.CheckParameter(args, mdcl, mdclFull, sec, secFull);
        }

        /// <summary>
        /// ParameterID must parse as Int64 and an optional ConnectorID as Int32. defPID is reused
        /// for ConnectorID so the catch reports the exception message at the definition that
        /// failed: a bad ParameterID is reported there, a bad ConnectorID at the ConnectorID.
        /// </summary>
        private static bool CheckParameter(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            bool bOk = true;
            IDef defPID = MDH.GetDef(secFull, "ParameterID");
            try
            {
                Int64.Parse((string)defPID.Value);
                defPID = MDH.GetDef(secFull, "ConnectorID");
                if (defPID != null)
                {
                    Int32.Parse((string)defPID.Value);
                }
            }
            catch (Exception ex)
            {
                bOk = false;
                args.Messages.Add(new Msg(ELogSeverity.error, ex.Message, defPID.DefSyn.Pos));
            }
            return bOk;
        }

        /// <summary>
        /// The mapping target must equal, ignoring case, the target of an Input or Output in the
        /// declaration's I/O section; Connect and Demand subsections may not both be present.
        /// </summary>
        private static bool CheckIOMapping(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            bool bOk = true;
            bool bFoundChannel = false;
            ISec secMappings = MDH.GetSec(mdclFull, "IO");
            if (secMappings != null)
            {
                foreach (ISec secChannel in Fun.Join<ISec>(new IEnumerable<ISec>[] { MDH.GetSecs(secMappings.Entries, "Input"), MDH.GetSecs(secMappings.Entries, "Output") }))
                {
                    if (GenH.StrEqCI(secChannel.SecSyn.Target, secFull.SecSyn.Target))
                    {
                        bFoundChannel = true;
                        break;
                    }
                }
            }
            if (!bFoundChannel)
            {
                bOk = false;
                args.Messages.Add(new Msg(ELogSeverity.error, string.Format(Strings.DevGen_Err_NoIOChannelFound_1, secFull.SecSyn.Target), sec.SecSyn.Pos));
            }
            if (MDH.GetSec(secFull.Entries, "Connect") != null && MDH.GetSec(secFull.Entries, "Demand") != null)
            {
                bOk = false;
                args.Messages.Add(new Msg(ELogSeverity.error, string.Format(Strings.DevGen_Err_NotConnectAndDemandPossible_1, secFull.SecSyn.Target), sec.SecSyn.Pos));
            }
            return bOk;
        }

        /// <summary>
        /// Demand sections have no checks beyond their spec.
        /// </summary>
        private static bool CheckIODemand(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            return true;
        }

        /// <summary>
        /// The target must match, ignoring case, the target of an InstRef section; InstRef_Multi
        /// targets are not searched.
        /// </summary>
        private static bool CheckInstRefMapping(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            bool bOk = true;
            bool bFoundRef = false;
            ISec secRefs = MDH.GetSec(mdclFull, "InstRefs");
            if (secRefs != null)
            {
                // Fun.Join over a single sequence just enumerates the InstRef sections.
                foreach (ISec secRef in Fun.Join<ISec>(new IEnumerable<ISec>[] { MDH.GetSecs(secRefs.Entries, "InstRef") }))
                {
                    if (GenH.StrEqCI(secRef.SecSyn.Target, secFull.SecSyn.Target))
                    {
                        bFoundRef = true;
                        break;
                    }
                }
            }
            if (!bFoundRef)
            {
                bOk = false;
                args.Messages.Add(new Msg(ELogSeverity.error, string.Format(Strings.DevGen_Err_NoInstRefFound_1, secFull.SecSyn.Target), sec.SecSyn.Pos));
            }
            return bOk;
        }

        private static bool CheckInstRefDemand(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            return true;
        }

        /// <summary>
        /// Wildcard sections have no content checks beyond their spec; how many may appear is
        /// limited by CheckDevice.
        /// </summary>
        private static bool CheckDeviceWildcard(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            return true;
        }

        /// <summary>
        /// FlexibleWildcard content is not checked here either; CheckDevice limits its count.
        /// </summary>
        private static bool CheckDeviceFlexibleWildcard(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            return true;
        }
        #endregion

        #region Orig Code
        /// <summary>
        /// Adds an error at pos and, when posRelated is given, an info message at the related
        /// position; the three-argument overloads pass null so no related message is added.
        /// </summary>
        private static void Error(IAnalyzerArgs args, string stMsg, ISourcePos pos, ISourcePos posRelated)
        {
            args.Messages.Add(new Msg(ELogSeverity.error, stMsg, pos));
            if (posRelated != null)
            {
                StandardExtension.Related(args, posRelated);
            }
        }

        /// <summary>
        /// Same pattern as Error with warning severity, so a warning never clears any checker's
        /// result by itself.
        /// </summary>
        private static void Warning(IAnalyzerArgs args, string stMsg, ISourcePos pos, ISourcePos posRelated)
        {
            args.Messages.Add(new Msg(ELogSeverity.warning, stMsg, pos));
            if (posRelated != null)
            {
                StandardExtension.Related(args, posRelated);
            }
        }

        /// <summary>
        /// Related positions share one fixed info text, so the message list reads as a main entry
        /// followed by its related locations.
        /// </summary>
        private static void Related(IAnalyzerArgs args, ISourcePos pos)
        {
            args.Messages.Add(new Msg(ELogSeverity.info, Strings.StdExt_RelatedMsg, pos));
        }

        private static void Error(IAnalyzerArgs args, string stMsg, ISourcePos pos)
        {
            StandardExtension.Error(args, stMsg, pos, null);
        }

        private static void Warning(IAnalyzerArgs args, string stMsg, ISourcePos pos)
        {
            StandardExtension.Warning(args, stMsg, pos, null);
        }

        /// <summary>
        /// Section checker that accepts anything, used for sections whose rules live in their
        /// subsections or elsewhere.
        /// </summary>
        private static bool NoCheck(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            return true;
        }

        private static ISecSpec SecMand(string stName, IList<string> allowedMods, bool bHasTarget, string stUrlOnlineHelp, SectionChecker check, IEnumerable<IEntrySpec> entries)
        {
            return new SecSpec(stName, true, allowedMods, bHasTarget, stUrlOnlineHelp, entries, check);
        }

        /// <summary>
        /// Builds an optional section spec; bHasTarget says whether the section takes a target
        /// name, and allowedMods lists the modifiers such as UPDATE or HIDE it accepts.
        /// </summary>
        private static ISecSpec SecOpt(string stName, IList<string> allowedMods, bool bHasTarget, string stUrlOnlineHelp, SectionChecker check, IEnumerable<IEntrySpec> entries)
        {
            return new SecSpec(stName, false, allowedMods, bHasTarget, stUrlOnlineHelp, entries, check);
        }

        /// <summary>
        /// The definition helpers differ only in the mandatory flag and the spec class, which fixes
        /// the value kind: typed value, block variable of an optional kind, declaration path,
        /// image, text reference or visualisation list.
        /// </summary>
        private static IEntrySpec DefMand(string stName, IDefType dt, string stUrlOnlineHelp)
        {
            return new DefSpec(stName, true, dt, stUrlOnlineHelp);
        }

        private static IEntrySpec DefMandVar(string stName, EVarKind? kind, string stUrlOnlineHelp)
        {
            return new DefSpecFBVar(stName, true, kind, stUrlOnlineHelp);
        }

        private static IEntrySpec DefMandDecl(string stName, string stUrlOnlineHelp)
        {
            return new DefSpecDecl(stName, true, stUrlOnlineHelp);
        }

        private static IEntrySpec DefMandImage(string stName, string stUrlOnlineHelp)
        {
            return new DefSpecImage(stName, true, stUrlOnlineHelp);
        }

        private static IEntrySpec DefMandText(string stName, string stUrlOnlineHelp)
        {
            return new DefSpecText(stName, true, stUrlOnlineHelp);
        }

        private static IEntrySpec DefOpt(string stName, IDefType dt, string stUrlOnlineHelp)
        {
            return new DefSpec(stName, false, dt, stUrlOnlineHelp);
        }

        private static IEntrySpec DefOptDecl(string stName, string stUrlOnlineHelp)
        {
            return new DefSpecDecl(stName, false, stUrlOnlineHelp);
        }

        private static IEntrySpec DefOptText(string stName, string stUrlOnlineHelp)
        {
            return new DefSpecText(stName, false, stUrlOnlineHelp);
        }

        private static IEntrySpec DefOptVisuList(string stName, string stUrlOnlineHelp)
        {
            return new DefSpecVisuList(stName, false, stUrlOnlineHelp);
        }

        /// <summary>
        /// An absent icon definition is fine; only a present one is loaded.
        /// </summary>
        private static void CheckIconIfPresent(IDef def, IList<IMsg> msgs)
        {
            if (def != null)
            {
                CheckIcon(def, msgs);
            }
        }

        /// <summary>
        /// The icon value is a pair of strings passed as is to IPH.LoadIcon in the definition's
        /// project; when nothing loads, the loader's explanation is added as a warning, so a broken
        /// icon never fails a check.
        /// </summary>
        private static void CheckIcon(IDef def, IList<IMsg> msgs)
        {
            ISourcePos pos = def.DefSyn.Pos;
            Pair<string, string> iconRef = (Pair<string, string>)def.Value;
            string stTextIfProblem;
            if (IPH.LoadIcon(pos.ProjectHandle, iconRef.first, iconRef.second, out stTextIfProblem) == null)
            {
                msgs.Add(new Msg(ELogSeverity.warning, stTextIfProblem, pos));
            }
        }

        /// <summary>
        /// An absent text definition is fine; only a present one is loaded.
        /// </summary>
        private static void CheckTextIfPresent(IDef def, IList<IMsg> msgs)
        {
            if (def != null)
            {
                CheckText(def, msgs);
            }
        }

        /// <summary>
        /// The value is a TextRef; loading its id from its text list in the definition's project
        /// must succeed, otherwise the loader's reason is added as a warning and the caller's
        /// result is unaffected.
        /// </summary>
        private static void CheckText(IDef def, IList<IMsg> msgs)
        {
            ISourcePos pos = def.DefSyn.Pos;
            TextRef refText = (TextRef)def.Value;
            string stTextIfProblem;
            if (TLH.LoadText(pos.ProjectHandle, refText.TextlistName, refText.Id, out stTextIfProblem) == null)
            {
                msgs.Add(new Msg(ELogSeverity.warning, stTextIfProblem, pos));
            }
        }
        #endregion
    }
}
