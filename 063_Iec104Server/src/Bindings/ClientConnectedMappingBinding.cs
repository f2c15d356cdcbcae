namespace Iec104.Server.Bindings
{
    using CodeBase.DeviceBinding;
    using CodeBase.Grid;
    using CodeBase.Mappings;
    using CodeBase.Verifiers;
    using Iec104.Common;
    using Iec104.Common.Verifiers;
    using Iec104.Server.Bindings.Verifiers;
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using PELTELOR.ElreVia.Core.Objects;

    /// <summary>
    /// Class defining a mapping between client connected information and IEC104 server.
    /// </summary>
    [DeviceBind("160E 1041", "0")]
    [ConnectorBind("Pelrito.IEC104_SERVER")]
    [ParametersListHeader(10000)]
    [Point(10002, 0, 9)]
    public partial class ClientConnectedMappingBinding : IIec104MappingBinding, IDeviceBinding, IDeviceIndexed, IMapRangeable, IMappingVariable, IPropertyReload
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ClientConnectedMappingBinding"/> class.
        /// </summary>
        public ClientConnectedMappingBinding()
        {
            // Only the value variable sets the third constructor flag. Counter and deadband share
            // identical flags, and their verifiers accept an empty name. All three are created
            // here, so the property wrappers never see null.
            MappingVariable = new MappingVariable(false, false, true, false, false, false, true, false);
            CounterMappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);
            DeadBandMappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);
        }

        /// <summary>
        /// Sets the device binding of this object.
        /// </summary>
        /// <param name="metaObject">The meta object.</param>
        public void SetDeviceBinding(IMetaObject metaObject)
        {
            // All three mapping variables get the same meta object as the binding, so they resolve
            // against the same device object.
            MetaObject = metaObject;
            MappingVariable.SetMetaObject(metaObject);
            CounterMappingVariable.SetMetaObject(metaObject);
            DeadBandMappingVariable.SetMetaObject(metaObject);
        }

        /// <summary>
        /// Suspends the property reload of the mapping variables.
        /// </summary>
        public void SuspendReload()
        {
            // Each call suspends all three variables together. Pair it with ResumeReload after the
            // batch of edits, or the variables stay suspended.
            MappingVariable.SuspendPropertyReload();
            CounterMappingVariable.SuspendPropertyReload();
            DeadBandMappingVariable.SuspendPropertyReload();
        }

        /// <summary>
        /// Resumes the property reload of the mapping variables.
        /// </summary>
        public void ResumeReload()
        {
            // Resumes all three in the same order they were suspended.
            MappingVariable.ResumePropertyReload();
            CounterMappingVariable.ResumePropertyReload();
            DeadBandMappingVariable.ResumePropertyReload();
        }

        /// <summary>
        /// Determines whether the specified object is equal to this instance.
        /// </summary>
        /// <param name="obj">The object to compare.</param>
        /// <returns>True if both mappings hold the same values.</returns>
        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        public override bool Equals(object obj)
        {
            // Every stored setting is compared, including Index, so two mappings that differ only
            // in list position are unequal. MetaObject is not compared. Range is derived from
            // ObjectAddress and Size, so it adds a check only through Size.
            if (obj == null)
            {
                return false;
            }

            ClientConnectedMappingBinding other = obj as ClientConnectedMappingBinding;
            if (other == null)
            {
                return false;
            }

            if (!MappingVariable.Equals(other.MappingVariable))
            {
                return false;
            }

            if (!DeadBandMappingVariable.Equals(other.DeadBandMappingVariable))
            {
                return false;
            }

            if (!CounterMappingVariable.Equals(other.CounterMappingVariable))
            {
                return false;
            }

            if (!Index.Equals(other.Index))
            {
                return false;
            }

            if (!ObjectType.Equals(other.ObjectType))
            {
                return false;
            }

            if (!ObjectAddress.Equals(other.ObjectAddress))
            {
                return false;
            }

            if (!Range.Equals(other.Range))
            {
                return false;
            }

            if (!DeadBandType.Equals(other.DeadBandType))
            {
                return false;
            }

            if (!SelectRequired.Equals(other.SelectRequired))
            {
                return false;
            }

            if (!ShortPulse.Equals(other.ShortPulse))
            {
                return false;
            }

            if (!LongPulse.Equals(other.LongPulse))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>A hash code for this instance.</returns>
        public override int GetHashCode()
        {
            // The hash comes from compared value fields, so equal bindings give equal hashes.
            return Index.GetHashCode() ^ ObjectType.GetHashCode() ^ ObjectAddress.GetHashCode();
        }

        /// <summary>
        /// Handed to ConstantVerifier on ValueVariable. It reads live values from the mapping given
        /// in SetDeviceBinding, so that call must come before any member is read.
        /// </summary>
        private class MappingProvider : IConstantMappingFacade
        {
            /// <summary>
            /// Only membership is tested, so the order of these values does not matter.
            /// </summary>
            private static readonly int[] AcceptedObjectTypes = new int[] { 0, 1, 2, 5, 3, 4 };

            /// <summary>
            /// The related object of this ConstantMappingFacade
            /// </summary>
            private ClientConnectedMappingBinding _mapping;

            /// <summary>
            /// Gets the value variable associated with this instance.
            /// </summary>
            public string ValueVariable
            {
                get
                {
                    return _mapping.ValueVariable;
                }
            }

            /// <summary>
            /// Gets the object type.
            /// </summary>
            public string ObjectType { get; private set; }

            /// <summary>
            /// Gets the name of the <see cref="ObjectType"/> of this instance.
            /// </summary>
            public string ObjectTypeName
            {
                get
                {
                    return Strings.MappingProvider_ObjectTypeName;
                }
            }

            /// <summary>
            /// Gets the mapping variable which host a constant of type AS or ASN.
            /// </summary>
            public MappingVariable MappingVariable
            {
                get
                {
                    return _mapping.MappingVariable;
                }
            }

            /// <summary>
            /// Gets if ValueVariable/ObjectType are accepting an IEC constant.
            /// </summary>
            public bool IsAcceptConstant
            {
                get
                {
                    // Reads the mapping's current ObjectType on each access, unlike the ObjectType
                    // text, which is captured once in SetDeviceBinding.
                    return AcceptedObjectTypes.Contains(_mapping.ObjectType);
                }
            }

            /// <summary>
            /// Sets the device binding of this object.
            /// </summary>
            /// <param name="deviceBinding">Device binding</param>
            public void SetDeviceBinding(IDeviceBinding deviceBinding)
            {
                // The direct cast throws InvalidCastException if a different binding type is
                // passed.
                _mapping = (ClientConnectedMappingBinding)deviceBinding;
                Type bindingType = _mapping.GetType();
                var objectTypePropertyDescription = new DeviceAdapter(bindingType).GetPropertyDescription(bindingType, "ObjectType");
                var enumValues = objectTypePropertyDescription.EnumerationValues;

                // The numeric ObjectType is used to look up EnumerationValues, so it must be
                // present there. The text is not refreshed if ObjectType changes afterwards.
                ObjectType = enumValues[_mapping.ObjectType].ToString();
            }
        }
    }
}
