/*
 * Represents a namespace node in the legacy symbol tree and writes the text that declares it and
 * its children. AddDeclarations and AddGvlEntries first fix the child array name from the prefix
 * and the modified or plain name. They then emit the node's own branch variable only when it has
 * no father, then the child array sized to the sorted child count, and finally recurse into each
 * child in sorted order. The library version given at construction chooses between the plain and
 * the sorted branch type. The application flag lets variable entries stop their address walk at
 * this node.
 */
#region Using directives

using System;
using System.Text;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

#endregion

namespace PELTELOR.ElreVia.SymbolConfigObject.Legacy
{
    /// <summary>Class for forming entries of namespaces in symbol path</summary>
    internal class NamespacePathEntry : ParentPathEntry
    {
        #region Attributes
        /// <summary>
        /// Set through SetChildVariableName by AddDeclarations or AddGvlEntries; it stays null
        /// until one of them has run on a node that has children, so ChildVariableName must not be
        /// read before that.
        /// </summary>
        private String _stChildVariableName;

        /// <summary>
        /// Compared against Constants.s_version3220: a lower version selects BRANCHTYPE, an equal
        /// or higher one SORTEDBRANCHTYPE. The constructors substitute s_version3220 for null, so
        /// it is never null.
        /// </summary>
        protected readonly Version _libVersion;
        /// <summary>
        /// Exposed as IsApplication; VariablePathEntry stops prefixing father names to an address
        /// when it reaches a namespace with this flag set.
        /// </summary>
        private readonly Boolean _bApplication;
        #endregion

        #region methods

        #region AddDeclarations

        /// <summary>Adds variable declaration to the symbol configuration instance</summary>
        /// <param name="sbBranches"><see cref="System.Text.StringBuilder">StringBuilder</see> object linked to global variables or branches declarations.</param>
        /// <param name="sbLeafs"><see cref="System.Text.StringBuilder">StringBuilder</see> object linked to leaf variables declarations.</param>
        /// <param name="stPrefix"><see cref="System.String">string</see> representing the prefixe of the symbol variables.</param>
        /// <param name="addLatencyOptimizationAttributes">Action for adding latency optimization variable attributes</param>
        internal override void AddDeclarations ( StringBuilder sbBranches, StringBuilder sbLeafs, 
																String stPrefix, Action<StringBuilder> addLatencyOptimizationAttributes )
        {
            // Missing or empty content returns before the child name is set or anything is
            // written, so a namespace without children leaves no trace in either buffer.
            IList<SymbolPathEntry> content =  this.SortedContent;
            if ( ( content == null ) || ( content.Count == 0 ) )
            {
                return;
            }
            // The child array name is the prefix plus ModifiedName when one exists, otherwise plus
            // Name, e.g. prefix "P_" and name "Lib" give "P_Lib".
            if ( this.ModifiedName != null )
            {
                SetChildVariableName(stPrefix + this.ModifiedName);
            }
            else
            {
                SetChildVariableName(stPrefix + this.Name);
            }

            // Only a top-level node declares its own branch and interface variables here; a nested
            // namespace is covered as one element of its father's child array.
            if ( this.Father == null )
            {
																// The latency callback runs before each declaration
																// line, so it can write its attributes directly
																// ahead of that line.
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
            }

						// If sbBranches already holds the child array name followed by " :", e.g.
						// from another entry with the same prefix and name, the arrays are not
						// declared again. The upper bound is Count - 1, so three children give
						// ARRAY[0..2].
						if ( !sbBranches.ToString().Contains( this.ChildVariableName + " :" ) )
						{
								addLatencyOptimizationAttributes(sbBranches);
								if ( this._libVersion < Constants.s_version3220 )
								{
												sbBranches.AppendFormat("\t{0} : ARRAY[0..{1}] OF {2};\n",
																																this.ChildVariableName,
																																content.Count - 1,
																																SymbolPathEntry.BRANCHTYPE);
								}
								else
								{
												sbBranches.AppendFormat("\t{0} : ARRAY[0..{1}] OF {2};\n",
																																this.ChildVariableName,
																																content.Count - 1,
																																SymbolPathEntry.SORTEDBRANCHTYPE);
								}
								addLatencyOptimizationAttributes(sbBranches);
								sbBranches.AppendFormat("\t{0} : ARRAY[0..{1}] OF {2};\n",
																				this.ChildVariableNameInterface,
																				content.Count - 1,
																				SymbolPathEntry.IBASETREENODE);
						}

            // Children are processed in sorted order, the same order in which SortedContent
            // assigned their Index values.
            foreach ( SymbolPathEntry ent in content )
            {
                ent.AddDeclarations ( sbBranches, sbLeafs, stPrefix, addLatencyOptimizationAttributes );
            }
        }
        #endregion

        #region AddGvlEntries
        /// <summary>Adds variable declaration to the symbol configuration instance</summary>
        /// <param name="stPrefix"><see cref="System.String">string</see> representing the prefixe of the symbol variables.</param>
        /// <param name="symbolConfigGvlEntries">List of objects linked to variable declarations</param>
        internal override void AddGvlEntries(String stPrefix, SymbolConfigGvlEntryDict symbolConfigGvlEntries)
        {
            // Same early exit and child-name rule as AddDeclarations, so either method on its own
            // sets ChildVariableName.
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

            // Only a top-level namespace registers its own branch variable; -1 is passed as the
            // third argument here and for the child array below.
            if (this.Father == null)
            {
																if ( this._libVersion < Constants.s_version3220 )
																{
																				symbolConfigGvlEntries.Add( this.VariableName, SymbolPathEntry.BRANCHTYPE, -1);
																}
																else
																{
																				symbolConfigGvlEntries.Add( this.VariableName, SymbolPathEntry.SORTEDBRANCHTYPE, -1);
																}
            }
            if ( this._libVersion < Constants.s_version3220 )
            {
                symbolConfigGvlEntries.Add(this.ChildVariableName, SymbolPathEntry.BRANCHTYPE, -1);
            }
            else
            {
                symbolConfigGvlEntries.Add(this.ChildVariableName, SymbolPathEntry.SORTEDBRANCHTYPE, -1);
            }

            // Recursion lets nested namespaces and signatures register their entries after this
            // node's entries.
            foreach (SymbolPathEntry var in content)
            {
                var.AddGvlEntries(stPrefix, symbolConfigGvlEntries);
            }
        }
        #endregion
        #region ChildVariableName
        internal override String ChildVariableName
        {
            get
            {
                return this._stChildVariableName;
            }
        }

        internal void SetChildVariableName(String value)
        {
            this._stChildVariableName = value;
        }
        #endregion
        #region IsApplication
        /// <summary>Is Namespace an application namespace</summary>
        /// <value>is application namespace if true.</value>
        internal Boolean IsApplication
        {
            get
            {
                return this._bApplication;
            }
        }
        #endregion

        #endregion

        #region CTOR
        /// <summary>
        /// The parameterless constructor assumes s_version3220, so sorted branch types are emitted,
        /// and marks the node as non-application.
        /// </summary>
        internal NamespacePathEntry( )
            : base()
        {
            this._libVersion = Constants.s_version3220;
            this._bApplication = false;
        }
        internal NamespacePathEntry(Version libVersion)
						:this(libVersion, false)
        {
        }
        internal NamespacePathEntry(Version libVersion, Boolean bApplication)
            : base()
        {
            // A null version falls back to s_version3220, so the version comparisons in the emit
            // methods always have a value to compare.
            this._libVersion = libVersion ?? Constants.s_version3220;
            this._bApplication = bApplication;
        }
        #endregion
    }
}
