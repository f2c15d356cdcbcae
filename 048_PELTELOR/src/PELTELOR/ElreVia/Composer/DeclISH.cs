/*
 * Supplies completion items for a module declaration editor, based on declaration specs that
 * describe sections and their definitions. Initialize must run first: it builds static lists of
 * module keywords and top-level sections, and it fills a dictionary that maps upper-case dotted
 * section paths to pairs of entry spec and completion item, walking nested sections recursively.
 * GetItemsForToken then reads the caret line, and through fold levels the lines above it. From
 * these it decides whether the caret follows the module keyword, sits inside a section, or follows
 * a definition's ":=", and it returns the matching items, optionally filtered by the typed token.
 * Values for a definition come from the spec's flags or values, or from the project's text lists
 * and image pools, or from the inputs and outputs of the declaration named after the implements
 * keyword. All state is static and shared by every editor that uses this class.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.UI;
using PELTELOR.ElreVia.Core.Objects;
using System.Windows.Forms;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.ImagePool;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// STType-specific intellisense helper class
    /// </summary>
    public class DeclISH
    {
        #region Fields

        /// <summary>
        /// section items dictionary for std-file items
        /// </summary>
        private static Dictionary<string, IList<Pair<IEntrySpec, IntelliSenseItem>>> s_itemsSections;

        /// <summary>
        /// items list for section items (toplevel)
        /// </summary>
        private static List<IntelliSenseItem> s_itemsSectionsToplevel;

        /// <summary>
        /// items list for module items (toplevel)
        /// </summary>
        private static List<IntelliSenseItem> s_itemsModule;

        #endregion

        #region Methods

        #region public static

        /// <summary>
        /// Fill Lists and Dictionaries
        /// </summary>
        public static void Initialize()
        {
            // A new dictionary is created here, so calling Initialize again discards earlier
            // entries instead of merging them.
            s_itemsSections = new Dictionary<string, IList<Pair<IEntrySpec, IntelliSenseItem>>>();

            s_itemsModule = new List<IntelliSenseItem>();
            // After the module keyword only these two keywords are offered; each item uses the
            // keyword both as inserted text and as description.
            s_itemsModule.Add(new IntelliSenseItem(MiscHelpers.LoadIcon("Module.ico"), TokenMarker.ST_IMPLEMENTED, TokenMarker.ST_IMPLEMENTED));
            s_itemsModule.Add(new IntelliSenseItem(MiscHelpers.LoadIcon("Module.ico"), TokenMarker.ST_IMPORTS, TokenMarker.ST_IMPORTS));

            s_itemsSectionsToplevel = new List<IntelliSenseItem>();
            // The module and section keywords are listed as top-level items themselves.
            // GetItemsForToken removes these two again when the caret already follows the section
            // keyword.
            s_itemsSectionsToplevel.Add(new IntelliSenseItem(MiscHelpers.LoadIcon("Module.ico"), TokenMarker.ST_MODULE, TokenMarker.ST_MODULE));
            s_itemsSectionsToplevel.Add(new IntelliSenseItem(MiscHelpers.LoadIcon("Module.ico"), TokenMarker.ST_SEC, TokenMarker.ST_SEC));

            //Sections toplevel
            IEnumerable<IDeclSpec> ss = MDecls.DeclSpecs(GeneratorData.Extensions, false);
            // Sections of every declaration spec returned here are merged into one flat top-level
            // list, so equal section names from different specs appear more than once.
            foreach (IDeclSpec iDeclSpec in ss)
            {
                foreach (ISecSpec sec in iDeclSpec.SecSpecs)
                {
                    // The item text is the section keyword, a space and the name, plus " : " when
                    // the section has a target; for a section A with a target it reads keyword + "
                    // A : ". The description is the bare name. The recursive call below starts the
                    // path with the upper-case name.
                    s_itemsSectionsToplevel.Add(new IntelliSenseItem(
                        MiscHelpers.LoadIcon("Module.ico"),
                        TokenMarker.ST_SEC + " " + sec.Name + (sec.HasTarget ? " : " : ""),
                        sec.Name));

                    //Sections subitems ( section.subsection.. )
                    GetSubsectionItemsRec(sec.Name.ToUpperInvariant(), sec, s_itemsSections);
                }
            }
        }

        /// <summary>
        /// Get subsection items recursive
        /// </summary>
        /// <param name="secPath">current section path</param>
        /// <param name="sec">section to be queried for entries</param>
        /// <param name="itemsDic">Items dictionary to be filled for the section</param>
        static public void GetSubsectionItemsRec(string secPath, ISecSpec sec, IDictionary<string, IList<Pair<IEntrySpec, IntelliSenseItem>>> itemsDic)
        {
            // A list already stored under the section's own upper-case name is reused. For a
            // top-level call that name equals secPath, so lookup and store use the same key; for
            // nested sections the lookup key is only the section's own name.
            IList<Pair<IEntrySpec, IntelliSenseItem>> items;
            if (!itemsDic.TryGetValue(sec.Name.ToUpperInvariant(), out items))
            {
                items = new List<Pair<IEntrySpec, IntelliSenseItem>>();
            }
            // Entries are handled in spec order, which becomes the order of the completion list.
            // Entries that are neither a section nor a definition are skipped.
            foreach (var ent in sec.EntrySpecs)
            {
                if (ent is ISecSpec)
                {
                    // A nested section is offered with the same text layout as a top-level one, so
                    // PrepareItem can strip the keyword in the same way.
                    items.Add(new Pair<IEntrySpec, IntelliSenseItem>(ent, new IntelliSenseItem(
                        MiscHelpers.LoadIcon("Module.ico"),
                        TokenMarker.ST_SEC + " " + ((ent as ISecSpec).Name) + ((ent as ISecSpec).HasTarget ? " : " : ""),
                        (ent as ISecSpec).Name)));
                        
                    // Recursion extends the path with "." and the upper-case child name, for
                    // example "A" becomes "A.B". Child paths are stored before this section's own
                    // list is written below.
                    GetSubsectionItemsRec(secPath + "." + (ent as ISecSpec).Name.ToUpperInvariant(), (ent as ISecSpec), itemsDic);
                }
                else if (ent is IDefSpec)
                {
                    // Definitions are shown as "Name := ", so accepting the item also inserts the
                    // assignment operator. The description keeps the bare name, and
                    // GetItemsForToken later matches that name against the definition typed before
                    // the caret.
                    items.Add(new Pair<IEntrySpec, IntelliSenseItem>(ent, new IntelliSenseItem(
                        MiscHelpers.LoadIcon("Module.ico"), (ent as IDefSpec).Name + " := ", (ent as IDefSpec).Name)));
                }
            }
            // Assigning through the indexer overwrites any list already stored under this path.
            itemsDic[secPath] = items;
        }

        /// <summary>
        /// Returns the mandatory definitions list for specific section
        /// </summary>
        /// <param name="stSecPath"></param>
        /// <returns></returns>
        public static IEnumerable<IEntrySpec> GetMandDefsOfSec(string stSecPath)
        {
            // A null path yields an empty list rather than an exception.
            if (stSecPath == null)
            {
                return new List<IEntrySpec>(); ;
            }

            IList<Pair<IEntrySpec, IntelliSenseItem>> items = null;
            // Keys are upper-case, so the lookup ignores case. When the plain path is missing, the
            // same path with a "std." prefix is tried.
            if (!s_itemsSections.TryGetValue(stSecPath.ToUpperInvariant(), out items))
            {
                // In ELREVIA V3.4 SP3 (and ELREVIA Runtime V3.4.3.0), the sections in the std.cfg file are preceded by "std.". For example: [std.ModuleLibrary]
                s_itemsSections.TryGetValue(("std." + stSecPath).ToUpperInvariant(), out items);
            }

            if (items != null)
            {
                // Each pair is reduced to its entry spec, and only entries marked mandatory are
                // kept. Nested sections are included when they are marked mandatory.
                return Fun.Filter(ent => ent.IsMandatory, Fun.Map(p => p.first, items));
            }
            // An unknown path also yields an empty list.
            return new List<IEntrySpec>();
        }


        /// <summary>
        /// IntelliSense function
        /// </summary>
        /// <param name="syned">edit control</param>
        /// <param name="stTok">token string</param>
        /// <param name="bFilterForToken">true if token should be filtered</param>
        /// <returns>items array</returns>
        public static IntelliSenseItem[] GetItemsForToken(SynEdControl syned, string stTok, bool bFilterForToken)
        {
            // A null token gives an empty result.
            if (stTok == null)
                return new IntelliSenseItem[] { };

            // Only space characters are removed, so a token made only of spaces gives no items,
            // while other whitespace counts as content.
            if (stTok.Replace(" ", "").Length == 0)
                return new IntelliSenseItem[] { };

            //only after entry tokens
            if (FindTokensBeforeCaretLine(syned, ";", ":", TokenMarker.ST_ENDSEC))
                return new IntelliSenseItem[] { };

            //after module keyword, return implemented and imports
            if (FindTokensBeforeCaretLine(syned, TokenMarker.ST_MODULE))
            {
                // Reached only when no ";", ":" or end-section token stands before the caret on
                // this line and the module keyword does. The filter is a case-insensitive
                // substring match, so the token may match anywhere in the item text, not only at
                // its start.
                if (bFilterForToken)
                {
                    return new List<IntelliSenseItem>(
                        Fun.Filter(item => item.Text.ToUpperInvariant().Contains(stTok.ToUpperInvariant()), s_itemsModule)).ToArray();
                }
                // ToArray returns a new array on each call, so callers receive a copy of the
                // static list.
                return s_itemsModule.ToArray();
            }

            //find section name of before caret for entry to find its eligible entries
            string stSec = null;
            string stDef = null;
            // True only when a ":=" preceded by a name stands before the caret on this line; stDef
            // then holds that name, otherwise null.
            bool bTokenAfterDef = FindDefinitionBeforeCaretLine(syned, out stDef);
            // At fold level 0 this returns true with a null path; inside a block it yields the
            // path of the enclosing section.
            bool bTokenAfterSec = FindSectionBeforeCaretIndent(syned, out stSec);
            // Tells whether the section keyword is already typed on this line. Items are then
            // shown without that keyword so it is not inserted twice.
            bool bAfterSecToken = FindTokensBeforeCaretLine(syned, TokenMarker.ST_SEC);
            // Inside a known section with no pending definition, the entries of that section are
            // offered. At top level stSec is null, so this branch is skipped and the top-level
            // branch below is used instead.
            if (bTokenAfterSec && stSec != null && !bTokenAfterDef && stDef == null)
            {
                IList<Pair<IEntrySpec, IntelliSenseItem>> items = null;
                // In ELREVIA V3.4 SP3 (and ELREVIA Runtime V3.4.3.0), the sections in the std.cfg file are preceded by "std.". For example: [std.ModuleLibrary]
                if (!s_itemsSections.TryGetValue(stSec.ToUpperInvariant(), out items))
                {
                    // This is the same "std." prefix fallback that GetMandDefsOfSec uses.
                    s_itemsSections.TryGetValue(("std." + stSec).ToUpperInvariant(), out items);
                }
                if (items != null)
                {
                    if (bFilterForToken)
                    {
                        // Items pass through PrepareItem before filtering, so the typed token is
                        // matched against the text as it is displayed.
                        return Fun.ToArr(Fun.Filter(item => item.Text.ToUpperInvariant().Contains(stTok.ToUpperInvariant()), Fun.Map(p => PrepareItem(p.second, bAfterSecToken), items)));
                    }
                    return Fun.ToArr(Fun.Map(p => PrepareItem(p.second, bAfterSecToken), items));
                }
                // An unknown section gives no items and does not fall back to the top-level list.
                return new IntelliSenseItem[] { };
            }
            else if (bTokenAfterDef && stDef != null)
            {
                // When a definition is found but no enclosing section is, control falls through to
                // the top-level branch below.
                if (bTokenAfterSec && stSec != null)
                {
                    IList<Pair<IEntrySpec, IntelliSenseItem>> items = null;
                    // In ELREVIA V3.4 SP3 (and ELREVIA Runtime V3.4.3.0), the sections in the std.cfg file are preceded by "std.". For example: [std.ModuleLibrary]
                    if (!s_itemsSections.TryGetValue(stSec.ToUpperInvariant(), out items))
                    {
                        s_itemsSections.TryGetValue(("std." + stSec).ToUpperInvariant(), out items);
                    }
                    // A default pair serves as the "no entry" marker; it stays in place when the
                    // section is unknown.
                    Pair<IEntrySpec, IntelliSenseItem> entOfSec = new Pair<IEntrySpec, IntelliSenseItem>();
                    if (items != null)
                    {
                        // The entry is matched case-insensitively by the name written before ":=".
                        entOfSec = Fun.Find(pp => GenH.StrEqCI(pp.first.Name, stDef), items);
                    }
                    // A result equal to a default pair is treated as no matching entry, and
                    // nothing is offered.
                    if (entOfSec.Equals(new Pair<IEntrySpec, IntelliSenseItem>()))
                    {
                        return new IntelliSenseItem[] { };
                    }
                    //Find eligible values...
                    List<IntelliSenseItem> defItems = new List<IntelliSenseItem>();
                    // The typed token is not applied to these value items, so all possible values
                    // are always listed, whatever bFilterForToken says.
                    AddPossibleDefTypeItems(syned, entOfSec, stDef, defItems);

                    //nothing to show if empty...
                    return defItems.ToArray();
                }
            }

            //only sections, if...
            if (bTokenAfterSec)
            {
                // This is the top-level fallback. When the section keyword is already typed, the
                // bare section and module keyword items are removed. PrepareItem strips only the
                // keyword followed by a space, so those two items keep their text and the equality
                // test still catches them.
                if (bFilterForToken)
                {
                    return Fun.ToArr(Fun.Filter(item => item.Text.ToUpperInvariant().Contains(stTok.ToUpperInvariant()) && (bAfterSecToken ? (!GenH.StrEqCI(TokenMarker.ST_SEC, item.Text) && !GenH.StrEqCI(TokenMarker.ST_MODULE, item.Text)) : true),
                            Fun.Map(filtItem => PrepareItem(filtItem, bAfterSecToken), s_itemsSectionsToplevel)));
                }
                // This filters the same way as above, without the token filter.
                return Fun.ToArr(Fun.Filter(item => bAfterSecToken ? (!GenH.StrEqCI(TokenMarker.ST_SEC, item.Text) && !GenH.StrEqCI(TokenMarker.ST_MODULE, item.Text)) : true,
                        Fun.Map(filtItem => PrepareItem(filtItem, bAfterSecToken), s_itemsSectionsToplevel)));
            }

            // No section context was found before the caret, so no items are offered.
            return new IntelliSenseItem[] { };
        }

        /// <summary>
        /// prepares an item for display (remove section keyword if applicable)
        /// </summary>
        /// <param name="filtItem"></param>
        /// <param name="bAfterSecToken"></param>
        /// <returns></returns>
        public static IntelliSenseItem PrepareItem(IntelliSenseItem filtItem, bool bAfterSecToken)
        {
            // The cached item is returned unchanged when the section keyword has not been typed.
            if (!bAfterSecToken)
                return filtItem;

            string stDisp = filtItem.Text;
            if (bAfterSecToken)
            {
                // Every occurrence of the keyword followed by a space is removed; for example,
                // keyword + " A : " becomes "A : ".
                stDisp = stDisp.Replace(TokenMarker.ST_SEC + " ", "");
            }
            // A new item keeps the icon and description, so the cached item in the static lists is
            // never altered.
            return new IntelliSenseItem(filtItem.Icon, stDisp, filtItem.Description);
        }

        /// <summary>
        /// Add possible values depending on the section entry definition
        /// </summary>
        /// <param name="syned">edit control</param>
        /// <param name="p">entry spec / item pair</param>
        /// <param name="defItems">item list to be filled for listing</param>
        public static void AddPossibleDefTypeItems(SynEdControl syned, Pair<IEntrySpec, IntelliSenseItem> p, string stDef, IList<IntelliSenseItem> defItems)
        {
            // Values can only be found when the editor's parent is a declaration editor with a
            // declaration object. Otherwise the list is left unchanged.
            MDeclEditorControl mdec = syned.Parent as MDeclEditorControl;
            if (mdec == null)
            {
                return;
            }

            IModuleDeclObject iMOD = mdec.DeclObject;
            if (iMOD == null)
            {
                return;
            }

            // Only definition entries produce values; a nested section entry adds nothing.
            if (p.first is IDefSpec)
            {
                if ((p.first as IDefSpec).Type is IDefTypeFlag)
                {
                    // Each flag of a flag-typed definition becomes one item.
                    foreach (string stFlag in ((p.first as IDefSpec).Type as IDefTypeFlag).Flags)
                    {
                        defItems.Add(new IntelliSenseItem(
                        MiscHelpers.LoadIcon("Module.ico"), stFlag, stFlag));
                    }
                }
                else if ((p.first as IDefSpec).Type is IDefTypeValue)
                {
                    // Each allowed value becomes one item, in the order the spec gives.
                    foreach (string stValues in ((p.first as IDefSpec).Type as IDefTypeValue).Values)
                    {
                        defItems.Add(new IntelliSenseItem(
                        MiscHelpers.LoadIcon("Module.ico"), stValues, stValues));
                    }
                }
                else if ((p.first as IDefSpec).Type is IDefTypeText)
                {
                    // Text-typed definitions list every row of every text list in the project that
                    // is not a hidden object, as "ListName.RowID". A list L with a row whose ID is
                    // 5 gives "L.5".
                    foreach (ITextListObject iTL in Fun.Filter(tl => !(tl is IHiddenObject), OH.EnumAllT<ITextListObject>(iMOD.MetaObject.ProjectHandle)))
                    {
                        for (int i = 0; i < iTL.Count; ++i)
                        {
                            ITextListRow tlRow = iTL.GetTextListRowAt(i);
                            defItems.Add(new IntelliSenseItem(
                                            MiscHelpers.LoadIcon("TL_IP_IconSmall.ico"),
                                            iTL.MetaObject.Name + "." + tlRow.ID, iTL.MetaObject.Name + "." + tlRow.ID));
                        }
                    }
                }
                else if ((p.first as IDefSpec).Type is IDefTypeImage)
                {
                    // Image-typed definitions list the items of every non-hidden image pool, named
                    // in the same "PoolName.ItemID" form.
                    foreach (IImagePoolObject iIPO in Fun.Filter(po => !(po is IHiddenObject), OH.EnumAllT<IImagePoolObject>(iMOD.MetaObject.ProjectHandle)))
                    {
                        for (int i = 0; i < iIPO.Count; ++i)
                        {
                            IImagePoolItem iImgItem = iIPO[i];
                            defItems.Add(new IntelliSenseItem(
                                            MiscHelpers.LoadIcon("TL_IP_IconSmall.ico"),
                                            iIPO.MetaObject.Name + "." + iImgItem.ID, iIPO.MetaObject.Name + "." + iImgItem.ID));
                        }
                    }
                }
                else if ((p.first as IDefSpec).Type is IDefTypeVariable)
                {
                    // Variable-typed definitions list the input and output names of the
                    // declaration found after the implements keyword. If none is found, nothing is
                    // added.
                    IDecl iDecl = FindImplementingFB(syned);
                    if (iDecl != null)
                    {
                        foreach (IVar v in Fun.Join(iDecl.Inputs, iDecl.Outputs))
                        {
                            defItems.Add(new IntelliSenseItem(
                                            MiscHelpers.LoadIcon("VarInputSmall.ico"),
                                            v.Name, v.Name));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Scans the whole buffer text, handed to a single-line scanner, for the name that follows
        /// the implements keyword, then resolves that name to a declaration.
        /// </summary>
        public static IDecl FindImplementingFB(SynEdControl syned)
        {
            MDeclEditorControl mdec = syned.Parent as MDeclEditorControl;
            if (mdec == null)
            {
                return null;
            }

            IModuleDeclObject iMOD = mdec.DeclObject;
            if (iMOD == null)
            {
                return null;
            }

            // The full text is passed to one single-line scanner, so line breaks do not end the
            // scan.
            MDeclScanner scan = MDeclScanner.CreateSingleLineScanner(new MDeclScanner.SingleState(), syned.Buffer.GetText(0, syned.Buffer.Length));
            string stID = string.Empty;
            bool bFound = false;

            // An implements token resets stID and starts collecting. After it, tokens are appended
            // except those of identifier, "@" or "^" type whose text is not ".". Once stID is
            // non-empty, such a token ends the scan.
            while (scan.HasToken)
            {
                IMToken iTok = scan.Peek();
                bool bSeparator = false;

                //consist of identifier or operator (".", "@", "^")
                if (iTok.TokenType == EMTokenType.Identifier ||
                    iTok.TokenType == EMTokenType.Dot ||
                    iTok.TokenType == EMTokenType.At ||
                    iTok.TokenType == EMTokenType.Hat)
                {
                    if (GenH.StrEqCI(MTokenToString(iTok), "."))
                    {
                        //handled
                    }
                    else
                    {
                        if (stID != string.Empty)
                            break;
                        bSeparator = true;
                    }
                }
                if (bFound && !bSeparator)
                {
                    stID += MTokenToString(iTok);
                }

                if (iTok.TokenType == EMTokenType.ImplementsKeyword)
                {
                    stID = string.Empty;
                    bFound = true;
                }

                scan.Consume();

            }
            // A missing implements keyword, or nothing collected after it, gives null.
            if (stID == string.Empty)
                return null;

            // The name is resolved relative to this object within the project, so the same name
            // may resolve differently for other objects.
            return CompileInfo.FindDeclarationS(iMOD.MetaObject.ProjectHandle, iMOD.MetaObject.ObjectGuid, stID);
        }

        /// <summary>
        /// Returns the text representation of a single token
        /// </summary>
        /// <param name="tok">token to be converted</param>
        /// <returns>text representation of token</returns>
        public static string MTokenToString(IMToken tok)
        {
            // Tokens are checked in this order. Integer literals use the signed value formatted by
            // ToString, and any other token falls back to its own ToString.
            if (tok is IMTokenId)
                return (tok as IMTokenId).Name;
            else if (tok is IMTokenOp)
                return (tok as IMTokenOp).Operator;
            else if (tok is IMTokenLit)
                return (tok as IMTokenLit).LitValue;
            else if (tok is IMTokenIntLit)
                return (tok as IMTokenIntLit).SignedValue.ToString();
            else
                return tok.ToString();
        }

        /// <summary>
        /// check if passed tokens are located before caret in caret line
        /// </summary>
        /// <param name="syned">edit control</param>
        /// <param name="stTokens">some tokens</param>
        /// <returns>if tok are located before caret</returns>
        public static bool FindTokensBeforeCaretLine(SynEdControl syned, params string[] stTokens)
        {
            // Only the caret line is scanned, so tokens on earlier lines never count.
            MDeclScanner scan = MDeclScanner.CreateSingleLineScanner(new MDeclScanner.SingleState(), syned.Buffer.GetLineText(syned.CaretLine));
            // The caret column is the absolute caret offset minus the line's start offset. For
            // example, an offset of 57 on a line starting at 50 gives column 7.
            int nCol = syned.CaretPosition - syned.Buffer.GetLineStartOffset(syned.CaretLine);
            // Only tokens that start before the caret column are tested; a token starting at or
            // after the caret is ignored. Matching ignores case and uses MTokenToString. With no
            // tokens passed, the result is false.
            while (scan.HasToken && scan.CurrentColumn < nCol)
            {
                IMToken iTok = scan.Peek();

                foreach (var stToken in stTokens)
                {
                    // after entry-token
                    if (GenH.StrEqCI(stToken, MTokenToString(iTok)))
                        return true;
                }
                scan.Consume();
            }
            return false;
        }

        /// <summary>
        /// Get active definition of line
        /// </summary>
        /// <param name="syned">edit control</param>
        /// <param name="stDef">Get definition</param>
        /// <returns>if a valid definition is found</returns>
        public static bool FindDefinitionBeforeCaretLine(SynEdControl syned, out string stDef)
        {
            // The scan stops at the caret, so the name only counts when the ":=" already precedes
            // the caret.
            MDeclScanner scan = MDeclScanner.CreateSingleLineScanner(new MDeclScanner.SingleState(), syned.Buffer.GetLineText(syned.CaretLine));
            int nCol = syned.CaretPosition - syned.Buffer.GetLineStartOffset(syned.CaretLine);
            stDef = string.Empty;
            string stCurrentDef = string.Empty;
            string stCurrentToken = string.Empty;

            // Non-separator tokens are joined into stCurrentToken. When a separator arrives, the
            // joined text becomes the current definition, and a separator whose text is ":="
            // copies it into stDef. The last ":=" before the caret wins.
            while (scan.HasToken && scan.CurrentColumn < nCol)
            {
                IMToken iTok = scan.Peek();
                bool bSeparator = false;

                //consist of identifier or operator (".", "@", "^")
                if (iTok.TokenType == EMTokenType.Identifier ||
                    iTok.TokenType == EMTokenType.Dot ||
                    iTok.TokenType == EMTokenType.At ||
                    iTok.TokenType == EMTokenType.Hat)
                {
                    if (GenH.StrEqCI(MTokenToString(iTok), "."))
                    {
                        //handled
                    }
                    else
                    {
                        // if there was a previous token replace current definition.
                        if (stCurrentToken != string.Empty)
                        {
                            stCurrentDef = stCurrentToken;
                            stCurrentToken = string.Empty;
                        }
                        if (GenH.StrEqCI(MTokenToString(iTok), ":="))
                        {
                            stDef = stCurrentDef;
                        }
                        bSeparator = true;
                    }
                }
                if (!bSeparator)
                {
                    stCurrentToken += MTokenToString(iTok);
                }


                scan.Consume();
                
            }
            
            // An empty result becomes null, and the return value says whether a name was found.
            stDef = (stDef != string.Empty) ? stDef : null;
            if (stDef == null)
                return false;
            
            return true;
        }

        /// <summary>
        /// Get the section path which is valid at specified syned line
        /// </summary>
        /// <param name="syned">syned control</param>
        /// <param name="nLine">line number</param>
        /// <param name="stSecPath">var to be filled with section path</param>
        /// <returns>if section path was found</returns>
        public static bool FindSectionOfLine(SynEdControl syned, int nLine, out string stSecPath)
        {
            // Every line from the start through nLine is rescanned, so the cost grows with the
            // line number.
            int nLineNow = 0;
            // The stack holds the names of the sections that are open at this point, with the
            // innermost on top.
            Stack<string> stackSec = new Stack<string>();
            for (; nLineNow <= nLine; ++nLineNow)
            {
                MDeclScanner scan = MDeclScanner.CreateSingleLineScanner(new MDeclScanner.SingleState(), syned.Buffer.GetLineText(nLineNow)); 
                string stCurrentToken = string.Empty;
                bool bFound = false;
                while (scan.HasToken)
                {
                    IMToken iTok = scan.Peek();
                    bool bSeparator = false;

                    //consist of identifier or operator (".", "@", "^")
                    if (iTok.TokenType == EMTokenType.Identifier ||
                        iTok.TokenType == EMTokenType.Dot ||
                        iTok.TokenType == EMTokenType.At ||
                        iTok.TokenType == EMTokenType.Hat)
                    {
                        if (GenH.StrEqCI(MTokenToString(iTok), "."))
                        {
                            //handled
                        }
                        else
                        {
                            if (stCurrentToken != string.Empty)
                            {
                                if (bFound)
                                {
                                    // A name collected after a left bracket is pushed once a
                                    // separator token follows it.
                                    stackSec.Push(stCurrentToken);
                                    bFound = false;
                                }
                            }
                            bSeparator = true;
                        }
                    }
                    if (bFound && !bSeparator)
                    {
                        stCurrentToken += MTokenToString(iTok);
                    }

                    // A left bracket token starts collecting a new name; a right bracket token
                    // closes the innermost open section.
                    if (iTok.TokenType == EMTokenType.LBracket)
                    {
                        stCurrentToken = string.Empty;
                        bFound = true;
                    }
                    else if (iTok.TokenType == EMTokenType.RBracket)
                    {
                        // A right bracket with no open section is ignored instead of causing an
                        // exception.
                        if (stackSec.Count > 0)
                        {
                            stackSec.Pop();
                        }
                        stCurrentToken = string.Empty;
                        bFound = false;
                    }

                    scan.Consume();
                }
            }
            if (stackSec.Count > 0)
            {
                // The stack is reversed so the path lists the outermost section first.
                DPath dpath = new DPath(Fun.Reversed(stackSec));
                stSecPath = dpath.ToString();
            }
            else
            {
                // in case of toplevel, path keeps empty, but returns true
                if (syned.Buffer.GetFoldLevel(nLine) == 0)
                {
                    stSecPath = null;
                    return true;
                }
                stSecPath = null;
                return false;
            }
            return stSecPath != null;
        }

        /// <summary>
        /// Get the goldenzwerg section path of the specifies editor
        /// </summary>
        /// <param name="syned">syned control</param>
        /// <param name="stSecPath">var to be filled with section path</param>
        /// <returns>true if path was found</returns>
        public static bool FindSectionBeforeCaretIndent(SynEdControl syned, out string stSecPath)
        {
            int nLine = syned.CaretLine;
            // The fold level of the caret line is used as its indentation depth.
            int nCol = syned.Buffer.GetFoldLevel(nLine);
            if (nCol == 0)
            {
                //toplevel
                stSecPath = null;
                return true;
            }

            stSecPath = string.Empty;
            // Walks upward to the nearest line with a smaller fold level, which is the line that
            // opens the enclosing block, and reads the section path there.
            while (nLine >= 0)
            {
                if (syned.Buffer.GetFoldLevel(nLine) >= nCol)
                {
                    nLine--;
                    continue;
                }
                FindSectionOfLine(syned, nLine, out stSecPath);
                break;
            }
            // The result depends only on whether a path was produced, not on the return value of
            // FindSectionOfLine. If no shallower line exists, the path stays an empty string and
            // the result is true.
            return stSecPath != null;
        }

        /// <summary>
        /// get text of syntax highlighting token
        /// </summary>
        /// <param name="syned"></param>
        /// <param name="tok"></param>
        /// <returns></returns>
        public static string GetTokenText(SynEdControl syned, Token tok, int nLine)
        {
            // The token offset is relative to the start of the given line. Substring throws
            // ArgumentOutOfRangeException when offset plus length runs past the end of the line.
            return syned.Buffer.GetLineText(nLine).Substring(tok.Offset, tok.Length);
        }

        #endregion

        #endregion

    }
}
