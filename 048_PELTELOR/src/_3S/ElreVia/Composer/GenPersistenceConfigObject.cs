/*
 * Holds a persistence configuration as text and parses it into one general section followed by any
 * number of channel sections. GenPersistenceConfigObject owns a text document tied to its own
 * unique-id generator, and ties it again after cloning and deserializing. Parse scans the text
 * with the keywords SEC and END_SEC, reads the General section first and then the Channel
 * sections, and passes the caller's message list on to every step. A section that lacks a required
 * setting or has an unreadable one yields null. A bad General section ends the whole parse, while
 * a bad channel is only left out. PersistenceConfig, GeneralConfig and ChannelConfig carry the
 * results, and the DT classes read single definition values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using PELTELOR.ElreVia.Core;               
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ApplicationObject;

namespace PELTELOR.ElreVia.Composer
{                 
	[StorageVersionAttribute("3.5.0.0")]
	[TypeGuid("{5F1F7BC3-71E0-4fac-8846-D58B47783988}")]
	class GenPersistenceConfigObject : GenericObject2, IGenPersistenceConfigObject
	{
		[DefaultSerialization("Text")]
		[StorageVersion("3.5.0.0")]
		[DefaultDuplication(DuplicationMethod.Ignore)]
		ITextDocument /*!*/ m_td;
		/// <summary>
		/// Set from outside. Parse reads its ProjectHandle and ObjectGuid whenever it builds a
		/// source position.
		/// </summary>
		private PELTELOR.ElreVia.Core.Objects.IMetaObject m_metaObject;

		static readonly Guid GUID_TEXTDOC = new Guid("{F3878285-8E4F-490b-BB1B-9ACBB7EB04DB}");

		public static Guid NamespaceGuid
		{
			get { return OH.TypeGuid<GenPersistenceConfigObject>(); }
		}

		// Member

		IUniqueIdGenerator /*!*/ m_idGen = new LocalUniqueIdGenerator();
		/// <summary>
		/// Implements the interface explicitly and forwards every member to the
		/// DefaultUniqueIdGenerator base, so this object gets its own generator instance.
		/// </summary>
		class LocalUniqueIdGenerator : DefaultUniqueIdGenerator, IUniqueIdGenerator
		{
			void IUniqueIdGenerator.Reset() { base.Reset(); }
			long IUniqueIdGenerator.GetNext(bool a) { return base.GetNext(a); }
			void IUniqueIdGenerator.Use(long a) { base.Use(a); }
			bool IUniqueIdGenerator.IsUsed(long a) { return base.IsUsed(a); }
			void IUniqueIdGenerator.RestoreFromString(string a) { base.RestoreFromString(a); }
			string IUniqueIdGenerator.StoreToString() { return base.StoreToString(); }
		}

		// Construction

		public GenPersistenceConfigObject()
		{
			//lokaler DefaultUniqueIdGenerator, da Applikation-Text doppelte IDs für z. B. Variablen haben muss
			m_idGen = new LocalUniqueIdGenerator();

			// The document is created first and then given m_idGen, so ids handed out inside this
			// content come from this object's generator.
			m_td = ObjHelper.CreateInstance<ITextDocument /*!*/>(GUID_TEXTDOC);
			m_td.SetUniqueIdGenerator(m_idGen);

			m_metaObject = null;
		}
		            

		/// <summary>
		/// Chains to the parameterless constructor so that m_td exists before its Text is set.
		/// </summary>
		public GenPersistenceConfigObject(String stContent)
			: this()
		{
			Content.Text = stContent;
		}

		/// <summary>
		/// Points the content at this object's generator again, so after a clone it keeps drawing
		/// ids from m_idGen.
		/// </summary>
		public override void AfterClone()
		{
			Content.SetUniqueIdGenerator(m_idGen);
		}

		/// <summary>
		/// Same rewiring after loading from storage.
		/// </summary>
		public override void AfterDeserialize()
		{			
			Content.SetUniqueIdGenerator(m_idGen);
		}

		// IGenericObject Members

		public ITextDocument /*!*/ Content
		{
			get { return m_td; }
		}


		public IMetaObject MetaObject
		{
			get
			{
				return m_metaObject;
			}
			set
			{
				m_metaObject = value;
			}
		}


		public Guid Namespace
		{
			get { return NamespaceGuid; }
		}

		/// <summary>
		/// Every name is accepted. This fits with CanRename being false and HandleRenamed doing
		/// nothing.
		/// </summary>
		public bool CheckName(string stName)
		{
			return true;
		}

		public bool CanRename
		{
			get { return false; }
		}

		public void HandleRenamed()
		{
		}

		// IObject Members

		public string GetPositionText(long nPosition)
		{
			return "";
		}

		// IArchivable Members
		public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
		{
			return "";
		}

		public IEmbeddedObject[] EmbeddedObjects
		{
			get { return null; }
		}

		// ICloneable Members
		public IUniqueIdGenerator UniqueIdGenerator
		{
			get { return m_idGen; }
		}

		/// <summary>
		/// A parent is accepted only when it is non-null and has the IApplicationObject type.
		/// </summary>
		public bool AcceptsParentObject(IObject parentObject)
		{                     
				return parentObject != null && OH.HasObjType<IApplicationObject>(parentObject);
		}

		public bool AcceptsChildObject(Type childObjectType)
		{
			return false;
		}

		/// <summary>
		/// Returns -1 for an unaccepted parent, 1 when any child is given (no child type is
		/// accepted), and 0 otherwise.
		/// </summary>
		public int CheckRelationships(IObject parentObject, IObject[] childObjects)
		{
			if (!AcceptsParentObject(parentObject))
				return -1;
			if (childObjects.Length > 0)
				return 1;
			else
				return 0;
		}


		#region Parser

		/// <summary>
		/// MetaObject must be set before parsing, because every source position built by csp reads
		/// its project handle and object guid.
		/// </summary>
		public static PersistenceConfig Parse(IGenPersistenceConfigObject pco, IList<IMsg> msgs)
		{
			CreateSourcePos csp = (int iLine, int iCol, int iLen) =>
			{
				// The line and column are folded into one long position. The column and length are
				// cast to short.
				long nPos = PositionHelper.CombinePosition(iLine, (short)iCol);
				return new SourcePosC(pco.MetaObject.ProjectHandle, pco.MetaObject.ObjectGuid, nPos, (short)iLen);
			}; 

			// The scanner output is wrapped in a TokenFilter before it reaches the parser.
			ITokenStream tokens = new TokenFilter(CreateScanner(pco.Content.Text));
			ParserArgs args = new ParserArgs(tokens, csp, msgs);
			return ParseInt(args);
		}

		/// <summary>
		/// Grammar order is fixed: the General section must come first, and only then are the
		/// channel sections read.
		/// </summary>
		private static PersistenceConfig ParseInt(ParserArgs args)
		{
			GeneralConfig general = ParseGeneral(args);
			if (general == null)
				return null;

			IList<ChannelConfig> channels = ParseChannels(args);   //not-null guaranteed
			if (channels == null)
				return null;

			return new PersistenceConfig(general, channels);
		}

		/// <summary>
		/// Recursive: each leading SEC keyword yields one channel, prepended to the result of the
		/// rest. A channel that fails to parse is dropped while the following ones are still read.
		/// </summary>
		private static IList<ChannelConfig> ParseChannels(ParserArgs args)
		{                                      
			if (PH.PeekTokenByType(args, EMTokenType.EM_KWORD))
			{            
				ChannelConfig channel = ParseChannel(args);
				IList<ChannelConfig> lchannels = ParseChannels(args); //not-null guaranteed
				List<ChannelConfig> ret = new List<ChannelConfig>();
				if (channel != null)
					ret.Add(channel);
				ret.AddRange(lchannels);
				return ret;
			}
			else
			{
				// End of input ends the list normally.
				if (PH.IsEOI(args))
				{                                 
					return new ChannelConfig[0];
				}

				// Any other token is formatted into an error and passed to PH.Error. The channels
				// gathered so far are still returned, so the parse result survives.
				IMToken token = args.Tokens.Peek();
				string stText = String.Format(Strings.Persist_UnexpectedToken_1, token);

				PH.Error(args, stText, token);
				return new ChannelConfig[0];
			}
		}

		/// <summary>
		/// Expected form: SEC Channel : &lt;instance name&gt; &lt;definitions&gt; END_SEC. Any step
		/// that fails returns null at once.
		/// </summary>
		private static ChannelConfig ParseChannel(ParserArgs args)
		{
			IMToken kwsec;
			if (!PH.ParseKeyword(args, EMTokenType.EM_KWORD, out kwsec))
				return null;
			IMTokenId idId;
			if (!ParseConstantId(args, "Channel"))
				return null;
			if (!PH.ParseOP(args, ":"))
				return null;
			if (!PH.ParseID(args, Strings.Persist_Prod_ChannelInstanceName, out idId))
				return null;

			IList<DefSyn> defs = ParseDefList(args);       //not-null guaranteed

			if (!PH.ParseKeyword(args, EMTokenType.EM_KWORDEND))
				return null;
			return CreateChannelConfig(args, idId.Name, defs);
		}

		/// <summary>
		/// Keeps the last value for a name that repeats. Unknown names are ignored.
		/// </summary>
		private static ChannelConfig CreateChannelConfig(ParserArgs args, string stInstName, IList<DefSyn> defs)
		{
			List<string> groups = null;
			bool bGroups = false;
			DPath fbPath = null;
			bool bFBPath = false;
			bool bSeparateArchive = false;
			bool bSeparate = false;
			bool ok = true;
			foreach (DefSyn def in defs)
			{
				if (GenH.StrEqCI("Groups", def.Name))
				{
					ok = MDeclAnalyzer.ParseDefValue(args.Messages, DTIdList.Instance, def, out groups) && ok;
					bGroups = true;
				}
				else if (GenH.StrEqCI("FBPath", def.Name))
				{
					ok = MDeclAnalyzer.ParseDefValue(args.Messages, DTQId.Instance, def, out fbPath) && ok;
					bFBPath = true;
				}
				else if (GenH.StrEqCI("SeparateArchivePerToplevelInstance", def.Name))
				{
					ok = MDeclAnalyzer.ParseDefValue(args.Messages, DTBoolFlag.Instance, def, out bSeparateArchive) && ok;
					bSeparate = true;
				}            
			}
			// The ternary binds last, so ok stays true only if parsing succeeded and Groups,
			// FBPath and SeparateArchivePerToplevelInstance were all present. For example, Groups
			// and FBPath without the flag give null.
			ok = ok && bGroups && bFBPath ? bSeparate : false;
			if (ok)
				return new ChannelConfig(stInstName, fbPath, groups, bSeparateArchive);
			return null;
        }

		/// <summary>
		/// Expected form: SEC General &lt;definitions&gt; END_SEC.
		/// </summary>
		private static GeneralConfig ParseGeneral(ParserArgs args)
		{
			IMToken kw0;
			if (!PH.ParseKeyword(args, EMTokenType.EM_KWORD, out kw0))
				return null;
			if (!ParseConstantId(args, "General"))
				return null;

			IList<DefSyn> defs = ParseDefList(args);

			if (!PH.ParseKeyword(args, EMTokenType.EM_KWORDEND))
				return null;
			return CreateGeneralConfig(args, defs);
		}

		/// <summary>
		/// The four settings Application, ExcludedGroups, ToplevelInstanceNames and ToplevelFBPaths
		/// are all required. Names are compared case-insensitively, and a repeated name overwrites
		/// the earlier value.
		/// </summary>
		private static GeneralConfig CreateGeneralConfig(ParserArgs args, IList<DefSyn> defs)
		{
			DPath path = DPath.Empty;     
			bool bPath = false;
			List<string> excludedgroups = null;
			bool bExcluded = false;
			List<string> tlNames = null;
			bool bTlNames = false;
			List<DPath> tlFBPaths = null;
            bool bTlFBPaths = false;
			bool ok = true;
			foreach (DefSyn def in defs)
			{
				if (GenH.StrEqCI("ExcludedGroups", def.Name))
				{
					ok = MDeclAnalyzer.ParseDefValue(args.Messages, DTIdList.Instance, def, out excludedgroups) && ok;
					bExcluded = true;
				}
				else if (GenH.StrEqCI("Application", def.Name))
				{
					ok = MDeclAnalyzer.ParseDefValue(args.Messages, DTQId.Instance, def, out path) && ok;
					bPath = true;
				}              
				else if (GenH.StrEqCI("ToplevelInstanceNames", def.Name))
				{
					ok = MDeclAnalyzer.ParseDefValue(args.Messages, DTIdList.Instance, def, out tlNames) && ok;
					bTlNames = true;
				}  
				else if (GenH.StrEqCI("ToplevelFBPaths", def.Name))  
				{
					ok = MDeclAnalyzer.ParseDefValue(args.Messages, DTQIdList.Instance, def, out tlFBPaths) && ok;
					bTlFBPaths = true;
				}
            }                
			// Same precedence as in CreateChannelConfig: true only when parsing succeeded and all
			// four settings were present.
			ok = ok && bPath && bExcluded && bTlNames ? bTlFBPaths : false;
			if (ok)
				return new GeneralConfig(path.ToString(), excludedgroups, tlNames, tlFBPaths);
			return null;
		}

		/// <summary>
		/// Reads an identifier and also checks its text against the expected word, ignoring case. A
		/// wrong word is reported with both texts.
		/// </summary>
		private static bool ParseConstantId(IParserArgs args, string stExpectedText)
		{
			IMTokenId id;
			if (!PH.ParseID(args, stExpectedText, out id))
				return false;
            
			if (!GenH.StrEqCI(stExpectedText, id.Name))
			{
				string stText = String.Format(Strings.Persist_UnexpectedId_2, id, stExpectedText);
				PH.Error(args, stText, id);
				return false;
			}
			return true;
		}    
		/// <summary>
		/// Collects definitions while the next token is an identifier. Definitions that fail to
		/// parse are left out, and the rest of the list is kept.
		/// </summary>
		private static IList<DefSyn> ParseDefList(ParserArgs args)
		{
			if (PH.PeekTokenByType(args, EMTokenType.EM_ID))
			{
				DefSyn def = ParseDefN(args);
				IList<DefSyn> lsyn = ParseDefList(args);
				if (def == null) return lsyn;
				List<DefSyn> ret = new List<DefSyn>(1 + lsyn.Count);
				ret.Add(def);
				ret.AddRange(lsyn);
				return ret;
			}
			else
				return new List<DefSyn>();
		}
		/// <summary>
		/// Form: qualified name, an optional ':=' followed by values, then a delimiter token.
		/// Without ':=', the value list is empty.
		/// </summary>
		private static DefSyn ParseDefN(ParserArgs args)             
		{
			string stQId;
			IMTokenId idFirst, idLast;
			if (!PH.ParseQId(args, Strings.Persist_Prod_DefinitionName, out stQId, out idFirst, out idLast))
				return null;

			IList<IMToken> defvals = null;
			if (PH.PeekOP(args, ":="))
			{
				// The ':=' operator is only peeked at, so it is consumed here before the values
				// are read.
				args.Tokens.Consume();
				defvals = PH.ParseVals(args);
			}
			else
				defvals = new List<IMToken>();
			IMToken sc;
			if (!PH.ParseTokenWithType(args, Strings.Persist_Prod_Semicolon, EMTokenType.EM_DELIM, out sc))
				return null;
			return new DefSyn(Fun.Tuple<string>(), stQId, defvals, PH.CreatePos(args, idFirst, idLast), null);
		}       
		
		static MDeclScanner CreateScanner(string stContent)
		{
			IScanner synscanner = SystemInstances.LanguageModelMgr.CreateScanner("", false, false, false, false);
			MDeclScanner sc = new MDeclScanner(synscanner, ScannerKeywords(), stContent);
			return sc;
		}

		/// <summary>
		/// SEC and END_SEC are matched without regard to case, so "sec" works too.
		/// </summary>
		static IDictionary<string, EMTokenType> ScannerKeywords()
		{
			return new Dictionary<string, EMTokenType>(StringComparer.InvariantCultureIgnoreCase) {
				{"SEC", EMTokenType.EM_KWORD},
				{"END_SEC", EMTokenType.EM_KWORDEND}}; 
		}
		#endregion
	}


	class PersistenceConfig
	{
		GeneralConfig m_general;
		/// <summary>
		/// Built by ParseChannels, so it is never null but may be empty.
		/// </summary>
		IList<ChannelConfig> m_channels; //ChannelConfig /*!*/ []
		public PersistenceConfig(GeneralConfig general, IList<ChannelConfig> channels)
		{
			m_general = general;
			m_channels = channels;
		}
		public GeneralConfig General
		{
			get { return m_general; }
		}
		public IList<ChannelConfig> Channels
		{
			get { return m_channels; }
		}
	}

	/// <summary>
	/// Built only by CreateGeneralConfig once all four settings were present.
	/// </summary>
	class GeneralConfig
	{
		string m_stAppPath;
		IList<string> m_excludedGroups;
		IList<string> m_tlNames;
		IList<DPath> m_tlFBPaths;

		public GeneralConfig(string stAppPath, IList<string> excludedGroups, IList<string> tlNames, IList<DPath> tlFBPaths)
		{
			m_stAppPath = stAppPath;
			m_excludedGroups = excludedGroups;
			m_tlNames = tlNames;
			m_tlFBPaths = tlFBPaths;
		}
		public string ApplicationPath
		{
			get { return m_stAppPath; }
		}
		public IList<string> ExceludedGroups
		{
			get { return m_excludedGroups; }
		}
		public IList<DPath> ToplevelFBPaths
		{
			get { return m_tlFBPaths; }
		}
		public IList<string> ToplevelInstanceNames
		{
			get { return m_tlNames; }
		}
	}

	class ChannelConfig
	{
		string /*!*/ m_stInstanceName;
		DPath /*!*/ m_fbPath;
		IList<string> /*!*/ m_groups;
		bool m_bSeparateArchivePerToplevelInstance;


		public ChannelConfig(string stInstanceName, DPath fbPath, IList<string> groups, bool bSeparateArchivePerToplevelInstance)
		{
			m_stInstanceName = stInstanceName;
			m_fbPath = fbPath;
			m_groups = groups;
			m_bSeparateArchivePerToplevelInstance = bSeparateArchivePerToplevelInstance;
		}
		public string InstanceName
		{
			get { return m_stInstanceName; }
		}
		public DPath FBPath
		{
			get { return m_fbPath; }
		}
		public IList<string> Groups
		{
			get { return m_groups; }
		}
		public bool SeparateArchivePerToplevelInstance
		{
			get { return m_bSeparateArchivePerToplevelInstance; }
		}
	}
	// Defintion-Types
	class DTGuid : IDefType
	{
		static DTGuid s_inst = new DTGuid();
		public static DTGuid Instance { get { return s_inst; } }
		public string DisplayName { get { return "Guid"; } }
		/// <summary>
		/// Accepts only an identifier that starts with "guid_". The remaining text after those 5
		/// characters must be a valid Guid string, and Guid.Empty is returned on any failure.
		/// </summary>
		public bool Parse(IParserArgs args, out object val)
		{
			IMTokenId id;
			if (!PH.ParseID(args, "Guid", out id)
				|| !id.Name.StartsWith("guid_"))
			{
				val = Guid.Empty;
				return false;
			}
			try
			{
				string st = id.Name.Substring(5);
				val = new Guid(st);
				return true;
			}
			catch (FormatException)
			{
				val = Guid.Empty;
				return false;
			}
			catch (OverflowException)
			{
				val = Guid.Empty;
				return false;
			}
		}
	}

	/// <summary>
	/// Parses a list of plain identifiers into their names.
	/// </summary>
	class DTIdList : DTList<string>
	{
		static DTIdList s_inst = new DTIdList();
		public static DTIdList Instance { get { return s_inst; } }
		public DTIdList() : base(Strings.Persist_Prod_IDList, ParseId) { }
		static string ParseId(IParserArgs args)
		{
			IMToken id;
			// Only an EM_ID token is accepted, which makes the cast to IMTokenId below rely on
			// that check.
			if (!PH.ParseToken<IMToken>(args, Strings.Persist_Prod_ID, t_ => t_.TokenType == EMTokenType.EM_ID, out id))
				return null;
			IMTokenId tokId = (IMTokenId)id;
			return tokId.Name;
		}
	}

	/// <summary>
	/// Parses a list of qualified identifiers, each turned into a DPath.
	/// </summary>
	class DTQIdList : DTList<DPath>
	{
		static DTQIdList s_inst = new DTQIdList();
		public static DTQIdList Instance { get { return s_inst; } }
		public DTQIdList() : base(Strings.Persist_Prod_QIDList, ParseQId) { }
		private static DPath ParseQId(IParserArgs args)
		{
			string stQId;
			if (!PH.ParseQId(args, Strings.Persist_Prod_QID, out stQId))
				return null;
			return new DPath(stQId);
		}
	}

}
