using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using System.Drawing;
using Token = PELTELOR.ElreVia.Controls.Controls.Token;


namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// Handles the Declaration Intellisense, which pops up if you position your mouse on a 
    /// certain word in the declaration editor (shows a pin there, and a tooltip with more information
    /// if you wait a little) or if you enter a cerftain section keyword in the declaration editor.
    /// </summary>
    public class DeclIntelliSense
    {

        /// <summary>
        /// for GetSpecData: Helper class for searching the sections for a specific keyword/key
        /// </summary>
        private Dictionary<string, IList<Pair<IEntrySpec, IntelliSenseItem>>> m_itemsSections = null;

        /// <summary>
        /// for GetSpecData: Helper class for searching the sections for certain keywords (definitions, ...)
        /// </summary>
        private Dictionary<string, ISecSpec> m_Sections = null;

        /// <summary>
        /// List of IntelliSenseItems for all definitions contained in all top level sections
        /// </summary>
        private List<IntelliSenseItem> m_itemsSectionsToplevel = null;

        /// <summary>
        /// List of IntelliSenseItems for all definitions contained in the module section
        /// </summary>
        private List<IntelliSenseItem> m_itemsModuleDecl = null;
        private List<IntelliSenseItem> m_itemsAllKeywords = null;

        private Fun1<bool, IModuleDeclObject> m_getObj;
        private int m_nProj;

        ///<summary> Creates and populates everything that is needed to provide an IntelliSense for the decleration editor</summary>
        public void Initialize(Fun1<bool, IModuleDeclObject> getObj)
        {
            m_getObj = getObj;

            // The project handle is read once here, and every later helper lookup uses it.
            m_nProj = getObj(false).MetaObject.ProjectHandle;

            //Setup dictionary
            m_itemsSections = new Dictionary<string, IList<Pair<IEntrySpec, IntelliSenseItem>>>();
            m_Sections = new Dictionary<string, ISecSpec>();
            //--------------------

            //Keyword lists: watch out for double entries!
            m_itemsModuleDecl = new List<IntelliSenseItem>();
            m_itemsModuleDecl.Add(new IntelliSenseItem(MiscHelpers.LoadIcon("Module.ico"), TokenMarker.ST_IMPLEMENTED, TokenMarker.ST_IMPLEMENTED));
            m_itemsModuleDecl.Add(new IntelliSenseItem(MiscHelpers.LoadIcon("Module.ico"), TokenMarker.ST_IMPORTS, TokenMarker.ST_IMPORTS));

            //Create items for all the section keywords that can be put in the module section or in a specific section, see GetItemsForToken(...)
            m_itemsSectionsToplevel = new List<IntelliSenseItem>();
            m_itemsSectionsToplevel.Add(new IntelliSenseItem(MiscHelpers.LoadIcon("Module.ico"), TokenMarker.ST_MODULE, TokenMarker.ST_MODULE));
            m_itemsSectionsToplevel.Add(new IntelliSenseItem(MiscHelpers.LoadIcon("Module.ico"), TokenMarker.ST_SEC, TokenMarker.ST_SEC));
            //----------------

            //Create a list for all the keywords ...
            m_itemsAllKeywords = new List<IntelliSenseItem>();
            // AddRange copies only the items present now, so this list keeps just IMPLEMENTED,
            // IMPORTS, MODULE and SEC. The per-section items added to m_itemsSectionsToplevel
            // below never appear here.
            m_itemsAllKeywords.AddRange(m_itemsModuleDecl);
            m_itemsAllKeywords.AddRange(m_itemsSectionsToplevel);
            //-------------------

            //Go through all sections (recursively) and create an IntelliSenseItem for everything that is defined there
            var dchain = MDecls.DeclSpecs(GeneratorData.Extensions, false);

            // Null entries in the decl spec chain are skipped.
            foreach (IDeclSpec declspec in dchain)
                if (declspec != null)
                    foreach (ISecSpec sec in declspec.SecSpecs)
                    {
                        // Items for sections with a target end in " : ", e.g. "SEC Env : ". The
                        // description keeps the bare name "Env".
                        m_itemsSectionsToplevel.Add(new IntelliSenseItem(MiscHelpers.LoadIcon("Module.ico"), TokenMarker.ST_SEC + " " + sec.Name + (sec.HasTarget ? " : " : ""), sec.Name));

                        GetSubsectionItemsRec(sec.Name.ToUpperInvariant(), sec, m_itemsSections, m_Sections);
                    }
            //-------------------------
        }

        /// <summary>
        /// Goes through ISecSpec sec and recursively calls all entries contained in sec. The section path secPath is succesively 
        /// extended and each time an IntelliSenseItem resp. an ISecSpec is appended to itemsDic, resp. secDic accordingly with the 
        /// current section path secPath as the key
        /// </summary>
        /// <param name="secPath">section path</param>
        /// <param name="sec">ISecSpec represented by the section path secPath</param>
        /// <param name="itemsDic">contains for: key:= the current section path secPath; value:= list of IntelliSesnseItems</param>
        /// <param name="secDic">contains for: key:= the current section path secPath; value:= the ISecSpec reprsented by the current section path</param>
        public void GetSubsectionItemsRec(string secPath, ISecSpec sec
                , IDictionary<string, IList<Pair<IEntrySpec, IntelliSenseItem>>> itemsDic
                , IDictionary<string, ISecSpec> secDic)
        {
            IList<Pair<IEntrySpec, IntelliSenseItem>> list;
            // The existing list is looked up by the bare section name, which equals secPath only
            // for a top-level call. There, a section of the same name registered earlier gets the
            // new entries appended to its list, while secDic keeps the last ISecSpec.
            if (!itemsDic.TryGetValue(sec.Name.ToUpperInvariant(), out list))
                list = new List<Pair<IEntrySpec, IntelliSenseItem>>();

            foreach (IEntrySpec ent in sec.EntrySpecs)
            {
                if (ent is ISecSpec)
                {
                    list.Add(new Pair<IEntrySpec, IntelliSenseItem>(ent, new IntelliSenseItem(MiscHelpers.LoadIcon("Module.ico"), TokenMarker.ST_SEC + " " + (ent as ISecSpec).Name + ((ent as ISecSpec).HasTarget ? " : " : ""), (ent as ISecSpec).Name)));
                    // Nested keys are the upper-cased dotted path, e.g. "ENV" and "ENV.FILES".
                    // Child keys are written before the parent's list is stored at the end.
                    GetSubsectionItemsRec(secPath + "." + (ent as ISecSpec).Name.ToUpperInvariant(), (ISecSpec)ent, itemsDic, secDic);
                }
                else if (ent is IDefSpec)
                    list.Add(new Pair<IEntrySpec, IntelliSenseItem>(ent, new IntelliSenseItem(MiscHelpers.LoadIcon("Module.ico"), (ent as IDefSpec).Name + " := ", (ent as IDefSpec).Name)));
            }

            itemsDic[secPath] = list;
            secDic[secPath] = sec;
        }
        //---------------------

        /// <summary>
        /// Find the current entry/definition specification by searching for the section path, containing the section where 
        /// the caret is positioned, and a possible definition (if there is one) before the caret. If it can determine a possible entry spec 
        /// according to the section path, resp. section path + definition, it loads the online help url for this entry, if there is one, and
        /// gives it back. If the definition has no url, the section and then its parent sections are tried.
        /// </summary>
        /// <param name="syned">control on which to search, according to the caret position</param>
        /// <returns>online help url of current definition/entry specification - possibly null</returns>
        public string FindEntrySpecOnlineHelpUrl(SynEdControl syned)
        {
            string secPath = null;
            string stDef = null;
            string stDefAss = string.Empty;
            bool foundDef = FindDefinitionBeforeCaretLine(syned, out stDef, out stDefAss);
            bool foundSec = FindSectionBeforeCaretIndent(syned, out secPath);

            IList<string> tokensAfterSec;
            if (FindTokensBeforeCaretLine(syned, out tokensAfterSec, TokenMarker.ST_SEC))
            {
                string firstTokenAfterSec = null;
                // Whitespace tokens come back as " ", so blanks are skipped up to the first real
                // token after SEC, which is then appended. Path "ENV" with line "SEC Files" gives
                // "ENV.Files".
                for (int i = 0; string.IsNullOrEmpty(firstTokenAfterSec) && i < tokensAfterSec.Count; i++)
                    firstTokenAfterSec = tokensAfterSec[i].Trim();

                if (!string.IsNullOrEmpty(firstTokenAfterSec))
                {
                    secPath = string.IsNullOrEmpty(secPath) ? firstTokenAfterSec : secPath + "." + firstTokenAfterSec;
                    foundSec = true;
                }
            }


            // Each pass either returns a URL, drops the definition, or shortens secPath through
            // CutLast, which yields null once one segment is left. So the definition is tried
            // first, then its section, then each parent.
            while (secPath != null)
            {
                if (foundSec && secPath != null && !foundDef && stDef == null)
                {
                    ISecSpec S = null;
                    // Keys are upper-cased, so matching ignores case. A path not found as typed is
                    // retried with a "std." prefix, e.g. "Desc" and then "STD.DESC".
                    if (m_Sections.TryGetValue(secPath.ToUpperInvariant(), out S) || m_Sections.TryGetValue(("std." + secPath).ToUpperInvariant(), out S))
                    {
                        //look if we have an URL
                        if (S is IEntrySpec2)
                        {
                            string url = (S as IEntrySpec2).GetOnlineHelpUrl();
                            if (url != null)
                                return url;

                            secPath = CutLast(secPath);
                        }
                        else
                        {
                            //if we are in a section, move to the parent
                            secPath = CutLast(secPath);
                        }
                    }
                    else
                        secPath = CutLast(secPath);
                }
                else if (foundDef && stDef != null)
                {
                    if (foundSec && secPath != null)
                    {
                        IList<Pair<IEntrySpec, IntelliSenseItem>> l = null;
                        if (!m_itemsSections.TryGetValue(secPath.ToUpperInvariant(), out l))
                            m_itemsSections.TryGetValue(("std." + secPath).ToUpperInvariant(), out l);

                        // A default-constructed Pair stands for "no match" and is compared against
                        // below. It also covers a path that has no entry list.
                        Pair<IEntrySpec, IntelliSenseItem> p = new Pair<IEntrySpec, IntelliSenseItem>();
                        if (l != null)
                            p = Fun.Find((Pair<IEntrySpec, IntelliSenseItem> pp) => { return pp.first.Name.StrEqCI(stDef); }, l);

                        if (!p.Equals(new Pair<IEntrySpec, IntelliSenseItem>()) && p.first is IEntrySpec2)
                        {
                            string url = (p.first as IEntrySpec2).GetOnlineHelpUrl();
                            if (url != null)
                                return url;
                        }

                        //if we didn't find a url for the definition, go back to the section
                        stDef = null;
                        // Clearing the definition sends the next pass into the section branch with
                        // the same path. A definition without help thus falls back to its
                        // section's URL.
                        foundDef = false;
                    }
                }

            }
            return null;
        }

        /// <summary>
        /// Helper function for FindEntrySpecOnlineHelpUrl: Cuts the last nested section from the given section path
        /// </summary>
        /// <param name="str">Section path</param>
        /// <returns>The new section path</returns>
        private static string CutLast(string str)
        {
            // Split serves only to see whether a dot exists. "ENV.FILES" gives "ENV"; "ENV" gives
            // null, which ends the caller's loop.
            string[] iecarr = str.Split('.');
            if (iecarr.Length > 1)
                return str.Substring(0, str.LastIndexOf('.'));
            return null;
        }

        /// <summary>
        /// Retrieves all mandatory definitions for a given section path
        /// </summary>
        /// <param name="stSecPath">Section path as a string like "Module.std.DESC"</param>
        /// <returns>All mandatory definitions for the given section</returns>
        public IEnumerable<IEntrySpec> GetMandDefsOfSec(string stSecPath)
        {
        	// A null path and an unknown path both yield an empty sequence, never null.
        	if(stSecPath == null) return new List<IEntrySpec>();

            IList<Pair<IEntrySpec, IntelliSenseItem>> l = null;
            if (!m_itemsSections.TryGetValue(stSecPath.ToUpperInvariant(), out l))
                m_itemsSections.TryGetValue(("std." + stSecPath).ToUpperInvariant(), out l);

            if (l != null)
                return Fun.Filter((IEntrySpec ent) => { return ent.IsMandatory; },
                    Fun.Map((Pair<IEntrySpec, IntelliSenseItem> p) => { return p.first; }, l));

            return new List<IEntrySpec>();
        }

        /// <summary>
        /// According to a token that is typed in the declaration editor, determines the possible keywords that would make sense
        /// at the current position. Depending on the section path before the caret: 
        /// * if we are in the module section: MODULE and SEC are possible
        /// * if we are in any other section: the keywords of the parent section and of the module section are suggested
        /// </summary>
        /// <param name="syned">Control on which the search takes place</param>
        /// <param name="stTok">Current token (section keyword) which is written before the caret</param>
        /// <param name="bFilterForToken">if true, the items are filtered with the current declaration token, i.e. only items that contain the current token in them are returned</param>
        /// <returns>All items that are possible keywords at the current position of the caret</returns>
        public IntelliSenseItem[] GetItemsForToken(SynEdControl syned, string stTok, bool bFilterForToken, out IInputAssistantCategory[] categories, out Guid gdCurSig)
        {
            // Categories start empty and the signature starts as Guid.Empty. Some branches set
            // categories and then return no items, so the categories still reach the caller with
            // an empty list.
            categories = new List<IInputAssistantCategory>().ToArray();
            gdCurSig = Guid.Empty;

            if (stTok == null)
                return new IntelliSenseItem[0];

            string stAfterCaret = string.Empty;
            // A semicolon, a colon or ENDSEC anywhere on the caret line, before or after the
            // caret, suppresses all suggestions.
            if (FindTokensBeforeCaretLine(syned, out stAfterCaret, ";", ":", TokenMarker.ST_ENDSEC))
                return new IntelliSenseItem[0];

            string stSecPath = null;
            // MODULE anywhere on the caret line limits the items to IMPLEMENTED and IMPORTS, while
            // the category offers all four fixed keywords.
            if (FindTokensBeforeCaretLine(syned, out stAfterCaret, TokenMarker.ST_MODULE)) //allow only module-keywords
            {
                categories = Fun.ToArr(Fun.Tuple(new ModuleKeywordsInputCategory[] { new ModuleKeywordsInputCategory(m_itemsAllKeywords) }));
                // Categories are set before this check, so a blank token returns no items but
                // still returns the category.
                if (stTok.Replace(" ", "").Length == 0)
                    return new IntelliSenseItem[0];

                if (bFilterForToken)
                    return new List<IntelliSenseItem>(Fun.Filter((IntelliSenseItem item) => { return item.Text.ToUpperInvariant().Contains(stTok.ToUpperInvariant()); }, m_itemsModuleDecl)).ToArray();
                return m_itemsModuleDecl.ToArray();
            }

            string stDef = null;
            string stDefAss = string.Empty;

            stAfterCaret = string.Empty;
            bool foundDef = FindDefinitionBeforeCaretLine(syned, out stDef, out stDefAss);
            bool foundSec = FindSectionBeforeCaretIndent(syned, out stSecPath);
            // This needs something after SEC on the line. Whitespace counts, since it maps to " ",
            // so "SEC " already sets the flag.
            bool bAfterSecToken = FindTokensBeforeCaretLine(syned, out stAfterCaret, TokenMarker.ST_SEC);
            bAfterSecToken = bAfterSecToken && stAfterCaret != string.Empty;

            if (foundSec && stSecPath != null && !foundDef && stDef == null)//allow all keyowrds of the exact section and only sec and module
            {
                IList<Pair<IEntrySpec, IntelliSenseItem>> l = null;
                if (!m_itemsSections.TryGetValue(stSecPath.ToUpperInvariant(), out l))
                    m_itemsSections.TryGetValue(("std." + stSecPath).ToUpperInvariant(), out l);
                if (l != null)
                {


                    // With dotted input after SEC, the part before the first dot becomes the
                    // access prefix: " Env.Fi" gives "Env", and items are then filtered by "Env"
                    // instead of stTok. Without SEC on the line the text is empty and the prefix
                    // is null.
                    string[] array = stAfterCaret.TrimStart(' ').Split('.');
                    string stAccess = array.Length > 1 ? array[0] : null;


                    categories = Fun.ToArr(Fun.Tuple(new SectionsInputCategory[] { new SectionsInputCategory(m_itemsSectionsToplevel, m_itemsSections, m_itemsAllKeywords, stSecPath) }));
                    // A blank token yields nothing unless a dot has been typed after SEC.
                    if (stTok.Replace(" ", "").Length == 0 && array.Length < 2)
                        return new IntelliSenseItem[0];

                    if (bFilterForToken)
                        return Fun.ToArr(Fun.Map((IntelliSenseItem intelli) => { return PrepareItem(intelli, bAfterSecToken, stAccess); },
                            Fun.Filter((IntelliSenseItem intelli) =>
                            { return stAccess != null ? (intelli.Text.ToUpperInvariant().Contains(stAccess.ToUpperInvariant())) : (intelli.Text.ToUpperInvariant().Contains(stTok.ToUpperInvariant())); },
                                Fun.Map((Pair<IEntrySpec, IntelliSenseItem> p) => { return p.second; }, l))));
                    else
                        return Fun.ToArr(Fun.Map((Pair<IEntrySpec, IntelliSenseItem> p) => { return PrepareItem(p.second, bAfterSecToken, stAccess); }, l));
                }
                return new IntelliSenseItem[0];
            }
            else if (foundDef && stDef != null)
            {
                if (foundSec && stSecPath != null)
                {
                    IList<Pair<IEntrySpec, IntelliSenseItem>> l = null;
                    if (!m_itemsSections.TryGetValue(stSecPath.ToUpperInvariant(), out l))
                        m_itemsSections.TryGetValue(("std." + stSecPath).ToUpperInvariant(), out l);

                    Pair<IEntrySpec, IntelliSenseItem> p = new Pair<IEntrySpec, IntelliSenseItem>();
                    if (l != null)
                        p = Fun.Find((Pair<IEntrySpec, IntelliSenseItem> pp) => { return pp.first.Name.StrEqCI(stDef); }, l);

                    // A definition name that is not declared in the section gives no items.
                    if (p.Equals(new Pair<IEntrySpec, IntelliSenseItem>()))
                        return new IntelliSenseItem[0];

                    List<IntelliSenseItem> defItems = new List<IntelliSenseItem>();
                    // The type items are built before the blank-token check, so categories and
                    // gdCurSig are filled even when no items are returned.
                    AddPossibleDefTypeItems(syned, p, stDefAss, defItems, out categories, out gdCurSig);

                    if (stTok.Replace(" ", "").Length == 0)
                        return new IntelliSenseItem[0];
                    return defItems.ToArray();
                }
            }

            // With foundSec true, this is reached only at top level. The branch above returns
            // whenever a section path is known, and foundSec with a null path means indent 0. A
            // definition found at top level also ends up here.
            if (foundSec) //if we are not in any section => see sec/module keywords.
            {
                string[] array = stAfterCaret.TrimStart(' ').Split('.');
                string stAccess = array.Length > 1 ? array[0] : null;

                categories = Fun.ToArr(Fun.Tuple(new IInputAssistantCategory[] { new SectionsInputCategory(m_itemsSectionsToplevel, m_itemsSections, m_itemsAllKeywords , null)
                                                               , new ModuleKeywordsInputCategory(m_itemsAllKeywords)}));
                if (stTok.Replace(" ", "").Length == 0 && array.Length < 2)
                    return new IntelliSenseItem[0];
                if (bFilterForToken)
                    return Fun.ToArr(Fun.Map((IntelliSenseItem filtItem) => { return PrepareItem(filtItem, bAfterSecToken, stAccess); },
                        Fun.Filter((IntelliSenseItem item) =>
                            {
                                //sec-prefix is not needed at the beginning. so if wee see a sec or a module keyword, show top-level sections instead! 
                                if ((stAccess != null) ? (item.Text.ToUpperInvariant().Contains(stAccess.ToUpperInvariant())) : (item.Text.ToUpperInvariant().Contains(stTok.ToUpperInvariant())))
                                {
                                    // After SEC, the bare SEC and MODULE items are hidden;
                                    // PrepareItem strips the "SEC " prefix from the others.
                                    if (!bAfterSecToken)
                                        return true;
                                    return !TokenMarker.ST_SEC.StrEqCI(item.Text) && !TokenMarker.ST_MODULE.StrEqCI(item.Text);
                                }

                                return false;
                            }, m_itemsSectionsToplevel)));
                else
                    return Fun.ToArr(Fun.Filter((IntelliSenseItem item) => { return bAfterSecToken ? (!TokenMarker.ST_SEC.StrEqCI(item.Text) && !TokenMarker.ST_MODULE.StrEqCI(item.Text)) : true; },
                        Fun.Map((IntelliSenseItem filtItem) => { return PrepareItem(filtItem, bAfterSecToken, stAccess); }, m_itemsSectionsToplevel)));
            }
            return new IntelliSenseItem[0];
        }
        //---------------
        /// <summary>
        /// Removes definition-begin keyword and section-begin keyword tokens from items, if the given <paramref name="stAcc"/> already contains them.
        /// That means, that bAfterSecToken and filtItem.Text.Contains(stAcc) are both true.
        /// </summary>
        /// <param name="filtItem"> item that should be processed</param>
        /// <param name="bAfterSecToken">true, if some code before the caret begins with a definition-begin keyword (or with a section-begin keyword)</param>
        /// <param name="stAcc">a string that is written before the caret like "env" in "Module.std.ENV.FILES" => "FILES" is removed from the given item</param>
        /// <returns>the modified item, or the same item</returns>
        public IntelliSenseItem PrepareItem(IntelliSenseItem filtItem, bool bAfterSecToken, string stAcc)
        {
            // Without a preceding SEC the cached item is returned as is. Otherwise a new item is
            // built, so the shared lists are never altered.
            if (!bAfterSecToken)
                return filtItem;
            string text = filtItem.Text;
            if (stAcc != null)
                text = text.Replace(stAcc + ".", "");
            if (bAfterSecToken)
                text = text.Replace(TokenMarker.ST_SEC + " ", "");
            return new IntelliSenseItem(filtItem.Icon, text, filtItem.Description);

        }

        /// <summary>
        /// Adds more IntelliSenseItems to the IntelliSenseItems of a definition (parameter <paramref name="p"/>). 
        /// Depending on what type the definion is, additional items will be added
        /// </summary>
        /// <param name="syned">Control on which the search takes place</param>
        /// <param name="p">Pair containing the entry/definition specification and the IntelliSense item that is pointing to this entry spec</param>
        /// <param name="stInp">First token beginning after the definition-begin keyword</param>
        /// <param name="defItems">List where the items are added to</param>
        public void AddPossibleDefTypeItems(SynEdControl syned, Pair<IEntrySpec, IntelliSenseItem> p, string stInp, IList<IntelliSenseItem> defItems, out IInputAssistantCategory[] categories, out Guid gdCurSig)
        {
            categories = new List<IInputAssistantCategory>().ToArray();
            gdCurSig = Guid.Empty;

            // Items are produced only when the editor's parent is an MDeclEditorControl with a
            // decl object. Otherwise defItems is left untouched and the outputs keep their
            // defaults.
            MDeclEditorControl mdcont = syned.Parent as MDeclEditorControl;
            if (mdcont == null)
                return;

            IModuleDeclObject obj = mdcont.DeclObject;

            if (obj == null)
                return;

            // The type checks run in this order and the first match wins. A definition type not
            // listed adds nothing.
            if (p.first is IDefSpec)
            {
                if ((p.first as IDefSpec).Type is IDefTypeFlag)
                    AddPossibleFlags(p.first, defItems, out categories);
                else if ((p.first as IDefSpec).Type is IDefTypeValue)
                    AddPossibleValues(p.first, defItems,out categories);
                else if ((p.first as IDefSpec).Type is IDefTypeText)
                    AddPossibleTextlistItems(stInp, defItems, out categories);
                else if ((p.first as IDefSpec).Type is IDefTypeImage)
                    AddPossibleImagepoolItems(stInp, defItems, out categories);
                else if ((p.first as IDefSpec).Type is IDefTypeVariable2)
                    AddPossibleVariables(p.first, stInp, syned, defItems, out categories, out gdCurSig);

            }
        }

        private void AddPossibleVariables(IEntrySpec ent, string stInp, SynEdControl syned, IList<IntelliSenseItem> defItems, out IInputAssistantCategory[] categories, out Guid gdCurSig)
        {
            categories = new List<IInputAssistantCategory>().ToArray();
            gdCurSig = Guid.Empty;
                
            

            // Without an implementing FB no variables are offered and gdCurSig stays Guid.Empty.
            IDecl fb = FindImplementingFB(syned);
            IDefTypeVariable2 defVar = (ent as IDefSpec).Type as IDefTypeVariable2;
            if (fb != null)
            {
                gdCurSig = fb.Signature.ObjectGuid;
                VarAssistentHelper vah = new VarAssistentHelper(IAH.PrimitiveTypeClasses, defVar.Kind, gdCurSig, m_nProj);
                // Input without a dot queries the helper with an empty filter. Otherwise blanks
                // and the trailing ";" kept by FindDefinitionBeforeCaretLine are trimmed, e.g. "
                // Inst.Var;" becomes "Inst.Var".
                IInputAssistantItem[] varItems = vah.GetItems(stInp.IndexOf('.') == -1 ? "" : stInp.TrimStart(' ').TrimEnd(' ',';'));
                foreach(IInputAssistantItem item in varItems)
                    defItems.Add(new IntelliSenseItem((Icon)item.Icon, item.Name, item.QualifiedName));
                categories = Fun.ToArr(Fun.Tuple(new IVariablesInputAssistantCategory[] { vah.VarCategory }));
            }
        }


        /// <summary>
        /// Helper method for AddPossibleDefTypeItems: Adds the image pool items
        /// </summary>
        /// <param name="stInp">User input which is somehow filtered to add only interesting module items, regardless of cases</param>
        /// <param name="defItems">List where the items are added to</param>
        private void AddPossibleImagepoolItems(string stInp, IList<IntelliSenseItem> defItems, out IInputAssistantCategory[] categories)
        {
            TLIPAssistentHelper tlh = new TLIPAssistentHelper(m_nProj, TLIPType.Imagepools);
            foreach (IInputAssistantItem item in tlh.GetItems(stInp.TrimStart(' ')))
                defItems.Add(new IntelliSenseItem((Icon)item.Icon, item.Name, item.QualifiedName));
            categories = Fun.ToArr(Fun.Tuple(new IInputAssistantCategory[] { tlh.Category }));
        }

        /// <summary>
        /// Helper method for AddPossibleDefTypeItems: Adds the textlist items
        /// </summary>
        /// <param name="stInp">User input which is somehow filtered to add only interesting module items, regardless of cases</param>
        /// <param name="defItems">List where the items are added to</param>
        private void AddPossibleTextlistItems(string stInp, IList<IntelliSenseItem> defItems, out IInputAssistantCategory[] categories)
        {
            TLIPAssistentHelper tlh = new TLIPAssistentHelper(m_nProj,TLIPType.Textlists);
            foreach (IInputAssistantItem item in tlh.GetItems(stInp.TrimStart(' ')))
                defItems.Add(new IntelliSenseItem((Icon)item.Icon, item.Name, item.QualifiedName));
            categories = Fun.ToArr(Fun.Tuple(new IInputAssistantCategory[] { tlh.Category }));
        }

        /// <summary>
        /// Helper method for AddPossibleDefTypeItems: Adds the values for entry spec <paramref name="ent"/> to the list
        /// </summary>
        /// <param name="ent">Given entry specification (normally: definition)</param>
        /// <param name="defItems">List where the items are added to</param>
        private static void AddPossibleValues(IEntrySpec ent, IList<IntelliSenseItem> defItems, out IInputAssistantCategory[] categories)
        {
            foreach (string val in ((ent as IDefSpec).Type as IDefTypeValue).Values)
                defItems.Add(new IntelliSenseItem(MiscHelpers.LoadIcon("Module.ico"), val, val));
            // The category wraps the same defItems list, so it shows everything the caller put
            // there, not only these values.
            categories = Fun.ToArr(Fun.Tuple(new ModuleKeywordsInputCategory[] { new ModuleKeywordsInputCategory(defItems) }));
        }

        /// <summary>
        /// Helper method for AddPossibleDefTypeItems: Adds the flags for entry spec <paramref name="ent"/> to the list
        /// </summary>
        /// <param name="ent">Given entry specification (normally: definition)</param>
        /// <param name="defItems">List where the items are added to</param>
        private static void AddPossibleFlags(IEntrySpec ent, IList<IntelliSenseItem> defItems, out IInputAssistantCategory[] categories)
        {
            foreach (string val in ((ent as IDefSpec).Type as IDefTypeFlag).Flags)
                defItems.Add(new IntelliSenseItem(MiscHelpers.LoadIcon("Module.ico"), val, val));
            categories = Fun.ToArr(Fun.Tuple(new ModuleKeywordsInputCategory[] { new ModuleKeywordsInputCategory(defItems) }));
        }

        /// <summary>
        /// Find the implementing FB by pattern "NAME : <inp> ". Assume, that the output is valid and does not has parameters. 
        /// View whether there is a caret besides: "NAME.sth : <inp>"
        /// </summary>
        /// <param name="syned">control on which to search. <paramref name="syned"/>.Parent is also needed to find a MDeclEditorControl</param>
        /// <returns>The FB which is implemented; null, if none was found</returns>
        public IDecl FindImplementingFB(SynEdControl syned)
        {
            MDeclEditorControl mdcont = syned.Parent as MDeclEditorControl;
            if (mdcont == null)
                return null;

            IModuleDeclObject obj = mdcont.DeclObject;
            if (obj == null)
                return null;

            // The whole buffer goes to a single-line scanner, so the caret position plays no part:
            // the result is the dotted name after the first colon in the text, e.g. "MODULE M
            // IMPLEMENTED : Lib.FB_A" gives "Lib.FB_A".
            string offset = syned.Buffer.GetText(0, syned.Buffer.Length);
            MDeclScanner tmpScanner = MDeclScanner.CreateSingleLineScanner(new MDeclScanner.SingleState(), offset);
            string sigStr = string.Empty;
            bool afterColomn = false;
            for (; tmpScanner.HasToken; tmpScanner.Consume())
            {
                IMToken tok = tmpScanner.Peek();
                // Dots are not separators here, so qualified names stay in one piece. Any other
                // operator, whitespace or comment is skipped before collection starts and ends the
                // name once it has.
                if (tok.TokenType == EMTokenType.OP || tok.TokenType == EMTokenType.WHITESPACE || tok.TokenType == EMTokenType.COMMENT || tok.TokenType == EMTokenType.COMMENTBLOCK)
                {
                    if (!MTokenToString(tok).StrEqCI("."))
                    {
                        if (sigStr != string.Empty)                        
                            break;                        
                        else
                            continue;
                    }
                }
                // Text is appended before the colon test. A colon met while collecting is appended
                // and then cleared by the reset below, so the collected string never holds a
                // colon.
                if(afterColomn)
                    sigStr += MTokenToString(tok);
                if (tok.TokenType == EMTokenType.COLON)
                {
                    sigStr = string.Empty;
                    afterColomn = true;
                }
            }

            if (sigStr == string.Empty)
                return null;

            // The name is resolved against the decl object's project and object GUID.
            return CompileInfo.FindDeclarationS(obj.MetaObject.ProjectHandle, obj.MetaObject.ObjectGuid, sigStr);
        }

        /// <summary>
        /// Converts the given token to a meaningful string (which can be displayed as output)
        /// </summary>
        /// <param name="tok">token</param>
        /// <returns>token as string</returns>
        public static string MTokenToString(IMToken tok)
        {
            // Comments map to "" and any run of whitespace to a single " ". Concatenated token
            // text therefore keeps one blank per gap and drops comments.
            if (tok is IMTokenId)
                return (tok as IMTokenId).Name;
            else if (tok is IMTokenOp)
                return (tok as IMTokenOp).Operator;
            else if (tok is IMTokenLit)
                return (tok as IMTokenLit).LitValue;
            else if (tok is IMTokenIntLit)
                return (tok as IMTokenIntLit).SignedValue.ToString();
            else if (tok.TokenType == EMTokenType.COMMENT || (tok.TokenType == EMTokenType.COMMENTBLOCK))
                return "";
            else if (tok.TokenType == EMTokenType.WHITESPACE)
                return " ";
            else
                return tok.ToString();
        }

        /// <summary>
        /// Given a control, which might have no focus, this method searches for tokens (typed by the user) given in the parameters
        /// </summary>
        /// <param name="syned">Control on which the search takes place</param>
        /// <param name="stFollow">Out: Retrieve the following from the first found keyword before caret if any</param>
        /// <param name="stTokens">Parameter array with the tokens to search for</param>
        /// <returns>"True", if one of the given tokens have been found'</returns>
        public static bool FindTokensBeforeCaretLine(SynEdControl syned, out string stFollow, params string[] stTokens)
        {
            // Despite the name, every token on the caret line is scanned, including those after
            // the caret. The collected text starts after the first match and also holds later
            // matching tokens. For "SEC   Env.Fi" and token SEC, stFollow is " Env.Fi", because a
            // run of whitespace maps to one space.
            MDeclScanner scanner = MDeclScanner.CreateSingleLineScanner(new MDeclScanner.SingleState(), syned.Buffer.GetLineText(syned.CaretLine));
            bool bFound = false;
            stFollow = string.Empty;
            while (scanner.HasToken)
            {
                IMToken tok = scanner.Peek();
                if (bFound)
                    stFollow += MTokenToString(tok);
                foreach (string stTok in stTokens)
                    if (stTok.StrEqCI(MTokenToString(tok)))
                    {
                        bFound = true;
                        break;
                    }
                
                scanner.Consume();
            }
            return bFound;
        }

        /// <summary>
        /// Given a control, which might have no focus, this method searches for tokens (typed by the user) given in the parameters
        /// This method gives more than one token back.
        /// </summary>
        /// <param name="syned">Control on which the search takes place</param>
        /// <param name="stFollow">Out: Retrieve a list with following tokens if any (no matter where they are) </param>
        /// <param name="stTokens">Parameter array with the tokens to search for</param>
        /// <returns>"True", if one of the given tokens have been found'</returns>
        public static bool FindTokensBeforeCaretLine(SynEdControl syned, out IList<string> stFollow, params string[] stTokens)
        {
            // Same whole-line scan as the string overload, but each token after the first match
            // becomes its own element, with blanks as " ".
            MDeclScanner scanner = MDeclScanner.CreateSingleLineScanner(new MDeclScanner.SingleState(), syned.Buffer.GetLineText(syned.CaretLine));
            bool bFound = false;
            stFollow = new List<string>();
            while (scanner.HasToken)
            {
                IMToken tok = scanner.Peek();
                if (bFound)
                    stFollow.Add(MTokenToString(tok));
                foreach (string stTok in stTokens)
                    if (stTok.StrEqCI(MTokenToString(tok)))
                    {
                        bFound = true;
                        break;
                    }

                scanner.Consume();
            }
            return bFound;
        }
        /// <summary>
        /// Given a control, which might have no focus, this method searches for a definition, so a variable name before ":=" and a potential assignment after ":=". 
        /// If the located position is behind a definition, ";" or an anything containing comment-tokens
        /// or a block comment, the assignment is finished. 
        /// </summary>
        /// <param name="syned">Control on which the search takes place</param>
        /// <param name="stDef">If a definition is before caret, the variable name; Otherwise null</param>
        /// <param name="stDefAss">If a definition is before caret, the assignment of the variable (all tokens appended together till position of caret); Otherwise empty string</param>
        /// <returns>"True", if a definition have been found'</returns>
        public static bool FindDefinitionBeforeCaretLine(SynEdControl syned, out string stDef, out string stDefAss)
        {
            // The whole caret line is scanned regardless of the caret. x holds the last complete
            // word and y the word being built; ":=" makes the word before it the definition name.
            MDeclScanner scanner = MDeclScanner.CreateSingleLineScanner(new MDeclScanner.SingleState(), syned.Buffer.GetLineText(syned.CaretLine));

            stDef = string.Empty;
            stDefAss = string.Empty;
            string x = string.Empty;
            string y = string.Empty;
            while (scanner.HasToken)
            {
                IMToken tok = scanner.Peek();
                // Once the definition is found this branch is skipped, so every following token,
                // blanks and ";" included, is appended to y. "Name := Inst.Var;" gives stDef
                // "Name" and stDefAss " Inst.Var;".
                if ((tok.TokenType == EMTokenType.OP || tok.TokenType == EMTokenType.WHITESPACE || tok.TokenType == EMTokenType.COMMENT || tok.TokenType == EMTokenType.COMMENTBLOCK)
                    && !MTokenToString(tok).StrEqCI(".") && stDef == string.Empty)
                {
                    if (y != string.Empty)
                    {
                        x = y;
                        y = string.Empty;
                    }
                    if(MTokenToString(tok).StrEqCI(":="))
                        stDef = x;
                }
                else
                    y += MTokenToString(tok);

                // The assignment is captured when a ";" or a comment follows the ":=". On an
                // unterminated line it takes all text after the ":=".
                if (stDef != string.Empty) //if we found our definition with :=
                    if (MTokenToString(tok).StrEqCI(";") || tok.TokenType == EMTokenType.COMMENT || tok.TokenType == EMTokenType.COMMENTBLOCK) //if a definition is completed, or if some "obscuring samples" (comment) show up, "reset" all other stuff.
                        stDefAss = y;
                scanner.Consume();
            }
            if (stDef != string.Empty && stDefAss == string.Empty)
                stDefAss = y;
            // An empty name becomes null, so a ":=" with no word before it counts as no
            // definition.
            stDef = stDef != string.Empty ? stDef : null;
            return stDef != null;

        }

        /// <summary>
        /// Generates the complete section path for all typed tokens, starting at line 0 and ending at line nLine
        /// </summary>
        /// <param name="syned">Control on which the search takes place</param>
        /// <param name="nLine">Exact line to be considered</param>
        /// <param name="stSecPath">Section path as a string</param>
        /// <returns>'true' if the section path is not an empty string, i.e. we are not in the module section ('false' means: give the caller a chance to use another offset)</returns>
        public static bool FindSectionOfLine(SynEdControl syned, int nLine, out string stSecPath)
        {
            int line = 0;
            Stack<string> stk = new Stack<string>();
            for (; line <= nLine; line++)
            {
                MDeclScanner scanner = MDeclScanner.CreateSingleLineScanner(new MDeclScanner.SingleState(), syned.Buffer.GetLineText(line));

                string x = string.Empty;
                bool defbegin = false;
                while (scanner.HasToken)
                {
                    IMToken tok = scanner.Peek();
                    if ((tok.TokenType == EMTokenType.OP || tok.TokenType == EMTokenType.WHITESPACE || tok.TokenType == EMTokenType.COMMENT || tok.TokenType == EMTokenType.COMMENTBLOCK)
                        && !MTokenToString(tok).StrEqCI("."))
                    {
                        if (x != string.Empty && defbegin)
                        {
                            stk.Push(x);
                            defbegin = false;
                        }
                    }
                    else if (defbegin)
                        x += MTokenToString(tok);
                    if (tok.TokenType == EMTokenType.DEFBEGIN)
                    {
                        x = string.Empty;
                        defbegin = true;
                    }
                    else if (tok.TokenType == EMTokenType.DEFEND)
                    {
                        if (stk.Count > 0)
                            stk.Pop();
                        x = string.Empty;
                        defbegin = false;
                    }

                    scanner.Consume();
                }
            }
            if (stk.Count > 0)
                stSecPath = new DPath(stk.Reversed()).ToString();
            else
                if (syned.Buffer.GetFoldLevel(nLine) == 0)
                {
                    stSecPath = null;
                    return true;
                }
                else
                    stSecPath = null;
                

            return stSecPath != null;
        }

        /// <summary>
        /// Generates the complete section path for all typed tokens, starting at current line and going backwards till a
        /// line with a lower fold level than the current indent resp. fold level is reached. For that line, the section path
        /// is determined by FindSectionOfLine.
        /// </summary>
        /// <param name="syned">Control on which the search takes place</param>
        /// <param name="stSecPath">Section path as a string</param>
        /// <returns>'true' if the section path is not an empty string, i.e. we are not in the module section ('false' means: give the caller a chance to use another offset)</returns>
        public static bool FindSectionBeforeCaretIndent(SynEdControl syned, out string stSecPath)
        {          
            int line = syned.CaretLine;

            int indent = syned.Buffer.GetIndentForLine(line);
            int foldlevel = syned.Buffer.GetFoldLevel(line);
            // The larger of indent and fold level is used, so an indented line counts as nested
            // even when its fold level is lower.
            foldlevel = (indent > foldlevel ? indent : foldlevel);

            // Indent 0 returns true with a null path, which callers read as top level, outside any
            // section.
            if(indent == 0){
                  stSecPath = null;
                  return true;
            }

            

            stSecPath = string.Empty;
            while(line>=0){

                if(syned.Buffer.GetFoldLevel(line) >= foldlevel)
                    line--;
                else{
                    FindSectionOfLine(syned, line, out stSecPath);
                    break;
                }
            }
            return stSecPath != null;                        
        }

        /// <summary>
        /// Retrieves the typed text of a given token and control
        /// </summary>
        /// <param name="syned">Control on which the search takes place</param>
        /// <param name="tok">Token to be checked</param>
        /// <param name="nLine">Line index for the token</param>
        /// <returns>Token text</returns>
        public static string GetTokenText(SynEdControl syned, Token tok, int nLine)
        {
            // The offset counts from the start of line nLine. Substring throws if offset plus
            // length runs past the line.
            return syned.Buffer.GetLineText(nLine).Substring(tok.Offset, tok.Length);
        }
    }
}
