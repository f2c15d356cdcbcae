using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.LibraryManagement;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    internal class VariablePathEntry : SymbolPathEntry
    {
        protected System.Version _libVersion;
        bool _bSupportOPCUA;
        /// <summary>
        /// Written to _accessRights as its integer value. The default is VariableInfo.
        /// </summary>
        SymbolAccess _sa = SymbolAccess.VariableInfo;
        private static readonly string NAME_SEPARATOR = "_";

        private static System.Version s_version33020 = new System.Version("3.3.0.20");
        private static System.Version s_version33120 = new System.Version("3.3.1.20");
        private static System.Version s_version35350 = new System.Version("3.5.3.50");
        private static System.Version s_version3550 =new System.Version("3.5.5.0");
        
        public VariablePathEntry(System.Version libVersion, bool bSupportOPCUA)
        {
            _libVersion = libVersion;
            _bSupportOPCUA = bSupportOPCUA;
            if (_libVersion == null)
                _libVersion = new System.Version("3.2.2.0");
        }



        /// <summary>
        /// Always returns the plain Name. A variable declares no child arrays, so the setter
        /// discards assignments.
        /// </summary>
        public override string ChildVariableName
        {
			get
			{
				return Name;
			}
			set
			{
			}
		}

		public SymbolAccess Access
		{
			get
			{
				return _sa;
			}
			set
			{
				_sa = value;
			}
        }

        public override string NodeType
        {
            get
            {
                // Content must be an IVariable. Otherwise the as-cast gives null and reading
                // CompiledType throws NullReferenceException.
                IVariable variable = Content as IVariable;
                return GetNodeType(variable.CompiledType);
            }
        }

        /// <summary>
        /// The variable's node sits in the leaf array declared by its SignaturePathEntry, so at
        /// most the attribute array is declared here.
        /// </summary>
        public override void AddDeclarations(LStringBuilder sbBranches, LStringBuilder sbLeafs, string stPrefix, Action<LStringBuilder> addLatencyOptimizationAttributes)
        {
            if ((_bSupportOPCUA) && (_libVersion >= s_version3550))
			{
				IVariable variable = Content as IVariable;
				int iMatchingCnt = 0;
				// Counts only attributes that are non-blank and made entirely of letters or
				// digits. For example, "unit", "my-tag" and " " give a count of 1, which declares
				// ARRAY[0..0].
				foreach (string currentAttribute in variable.Attributes)
				{
					if (string.IsNullOrWhiteSpace(currentAttribute)) continue;
					if (!currentAttribute.All(char.IsLetterOrDigit)) continue;
					iMatchingCnt++;
				}
				// When no attribute matches, no array is declared. AddInitcode then writes no
				// _pAttributes either.
				if (iMatchingCnt > 0)
                {
                    addLatencyOptimizationAttributes(sbLeafs);
                    sbLeafs.AppendFormat("\t{0} : ARRAY[0..{1}] OF POINTER TO STRING;\n", variable.Name + "__ATTRIBUTES", iMatchingCnt - 1);
				}
			}
        }

        internal override void AddGvlEntries(string NAME_PREFIX, GVLEntryDict gvlEntries)
        {
        }

        /// <summary>
        /// Father must be set, because its VariableName and Name are read without a null check.
        /// </summary>
        public override void AddInitcode(LStringBuilder sbInit, IScope scope, bool bLatencyOptimizationEnabled)
        {
            string stRootName = "__Symbols";

            IVariable variable = Content as IVariable;
            bool isPropertyVariable = SymbolConfigObject.IsPropertyVariable(variable);
            sbInit.AppendFormat("\t{0}.{1} := {0}.{2};\n", stRootName, VariableNameInterface, VariableName);

            sbInit.AppendFormat("\t{0}.{1}._Father := {0}.{2};\n", stRootName, VariableName, Father.VariableName);
            sbInit.AppendFormat("\t{0}.{1}._pstName := ADR('{2}');\n", stRootName, VariableName, Name);


            string typename = "__Symbols." + SymbolTypeNode.GetVariableName(variable.CompiledType, variable, scope);
            sbInit.AppendFormat("\t{0}.{1}._ITypeDesc := {2};\n", stRootName, VariableName, typename);

            // Builds the dotted path used as the address. An explicit Namespace comes first; if
            // there is none, the parent's namespace is used; otherwise the path is built from
            // ancestor names, stopping at the root or at an application entry.
            LStringBuilder sbSortVarName = new LStringBuilder(variable.OrgName);
            SymbolPathEntry entryCur = Father;
            if (Namespace != null)
            {
                sbSortVarName.Insert(0, Namespace + ".");
            }
            else
            {
                if ((entryCur.Namespace != null) && (entryCur.Namespace != ""))
                {
                    sbSortVarName.Insert(0, entryCur.Namespace + ".");
                }
                else
                {
                    // Example: a variable Speed under Motor, whose father Axis hangs under the
                    // root, gives Axis.Motor.Speed. If Axis is an application entry, the loop
                    // breaks there and gives Motor.Speed.
                    while ((entryCur != null) && (entryCur.Father != null))
                    {
                        NamespacePathEntry entryNamespace = entryCur as NamespacePathEntry;
                        if (entryNamespace != null && entryNamespace.IsApplication)
                            break;
                        sbSortVarName.Insert(0, entryCur.Name + ".");
                        entryCur = entryCur.Father;
                    }
                }
            }


            if ((_libVersion >= s_version35350) && (variable.Type.Class == TypeClass.Reference))
                sbInit.AppendFormat("\t{0}.{1}._pAddress := __REFADR({2});\n", stRootName, VariableName, sbSortVarName.ToString());
            else
            {
                if (isPropertyVariable)
                {
                    // A property's address is a generated property-info variable. Its getter and
                    // setter pointers are assigned only inside conditional blocks that check
                    // whether the matching __get or __set accessor is defined.
                    if (_libVersion >= s_version33020)
                    {
                        string typeName;
                        // When the parent name is empty, Namespace takes its place. For example, a
                        // type that prints as INT, parent Drive and variable Speed give
                        // T_INT_PROPERTY_Drive_Speed_PROPERTYINFO.
                        if (Father.Name.ToString() == "")
                            typeName = GetTypeName(variable) + NAME_SEPARATOR + Namespace + NAME_SEPARATOR + variable.Name + NAME_SEPARATOR + "PROPERTYINFO";
                        else
                        typeName = GetTypeName(variable) + NAME_SEPARATOR + Father.Name.ToString() + NAME_SEPARATOR + variable.Name + NAME_SEPARATOR + "PROPERTYINFO";

                        sbInit.AppendFormat("\t{0}.{1}._pAddress := ADR({2});\n", stRootName, VariableName, typeName);
                        sbInit.AppendFormat("\t{{IF defined(variable:{0})}}\n", Father.Name.ToString() + ".__get" + variable.OrgName);
                        sbInit.AppendFormat("\t\t{0}.{1}.ppfGet := ADR({2}.__get{3});\n", stRootName, typeName, Father.Name.ToString(), variable.OrgName);
                        sbInit.AppendLine("\t{END_IF}");
                        sbInit.AppendFormat("\t{{IF defined(variable:{0})}}\n", Father.Name.ToString() + ".__set" + variable.OrgName);
                        sbInit.AppendFormat("\t\t{0}.{1}.ppfSet := ADR({2}.__set{3});\n", stRootName, typeName, Father.Name.ToString(), variable.OrgName);
                        sbInit.AppendLine("\t{END_IF}");
                    }
                    else
                    {
                        string erromsg = string.Format(Strings.GetString("SymbolConfig.Error.PropertyNotSupported"),
                                                                         entryCur.Name.ToString() + "." + variable.OrgName);
                        
                        AppendError(sbInit, erromsg);
                    }
                }
                else
                {
                    sbInit.AppendFormat("\t{0}.{1}._pAddress := ADR({2});\n", stRootName, VariableName, sbSortVarName.ToString());
                }
            }
            // The d format writes the SymbolAccess enum as its integer value.
            sbInit.AppendFormat("\t{0}.{1}._accessRights := {2:d};\n", stRootName, VariableName, _sa);

            if ((_bSupportOPCUA) && (_libVersion >= s_version3550))
            {
                // This loop assigns _pAttributes at most once, on the first matching attribute.
                // The next loop fills the array in the same order and with the same count that
                // AddDeclarations declared.
                foreach (string currentAttribute in variable.Attributes)
                {
                    if (string.IsNullOrWhiteSpace(currentAttribute)) continue;
                    if (!currentAttribute.All(char.IsLetterOrDigit)) continue;

                    sbInit.AppendFormat("\t{0}.{1}._pAttributes := ADR({0}.{2});\n", stRootName, VariableName, variable.Name + "__ATTRIBUTES");
                    break;
                }

                int attributeCnt = 0;
                foreach (string currentAttribute in variable.Attributes)
                {
                    if (string.IsNullOrWhiteSpace(currentAttribute)) continue;
                    if (!currentAttribute.All(char.IsLetterOrDigit)) continue;

                    string stCurrentAttribute = SymbolConfigObject.GenerateAttributeString(currentAttribute, variable.GetAttributeValue(currentAttribute));

                    // Elements are addressed as __Symbols.<Name>__ATTRIBUTES[n], the name
                    // AddDeclarations declares, with n counting from 0.
                    sbInit.AppendFormat("\t{0}.{1}{2}[{3}] := ADR({4});\n", stRootName, variable.Name, "__ATTRIBUTES",
                                attributeCnt, SymbolConfigObject.GenerateAttribute(stCurrentAttribute));
                    attributeCnt += 1;
                }
                if (attributeCnt > 0)
                {
                    sbInit.AppendFormat("\t{0}.{1}._numOfAttributes := {2};\n", stRootName, VariableName, attributeCnt);
                }
            }
        }

        private void AppendError(LStringBuilder sb, string stErrorText)
        {
            sb.AppendLine(string.Format("{{error '{0}' show_compile}}", stErrorText));
        }

        /// <summary>
        /// A variable has no children, so CloseNode follows directly after a successful AddNode.
        /// </summary>
        public override void Export(SymbolExport export, IScope scope)
        {
            if (export.AddNode(this, scope))
            {
                export.CloseNode();
            }
        }


        /// <summary>
        /// Array, user-defined and pointer types have their own node types; every other type class
        /// maps to ValueNode.
        /// </summary>
        public static string GetNodeType(ICompiledType type)
        {
            switch (type.Class)
            {
                case TypeClass.Array:
                    return "IecVarAccessLibrary.SymbolicVarsBase.InstancePathBuildingNodeType.ArrayNode";
                case TypeClass.Userdef:
                    return "IecVarAccessLibrary.SymbolicVarsBase.InstancePathBuildingNodeType.StructuredNode";
                case TypeClass.Pointer:
                    return "IecVarAccessLibrary.SymbolicVarsBase.InstancePathBuildingNodeType.PointerNode";
                default:
                    return "IecVarAccessLibrary.SymbolicVarsBase.InstancePathBuildingNodeType.ValueNode";
            }
        }

        /// <summary>
        /// Every character that is not a letter or digit is replaced with "_". For example, a type
        /// that prints as "POINTER TO INT" becomes T_POINTER_TO_INT, and a property variable then
        /// gets _PROPERTY appended.
        /// </summary>
        private static string GetTypeName(IVariable variable)
        {
            string str = "T" + NAME_SEPARATOR + variable.Type.ToString();

            for (int i = 0; i < str.Length; i++)
            {
                if (!char.IsLetterOrDigit(str[i]))
                {
                    str = str.Replace(str[i].ToString(), NAME_SEPARATOR);
                }
            }
            if (SymbolConfigObject.IsPropertyVariable(variable))
            {
                str = str + NAME_SEPARATOR + "PROPERTY";
            }
            return str;
        }
    }
}
