/*
 * Provides the behaviour shared by tree nodes that own children: a lazily sorted child list, the
 * init code that links each node to its children and father, and the export walk. SortedContent
 * fixes the order of the children and each child's Index once. AddInitcode and Export then visit
 * the children in that order, calling the same method on each child to recurse. Subclasses supply
 * the declarations of the variables that this init code assigns.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Text;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;

#endregion

namespace PELTELOR.ElreVia.SymbolConfigObject.Legacy
{
    /// <summary>Class for forming entries in symbol path for global structures and units</summary>
    internal abstract class ParentPathEntry : SymbolPathEntry
    {
        #region Methods
        #region AddInitcode

        /// <summary>Adds code in the initialization routine of the symbol configuration.</summary>
        /// <param name="sbInit"><see cref="System.Text.StringBuilder">StringBuilder</see> object linked to initialization code.</param>
        /// <param name="scope">The scope in which the <see cref="IVariable">variable</see> will be compiled.</param>
        internal override void AddInitcode(StringBuilder sbInit, IScope scope)
        {
            // Nodes without children emit no init code, matching the declaration methods, which
            // also skip them.
            IList<SymbolPathEntry> content = this.SortedContent;
            if ((content == null) || (content.Count == 0))
            {
                return;
            }

            // Each line targets the __Symbols instance. The interface variable is assigned from
            // the branch, _pChildren points at the child interface array, and _iChildCount holds
            // the child count, e.g. 3 for an array declared ARRAY[0..2].
            sbInit.AppendFormat("\t{0}.{1} := {0}.{2};\n", "__Symbols", this.VariableNameInterface, this.VariableName);
            sbInit.AppendFormat("\t{0}.{1}._pChildren := ADR({0}.{2});\n", "__Symbols", this.VariableName, this.ChildVariableNameInterface);
            sbInit.AppendFormat("\t{0}.{1}._iChildCount := {2};\n", "__Symbols", this.VariableName, this.SortedContent.Count);
            // A top-level node gets _Father := 0; any other node references its father's branch
            // variable.
            if (this.Father != null)
            {
                sbInit.AppendFormat("\t{0}.{1}._Father := {0}.{2};\n", "__Symbols", this.VariableName, this.Father.VariableName);
            }
            else
            {
                sbInit.AppendFormat("\t{0}.{1}._Father := 0;\n", "__Symbols", this.VariableName);
            }
            sbInit.AppendFormat("\t{0}.{1}._pstName := ADR('{2}');\n", "__Symbols", this.VariableName, this.Name);
            sbInit.AppendFormat("\t{0}.{1}._type := {2};\n", "__Symbols", this.VariableName, this.NodeType);

            // Children are initialised after their parent, in sorted order.
            foreach (SymbolPathEntry var in content)
            {
                var.AddInitcode(sbInit, scope);
            }
        }
        #endregion

        #region Export

        /// <summary>Performs an export</summary>
        /// <param name="export">Object performing the export</param>
        /// <param name="scope">The scope in which the <see cref="IVariable">variable</see> was compiled.</param>
        internal override void Export(SymbolExport export, IScope scope)
        {
            IList<SymbolPathEntry> content = this.SortedContent;
            if ((content == null) || (content.Count == 0))
            {
                return;
            }
            // Only the top-level node opens and closes the node list, so the whole subtree lands
            // in a single list.
            if (this.Father == null)
            {
                export.OpenNodeList();
            }
            // When AddNode returns false, the children are skipped and CloseNode is not called,
            // which keeps the add and close calls paired.
            if (export.AddNode(this, scope))
            {
                foreach (SymbolPathEntry var in content)
                {
                    var.Export(export, scope);
                }
                export.CloseNode();
            }
            if (this.Father == null)
            {
                export.CloseNodeList();
            }
        }
        #endregion
        #endregion
        #region Overides
        #region SortedContent
        internal override IList<SymbolPathEntry> SortedContent
        {
            get
            {
                // Built once, on first access, from the values of Content; Content must be an
                // LDictionary<string, SymbolPathEntry> or the cast throws. The values are sorted
                // with SymbolPathEntryComparer and each child's Index is set to its position, e.g.
                // the third sorted child gets Index 2. Later reads return the cached list.
                if (this._sortedContent == null)
                {
                    this._sortedContent = new LList<SymbolPathEntry>(((LDictionary<string, SymbolPathEntry>)this.Content).Values);
                    SymbolPathEntryComparer comp = new SymbolPathEntryComparer();
                    this._sortedContent.Sort(comp);
                    for (int i = 0; i < this._sortedContent.Count; i++)
                    {
                        this._sortedContent[i].Index = i;
                    }
                }

                return this._sortedContent;
            }
        }
        #endregion
        #endregion
        #region CTOR/DTOR
        protected ParentPathEntry() 
            :base()
        {
        }
        #endregion
    }
}
