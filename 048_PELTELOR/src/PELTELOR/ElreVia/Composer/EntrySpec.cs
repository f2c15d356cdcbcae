/*
 * Describes the entries a declaration may contain. EntrySpec carries a name, a mandatory flag, the
 * allowed modifiers and a help URL. SecSpec adds nested entry specifications and a check delegate,
 * and the DefSpec variants add a value type. The prefix wrappers show an existing specification
 * under a dotted name and forward every other member to the wrapped object. Several definition
 * specifications also implement IGotoDefinition: they turn a parsed value into a source position
 * through declMd.ImplementedBy or CompileInfo and the project helpers, and return null as soon as
 * a step fails. DTText parses a "list.id" reference into a TextRef.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
    //standard implementation of entry specification
    class EntrySpec: IEntrySpec2
    {
        private string                  m_stName;
        private bool                    m_bIsMandatory;
        private IList<string>           m_allowedModifiers;
        private string                   m_stUrlOnlineHelp;

        //PRE: stName not empty (precondition needed so Entry and EntrySpec may use ref eq)
        public EntrySpec(string stName, bool bIsMandatory, IList<string> allowedModifiers, string stUrlOnlineHelp)
        {
            // Only the name and the modifier list are validated. A null help URL is accepted and
            // is returned unchanged by GetOnlineHelpUrl.
            if (string.IsNullOrEmpty(stName) || allowedModifiers == null)
                throw new System.ArgumentException("EntrySpec");
            
            m_stName             = stName;
            m_bIsMandatory       = bIsMandatory;
            // The caller's list reference is stored as it is, so later changes the caller makes to
            // it show through AllowedModifiers.
            m_allowedModifiers   = allowedModifiers;
            m_stUrlOnlineHelp    = stUrlOnlineHelp;
        }

        /// <summary>
        /// Overload for entries that take no modifiers. It passes a new empty list, so
        /// AllowedModifiers is never null.
        /// </summary>
        public EntrySpec(string stName, bool bIsMandatory, string stUrlOnlineHelp)
            : this(stName, bIsMandatory, new List<string>(), stUrlOnlineHelp)
        {}

        public string Name
        { 
            get { return m_stName; }
        }

        public bool IsMandatory
        { 
            get { return m_bIsMandatory; }
        }

        public IList<string> AllowedModifiers
        {
            get { return m_allowedModifiers; }
        }

        public string GetOnlineHelpUrl()
        {
            return m_stUrlOnlineHelp;
        }
    }

    /// <summary>
    /// Shows another entry specification under a prefix. With prefix "X" and inner name "Y", Name
    /// yields "X.Y". With an empty prefix it yields "Y" unchanged.
    /// </summary>
    class EntrySpecPrefixWrapper : IEntrySpec2
    {
        private IEntrySpec  m_ent;
        private string      m_stPrefix;
        public EntrySpecPrefixWrapper(IEntrySpec ent, string stPrefix)
        {
            m_ent     = ent;
            m_stPrefix = stPrefix;
        }

        #region IEntrySpec Members

        /// <summary>
        /// Name, IsMandatory and AllowedModifiers are implemented explicitly, so they can only be
        /// reached through an IEntrySpec reference and not through the wrapper type itself.
        /// </summary>
        string IEntrySpec.Name
        {
            // Only string.Empty counts as no prefix. Any other prefix is joined to the inner name
            // with a dot.
            get { return m_stPrefix == string.Empty ? m_ent.Name : m_stPrefix + "." + m_ent.Name; }
        }

        bool IEntrySpec.IsMandatory
        {
            get { return m_ent.IsMandatory; }
        }

        IList<string> IEntrySpec.AllowedModifiers
        {
            get { return m_ent.AllowedModifiers; }
        }
        #endregion

        #region IEntrySpec2 Members

        public string GetOnlineHelpUrl()
        {
            // The wrapped object only has to be an IEntrySpec. If it does not also implement
            // IEntrySpec2, there is no help URL and null is returned.
            return (m_ent is IEntrySpec2)
                ? (m_ent as IEntrySpec2).GetOnlineHelpUrl()
                : null;
        }

        #endregion
    }

    /// <summary>
    /// Prefix wrapper for definition specifications. It adds the IDefSpec value type, read from the
    /// same object that is passed to the base wrapper.
    /// </summary>
    class DefSpecPrefixWrapper: EntrySpecPrefixWrapper, IDefSpec
    {
        /// <summary>
        /// The same object the base class holds, kept here typed as IDefSpec because the base
        /// stores it only as IEntrySpec.
        /// </summary>
        private IDefSpec m_def;
        public DefSpecPrefixWrapper(IDefSpec def, string stPrefix)
            : base(def, stPrefix)
        {
            m_def = def;
        }

        #region IDefSpec Members

        public IDefType Type
        {
            get { return m_def.Type; }
        }

        #endregion
    }

    /// <summary>
    /// Prefix wrapper for section specifications. Only the section's own name is prefixed;
    /// EntrySpecs returns the inner specifications without wrapping them.
    /// </summary>
    class SecSpecPrefixWrapper : EntrySpecPrefixWrapper, ISecSpec
    {
        private ISecSpec m_sec;
        public SecSpecPrefixWrapper(ISecSpec sec, string stPrefix)
            : base(sec, stPrefix)
        {
            m_sec = sec;
        }

        #region ISecSpec Members

        public bool HasTarget
        {
            get { return m_sec.HasTarget; }
        }

        public IList<IEntrySpec> EntrySpecs
        {
            get { return m_sec.EntrySpecs; }
        }

        /// <summary>
        /// Validation is delegated unchanged, so the wrapped checker receives the same section
        /// objects whatever the prefix.
        /// </summary>
        public bool Check(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            return m_sec.Check(args, mdcl, mdclFull, sec, secFull);
        }
        
        #endregion
    }

    /// <summary>
    /// Section specification: an entry that may carry a target, contains nested entry
    /// specifications, and validates a concrete section through a delegate.
    /// </summary>
    class SecSpec : EntrySpec, ISecSpec
    {
        private bool                    m_bHasTarget;
        private List<IEntrySpec>        m_entries;
        private SectionChecker          m_checkEntries;

        //PRE: arguments not null; no element of entries null
        //POST: none
        public SecSpec(string stName, bool bIsMandatory, IList<string> allowedModifiers, bool bHasTarget, string stUrlOnlineHelp, IEnumerable<IEntrySpec> entries, SectionChecker checkEntries)
            : base(stName, bIsMandatory, allowedModifiers, stUrlOnlineHelp)
        {
            // Rejecting null elements here means EntrySpecs can be iterated without null checks.
            if (entries == null ||
                Fun.Exists(entries, es => es == null) ||
                checkEntries == null)
                throw new System.ArgumentNullException("SecSpec");

            m_bHasTarget = bHasTarget;
            m_entries    = ListH.Create(entries);
            m_checkEntries = checkEntries;
        }

        /// <summary>
        /// Overload with no allowed modifiers; an empty list is passed on to the full constructor.
        /// </summary>
        public SecSpec(string stName, bool bIsMandatory, bool bHasTarget, string stUrlOnlineHelp, IEnumerable<IEntrySpec> entries, SectionChecker check)
            : this(stName, bIsMandatory, new List<string>(), bHasTarget, stUrlOnlineHelp, entries, check)
        {}

        public bool HasTarget
        { 
            get { return m_bHasTarget; }
        }

        public IList<IEntrySpec> EntrySpecs
        { 
            get { return m_entries; }
        }
        
        /// <summary>
        /// Forwards to the delegate given at construction. That delegate is never null, because the
        /// constructor rejects a null one.
        /// </summary>
        public bool Check(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
        {
            return m_checkEntries(args, mdcl, mdclFull, sec, secFull);
        }
    }

    /// <summary>
    /// Definition specification whose value type is fixed when it is constructed and cannot be
    /// null.
    /// </summary>
    class DefSpec : EntrySpec, IDefSpec
    {
        private IDefType                m_dt;
        
        //PRE: arguments not null
        //POST: none
        public DefSpec(string stName, bool bIsMandatory, IList<string> allowedModifiers, IDefType dt, string stUrlOnlineHelp)
            : base(stName, bIsMandatory, allowedModifiers, stUrlOnlineHelp)
        { 
            if (dt == null)
                throw new System.ArgumentNullException("DefSpec");

            m_dt = dt;
        }

        public DefSpec(string stName, bool bIsMandatory, IDefType dt, string stUrlOnlineHelp)
            : this(stName, bIsMandatory, new List<string>(), dt, stUrlOnlineHelp)
        { }

        public IDefType Type
        { 
            get { return m_dt; }
        }
    }

    /// <summary>
    /// Definition specification for variable paths. The value type is built on each call from the
    /// optional variable kind. Go-to-definition resolves the path to a declared variable.
    /// </summary>
    class DefSpecFBVar : EntrySpec, IDefSpec, IGotoDefinition
    {
        /// <summary>
        /// May be null and is passed unchanged to DTVarPath.Instance.
        /// </summary>
        private EVarKind?                m_Kind;

        //PRE: arguments not null
        //POST: none
        public DefSpecFBVar(string stName, bool bIsMandatory, IList<string> allowedModifiers, EVarKind? kind, string stUrlOnlineHelp)
            : base(stName, bIsMandatory, allowedModifiers, stUrlOnlineHelp)
        {
            m_Kind = kind;
        }

        public DefSpecFBVar(string stName, bool bIsMandatory, EVarKind? kind, string stUrlOnlineHelp)
            : this(stName, bIsMandatory, new List<string>(), kind, stUrlOnlineHelp)
        { }

        public IDefType Type
        {
            get { return DTVarPath.Instance(m_Kind); }
        }

        /// <summary>
        /// Returns null if any of these holds: the entry is not a definition, its value is not an
        /// instance access, the token is not part of the path, there is no ImplementedBy
        /// declaration, or the variable is not found.
        /// </summary>
        public ISourcePos GetDefinitionPos(IMTokenId idTok, IEntry2 ent, IMDecl declMd)
        {
            var def = ent as IDef;
            if (def == null)
                return null;

            var path = def.Value as IInstanceAccess;
            if (path == null)
                return null;
            
            // Case-insensitive substring test. For path "a.Speed" and token "speed", the
            // upper-cased texts "A.SPEED" and "SPEED" match, so the lookup goes on.
            if (path.ToString().ToUpperInvariant().Contains(idTok.Name.ToUpperInvariant()) == false)
                return null;
            
            var dclFB = declMd.ImplementedBy;
            if (dclFB == null)
                return null;

            // The search covers all variable sections (EVarSection.All), not just inputs, and uses
            // the library info from CompileInfo.PCU.CreateLibInfo().
            var var = CompileInfo.FindVar(CompileInfo.Singleton, dclFB, CompileInfo.EVarSection.All, 
                                          path, CompileInfo.PCU.CreateLibInfo());

            return var == null ? null : var.Pos;
        }
    }

    /// <summary>
    /// Definition specification for visu lists. Go-to-definition locates the visu from the token's
    /// own name, not from the entry's value.
    /// </summary>
    class DefSpecVisuList : EntrySpec, IDefSpec, IGotoDefinition
    {
        public DefSpecVisuList(string stName, bool bIsMandatory, IList<string> allowedModifiers, string stUrlOnlineHelp)
            : base(stName, bIsMandatory, allowedModifiers, stUrlOnlineHelp)
        { }

        public DefSpecVisuList(string stName, bool bIsMandatory, string stUrlOnlineHelp)
            : this(stName, bIsMandatory, new List<string>(), stUrlOnlineHelp)
        { }

        public IDefType Type
        {
            get { return DTVisuList.Instance; }
        }

        public ISourcePos GetDefinitionPos(IMTokenId idTok, IEntry2 ent, IMDecl declMd)
        {
            var def = ent as IDef;
            if (def == null)
                return null;

            var dclFB = declMd.ImplementedBy;
            if (dclFB == null)
                return null;

            // The reference is built from the implementing declaration and the token name. The
            // definition only has to be an IDef; its value is not read.
            VisuRef visu = VisuRef.FromFBDecl(dclFB, idTok.Name);
            var obj = VisuH.FindVisu(visu);
            if (obj == null)
                return null;

            var pos = new SourcePosC(obj.MetaObject.ProjectHandle, obj.MetaObject.ObjectGuid, -1);
            return pos;
        }
    }

    /// <summary>
    /// Definition specification whose value is a pair of strings. The first string is looked up
    /// with IPH.FindByName and the second is passed to IPH.CreatePos.
    /// </summary>
    class DefSpecImage : EntrySpec, IDefSpec, IGotoDefinition
    {
        private const long IDMASK = 0xFFFF0000; //in textlist there may be stored a version number in lower word

        public DefSpecImage(string stName, bool bIsMandatory, IList<string> allowedModifiers, string stUrlOnlineHelp)
            : base(stName, bIsMandatory, allowedModifiers, stUrlOnlineHelp)
        { }

        public DefSpecImage(string stName, bool bIsMandatory, string stUrlOnlineHelp)
            : this(stName, bIsMandatory, new List<string>(), stUrlOnlineHelp)
        { }

        public IDefType Type
        {
            get { return DTImage.Instance; }
        }

        public ISourcePos GetDefinitionPos(IMTokenId idTok, IEntry2 ent, IMDecl declMd)
        {
            var def = ent as IDef;
            if (def == null)
                return null;

            var dclFB = declMd.ImplementedBy;
            if (dclFB == null)
                return null;

            // Values that are not Pair<string, string>, or a subtype of it, return null here
            // instead of failing in the cast on the next line.
            if (typeof(Pair<string, string>).IsAssignableFrom(def.Value.GetType()) == false)
                return null;
            var pair = (Pair<string, string>)def.Value;
            var strPOU = pair.first;
            var strId = pair.second;

            // The name is looked up in the project that holds the implementing declaration.
            var pouImg = IPH.FindByName(dclFB.Pos.ProjectHandle, strPOU);
            if (pouImg == null)
                return null;

            long lPos = IPH.CreatePos(pouImg, strId);
            // PositionHelper.CombinePosition joins the IPH position with a second component of 0
            // into the single value SourcePosC takes.
            var pos = new SourcePosC(pouImg.ProjectHandle,
                                     pouImg.ObjectGuid, 
                                     PositionHelper.CombinePosition(lPos, 0));
            return pos;
        }
    }

    /// <summary>
    /// Definition specification for text references. Go-to-definition expects a TextRef value, as
    /// DTText.Parse produces, and resolves it through TLH.
    /// </summary>
    class DefSpecText : EntrySpec, IDefSpec, IGotoDefinition
    {
        public static long ROWMASK = 0xFFFF0000; //in textlist there may be stored a version number in lower word
        
        public DefSpecText(string stName, bool bIsMandatory, IList<string> allowedModifiers, string stUrlOnlineHelp)
            : base(stName, bIsMandatory, allowedModifiers, stUrlOnlineHelp)
        { }

        public DefSpecText(string stName, bool bIsMandatory, string stUrlOnlineHelp)
            : this(stName, bIsMandatory, new List<string>(), stUrlOnlineHelp)
        { }

        public IDefType Type
        {
            get { return DTText.Instance; }
        }

        public ISourcePos GetDefinitionPos(IMTokenId idTok, IEntry2 ent, IMDecl declMd)
        {
            var def = ent as IDef;
            if (def == null)
                return null;

            var dclFB = declMd.ImplementedBy;
            if (dclFB == null)
                return null;

            var tr = def.Value as TextRef;
            if (tr == null)
                return null;

            // The text list is looked up by name in the project of the implementing declaration.
            var txl = TLH.FindByName(dclFB.Pos.ProjectHandle, tr.TextlistName);
            if (txl == null)
                return null;
            
            long lPos = TLH.CreatePos(txl, tr.Id);
            var pos = new SourcePosC(txl.ProjectHandle, 
                                     txl.ObjectGuid, 
                                     PositionHelper.CombinePosition(lPos, 0));
            return pos;
        }
    }

	// DefSpecDecl, DTText and TextRef as _MDH.cs (out of the build) holds them.
	class DefSpecDecl : EntrySpec, IDefSpec, IGotoDefinition
	{
		public DefSpecDecl(string stName, bool bIsMandatory, IList<string> allowedModifiers, string stUrlOnlineHelp)
			: base(stName, bIsMandatory, allowedModifiers, stUrlOnlineHelp)
		{
		}

		public DefSpecDecl(string stName, bool bIsMandatory, string stUrlOnlineHelp)
			: this(stName, bIsMandatory, new List<string>(), stUrlOnlineHelp)
		{
		}

		/// <summary>
		/// Values are typed as DTQId, and GetDefinitionPos expects them to be a DPath.
		/// </summary>
		public IDefType Type
		{
			get { return DTQId.Instance; }
		}

		public ISourcePos GetDefinitionPos(IMTokenId idTok, IEntry2 ent, IMDecl declMd)
		{
			IDef d = ent as IDef;
			if (d == null)
			{
				return null;
			}
			DPath dpFB = d.Value as DPath;
			if (dpFB == null)
			{
				return null;
			}
			// The DPath is resolved by its string form, in the project and object of the module
			// declaration's syntax position.
			IDecl declFB = CompileInfo.Singleton.FindDeclaration(declMd.DeclSyn.Pos.ProjectHandle, 
				declMd.DeclSyn.Pos.ObjectGuid, dpFB.ToString());
			if(declFB == null)
			{
				return null;
			}
			return declFB.Pos;
		}
	}

	/// <summary>
	/// Value type for text references, written as a text list name, a dot and an id. A successful
	/// parse yields a TextRef.
	/// </summary>
	class DTText : IDefTypeText
	{
		/// <summary>
		/// Single shared instance, created by the static field initializer below.
		/// </summary>
		public static DTText Instance
		{
			get { return s_inst; }
		}

		public string DisplayName
		{
			get { return Strings.MSpec_Type_TextId; }
		}

		/// <summary>
		/// The steps run in order and stop at the first failure: identifier, ".", identifier, end
		/// of input. "Msgs.Title" yields TextRef("Msgs", "Title"). "Msgs" alone, or any text left
		/// after the id, fails and sets val to null.
		/// </summary>
		public bool Parse(IParserArgs args, out object val)
		{
			string stTextlistName;
			string stId;
			if (!PH.ParseID(args, Strings.MSpec_Prod_TextlistName, out stTextlistName)
				|| !PH.ParseOP(args, ".") || !PH.ParseID(args, Strings.MSpec_Prod_TextId, out stId) || !PH.ParseEOI(args))
			{
				val = null;
				return false;
			}
			val = new TextRef(stTextlistName, stId);
			return true;
		}
		
		private static DTText s_inst = new DTText();
	}

    /// <summary>
    /// Pair of text list name and id. Both must be non-null, and neither can be changed after
    /// construction.
    /// </summary>
    class TextRef : ITextRef
    {
		public TextRef(string stTextlistName, string stId)
		{
			if (stTextlistName == null || stId == null)
			{
				throw new ArgumentNullException("");
			}
			m_stTextlistName = stTextlistName;
			m_stId = stId;
		}

		public string TextlistName
		{
			get { return m_stTextlistName; }
		}
		private string m_stTextlistName;

		public string Id
		{
			get { return m_stId; }
		}
		private string m_stId;
    }
}
