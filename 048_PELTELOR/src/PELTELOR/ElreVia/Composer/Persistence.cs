/*
 * Generates the persistence code for one application. It reads the application's persistence
 * configuration and walks the instance signatures of the compile context, looking for variables
 * with persistence group, default group, exclude and union attributes. Each accepted variable is
 * flattened to its leaf variables, and each leaf is filed into a per-channel trie keyed by
 * instance path components. CreateCodeForApp runs ReadPersistenceConfig, then GetChannelInfo,
 * which builds the exclusion and default-group tries before collecting, then CreateCode.
 * CreateCode turns the tries into constant descriptor arrays, per-variable path constants and an
 * init function, and returns them as one language-model XML string. Problems are gathered in one
 * shared message list, which also ends up as diagnostics in the generated declarations.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
    internal static class Persistence
    {
        #region PersistenceStatistics
        /// <summary>
        /// Per-channel totals returned by CreateCodeForChannel and summed by CreateCode into the
        /// application-wide statistics messages; every counter starts at zero and is only ever
        /// added to.
        /// </summary>
        private class PChannelStats
        {
            public PChannelStats()
            {
                uiNumInstances = 0;
                uiCfgDataSizeInBytes = 0;
                uiDataSizeInBytes = 0;
            }

            /// <summary>
            /// Number of descriptors, that is flattened leaf variables, across all instance lists
            /// of the channel.
            /// </summary>
            public uint uiNumInstances;
            /// <summary>
            /// Estimated bytes of descriptor and packed-path data, summed from GetVarDeclDataSize.
            /// </summary>
            public uint uiCfgDataSizeInBytes;
            /// <summary>
            /// Sum of the compiled sizes of the persisted variables themselves, as reported by
            /// WriteWriteDecl through WritePersistenceDeclInit.
            /// </summary>
            public uint uiDataSizeInBytes;
        }
        #endregion

        #region InstanceList
        /// <summary>
        /// One archive list of a channel. stName goes into the generated array name and into
        /// pbyName; it is the empty string for the list holding everything not split off per
        /// top-level instance.
        /// </summary>
        struct InstanceList
        {
            public string stName;
            public Trie<string, IVariable> instances;

            public InstanceList(string stN, Trie<string, IVariable> ins)
            {
                stName = stN;
                instances = ins;
            }
        }
        #endregion

        #region ChannelInfo
        /// <summary>
        /// Pairs a channel configuration with the trie of its persisted leaf variables.
        /// CollectPersistentInstances fills the trie, and CreateInstanceLists later consumes it,
        /// moving subtries out when archives are split per top-level instance.
        /// </summary>
        private class ChannelInfo
        {
            public ChannelConfig cc;
            public Trie<string, IVariable> instances;

            public ChannelInfo(ChannelConfig cc_)
            {
                cc = cc_;
                // Uses the same PathComparer.CmpComponent comparison as the exclusion and
                // default-group tries, so path components are compared alike in all three.
                instances = new Trie<string, IVariable>(PathComparer.CmpComponent);
            }
        }
        #endregion

        #region CreateCodeForApp
        /// <summary>
        /// This function is called by CreateCode, compiles the whole application.
        /// Please check, in this function there is no 'read' access to losely coupled GUIDs.
        /// They are not up to date at the time the compilation starts, and within each
        /// implementation, old values are still available.
        /// </summary>
        /// <param name="gdApp"></param>
        /// <returns></returns>
        public static string CreateCodeForApp(Guid gdApp)
        {
            IProject proj = SystemInstances.Engine.Projects.PrimaryProject;

            // Nothing is generated when the application object no longer exists or has no
            // persistence configuration child; the empty string is the same result CreateCode
            // gives when there is nothing to emit.
            if (!OH.Exists(proj.Handle, gdApp) ||
                !Fun.Exists<IMetaObjectStub>(OH.EnumChildren(proj.Handle, gdApp), OH.HasObjType<IGenPersistenceConfigObject>))
            {
                //  do nothing
                //
                return "";
            }

            // For error messages:
            //
            List<IMsg> msgs = new List<IMsg>();
            // The stopwatch covers only reading the configuration and collecting instances. Its
            // elapsed time reaches CreateCode as the collecting time; code generation itself is
            // not timed.
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();

            // Fetch the compile context from the shared compilation state.
            //
            ILanguageModelManager mgr = SystemInstances.LanguageModelMgr;
            // This one compile context serves every later pass: signature enumeration, instance
            // paths, member lists and type sizes.
            ICompileContext comcon = mgr.GetCompileContext(gdApp);

            // Read the persistence config settings.
            //
            PersistenceConfig pc = ReadPersistenceConfig(proj.Handle, gdApp, msgs);

            // Collect the instances to be persisted from the compile context.
            // Store them in tries arranged like the hierarchy of instances to allow
            // quick insertions of small subtries.
            //
            IList<ChannelInfo> channels = GetChannelInfo(proj.Handle, gdApp, comcon, pc, msgs);

            // Stopped before CreateCode, so the reported time excludes text and XML generation.
            stopwatch.Stop();

            // Create the code.
            return CreateCode(proj.Handle, gdApp, comcon, channels, pc, msgs, stopwatch.Elapsed);
        }
        #endregion

        #region ReadPersistenceConfig
        /// <summary>
        /// Takes the first child of the application whose object type is
        /// IGenPersistenceConfigObject and parses it into channel and group definitions, adding
        /// parse problems to msgs. Returns null when no such child exists, which GetChannelInfo
        /// turns into an empty channel list.
        /// </summary>
        private static PersistenceConfig ReadPersistenceConfig(int nProj, Guid gdApp, IList<IMsg> msgs)
        {
            // Read the persistence config, i.e. the channel and grouping definitions.
            //
            IMetaObjectStub stubConfig = Fun.Find<IMetaObjectStub>(OH.HasObjType<IGenPersistenceConfigObject>, OH.EnumChildren(nProj, gdApp));
            if (stubConfig == null)
            {
                return null;
            }

            IGenPersistenceConfigObject config = OH.Resolve<IGenPersistenceConfigObject>(stubConfig);

            PersistenceConfig ret = GenPersistenceConfigObject.Parse(config, msgs);
            return ret;
        }
        #endregion

        #region CreateCode
        /// <summary>
        /// Collects declarations in sbDecl, path string constants in sbStringConstants and init
        /// assignments in sbInit, channel by channel. It then writes them as a global interface and
        /// a function inside one language-model element, whose object ids are derived from gdApp.
        /// </summary>
        private static string CreateCode(
                            int nProj,
                            Guid gdApp,
                            ICompileContext comcon,
                            IList<ChannelInfo> channels,
                            PersistenceConfig pc,
                            IList<IMsg> msgs,
                            TimeSpan timeForCollecting)
        {
            // We need a scope for simple point of viewless iterations like 'm.InstancePaths(sig)'.
            //
            IScope2 scope = (IScope2)comcon.CreateGlobalIScope();

            // Extract the namespace prefix of the channel code.
            //
            string stPersistenceNamespace = GenH.GetPersistenceLibNamespace(nProj, CompileInfo.Singleton);
            if (stPersistenceNamespace == null)
            {
                // Fallback namespace prefix for the PersistentInstanceList and PersistentVarDesc
                // types when GenH finds none for the project.
                stPersistenceNamespace = "AC_PERSIST";
            }

            // Create lists of instances, one for each different list of groups.
            //
            StringBuilder sbInit = new StringBuilder();
            StringBuilder sbDecl = new StringBuilder();
            StringBuilder sbStringConstants = new StringBuilder();

            uint uiCfgDataSizeInBytes = 0;
            uint uiDataSizeInBytes = 0;

            // Shared across all channels so that every variable's string constant gets a distinct
            // numeric suffix; CreateCodeForChannel advances it by the number of descriptors it
            // writes.
            int iCounter = 0; // for the string constants
            foreach (ChannelInfo ci in channels)
            {
                // An empty channel only draws a warning; code is still generated for it, setting
                // its function block to zero lists.
                if (ci.instances.Count < 1)
                {
                    msgs.Add(new Msg(
                                   ELogSeverity.LOG_WARNING, 
                                   string.Format("There are no Variables persisted by Channel {0}", ci.cc.InstanceName),
                                   new SourcePosC(nProj, Guid.Empty, -1)));
                }

                // Appends to the shared builders, so channel order decides declaration and init
                // order.
                PChannelStats stChannel = CreateCodeForChannel(pc, scope, ci, sbInit, sbDecl, sbStringConstants, stPersistenceNamespace, ref iCounter);

                msgs.Add(GenH.InfoMsg(Strings.Persist_StatInfo_3, ci.cc.InstanceName, stChannel.uiNumInstances, stChannel.uiDataSizeInBytes));

                uiCfgDataSizeInBytes += stChannel.uiCfgDataSizeInBytes;
                uiDataSizeInBytes += stChannel.uiDataSizeInBytes;     
            }

            // The summary statistics are added only when at least one channel exists.
            if (channels.Count != 0)
            {
                msgs.Add(GenH.InfoMsg(Strings.Persist_StatData_1, uiDataSizeInBytes));
                msgs.Add(GenH.InfoMsg(Strings.Persist_StatConfigData_1, uiCfgDataSizeInBytes));
                msgs.Add(GenH.InfoMsg(Strings.Persist_StatTime_1, GenH.FormatTimespan(timeForCollecting)));
            }

            // Every collected message, errors included, is written into the declaration text as a
            // diagnostic. This runs before the emptiness check below, so messages alone make
            // sbDecl non-empty.
            foreach (IMsg msg in msgs)
            {
                ExtST.WriteDiagMsg(sbDecl, msg);
            }

            // Object ids of the inserted objects.
            //
            Guid gdGuidGVLGuid = new Guid("{98FDA183-6F8B-43f5-B243-DD437E44D085}");
            Guid gdGuidInitSTGuid = new Guid("{90027BD9-8EB8-43f1-96E0-7C396214FC0D}");
            Guid gdGuidInitLibRefGuid = new Guid("{E94ACB54-F34E-46aa-AECF-F2534F201983}");

            // XOR with the application GUID gives ids that are the same on every run for one
            // application and differ between applications, because XOR with a fixed value maps
            // distinct inputs to distinct outputs.
            Guid gdGuidGVL = XorGuids(gdGuidGVLGuid, gdApp);
            Guid gdGuidInitST = XorGuids(gdGuidInitSTGuid, gdApp);
            Guid gdGuidInitLibRef = XorGuids(gdGuidInitLibRefGuid, gdApp);

            // sbInit receives lines for every channel, so both builders are empty only when there
            // are no channels and no messages. In that case the language model registered under
            // the derived object id is removed instead of emitting code.
            if (sbInit.Length == 0 && sbDecl.Length == 0)
            {
                // We have no channels at all, i.e. no applied persistence: remove our data from the lang model.
                //
                ILanguageModelManager lmm = SystemInstances.LanguageModelMgr;
                lmm.RemoveLanguageModelOfObject(nProj, gdGuidInitLibRef);
                return "";
            }

            // Write out the code.
            //
            IMetaObjectStub stub = OH.GetStub(nProj, gdApp);
            // The parent of the application object supplies the plclogic-id attribute.
            Guid gdParent = stub.ParentObjectGuid;

            // Write the code.
            //
            StringWriter sw = new StringWriter();
            // No XML declaration is written because WriteStartDocument is never called; the result
            // is just the language-model element and its children.
            XmlWriter xw = new XmlTextWriter(sw);

            xw.WriteStartElement("language-model");
            xw.WriteAttributeString("plclogic-id", XmlConvert.ToString(gdParent));
            xw.WriteAttributeString("application-id", XmlConvert.ToString(gdApp));
            xw.WriteAttributeString("object-id", XmlConvert.ToString(gdGuidInitLibRef));

            if (sbDecl.Length != 0)
            {
                xw.WriteStartElement("global-interface");
                xw.WriteAttributeString("id", XmlConvert.ToString(gdGuidGVL));
                xw.WriteAttributeString("name", "__AC_PERSISTENCE_GVL");

                // The extra 64 characters are only a capacity hint for the attribute line and the
                // VAR_GLOBAL frame.
                StringBuilder itf = new StringBuilder(sbDecl.Length + 64);
                itf.Append(ExtST.AttrInitOnOnlChange() + "\n");
                itf.Append("VAR_GLOBAL CONSTANT\n");
                // All list arrays, diagnostics and path constants share one VAR_GLOBAL CONSTANT
                // block, with the path constants placed after the arrays that take their
                // addresses.
                itf.Append(sbDecl);
                itf.Append(sbStringConstants);
                itf.Append("END_VAR\n");
                xw.WriteElementString("interface", itf.ToString());

                xw.WriteEndElement();
            }
            if (sbInit.Length > 0)
            {
                xw.WriteStartElement("pou");
                xw.WriteAttributeString("id", XmlConvert.ToString(gdGuidInitST));
                string stName = "__AC_PERSISTENCE_INIT";
                xw.WriteAttributeString("name", stName);
                // The interface text carries the ExtST attributes for always linking the function
                // and for calling it in the GLOBAL_PERSISTENCE_INIT_SLOT after global
                // initialization and after an online change. It then declares the function under
                // stName with implicit on.
                string stItf = string.Format(
                                    "{0}\n{1}\n{2}\n" + "{{implicit on}}\nFUNCTION {3}\n", 
                                    ExtST.AttrLinkAlways(),
                                    ExtST.AttrCallAfterGlobalInitSlot(Common.GLOBAL_PERSISTENCE_INIT_SLOT),
                                    ExtST.AttrCallAfterOnlineChangeSlot(Common.GLOBAL_PERSISTENCE_INIT_SLOT), stName);
                xw.WriteElementString("interface", stItf);
                xw.WriteElementString("body", sbInit.ToString()); 

                xw.WriteEndElement();
            }

            // Closes the language-model element; Close also flushes everything into sw before it
            // is read.
            xw.WriteEndElement();
            xw.Close();
            return sw.ToString();
        }
        #endregion

        #region CreateCodeForChannel
        /// <summary>
        /// Emits all code for one channel. It writes one PersistentVarDesc array per instance list
        /// through CreateInstListDecl, then one PersistentInstanceList array whose elements point
        /// at those arrays, then two init assignments on the channel's function block. It returns
        /// the summed statistics of all lists.
        /// </summary>
        private static PChannelStats CreateCodeForChannel(
                                        PersistenceConfig pc,
                                        IScope2 scope,
                                        ChannelInfo ci,
                                        StringBuilder sbInit,
                                        StringBuilder sbDecl,
                                        StringBuilder sbStringConstants,
                                        string stPersistenceNamespace,
                                        ref int iCounter)
        {
            PChannelStats psRet = new PChannelStats();

            // May move subtries out of ci.instances when archives are split per top-level
            // instance, so each ChannelInfo is processed once.
            List<InstanceList> instData = CreateInstanceLists(pc, ci);

            List<string> listStDataCfg = new List<string>();

            foreach (InstanceList data in instData)
            {
                listStDataCfg.Add(CreateInstListDecl(
                                        scope, data, ci, sbDecl, sbStringConstants,
                                        iCounter, stPersistenceNamespace,
                                        out uint uiCfgDataSizeInBytes,
                                        out uint uiDataSizeInBytes));
                // Advances the shared counter by the list length, matching the iCounter+iIdx
                // numbering inside WritePersistenceDeclInit. For example, lists of 3 and 2
                // variables starting at 0 use constants 00000 to 00002 and 00003 to 00004.
                iCounter += data.instances.Count;

                psRet.uiNumInstances += (uint)data.instances.Count;
                psRet.uiCfgDataSizeInBytes += uiCfgDataSizeInBytes;
                psRet.uiDataSizeInBytes += uiDataSizeInBytes;
            }

            DPath fbPath = ci.cc.FBPath;

            string stArrayName = string.Empty;
            string stPersistentInstanceListType;

            if (instData.Count > 0)
            {
                // The function block path with components joined by underscores names this
                // channel's list array, so channels with different function blocks get different
                // array names.
                stArrayName = "PArr_" + fbPath.ToString("_");
                stPersistentInstanceListType = ExtST.GetArrayDecl((long)instData.Count, stPersistenceNamespace + ".PersistentInstanceList");

                sbDecl.Append(ExtST.AttrInitOnOnlChange() + "\n");
                sbDecl.AppendFormat("  {0} : {1} ", stArrayName, stPersistentInstanceListType);
                if (instData.Count > 0)
                {
                    // Foldl1 with GenH.Intersperse joins the list initializers returned by
                    // CreateInstListDecl, separated by a comma and a newline.
                    sbDecl.AppendFormat(" := [ {0} ]", Fun.Foldl1(listStDataCfg, GenH.Intersperse(",\n    ")));
                }
                sbDecl.Append(" ;\n");
            }

            // The count is always assigned, and the pointer gets either the address of the list
            // array or 0. The function block therefore always receives a count and pointer pair,
            // zero lists with a null pointer for an empty channel.
            sbInit.AppendFormat("{0}.uiNumberOfLists := {1} ;\n", fbPath, instData.Count);
            if (instData.Count > 0)
            {
                string stPointerToArrayName = string.Format("ADR({0})", stArrayName);
                sbInit.AppendFormat("{0}.pinstlist := {1} ;\n", fbPath, stPointerToArrayName);
            }
            else
            {
                sbInit.AppendFormat("{0}.pinstlist := 0 ;\n", fbPath);
            }
            return psRet;
        }

        /// <summary>
        /// Declares the PersistentVarDesc array of one instance list in sb and fills its
        /// initializer through WritePersistenceDeclInit. It returns the matching
        /// PersistentInstanceList initializer, holding the variable count, the array address and
        /// the address of the list name as a string literal. The out sizes stay zero when the list
        /// is empty.
        /// </summary>
        private static string CreateInstListDecl(
                                IScope2 scope,
                                InstanceList il, 
                                ChannelInfo ci,
                                StringBuilder sb, 
                                StringBuilder sbStringConstants,
                                int iCounter,
                                string stPersistenceNamespace,
                                out uint uiCfgDataSizeInBytes,
                                out uint uiDataSizeInBytes)
        {
            uiCfgDataSizeInBytes = 0;
            uiDataSizeInBytes = 0;

            DPath fbPath = ci.cc.FBPath;

            // The list name comes before the function block path, so two lists of one channel and
            // lists of different channels get different array names; the unnamed list uses just
            // the prefix and the path.
            string stArrayName = "PArr_Insts_" + il.stName + fbPath.ToString("_");

            string stType;
            {
                stType = ExtST.GetArrayDecl(il.instances.Count, stPersistenceNamespace + ".PersistentVarDesc");
            }
            sb.Append(ExtST.AttrInitOnOnlChange() + "\n");
            // Both attributes go in front of every descriptor array; WriteDecl marks each path
            // constant with blobinitconst in the same way.
            sb.Append(ExtST.Attr("blobinit") + "\n");

            sb.AppendFormat("  {0} : {1} ", stArrayName, stType);
            if (il.instances.Count > 0)
            {
                sb.Append(" := [ ");

                WritePersistenceDeclInit(
                                sb,
                                sbStringConstants,
                                il.instances,
                                ci.cc.InstanceName,
                                scope,
                                iCounter,
                                out uiCfgDataSizeInBytes,
                                out uiDataSizeInBytes);

                sb.Append("]");
            }
            sb.Append(" ;\n");

            // Example: a list named Main with 4 variables yields (uiNumberOfVars := 4, pvar :=
            // ADR(PArr_Insts_Main<path>), pbyName := ADR('Main')), with <path> standing for the
            // underscored function block path; the unnamed list gives pbyName := ADR('').
            return string.Format("(uiNumberOfVars := {0}, pvar := ADR({1}), pbyName := ADR('{2}'))", il.instances.Count, stArrayName, il.stName);
        }

        /// <summary>
        /// Splits a channel's trie into archive lists. With SeparateArchivePerToplevelInstance,
        /// each configured top-level path is extracted as its own list named after its instance,
        /// and skipped when nothing lies under it. Whatever stays in ci.instances becomes the
        /// unnamed list. An empty list is never produced, so every returned list has at least one
        /// variable.
        /// </summary>
        private static List<InstanceList> CreateInstanceLists(PersistenceConfig pc, ChannelInfo ci)
        {
            List<InstanceList> instData = new List<InstanceList>();
            if (ci.cc.SeparateArchivePerToplevelInstance)
            {
                // Collect 'toplevel' fbs or programs from Pous with Source applicability as base paths, remove them from the instance hierarchie,
                // and insert them as separate lists. Keep track of their respective Pou names.
                //
                for (int i = 0; i != pc.General.ToplevelInstanceNames.Count; ++i)
                {
                    // ToplevelInstanceNames and ToplevelFBPaths are read in parallel by index, so
                    // both lists need the same count and order.
                    string stTopLevelInstName = pc.General.ToplevelInstanceNames[i];
                    DPath tlPath = pc.General.ToplevelFBPaths[i];

                    Trie<string, IVariable> extractedSubtrie = ci.instances.ExtractSubtrie(tlPath.Components);
                    if (extractedSubtrie.Count != 0)
                    {
                        instData.Add(new InstanceList(stTopLevelInstName, extractedSubtrie));
                    }
                }
            }

            // Enter the remaining instances to the rest (the ones without name).
            //
            if (ci.instances.Count != 0)
            {
                // Inserted at index 0 rather than appended, so the unnamed list comes first in the
                // channel's list array; the trie itself is shared, not copied.
                instData.Insert(0, new InstanceList("", ci.instances));
            }

            return instData;
        }


        /// <summary>
        /// Combines two GUIDs byte by byte with XOR over their 16-byte ToByteArray forms. XOR is
        /// its own inverse, so XorGuids(XorGuids(a, b), b) returns a.
        /// </summary>
        private static Guid XorGuids(Guid gdA, Guid gdB)
        {
            byte[] aA = gdA.ToByteArray();
            byte[] aB = gdB.ToByteArray();
            byte[] aC = new byte[16];
            for (int i = 0; i != 16; ++i)
            {
                aC[i] = (byte)(aA[i] ^ aB[i]);
            }
            return new Guid(aC);
        }

        /// <summary>
        /// Walks the trie depth first and writes one PersistentVarDesc initializer per stored
        /// variable, separated by commas. listCompos mirrors the current path: Down pushes a
        /// component, and Up pops one and counts it in iNumUps. After each value, iNumDowns holds
        /// the depth of the variable just written. Each path is packed relative to the previous
        /// one, and its length feeds the configuration size estimate.
        /// </summary>
        private static void WritePersistenceDeclInit(
                                    StringBuilder sb,
                                    StringBuilder sbStringConstants,
                                    Trie<string, IVariable> instances,
                                    string stChannelName,
                                    IScope2 scope,
                                    int iCounter,
                                    out uint uiCfgDataSizeInBytes,
                                    out uint uiDataSizeInBytes)
        {

            // Both counters start at zero, so the first variable's path is never shortened.
            int iNumUps = 0;
            int iNumDowns = 0;

            uiCfgDataSizeInBytes = 0;
            uiDataSizeInBytes = 0;

            List<string> listCompos = new List<string>();
            int iIdx = 0;
            foreach (Trie<string, IVariable>.WalkEvent ev in instances.GetWalk())
            {
                switch (ev.KindOf)
                {
                    case TrieWalkStep.Down:
                        listCompos.Add(ev.Compo);
                        break;

                    case TrieWalkStep.Up:
                        listCompos.RemoveAt(listCompos.Count - 1);
                        iNumUps += 1;
                        break;

                    case TrieWalkStep.Value:
                        if (iIdx != 0)
                        {
                            sb.Append(",");
                        }

                        // The full path addresses the variable's data, while the packed form below
                        // is only stored as a string constant.
                        string stInstancePathFull = new DPath(listCompos).ToString();

                        // Packing drops the iNumDowns - iNumUps components shared with the
                        // previous variable and prefixes one '<' per Up. Trace: after a.b.c (depth
                        // 3), events Up and Down d give iNumUps 1, drop 2, packed "<d". Then Up,
                        // Up and Down e give iNumUps 2, drop 1, packed "<<e" for a.e.
                        DPath dpNext = new DPath(Fun.DropN(iNumDowns - iNumUps, listCompos));
                        // When the walk climbed back to the root (iNumUps not below iNumDowns),
                        // nothing is dropped and no '<' is written, e.g. a top-level f after a.e
                        // packs to "f". A variable directly below the previous one gets no '<'
                        // either: c after a.b packs to "c".
                        string stUps = iNumUps < iNumDowns ? RepN(iNumUps, '<') : "";

                        string stInstancePathPacked = stUps + dpNext.ToString();

                        // The same iCounter+iIdx index numbers the string constant, so descriptor
                        // order and constant names stay aligned with the advance done in
                        // CreateCodeForChannel.
                        WriteDecl(
                            sb,
                            sbStringConstants,
                            stInstancePathFull,
                            stInstancePathPacked,
                            ev.Data,
                            scope,
                            iCounter+iIdx,
                            out uint uiMemSize);

                        uiCfgDataSizeInBytes += GetVarDeclDataSize(stInstancePathPacked);
                        uiDataSizeInBytes += uiMemSize;

                        // Reset for the next value: ups are counted afresh, and the current depth
                        // becomes the reference for the next packing.
                        iNumUps = 0;
                        iNumDowns = listCompos.Count;
                        iIdx += 1;
                        break;
                }
            }
        }

        /// <summary>
        /// Estimated configuration bytes per variable: 12 fixed bytes plus the packed path and its
        /// terminating zero byte; "&lt;d" gives 12 + 2 + 1 = 15.
        /// </summary>
        private static uint GetVarDeclDataSize(string stInstancePathPacked)
        {
            return (uint)(3 * 4 + stInstancePathPacked.Length + 1);
        }

        /// <summary>
        /// Repeats c iN times; for zero the result is "", which is what WritePersistenceDeclInit
        /// gets when no Up preceded a value.
        /// </summary>
        private static string RepN(int iN, char c)
        {
            StringBuilder sb = new StringBuilder(iN);
            for (int i = 0; i != iN; ++i)
            {
                sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Prefix of the per-variable path constants; WriteDecl appends the counter as at least
        /// five digits.
        /// </summary>
        private static readonly string STR_CONST_NAME_BASE = "AC_PERSIST_STR_CNST_";

        /// <summary>
        /// Writes one descriptor and the string constant holding its packed path. The constant is a
        /// BYTE array one element longer than the path, for the zero terminator. The descriptor
        /// points at the variable through its denormalized full path and at the constant by
        /// address, and adds the type class and the maximum string length.
        /// </summary>
        private static void WriteDecl(
                                    StringBuilder sb,
                                    StringBuilder sbStringConstants,
                                    string stInstancePathFull,
                                    string stInstancePathPacked,
                                    IVariable var,
                                    IScope2 scope,
                                    int iCounter,
                                    out uint uiDataSizeInBytes)
        {
            // Data size is the compiled type size evaluated in the global scope that CreateCode
            // created.
            uiDataSizeInBytes = (uint)var.CompiledType.Size(scope);

            // Counter 7 gives AC_PERSIST_STR_CNST_00007. The invariant format keeps plain ASCII
            // digits under any culture, and values above 99999 just get more digits.
            string stName = STR_CONST_NAME_BASE + iCounter.ToString("d5", System.Globalization.NumberFormatInfo.InvariantInfo);
            sbStringConstants.Append(ExtST.Attr("blobinitconst") + "\n");
            sbStringConstants.AppendFormat("    {0} : {1} := {2} ;\n",
                                stName,
                                ExtST.GetArrayDecl(stInstancePathPacked.Length + 1, "BYTE"),
                                GetASCIIArrayInit(stInstancePathPacked));

            // PathDenormalize turns the normalized stored path back into index syntax, so
            // a.arr.[1].x becomes a.arr[1].x inside ADR.
            sb.AppendFormat("\n    (pbyData := ADR({0}), pbyInstancePath := ADR({1}), tc := {2}, uiMaxSize := {3})",
                            PathDenormalize(stInstancePathFull),
                            stName,
                            (int)GetTypeClass(var),
                            GetMaxSize(scope, var));
        }

        /// <summary>
        /// Renders a string as a bracketed list of its ASCII byte values followed by a 0, so
        /// "&lt;d" gives "[60, 100, 0]". ASCIIEncoding replaces characters above 127 with '?' (63);
        /// non-ASCII instance paths are reported as errors during collection.
        /// </summary>
        private static string GetASCIIArrayInit(string st)
        {
            ASCIIEncoding ascii = new ASCIIEncoding();
            byte[] aby = ascii.GetBytes(st);

            return "[" + Fun.Foldl1(Fun.Map<byte, string>(ByteToStr, "", Fun.Join<byte>(aby, Fun.Tuple(new byte[] { 0 }))), GenH.Intersperse(", ")) + "]";
        }

        /// <summary>
        /// Invariant formatting keeps the decimal byte values free of culture-specific digits.
        /// </summary>
        private static string ByteToStr(byte b)
        {
            return b.ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
        }

        /// <summary>
        /// Returns the type class stored in the descriptor's tc field. Subranges and enums report
        /// their base type's class, arrays the class of their innermost element type, and
        /// everything else the class of the declared var.Type.
        /// </summary>
        private static TypeClass GetTypeClass(IVariable var)
        {
            IType type = null;
            switch (var.CompiledType.Class)
            {
                case TypeClass.SUBRANGE:
                case TypeClass.ENUM:
                    type = var.CompiledType.BaseType;
                    break;

                case TypeClass.ARRAY:
                    type = LMH.GetArrayBaseRec((IArrayType)var.CompiledType);
                    break;

                default:
                    type = var.Type;
                    break;
            }

            return type.Class;
        }

        /// <summary>
        /// Gives the maximum length of STRING and WSTRING variables and 0 for every other type. A
        /// missing length expression means the default of 80; otherwise the expression is evaluated
        /// to a literal in scope, read as signed or unsigned, and cast to ushort.
        /// </summary>
        private static ushort GetMaxSize(IScope2 scope, IVariable var)
        {
            ushort usRet = 0;
            if (var.Type is IStringType || var.Type is IWStringType)
            {
                IExpression exprMaxLength = null;
                if (var.Type is IStringType)
                {
                    IStringType st = (IStringType)var.Type;
                    exprMaxLength = st.LengthExpression;
                }
                else
                {
                    IWStringType wt = (IWStringType)var.Type;
                    exprMaxLength = wt.LengthExpression;
                }

                if (exprMaxLength == null)
                {
                    usRet = 80;
                }
                else
                {
                    ILiteralValue lit = exprMaxLength.Literal(scope);
                    if (lit.KindOf == KindOfLiteral.LT_SIGNED)
                    {
                        usRet = (ushort)lit.SignedLong;
                    }
                    else
                    {
                        Debug.Assert(lit.KindOf == KindOfLiteral.LT_UNSIGNED);
                        usRet = (ushort)lit.UnsignedLong;
                    }
                }
            }
            return usRet;
        }

        #region GetChannelInfo
        /// <summary>
        /// Turns the parsed configuration into the lookup tables used for collection: a
        /// case-insensitive set of excluded group names and a case-insensitive map from group name
        /// to its channel. A null configuration yields an empty list, so CreateCode writes no
        /// channel code.
        /// </summary>
        private static IList<ChannelInfo> GetChannelInfo(int nProj, Guid gdApp, ICompileContext comcon, PersistenceConfig pc, IList<IMsg> msgs)
        {
            if (pc == null)
            {
                return new List<ChannelInfo>();
            }

            // Compute the excluded groups (ordinal set).
            //
            Dictionary<string, bool> excludedGroups = new Dictionary<string, bool>(StringComparer.InvariantCultureIgnoreCase);

            // Only the keys matter; every value is true.
            foreach (string st in pc.General.ExceludedGroups)
            {
                excludedGroups[st] = true;
            }

            // Compute the group to channel mapping. A group associated to a channel can appear in several channels.
            //
            Dictionary<string, ChannelConfig> groupsToChannels = new Dictionary<string, ChannelConfig>(StringComparer.InvariantCultureIgnoreCase);
            foreach (ChannelConfig chan in pc.Channels)
            {
                foreach (string stGroup in chan.Groups)
                {
                    // If several channels list the same group, the later channel in pc.Channels
                    // replaces the earlier one here. A channel listing no group never enters the
                    // map and so never gets a ChannelInfo.
                    groupsToChannels[stGroup] = chan;
                }
            }

            return GetPersistentInstances(comcon, excludedGroups, groupsToChannels, msgs);
        }
        #endregion


        #region GetPersistentInstances

        /// <summary>
        /// Both tries are fully built before CollectPersistentInstances queries them for every
        /// signature, because an attribute in one signature affects instance paths that run through
        /// others.
        /// </summary>
        private static IList<ChannelInfo> GetPersistentInstances(
                                                    ICompileContext comcon,
                                                    IDictionary<string, bool> excludedGroups,
                                                    IDictionary<string, ChannelConfig> groupsToChannels,
                                                    IList<IMsg> msgs)
        {
            // Compute the excluded prefixes. We need a pass over all signatures to determine
            // the inclusion dependencies of the PersistExcludes.
            //
            Trie<string, bool> trieExcluded = ComputeExcludedPrefixes(comcon);

            // Compute the default group assignments. We need a pass over all signatures
            // to determine the inclusion dependencies of the DefaultGroupAssignments.
            //
            Trie<string, string> trieDefaultGroups = ComputeDefaultGroups(comcon, groupsToChannels, msgs);

            return CollectPersistentInstances(comcon, trieExcluded, trieDefaultGroups, excludedGroups, groupsToChannels, msgs);
        }

        /// <summary>
        /// Builds a trie marking, for each variable carrying the exclude attribute, every instance
        /// path of its signature extended by the member name. Paths are taken with array indices
        /// collapsed to .[], so an exclusion under one array element covers all elements.
        /// Signatures are visited in reversed order, and a path already under an excluded prefix is
        /// skipped because that prefix covers it.
        /// </summary>
        private static Trie<string, bool> ComputeExcludedPrefixes(ICompileContext comcon)
        {
            Trie<string, bool> trieExcluded = new Trie<string, bool>(PathComparer.CmpComponent);

            foreach (ISignature2 sig in Fun.Cast<ISignature2>(Fun.Reversed(comcon.AllSignatures)))
            {
                if (LMH.IsInstanceSignature(sig))
                {
                    List<IVariable> listAttrVars = new List<IVariable>();
                    foreach (IVariable var in LMH.Members(comcon, sig, false))
                    {
                        // Only members of supported types can contribute exclusions.
                        if (LMH.IsSupportedType(comcon, var, var.Type) && AttrH.HasPersistExclude(var))
                        {
                            listAttrVars.Add(var);
                        }
                    }

                    if (listAttrVars.Count != 0)
                    {
                        // We compute paths only for the PersistExcludes, because determining
                        // the instance paths is slow:
                        //

                        SortedDictionary<DPath, bool> paths = new SortedDictionary<DPath, bool>(new PathComparer());
                        foreach (string stPath in LMH.InstancePaths(comcon, sig))
                        {
                            DPath path = new DPath(PathNormalizeNoArrayIdx(stPath));

                            // The instance path can appear twice because the given sig can appear
                            // with different updates within the instance path.
                            if (!paths.ContainsKey(path) && !trieExcluded.ContainsPrefix(path.Components))
                            {
                                paths.Add(path, true);
                            }
                        }

                        if (paths.Count != 0)
                        {
                            IEnumerable<IList<string>> listVarNames = Fun.Map<IVariable, IList<string>>(GetVarNameList, listAttrVars);

                            foreach (DPath path in paths.Keys)
                            {
                                // For each path p, marks p followed by each excluded member name
                                // with the value true.
                                trieExcluded.AddSuffixes(
                                                    path.Components,
                                                    Fun.Zip(listVarNames, Fun.Rep(true)));
                            }
                        }
                    }
                }
            }

            return trieExcluded;
        }

        /// <summary>
        /// Builds a one-component suffix holding the member's OrgName, the shape AddSuffixes takes
        /// for keys.
        /// </summary>
        private static IList<string> GetVarNameList(IVariable v)
        {
            return new List<string>{ v.OrgName };
        }

        /// <summary>
        /// Matches one bracketed index group from '[' up to the next ']', such as [3] or [i, 2].
        /// </summary>
        private static Regex RGX_ARRAY_IDX = new Regex(
                                                    @"\[[^\]]+\]",
                                                    RegexOptions.Compiled);

        /// <summary>
        /// Collapses every index to .[], so "a.arr[3].x" becomes "a.arr.[].x" and all elements
        /// share one path for the exclusion and default-group lookups.
        /// </summary>
        private static string PathNormalizeNoArrayIdx(string stPath)
        {
            return RGX_ARRAY_IDX.Replace(stPath, ".[]");
        }

        /// <summary>
        /// Normalize
        /// </summary>
        /// <param name="stPath"></param>
        /// <returns></returns>
        private static string PathNormalize(string stPath)
        {
            // Inserts a '.' before each '[' so that an index becomes its own path component, and
            // drops spaces and tabs between an opening bracket and its closing one: "a.arr[1, 2]"
            // becomes "a.arr.[1,2]". bLastWasClosingBracket is set by '[' and cleared by ']'.
            bool bLastWasClosingBracket = false;
            
            StringBuilder sb = new StringBuilder(stPath.Length);
            foreach (char c in stPath)
            {
                if (bLastWasClosingBracket && IsWhiteSpace(c))
                {
                    // Ignore whitespace after closing brackets.
                    //
                    continue;
                }

                if (c == '[')
                {
                    sb.Append('.');
                    bLastWasClosingBracket = true;
                }
                else if (c == ']')
                {
                    bLastWasClosingBracket = false;
                }

                sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// De-Normalize
        /// </summary>
        /// <param name="stPath"></param>
        /// <returns></returns>
        private static string PathDenormalize(string stPath)
        {
            // Undoes the dot insertion of PathNormalize. A dot directly before '[' is dropped and
            // every other dot is kept, written only once the next character is known:
            // "a.arr.[1,2].x" becomes "a.arr[1,2].x". A trailing dot is restored after the loop.
            bool bLastWasDot = false;

            StringBuilder sb = new StringBuilder(stPath.Length);
            foreach (char c in stPath)
            {
                if (bLastWasDot && c != '[')
                {
                    sb.Append('.');
                }

                if (c != '.')
                {
                    sb.Append(c);
                }

                bLastWasDot = c == '.';
            }

            if (bLastWasDot)
            {
                sb.Append('.');
            }
            return sb.ToString();
        }
        /// <summary>
        /// Only space and tab count here; other whitespace characters are kept by PathNormalize.
        /// </summary>
        private static bool IsWhiteSpace(char c)
        {
            return c == ' ' || c == '\t';
        }

        /// <summary>
        /// Builds a trie mapping each instance path extended by a member name to the trimmed
        /// default group of that member. A member is rejected with an error when it also has the
        /// exclude or persistence-group attribute, when it is neither a struct, function block or
        /// union nor an array of them, or when its group name is blank. A valid member whose group
        /// no channel lists is reported but still entered.
        /// </summary>
        private static Trie<string, string> ComputeDefaultGroups(
                                                ICompileContext comcon,
                                                IDictionary<string, ChannelConfig> groupsToChannels,
                                                IList<IMsg> msgs)
        {
            Trie<string, string> trieDefaultGroups = new Trie<string, string>(PathComparer.CmpComponent);

            foreach (ISignature2 sig in Fun.Cast<ISignature2>(Fun.Reversed(comcon.AllSignatures)))
            {
                if (LMH.IsInstanceSignature(sig))
                {
                    List<IVariable> listVarsWithDefault = new List<IVariable>();

                    foreach (IVariable var in LMH.Members(comcon, sig, false))
                    {
                        if (LMH.IsSupportedType(comcon, var, var.Type))
                        {
                            string stGroup = AttrH.GetDefaultGroup(var);
                            if (stGroup != null)
                            {
                                if (AttrH.HasPersistExclude(var))
                                {
                                    string stMsg = string.Format(
                                                        Strings.Persist_ConflictingAttributes_2,
                                                        "ac_persist_set_default_group",
                                                        "ac_persist_exclude");

                                    msgs.Add(Msg(ELogSeverity.LOG_ERROR, stMsg, sig, var));
                                }
                                else if (AttrH.GetPersistenceGroup(var) != null)
                                {
                                    string stMsg = string.Format(
                                                        Strings.Persist_ConflictingAttributes_2,
                                                        "ac_persist_set_default_group",
                                                        "ac_persist");

                                    msgs.Add(Msg(ELogSeverity.LOG_ERROR, stMsg, sig, var));
                                }
                                else if (!LMH.IsStructOrFBOrUnionType(comcon, var, var.Type) &&
                                        !LMH.IsOfArrayType(comcon, var, LMH.IsStructOrFBOrUnionType))
                                {
                                    string stMsg = string.Format(
                                                        Strings.Persist_AttrOnlyForStructFB_1,
                                                        "ac_persist_set_default_group");

                                    msgs.Add(Msg(ELogSeverity.LOG_ERROR, stMsg, sig, var));
                                }
                                else if (stGroup.Trim() == "")
                                {
                                    string stMsg = string.Format(
                                                        Strings.Persist_AttrNoGroupName_1,
                                                        "ac_persist_set_default_group");

                                    msgs.Add(Msg(ELogSeverity.LOG_ERROR, stMsg, sig, var));
                                }
                                else
                                {
                                    listVarsWithDefault.Add(var);

                                    // This error does not remove the member; its default still
                                    // applies to paths below it, and CollectPersistentInstances
                                    // later skips the unmapped group.
                                    if (!groupsToChannels.ContainsKey(stGroup.Trim()))
                                    {
                                        string stMsg = string.Format(
                                                            Strings.Persist_UnassignedGroup_1,
                                                            stGroup.Trim());

                                        msgs.Add(Msg(ELogSeverity.LOG_ERROR, stMsg, sig, var));
                                    }
                                }
                            }
                        }
                    }

                    if (listVarsWithDefault.Count != 0)
                    {
                        // We need a pass over all signatures to determine
                        // the inclusion dependencies of the defaults:
                        //
                        SortedDictionary<DPath, bool> paths = new SortedDictionary<DPath, bool>(new PathComparer());
                        // Unlike ComputeExcludedPrefixes, paths are not filtered by the exclusion
                        // trie here, only deduplicated.
                        foreach (string stPath in LMH.InstancePaths(comcon, sig))
                        {
                            DPath path = new DPath(PathNormalizeNoArrayIdx(stPath));
                            // The instance path can appear twice because the given sig can appear
                            // with different updates within the instance path.
                            if (!paths.ContainsKey(path))
                            {
                                paths.Add(path, true);
                            }
                        }

                        if (paths.Count != 0)
                        {
                            IEnumerable<Pair<IList<string>, string>> listVarSetGroup = Fun.Map<IVariable, Pair<IList<string>, string>>(GetVarNameSetGroup, listVarsWithDefault);

                            foreach (DPath path in paths.Keys)
                            {
                                trieDefaultGroups.AddSuffixes(
                                                    path.Components,
                                                    listVarSetGroup);
                            }
                        }
                    }
                }
            }

            return trieDefaultGroups;
        }

        /// <summary>
        /// Builds the suffix entry for the default-group trie: the member name as one component and
        /// its trimmed default group as the value. It is only called for members that passed the
        /// checks in ComputeDefaultGroups, so the group is not null.
        /// </summary>
        private static Pair<IList<string>, string> GetVarNameSetGroup(IVariable v)
        {
            return Fun.Pair<IList<string>, string>(Fun.Tuple(new string[] { v.OrgName }), 
                            AttrH.GetDefaultGroup(v).Trim());
        }
        #endregion

        #region CollectPersistentInstances
        /// <summary>
        /// Second pass over all signatures, in their given order. Each member whose persistence
        /// group is set and not excluded is validated. Accepted members are flattened to leaf
        /// variables and added, for each non-excluded instance path of the signature, to the trie
        /// of the channel owning the group. For a blank group, the channel comes from the default
        /// group found for that path. The result holds one ChannelInfo per distinct channel in
        /// groupsToChannels, possibly with an empty trie.
        /// </summary>
        private static List<ChannelInfo> CollectPersistentInstances(
                                                ICompileContext comcon,
                                                Trie<string, bool> trieExcluded,
                                                Trie<string, string> trieDefaultGroups,
                                                IDictionary<string, bool> excludedGroups,
                                                IDictionary<string, ChannelConfig> groupsToChannels,
                                                IList<IMsg> msgs)
        {
            // Create a container, mapping channels to ChannelInfos
            //
            Dictionary<ChannelConfig, ChannelInfo> mapChannelToChannelInfo = new Dictionary<ChannelConfig, ChannelInfo>();
            // Several groups can map to the same channel, so each ChannelConfig gets its
            // ChannelInfo only once.
            foreach (ChannelConfig chan in groupsToChannels.Values)
            {
                if (!mapChannelToChannelInfo.ContainsKey(chan))
                {
                    mapChannelToChannelInfo.Add(chan, new ChannelInfo(chan));
                }
            }

            // Next we collect the variables having persistence group attributes.

            foreach (ISignature2 sig in Fun.Cast<ISignature2>(comcon.AllSignatures))
            {
                if (LMH.IsInstanceSignature(sig))
                {
                    bool bSigIsUnion = LMH.IsUnion(sig);
                    if (bSigIsUnion)
                    {
                        // Representant problems of a union are reported once per union signature,
                        // independently of any persistence attribute on its instances.
                        CheckForUnionPersistenceAttributes(comcon, sig, msgs);
                    }

                    List<IVariable> listAttrVars = new List<IVariable>();
                    foreach (IVariable var in LMH.Members(comcon, sig, false))
                    {
                        // Each failed check below reports an error and clears this flag; the
                        // member joins listAttrVars only while the flag is set. The
                        // set-representant check assigns its own result to it.
                        bool bCheckPersistenceGroup = true;

                        if (!bSigIsUnion && AttrH.GetUnionRepresentant(var) != null)
                        {
                            string stMsg = string.Format(
                                                Strings.Persist_UnionRepAttrInNonUnion_1,
                                                "ac_persist_union_representant");

                            msgs.Add(Msg(ELogSeverity.LOG_ERROR, stMsg, sig, var));
                            bCheckPersistenceGroup = false;
                        }

                        string stSetRep = AttrH.GetUnionSetRepresentant(var);
                        if (stSetRep != null)
                        {
                            bCheckPersistenceGroup = CheckUnionSetRepresentantAttribute(comcon, stSetRep, sig, var, var.Type, msgs);
                        }

                        string stGroup = AttrH.GetPersistenceGroup(var);
                        // Excluded groups are looked up without trimming. A blank group passes
                        // here and is resolved per instance path through the default groups later.
                        if (stGroup != null && !excludedGroups.ContainsKey(stGroup))
                        {
                            if (var.GetFlag(VarFlag.ContainsWChar))
                            {
                                msgs.Add(Msg(ELogSeverity.LOG_ERROR, Strings.Persist_NonASCIIVar, sig, var));
                                bCheckPersistenceGroup = false;
                            }
                            if (AttrH.HasPersistExclude(var))
                            {
                                string stMsg = string.Format(
                                                    Strings.Persist_ConflictingAttributes_2,
                                                    "ac_persist",
                                                    "ac_persist_exclude");

                                msgs.Add(Msg(ELogSeverity.LOG_ERROR, stMsg, sig, var));
                                bCheckPersistenceGroup = false;
                            }
                            if (LMH.IsConst(var))
                            {
                                msgs.Add(Msg(ELogSeverity.LOG_ERROR, Strings.Persist_Constant, sig, var));
                                bCheckPersistenceGroup = false;
                            }
                            // A blank group skips this channel check, since its channel is decided
                            // per path later.
                            if (stGroup.Trim() != "" && !groupsToChannels.ContainsKey(stGroup.Trim()))
                            {
                                string stMsg = string.Format(
                                                    Strings.Persist_UnassignedGroup_1,
                                                    stGroup.Trim());
                                msgs.Add(Msg(ELogSeverity.LOG_ERROR, stMsg, sig, var));
                                bCheckPersistenceGroup = false;
                            }

                            if (bCheckPersistenceGroup)
                            {
                                listAttrVars.Add(var);
                            }
                        }
                    }

                    if (listAttrVars.Count != 0)
                    {
                        // We also compute paths here, because determining
                        // the instance paths is slow:
                        //

                        List<DPath> listPaths = new List<DPath>();

                        foreach (string stPath in LMH.InstancePaths(comcon, sig))
                        {
                            // Exclusions are handled in the 'standalone' pass above, and we
                            // are not interested in the contextually added dependencies.
                            // Therefore normalize array indices before checking exclusion.

                            DPath pathN = new DPath(PathNormalizeNoArrayIdx(stPath));
                            // Exclusion is tested on the index-collapsed path, while the channel
                            // trie uses the index-preserving PathNormalize form, so each array
                            // element gets its own entry: a.arr[2] is stored as a.arr.[2].
                            if (!trieExcluded.ContainsPrefix(pathN.Components))
                            {
                                // Now normalize instance path, which is required by archive.
                                DPath pathDN = new DPath(PathNormalize(stPath));

                                // A non-ASCII path is reported as an error but still kept in
                                // listPaths.
                                if (!IsASCII(stPath))
                                {
                                    string stMsg = string.Format(
                                                        Strings.Persist_NonASCIIInstancePath_1,
                                                        stPath);

                                    msgs.Add(Msg(ELogSeverity.LOG_ERROR, stMsg, sig, null));
                                }

                                listPaths.Add(pathDN);
                            }
                        }

                        if (listPaths.Count != 0)
                        {
                            foreach (IVariable var in listAttrVars)
                            {
                                string stGroup = AttrH.GetPersistenceGroup(var).Trim();

                                // Flatten yields leaf paths that start with the variable's own
                                // name, each paired with its leaf variable, and reports attribute
                                // conflicts found below the variable.
                                IEnumerable<Pair<IList<string>, IVariable>> varNames = Flatten(comcon, sig, var, msgs);
                                // A variable with no persistable leaves is only warned about and
                                // added to no channel.
                                if (Fun.IsEmpty(varNames))
                                {
                                    string stMsg = string.Format(
                                                        Strings.Persist_VarNoPersistentMembers_2,
                                                        sig.OrgName,
                                                        var.OrgName);
                                    msgs.Add(Msg(ELogSeverity.LOG_WARNING, stMsg, sig, var));
                                    continue;
                                }

                                // Determine the set of channels for this varible.
                                Dictionary<string, List<DPath>> mapGroupToInstancePaths = new Dictionary<string, List<DPath>>(StringComparer.InvariantCultureIgnoreCase);

                                // With an explicit group, every instance path goes to that group's
                                // channel; this group is known to be mapped because unmapped
                                // explicit groups were rejected above.
                                if (stGroup != "")
                                {
                                    // This variable has a group name.
                                    mapGroupToInstancePaths.Add(stGroup, listPaths);
                                }
                                else
                                {
                                    // This variable has an empty group name.
                                    // Partition the instance paths according to the effective group multiset.
                                    //
                                    foreach (DPath pathN in listPaths)
                                    {
                                        // Paths with no default group above them get an error and
                                        // are left out; the rest are grouped by default group
                                        // name, compared case-insensitively.
                                        string stDefGroup = GetDefGroup(pathN, trieDefaultGroups);
                                        if (stDefGroup == null)
                                        {
                                            string stMsg = string.Format(Strings.Persist_NoDefGroup_2, pathN, var.OrgName);
                                            msgs.Add(Msg(ELogSeverity.LOG_ERROR, stMsg, sig, var));
                                            continue;
                                        }

                                        // Now record the def group in the group path map to be
                                        // later converted onto group set of the instance variables.
                                        //
                                        List<DPath> listGroup;
                                        if (!mapGroupToInstancePaths.TryGetValue(stDefGroup, out listGroup))
                                        {
                                            List<DPath> l = new List<DPath>();
                                            l.Add(pathN);
                                            mapGroupToInstancePaths.Add(stDefGroup, l);
                                        }
                                        else
                                        {
                                            listGroup.Add(pathN);
                                        }
                                    }
                                }

                                // Set up the def group Channels from the set of group names
                                //
                                foreach (KeyValuePair<string, List<DPath>> kvpGroupToPaths in mapGroupToInstancePaths)
                                {
                                    ChannelConfig cc;
                                    // A group without a channel is skipped here without a message;
                                    // ComputeDefaultGroups already reported default groups that no
                                    // channel lists.
                                    if (groupsToChannels.TryGetValue(kvpGroupToPaths.Key, out cc))
                                    {
                                        ChannelInfo ci = mapChannelToChannelInfo[cc];
                                        foreach (DPath p in kvpGroupToPaths.Value)
                                        {
                                            // Each instance path gets every flattened suffix
                                            // attached, so a trie key is the instance path
                                            // followed by the leaf path, and its value is the leaf
                                            // IVariable.
                                            ci.instances.AddSuffixes(p.Components, varNames);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Copies the channel infos out of the dictionary; channels without any collected
            // variable are included with empty tries.
            return new List<ChannelInfo>(mapChannelToChannelInfo.Values);
        }

        /// <summary>
        /// Each char below 128 encodes as one UTF-8 byte and any other char as two or more, so the
        /// counts match only for a pure ASCII string.
        /// </summary>
        private static bool IsASCII(string st)
        {
            System.Text.Encoding u = System.Text.Encoding.UTF8;
            return u.GetByteCount(st) == st.Length;
        }

        /// <summary>
        /// Validates a set-representant attribute on var: its type, or the innermost element type
        /// of an array, has to be a union with a member named stSetRep. Any other type, or a
        /// missing member, is reported with an error and returns false; only a valid attribute
        /// returns true.
        /// </summary>
        private static bool CheckUnionSetRepresentantAttribute(
                                                ICompileContext comcon, 
                                                string stSetRep,
                                                ISignature2 sig,
                                                IVariable var,
                                                IType t,
                                                IList<IMsg> msgs)
        {
            switch (t.Class)
            {
                case TypeClass.USERDEF:
                    ISignature2 sigUnion = LMH.GetUserDefSignature(comcon, t);
                    if (!LMH.IsUnion(sigUnion))
                    {
                        string stMsg = string.Format(
                                                Strings.Persist_UnionSetRepNotAllowedHere_1,
                                                "ac_persist_union_set_representant");

                        msgs.Add(Msg(ELogSeverity.LOG_ERROR, stMsg, sig, var));
                        return false;
                    }
                    else if (FindMember(comcon, sigUnion, stSetRep) == null)
                    {
                        string stMsg = string.Format(
                                                Strings.Persist_InvalidSetUnionRep_2,
                                                stSetRep,
                                                sigUnion.OrgName);

                        msgs.Add(Msg(ELogSeverity.LOG_ERROR, stMsg, sig, var));
                        // The related info points at the union's declaration so both places can be
                        // found.
                        msgs.Add(Msg(ELogSeverity.LOG_INFO, Strings.Persist_Related_0, sigUnion, null));
                        return false;
                    }
                    return true;

                case TypeClass.ARRAY:
                    return CheckUnionSetRepresentantAttribute(comcon, stSetRep, sig, var, LMH.GetArrayBaseRec((IArrayType)t), msgs);

                default:
                    {
                        string stMsg = string.Format(
                                                Strings.Persist_UnionSetRepNotAllowedHere_1,
                                                "ac_persist_union_set_representant");

                        msgs.Add(Msg(ELogSeverity.LOG_ERROR, stMsg, sig, var));

                        return false;
                    }
            }
        }

        /// <summary>
        /// Returns the first member of the union whose OrgName matches stSetRep by GenH.StrEqCI, or
        /// null if none matches.
        /// </summary>
        private static IVariable FindMember(ICompileContext comcon, ISignature2 sigUnion, string stSetRep)
        {
            foreach (IVariable v in LMH.Members(comcon, sigUnion, true))
            {
                if (GenH.StrEqCI(stSetRep, v.OrgName))
                {
                    return v;
                }
            }

            return null;
        }
        
        /// <summary>
        /// Finds the default group governing path. Every trie node on path's prefixes is enumerated
        /// and the last one Prefixes yields is kept. Returns null when no prefix carries a default.
        /// </summary>
        private static string GetDefGroup(DPath path, Trie<string, string> trieDefaultGroups)
        {
            IEnumerable<Trie<string, string>.ITrieNode> trienodes = trieDefaultGroups.Prefixes(path.Components);

            Trie<string, string>.ITrieNode tn = null;
            foreach (Trie<string, string>.ITrieNode t in trienodes)
            {
                // We are only interested in the most specific node.
                tn = t;
            }

            if (tn == null)
            {
                return null;
            }

            return tn.Data;
        }
        #endregion

        #region CheckForUnionPersistenceAttributes
        /// <summary>
        /// Reports representant problems of a union signature; the result of CheckRepresentant and
        /// the computed member size are not used here, only the messages it adds.
        /// </summary>
        private static void CheckForUnionPersistenceAttributes(ICompileContext comcon, ISignature2 sig, IList<IMsg> msgs)
        {
            IVariable varRep = DetermineRepresentant(comcon, sig, msgs);
            if (varRep != null)
            {
                IScope scope = comcon.CreateGlobalIScope();
                int iSizeOfMembers;
                CheckRepresentant(comcon, scope, sig, varRep, msgs, out iSizeOfMembers);
            }
        }

        /// <summary>
        /// Scans the union's members for the one with a persistence-group attribute and the one
        /// with a union-representant attribute. For duplicates of either kind, an error plus
        /// related info is reported and the later member is kept. Having both kinds is an error and
        /// yields null. Otherwise the attributed representant wins over the group-declared one, and
        /// null means neither exists.
        /// </summary>
        private static IVariable DetermineRepresentant(ICompileContext comcon, ISignature2 sig, IList<IMsg> msgs)
        {
            IVariable varRepDecl = null;
            IVariable varRepAttr = null;
            foreach (IVariable var in LMH.Members(comcon, sig, true))
            {
                string stGroup = AttrH.GetPersistenceGroup(var);
                if (stGroup != null)
                {
                    if (varRepDecl != null)
                    {
                        msgs.Add(Msg(ELogSeverity.LOG_ERROR, Strings.Persist_MoreThanOneDeclInUnion, sig, var));
                        msgs.Add(Msg(ELogSeverity.LOG_INFO, Strings.Persist_Related_0, sig, varRepDecl));
                    }
                    varRepDecl = var;
                }

                string stRepAttr = AttrH.GetUnionRepresentant(var);
                if (stRepAttr != null)
                {
                    // The representant attribute takes no value; a non-blank value is an error but
                    // the member still counts as representant.
                    if (stRepAttr.Trim() != "")
                    {
                        string stMsg = string.Format(
                                            Strings.Persist_UnionRepAttrWithValue_1,
                                            "ac_persist_union_representant");

                        msgs.Add(Msg(ELogSeverity.LOG_ERROR, stMsg, sig, var));
                    }

                    if (varRepAttr != null)
                    {
                        msgs.Add(Msg(ELogSeverity.LOG_ERROR, Strings.Persist_MoreThanOneRepInUnion, sig, var));
                        msgs.Add(Msg(ELogSeverity.LOG_INFO, Strings.Persist_Related_0, sig, varRepAttr));
                    }
                    varRepAttr = var;
                }
            }

            if (varRepAttr != null && varRepDecl != null)
            {
                string stMsg = string.Format(
                                    Strings.Persist_UnionWithPersistAndRep_2,
                                    "ac_persist",
                                    "ac_persist_union_representant");

                msgs.Add(Msg(ELogSeverity.LOG_ERROR, stMsg, sig, varRepDecl));
                msgs.Add(Msg(ELogSeverity.LOG_INFO, Strings.Persist_Related_0, sig, varRepAttr));
                return null;
            }

            return varRepAttr == null ? varRepDecl : varRepAttr;
        }

        /// <summary>
        /// Checks that a representant covers its union exactly. Its compiled size has to equal the
        /// union size, and the sum of its leaf member sizes from CheckRepresentantI has to equal it
        /// too. A 4-byte representant in an 8-byte union fails the first check. A struct of a
        /// 4-byte and a 2-byte member with a compiled size of 8 fails the second, since 6 differs
        /// from 8.
        /// </summary>
        private static bool CheckRepresentant(
                                ICompileContext comcon,
                                IScope scope, 
                                ISignature2 sigUnion,
                                IVariable varRep,
                                IList<IMsg> msgs,
                                out int iSizeOfMembers)
        {
            ICompiledType t = varRep.CompiledType;
            if (sigUnion.Size != t.Size(scope))
            {
                msgs.Add(Msg(ELogSeverity.LOG_ERROR, Strings.Persist_Union_RepresentantSmallerThanUnion, sigUnion, varRep));
                iSizeOfMembers = 0;
                return false;
            }

            bool b = CheckRepresentantI(comcon, scope, sigUnion, varRep, varRep.CompiledType, msgs, out iSizeOfMembers);
            if (b && (iSizeOfMembers != sigUnion.Size))
            {
                msgs.Add(Msg(ELogSeverity.LOG_ERROR, Strings.Persist_Union_RepresentantSizeOfMembersSmallerThanUnion, sigUnion, varRep));
                return false;
            }

            return b;
        }

        /// <summary>
        /// Recursively checks that type t is allowed inside a representant and returns the summed
        /// byte size of its leaf members. Floats, strings, pointers, references and interfaces are
        /// rejected with an error. Structs and function blocks add up their members, nested unions
        /// must have a valid representant of their own, and enums and other scalars contribute
        /// their compiled size.
        /// </summary>
        private static bool CheckRepresentantI(
                                ICompileContext comcon,
                                IScope scope,
                                ISignature2 sig,
                                IVariable var,
                                IType t,
                                IList<IMsg> msgs,
                                out int iSizeOfMembers)
        {
            switch (t.Class)
            {
                case TypeClass.REAL:
                case TypeClass.LREAL:
                case TypeClass.STRING:
                case TypeClass.WSTRING:
                    msgs.Add(Msg(ELogSeverity.LOG_ERROR, Strings.Persist_Union_RepresentantContainsStrOrFloat, sig, var));
                    iSizeOfMembers = 0;
                    return false;

                case TypeClass.USERDEF:
                    {
                        ISignature2 sigT = LMH.GetUserDefSignature(comcon, t);
                        if (LMH.IsStructOrFBType(sigT))
                        {
                            // Member messages are gathered separately so that the summary error
                            // for this member comes before them in msgs.
                            List<IMsg> listMsgs = new List<IMsg>();
                            bool ret = true;
                            iSizeOfMembers = 0;
                            foreach (IVariable varT in LMH.Members(comcon, sigT, true))
                            {
                                // Stops at the first invalid member; the size sum is then
                                // incomplete, but it is unused because false is returned.
                                if (!CheckRepresentantI(comcon, scope, sigT, varT, varT.Type, listMsgs, out int iSizeOfMemberT))
                                {
                                    ret = false;
                                    break;
                                }

                                iSizeOfMembers += iSizeOfMemberT;
                            }

                            if (!ret)
                            {
                                msgs.Add(Msg(ELogSeverity.LOG_ERROR, Strings.Persist_Union_RepresentantInvalid, sig, var));
                            }

                            foreach (IMsg m in listMsgs)
                            {
                                msgs.Add(m);
                            }
                            return ret;
                        }
                        else if (LMH.IsUnion(sigT))
                        {
                            List<IMsg> listMsgs = new List<IMsg>();
                            IVariable varRep = Flattor.FindUnionRepresentant(comcon, var, sigT, listMsgs);
                            if (varRep == null)
                            {
                                msgs.Add(Msg(ELogSeverity.LOG_ERROR,
                                    Strings.Persist_Union_RepresentantContainsUniontWithoutRep, sig, var));
                            }

                            foreach (IMsg m in listMsgs)
                            {
                                msgs.Add(m);
                            }
                            iSizeOfMembers = 0;
                            // A nested union has to pass CheckRepresentant itself; when it does,
                            // iSizeOfMembers equals its union size.
                            return varRep != null && CheckRepresentant(comcon, scope, sigT, varRep, msgs, out iSizeOfMembers);
                        }
                        else if (CompileInfo.IsEnumSig(sigT))
                        {
                            // "CompiledType.Size(scope)"
                            // 
                            // gets the size of an enum without entries as 4 bytes, because 
                            // it is not optimized anymore when no entries are given.
                            // Even if a project consists only of enum declarations, 
                            // (without variables of that type), the optimisation is done,
                            // to display the proper size in file info.

                            iSizeOfMembers = ((ICompiledType)t).Size(scope);
                            return true;
                        }
                        else if (LMH.IsInterface(sigT))
                        {
                            // Disable interfaces, as languages cannot use it.
                            //
                            msgs.Add(Msg(ELogSeverity.LOG_ERROR, Strings.Persist_Union_RepresentantContainsPointerOrRefOrItf, sig, var));
                            iSizeOfMembers = 0;
                            return false;
                        }
                        // Any other user-defined type is rejected without its own message.
                        iSizeOfMembers = 0;
                        return false;
                    }

                case TypeClass.ARRAY:
                    {
                        // Only the innermost element type is checked, and arrays of arrays are
                        // handled by GetArrayBaseRec reaching through all levels.
                        IType tb = LMH.GetArrayBaseRec((IArrayType)t);
                        int iSizeT;
                        bool ret = CheckRepresentantI(comcon, scope, sig, var, tb, msgs, out iSizeT);

                        // Size must be multiplied by number of array elements, even in recursive case:
                        //

                        if (ret)
                        {
                            // tb.Size only gives the base type size:
                            //
                            int iNumElems = ((ICompiledType)var.Type).Size(scope) / ((ICompiledType)tb).Size(scope);
                            // The element count is the total size divided by the base size.
                            // ARRAY[0..9] OF INT gives 20 / 2 = 10 elements, so 2 * 10 = 20 bytes
                            // of members.
                            iSizeOfMembers = iSizeT * iNumElems;
                        }
                        else
                        {
                            iSizeOfMembers = 0;
                        }

                        return ret;
                    }

                case TypeClass.POINTER:
                case TypeClass.REFERENCE:
                    // Disable pointers and references:
                    //
                    msgs.Add(Msg(ELogSeverity.LOG_ERROR, Strings.Persist_Union_RepresentantContainsPointerOrRefOrItf, sig, var));
                    iSizeOfMembers = 0;
                    return false;

                // Remaining classes, such as integers, bits and time types, count with their
                // compiled size.
                default:
                    // Otherwise it's OK.
                    //
                    iSizeOfMembers = ((ICompiledType)t).Size(scope);
                    return true;
            }
        }
        #endregion

        #region Flattening
        /// <summary>
        /// Flatten the variable var in signature sig to a list of pathes and (partial) variables.
        /// Exclude PersistExclude paths.
        /// </summary>
        /// <param name="comcon"></param>
        /// <param name="sig"></param>
        /// <param name="var"></param>
        /// <param name="msgs"></param>
        /// <returns></returns>
        private static IEnumerable<Pair<IList<string>, IVariable>> Flatten(ICompileContext comcon, ISignature2 sig, IVariable var, IList<IMsg> msgs)
        {
            // The root variable is flattened from an empty path. Every returned pair holds a leaf
            // path starting with var's name and the leaf variable; PersistExclude members are
            // omitted along the way.
            Flattor flattor = new Flattor(comcon, sig, var, msgs);
            List<Pair<IList<string>, IVariable>> listPIs = new List<Pair<IList<string>, IVariable>>();
            flattor.FlattenVar(new DPath(), sig, var, listPIs);
            return listPIs;
        }

        /// <summary>
        /// Recursive flattener for one root variable. It keeps the root to tell nested members
        /// apart from it, and the shared message list for every error found while descending.
        /// </summary>
        private class Flattor
        {
            public Flattor(ICompileContext comcon, ISignature2 sigRoot, IVariable varRoot, IList<IMsg> msgs)
            {
                m_comcon = comcon;
                m_sigRoot = sigRoot;
                m_varRoot = varRoot;
                m_msgs = msgs;
            }

            public void FlattenVar(DPath path, ISignature2 sigCur, IVariable varCur, List<Pair<IList<string>, IVariable>> pis)
            {
                // Run a check for multiple defaults different from the representant
                // (which can have no default). This check is required only if we are
                // not at the root itself.
                //
                if (varCur != m_varRoot)
                {
                    // A nested member carrying its own persistence or default group conflicts with
                    // the root's attribute. It is reported together with its full path under the
                    // root, and that branch is dropped.
                    if (AttrH.GetPersistenceGroup(varCur) != null || AttrH.GetDefaultGroup(varCur) != null)
                    {
                        m_msgs.Add(Msg(ELogSeverity.LOG_ERROR, Strings.Persist_ConflictingAttributes, sigCur, varCur));

                        string stMsg = string.Format(Strings.Persist_Related_1, path + varCur.OrgName);
                        m_msgs.Add(Msg(ELogSeverity.LOG_INFO, stMsg, m_sigRoot, m_varRoot));
                        return;
                    }
                }

                // Excluded members and everything below them are skipped without a message.
                if (AttrH.HasPersistExclude(varCur))
                {
                    return;
                }

                if (LMH.IsSupportedBaseType(m_comcon, varCur, varCur.Type))
                {
                    FlattenType(path + varCur.OrgName, varCur.Type, sigCur, varCur, pis);
                }
                else if (LMH.IsSupportedArrayType(m_comcon, varCur))
                {
                    // The index enumeration needs a scope of the declaring signature, where the
                    // array bounds are resolved.
                    IScope scope = m_comcon.CreateIScope(sigCur.Id);

                    IEnumerable<string> listIndices = LMH.EnumerateArrayIndicesRec(scope, (IArrayType)varCur.Type);

                    List<Pair<IList<string>, IVariable>> listBaseVars = new List<Pair<IList<string>, IVariable>>();
                    // The element type is flattened once with an empty path, and the result is
                    // reused for every index instead of recursing per element.
                    FlattenType(new DPath(), LMH.GetArrayBaseRec((IArrayType)varCur.Type), sigCur, varCur, listBaseVars);

                    foreach (string stIdxList in listIndices)
                    {
                        // For each index string, e.g. arr followed by [1] and then [2], every
                        // element leaf is appended, so an array of a struct with members x and y
                        // yields x and y under each index.
                        DPath pathIdxs = path + (varCur.OrgName + stIdxList);

                        foreach (Pair<IList<string>, IVariable> prBV in listBaseVars)
                        {
                            DPath pathAll = pathIdxs + new DPath(prBV.first);
                            pis.Add(Fun.Pair(pathAll.Components, prBV.second));
                        }
                    }
                }
                else
                {
                    // Neither a supported base type nor a supported array: only a persistence
                    // attribute here is an error, and anything else is ignored.
                    string stPersist = AttrH.GetPersistenceGroup(varCur);
                    if (stPersist != null)
                    {
                        m_msgs.Add(Msg(ELogSeverity.LOG_ERROR, Strings.Persist_AttrForNonPersistableVar, sigCur, varCur));
                    }
                }
            }

            /// <summary>
            /// Expands a type into leaves. WSTRING is warned about and skipped, and primitives
            /// become one leaf. Struct and function block members are flattened in turn, and a
            /// supported union is flattened through its representant only. Other types yield
            /// nothing.
            /// </summary>
            private void FlattenType(DPath path, IType tCur, ISignature2 sigCur, IVariable varCur, List<Pair<IList<string>, IVariable>> pis)
            {
                if (tCur.Class == TypeClass.WSTRING)
                {
                    m_msgs.Add(Msg(ELogSeverity.LOG_WARNING, Strings.Persist_WStringNotSupported, sigCur, varCur));
                    return;
                }

                if (LMH.IsPrimitiveType(tCur))
                {
                    AddVar(pis, path, sigCur, varCur);
                }
                else if (LMH.IsStructOrFBType(m_comcon, tCur))
                {
                    ISignature2 sig = LMH.GetUserDefSignature(m_comcon, tCur);
                    foreach (IVariable varD in LMH.Members(m_comcon, sig, true))
                    {
                        FlattenVar(path, sig, varD, pis);
                    }
                }
                else if (LMH.IsSupportedUnionType(m_comcon, varCur, tCur))
                {
                    ISignature2 sig = LMH.GetUserDefSignature(m_comcon, tCur);
                    IVariable varRep = FindUnionRepresentant(m_comcon, varCur, sig, m_msgs);
                    if (varRep != null)
                    {
                        FlattenVar(path, sig, varRep, pis);
                    }
                }
            }

            /// <summary>
            /// Find the union representant inducement.
            /// </summary>
            /// <param name="sigUnion"></param>
            /// <returns>Null if no suitable representant was found.</returns>
            public static IVariable FindUnionRepresentant(ICompileContext comcon, IVariable varCur, ISignature2 sigUnion, IList<IMsg> msgs)
            {
                // Picks the representant used to persist a union. With a set-representant
                // attribute on varCur, the named member is used if it exists and passes
                // CheckRepresentant; otherwise the result is null. Without the attribute,
                // DetermineRepresentant chooses, and its messages go to a throwaway list.
                IVariable varPinned = null;
                string stSetRep = AttrH.GetUnionSetRepresentant(varCur);
                if (stSetRep != null)
                {
                    IVariable var = Persistence.FindMember(comcon, sigUnion, stSetRep);
                    IScope scope = comcon.CreateGlobalIScope();
                    int iTmpSize;
                    // A missing member makes var null, so varPinned also stays null in that
                    // branch.
                    if (var == null || Persistence.CheckRepresentant(comcon, scope, sigUnion, var, msgs, out iTmpSize))
                    {
                        varPinned = var;
                    }
                }
                else
                {
                    List<IMsg> msgsDummy = new List<IMsg>();
                    varPinned = Persistence.DetermineRepresentant(comcon, sigUnion, msgsDummy);
                }
                return varPinned;
            }

            /// <summary>
            /// Adds one leaf. A variable flagged PersistentX is still added, but with a warning.
            /// </summary>
            private void AddVar(List<Pair<IList<string>, IVariable>> pis, DPath path, ISignature2 sig, IVariable var)
            {
                if (var.GetFlag(VarFlag.PersistentX))
                {
                    string stMsg = string.Format(Strings.Persist_InsideVAR_PERSISTENT_2, sig.OrgName, var.OrgName);
                    m_msgs.Add(Msg(ELogSeverity.LOG_WARNING, stMsg, sig, var));
                }
                pis.Add(Fun.Pair(path.Components, var));
            }

            private ICompileContext m_comcon;
            private ISignature2 m_sigRoot;
            /// <summary>
            /// Lets FlattenVar skip the attribute conflict check for the root itself, which carries
            /// the group attribute legitimately.
            /// </summary>
            private IVariable m_varRoot;
            private IList<IMsg> m_msgs;
        }
        #endregion

        /// <summary>
        /// Builds a message located at the signature and, when var is given, at the variable's
        /// source position; a null var gives a null position.
        /// </summary>
        private static IMsg Msg(ELogSeverity sev, string stMsg, ISignature2 sig, IVariable var)
        {
            return new Msg(sev, stMsg, new SourcePos(sig, var == null ? null : var.SourcePosition));
        }
        #endregion
    }
}
