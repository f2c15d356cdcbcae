using System;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DataSourceObject.CodeGeneration;

namespace PELTELOR.ElreVia.DataSourceObject
{
    /// <summary>
    /// Information about a symbol attached to a property.
    /// </summary>
    [TypeGuid("{3ED34E0C-32AC-4ded-9AAA-A5B5BF8E0206}")]
    [StorageVersion("3.4.1.0")]
    public class PropertySymbolTypeItem : SymbolTypeItem
    {
        /// <summary>
        /// -1 is the value a deserialised or default-constructed item keeps when no property
        /// information supplied the area code.
        /// </summary>
        [DefaultSerialization("CodeArea")]
        [StorageVersion("3.4.1.0")]
        [DefaultDuplication(DuplicationMethod.Undefined)]
        private int _iAreaCode = -1;

        /// <summary>
        /// Offsets stay -1 until set from a PropertyInformation; with AddInitcode's hex format, -1
        /// comes out as 16#FFFFFFFF.
        /// </summary>
        [DefaultSerialization("GetterOffset")]
        [StorageVersion("3.4.1.0")]
        [DefaultDuplication(DuplicationMethod.Undefined)]
        private int _iOffsetGetter = -1;

        [DefaultSerialization("SetterOffset")]
        [StorageVersion("3.4.1.0")]
        [DefaultDuplication(DuplicationMethod.Undefined)]
        private int _iOffsetSetter = -1;

        /// <summary>
        /// Default constructor. Needed for reflection during instance creation.
        /// </summary>
        public PropertySymbolTypeItem() : base()
        {
        }

        /// <summary>
        /// Constructor. Converts a <see cref="PropertyInformation"/> instance into a type item.
        /// </summary>
        /// <param name="propertyInformation">The property information instance.</param>
        /// <exception cref="ArgumentNullException"><paramref name="propertyInformation"/> is null.</exception>
        public PropertySymbolTypeItem(PropertyInformation propertyInformation)
            : base()
        {
            // Checked before any field is touched, so a failed construction leaves no half-filled
            // item.
            if (propertyInformation == null)
            {
                throw new ArgumentNullException("propertyInformation");
            }

            _iAreaCode = propertyInformation.AreaCode;
            _iOffsetGetter = propertyInformation.OffsetGetter;
            _iOffsetSetter = propertyInformation.OffsetSetter;
        }

        #region SymbolTypeItem
        /// <summary>
        /// Gets the variable type.
        /// If it is the last element in the variable's path, then the type should be returned
        /// as textual language model expression.
        /// If the variable's path is extended by a child, then a mapping from path element to a preliminary identifier
        /// representing the type has to be returned.
        /// </summary>
        /// <returns>Data type of this variable. This is either an expression or a mapping.</returns>
        protected override string GetVariableType()
        {
            // Lower compiler versions do not understand the property type definition,
            // so they fall back to the default implementation.
            if (CompilerVersions.GE_V34_1)
            {
                // Only 3.4.1 or newer compilers get the remote property descriptor type, which
                // matches the _info fields written by AddInitcode and FillInitCode.
                return "Data_Server.SymbolicVarsBase.TypeDesc_Property_Remote";
            }
            else
            {
                return base.GetVariableType();
            }
        }

        /// <summary>
        /// Appends the textual init code of this property item.
        /// </summary>
        /// <param name="sb">The string builder receiving the init code.</param>
        /// <param name="scope">The scope.</param>
        /// <param name="stDataSourceName">The name of the data source containing this variable.</param>
        [Obsolete("Textual language model is no longer up to date. Use FillInitCode instead")]
        public override void AddInitcode(StringBuilder sb, IScope scope, string stDataSourceName)
        {
            // The base init code comes first, so the variable exists and is set up before its
            // _info members are assigned.
            base.AddInitcode(sb, scope, stDataSourceName);

            // Must use the same version check as GetVariableType: the _info fields exist only on
            // the property descriptor type.
            if (CompilerVersions.GE_V34_1)
            {
                sb.AppendLine(string.Format("\t{0}._info.AreaCode := {1};", VariableName, _iAreaCode));
                // Offsets are written as hexadecimal literals, e.g. 256 becomes 16#100.
                sb.AppendLine(string.Format("\t{0}._info.OffsetGet := 16#{1:X};", VariableName, _iOffsetGetter));
                sb.AppendLine(string.Format("\t{0}._info.OffsetSet := 16#{1:X};", VariableName, _iOffsetSetter));
            }
        }

        /// <summary>
        /// Fills the init code of the parent property that must be created while building.
        /// </summary>
        /// <param name="result">The sequence statement.</param>
        /// <param name="lmHelp">The helper class for creating language model statements and expressions.</param>
        /// <param name="dataSourceName">The name of the data source containing this variable.</param>
        internal override void FillInitCode(ISequenceStatement2 result, LanguageModelHelper lmHelp, string dataSourceName)
        {            
            // Base statements are added first so the order of statements matches the textual
            // AddInitcode output.
            base.FillInitCode(result, lmHelp, dataSourceName);
            
            IExpression exprVar = lmHelp.CreateVarExpr(VariableName);
            IExpression exprInfo = lmHelp.CreateCompoAccess(exprVar, "_info");
            
            // Unlike AddInitcode, these assignments do not check the compiler version, so a caller
            // must not use FillInitCode for a type that lacks _info.
            result.AddStatement(lmHelp.CreateAssignToCompo(exprInfo, "AreaCode", lmHelp.LIT(_iAreaCode)));
            result.AddStatement(lmHelp.CreateAssignToCompo(exprInfo, "OffsetGet", lmHelp.LIT(_iOffsetGetter)));
            result.AddStatement(lmHelp.CreateAssignToCompo(exprInfo, "OffsetSet", lmHelp.LIT(_iOffsetSetter)));
        }
        #endregion
    }
}
