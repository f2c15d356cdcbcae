/*
 * Describes one internal point row of a CPU device: a value variable and a quality variable, each
 * held in its own MappingVariable that carries the name, access name, type and size. The string
 * properties are thin views onto those two objects, so every read and write goes through the
 * MappingVariable instances created in the constructor. The framework hands in the device's meta
 * object through SetDeviceBinding and brackets bulk changes with SuspendReload and ResumeReload,
 * each of which forwards to both mapping variables in the same order.
 */
using PELTELOR.ElreVia.Core.Objects;
using CodeBase.DeviceBinding;
using CodeBase.Grid;
using CodeBase.Mappings;
using CodeBase.Mappings.Verifiers;
using ImportExport.Attributes;
using InternalPoints.Bindings.Matches;
using InternalPoints.Bindings.Verifiers;
using System;
using System.Diagnostics.CodeAnalysis;

namespace InternalPoints.Bindings
{
    [DeviceMatch(typeof(CpuInternalPointsMatch))]
    [ParametersListHeader(2147485040L)]
    [DeviceExportable("InternalPoints")]
    [EverythingOrNothing]
    public class CpuInternalPointsBinding : IDeviceBinding, IDeviceIndexed, IMappingVariable, IPropertyReload
    {
        public CpuInternalPointsBinding()
        {
            // Both mapping variables exist from construction, so the delegating properties never
            // dereference null; the quality variable differs only in its seventh constructor flag.
            this.MappingVariable = new MappingVariable(false, false, false, false, false, false, false, false);
            this.QualityMappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);
        }

        #region IDeviceBinding Members

        public void SetDeviceBinding(IMetaObject metaObject)
        {
            // Both mapping variables receive the same meta object as the binding itself, keeping
            // all three in step.
            this.MetaObject = metaObject;
            this.MappingVariable.SetMetaObject(metaObject);
            this.QualityMappingVariable.SetMetaObject(metaObject);
        }

        public IMetaObject MetaObject
        {
            get;
            private set;
        }

        #endregion

        #region IDeviceIndexed Members

        public int Index
        {
            get;
            set;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Position 0 under this id; VerifyOriginVariable uses the same id and index when it
        /// reports this variable's access name.
        /// </summary>
        [PropertyDescription(ParameterSubElementName = "VariableName")]
        [PositionId(2147485042L, 0)]
        [MappingVariableNameVerifier("MappingVariable")]
        [DataTypeVerifier]
        [VisibleInGrid]
        [Exportable]
        public string VariableName
        {
            get
            {
                return this.MappingVariable.VariableName;
            }

            set
            {
                this.MappingVariable.VariableName = value;
            }
        }

        [MappingVariableAccessProviderAttribute]
        [ParameterBind("VariableName")]
        public MappingVariable MappingVariable
        {
            get;
            private set;
        }

        public string AccessName
        {
            get
            {
                return this.MappingVariable.AccessName;
            }

            set
            {
                this.MappingVariable.AccessName = value;
            }
        }

        /// <summary>
        /// Read-only and taken from MappingVariable; this is the value DataTypeVerifierAttribute
        /// checks against its accepted type names.
        /// </summary>
        public string VariableType
        {
            get
            {
                return this.MappingVariable.VariableType;
            }
        }

        #region Protected Properties

        /// <summary>
        /// Position 1, between the value name at 0 and the quality name at 2; with no setter, the
        /// size only ever comes from MappingVariable.
        /// </summary>
        [PositionId(2147485042L, 1)]
        public int Size
        {
            get
            {
                return this.MappingVariable.Size;
            }
        }

        #endregion

        /// <summary>
        /// Position 2, the index VerifyOriginVariable uses for QualityAccessName; it is checked by
        /// the quality verifier instead of the data type verifier.
        /// </summary>
        [PropertyDescription(ParameterSubElementName = "QualityVariableName")]
        [PositionId(2147485042L, 2)]
        [MappingVariableNameVerifier("QualityMappingVariable")]
        [VisibleInGrid]
        [QualityVerifier]
        [Exportable]
        public string Quality
        {
            get
            {
                return this.QualityMappingVariable.VariableName;
            }

            set
            {
                this.QualityMappingVariable.VariableName = value;
            }
        }

        [MappingVariableAccessProvider()]
        [ParameterBind("QualityVariableName")]
        public MappingVariable QualityMappingVariable
        {
            get;
            private set;
        }

        public string QualityAccessName
        {
            get
            {
                return this.QualityMappingVariable.AccessName;
            }

            set
            {
                this.QualityMappingVariable.AccessName = value;
            }
        }

        #endregion

        #region Implements IPropertyReload

        /// <inheritdoc events="false"/>
        public void SuspendReload()
        {
            this.MappingVariable.SuspendPropertyReload();
            this.QualityMappingVariable.SuspendPropertyReload();
        }

        /// <inheritdoc events="false"/>
        public void ResumeReload()
        {
            this.MappingVariable.ResumePropertyReload();
            this.QualityMappingVariable.ResumePropertyReload();
        }

        #endregion
    }
}
