using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DataSourceObject.CodeGeneration;

namespace PELTELOR.ElreVia.DataSourceObject
{
    /// <summary>
    /// Normally there is no need to use this class explicitly, it is declared public just for the reason that it has to be buildable by the DynamicTypeInfo class as described in remarks.
    /// A constant variable path item registers a constant within the variable path. It is a special VolatileVariablePathItem as it
    /// has only a read access and it cannot be downloaded.
    /// This class just differs from VolatileVariablePathItem from constructors.
    /// </summary>
    /// <remarks>The ITypeInfoDynType interface had to be reinvented due to the fact that there is no other place to store
    /// some special meta data of a DataSourceObject/ConstantVariablePathItem than IOnlineOfflineDataStore.
    /// The current implementation container placed an extra element at the OnlineOfflineData.xml which redirects to
    /// PELTELOR.ElreVia.DataSourceObject.ConstantVariablePathItem whose factory creates an instance of
    /// PELTELOR.ElreVia.DataSourceObject.ConstantVariablePathItem. Otherwise it would have just created a 
    /// VolatileVariablePathItem on deserialization regarding the fact that this class is private.
    /// </remarks>
    [StorageVersion("3.5.1.0")]
    [TypeGuid("{D1003FC0-B0D9-433E-B28A-31633903DA87}")]
    [DebuggerDisplay("ConstantVariablePathItem: {Name}")]
    public class ConstantVariablePathItem : VariablePathItemBase
    {
        public ConstantVariablePathItem()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="walkInfo">The walk information that is the context of this item. Must not be null.</param>
        /// <param name="optSignature"> </param>
        /// <param name="variable">The variable that reflects the monitored variable.</param>
        /// <param name="constantValue">The constant value. Must not be null.</param>
        /// <param name="name">The name.</param>
        /// <param name="qualifiedName">The qualified name.</param>
        /// <exception cref="ArgumentNullException">walkInfo is null</exception>
        /// <exception cref="ArgumentNullException">variable is null</exception>
        /// <exception cref="ArgumentNullException">constantValue is null</exception>
        public ConstantVariablePathItem(WalkCompileContextInfo walkInfo, ISignature optSignature, IVariable variable, string constantValue, string name, string qualifiedName)
            : base(name, qualifiedName)
        {
            if (walkInfo == null) throw new ArgumentNullException("walkInfo");
            if (variable == null) throw new ArgumentNullException("variable");
            // Throws ArgumentNullException for a null constantValue, with "addressinfo" as the
            // parameter name.
            if (constantValue == null) throw new ArgumentNullException("addressinfo");
            DeriveTypeInformation(walkInfo, optSignature, variable);

            // The address info holds the constant value itself and not a memory address, so no
            // offset or property address is derived.
            _addrInfo = SerializableAddressInfoFactory.Singleton.CreateConstant(constantValue);
            _stIcon = Utilities.GetIconFromVariable(variable);
            _icon = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), _stIcon);

            // Unlike VolatileVariablePathItem, array bounds are not rewritten afterwards, so
            // _stType keeps whatever DeriveTypeInformation produced.
            AttributesTransferrer.CopyAttributes(this, variable);
        }

        [Obsolete("Textual language model is no longer up to date. Use FillDeclarations instead")]
        public override void AddDeclarations(StringBuilder sbBranches, StringBuilder sbLeafs, string stPrefix)
        {
            // nothing to do
        }

        internal override void FillDeclarations(List<Variable> result, string prefix)
        {
            // nothing to do
        }

        [Obsolete("Textual language model is no longer up to date. Use FillInitCode instead")]
        public override void AddInitcode(StringBuilder sbInit)
        {
        }

        /// <summary>
        /// Constants create no registration code, so the generated code contains no entry for this
        /// item.
        /// </summary>
        internal override void FillInitCode(ISequenceStatement2 result, LanguageModelHelper lmHelp)
        {
            //Nothing to do
        }

        /// <summary>
        /// Creates a deep copy of this instance. The copy is not connected to any parent in any parent/child relationship
        /// that might exist for this instance.
        /// The copy and all of its children are not initialized.
        /// </summary>
        /// <returns></returns>
        public override IDataSourceItem Duplicate()
        {
            // Only base state is duplicated; the constant value travels in the address info that
            // DuplicateBase copies.
            ConstantVariablePathItem newItem = new ConstantVariablePathItem();
            DuplicateBase(newItem);
            return newItem;
        }

        /// <summary>
        /// Always Constant, whatever was stored, so the access right of a constant cannot be
        /// changed through a setter.
        /// </summary>
        public override DataSourceAccessRights AccessRight
        {
            get
            {
                return DataSourceAccessRights.Constant;
            }
        }


    }
}
