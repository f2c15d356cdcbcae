using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigObject {
    [TypeGuid("{C76FD80A-35DE-4a37-9FC3-8EE2E4DEEE29}")]
    public abstract class SymbolPathEntry {
        protected LList<SymbolPathEntry> _sortedContent;
        protected string _stName;
        protected string _stModifiedName;
        protected object _object;
        protected SymbolPathEntry _father = null;
        protected string _sNamespace = null;
        protected string _sGlobalNamespace = null; // the namespace whitout the application namespace, needed for flat projects (now obsolete because we don't have flat projects anymore)
        protected string _sModifiedNamespace = null; // the modified namespace including the modifications defined in the add-on settings ((obsolete because we don't have flat projects anymore, old flat projects use personal files then)

        // constant strings for genetaion of "TypeInfo.xml"
        public static readonly string IBASETREENODE = "IecVarAccessLibrary.SymbolicVarsBase.IBaseTreeNode";
        public static readonly string SORTEDBRANCHTYPE = "IecVarAccessSortedBranchTreeNode";
        public static readonly string BRANCHTYPE = "IecVarAccessLibrary.SymbolicVarsBase.BranchTreeNode";
        public static readonly string SORTEDLEAFTYPE = "IecVarAccessSortedLeafTreeNode";
        public static readonly string SORTEDLEAFTYPE2 = "IecVarAccessSortedLeafTreeNode2";
        public static readonly string LEAFTYPE = "IecVarAccessLeafTreeNode";
        public static readonly string LEAFTYPEBASE = "IecVarAccessLibrary.SymbolicVarsBase.LeafTreeNode";
        public static readonly string PROPERTYINFO = "IecVarAccessLibrary.SymbolicVarsBase.PropertyInfo";
        public static readonly string ENUMVALUEINFO = "IecVarAccessLibrary.SymbolicVarsBase.IecVarAccess_Interfaces.EnumValues";

        private static readonly string NAME_PREFIX = "__";
        private static readonly string NAME_SEPARATOR = NAME_PREFIX;

        public string Name { get { return _stName; } set { _stName = value; } }

        // The variable name is a combination of Father->ChildVariableName and its own index in this array,
        // e.g. for leaf: "node_PLC_TCP_IP_1[3]" --> "node_PLC_TCP_IP_1" is the variable name of its father
        public virtual string VariableName {
            get {
                if (Father == null)
                    // first node in Pathentry.Sorted (e.g. "Application" or "node"):
                    // the "Father" is virtual (only for variable naming)
                    // VariableName = ChildVariableName
                    return ChildVariableName == null ? null : string.Format("{0}{1}", ChildVariableName, NAME_SEPARATOR);
                else
                    return string.Format("{0}[{1}]", Father.ChildVariableName, _iIndex);
            }
        }

        public virtual string ChildVariableName { get { return ""; } set { } }

        public object Content { get { return _object; } set { _object = value; } }

        public virtual string NodeType { get { return "IecVarAccessLibrary.SymbolicVarsBase.InstancePathBuildingNodeType.StructuredNode"; } }

        public SymbolPathEntry Father { get { return _father; } set { _father = value; } }
        public int Index { set {_iIndex = value;} }
        /// <summary>
        /// -1 means not yet placed; SortedContent sets it to 0 on first use.
        /// </summary>
        protected int _iIndex = -1;

        public virtual string VariableNameInterface {
            // Same scheme as VariableName with "ITF" added, e.g. "node" gives "nodeITF__" at the
            // root and "nodeITF[2]" below it.
            get {
                if (Father == null)
                    // first node in Pathentry.Sorted:
                    // the first node (e.g. "Application" or "node") is the root of the tree, has no "Father"
                    // this Father is virtual (only for variable naming)
                    // DisplayName = Name
                    // VariableName = ChildVariableName
                    return ChildVariableName == null ? null : string.Format("{0}ITF{1}", ChildVariableName, NAME_SEPARATOR);
                else
                    // all other nodes
                    return string.Format("{0}ITF[{1}]", Father.ChildVariableName, _iIndex);
            }
        }
        public virtual string ChildVariableNameInterface { get { return ChildVariableName + "ITF"; } }

        /// <summary>
        /// Built once on first access and cached; only a content that is itself an entry becomes a
        /// child.
        /// </summary>
        public virtual IList<SymbolPathEntry> SortedContent {
            get {
                if (_sortedContent == null) {
                    _sortedContent = new LList<SymbolPathEntry>();

                    SymbolPathEntry subEntry = Content as SymbolPathEntry;
                    if (subEntry != null) {
                        _sortedContent.Add(subEntry);
                    }

                    Index = 0; // _iIndex darf nicht leer sein, sonst wird die Node nicht beruecksichtigt
                }
                return _sortedContent;
            }
            
        }

        public virtual string Namespace {
            get { return _sNamespace; }
            set { _sNamespace = value; }
        }

        public string ModifiedName {
            get { return _stModifiedName; }
            set { _stModifiedName = value; }
        }
        public virtual string ModifiedNamespace {
            get { return _sModifiedNamespace; }
            set { _sModifiedNamespace = value; }
        }
        public virtual string GlobalNamespace {
            get { return _sGlobalNamespace; }
            set { _sGlobalNamespace = value; }
        }

        public abstract void AddDeclarations(LStringBuilder sbBranches, LStringBuilder sbLeafs, string stPrefix, Action<LStringBuilder> addLatencyOptimizationAttributes);
        public abstract void AddInitcode(LStringBuilder sbInit, IScope scope, bool bLatencyOptimizationEnabled);
        public abstract void Export(SymbolExport export, IScope scope);

        internal abstract void AddGvlEntries(string NAME_PREFIX, GVLEntryDict gvlEntries);
    }
}
