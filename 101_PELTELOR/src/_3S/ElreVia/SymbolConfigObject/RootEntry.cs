/*
 * Forms the top of the symbol tree. Unlike NamespacePathEntry, it declares its own node, interface
 * and child arrays regardless of Father. It then works two levels down, calling each child and
 * then each of that child's sorted children directly. Export opens the node list but adds no node
 * for the root itself, so the root's children become the top-level exported nodes.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    internal class RootEntry : NamespacePathEntry
    {
        public RootEntry(System.Version libVersion)
        {
            _libVersion = libVersion;
            if (_libVersion == null)
                _libVersion = new System.Version("3.2.2.0");
            _bApplication = false;
        }

        /// <summary>
        /// Writes four declarations, each preceded by a latency callback, and then works through
        /// the children and grandchildren.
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

            addLatencyOptimizationAttributes(sbBranches);
            if (_libVersion < s_version3220)
                sbBranches.AppendFormat("\t{0} : {1};\n", VariableName, BRANCHTYPE);
            else
                sbBranches.AppendFormat("\t{0} : {1};\n", VariableName, SORTEDBRANCHTYPE);

            addLatencyOptimizationAttributes(sbBranches);
            sbBranches.AppendFormat("\t{0} : {1};\n", VariableNameInterface, IBASETREENODE);

            addLatencyOptimizationAttributes(sbBranches);
            if (_libVersion < s_version3220)
                sbBranches.AppendFormat("\t{0} : ARRAY[0..{1}] OF {2};\n", ChildVariableName, subList.Count - 1, BRANCHTYPE);
            else
                sbBranches.AppendFormat("\t{0} : ARRAY[0..{1}] OF {2};\n", ChildVariableName, subList.Count - 1, SORTEDBRANCHTYPE);

            addLatencyOptimizationAttributes(sbBranches);
            sbBranches.AppendFormat("\t{0} : ARRAY[0..{1}] OF {2};\n", ChildVariableNameInterface, subList.Count - 1, IBASETREENODE);


            // Each grandchild gets a call here as well as any call from its parent's own
            // AddDeclarations. The "name :" checks in NamespacePathEntry and SignaturePathEntry
            // stop their child arrays from being declared a second time.
            for (int i = 0; i < subList.Count; i++)
            {
                SymbolPathEntry entryNamespace = subList[i];
                entryNamespace.AddDeclarations(sbBranches, sbLeafs, stPrefix, addLatencyOptimizationAttributes);

                // The child's SortedContent is read here, so the grandchildren's indices are set
                // before they are used.
                IList<SymbolPathEntry> subSubList = entryNamespace.SortedContent;
                foreach (SymbolPathEntry entry in subSubList)
                {
                    entry.AddDeclarations(sbBranches, sbLeafs, stPrefix, addLatencyOptimizationAttributes);
                }
            }
        }


        /// <summary>
        /// Unlike NamespacePathEntry, this registers the root's own node without checking Father.
        /// It passes the child array's upper bound, subList.Count - 1, instead of -1; two children
        /// give 1.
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

            if (_libVersion < s_version3220)
                gvlEntries.Add(VariableName, BRANCHTYPE, -1);
            else
                gvlEntries.Add(VariableName, SORTEDBRANCHTYPE, -1);

            if (_libVersion < s_version3220)
                gvlEntries.Add(ChildVariableName, BRANCHTYPE, subList.Count - 1);
            else
                gvlEntries.Add(ChildVariableName, SORTEDBRANCHTYPE, subList.Count - 1);

            for (int i = 0; i < subList.Count; i++)
            {
                SymbolPathEntry entryNamespace = subList[i];
                entryNamespace.AddGvlEntries(stPrefix, gvlEntries);

                IList<SymbolPathEntry> subSubList = entryNamespace.SortedContent;
                foreach (SymbolPathEntry entry in subSubList)
                {
                    entry.AddGvlEntries(stPrefix, gvlEntries);
                }
            }
        }

        /// <summary>
        /// The root itself never calls AddNode, so the exported list starts directly with its
        /// children.
        /// </summary>
        public override void Export(SymbolExport export, IScope scope)
        {
            IList<SymbolPathEntry> subList = SortedContent;
            if (subList == null || subList.Count == 0)
            {
                return;
            }
            if (_father == null)
            {
                export.OpenNodeList();
            }
            for (int i = 0; i < subList.Count; i++)
            {
                SymbolPathEntry entry = subList[i];
                entry.Export(export, scope);
            }
            if (_father == null)
            {
                export.CloseNodeList();
            }
        }
    }
}
