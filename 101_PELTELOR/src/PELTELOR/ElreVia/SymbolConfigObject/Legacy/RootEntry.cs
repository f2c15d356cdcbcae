/*
 * Forms the root of the legacy symbol tree. Unlike a nested namespace, it always declares its own
 * branch, interface and child arrays, without the duplicate check. It then walks two levels: each
 * child and, right after it, each of that child's sorted children. AddGvlEntries follows the same
 * two-level walk and passes the child array's upper bound. Export puts every child directly into
 * one node list without adding a node for the root itself.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Text;

using PELTELOR.ElreVia.Core.LanguageModel;

#endregion

namespace PELTELOR.ElreVia.SymbolConfigObject.Legacy
{
    /// <summary>
    /// Class for root element in symboltree
    /// </summary>
    internal sealed class RootEntry : NamespacePathEntry
    {
        #region Methods

        #region AddDeclarations

        /// <summary>Adds variable declaration to the symbol configuration instance</summary>
        /// <param name="sbBranches"><see cref="System.Text.StringBuilder">StringBuilder</see> object linked to variables or branches declarations.</param>
        /// <param name="sbLeafs"><see cref="System.Text.StringBuilder">StringBuilder</see> object linked to leaf variables declarations.</param>
        /// <param name="stPrefix"><see cref="System.String">string</see> representing the prefixe of the symbol variables.</param>
        /// <param name="addLatencyOptimizationAttributes">Action for adding latency optimization variable attributes</param>
        internal override void AddDeclarations ( StringBuilder sbBranches, StringBuilder sbLeafs, 
					      String stPrefix, Action<StringBuilder> addLatencyOptimizationAttributes )
        {
            // An empty root produces nothing, and ChildVariableName stays unset.
            IList<SymbolPathEntry> content = this.SortedContent;
            if ( ( content == null ) || ( content.Count == 0 ) )
            {
                return;
            }
            // The child array name is the prefix plus ModifiedName or Name, as in
            // NamespacePathEntry.
            if ( this.ModifiedName != null )
            {
                SetChildVariableName(stPrefix + this.ModifiedName) ;
            }
            else
            {
                SetChildVariableName(stPrefix + this.Name);
            }

            // The root's branch and interface variables are declared unconditionally, whatever
            // Father holds.
            addLatencyOptimizationAttributes(sbBranches);
            if ( this._libVersion < Constants.s_version3220 )
            {
                sbBranches.AppendFormat("\t{0} : {1};\n", this.VariableName, SymbolPathEntry.BRANCHTYPE);
            }
            else
            {
                sbBranches.AppendFormat("\t{0} : {1};\n", this.VariableName, SymbolPathEntry.SORTEDBRANCHTYPE);
            }
            addLatencyOptimizationAttributes(sbBranches);
            sbBranches.AppendFormat("\t{0} : {1};\n", this.VariableNameInterface, SymbolPathEntry.IBASETREENODE);
            // The child arrays go straight into sbBranches with upper bound Count - 1; with five
            // children both are declared ARRAY[0..4].
            addLatencyOptimizationAttributes(sbBranches);
            if ( this._libVersion < Constants.s_version3220 )
            {
                sbBranches.AppendFormat("\t{0} : ARRAY[0..{1}] OF {2};\n", this.ChildVariableName, content.Count - 1, SymbolPathEntry.BRANCHTYPE);
            }
            else
            {
                sbBranches.AppendFormat("\t{0} : ARRAY[0..{1}] OF {2};\n", this.ChildVariableName, content.Count - 1, SymbolPathEntry.SORTEDBRANCHTYPE);
            }
            addLatencyOptimizationAttributes(sbBranches);
            sbBranches.AppendFormat("\t{0} : ARRAY[0..{1}] OF {2};\n", this.ChildVariableNameInterface, content.Count - 1, SymbolPathEntry.IBASETREENODE);

            // Each child declares itself first, and then its own sorted children are asked as
            // well. For a child that recurses on its own, such as a NamespacePathEntry, its
            // children's AddDeclarations therefore runs both from that recursion and from this
            // loop.
            foreach ( SymbolPathEntry child in content )
            {
                child.AddDeclarations ( sbBranches, sbLeafs, stPrefix, addLatencyOptimizationAttributes);
                // SortedContent of a child may be null for types whose override returns it, and
                // the inner loop then has nothing to visit.
                IList<SymbolPathEntry> childContent = child.SortedContent;

                foreach ( SymbolPathEntry grandChild in childContent ?? new List<SymbolPathEntry>() )
                {
                    grandChild.AddDeclarations(sbBranches, sbLeafs, stPrefix, addLatencyOptimizationAttributes);
                }
            }
        }
        #endregion
        #region AddGvlEntries

        /// <summary>Adds variable declaration to the symbol configuration instance</summary>
        /// <param name="stPrefix"><see cref="System.String">string</see> representing the prefixe of the symbol variables.</param>
        /// <param name="symbolConfigGvlEntries">List of objects linked to variable declarations</param>
        internal override void AddGvlEntries(String stPrefix, SymbolConfigGvlEntryDict symbolConfigGvlEntries)
        {
            // Same early exit and child-name rule as AddDeclarations.
            IList<SymbolPathEntry> content = this.SortedContent;
            if ((content == null) || (content.Count == 0))
            {
                return;
            }
            if (this.ModifiedName != null)
            {
                SetChildVariableName(stPrefix + this.ModifiedName);
            }
            else
            {
                SetChildVariableName(stPrefix + this.Name);
            }

            // The root registers its branch variable with -1 as the third argument, but the child
            // array with Count - 1, e.g. 4 for five children.
            if ( this._libVersion < Constants.s_version3220 )
            {
                symbolConfigGvlEntries.Add(this.VariableName, SymbolPathEntry.BRANCHTYPE, -1);
            }
            else
            {
                symbolConfigGvlEntries.Add(this.VariableName, SymbolPathEntry.SORTEDBRANCHTYPE, -1);
            }
            if ( this._libVersion < Constants.s_version3220 )
            {
                symbolConfigGvlEntries.Add(this.ChildVariableName, SymbolPathEntry.BRANCHTYPE, content.Count - 1);
            }
            else
            {
                symbolConfigGvlEntries.Add(this.ChildVariableName, SymbolPathEntry.SORTEDBRANCHTYPE, content.Count - 1);
            }		

            // Mirrors the two-level walk of AddDeclarations.
            foreach (SymbolPathEntry child in content)
            {
                child.AddGvlEntries(stPrefix, symbolConfigGvlEntries);
                IList<SymbolPathEntry> childContent = child.SortedContent;

                foreach (SymbolPathEntry grandChild in childContent ?? new List<SymbolPathEntry>())
                {
                    grandChild.AddGvlEntries(stPrefix, symbolConfigGvlEntries);
                }

            }
        }
        #endregion
        #region Export
        /// <summary>
        /// There is no AddNode or CloseNode for the root: its children are exported straight into
        /// the list opened here, which happens only while Father is null.
        /// </summary>
        internal override void Export(SymbolExport export, IScope scope)
        {
            IList<SymbolPathEntry> content = this.SortedContent;
            if ((content == null) || (content.Count == 0))
            {
                return;
            }
            if (this.Father == null)
            {
                export.OpenNodeList();
            }
            
            foreach (SymbolPathEntry var in content)
            {
                var.Export(export, scope);
            }

            if (this.Father == null)
            {
                export.CloseNodeList();
            }
        }
        #endregion

        #endregion

        #region CTOR/DTOR
        /// <summary>
        /// Passes the version on to NamespacePathEntry, where null falls back to s_version3220 and
        /// the root is marked as non-application.
        /// </summary>
        internal RootEntry (Version libVersion)
						: base(libVersion)
        {
        }
        #endregion
    }
}
