/*
 * Defines how module declarations are read, merged and checked: their sections and definitions,
 * how a declaration is merged with the declarations it imports, and how a definition's value leads
 * back to the source it names. MDH holds the lookup and merge helpers. GetTransitiveClosure folds
 * the import chain so that each importing declaration overrides the one it imports, and the
 * Get/Find helpers then search the merged sections by name, target or path. The spec classes
 * describe which sections and definitions are allowed and check them through the delegates they
 * are given. The DefSpec variants also resolve a definition's value to a source position for
 * go-to-definition. DTText parses text references into TextRef values, which LoadText later
 * resolves.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.VisualElement;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.Composer
{
	/// <summary>
	/// Builds the visu extension declaration from a module declaration's Visu section.
	/// </summary>
	class ModuleVisuDeclCreator : IExtensionDeclCreator
	{
		public static readonly string ID = StandardExtension.SPrefix + ".visu";

		public string Id
		{
			get { return ID; }
		}

		/// <summary>
		/// When there is no Visu section, the defaults are used: no top-level tab, and empty Page
		/// and Embedded lists. The constructor takes the Embedded list before the Page list, which
		/// is the reverse of the order they are read in.
		/// </summary>
		public IExtensionDecl Read(IMDecl mdcl)
		{
			bool bTopLevelTab = false;
			IList<string> lPage = Fun.Tuple<string>();
			IList<string> lEmbedded = Fun.Tuple<string>();

			ISec secVisu = MDH.GetSec(mdcl, "Visu");
			if (secVisu != null)
			{
				bTopLevelTab = MDH.GetDefOptVal(secVisu, "Toplevel_Tab", false);
				lPage = MDH.GetDefOptVal(MDH.GetDef(secVisu, "Page"), lPage);
				lEmbedded = MDH.GetDefOptVal(MDH.GetDef(secVisu, "Embedded"), lEmbedded);
			}
			return new ModuleVisuDecl(bTopLevelTab, lEmbedded, lPage);
		}
	}
	
	#region MDecl Helpers

	/// <summary>
	/// Static helpers for searching and merging module declarations. Name and target comparisons go
	/// through GenH.StrEqCI, so they ignore case.
	/// </summary>
	public static class MDH
	{
        /// <summary>
        /// Collects the declaration and everything it imports into a list, nearest first, then
        /// merges starting from the far end. For a chain A imports B imports C, the list is [A, B,
        /// C] and n is 3. The merge starts with C's sections, applies B over them (i = 1) and then
        /// A (i = 0). The result keeps A's syntax and imports, and takes the function block from
        /// GetFB.
        /// </summary>
        public static IMDecl GetTransitiveClosure(IMDecl mdcl)
        {
            List<IMDecl> lmdcl = new List<IMDecl>();
            for (IMDecl m = mdcl; m != null; m = m.Imports)
            {
                lmdcl.Add(m);
            }
            int n = lmdcl.Count;
            IMDecl last = lmdcl[n - 1];
            IEnumerable<IEntry> ret = Fun.Cast<IEntry>(last.Sections);
            for (int i = n - 2; 0 <= i; i--)
            {
                ret = Update(ret, Fun.Cast<IEntry>(lmdcl[i].Sections));
            }
            return new MDecl(mdcl.DeclSyn, GetFB(mdcl), mdcl.Imports, Fun.Cast<ISec>(ret));
        }

        /// <summary>
        /// Walks up the Imports chain and returns the first ImplementedBy that is not null, so an
        /// importing declaration inherits its function block from the declarations it imports.
        /// </summary>
        public static IDecl GetFB(IMDecl mdcl)
        {
            if (mdcl.ImplementedBy != null)
            {
                return mdcl.ImplementedBy;
            }
            else
            {
                return GetFB(mdcl.Imports);
            }
        }

        /// <summary>
        /// Merges derived entries ds over base entries bs. Derived sections marked UPDATE or HIDE
        /// are indexed by name and target. Other derived sections are appended as they are, and
        /// derived definitions are indexed by name, ignoring case. Two derived definitions with the
        /// same name, or two UPDATE/HIDE sections with an equal name and target pair, make
        /// Dictionary.Add throw. The result keeps the base order, followed by the plain derived
        /// sections and then the derived definitions that replaced nothing. An UPDATE or HIDE
        /// section that matches no base section does not appear in the result.
        /// </summary>
        private static IEnumerable<IEntry> Update(IEnumerable<IEntry> bs, IEnumerable<IEntry> ds)
        {
            Dictionary<Pair<string, string>, ISec> dlookup = new Dictionary<Pair<string,string>,ISec>(StrPairEqCmp.Instance);
            List<ISec> dsother = new List<ISec>();
            Dictionary<string, IDef> dlookupdefs = new Dictionary<string, IDef>(StringComparer.InvariantCultureIgnoreCase);
            foreach (IEntry e in ds)
            {
                IEntrySyn entsyn = e.EntrySyn;
                if (e is ISec)
                {
                    ISec s = (ISec)e;
                    if (HasUpdateOrHide(entsyn))
                        dlookup.Add(NameTargetPair(s), s);
                    else
                        dsother.Add(s);
                }
                else
                {
                    dlookupdefs.Add(entsyn.Name, (IDef)e);
                }
            }
            List<IEntry> res = new List<IEntry>();
            foreach (IEntry b in bs)
            {
                ISec bsec = b as ISec;
                ISec s;
                IEntry n;
                IDef ndef;
                // A matching base section is rebuilt with the derived section's syntax. Its
                // entries are merged recursively, but it keeps the base entry's Spec. The lookup
                // entry stays in place, so a later base section with the same name and target is
                // merged in the same way.
                if (bsec != null && dlookup.TryGetValue(NameTargetPair(bsec), out s))
                {
                    n = new Sec(s.SecSyn, Update(bsec.Entries, s.Entries), ((IEntry2)b).Spec);
                }
                else if (bsec == null && dlookupdefs.TryGetValue(b.EntrySyn.Name, out ndef))
                {
                    // The definition is removed so that it is not appended again at the end as an
                    // unused derived definition.
                    dlookupdefs.Remove(b.EntrySyn.Name);
                    n = ndef;
                }
                else
                {
                    n = b;
                }
                res.Add(n);
            }
            res.AddRange(Fun.Cast<IEntry>(dsother));
            res.AddRange(Fun.Cast<IEntry>(dlookupdefs.Values));
            return res;
        }
        private static Pair<string, string> NameTargetPair(ISec s)
        {
            return Fun.Pair<string, string>(s.SecSyn.Name, s.SecSyn.Target);
        }

        /// <summary>
        /// True when any of the entry's modifiers equals any of mods, ignoring case.
        /// </summary>
        public static bool HasModifier(IEntrySyn syn, params string[] mods)
        {
            return HasModifier(syn.Modifiers, mods);
        }
        
        public static bool HasModifier(IEnumerable<string> modifiers, params string[] mods)
        {
            return Fun.Exists(modifiers,
                delegate(string st)
                {
                    return Fun.Exists(mods,
                        delegate(string stMod)
                        {
                            return GenH.StrEqCI(stMod, st);
                        });
                });
        }

        public static bool HasUpdateOrHide(IEntrySyn syn)
        {
            return HasUpdateOrHide(syn.Modifiers);
        }
        
        /// <summary>
        /// UPDATE and HIDE are the modifiers that make Update merge a derived section into a base
        /// section instead of appending it.
        /// </summary>
        public static bool HasUpdateOrHide(IEnumerable<string> modifiers)
        {
            return HasModifier(modifiers, "UPDATE", "HIDE");
        }
        
        /// <summary>
        /// Returns the pointed-to type for a pointer type and null for any other type, so a null
        /// result means the type is not a pointer.
        /// </summary>
        public static IIECType DeRef(IIECType t)
        {
            IIECPointerType tPtr = t as IIECPointerType;
            if (tPtr == null)
            {
                return null;
            }
            return tPtr.Base;
        }

        /// <summary>
        /// Looks up the variable path only among the function block's input variables. FindAnyVar
        /// searches all sections.
        /// </summary>
        public static IVar FindInputVar(ICompileInfo ci, IDecl dclFB, IInstanceAccess varPath)
        {
            return CompileInfo.FindVar(ci, dclFB, CompileInfo.EVarSection.Input, varPath);
        }

        public static IVar FindAnyVar(ICompileInfo ci, IDecl dclFB, IInstanceAccess varPath)
        {
            return CompileInfo.FindVar(ci, dclFB, CompileInfo.EVarSection.All, varPath);
        }

        /// <summary>
        /// Same input-only search as FindInputVar, but returns declaration/variable pairs from
        /// CompileInfo.FindVarP.
        /// </summary>
        public static IList<Pair<IDecl, IVar>> FindInputVarP(ICompileInfo ci, IDecl dclFB, IInstanceAccess varPath)
        {
            return CompileInfo.FindVarP(ci, dclFB, CompileInfo.EVarSection.Input, varPath);
        }
        
        /// <summary>
        /// Get first section in mdcl with name stName.
        /// </summary>
        /// <param name="mdcl"></param>
        /// <param name="stName"></param>
        /// <returns>null if mdcl does not contain section stName</returns>
        public static ISec GetSec(IMDecl mdcl, string stName)
        {
            return GetSec(Fun.Cast<IEntry>(mdcl.Sections), stName);
        }

        /// <summary>
        /// Returns every matching section, not only the first one. Unlike GetSec, it ignores the
        /// target and does not accept a prefixed name.
        /// </summary>
        public static IEnumerable<ISec> GetSecs(IEnumerable<IEntry> entries, string stName)
        {
            return Fun.Cast<ISec>(Fun.Filter(
                delegate(IEntry e)
                {
                    ISec s = e as ISec;
                    return s != null && GenH.StrEqCI(stName, s.SecSyn.Name);
                }, entries));
        }

        /// <summary>
        /// Filters by the runtime type of each entry's syntax, so subclasses of synType match too.
        /// </summary>
        public static IEnumerable<IEntry> GetEntsOfEntrySynType(IEnumerable<IEntry> entries, Type synType)
        {
            return Fun.Cast<IEntry>(Fun.Filter(
                delegate(IEntry e)
                {
                    return synType.IsAssignableFrom(e.EntrySyn.GetType());
                }, entries));
        }
        
        /// <summary>
        /// Get first section in entries with name stName.
        /// </summary>
        /// <param name="entries"></param>
        /// <param name="stName"></param>
        /// <returns>null if entries does not contain a section with name stName</returns>
        public static ISec GetSec(IEnumerable<IEntry> entries, string stName)
        {
            // Delegates with an empty target string, so the match also depends on each section's
            // Target.
            return GetSec(entries, stName, "");
        }

        /// <summary>
        /// A section matches when the target is equal and either the name is equal or the syntax is
        /// an EntrySynPrefixWrapper named SPrefix + "." + stName. For stName "Visu", a wrapped
        /// section named with the prefix followed by ".Visu" is therefore found as well.
        /// </summary>
        public static ISec GetSec(IEnumerable<IEntry> entries, string stName, string stTarget)
        {
            return (ISec)Fun.Find(
                delegate(IEntry e)
                {
                    ISec s = e as ISec;
                    return s != null && GenH.StrEqCI(stTarget, s.SecSyn.Target) 
                        && (GenH.StrEqCI(stName, s.SecSyn.Name) 
                            || (s.SecSyn is EntrySynPrefixWrapper // kind of a hack because 'name' property doesn't really fit into OO hierarchy
                                && GenH.StrEqCI(StandardExtension.SPrefix + "." + stName, s.SecSyn.Name)));
                }, entries);
        }

        public static T GetDefOptVal<T>(ISec sec, string stName, T defVal)
        {
            return GetDefOptVal(GetDef(sec, stName), defVal);
        }

        /// <summary>
        /// A missing definition yields defVal. A present one is cast directly to T, so a value of
        /// another type throws InvalidCastException instead of falling back.
        /// </summary>
        public static T GetDefOptVal<T>(IDef defOpt, T defVal)
        {
            if (defOpt != null)
            {
                return (T)defOpt.Value;
            }
            else
            {
                return defVal;
            }
        }

        /// <summary>
        /// The definition must exist. GetDef returns null for a missing name, and reading Value
        /// from it then throws.
        /// </summary>
        public static T GetDefVal<T>(ISec sec, string stName)
        {
            return (T)GetDef(sec, stName).Value;
        }

        public static IDef GetDef(ISec sec, string stName)
        {
            return GetDef(sec.Entries, stName);
        }

        /// <summary>
        /// Matches definitions the same way GetSec matches sections, including the prefixed-name
        /// case, but without a target.
        /// </summary>
        public static IDef GetDef(IEnumerable<IEntry> entries, string stName)
        {
            return (IDef)Fun.Find(
                delegate(IEntry e)
                {
                    IDef d = e as IDef;
                    return d != null && (GenH.StrEqCI(stName, d.DefSyn.Name) 
                            || (d.DefSyn is EntrySynPrefixWrapper // kind of a hack because 'name' property doesn't really fit into OO hierarchy
                                && GenH.StrEqCI(StandardExtension.SPrefix + "." + stName, d.DefSyn.Name)));
                }, entries);
        }

        public static IEnumerable<IEntry> FindByPath(IMDecl mdcl, params string[] path)
        {
            return FindByPath(Fun.Cast<IEntry>(mdcl.Sections), path);
        }
        
        /// <summary>
        /// Collects matches depth-first into one list. For the path ("Visu", "Page"), it returns
        /// every entry named Page inside every section named Visu.
        /// </summary>
        public static IEnumerable<IEntry> FindByPath(IEnumerable<IEntry> entries, params string[] path)
        {
            List<IEntry> result = new List<IEntry>();
            FindByPath(entries, new DPath(path), result);
            return result;
        }

        /// <summary>
        /// Every component except the last must match a section, and the search descends into that
        /// section's entries. The last component matches definitions and sections alike. An empty
        /// path adds nothing.
        /// </summary>
        private static void FindByPath(IEnumerable<IEntry> entries, DPath path, List<IEntry> result)
        {
            if (path.NumComponents == 0)
            {
                return;
            }
            else if (path.NumComponents == 1)
            {
                foreach (IEntry e in entries)
                    if (PathComponentMatches(path[0], e.EntrySyn))
                        result.Add(e);
            }
            else
            {
                foreach (IEntry e in entries)
                {
                    ISec s = e as ISec;
                    if (s != null && PathComponentMatches(path[0], e.EntrySyn))
                    {
                        FindByPath(s.Entries, DPath.SubPath(path, 1), result);
                    }
                }
            }
        }

        /// <summary>
        /// A component has the form "name" or "name:target". More than one colon throws
        /// ArgumentException. A target is compared only for section syntax, so a "name:target"
        /// component never matches a definition.
        /// </summary>
        private static bool PathComponentMatches(string stPathCmp, IEntrySyn e)
        {
            string[] split = stPathCmp.Split(':');
            if (split.Length < 1 || split.Length > 2)
            {
                throw new ArgumentException("Invalid declaration path");
            }
            ISecSyn s = e as ISecSyn;
            return 
                (GenH.StrEqCI(split[0], e.Name)
                    || (s is EntrySynPrefixWrapper // kind of a hack because 'name' property doesn't really fit into OO hierarchy
                        && GenH.StrEqCI(StandardExtension.SPrefix + "." + split[0], e.Name)))
                && (split.Length != 2 || (s != null && GenH.StrEqCI(split[1], s.Target)));
        }

        /// <summary>
        /// A null definition yields an empty string. Otherwise the value must be a TextRef, and the
        /// text is loaded from its text list in the definition's project. When loading returns
        /// null, the text ID itself is shown; the error string is not used.
        /// </summary>
        public static string LoadText(IDef def)
        {
            if (def == null)
                return string.Empty;
            TextRef textref = (TextRef)def.Value;
            string stError;
            string stText = TLH.LoadText(def.DefSyn.Pos.ProjectHandle, textref.TextlistName, textref.Id, out stError);
            return stText ?? textref.Id;
        }
        
        /// <summary>
        /// The value must be a pair of strings, passed to IPH.LoadIcon as its first and second
        /// arguments. If no icon loads, the built-in Module.ico is returned at the given default
        /// size.
        /// </summary>
        public static Icon LoadIcon(IDef def, int iDefaultWidth, int iDefaultHeight)
        {
            Pair<string, string> plPath = (Pair<string, string>)def.Value;
            string stError;
            Icon ic = IPH.LoadIcon(def.DefSyn.Pos.ProjectHandle, plPath.first, plPath.second, out stError);
            return ic ?? new Icon(MiscHelpers.LoadIcon("Module.ico"), iDefaultWidth, iDefaultHeight);
        }

        /// <summary>
        /// Uses the same matching rule as the three-argument GetSec, with the target test evaluated
        /// last.
        /// </summary>
        public static ISec FindSec(IEnumerable<IEntry> entries, string stName, string stTarget)
        {
            return (ISec)Fun.Find(
                delegate(IEntry e)
                {
                    ISec s = e as ISec;
                    return s != null
                        && (GenH.StrEqCI(stName, s.SecSyn.Name)
                            || (s.SecSyn is EntrySynPrefixWrapper // kind of a hack because 'name' property doesn't really fit into OO hierarchy
                                && GenH.StrEqCI(StandardExtension.SPrefix + "." + stName, s.SecSyn.Name)))
                        && GenH.StrEqCI(stTarget, s.SecSyn.Target);
                }, entries);
        }
        
        public static ISec FindSec(IMDecl mdcl, string stName, string stTarget)
        {
            return FindSec(Fun.Cast<IEntry>(mdcl.Sections), stName, stTarget);
        }
	}
	#endregion

	#region Specs

	/// <summary>
	/// Declaration specification holding the section specs, the extension declaration creators and
	/// a check delegate. The constructor rejects null arguments and null elements with
	/// ArgumentNullException.
	/// </summary>
	class DeclSpec : IDeclSpec
	{
		public DeclSpec(CheckDecl check, IEnumerable<ISecSpec> specs, IEnumerable<IExtensionDeclCreator> extDeclCreators)
		{
			if (check == null || specs == null || extDeclCreators == null
				|| Fun.Exists(specs, delegate(ISecSpec s) { return s == null; })
				|| Fun.Exists(extDeclCreators, delegate(IExtensionDeclCreator e) { return e == null; }))
			{
				throw new ArgumentNullException("DeclSpec");
			}
			m_check = check;
			m_specs = ListH.Create(specs);
			m_extDeclCreators = ListH.Create(extDeclCreators);
		}

		private CheckDecl m_check;

		public IList<ISecSpec> SecSpecs
		{
			get { return m_specs; }
		}

		private List<ISecSpec> m_specs;

		/// <summary>
		/// Checking is handed entirely to the delegate given at construction.
		/// </summary>
		public bool Check(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull)
		{
			return m_check(args, mdcl, mdclFull);
		}

		public IList<IExtensionDeclCreator> DeclCreators
		{
			get { return m_extDeclCreators; }
		}
		
		private List<IExtensionDeclCreator> m_extDeclCreators;
	}

	class DeclPrefixSpec : DeclSpec
	{
		public DeclPrefixSpec(CheckDecl check, IEnumerable<ISecSpec> specs, IEnumerable<IExtensionDeclCreator> extDeclCreators)
			: base(check, specs, extDeclCreators)
		{
		}
	}

	/// <summary>
	/// Specification for entries inserted under the parent section named by ParentSecPath. The
	/// specs list is stored as passed, so later changes made to it by the caller show through
	/// EntrySpecs.
	/// </summary>
	class InsertsDeclSpec : IInsertDeclSpec
	{
		public InsertsDeclSpec(CheckDecl check, IList<IEntrySpec> specs, string stParSecPath)
		{
			if (check == null || specs == null || stParSecPath == null
				|| Fun.Exists(specs, delegate(IEntrySpec s) { return s == null; }))
			{
				throw new ArgumentNullException("DefaultsDeclSpec");
			}
			m_check = check;
			m_specs = specs;
			m_stParSecPath = stParSecPath;
		}

		private CheckDecl m_check;
		private IList<IEntrySpec> m_specs;
		private string m_stParSecPath;

		public bool Check(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull)
		{
			return m_check(args, mdcl, mdclFull);
		}
		public IList<IEntrySpec> EntrySpecs
		{
			get { return m_specs; }
		}
		
		public string ParentSecPath
		{
			get { return m_stParSecPath; }
		}
	}

	/// <summary>
	/// Base specification for one entry: its name, whether it is required and which modifiers it
	/// accepts. A null or empty name, or a null modifier list, throws ArgumentException. The
	/// shorter constructor allows no modifiers.
	/// </summary>
	class EntrySpec : IEntrySpec
	{
		public EntrySpec(string stName, bool bIsMandatory, IList<string> allowedModifiers)
		{
			if (string.IsNullOrEmpty(stName) || allowedModifiers == null)
			{
				throw new ArgumentException("EntrySpec");
			}
			m_stName = stName;
			m_bIsMandatory = bIsMandatory;
			m_allowedModifiers = allowedModifiers;
		}
		public EntrySpec(string stName, bool bIsMandatory)
			: this(stName, bIsMandatory, new List<string>())
		{
		}
		
		public string Name
		{
			get { return m_stName; }
		}
		private string m_stName;
		
		public bool IsMandatory
		{
			get { return m_bIsMandatory; }
		}
		
		private bool m_bIsMandatory;

		public IList<string> AllowedModifiers
		{
			get { return m_allowedModifiers; }
		}

		private IList<string> m_allowedModifiers;
	}

	/// <summary>
	/// Presents another entry spec under a prefixed name. Its members are explicit interface
	/// implementations, so they can be reached only through IEntrySpec.
	/// </summary>
	class EntrySpecPrefixWrapper : IEntrySpec
	{
		public EntrySpecPrefixWrapper(IEntrySpec ent, string stPrefix)
		{
			m_ent = ent;
			m_stPrefix = stPrefix;
		}

		string IEntrySpec.Name
		{
			get
			{
				// With prefix "P" and name "Page", the name becomes "P.Page". An empty prefix
				// leaves the name unchanged.
				return m_stPrefix != string.Empty ? m_stPrefix + "." + m_ent.Name : m_ent.Name;
			}
		}
		
		private IEntrySpec m_ent;

		bool IEntrySpec.IsMandatory
		{
			get { return m_ent.IsMandatory; }
		}

		IList<string> IEntrySpec.AllowedModifiers
		{
			get { return m_ent.AllowedModifiers; }
		}

		private string m_stPrefix;
	}

	/// <summary>
	/// Adds the wrapped definition's value type to the prefixed name.
	/// </summary>
	class DefSpecPrefixWrapper : EntrySpecPrefixWrapper, IDefSpec
	{
		public DefSpecPrefixWrapper(IDefSpec def, string stPrefix)
			: base(def, stPrefix)
		{
			m_def = def;
		}
		
		public IDefType Type
		{
			get { return m_def.Type; }
		}
		
		private IDefSpec m_def;
	}
	
	/// <summary>
	/// Forwards target, child specs and checking to the wrapped section spec. Only the section's
	/// own name gets the prefix; the child entry specs are returned unchanged.
	/// </summary>
	class SecSpecPrefixWrapper : EntrySpecPrefixWrapper, ISecSpec
	{
		public SecSpecPrefixWrapper(ISecSpec sec, string stPrefix)
			: base(sec, stPrefix)
		{
			m_sec = sec;
		}

		public bool HasTarget
		{
			get { return m_sec.HasTarget; }
		}

		public IList<IEntrySpec> EntrySpecs
		{
			get { return m_sec.EntrySpecs; }
		}

		public bool Check(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
		{
			return m_sec.Check(args, mdcl, mdclFull, sec, secFull);
		}
		
		private ISecSpec m_sec;
	}
	
	/// <summary>
	/// Section specification. The entry specs must be non-null and contain no nulls, and the
	/// checker must be non-null; otherwise ArgumentNullException is thrown.
	/// </summary>
	class SecSpec : EntrySpec, ISecSpec
	{
		public SecSpec(string stName, bool bIsMandatory, IList<string> allowedModifiers, bool bHasTarget, IEnumerable<IEntrySpec> entries, SectionChecker checkEntries)
			: base(stName, bIsMandatory, allowedModifiers)
		{
			if (entries == null || Fun.Exists(entries, delegate(IEntrySpec es) { return es == null; }) || checkEntries == null)
			{
				throw new ArgumentNullException("SecSpec");
			}
			m_bHasTarget = bHasTarget;
			m_entries = ListH.Create(entries);
			m_checkEntries = checkEntries;
		}
		public SecSpec(string stName, bool bIsMandatory, bool bHasTarget, IEnumerable<IEntrySpec> entries, SectionChecker check)
			: this(stName, bIsMandatory, new List<string>(), bHasTarget, entries, check)
		{
		}
		
		public bool HasTarget
		{
			get { return m_bHasTarget; }
		}
		
		private bool m_bHasTarget;

		public IList<IEntrySpec> EntrySpecs
		{
			get { return m_entries; }
		}

		private List<IEntrySpec> m_entries;

		/// <summary>
		/// Passes both the declaration and section as written and their merged forms to the checker
		/// delegate.
		/// </summary>
		public bool Check(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull, ISec sec, ISec secFull)
		{
			return m_checkEntries(args, mdcl, mdclFull, sec, secFull);
		}

		private SectionChecker m_checkEntries;
	}

	class DefSpec : EntrySpec, IDefSpec
	{
		public DefSpec(string stName, bool bIsMandatory, IList<string> allowedModifiers, IDefType dt)
			: base(stName, bIsMandatory, allowedModifiers)
		{
			if (dt == null)
			{
				throw new ArgumentNullException("DefSpec");
			}
			m_dt = dt;
		}
		public DefSpec(string stName, bool bIsMandatory, IDefType dt)
			: this(stName, bIsMandatory, new List<string>(), dt)
		{
		}
		
		public IDefType Type
		{
			get { return m_dt; }
		}
		
		private IDefType m_dt;
	}

	/// <summary>
	/// Definition whose value is a variable path into the module's function block. Go-to-definition
	/// resolves that path to the variable's source position.
	/// </summary>
	class DefSpecFBVar : EntrySpec, IDefSpec, IGotoDefinition
	{
		public DefSpecFBVar(string stName, bool bIsMandatory, IList<string> allowedModifiers)
			: base(stName, bIsMandatory, allowedModifiers)
		{
		}

		public DefSpecFBVar(string stName, bool bIsMandatory)
			: this(stName, bIsMandatory, new List<string>())
		{
		}

		public IDefType Type
		{
			get { return DTVarPath.Instance; }
		}

		/// <summary>
		/// Each step returns null when its lookup fails. The token is tested against the path text
		/// in upper invariant case, so token "xval" passes for path "inst.xVal". The variable is
		/// then searched in all sections of the block that implements the declaration.
		/// </summary>
		public ISourcePos GetDefinitionPos(IMTokenId idTok, IEntry2 ent, IMDecl declMd)
		{
			IDef d = ent as IDef;
			if (d == null)
			{
				return null;
			}
			IInstanceAccess varPath = d.Value as IInstanceAccess;
			if (varPath == null)
			{
				return null;
			}
			// search only if idTok is part of varPath
			if (varPath.ToString().ToUpperInvariant().Contains(idTok.Name.ToUpperInvariant()) == false)
			{
				return null;
			}
			IDecl declFB = declMd.ImplementedBy;
			if (declFB == null)
			{
				return null;
			}
			IVar variable = CompileInfo.FindVar(CompileInfo.Singleton, declFB, CompileInfo.EVarSection.All, varPath);
			if (variable == null)
			{
				return null;
			}
			return variable.Pos;
		}
	}
	
	/// <summary>
	/// Definition whose value lists visualizations. Go-to-definition opens the visualization named
	/// by the token.
	/// </summary>
	class DefSpecVisuList : EntrySpec, IDefSpec, IGotoDefinition
	{
		public DefSpecVisuList(string stName, bool bIsMandatory, IList<string> allowedModifiers)
			: base(stName, bIsMandatory, allowedModifiers)
		{
		}

		public DefSpecVisuList(string stName, bool bIsMandatory)
			: this(stName, bIsMandatory, new List<string>())
		{
		}

		public IDefType Type
		{
			get { return DTVisuList.Instance; }
		}

		/// <summary>
		/// The visualization is looked up from the function block and the token name. The returned
		/// position is the visualization object itself, built with position argument -1.
		/// </summary>
		public ISourcePos GetDefinitionPos(IMTokenId idTok, IEntry2 ent, IMDecl declMd)
		{
			IDef d = ent as IDef;
			if (d == null)
			{
				return null;
			}
			IDecl declFB = declMd.ImplementedBy;
			if (declFB == null)
			{
				return null;
			}
			VisuRef v = VisuRef.FromFBDecl(declFB, idTok.Name);
			IVisualObject4 vObj = VisuH.FindVisu(v);
			if (vObj == null)
			{
				return null;
			}
			SourcePosC srcPos = new SourcePosC(vObj.MetaObject.ProjectHandle, vObj.MetaObject.ObjectGuid, -1);
			return srcPos;
		}
	}

	/// <summary>
	/// Definition whose value is an image, stored as a pair of strings.
	/// </summary>
	class DefSpecImage : EntrySpec, IDefSpec, IGotoDefinition
	{
		public DefSpecImage(string stName, bool bIsMandatory, IList<string> allowedModifiers)
			: base(stName, bIsMandatory, allowedModifiers)
		{
		}

		public DefSpecImage(string stName, bool bIsMandatory)
			: this(stName, bIsMandatory, new List<string>())
		{
		}

		public IDefType Type
		{
			get { return DTImage.Instance; }
		}

		/// <summary>
		/// The value's first string names an image pool object in the function block's project, and
		/// the second is an entry ID inside it. The runtime type test guards the cast, so a value
		/// of another type returns null instead of throwing.
		/// </summary>
		public ISourcePos GetDefinitionPos(IMTokenId idTok, IEntry2 ent, IMDecl declMd)
		{
			IDef d = ent as IDef;
			if (d == null)
			{
				return null;
			}
			IDecl declFB = declMd.ImplementedBy;
			if (declFB == null)
			{
				return null;
			}
			// typecast to Pair invalidates, if design of special attribute type DTImage changes
			if (typeof(Pair<string, string>).IsAssignableFrom(d.Value.GetType()) == false)
			{
				return null;
			}
			Pair<string, string> plPath = (Pair<string, string>)d.Value;
			string stImageFolder = plPath.first;
			string stCommandID = plPath.second;
			IMetaObjectStub imos = IPH.FindByName(declFB.Pos.ProjectHandle, stImageFolder);
			if (imos == null)
			{
				return null;
			}
			long ulid = IPH.CreatePos(imos, stCommandID);
			long lComb = PositionHelper.CombinePosition(ulid, 0);
			SourcePosC srcPos = new SourcePosC(imos.ProjectHandle, imos.ObjectGuid, lComb);
			return srcPos;
		}

		private const long IDMASK = 0xFFFF0000;
	}

	/// <summary>
	/// Definition whose value is a TextRef into a text list.
	/// </summary>
	class DefSpecText : EntrySpec, IDefSpec, IGotoDefinition
	{
		public DefSpecText(string stName, bool bIsMandatory, IList<string> allowedModifiers)
			: base(stName, bIsMandatory, allowedModifiers)
		{
		}

		public DefSpecText(string stName, bool bIsMandatory)
			: this(stName, bIsMandatory, new List<string>())
		{
		}

		public IDefType Type
		{
			get { return DTText.Instance; }
		}

		/// <summary>
		/// Finds the text list by name in the function block's project and builds a position for
		/// the referenced ID inside it, combined with 0. It returns null if any step fails.
		/// </summary>
		public ISourcePos GetDefinitionPos(IMTokenId idTok, IEntry2 ent, IMDecl declMd)
		{
			IDef d = ent as IDef;
			if (d == null)
			{
				return null;
			}
			IDecl declFB = declMd.ImplementedBy;
			if (declFB == null)
			{
				return null;
			}
			TextRef txtRef = d.Value as TextRef;
			if (txtRef == null)
			{
				return null;
			}
			string stTextlist = txtRef.TextlistName;
			IMetaObjectStub textlist = TLH.FindByName(declFB.Pos.ProjectHandle, stTextlist);
			if (textlist == null)
			{
				return null;
			}
			string stID = txtRef.Id;
			long oPos = TLH.CreatePos(textlist, stID);
			long lComb = PositionHelper.CombinePosition(oPos, 0);
			SourcePosC srcPos = new SourcePosC(textlist.ProjectHandle, textlist.ObjectGuid, lComb);
			return srcPos;
		}
		public static long ROWMASK = 0xFFFF0000;
	}
	
	/// <summary>
	/// Definition whose value is a qualified identifier naming another declaration.
	/// </summary>
	class DefSpecDecl : EntrySpec, IDefSpec, IGotoDefinition
	{
		public DefSpecDecl(string stName, bool bIsMandatory, IList<string> allowedModifiers)
			: base(stName, bIsMandatory, allowedModifiers)
		{
		}

		public DefSpecDecl(string stName, bool bIsMandatory)
			: this(stName, bIsMandatory, new List<string>())
		{
		}

		public IDefType Type
		{
			get { return DTQId.Instance; }
		}

		/// <summary>
		/// Resolves the DPath text relative to this module declaration's project and object, then
		/// returns the found declaration's position, or null if it is not found.
		/// </summary>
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
			IDecl declFB = CompileInfo.Singleton.FindDeclaration(declMd.DeclSyn.Pos.ProjectHandle, 
				declMd.DeclSyn.Pos.ObjectGuid, dpFB.ToString());
			if(declFB == null)
			{
				return null;
			}
			return declFB.Pos;
		}
	}
	
	#endregion

	/// <summary>
	/// Shared value type for text definitions, reached through Instance.
	/// </summary>
	class DTText : IDefTypeText
	{
		public static DTText Instance
		{
			get { return s_inst; }
		}

		public string DisplayName
		{
			get { return Strings.MSpec_Type_TextId; }
		}

		/// <summary>
		/// Accepts exactly a text list identifier, a ".", a text ID identifier and then the end of
		/// input. For "TL.Greeting", this gives TextRef("TL", "Greeting"). On any failure, val is
		/// null and the method returns false.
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
    /// Reference to one text by text list name and ID. Both must be non-null, and neither changes
    /// after construction.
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
