using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Linq;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    internal class SignaturePathEntry : ParentPathEntry
    {
        protected System.Version _libVersion;
        /// <summary>
        /// Enables SORTEDLEAFTYPE2 and the calls into the variables, but only when _libVersion is
        /// also at least 3.5.5.0. The single-argument constructor leaves it false.
        /// </summary>
        bool _bSupportOPCUA;
        private static readonly string NAME_PREFIX = "__";

        private static System.Version s_version3220 = new System.Version("3.2.2.0");
        private static System.Version s_version3550 = new System.Version("3.5.5.0");

#region ctor
        public SignaturePathEntry(System.Version libVersion)
        {
            _libVersion = libVersion;
            if (_libVersion == null)
                _libVersion = new System.Version("3.2.2.0");
        }

        public SignaturePathEntry(System.Version libVersion, bool bSupportOPCUA)
        {
            _libVersion = libVersion;
            if (_libVersion == null)
                _libVersion = new System.Version("3.2.2.0");
            _bSupportOPCUA = bSupportOPCUA;
        }
#endregion ctor

        /// <summary>
        /// The value is derived from Namespace and the name, so the setter ignores assignments. For
        /// example, Namespace "A.B" with Name "Sig" gives "__A_B__Sig", and an empty Namespace
        /// gives "__Sig".
        /// </summary>
        public override string ChildVariableName
        {
            get
            {
                if(ModifiedName != null)
                    return NAME_PREFIX + ((Namespace != null && Namespace != string.Empty) ? Namespace.Replace('.', '_') + NAME_PREFIX : "") + ModifiedName;
                else
                    return NAME_PREFIX + ((Namespace != null && Namespace != string.Empty) ? Namespace.Replace('.', '_') + NAME_PREFIX : "") + Name;
            }
            set
            {
            }
        }

        public override void AddDeclarations(LStringBuilder sbBranches, LStringBuilder sbLeafs, string stPrefix, Action<LStringBuilder> addLatencyOptimizationAttributes)
        {
            // The as-cast turns any Content that is not a dictionary into null, which is handled
            // the same way as an empty entry.
            LDictionary<string, SymbolPathEntry> subSublist = Content as LDictionary<string, SymbolPathEntry>;
            if (subSublist == null || subSublist.Count == 0)
                return;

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

            // The search covers sbLeafs because that is where these arrays are written. A
            // ChildVariableName that is already declared there is not declared again.
            string stBranches = sbLeafs.ToString();
            if (!stBranches.Contains(ChildVariableName + " :"))
            {
                addLatencyOptimizationAttributes(sbLeafs);
                if (_libVersion < s_version3220)
                    sbLeafs.AppendFormat("\t{0} : ARRAY[0..{1}] OF {2};\n", ChildVariableName, subSublist.Count - 1, LEAFTYPE);
                else
                {
                    if((_bSupportOPCUA) && (_libVersion >= s_version3550))
                        sbLeafs.AppendFormat("\t{0} : ARRAY[0..{1}] OF {2};\n", ChildVariableName, subSublist.Count - 1, SORTEDLEAFTYPE2);
                    else
                        sbLeafs.AppendFormat("\t{0} : ARRAY[0..{1}] OF {2};\n", ChildVariableName, subSublist.Count - 1, SORTEDLEAFTYPE);
                }

                addLatencyOptimizationAttributes(sbLeafs);
                sbLeafs.AppendFormat("\t{0} : ARRAY[0..{1}] OF {2};\n", ChildVariableNameInterface, subSublist.Count - 1, IBASETREENODE);
            }

            // Variables declare their attribute arrays only when ModifiedNamespace is null.
            // AddGvlEntries below does not test ModifiedNamespace.
            if ((_bSupportOPCUA) && (_libVersion >= s_version3550) && ModifiedNamespace == null)
            {
                // Each value is cast to VariablePathEntry, so any other entry type here throws
                // InvalidCastException.
                foreach (VariablePathEntry entryVariable in subSublist.Values)
                {
                    entryVariable.AddDeclarations(sbBranches, sbLeafs, stPrefix, addLatencyOptimizationAttributes);
                }
            }
        }

        /// <summary>
        /// Registers the same variables as AddDeclarations, with the leaf array bounded by Count -
        /// 1; three variables give 2.
        /// </summary>
        internal override void AddGvlEntries(string stPrefix, GVLEntryDict gvlEntries)
        {
            LDictionary<string, SymbolPathEntry> subSublist = Content as LDictionary<string, SymbolPathEntry>;
            if (subSublist == null || subSublist.Count == 0)
                return;

            if (Father == null)
                if (_libVersion < s_version3220)
                    gvlEntries.Add(VariableName, BRANCHTYPE, -1);
                else
                    gvlEntries.Add(VariableName, SORTEDBRANCHTYPE, -1);

            if (_libVersion < s_version3220)
                gvlEntries.Add(ChildVariableName, LEAFTYPE, subSublist.Count - 1);
            else
            {
                if ((_bSupportOPCUA) && (_libVersion >= s_version3550))
                     gvlEntries.Add(ChildVariableName, SORTEDLEAFTYPE2, subSublist.Count - 1);
                else
                    gvlEntries.Add(ChildVariableName, SORTEDLEAFTYPE, subSublist.Count - 1);
            }

            if ((_bSupportOPCUA) && (_libVersion >= s_version3550))
            {
                foreach (VariablePathEntry entryVariable in subSublist.Values)
                {
                    entryVariable.AddGvlEntries(stPrefix, gvlEntries);
                }
            }
        }
    }
}
