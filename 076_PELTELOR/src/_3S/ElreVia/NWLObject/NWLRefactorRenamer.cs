/*
 * Renames identifiers in network implementations as a refactorer driven by the base class, which
 * hands it elements and holds a dictionary from element ids to cross-reference collections. IL
 * statements get their Operator replaced through the base Change method, keyed by the call head's
 * operand id for parameter lines or by the statement's own id otherwise. ST snippets have their
 * text rewritten at each cross-reference position, working from the end of the text backwards so
 * earlier offsets stay valid. Any accepted change sets the shared _bModified flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.NWLObject
{
	class NWLRefactorRenamer : AbstractNWLRefactorer
	{
		internal NWLRefactorRenamer(IDictionary<long, ICrossRefCollection> dict, IUniqueIdGenerator idGenerator)
			:base(dict, idGenerator)
		{}
		#region Dispatching square box ids
		protected override void Process(IILStatement iILStatement)
		{
			bool bModified = false;
			string sNewName = string.Empty;
			// A set head statement, an identifier operator and cross references for the head's
			// operand mean this line is a parameter of a call, so the lookup uses the called POU's
			// id.
			if (this._ilHeadStatement != null && Common.IsValidIECIdentifier(iILStatement.Operator) 
                && _dict.ContainsKey(_ilHeadStatement.Operand.Id)) // is call
			{
				sNewName = Change(_ilHeadStatement.Operand.Id, iILStatement.Operator, false, true, false, out bModified);
			}
            else if (!Common.IsValidIECIdentifier(iILStatement.Operator) && _dict.ContainsKey(iILStatement.Id)) // modifier do not have a Pou operand
            {
                sNewName = Change(iILStatement.Id, iILStatement.Operator, false, false, false, out bModified);
            }
			else if (_dict.ContainsKey(iILStatement.Id))
			{
				sNewName = Change(iILStatement.Id, iILStatement.Operator, false, false, false, out bModified);
			}
			// The Operator is replaced only when Change reports a modification and returns a
			// non-empty name.
			if (bModified && !String.IsNullOrEmpty(sNewName))
			{
				iILStatement.Operator = sNewName;
				_bModified = true;
			}
		}

        /// <summary>
        /// Replaces the first output parameter named stOldName (case-insensitive) with stNewName,
        /// keeping its type, and returns whether a replacement happened.
        /// </summary>
        bool HandleOutputParams(string stNewName, string stOldName, IBoxTreeBox ibtb, ISignature signature)
        {
            bool bModified = false;

            for (int i=0; i < ibtb.OutputParams.Names.Length; i++)
            {
                string stOutputName = ibtb.OutputParams.Names[i];
                string stOutputType = ibtb.OutputParams.Types[i];

                // An output named like the signature's original name is skipped unless the
                // signature's POU type is fbf.
                if (signature != null 
                    && signature.OrgName.Equals(stOutputName, StringComparison.OrdinalIgnoreCase) 
                    && signature.POUType != Operator.fbf) // for assignment in call
                {
                    continue;
                }


                if (String.Equals(stOutputName, stOldName, StringComparison.OrdinalIgnoreCase))
                {
                    // Removing and inserting at the same index keeps the parameter in its
                    // position.
                    ibtb.OutputParams.RemoveParam(i);
                    ibtb.OutputParams.InsertParam(i, stNewName, stOutputType);
                    bModified |= true;
                    break;
                }

            }

            return bModified;

        }

        protected override void Process(ISTSnippet snippet)
        {
            bool bModified = false;

            ICrossRefCollection crossRefs = null;
            _dict.TryGetValue(snippet.Id, out crossRefs);
            // With no entry for the snippet id, cross references are gathered per text line by
            // line id and merged into one collection by union.
            if (crossRefs == null)
            {
                ISTImplementationObject obj = snippet.Snippet;
                for (int i = 0; i < obj.TextDocument.LineCount; i++)
                {
                    long lineId = obj.TextDocument.GetLineId(i);
                    ICrossRefCollection crossRefsLine = null;
                    if (_dict.TryGetValue(lineId, out crossRefsLine))
                    {
                        if (crossRefs != null && crossRefsLine != null)
                        {
                            crossRefs = crossRefs.GetUnion(crossRefsLine);
                        }
                        else
                        {
                            crossRefs = crossRefsLine;
                        }
                    }
                }
            }

            if (crossRefs != null)
            {
                string stText = snippet.Snippet.TextDocument.Text;
                // Keys are absolute text offsets: line start plus the node's offset within its
                // line, e.g. a line starting at 40 with node offset 5 gives 45. When the line id
                // is not found the offset stays line-relative. Add throws ArgumentException if two
                // nodes fall on the same key.
                Dictionary<short, ICrossReferenceNode> xrefNodesByLinearPos = new Dictionary<short, ICrossReferenceNode>();

                // always process text from up to down to avoid change of offsets in different lines
                foreach (ICrossReferenceNode node in crossRefs)
                {
                    short lineOffset = node.PositionOffset;
                    int nLine = snippet.Snippet.TextDocument.FindLineById(node.Position);
                    if (nLine >= 0)
                    {
                        short linearPos = (short)snippet.Snippet.TextDocument.GetLineStartOffset(nLine);
                        lineOffset += linearPos;
                    }

                    xrefNodesByLinearPos.Add(lineOffset, node);
                }

                // Descending order means a change at offset 45 is done before one at offset 10, so
                // a name of different length never shifts a position still to be handled.
                foreach (var kv in xrefNodesByLinearPos.OrderByDescending(p => p.Key))
                {
                    ICrossReferenceNode node = kv.Value;

                    IRefactoringRenameOperation renameOp = crossRefs[node] as IRefactoringRenameOperation;
                    if (renameOp != null)
                    {
                        string stOldName = renameOp.OldName;
                        string stNewName = renameOp.NewName;
                        
                        string stRenameName = String.Empty;

                        // set id generator from outer space so the text changes won't cause id errors themselves
                        snippet.Snippet.TextDocument.SetUniqueIdGenerator(_idGenerator);

                        short nPosition = kv.Key;
                        ICrossReferenceNode2 type = node as ICrossReferenceNode2;
                        // Nodes that are neither shadowed nor declarations keep an empty rename
                        // name and are left unchanged.
                        if (type != null && type.Shadowed) // variable has same name as POU so use ShadowedNewtext
                        {
                            stRenameName = type.ShadowedNewText;
                        }
                        else if (node.MatchType.HasFlag(CrossReferenceMatchType.Declaration))
                        {
                            stRenameName = stNewName;
                        }

                        if (!String.IsNullOrEmpty(stRenameName) 
                            && ChangeTextPossible(stText, stOldName, nPosition, node.Length)) // check if change is ok
                        {
                            // stText is passed by ref, so each later change works on the already
                            // changed text; the document is written once after the loop.
                            bModified |= DoTextChangeIfPossible(ref stText, stRenameName, stOldName, nPosition, node.Length, false);
                        }
                    }
                }

                if (bModified)
                {
                    snippet.Snippet.TextDocument.Text = stText;
                }
            }
            if (bModified)
			{
				_bModified = true;
			}
        }
		#endregion
	}
}
