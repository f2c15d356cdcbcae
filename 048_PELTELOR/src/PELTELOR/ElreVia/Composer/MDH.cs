/*
 * Static helpers over module declarations. GetTransitiveClosure walks the Imports chain and merges
 * sections from the root of the chain down to the given declaration; at each level Update lets the
 * more derived sections replace or extend what they inherit. The other members search entry lists
 * case-insensitively by name, target or path, and several of them also accept names carrying the
 * standard extension prefix. The rest read definition values with or without defaults, wrap
 * CompileInfo variable lookups, and load texts and icons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
    public static class MDH
    {
        public static IMDecl GetTransitiveClosure(IMDecl mdcl)
        {
            List<IMDecl> mds = new List<IMDecl>();
            // Collects the chain starting at mdcl. If C imports B and B imports A, the list is [C,
            // B, A], and its last element is the root, which imports nothing.
            for (IMDecl md = mdcl; md != null; md = md.Imports)
                mds.Add(md);

            int iCount = mds.Count;
            IMDecl mdRootClass = mds[iCount - 1];
            IEnumerable<IEntry> ens = Fun.Cast<IEntry>(mdRootClass.Sections);
            // Applies the levels from the root outwards: A's sections are updated by B's, then
            // that result by C's, so the most derived declaration wins.
            for (int i = iCount - 2; i >= 0; i--) {
                ens = Update(ens, Fun.Cast<IEntry>(mds[i].Sections));
            }
            // The result keeps mdcl's syntax and Imports, but takes the implementing declaration
            // from the nearest level that has one.
            return new MDecl(mdcl.DeclSyn, GetFB(mdcl), mdcl.Imports, Fun.Cast<ISec>(ens));
        }
        
        /// <summary>
        /// Returns the first ImplementedBy found while walking up the Imports chain from mdcl.
        /// </summary>
        public static IDecl GetFB(IMDecl mdcl)
        {
            if (mdcl.ImplementedBy != null)
                return mdcl.ImplementedBy;
            
            return GetFB(mdcl.Imports);
        }
        
        /// <summary>
        /// Merges derived entries ds into base entries bs. A derived section marked UPDATE or HIDE
        /// replaces the base section with the same name and target, and their entries are merged
        /// recursively. A derived definition replaces the base definition of the same name. Other
        /// derived sections and unmatched definitions are appended after the base entries.
        /// </summary>
        private static IEnumerable<IEntry> Update(IEnumerable<IEntry> bs, IEnumerable<IEntry> ds)
        {
            // Keyed by section name and target, compared with StrPairEqCmp.Instance. Two derived
            // UPDATE/HIDE sections with the same key, or two derived definitions whose names
            // differ only in case, make Dictionary.Add throw.
            Dictionary<Pair<string, string>, ISec> updateSecs = new Dictionary<Pair<string, string>, ISec>(StrPairEqCmp.Instance);
            List<ISec> additionalSecs = new List<ISec>();
            Dictionary<string, IDef> defineDefs = new Dictionary<string, IDef>(StringComparer.InvariantCultureIgnoreCase);
            foreach (IEntry en in ds)
            {
                IEntrySyn enSyn = en.EntrySyn;
                if(en is ISec) {
                    ISec s = (ISec)en;
                    if(HasUpdateOrHide(enSyn))
                        updateSecs.Add(NameTargetPair(s), s);
                    else
                        additionalSecs.Add(s);
                }
                else
                    defineDefs.Add(enSyn.Name, (IDef)en);
            }

            List<IEntry> ens = new List<IEntry>();
            foreach (IEntry en in bs)
            {
                IEntry enN;
                ISec s = en as ISec;
                ISec sUpdate;
                IDef dUpdate;

                // The merged section takes the derived section's syntax but keeps the Spec of the
                // base entry. A derived UPDATE or HIDE section that matches no base section does
                // not appear in the result.
                if(s != null && updateSecs.TryGetValue(MDH.NameTargetPair(s), out sUpdate)) {
                        enN = new Sec(sUpdate.SecSyn
                                     ,Update(s.Entries, sUpdate.Entries)
                                     ,(en as IEntry2).Spec
                                     );
                }
                else if (s == null && defineDefs.TryGetValue(en.EntrySyn.Name, out dUpdate))
                {
                    // Removing the matched name leaves only unmatched derived definitions to
                    // append below, so a replacement is not also appended.
                    defineDefs.Remove(en.EntrySyn.Name);
                    enN = dUpdate;
                }
                else
                    enN = en;

                ens.Add(enN);
            }
            // Plain derived sections are appended first, then the leftover derived definitions in
            // the dictionary's enumeration order.
            ens.AddRange(Fun.Cast<IEntry>(additionalSecs));
            ens.AddRange(Fun.Cast<IEntry>(defineDefs.Values));
            return ens;
        }

        private static Pair<string, string> NameTargetPair(ISec s)
        {
            return Fun.Pair(s.SecSyn.Name, s.SecSyn.Target);
        }
        
        public static bool HasModifier(IEntrySyn syn, params string[] mods)
        {
            return HasModifier(syn.Modifiers, mods);
        }
        /// <summary>
        /// True if any modifier equals any of mods, ignoring case; an empty mods array gives false.
        /// </summary>
        public static bool HasModifier(this IEnumerable<string> modifiers, params string[] mods)
        {
            return Fun.Exists(modifiers, st => Fun.Exists(mods, stMod => GenH.StrEqCI(stMod, st)));
        }
        
        public static bool HasUpdateOrHide(IEntrySyn syn)
        {
            return HasUpdateOrHide(syn.Modifiers);
        }
        public static bool HasUpdateOrHide(IEnumerable<string> modifiers)
        {
            return MDH.HasModifier(modifiers, "UPDATE", "HIDE");
        }
        
        /// <summary>
        /// Returns the pointed-to type for a pointer type, and null for any other type or for a
        /// null t.
        /// </summary>
        public static IIECType DeRef(IIECType t)
        {
            IIECPointerType ptr = t as IIECPointerType;
            if (ptr == null)
                return null;
            return ptr.Base;
        }

        /// <summary>
        /// Limited to input variables; FindAnyVar below searches all sections with the same library
        /// info.
        /// </summary>
        public static IVar FindInputVar(ICompileInfo ci, IDecl dclFB, IInstanceAccess varPath)
        {
            return CompileInfo.FindVar(ci, dclFB, CompileInfo.EVarSection.Input, varPath, MDecls.GetLibInfoFromCI(ci));
        }

        public static IVar FindAnyVar(ICompileInfo ci, IDecl dclFB, IInstanceAccess varPath)
        {
            return CompileInfo.FindVar(ci, dclFB, CompileInfo.EVarSection.All, varPath, MDecls.GetLibInfoFromCI(ci));
        }
        
        public static IList<Pair<IDecl,IVar>> FindInputVarP(ICompileInfo ci, IDecl dclFB, IInstanceAccess varPath)
        {
            return CompileInfo.FindVarP(ci, dclFB, CompileInfo.EVarSection.Input, varPath, MDecls.GetLibInfoFromCI(ci));
        }

        public static ISec GetSec(IMDecl mdcl, string stName)
        {
            return GetSec(Fun.Cast<IEntry>(mdcl.Sections), stName);
        }
        
        /// <summary>
        /// Returns every section whose name matches, whatever its target. Unlike GetSec, it does
        /// not match prefixed names.
        /// </summary>
        public static IEnumerable<ISec> GetSecs(IEnumerable<IEntry> entries, string stName)
        {
            return Fun.Cast<ISec>(Fun.Filter(e => {
                                                ISec s = e as ISec;
                                                return s != null && GenH.StrEqCI(stName, s.SecSyn.Name);
                                             }, entries));
        }
        
        /// <summary>
        /// Keeps the entries whose syntax object is of synType or derives from it.
        /// </summary>
        public static IEnumerable<IEntry> GetEntsOfEntrySynType(IEnumerable<IEntry> entries, Type synType)
        {
            return Fun.Cast<IEntry>(Fun.Filter(e => {
                                                return synType.IsAssignableFrom(e.EntrySyn.GetType());
                                             }, entries));
        }
        
        /// <summary>
        /// Matches only sections whose target equals the empty string, ignoring case.
        /// </summary>
        public static ISec GetSec(IEnumerable<IEntry> entries, string stName)
        {
            return GetSec(entries, stName, "");
        }
        /// <summary>
        /// The first matching section in order wins. A wrapped section also matches when its name
        /// is the standard prefix, a dot and stName.
        /// </summary>
        public static ISec GetSec(IEnumerable<IEntry> entries, string stName, string stTarget)
        {
            return (ISec)Fun.Find(e => {
                ISec s = e as ISec;
                return s != null
                       && GenH.StrEqCI(stTarget, s.SecSyn.Target)
                       && (GenH.StrEqCI(stName, s.SecSyn.Name)
                           || (s.SecSyn is EntrySynPrefixWrapper && GenH.StrEqCI(StandardExtension.SPrefix + "." + stName, s.SecSyn.Name))
                          );
                }
               , entries);
        }

        public static T GetDefOptVal<T>(ISec sec, string stName, T defVal)
        {
            return GetDefOptVal(GetDef(sec, stName), defVal);
        }
        /// <summary>
        /// The stored value is cast to T, so a value of another type throws InvalidCastException
        /// instead of falling back. defVal is used only when the definition is absent.
        /// </summary>
        public static T GetDefOptVal<T>(IDef defOpt, T defVal)
        {
            if (defOpt != null)
                return (T)defOpt.Value;
            return defVal;
        }

        /// <summary>
        /// Unlike GetDefOptVal, there is no fallback when the definition is absent.
        /// </summary>
        public static T GetDefVal<T>(this ISec sec, string stName)
        {
            return (T)GetDef(sec, stName).Value;
        }

        public static IDef GetDef(ISec sec, string stName)
        {
            return GetDef(sec.Entries, stName);
        }
        public static IDef GetDef(IEnumerable<IEntry> entries, string stName)
        {
            return (IDef)Fun.Find(e => { 
                IDef d = e as IDef; 
                return    d != null 
                      && (   GenH.StrEqCI(stName, d.DefSyn.Name) 
                          || (d.DefSyn is EntrySynPrefixWrapper && GenH.StrEqCI(StandardExtension.SPrefix + "." + stName, d.DefSyn.Name))
                         );
                }
               ,entries);
        }
        
        public static IEnumerable<IEntry> FindByPath(this IMDecl mdcl, params string[] path)
        {
            return FindByPath(Fun.Cast<IEntry>(mdcl.Sections), path);
        }
        /// <summary>
        /// Components are matched one level at a time. ("Visu", "Page") finds entries named Page
        /// inside every section named Visu, and a component "Sec:T" also requires target T.
        /// </summary>
        public static IEnumerable<IEntry> FindByPath(IEnumerable<IEntry> entries, params string[] path)
        {
            List<IEntry> result = new List<IEntry>();
            FindByPath(entries, new DPath(path), result);
            return result;
        }
        private static void FindByPath(IEnumerable<IEntry> entries, DPath path, List<IEntry> result)
        {
            // An empty path matches nothing.
            if (path.NumComponents == 0)
                return;
            if (path.NumComponents == 1)
            {
                foreach (var e in entries)
                    if (PathComponentMatches(path[0], e.EntrySyn))
                        result.Add(e);
            }
            else
            {
                // Only sections can lead deeper; a definition that matches an inner component is
                // skipped.
                foreach (var e in entries)
                {
                    ISec s = e as ISec;
                    if (s != null && PathComponentMatches(path[0], e.EntrySyn))
                        FindByPath(s.Entries, DPath.SubPath(path, 1), result);
                }
            }
        }
        private static bool PathComponentMatches(string stPathCmp, IEntrySyn e)
        {
            // A component with more than one colon is rejected with ArgumentException.
            string[] comps = stPathCmp.Split(':');
            if (comps.Length < 1 || comps.Length > 2)
                throw new System.ArgumentException("Invalid declaration path");
            
            ISecSyn s = e as ISecSyn;
            // A two-part component matches only sections, since s is null for any other entry.
            return (   GenH.StrEqCI(comps[0], e.Name)
                    || (s is EntrySynPrefixWrapper && GenH.StrEqCI(StandardExtension.SPrefix + "." + comps[0], e.Name))
                   )
                && (   comps.Length != 2
                    || (s != null && GenH.StrEqCI(comps[1], s.Target)));
        }

        /// <summary>
        /// Returns an empty string for a missing definition, and the text id when TLH.LoadText
        /// returns null.
        /// </summary>
        public static string LoadText(IDef def)
        {
            if (def == null)
                return string.Empty;
            // The value must be a TextRef, as DTText.Parse produces.
            TextRef tr = (TextRef)def.Value;
            string _999;
            var st = TLH.LoadText(def.DefSyn.Pos.ProjectHandle, tr.TextlistName, tr.Id, out _999);
            if(st == null)
                return tr.Id;
            return st;
        }
        /// <summary>
        /// def must be non-null and hold a Pair&lt;string, string&gt;. If IPH.LoadIcon returns
        /// null, Module.ico is loaded at the given default size instead.
        /// </summary>
        public static System.Drawing.Icon LoadIcon(IDef def, int iDefaultWidth, int iDefaultHeight)
        {
            Pair<string, string> pair = (Pair<string, string>)def.Value;
            string _999;
            var st = IPH.LoadIcon(def.DefSyn.Pos.ProjectHandle, pair.first, pair.second, out _999);
            if(st == null)
                return new System.Drawing.Icon(MiscHelpers.LoadIcon("Module.ico"), iDefaultWidth, iDefaultHeight);
            return st;
        }

        /// <summary>
        /// Same matching as the three-argument GetSec, with the name test applied before the target
        /// test.
        /// </summary>
        public static ISec FindSec(IEnumerable<IEntry> entries, string stName, string stTarget)
        {
            return (ISec)Fun.Find(e => { 
                ISec s = e as ISec; 
                if (s != null) { 
                    return (   GenH.StrEqCI(stName, s.SecSyn.Name) 
                            || (s.SecSyn is EntrySynPrefixWrapper && GenH.StrEqCI(StandardExtension.SPrefix + "." + stName, s.SecSyn.Name))
                           ) 
                           && GenH.StrEqCI(stTarget, s.SecSyn.Target);
                }
                return false;
                }
               ,entries);
        }

        public static ISec FindSec(this IMDecl mdcl, string stName, string stTarget)
        {
            return FindSec(Fun.Cast<IEntry>(mdcl.Sections), stName, stTarget);
        }
    }
}
