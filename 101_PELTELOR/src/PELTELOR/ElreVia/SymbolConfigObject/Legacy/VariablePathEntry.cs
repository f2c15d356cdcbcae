/*
 * Represents one variable leaf in the legacy symbol tree and writes the init code that binds its
 * symbol node to the real variable. Content holds the IVariable, and NodeType and the type
 * descriptor come from its compiled type. AddInitcode builds the access path from an explicit
 * namespace, or by walking the fathers up to an application namespace or the top. It then emits a
 * reference address, a property info object with getter and setter pointers, or a plain address.
 * With OPC UA support on a library of at least s_version3550, letter-and-digit attributes get a
 * pointer array declared in AddDeclarations and filled in AddInitcode; both use the same filter,
 * so the indices line up.
 */
#region Using directives
using System;
using System.Text;
using System.Globalization;
using System.Linq;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;


#endregion
namespace PELTELOR.ElreVia.SymbolConfigObject.Legacy
{
    /// <summary>Class for forming entries for variable path.</summary>
    internal sealed class VariablePathEntry : SymbolPathEntry
    {
        #region Constants

        private const String NAME_SEPARATOR = "_";
        /// <summary>
        /// Compared with s_version33020 for properties, s_version35350 for references and
        /// s_version3550 for attributes; a null constructor argument becomes s_version3220.
        /// </summary>
        private readonly Version _libVersion;
        private readonly Boolean _bSupportOPCUA;

        #endregion

        #region Attributes
        /// <summary>Liefert den Zugriffsmodus des Symboles (Rechte)</summary>
        private SymbolAccess _sa = SymbolAccess.ReadMode;

        #endregion
        #region Override

        #region ChildVariableName
        internal override String ChildVariableName
        {
            get
            {
                // A leaf has no child array, so its plain name is returned.
                return this.Name;
            }
        }
        #endregion
        #region Access
        /// <summary>Liefert und setzt den Zugriffsmodus.</summary>
        internal SymbolAccess Access
        {
            get
            {
                return this._sa;
            }
            set
            {
                this._sa = value;
            }
        }
        #endregion
        #region NodeType
        /// <summary>
        /// Returns the <see cref="System.String">string</see> representation of this instance.
        /// </summary>
        /// <returns>A <see cref="System.String">string</see> that represents this instance.</returns>
        internal override String NodeType
		{
			get
			{
				// Content is cast to IVariable; any other content throws InvalidCastException.
				IVariable variable = ((IVariable)base.Content);
                ICompiledType type = variable.CompiledType;
				return VariablePathEntry.GetNodeType(type);
			}
        }
        #endregion
        #region SystemNameSpaceForced
        /// <summary>
        /// Read only by AddInitcode; when true, the address is prefixed with "__SYSTEM.".
        /// </summary>
        internal Boolean SystemNameSpaceForced
        {
            private get;
            set;
        }
        #endregion
        #endregion
        #region Method
        #region AddDeclarations
        /// <summary>Adds variable declaration to the symbol configuration instance</summary>
        /// <param name="sbBranches"><see cref="System.Text.StringBuilder">StringBuilder</see> object linked to global variables or branches declarations.</param>
        /// <param name="sbLeafs"><see cref="System.Text.StringBuilder">StringBuilder</see> object linked to leaf variables declarations.</param>
        /// <param name="stPrefix"><see cref="System.String">string</see> representing the prefixe of the symbol variables.</param>
        /// <param name="addLatencyOptimizationAttributes">Action for adding latency optimization variable attributes</param>
        internal override void AddDeclarations ( StringBuilder sbBranches, StringBuilder sbLeafs, 
					      String stPrefix, Action<StringBuilder> addLatencyOptimizationAttributes )
        {
            // For a leaf, only the attribute pointer array is declared, and only with OPC UA
            // support from s_version3550.
            if ( ( this._bSupportOPCUA ) && ( this._libVersion >= Constants.s_version3550 ) ) 
            {
                IVariable variable = ((IVariable)this.Content);
                Int32 iNumOfAttributes = 0;

                // Counts attributes that are not blank and consist only of letters and digits,
                // e.g. "unit", "my-attr" and "" count as 1 and give ARRAY[0..0].
                foreach ( String attribute in variable.Attributes )
                {
                    if ( ( !String.IsNullOrWhiteSpace(attribute) ) && ( attribute.All( char.IsLetterOrDigit ) ) )
								    {
								        iNumOfAttributes++;
								    }
                }

                // When no attribute passes the filter, no array is declared, and AddInitcode then
                // emits no _pAttributes either, because it applies the same filter.
                if ( iNumOfAttributes > 0 )
                {
                    addLatencyOptimizationAttributes(sbLeafs);
                    sbLeafs.AppendFormat("\t{0} : ARRAY[0..{1}] OF POINTER TO STRING;\n", variable.Name + "__ATTRIBUTES", iNumOfAttributes - 1);
                }
            }
        }
        #endregion
        #region AddGvlEntries

        /// <summary>Adds variable declaration to the symbol configuration instance</summary>
        /// <param name="NAME_PREFIX"><see cref="System.String">string</see> representing the prefixe of the symbol variables.</param>
        /// <param name="symbolConfigGvlEntries">List of objects linked to variable declarations</param>
		internal override void AddGvlEntries(String NAME_PREFIX, SymbolConfigGvlEntryDict symbolConfigGvlEntries)
		{
		}
		#endregion
		
		#region AddInitcode

		/// <summary>Adds code in the initialization routine of the symbol configuration.</summary>
        /// <param name="sbInit"><see cref="System.Text.StringBuilder">StringBuilder</see> object linked to initialization code.</param>
        /// <param name="scope">The scope in which the <see cref="IVariable">variable</see> will be compiled.</param>
        internal override void AddInitcode(StringBuilder sbInit, IScope scope)
        {
            IVariable variable = ((IVariable)base.Content);

			// Variables flagged by HasInvalidMonitoringProperty get no init code at all.
			if ( SymbolConfigObject.HasInvalidMonitoringProperty(variable) )
			{
				return;
			}

            // As for parent entries, the interface variable is assigned from the node's own
            // variable.
            sbInit.AppendFormat("\t{0}.{1} := {0}.{2};\n", "__Symbols", this.VariableNameInterface, this.VariableName);
            // Father is used without a null check, so a leaf without a father throws
            // NullReferenceException here.
            sbInit.AppendFormat("\t{0}.{1}._Father := {0}.{2};\n", "__Symbols", this.VariableName, this.Father.VariableName);
            sbInit.AppendFormat("\t{0}.{1}._pstName := ADR('{2}');\n", "__Symbols", this.VariableName, this.Name);
            // The type descriptor is the __Symbols member that SymbolTypeNode names for the
            // variable's compiled type and scope.
            String stTypeName = String.Concat("__Symbols", ".", SymbolTypeNode.GetVariableName(variable.CompiledType, variable, scope));
            sbInit.AppendFormat("\t{0}.{1}._ITypeDesc := {2};\n", "__Symbols", this.VariableName, stTypeName);
            // An own Namespace, or else the father's non-empty Namespace, is prefixed once.
            // Otherwise father names are prefixed while climbing until an application namespace or
            // the top node, which has no Father, is reached. With father S below the top node,
            // OrgName x becomes "S.x".
            StringBuilder adress = new StringBuilder(variable.OrgName);
            SymbolPathEntry ent = this.Father;
            if (this.Namespace != null)
            {
                adress.Insert(0, this.Namespace + ".");
            }
            else if (!String.IsNullOrEmpty(ent.Namespace))
            {
                adress.Insert(0, ent.Namespace + ".");
            }
            else
            {
                while ((ent != null) && (ent.Father != null))
                {
                    NamespacePathEntry _ent = ent as NamespacePathEntry;
                    if (_ent != null && _ent.IsApplication)
                    {
                        break;
                    }
                    adress.Insert(0, ent.Name + ".");
                    ent = ent.Father;
                }
            }

            // Inserted last, so it precedes everything else, e.g. "__SYSTEM.S.x".
            if (this.SystemNameSpaceForced)
            {
                adress.Insert(0, "__SYSTEM.");
            }

			// From s_version35350, reference-typed variables take __REFADR of the path; this test
			// comes before the property test, so it takes precedence.
			if ( ( this._libVersion >= Constants.s_version35350 ) && 
							( variable.Type.Class == TypeClass.Reference ) )
			{
				sbInit.AppendFormat("\t{0}.{1}._pAddress := __REFADR({2});\n",
							"__Symbols", this.VariableName, adress.ToString() );
			}
            else if (SymbolConfigObject.IsValidCallProperty(variable))
			{
                // From s_version33020, a property's _pAddress points at a generated property info
                // object. For example, type INT, father S and name p give
                // "T_INT_PROPERTY_S_p_PROPERTYINFO"; when the father's name is empty, the
                // namespace takes its place.
                if ( this._libVersion >= Constants.s_version33020 )
				{
                    String stObjectName;
                    if (this.Father.Name == "")         //for typs that are outside a namespace
                    {
                        stObjectName = GetTypeName(variable) + "_" + this.Namespace + "_" + variable.Name + "_PROPERTYINFO";    
                    }
                    else
                    {
                        stObjectName = GetTypeName(variable) + "_" + this.Father.Name + "_" + variable.Name + "_PROPERTYINFO";
                    }
                    sbInit.AppendFormat("\t{0}.{1}._pAddress := ADR({2});\n", "__Symbols", this.VariableName, stObjectName);
                    sbInit.AppendFormat("\t{{IF defined(variable:{0})}}\n", this.Father.Name + ".__get" + variable.OrgName);
                    sbInit.AppendFormat("\t\t{0}.{1}.ppfGet := ADR({2}.__get{3});\n", "__Symbols", stObjectName, this.Father.Name, variable.OrgName);
                    sbInit.AppendLine("\t{END_IF}");
                    sbInit.AppendFormat("\t{{IF defined(variable:{0})}}\n", this.Father.Name + ".__set" + variable.OrgName);
                    sbInit.AppendFormat("\t\t{0}.{1}.ppfSet := ADR({2}.__set{3});\n", "__Symbols", stObjectName, this.Father.Name, variable.OrgName);
                    sbInit.AppendLine("\t{END_IF}");
                }
				else
				{
					String stErrorText = String.Format(Strings.SymbolConfig_Error_PropertyNotSupported, ent.Name + "." + variable.OrgName);
					VariablePathEntry.AppendError(sbInit, stErrorText);
				}
			}
			else
			{
				sbInit.AppendFormat("\t{0}.{1}._pAddress := ADR({2});\n",
							"__Symbols", this.VariableName, adress.ToString() );
			}
			// The d format writes the enum's numeric value.
			sbInit.AppendFormat("\t{0}.{1}._accessRights := {2:d};\n", "__Symbols", this.VariableName, this.Access );

			if ( ( this._bSupportOPCUA ) && ( this._libVersion >= Constants.s_version3550 ) )
			{
				// _pAttributes is set once, as soon as one attribute passes the filter.
				foreach (String attribute in variable.Attributes)
				{
					if ((!String.IsNullOrWhiteSpace(attribute)) && attribute.All(char.IsLetterOrDigit))
					{
						sbInit.AppendFormat("\t{0}.{1}._pAttributes := ADR({0}.{2});\n",
							"__Symbols", this.VariableName, variable.Name + "__ATTRIBUTES");
						break;
					}
				}
				
				// Valid attributes fill the array from index 0 in order, e.g. "unit", "my-attr",
				// "range" fill indices 0 and 1 and give _numOfAttributes := 2.
				Int32 iCntValidAttributes = 0;
				foreach (String attName in variable.Attributes)
				{
					if ((!String.IsNullOrWhiteSpace(attName)) && attName.All(char.IsLetterOrDigit))
					{
                        String stAttributeText = SymbolConfigObject.GenerateAttributeContentString(attName, variable.GetAttributeValue(attName));
						sbInit.AppendFormat("\t{0}.{1}{2}[{3}] := ADR({4});\n",
                            "__Symbols", variable.Name, "__ATTRIBUTES", iCntValidAttributes, SymbolConfigObject.GenerateAttribute(stAttributeText));

						iCntValidAttributes++;
					}
				}

				if (iCntValidAttributes > 0)
				{
					sbInit.AppendFormat("\t{0}.{1}._numOfAttributes := {2};\n", 
						"__Symbols", this.VariableName, iCntValidAttributes);
				}
			}
        }

		private static void AppendError(StringBuilder sb, String stErrorText)
		{
			sb.AppendLine(String.Format("{{error '{0}' show_compile}}", stErrorText));
		}
        #endregion

        #region Export
        /// <summary>Performs an export</summary>
        /// <param name="export">Object performing the export</param>
        /// <param name="scope">The scope in which the <see cref="IVariable">variable</see> was compiled.</param>
        internal override void Export(SymbolExport export, IScope scope)
        {
            // CloseNode is called only when AddNode accepted the leaf, which keeps the add and
            // close calls balanced.
            if (export.AddNode(this, scope))
            {
                export.CloseNode();
            }
        }
        #endregion
        #region GetNodeType
        /// <summary>Gets the node type of the specified compiled type.</summary>
        /// <param name="type">The compiled type.</param>
        /// <returns>Value of the node type.</returns>
        private static String GetNodeType(ICompiledType type)
        {
            // Arrays, user-defined types and pointers get their own node kinds; every other type
            // class counts as a value node.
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

        private static String GetTypeName(IVariable variable )
        {
            // Every character that is not a letter or digit is replaced by "_", all of its
            // occurrences at once, e.g. type "Lib.Str" gives "T_Lib_Str". The length never
            // changes, so the index loop stays in range.
            String stTypeName = String.Concat("T_", variable.Type);

            for (Int32 iIndex = 0; iIndex < stTypeName.Length; iIndex++)
            {
                if (!Char.IsLetterOrDigit(stTypeName[iIndex]))
                {
                    stTypeName = stTypeName.Replace(stTypeName[iIndex].ToString(CultureInfo.InvariantCulture), "_");
                }
            }

            // Properties get "_PROPERTY" appended, which becomes part of the property info object
            // name built in AddInitcode.
            if (SymbolConfigObject.IsValidCallProperty(variable))
            {
                stTypeName += "_PROPERTY";
            }

            return stTypeName;
        }
        #endregion
        #endregion

        #region CTOR/DTOR
        internal VariablePathEntry ( Version libVersion, Boolean bSupportOPCUA )
            :base()
        {
            // A null version falls back to s_version3220.
            this._libVersion = libVersion ?? Constants.s_version3220;
            this._bSupportOPCUA = bSupportOPCUA;
        }
        #endregion
    }
}
