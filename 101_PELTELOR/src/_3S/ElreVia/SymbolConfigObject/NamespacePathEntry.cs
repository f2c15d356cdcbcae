/*
 * Builds the branch-node part of the generated symbol tree for an entry that owns children. It
 * declares the node's variables and child arrays as text, registers the same variables in a GVL
 * entry dictionary, and recurses into the sorted children. AddDeclarations and AddGvlEntries both
 * set ChildVariableName from the prefix and the modified or plain name before they use it, so
 * either one can run first. The library version picks between the plain and sorted branch types,
 * and a null version falls back to 3.2.2.0.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    internal class NamespacePathEntry : ParentPathEntry
    {
        /// <summary>
        /// Holds prefix plus ModifiedName, or prefix plus Name when no modified name is set. It is
        /// null until AddDeclarations or AddGvlEntries runs on an entry that has children.
        /// </summary>
        protected string _stChildVariableName;
        protected System.Version _libVersion;
        /// <summary>
        /// VariablePathEntry.AddInitcode reads this through IsApplication and stops building a
        /// variable's dotted path at this entry.
        /// </summary>
        protected bool _bApplication;

        protected static System.Version s_version3220 = new System.Version("3.2.2.0");
        protected static System.Version s_version33220 = new System.Version("3.3.2.20");
        protected static System.Version s_version3400 = new System.Version("3.4.0.0");

        #region ctor
        public NamespacePathEntry()
        {
            _libVersion = new System.Version("3.2.2.0");
            _bApplication = false;
        }

        public NamespacePathEntry(System.Version libVersion)
        {
            _libVersion = libVersion;
            if (_libVersion == null)
                _libVersion = new System.Version("3.2.2.0");
            _bApplication = false;
        }

        public NamespacePathEntry(System.Version libVersion, bool bApplication)
        {
            _libVersion = libVersion;
            if (_libVersion == null)
                _libVersion = new System.Version("3.2.2.0");
            _bApplication = bApplication;
        }
        #endregion ctor

        #region Properties
        public override string ChildVariableName
        {
            get
            {
                return _stChildVariableName;
            }
            set
            {
                _stChildVariableName = value;
            }
        }

        public bool IsApplication
        {
            get
            {
                return _bApplication;
            }
        }
        #endregion Properties

        /// <summary>
        /// An entry with no children writes nothing and leaves ChildVariableName unchanged. The
        /// callback runs before each declaration so it can add attribute lines in front of it.
        /// </summary>
        public override void AddDeclarations(LStringBuilder sbBranches, LStringBuilder sbLeafs, string stPrefix, Action<LStringBuilder> addLatencyOptimizationAttributes)
        {
            IList<SymbolPathEntry> subList = SortedContent;
            if (subList == null || subList.Count == 0)
                return;

            if (_stModifiedName != null)
                ChildVariableName = stPrefix + ModifiedName;
            else
                ChildVariableName = stPrefix + Name;

            // Only a top-level entry, one with no Father, declares its own node and interface
            // variables here.
            if (Father == null)
			{
                addLatencyOptimizationAttributes(sbBranches);
                if (_libVersion < s_version3220)
                    sbBranches.AppendFormat("\t{0} : {1};\n", VariableName, BRANCHTYPE);
                else
                    sbBranches.AppendFormat("\t{0} : {1};\n", VariableName, SORTEDBRANCHTYPE);

                addLatencyOptimizationAttributes(sbBranches);
                sbBranches.AppendFormat("\t{0} : {1};\n", VariableNameInterface, IBASETREENODE);
            }

            // The search for "name :" in the text built so far stops a child array from being
            // declared twice when several entries resolve to the same ChildVariableName.
            string stBranches = sbBranches.ToString();
            if (!stBranches.Contains(ChildVariableName + " :"))
            {
                addLatencyOptimizationAttributes(sbBranches);
                // The arrays are zero-based up to Count - 1, so three children give ARRAY[0..2].
                if (_libVersion < s_version3220)
                    sbBranches.AppendFormat("\t{0} : ARRAY[0..{1}] OF {2};\n", ChildVariableName, subList.Count - 1, BRANCHTYPE);
                else
                    sbBranches.AppendFormat("\t{0} : ARRAY[0..{1}] OF {2};\n", ChildVariableName, subList.Count - 1, SORTEDBRANCHTYPE);

                addLatencyOptimizationAttributes(sbBranches);
                sbBranches.AppendFormat("\t{0} : ARRAY[0..{1}] OF {2};\n", ChildVariableNameInterface, subList.Count - 1, IBASETREENODE);
            }

            // Children are visited in SortedContent order, which is the order of the indices
            // assigned in ParentPathEntry.
            for (int i = 0; i < subList.Count; i++)
            {
                SymbolPathEntry entry = subList[i];
                entry.AddDeclarations(sbBranches, sbLeafs, stPrefix, addLatencyOptimizationAttributes);
            }
        }

        /// <summary>
        /// Does the same work as AddDeclarations but writes dictionary entries instead of text. The
        /// bound argument is -1 for both variables here.
        /// </summary>
        internal override void AddGvlEntries(string stPrefix, GVLEntryDict gvlEntries)
        {
            IList<SymbolPathEntry> subList = SortedContent;
            if (subList == null || subList.Count == 0)
                return;

            if (_stModifiedName != null)
                ChildVariableName = stPrefix + ModifiedName;
            else
                ChildVariableName = stPrefix + Name;

            if (Father == null)
                if (_libVersion < s_version3220)
                    gvlEntries.Add(VariableName, BRANCHTYPE, -1);
                else
                    gvlEntries.Add(VariableName, SORTEDBRANCHTYPE, -1);
            if (_libVersion < s_version3220)
                gvlEntries.Add(ChildVariableName, BRANCHTYPE, -1);
            else
                gvlEntries.Add(ChildVariableName, SORTEDBRANCHTYPE, -1);

            for (int i = 0; i < subList.Count; i++)
            {
                SymbolPathEntry entry = subList[i];
                entry.AddGvlEntries(stPrefix, gvlEntries);
            }
        }
    }
}
