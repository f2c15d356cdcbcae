/*
 * Generates, for one application, a language-model XML document with a constant global variable
 * list and an init function built from variables marked with the ac_persist attribute.
 * CreateCodeForApp reads the persistence configuration. GetChannelInfo then maps attribute groups
 * to channels and walks every instance signature to collect leaf variables, using two path tries
 * built first for ac_persist_exclude and ac_persist_set_default_group. CreateCode turns each
 * channel's variable trie into instance lists, descriptor arrays and byte-array path constants,
 * appending into three shared StringBuilders. Diagnostics gathered in one shared message list are
 * written into the declaration text, and XOR-derived GUIDs give the generated objects stable ids
 * per application.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
	internal static class Persistence
	{
		/// <summary>
		/// When either guard fails, returns an empty string and leaves any existing language model
		/// untouched; otherwise times the collection phase and hands everything to CreateCode,
		/// whose XML text or empty string is the result.
		/// </summary>
		public static string CreateCodeForApp(Guid gdApp)
		{
			IProject proj = SystemInstances.Engine.Projects.PrimaryProject;
			if (!OH.Exists(proj.Handle, gdApp) ||
				!OH.EnumChildren(proj.Handle, gdApp).Exists(OH.HasObjType<IGenPersistenceConfigObject>))
			{
				return "";
			}
			// One message list is threaded through config parsing, collection and generation, and
			// CreateCode writes every entry into the GVL text, so the order of additions is the
			// order the diagnostics appear there.
			List<IMsg> msgs = new List<IMsg>();

			// The stopwatch covers only ReadPersistenceConfig and GetChannelInfo; its elapsed time
			// becomes the collection-time info message, and generation time is not included.
			Stopwatch watchForCollecting = new Stopwatch();
			watchForCollecting.Start();
			ILanguageModelManager lmm = SystemInstances.LanguageModelMgr;
			ICompileContext comcon = lmm.GetCompileContext(gdApp);
			// pc is null when no config child is found; GetChannelInfo then returns an empty list,
			// so no later step reaches pc.General.
			PersistenceConfig pc = ReadPersistenceConfig(proj.Handle, gdApp, msgs);
			IList<ChannelInfo> channels = GetChannelInfo(proj.Handle, gdApp, comcon, pc, msgs);
			watchForCollecting.Stop();

			string code = CreateCode(proj.Handle, gdApp, comcon, channels, pc, msgs, watchForCollecting.Elapsed);

			return code;
		}

		/// <summary>
		/// Takes the first child stub whose object type is IGenPersistenceConfigObject, resolves it
		/// and parses it, passing msgs so parsing can report into the shared list; returns null
		/// when there is no such child.
		/// </summary>
		private static PersistenceConfig ReadPersistenceConfig(int nProj, Guid gdApp, IList<IMsg> msgs)
		{
			IMetaObjectStub iomsPersCfg = Fun.Find<IMetaObjectStub>(OH.HasObjType<IGenPersistenceConfigObject>, OH.EnumChildren(nProj, gdApp));
			if (iomsPersCfg == null)
			{
				return null;
			}
			IGenPersistenceConfigObject ppco = OH.Resolve<IGenPersistenceConfigObject>(iomsPersCfg);
			PersistenceConfig pconfig = GenPersistenceConfigObject.Parse(ppco, msgs);
			return pconfig;
		}

		/// <summary>
		/// Per-channel counters filled by CreateCodeForChannel: descriptor entries over all its
		/// instance lists, config bytes computed by GetVarDeclDataSize, and summed compiled sizes
		/// of the persisted variables.
		/// </summary>
		private class PChannelStats
		{
			public uint uiNumInstances;
			public uint uiCfgDataSizeInBytes;
			public uint uiDataSizeInBytes;

			public PChannelStats()
			{
				uiNumInstances = 0;
				uiCfgDataSizeInBytes = 0;
				uiDataSizeInBytes = 0;
			}
		}

		/// <summary>
		/// WriteDecl appends a five-digit invariant counter to this prefix, so index 7 yields
		/// AC_PERSIST_STR_CNST_00007.
		/// </summary>
		private static readonly string STR_CONST_NAME_BASE = "AC_PERSIST_STR_CNST_";
		/// <summary>
		/// Matches one bracketed index group such as [i, 2]; PathNormalizeNoArrayIdx replaces it so
		/// all elements of an array share one path for prefix matching.
		/// </summary>
		private static Regex RGX_ARRAY_IDX = new Regex(@"\[[^\]]+\]", RegexOptions.Compiled);

		/// <summary>
		/// Runs each channel through CreateCodeForChannel with the three builders and one running
		/// counter, so constant names stay unique across channels, then adds statistics. Messages
		/// are written into sbDecl before the emptiness test, and the GVL and init POU are each
		/// emitted only when their builder has text.
		/// </summary>
		private static string CreateCode(int nProj, Guid gdApp, ICompileContext comcon, IList<ChannelInfo> channels, PersistenceConfig pc, IList<IMsg> msgs, TimeSpan timeForCollecting)
		{
			IScope2 scopeGlobal = (IScope2)comcon.CreateGlobalIScope();
			// A null lookup result falls back to AC_PERSIST, which then prefixes the
			// PersistentInstanceList and PersistentVarDesc type names.
			string stPersistenceNamespace = GenH.GetPersistenceLibNamespace(nProj, CompileInfo.Singleton);
			if (stPersistenceNamespace == null)
			{
				stPersistenceNamespace = "AC_PERSIST";
			}

			StringBuilder sbInit = new StringBuilder();
			StringBuilder sbDecl = new StringBuilder();
			StringBuilder sbStringConstants = new StringBuilder();

			uint uiTotalCfgData = 0;
			uint uiTotalData = 0;
			// Running index of descriptor entries across all channels and lists; it only grows and
			// seeds each list's string-constant numbering.
			int iCounter = 0;

			foreach (ChannelInfo ci in channels)
			{
				// An empty channel is only warned about; it still goes through
				// CreateCodeForChannel, so its init assignments are still emitted.
				if (ci.instances.Count < 1)
				{
					msgs.Add(new Msg(ELogSeverity.Warning, String.Format("There are no Variables persisted by Channel {0}", ci.cc.InstanceName), new SourcePosC(nProj, Guid.Empty, -1L)));
				}

				PChannelStats pcstats = CreateCodeForChannel(pc, scopeGlobal, ci, sbInit, sbDecl, sbStringConstants, stPersistenceNamespace, ref iCounter);

				msgs.Add(GenH.InfoMsg(Strings.Persist_StatInfo_3, ci.cc.InstanceName, pcstats.uiNumInstances, pcstats.uiDataSizeInBytes));
				uiTotalCfgData += pcstats.uiCfgDataSizeInBytes;
				uiTotalData += pcstats.uiDataSizeInBytes;
			}

			// Totals and timing are reported only when at least one channel exists, which requires
			// a parsed config.
			if (channels.Count > 0)
			{
				msgs.Add(GenH.InfoMsg(Strings.Persist_StatData_1, uiTotalData));
				msgs.Add(GenH.InfoMsg(Strings.Persist_StatConfigData_1, uiTotalCfgData));
				msgs.Add(GenH.InfoMsg(Strings.Persist_StatTime_1, GenH.FormatTimespan(timeForCollecting)));
			}

			// Any text the messages produce lands in sbDecl, so it counts toward the emptiness
			// check below and ends up in the GVL.
			foreach (IMsg msg in msgs)
			{
				ExtST.WriteDiagMsg(sbDecl, msg);
			}

			// Generiere Language-Model-File.
			const string guidGVLOffset = "{98FDA183-6F8B-43f5-B243-DD437E44D085}";
			const string guidPOUOffset = "{90027BD9-8EB8-43f1-96E0-7C396214FC0D}";
			const string guidLanguageModelOffset = "{E94ACB54-F34E-46aa-AECF-F2534F201983}";

			// Each id is the byte-wise XOR of a fixed offset GUID with the application GUID, so
			// rebuilding the same application yields the same three ids, while the three differ
			// from each other because their offsets differ.
			Guid gdGVL = XorGuids(new Guid(guidGVLOffset), gdApp);
			Guid gdPOU = XorGuids(new Guid(guidPOUOffset), gdApp);
			Guid gdLanguageModel = XorGuids(new Guid(guidLanguageModelOffset), gdApp);

			// With nothing to declare or initialize, the model registered under the derived id is
			// removed, so output from an earlier build under that id is dropped.
			if (sbInit.Length == 0 && sbDecl.Length == 0)
			{
				ILanguageModelManager lmmLocal = SystemInstances.LanguageModelMgr;
				lmmLocal.RemoveLanguageModelOfObject(nProj, gdLanguageModel);
				return "";
			}

			// The plclogic-id attribute takes the parent object of the application stub.
			IMetaObjectStub iomsPlcLogic = OH.GetStub(nProj, gdApp);
			Guid gdParent = iomsPlcLogic.ParentObjectGuid;

			StringWriter sw = new StringWriter();
			XmlWriter xr = new XmlTextWriter(sw);
			xr.WriteStartElement("language-model");
			xr.WriteAttributeString("plclogic-id", XmlConvert.ToString(gdParent));
			xr.WriteAttributeString("application-id", XmlConvert.ToString(gdApp));
			xr.WriteAttributeString("object-id", XmlConvert.ToString(gdLanguageModel));

			// The GVL holds, in this order, the sbDecl text and the byte-array path constants.
			// Both sit in one VAR_GLOBAL CONSTANT block marked for init on online change, so the
			// descriptors can reference the constants by address.
			if (sbDecl.Length != 0)
			{
				xr.WriteStartElement("global-interface");
				xr.WriteAttributeString("id", XmlConvert.ToString(gdGVL));
				xr.WriteAttributeString("name", "__AC_PERSISTENCE_GVL");
				StringBuilder sbGVL = new StringBuilder(sbDecl.Length + 64);
				sbGVL.Append(ExtST.AttrInitOnOnlChange() + "\n");
				sbGVL.Append("VAR_GLOBAL CONSTANT\n");
				sbGVL.Append(sbDecl);
				sbGVL.Append(sbStringConstants);
				sbGVL.Append("END_VAR\n");
				xr.WriteElementString("interface", sbGVL.ToString());
				xr.WriteEndElement(); // GVL
			}

			// The POU body is the per-channel assignments from CreateCodeForChannel; its interface
			// attributes request linking plus calls after global init and after online change,
			// both in the same slot.
			if (sbInit.Length != 0)
			{
				xr.WriteStartElement("pou");
				xr.WriteAttributeString("id", XmlConvert.ToString(gdPOU));
				string stName = "__AC_PERSISTENCE_INIT";
				xr.WriteAttributeString("name", stName);
				string stInterface = string.Format("{0}\n{1}\n{2}\n{{implicit on}}\nFUNCTION {3}\n", ExtST.AttrLinkAlways(), ExtST.AttrCallAfterGlobalInitSlot(1233), ExtST.AttrCallAfterOnlineChangeSlot(1233), stName);
				xr.WriteElementString("interface", stInterface);
				xr.WriteElementString("body", sbInit.ToString());
				xr.WriteEndElement(); // POU
			}

			xr.WriteEndElement(); // language-model
			// Closing the writer flushes the pending end tags into sw before its text is read.
			xr.Close();
			return sw.ToString();
		}

		/// <summary>
		/// Splits the channel's trie into instance lists, declares one descriptor array per list
		/// through CreateInstListDecl, then one PersistentInstanceList array initialized with the
		/// returned struct literals. iCounter advances by each list's entry count, so lists of 3
		/// and 2 entries number their constants 0..2 and 3..4.
		/// </summary>
		private static PChannelStats CreateCodeForChannel(PersistenceConfig pc, IScope2 scope, ChannelInfo ci, StringBuilder sbInit, StringBuilder sbDecl, StringBuilder sbStringConstants, string stPersistenceNamespace, ref int iCounter)
		{
			PChannelStats pcstats = new PChannelStats();
			List<InstanceList> lists = CreateInstanceLists(pc, ci);
			List<string> ilResult = new List<string>();
			foreach (InstanceList il in lists)
			{
				uint cfgDataSize;
				uint dataSize;
				string ilStr = CreateInstListDecl(scope, il, ci, sbDecl, sbStringConstants, iCounter, stPersistenceNamespace, out cfgDataSize, out dataSize);
				ilResult.Add(ilStr);
				iCounter += il.instances.Count;
				pcstats.uiNumInstances += (uint)il.instances.Count;
				pcstats.uiCfgDataSizeInBytes += cfgDataSize;
				pcstats.uiDataSizeInBytes += dataSize;
			}

			DPath path = ci.cc.FBPath;
			string stArrayName = String.Empty;
			if (lists.Count > 0)
			{
				// The name is PArr_ plus the channel FB path joined with underscores, so channels
				// with different paths get different array names.
				stArrayName = "PArr_" + path.ToString("_");
				string stArrayDecl = ExtST.GetArrayDecl(lists.Count, stPersistenceNamespace + ".PersistentInstanceList");
				sbDecl.Append(ExtST.AttrInitOnOnlChange() + "\n");
				sbDecl.AppendFormat("  {0} : {1} ", stArrayName, stArrayDecl);

				if (lists.Count > 0)
				{
					// Foldl1 with Intersperse joins the per-list literals with a comma and an
					// indented line break.
					sbDecl.AppendFormat(" := [ {0} ]", ilResult.Foldl1(GenH.Intersperse(",\n    ")));
				}
				sbDecl.Append(" ;\n");
			}

			// pinstlist is always assigned: the address of the list array, or 0 when no array was
			// declared.
			sbInit.AppendFormat("{0}.uiNumberOfLists := {1} ;\n", path, lists.Count);
			if (lists.Count > 0)
			{
				string stPointerInit = String.Format("ADR({0})", stArrayName);
				sbInit.AppendFormat("{0}.pinstlist := {1} ;\n", path, stPointerInit);
			}
			else
			{
				sbInit.AppendFormat("{0}.pinstlist := 0 ;\n", path);
			}

			return pcstats;
		}

		/// <summary>
		/// Declares one PersistentVarDesc array, named from the list name and channel path, and
		/// fills it through WritePersistenceDeclInit when the list has entries. Returns the struct
		/// literal that CreateCodeForChannel places in the channel's list array; it points at that
		/// array and at a string literal of the list name, which is empty for the unnamed list.
		/// </summary>
		private static string CreateInstListDecl(IScope2 scope, InstanceList il, ChannelInfo ci, StringBuilder sb, StringBuilder sbStringConstants, int iCounter, string stPersistenceNamespace, out uint uiCfgDataSizeInBytes, out uint uiDataSizeInBytes)
		{
			uiCfgDataSizeInBytes = 0;
			uiDataSizeInBytes = 0;

			DPath path = ci.cc.FBPath;
			// For the unnamed list the name is PArr_Insts_ directly followed by the joined path;
			// named lists put their top-level instance name in between.
			string stNameOnlyInstances = "PArr_Insts_" + il.stName + path.ToString("_");
			string stArrayDecl = ExtST.GetArrayDecl(il.instances.Count, stPersistenceNamespace + ".PersistentVarDesc");

			sb.Append(ExtST.AttrInitOnOnlChange() + "\n");
			sb.Append(ExtST.Attr("blobinitconst") + "\n");
			sb.AppendFormat("  {0} : {1} ", stNameOnlyInstances, stArrayDecl);
			// An empty list is declared without an initializer, and both size outputs stay 0.
			if (il.instances.Count > 0)
			{
				sb.Append(" := [ ");
				WritePersistenceDeclInit(sb, sbStringConstants, il.instances, ci.cc.InstanceName, scope, iCounter, out uiCfgDataSizeInBytes, out uiDataSizeInBytes);
				sb.Append("]");
			}

			sb.Append(" ;\n");

			return String.Format("(uiNumberOfVars := {0}, pvar := ADR({1}), pbyName := ADR('{2}'))", il.instances.Count, stNameOnlyInstances, il.stName);
		}

		/// <summary>
		/// When the channel asks for a separate archive per top-level instance, one named list is
		/// made per configured top-level path whose subtrie is non-empty. The unnamed list built
		/// from ci.instances is inserted at index 0 afterwards, so when it is non-empty it is
		/// always the first list.
		/// </summary>
		private static List<InstanceList> CreateInstanceLists(PersistenceConfig pc, ChannelInfo ci)
		{
			List<InstanceList> result = new List<InstanceList>();

			if (ci.cc.SeparateArchivePerToplevelInstance)
			{
				// The names list bounds the loop and the same index reads ToplevelFBPaths, so the
				// two are read as parallel lists and the paths list needs at least as many
				// entries.
				for (int i = 0; i != pc.General.ToplevelInstanceNames.Count; i++)
				{
					string stName = pc.General.ToplevelInstanceNames[i];
					DPath pathToplevel = pc.General.ToplevelFBPaths[i];
					Trie<string, IVariable> t = ci.instances.ExtractSubtrie(pathToplevel.Components);
					if (t.Count != 0)
					{
						result.Add(new InstanceList(stName, t));
					}
				}
			}

			if (ci.instances.Count != 0)
			{
				result.Insert(0, new InstanceList("", ci.instances));
			}

			return result;
		}

		/// <summary>
		/// Pairs a list name with the trie of path components to variables that the list persists.
		/// </summary>
		private struct InstanceList
		{
			public string stName;
			public Trie<string, IVariable> instances;

			public InstanceList(string stN, Trie<string, IVariable> ins)
			{
				stName = stN;
				instances = ins;
			}
		}

		/// <summary>
		/// Both byte arrays come from ToByteArray and the result is built from the same layout, so
		/// the XOR pairs up matching bytes; XORing the result with the same offset again gives back
		/// the application GUID.
		/// </summary>
		private static Guid XorGuids(Guid gdA, Guid gdB)
		{
			byte[] ba = gdA.ToByteArray();
			byte[] bb = gdB.ToByteArray();
			byte[] bc = new byte[16];
			for (int i = 0; i != 16; ++i)
			{
				bc[i] = (byte)(ba[i] ^ bb[i]);
			}

			return new Guid(bc);
		}

		/// <summary>
		/// Walks the trie keeping the current component stack, and writes one comma-separated
		/// descriptor per data node. Each path is packed relative to the previous entry: iLastDepth
		/// is that entry's depth and iLevelsUp counts the Up steps since, so iLastDepth - iLevelsUp
		/// components are dropped and iLevelsUp '&lt;' markers prefixed. Example: after entry fb,a,
		/// entry fb,b sees one Up from depth 2, drops one component and packs as '&lt;' plus b.
		/// </summary>
		private static void WritePersistenceDeclInit(StringBuilder sb, StringBuilder sbStringConstants, Trie<string, IVariable> instances, string stChannelName, IScope2 scope, int iCounter, out uint uiCfgDataSizeInBytes, out uint uiDataSizeInBytes)
		{
			int iLevelsUp = 0;
			int iLastDepth = 0;
			uiCfgDataSizeInBytes = 0;
			uiDataSizeInBytes = 0;
			List<string> components = new List<string>();
			int iIndex = 0;
			foreach (Trie<string, IVariable>.WalkEvent ev in instances.GetWalk())
			{
				switch (ev.KindOf)
				{
					case TrieWalkStep.Down:
						components.Add(ev.Compo);
						break;
					case TrieWalkStep.Up:
						components.RemoveAt(components.Count - 1);
						iLevelsUp++;
						break;
					case TrieWalkStep.Data:
						{
							if (iIndex != 0)
							{
								sb.Append(",");
							}
							// The full path keeps the normalized array syntax; WriteDecl
							// denormalizes it for the ADR expression, while only the packed form
							// is stored as bytes.
							string stInstancePathFull = new DPath(components).ToString();
							DPath pathRelative = new DPath(Fun.DropN<string>(iLastDepth - iLevelsUp, components));
							// When iLevelsUp is not below iLastDepth, no markers are written.
							string stUps = iLevelsUp < iLastDepth ? RepN(iLevelsUp, '<') : "";
							string stInstancePathPacked = stUps + pathRelative.ToString();
							uint uiVarDataSize;
							// iCounter + iIndex numbers this entry's path constant within the
							// range the caller reserves for the list.
							WriteDecl(sb, sbStringConstants, stInstancePathFull, stInstancePathPacked, ev.Data, scope, iCounter + iIndex, out uiVarDataSize);
							// Config size counts the packed path, not the full one.
							uiCfgDataSizeInBytes += GetVarDeclDataSize(stInstancePathPacked);
							uiDataSizeInBytes += uiVarDataSize;
							// Reset after each data node, so the next entry is packed relative to
							// this one.
							iLevelsUp = 0;
							iLastDepth = components.Count;
							iIndex++;
						}
						break;
				}
			}
		}

		/// <summary>
		/// Per-entry config bytes: a fixed 12, plus the packed path length, plus one for the zero
		/// terminator that GetASCIIArrayInit appends; '&lt;b' gives 12 + 2 + 1 = 15.
		/// </summary>
		private static uint GetVarDeclDataSize(string stInstancePathPacked)
		{
			return (uint)(12 + stInstancePathPacked.Length + 1);
		}

		/// <summary>
		/// Returns c repeated iN times; 0 gives an empty string.
		/// </summary>
		private static string RepN(int iN, char c)
		{
			StringBuilder sbResult = new StringBuilder(iN);
			for (int i = 0; i != iN; i++)
			{
				sbResult.Append(c);
			}
			return sbResult.ToString();
		}

		/// <summary>
		/// Emits two pieces per variable. A byte-array constant of the packed path plus terminator
		/// goes into sbStringConstants, sized Length + 1 to match its initializer. A
		/// PersistentVarDesc literal goes into sb, holding the data address from the denormalized
		/// full path, the constant's address, the type class and the maximum string size. The
		/// data-size output is the compiled type's size in scope.
		/// </summary>
		private static void WriteDecl(StringBuilder sb, StringBuilder sbStringConstants, string stInstancePathFull, string stInstancePathPacked, IVariable var, IScope2 scope, int iCounter, out uint uiDataSizeInBytes)
		{
			uiDataSizeInBytes = (uint)var.CompiledType.Size(scope);
			string stConstName = STR_CONST_NAME_BASE + iCounter.ToString("d5", NumberFormatInfo.InvariantInfo);
			sbStringConstants.Append(ExtST.Attr("blobinitconst") + "\n");
			sbStringConstants.AppendFormat("    {0} : {1} := {2} ;\n", stConstName, ExtST.GetArrayDecl(stInstancePathPacked.Length + 1, "BYTE"), GetASCIIArrayInit(stInstancePathPacked));
			sb.AppendFormat("\n    (pbyData := ADR({0}), pbyInstancePath := ADR({1}), tc := {2}, uiMaxSize := {3})", PathDenormalize(stInstancePathFull), stConstName, (int)GetTypeClass(var), GetMaxSize(scope, var));
		}

		/// <summary>
		/// Builds an initializer of the string's ASCII codes followed by one 0 byte, e.g. 'ab'
		/// becomes [97, 98, 0]; ASCIIEncoding turns non-ASCII characters into '?' (63).
		/// </summary>
		private static string GetASCIIArrayInit(string st)
		{
			ASCIIEncoding encoding = new ASCIIEncoding();
			byte[] bytes = encoding.GetBytes(st);
			IEnumerable<byte>[] parts = new IEnumerable<byte>[2];
			parts[0] = bytes;
			// The one-element zero array supplies the terminator that is joined after the bytes.
			parts[1] = Fun.Tuple<byte>(new byte[1]);
			IEnumerable<string> items = Fun.Map<byte, string>(ByteToStr, "", Fun.Join<byte>(parts));
			return "[" + Fun.Foldl1<string>(items, GenH.Intersperse(", ")) + "]";
		}

		private static string ByteToStr(byte b)
		{
			return b.ToString(NumberFormatInfo.InvariantInfo);
		}

		/// <summary>
		/// Subrange and enum variables report their base type's class, arrays report the class of
		/// their innermost element type, and all others the class of var.Type rather than
		/// CompiledType.
		/// </summary>
		private static TypeClass GetTypeClass(IVariable var)
		{
			IType type = null;
			switch (var.CompiledType.Class)
			{
				case TypeClass.Subrange:
				case TypeClass.Enum:
					type = var.CompiledType.BaseType;
					break;
				case TypeClass.Array:
					type = LMH.GetArrayBaseRec((IArrayType)var.CompiledType);
					break;
				default:
					type = var.Type;
					break;
			}
			return type.Class;
		}

		/// <summary>
		/// Non-string variables get 0. STRING or WSTRING without a length expression get 80.
		/// Otherwise the length expression is evaluated in scope, read as signed for integer
		/// literals and unsigned for any other literal kind, then cast to ushort.
		/// </summary>
		private static ushort GetMaxSize(IScope2 scope, IVariable var)
		{
			ushort usMaxSize = 0;
			if (var.Type is IStringType || var.Type is IWStringType)
			{
				IExpression exprLength = null;
				if (var.Type is IStringType)
				{
					IStringType tString = (IStringType)var.Type;
					exprLength = tString.LengthExpression;
				}
				else
				{
					IWStringType tWString = (IWStringType)var.Type;
					exprLength = tWString.LengthExpression;
				}

				if (exprLength == null)
				{
					usMaxSize = 80;
				}
				else
				{
					ILiteralValue litLength = exprLength.Literal(scope);
					if (litLength.KindOf == KindOfLiteral.Integer)
					{
						usMaxSize = (ushort)litLength.SignedLong;
					}
					else
					{
						usMaxSize = (ushort)litLength.UnsignedLong;
					}
				}
			}
			return usMaxSize;
		}

		#region Language-Model creation ===============================================================================

		/// <summary>
		/// Collects, for one channel config, a trie from path components to leaf variables, whose
		/// components are compared with PathComparer.CmpComponent.
		/// </summary>
		private class ChannelInfo
		{
			public ChannelConfig cc;
			public Trie<string, IVariable> instances;

			public ChannelInfo(ChannelConfig cc_)
			{
				cc = cc_;
				instances = new Trie<string, IVariable>(PathComparer.CmpComponent);
			}
		}

		/// <summary>
		/// Returns an empty list for a null config. Otherwise builds case-insensitive lookups of
		/// excluded group names and of group name to channel; a group listed by several channels
		/// maps to the last of them, since later assignments overwrite.
		/// </summary>
		private static IList<ChannelInfo> GetChannelInfo(int nProj, Guid gdApp, ICompileContext comcon, PersistenceConfig pc, IList<IMsg> msgs)
		{
			if (pc == null)
			{
				return new List<ChannelInfo>();
			}

			Dictionary<string, bool> excludedGroups = new Dictionary<string, bool>(StringComparer.InvariantCultureIgnoreCase);
			foreach (string st in pc.General.ExceludedGroups)
			{
				excludedGroups[st] = true;
			}

			Dictionary<string, ChannelConfig> groupsToChannels = new Dictionary<string, ChannelConfig>(StringComparer.InvariantCultureIgnoreCase);
			foreach (ChannelConfig cc in pc.Channels)
			{
				foreach (string group in cc.Groups)
				{
					groupsToChannels[group] = cc;
				}
			}

			IList<ChannelInfo> pl = GetPersistentInstances(comcon, excludedGroups, groupsToChannels, msgs);
			return pl;
		}

		/// <summary>
		/// Both tries are built before collection: excluded prefixes filter instance paths, and
		/// default groups resolve ac_persist declarations that have an empty group name.
		/// </summary>
		private static IList<ChannelInfo> GetPersistentInstances(ICompileContext comcon, IDictionary<string, bool> excludedGroups, IDictionary<string, ChannelConfig> groupsToChannels, IList<IMsg> msgs)
		{
			Trie<string, bool> trieExludedPrefixes = ComputeExcludedPrefixes(comcon);
			Trie<string, string> trieDefaultGroups = ComputeDefaultGroups(comcon, groupsToChannels, msgs);

			// Collect from all instances
			return CollectPersistentInstances(comcon, trieExludedPrefixes, trieDefaultGroups, excludedGroups, groupsToChannels, msgs);
		}

		/// <summary>
		/// For each instance signature whose supported-type members carry ac_persist_exclude,
		/// stores every instance path of that signature, indices blanked, extended by each excluded
		/// member name. Signatures are visited in reversed order, and an instance path is skipped
		/// when the trie already holds a prefix of it.
		/// </summary>
		private static Trie<string, bool> ComputeExcludedPrefixes(ICompileContext comcon)
		{
			Trie<string, bool> trieResult = new Trie<string, bool>(PathComparer.CmpComponent);
			foreach (ISignature2 sig in Fun.Cast<ISignature2>((((ICompileContextCommon)(comcon)).AllSignatures).Reversed()))
			{
				if (LMH.IsInstanceSignature(sig))
				{
					List<IVariable> lExplicitlyExpluded = new List<IVariable>();
					foreach (IVariable var in LMH.Members(comcon, sig, false))
					{
						if (LMH.IsSupportedType(comcon, var.Type) &&
							HasPersistExcludeAttr(var))
						{
							lExplicitlyExpluded.Add(var);
						}
					}
					if (lExplicitlyExpluded.Count != 0)
					{
						// Sorting by PathComparer also dedups paths that differ only by index,
						// e.g. arr[1].fb and arr[2].fb both become arr.[].fb.
						SortedDictionary<DPath, bool> mapPaths = new SortedDictionary<DPath, bool>(new PathComparer());
						foreach (string stPath in LMH.InstancePaths(comcon, sig))
						{
							DPath pNormalized = new DPath(PathNormalizeNoArrayIdx(stPath));
							if (!mapPaths.ContainsKey(pNormalized) &&
								!trieResult.ContainsPrefix(pNormalized.Components))
							{
								mapPaths.Add(pNormalized, true);
							}
						}
						if (mapPaths.Count != 0)
						{
							IEnumerable<IList<string>> lefOfVarNames = Fun.Map<IVariable, IList<string>>(GetVarNameList, lExplicitlyExpluded);
							foreach (DPath path in mapPaths.Keys)
							{
								// Zip pairs each one-name list with true, so AddSuffixes stores
								// path plus member name mapped to true for every excluded member.
								trieResult.AddSuffixes(path.Components, lefOfVarNames.Zip(Fun.Rep<bool>(true)));
							}
						}
					}
				}
			}

			return trieResult;
		}

		private static IList<string> GetVarNameList(IVariable v)
		{
			return new List<string>() { v.OrgName };
		}

		/// <summary>
		/// Replaces each index group with .[], e.g. 'a[1].b[i, j]' becomes 'a.[].b.[]'.
		/// </summary>
		private static string PathNormalizeNoArrayIdx(string stPath)
		{
			return RGX_ARRAY_IDX.Replace(stPath, ".[]");
		}

		/// <summary>
		/// Inserts a '.' before every '[' and drops spaces and tabs from '[' up to the matching
		/// ']'. For example, 'a[ 1, 2].b' becomes 'a.[1,2].b', so the index group is set off by a
		/// dot like a member while keeping its index.
		/// </summary>
		private static string PathNormalize(string stPath)
		{
			bool bJustSawOpenBracket = false;
			StringBuilder sbReplaceWithinArrayIndex = new StringBuilder(stPath.Length);
			foreach (char c in stPath)
			{
				if (bJustSawOpenBracket && IsWhiteSpace(c))
				{
					;
				}
				else
				{
					if (c == '[')
					{
						sbReplaceWithinArrayIndex.Append('.');
						bJustSawOpenBracket = true;
					}
					else if (c == ']')
					{
						bJustSawOpenBracket = false;
					}

					sbReplaceWithinArrayIndex.Append(c);
				}
			}

			return sbReplaceWithinArrayIndex.ToString();
		}

		/// <summary>
		/// Reverses PathNormalize: each '.' is held back and re-emitted only when the next
		/// character is not '[', so 'a.[1,2].b' becomes 'a[1,2].b'.
		/// </summary>
		private static string PathDenormalize(string stPath)
		{
			bool bJustSawOpenBracketOrDot = false;
			StringBuilder sbReplaceWithinArrayIndex = new StringBuilder(stPath.Length);
			foreach (char c in stPath)
			{
				if (bJustSawOpenBracketOrDot && c != '[')
				{
					sbReplaceWithinArrayIndex.Append('.');
				}

				if (c != '.')
				{
					sbReplaceWithinArrayIndex.Append(c);
				}

				bJustSawOpenBracketOrDot = c == '.';
			}

			// I can't have a Path with a final dot ".".
			if (bJustSawOpenBracketOrDot)
			{
				sbReplaceWithinArrayIndex.Append('.');
			}

			return sbReplaceWithinArrayIndex.ToString();
		}

		/// <summary>
		/// Only space and tab count; other whitespace characters are kept.
		/// </summary>
		private static bool IsWhiteSpace(char c)
		{
			return c == ' ' || c == '\t';
		}

		/// <summary>
		/// For each instance signature, collects members that set a default group and pass
		/// validation. For every normalized instance path it then stores path plus member name
		/// mapped to the trimmed group name. Conflicts with ac_persist_exclude or ac_persist,
		/// targets that are neither struct nor FB (nor arrays of them), and blank names are
		/// reported and skipped.
		/// </summary>
		private static Trie<string, string> ComputeDefaultGroups(ICompileContext comcon, IDictionary<string, ChannelConfig> groupsToChannels, IList<IMsg> msgs)
		{
			Trie<string, string> trieResult = new Trie<string, string>(PathComparer.CmpComponent);
			foreach (ISignature2 sig in Fun.Cast<ISignature2>((((ICompileContextCommon)(comcon)).AllSignatures).Reversed()))
			{
				if (LMH.IsInstanceSignature(sig))
				{
					List<IVariable> lVarsWhichSetDefaultGroup = new List<IVariable>();
					foreach (IVariable var in LMH.Members(comcon, sig, false))
					{
						if (!LMH.IsSupportedType(comcon, var.Type))
						{
							continue;
						}

						string defaultGroup = GetDefaultGroup(var);
						if (defaultGroup == null)
						{
							continue;
						}

						if (HasPersistExcludeAttr(var))
						{
							string stMsg = String.Format(Strings.Persist_ConflictingAttributes_2, ATTR_AC_PERSIST_SET_DEFAULT_GROUP, ATTR_AC_PERSIST_EXCLUDE);
							msgs.Add(Msg(ELogSeverity.Error, stMsg, sig, var));
							continue;
						}
						if (GetPersistenceGroup(var) != null)
						{
							string stMsg = String.Format(Strings.Persist_ConflictingAttributes_2, ATTR_AC_PERSIST_SET_DEFAULT_GROUP, ATTR_AC_PERSIST);
							msgs.Add(Msg(ELogSeverity.Error, stMsg, sig, var));
							continue;
						}
						if (!LMH.IsStructOrFBType(comcon, var.Type) && !LMH.IsOfArrayType(comcon, var.Type, LMH.IsStructOrFBType))
						{
							string stMsg = String.Format(Strings.Persist_AttrOnlyForStructFB_1, ATTR_AC_PERSIST_SET_DEFAULT_GROUP);
							msgs.Add(Msg(ELogSeverity.Error, stMsg, sig, var));
							continue;
						}

						if (defaultGroup.Trim() == "")
						{
							string stMsg = String.Format(Strings.Persist_AttrNoGroupName_1, ATTR_AC_PERSIST_SET_DEFAULT_GROUP);
							msgs.Add(Msg(ELogSeverity.Error, stMsg, sig, var));
							continue;
						}

						// Added before the channel lookup, so a default group without a channel is
						// still stored in the trie; collection later drops it when the
						// group-to-channel lookup fails.
						lVarsWhichSetDefaultGroup.Add(var);

						if (!groupsToChannels.ContainsKey(defaultGroup.Trim()))
						{
							string stMsg = String.Format(Strings.Persist_UnassignedGroup_1, defaultGroup.Trim());
							msgs.Add(Msg(ELogSeverity.Error, stMsg, sig, var));
							continue;
						}
					}
					if (lVarsWhichSetDefaultGroup.Count != 0)
					{
						SortedDictionary<DPath, bool> mapPaths = new SortedDictionary<DPath, bool>(new PathComparer());
						foreach (string stPath in LMH.InstancePaths(comcon, sig))
						{
							DPath pNormalized = new DPath(PathNormalizeNoArrayIdx(stPath));
							if (!mapPaths.ContainsKey(pNormalized))
							{
								mapPaths.Add(pNormalized, true);
							}
						}
						if (mapPaths.Count != 0)
						{
							IEnumerable<Pair<IList<string>, string>> vlAndDefaultGroup = Fun.Map<IVariable, Pair<IList<string>, string>>(GetVarNameSetGroup, lVarsWhichSetDefaultGroup);
							foreach (DPath path in mapPaths.Keys)
							{
								trieResult.AddSuffixes(path.Components, vlAndDefaultGroup);
							}
						}
					}
				}
			}

			return trieResult;
		}

		/// <summary>
		/// Called only for variables that passed the checks above, so GetDefaultGroup is non-null
		/// here and Trim cannot fail.
		/// </summary>
		private static Pair<IList<string>, string> GetVarNameSetGroup(IVariable v)
		{
			return Fun.Pair<IList<string>, string>(new string[] { v.OrgName }.Tuple(), GetDefaultGroup(v).Trim());
		}

		// 1. Iterate over the signatures of the current instances. For each declaration
		//    (Var) directly in the signature:
		//    * get the attributes which denote Persistency.
		//    * flatten up the variable into variables with base types, eventually along with
		//      their instance path.
		//    * for each declared instance path (for instance, 'fbA1', 'fbA2') create an entry for
		//      the resulting PersistenceInstance.
		//
		private static List<ChannelInfo> CollectPersistentInstances(ICompileContext comcon, Trie<string, bool> trieExcluded, Trie<string, string> trieDefaultGroups, IDictionary<string, bool> excludedGroups, IDictionary<string, ChannelConfig> groupsToChannels, IList<IMsg> msgs)
		{
			// One ChannelInfo exists per distinct ChannelConfig, so several groups routed to one
			// channel share a trie, and channels that collect nothing still appear in the result.
			Dictionary<ChannelConfig, ChannelInfo> channelInfoResult = new Dictionary<ChannelConfig, ChannelInfo>();
			foreach (ChannelConfig cc in groupsToChannels.Values)
			{
				if (!channelInfoResult.ContainsKey(cc))
				{
					channelInfoResult.Add(cc, new ChannelInfo(cc));
				}
			}

			// Map over all instances
			foreach (ISignature2 sig in Fun.Cast<ISignature2>(((ICompileContextCommon)(comcon)).AllSignatures))
			{
				// Don't macth any variables in UNIONS. This is because groups become ambiguous.
				if (LMH.IsUnion(sig))
				{
					// Any member carrying ac_persist inside a union is reported as an error, and
					// nothing from the union is collected.
					CheckForUnionPersistenceAttributes(comcon, sig, msgs);
					continue;
				}

				if (!LMH.IsInstanceSignature(sig))
				{
					continue;
				}

				// Find all of the variables with a persistence-attribute.
				// These are the entries for the pInstance
				//
				List<IVariable> lFastOrNoAssignmentPossible = new List<IVariable>();
				foreach (IVariable var in LMH.Members(comcon, sig, false))
				{
					// A null group means no ac_persist. The excluded-group test matches the raw,
					// untrimmed value case-insensitively.
					string stGroup = GetPersistenceGroup(var);
					if (stGroup == null || excludedGroups.ContainsKey(stGroup))
					{
						continue;
					}

					bool bCanOnlyAssignNothing = false;
					if (HasPersistExcludeAttr(var))
					{
						string stMsg = String.Format(Strings.Persist_ConflictingAttributes_2, ATTR_AC_PERSIST, ATTR_AC_PERSIST_EXCLUDE);
						msgs.Add(Msg(ELogSeverity.Error, stMsg, sig, var));
						bCanOnlyAssignNothing = true;
					}
					if (LMH.IsConst(var))
					{
						msgs.Add(Msg(ELogSeverity.Error, Strings.Persist_Constant, sig, var));
						bCanOnlyAssignNothing = true;
					}

					// An empty group name passes this check and means the group is resolved per
					// instance path from the default-group trie.
					if (stGroup.Trim() != "" && !groupsToChannels.ContainsKey(stGroup.Trim()))
					{
						string stMsg = String.Format(Strings.Persist_UnassignedGroup_1, stGroup.Trim());
						msgs.Add(Msg(ELogSeverity.Error, stMsg, sig, var));
						bCanOnlyAssignNothing = true;
					}

					// All three checks run before the member is dropped, so one member can get
					// several error messages.
					if (bCanOnlyAssignNothing)
					{
						continue;
					}

					lFastOrNoAssignmentPossible.Add(var);
				}
				if (lFastOrNoAssignmentPossible.Count == 0)
				{
					continue;
				}

				// Find all instance paths.
				List<DPath> lPathsWithAssignment = new List<DPath>();
				foreach (string stPath in LMH.InstancePaths(comcon, sig))
				{
					// Exclusion is tested on the index-free path, while the stored path keeps its
					// indices through PathNormalize.
					DPath pNormalized = new DPath(PathNormalizeNoArrayIdx(stPath));
					if (!trieExcluded.ContainsPrefix(pNormalized.Components))
					{
						lPathsWithAssignment.Add(new DPath(PathNormalize(stPath)));
					}
				}
				if (lPathsWithAssignment.Count == 0)
				{
					continue;
				}

				// Store data into "channelInfoResult"
				foreach (IVariable varFastOrNoAssignment in lFastOrNoAssignmentPossible)
				{
					string stGroupFFNA = GetPersistenceGroup(varFastOrNoAssignment).Trim();

					// Leaf entries carry component paths starting at the variable's own name, e.g.
					// s.x and s.y for a struct s; an empty result means nothing in it can be
					// persisted.
					IEnumerable<Pair<IList<string>, IVariable>> lOfPairVarNameVar = Flatten(comcon, sig, varFastOrNoAssignment, msgs);
					if (lOfPairVarNameVar.IsEmpty())
					{
						string stMsg = String.Format(Strings.Persist_VarNoPersistentMembers_2, sig.OrgName, varFastOrNoAssignment.OrgName);
						msgs.Add(Msg(ELogSeverity.Warning, stMsg, sig, varFastOrNoAssignment));
						continue;
					}

					Dictionary<string, List<DPath>> selectedGroupsToPaths;
					if (stGroupFFNA != "")
					{
						// Sounds good, because all instances are wanted.
						// This implies, in turn, that no default group attributes where used.
						selectedGroupsToPaths = new Dictionary<string, List<DPath>>(StringComparer.InvariantCultureIgnoreCase);
						selectedGroupsToPaths.Add(stGroupFFNA, lPathsWithAssignment);
					}
					else
					{
						// Without an explicit group, each instance path is bucketed by
						// GetDefGroup's result; paths with no default group are reported and left
						// out.
						selectedGroupsToPaths = new Dictionary<string, List<DPath>>(StringComparer.InvariantCultureIgnoreCase);
						foreach (DPath path in lPathsWithAssignment)
						{
							string stDefaultGroup = GetDefGroup(path, trieDefaultGroups);
							if (stDefaultGroup == null)
							{
								string stMsg = String.Format(Strings.Persist_NoDefGroup_2, path, varFastOrNoAssignment.OrgName);
								msgs.Add(Msg(ELogSeverity.Error, stMsg, sig, varFastOrNoAssignment));
								continue;
							}

							List<DPath> paths;
							if (!selectedGroupsToPaths.TryGetValue(stDefaultGroup, out paths))
							{
								paths = new List<DPath>();
								paths.Add(path);
								selectedGroupsToPaths.Add(stDefaultGroup, paths);
							}
							else
							{
								paths.Add(path);
							}
						}
					}

					foreach (KeyValuePair<string, List<DPath>> kvpGroupToPath in selectedGroupsToPaths)
					{
						ChannelConfig ccChan;
						if (!groupsToChannels.TryGetValue(kvpGroupToPath.Key, out ccChan))
						{
							// Unchecked/Already checked modifier
							continue;
						}

						// Every group found in groupsToChannels has an entry here, because the
						// dictionary was seeded from groupsToChannels.Values.
						ChannelInfo cInfo = channelInfoResult[ccChan];
						foreach (DPath pathSelected in kvpGroupToPath.Value)
						{
							// AddSuffixes stores instance path plus leaf path, so a struct s
							// marked in instances fb1 and fb2 yields fb1.s.x, fb1.s.y, fb2.s.x and
							// fb2.s.y.
							cInfo.instances.AddSuffixes(pathSelected.Components, lOfPairVarNameVar);
						}
					}
				}
			}

			return new List<ChannelInfo>(channelInfoResult.Values);
		}

		/// <summary>
		/// Keeps the last node that Prefixes enumerates for the path and returns its Data; returns
		/// null when no prefix of the path carries a default group.
		/// </summary>
		private static string GetDefGroup(DPath path, Trie<string, string> trieDefaultGroups)
		{
			IEnumerable<Trie<string, string>.ITrieNode> prefixes = trieDefaultGroups.Prefixes(path.Components);
			Trie<string, string>.ITrieNode tLongestPrefix = null;
			foreach (Trie<string, string>.ITrieNode tPrefix in prefixes)
			{
				tLongestPrefix = tPrefix;
			}

			if (tLongestPrefix == null)
			{
				return null;
			}

			return tLongestPrefix.Data;
		}

		/// <summary>
		/// Enumerates members with the true flag, unlike the collection loop, and reports every
		/// member carrying ac_persist.
		/// </summary>
		private static void CheckForUnionPersistenceAttributes(ICompileContext comcon, ISignature2 sig, IList<IMsg> msgs)
		{
			foreach (IVariable var in LMH.Members(comcon, sig, true))
			{
				string stGroup = GetPersistenceGroup(var);
				if (stGroup != null)
				{
					msgs.Add(Msg(ELogSeverity.Error, Strings.Persist_DeclInUnion, sig, var));
				}
			}
		}

		/// <summary>
		/// Holds the root signature and variable of one ac_persist declaration, so nested errors
		/// can point back to it. FlattenVar and FlattenType recurse into each other through struct
		/// and FB members, appending leaf paths to the caller's list.
		/// </summary>
		private class Flattor
		{
			private ICompileContext m_comcon;
			private ISignature2 m_sigRoot;
			private IVariable m_varRoot;
			private IList<IMsg> m_msgs;

			public Flattor(ICompileContext comcon, ISignature2 sigRoot, IVariable varRoot, IList<IMsg> msgs)
			{
				m_comcon = comcon;
				m_sigRoot = sigRoot;
				m_varRoot = varRoot;
				m_msgs = msgs;
			}

			public void FlattenVar(DPath path, ISignature2 sigCur, IVariable varCur, List<Pair<IList<string>, IVariable>> pis)
			{
				// Only the root may carry ac_persist or a default group. A nested one is reported
				// at the member, with a related entry at the root, and its whole branch is
				// dropped.
				if (varCur != m_varRoot)
				{
					if (Persistence.GetPersistenceGroup(varCur) != null ||
						Persistence.GetDefaultGroup(varCur) != null)
					{
						m_msgs.Add(Persistence.Msg(ELogSeverity.Error, Strings.Persist_ConflictingAttributes, sigCur, varCur));
						string stMsg = String.Format(Strings.Persist_Related_1, path + varCur.OrgName);
						m_msgs.Add(Persistence.Msg(ELogSeverity.Exception, stMsg, m_sigRoot, m_varRoot));
						return;
					}
				}

				// Excluded members are skipped without a message at any depth.
				if (Persistence.HasPersistExcludeAttr(varCur))
				{
					return;
				}

				if (LMH.IsSupportedBaseType(m_comcon, varCur.Type))
				{
					FlattenType(path + varCur.OrgName, varCur.Type, sigCur, varCur, pis);
				}
				else if (LMH.IsSupportedArrayType(m_comcon, varCur.Type))
				{
					IScope scope = m_comcon.CreateIScope(sigCur.Id);
					IEnumerable<string> lArraySuffixes = LMH.EnumerateArrayIndicesRec(scope, (IArrayType)varCur.Type);

					List<Pair<IList<string>, IVariable>> lApp = new List<Pair<IList<string>, IVariable>>();
					FlattenType(new DPath(), LMH.GetArrayBaseRec((IArrayType)varCur.Type), sigCur, varCur, lApp);

					foreach (string stArraySuffix in lArraySuffixes)
					{
						DPath pathBase = path + (varCur.OrgName + stArraySuffix);
						foreach (Pair<IList<string>, IVariable> p in lApp)
						{
							DPath pathItem = pathBase + new DPath(p.first);
							pis.Add(Fun.Pair<IList<string>, IVariable>(pathItem.Components, p.second));
						}
					}
				}
				else
				{
					string stGroup = Persistence.GetPersistenceGroup(varCur);
					if (stGroup != null)
					{
						m_msgs.Add(Persistence.Msg(ELogSeverity.Error, Strings.Persist_AttrForNonPersistableVar, sigCur, varCur));
						return;
					}
				}
			}

			private void FlattenType(DPath path, IType tCur, ISignature2 sigCur, IVariable varCur, List<Pair<IList<string>, IVariable>> pis)
			{
				// WSTRING leaves are warned about and not added, primitives are added, structs and
				// FBs recurse, and any other type adds nothing.
				if (tCur.Class == TypeClass.WString)
				{
					m_msgs.Add(Persistence.Msg(ELogSeverity.Warning, Strings.Persist_WStringNotSupported, sigCur, varCur));
				}
				else if (LMH.IsPrimitiveType(tCur))
				{
					AddVar(pis, path, sigCur, varCur);
				}
				else if (LMH.IsStructOrFBType(m_comcon, tCur))
				{
					// t cur is a user defined type ...
					ISignature2 sigUser = LMH.GetUserDefSignature(m_comcon, tCur);
					foreach (IVariable varCursUser in LMH.Members(m_comcon, sigUser, true))
					{
						FlattenVar(path, sigUser, varCursUser, pis);
					}
				}
			}

			/// <summary>
			/// Conditionally persistent variables are still added, only with a warning.
			/// </summary>
			private void AddVar(List<Pair<IList<string>, IVariable>> pis, DPath path, ISignature2 sig, IVariable var)
			{
				if (var.GetFlag(VarFlag.ConditionallyPersistent))
				{
					string stMsg = String.Format(Strings.Persist_InsideVAR_PERSISTENT_2, sig.OrgName, var.OrgName);
					m_msgs.Add(Persistence.Msg(ELogSeverity.Warning, stMsg, sig, var));
				}

				pis.Add(Fun.Pair<IList<string>, IVariable>(path.Components, var));
			}
		}

		/// <summary>
		/// Starts from an empty path at the root variable, so every returned component list begins
		/// with that variable's name.
		/// </summary>
		private static IList<Pair<IList<string>, IVariable>> Flatten(ICompileContext comcon, ISignature2 sig, IVariable var, IList<IMsg> msgs)
		{
			Flattor flattor = new Flattor(comcon, sig, var, msgs);
			List<Pair<IList<string>, IVariable>> lResult = new List<Pair<IList<string>, IVariable>>();
			flattor.FlattenVar(new DPath(), sig, var, lResult);
			return lResult;
		}

		/// <summary>
		/// Anchors the message at the variable's source position within the given signature.
		/// </summary>
		private static IMsg Msg(ELogSeverity sev, string stMsg, ISignature2 sig, IVariable var)
		{
			return new Msg(sev, stMsg, new SourcePos(sig, var.SourcePosition));
		}

		#endregion

		/// <summary>
		/// Returns the raw attribute value untrimmed, or null when the attribute is absent; callers
		/// trim it themselves.
		/// </summary>
		private static string GetPersistenceGroup(IVariable var)
		{
			if (!var.HasAttribute(ATTR_AC_PERSIST))
			{
				return null;
			}

			string stValue = var.GetAttributeValue(ATTR_AC_PERSIST);
			return stValue;
		}

		private static bool HasPersistExcludeAttr(IVariable var)
		{
			return var.HasAttribute(ATTR_AC_PERSIST_EXCLUDE);
		}

		private static string GetDefaultGroup(IVariable var)
		{
			if (!var.HasAttribute(ATTR_AC_PERSIST_SET_DEFAULT_GROUP))
			{
				return null;
			}

			string stValue = var.GetAttributeValue(ATTR_AC_PERSIST_SET_DEFAULT_GROUP);
			return stValue;
		}

		/// <summary>
		/// Attribute names looked up on variable declarations and also quoted in conflict messages.
		/// </summary>
		private const string ATTR_AC_PERSIST = "ac_persist";
		private const string ATTR_AC_PERSIST_EXCLUDE = "ac_persist_exclude";
		private const string ATTR_AC_PERSIST_SET_DEFAULT_GROUP = "ac_persist_set_default_group";
	}
}
