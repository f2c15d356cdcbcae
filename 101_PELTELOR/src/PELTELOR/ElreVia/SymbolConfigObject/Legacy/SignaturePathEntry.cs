/*
 * Describes a node whose children are variable entries and declares the array that holds those
 * leaves. Its child array name is derived from its namespace and name each time it is read, rather
 * than stored. AddDeclarations writes the node's own branch only at top level, then the leaf array
 * into sbLeafs. With OPC UA support on a library of at least s_version3550, it also lets every
 * child declare its attribute array. AddGvlEntries registers the same variables, and the version
 * and OPC UA flag passed at construction choose among LEAFTYPE, SORTEDLEAFTYPE and
 * SORTEDLEAFTYPE2.
 */
#region Using directives

using System;
using System.Text;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;

#endregion

namespace PELTELOR.ElreVia.SymbolConfigObject.Legacy
{
    /// <summary>Class for forming entries for variable path.</summary>
    internal sealed class SignaturePathEntry : ParentPathEntry
    {
        #region Constants

        /// <summary>
        /// Below s_version3220, plain branch and leaf types are used. From s_version3550, together
        /// with _bSupportOPCUA, the second sorted leaf type and attribute arrays are used.
        /// </summary>
        private readonly Version _libVersion;
        private readonly Boolean _bSupportOPCUA;
        #endregion
        #region Override

        #region ChildVariableName
        internal override String ChildVariableName
        {
            get
            {
                // Built on every read: "__", then the namespace with dots replaced by underscores
                // followed by "__", then ModifiedName or Name. Namespace "A.B" and name "S" give
                // "__A_B__S"; with no namespace the result is "__S".
                StringBuilder sb = new StringBuilder("__");

                if (!String.IsNullOrEmpty(this.Namespace))
                {
                    sb.Append(this.Namespace.Replace('.', '_'));
                    sb.Append("__");
                }

                if (this.ModifiedName != null)
                {
                    sb.Append(this.ModifiedName);
                }
                else
                {
                    sb.Append(this.Name);
                }

                return sb.ToString();
            }
        }
        #endregion
        #endregion
        #region Method
        #region AddDeclarations

        /// <summary>Adds variable declaration to the symbol binding.</summary>
        /// <param name="sbBranches"><see cref="System.Text.StringBuilder">StringBuilder</see> object linked to branches declarations.</param>
        /// <param name="sbLeafs"><see cref="System.Text.StringBuilder">StringBuilder</see> object linked to leaf variables declarations.</param>
        /// <param name="stPrefix"><see cref="System.String">string</see> representing the prefixe of the symbol variables.</param>
        /// <param name="addLatencyOptimizationAttributes">Action for adding latency optimization variable attributes</param>
        internal override void AddDeclarations ( StringBuilder sbBranches, StringBuilder sbLeafs, 
																String stPrefix, Action<StringBuilder> addLatencyOptimizationAttributes )
        {
            // Uses Content directly rather than SortedContent, so the loops below follow
            // dictionary order. A Content of any other type yields null and is treated like an
            // empty one.
            LDictionary<String, SymbolPathEntry> content = this.Content as LDictionary<String, SymbolPathEntry>;
            if ( ( content == null ) || ( content.Count == 0 ) )
            {
                return;
            }

            // Only a top-level node of this kind declares its own branch and interface variables.
            if ( this.Father == null )
            {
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

						// The leaf arrays are declared once per name: if sbLeafs already holds the
						// child name followed by " :", e.g. from another entry with the same
						// namespace and name, nothing is added. The upper bound is Count - 1.
						if ( !sbLeafs.ToString().Contains( this.ChildVariableName + " :" ) )
						{
								addLatencyOptimizationAttributes(sbLeafs);
								// The version test comes first, so below s_version3220 the OPC UA
								// flag has no effect. After that, OPC UA with s_version3550 or
								// later gives SORTEDLEAFTYPE2, and every other case gives
								// SORTEDLEAFTYPE.
								if ( this._libVersion < Constants.s_version3220 )
								{
												sbLeafs.AppendFormat("\t{0} : ARRAY[0..{1}] OF {2};\n",
																				this.ChildVariableName,
																				content.Count - 1,
																				SymbolPathEntry.LEAFTYPE);
								}
								else if ( ( this._bSupportOPCUA ) && ( this._libVersion >= Constants.s_version3550 ) )
								{
												sbLeafs.AppendFormat("\t{0} : ARRAY[0..{1}] OF {2};\n",
																this.ChildVariableName,
																content.Count - 1,
																 SymbolPathEntry.SORTEDLEAFTYPE2);
								}
								else
								{
												sbLeafs.AppendFormat("\t{0} : ARRAY[0..{1}] OF {2};\n",
																				this.ChildVariableName,
																				content.Count - 1,
																				SymbolPathEntry.SORTEDLEAFTYPE);
								}
								addLatencyOptimizationAttributes(sbLeafs);
								sbLeafs.AppendFormat("\t{0} : ARRAY[0..{1}] OF {2};\n",
																this.ChildVariableNameInterface,
																content.Count - 1,
																SymbolPathEntry.IBASETREENODE);
						}

            // Attribute arrays are declared only with OPC UA support, a version of at least
            // s_version3550 and no ModifiedNamespace. Every child is cast to VariablePathEntry, so
            // any other entry type here throws InvalidCastException.
            if ( ( this._bSupportOPCUA ) && ( this._libVersion >= Constants.s_version3550 ) && ( this.ModifiedNamespace == null ) )
            {
                //Attribute declarations
                foreach ( SymbolPathEntry entry in content.Values)
                {
                    ((VariablePathEntry)entry).AddDeclarations(sbBranches, sbLeafs, stPrefix, addLatencyOptimizationAttributes);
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
            // Same Content access and empty check as AddDeclarations.
            LDictionary<String, SymbolPathEntry> content = this.Content as LDictionary<String, SymbolPathEntry>;
            if ((content == null) || (content.Count == 0))
            {
                return;
            }

            if (this.Father == null)
            {
                if ( this._libVersion < Constants.s_version3220 )
                {
                    symbolConfigGvlEntries.Add(this.VariableName, SymbolPathEntry.BRANCHTYPE, -1);
                }
                else
                {
                    symbolConfigGvlEntries.Add(this.VariableName, SymbolPathEntry.SORTEDBRANCHTYPE, -1);
                }
            }   
							
            // Same version and OPC UA choice as the leaf array declaration, with Count - 1 passed
            // as the third argument.
            if ( this._libVersion < Constants.s_version3220 )
            {
                symbolConfigGvlEntries.Add(this.ChildVariableName, SymbolPathEntry.LEAFTYPE, content.Count - 1);
            }
            else if ( ( this._bSupportOPCUA ) && ( this._libVersion >= Constants.s_version3550 ) )
            {
                symbolConfigGvlEntries.Add( this.ChildVariableName, SymbolPathEntry.SORTEDLEAFTYPE2, content.Count - 1);
            }
            else
            {
                symbolConfigGvlEntries.Add(this.ChildVariableName, SymbolPathEntry.SORTEDLEAFTYPE, content.Count - 1);
            }

			// Unlike AddDeclarations, this loop does not depend on ModifiedNamespace.
			if ( ( this._bSupportOPCUA ) && (this._libVersion >= Constants.s_version3550 ) )
            {
                //Attribute array pointer declarations
                foreach ( SymbolPathEntry entry in content.Values)
                {
                    ((VariablePathEntry)entry).AddGvlEntries ( stPrefix, symbolConfigGvlEntries );
                }
            }
        }
        #endregion
        #endregion
        #region CTOR/DTOR
        internal SignaturePathEntry ( Version libVersion, Boolean bSupportOPCUA )
            :base()
        {
            // A null version falls back to s_version3220.
            this._libVersion = libVersion ?? Constants.s_version3220;
            this._bSupportOPCUA = bSupportOPCUA;
        }
        #endregion
    }
}
