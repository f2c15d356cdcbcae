/*
 * Holds the shared behaviour of entries that own children. It writes the init code that links a
 * node to its child array, parent, name and type, and it exports the node together with its
 * subtree. It also builds and caches the sorted child list that the other methods iterate. Child
 * indices are assigned only inside SortedContent, so that getter has to run before any child's
 * Index is meaningful.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    internal abstract class ParentPathEntry : SymbolPathEntry
    {
        public override void AddInitcode(LStringBuilder sbInit, IScope scope, bool bLatencyEnabled)
        {
            // Every generated assignment addresses a member of this global root, for example
            // __Symbols.<VariableName>.
            string stRootName = "__Symbols";

            IList<SymbolPathEntry> subList = SortedContent;
            if (subList == null || subList.Count == 0)
                return;

            sbInit.AppendFormat("\t{0}.{1} := {0}.{2};\n", stRootName, VariableNameInterface, VariableName);
            // Points the child pointer at the interface array and stores the child count. Both
            // depend on AddDeclarations having declared that array under the same
            // ChildVariableNameInterface.
            sbInit.AppendFormat("\t{0}.{1}._pChildren := ADR({0}.{2});\n", stRootName, VariableName, ChildVariableNameInterface);
            sbInit.AppendFormat("\t{0}.{1}._iChildCount := {2};\n", stRootName, VariableName, SortedContent.Count);

            // A top-level node gets 0 as its parent.
            if (Father != null)
                sbInit.AppendFormat("\t{0}.{1}._Father := {0}.{2};\n", stRootName, VariableName, Father.VariableName);
            else
                sbInit.AppendFormat("\t{0}.{1}._Father := 0;\n", stRootName, VariableName);

            sbInit.AppendFormat("\t{0}.{1}._pstName := ADR('{2}');\n", stRootName, VariableName, Name);
            sbInit.AppendFormat("\t{0}.{1}._type := {2};\n", stRootName, VariableName, NodeType);

            for (int i = 0; i < subList.Count; i++)
            {
                SymbolPathEntry entry = subList[i];
                // If a child throws an exception whose text contains the resource message keyed
                // SymbolConfig.Error.NoPopertyAttributes, that child is skipped and its siblings
                // are still generated. Any other exception is rethrown.
                try
                {
                    entry.AddInitcode(sbInit, scope, bLatencyEnabled);
                }
                catch (Exception ex)
                {
                    if (!ex.ToString().Contains(string.Format(Strings.GetString("SymbolConfig.Error.NoPopertyAttributes"))))
                        throw ex;
                }
            }
        }

        public override void Export(SymbolExport export, IScope scope)
        {

            IList<SymbolPathEntry> subList = SortedContent;
            if (subList == null || subList.Count == 0)
            {
                return;
            }
            // Only the top-level node opens and closes the enclosing node list. Nested nodes add
            // themselves into their parent's list.
            if (_father == null)
            {
                export.OpenNodeList();
            }
            // When AddNode returns false, neither the children nor CloseNode are processed.
            if (export.AddNode(this, scope))
            {
                for (int i = 0; i < subList.Count; i++)
                {
                    SymbolPathEntry entry = subList[i];
                    entry.Export(export, scope);
                }
                export.CloseNode();
            }
            if (_father == null)
            {
                export.CloseNodeList();
            }
        }

        public override IList<SymbolPathEntry> SortedContent
        {
            get
            {
                // The list is built and cached on first read, so later changes to Content are not
                // picked up while the cache is set. The cast requires Content to be an
                // LDictionary. After sorting, each child's Index is its position in the list,
                // starting at 0.
                if (_sortedContent == null)
                {
                    _sortedContent = new LList<SymbolPathEntry>(((LDictionary<string, SymbolPathEntry>)Content).Values);
                    SymbolPathEntryComparer comparer = new SymbolPathEntryComparer();
                    _sortedContent.Sort(comparer);
                    for (int i = 0; i < _sortedContent.Count; i++)
                    {
                        SymbolPathEntry entry = _sortedContent[i];
                        entry.Index = i;
                    }
                }
                return _sortedContent;
            }
        }
    }
}
