/*
 * Describes how an IEC 104 server device and each of its client connections are configured, and
 * checks those settings. Iec104ServerBinding holds the server's TCP port and connection mode.
 * ClientConnectedSettingsBinding holds the settings for one client connection and reads its parent
 * server binding through a DeviceAdapter. Between them, exactly one side reports the listening
 * port, depending on the parent's ConnectionMode. The verifier attributes in the second namespace
 * run against a binding instance. They report a bool and leave the message, severity and save flag
 * on the attribute instance, which the caller reads after a false result.
 */
namespace Iec104.Server.Bindings
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Net;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using CodeBase.DeviceBinding;
    using CodeBase.DeviceBinding.DefaultAccessProviders;
    using CodeBase.Grid;
    using CodeBase.Helper;
    using CodeBase.Mappings;
    using CodeBase.Verifiers;
    using Iec104.Common;
    using Iec104.Common.Verifiers;
    using ImportExport.Attributes;
    using Protocols.Verifiers;

    #region Settings

    /// <summary>
    /// Settings for one client connection under a server device. Values are exchanged through the
    /// numbered ParameterBind slots, and export uses the same numbers through PositionId. The
    /// parent Iec104ServerBinding is found through MetaObject.ParentObjectGuid, so SetDeviceBinding
    /// must run before GetListenPorts or the IPAddress verifier.
    /// </summary>
    [DeviceBind("160E 1041", "0")]
    [ConnectorBind("Pelrito.IEC104_SERVER")]
    [DeviceExportable("Iec104ServerClient")]
    public class ClientConnectedSettingsBinding : IIec104DataLinkBinding, IListenVerifier
    {
        /// <summary>
        /// In every property of this class the ParameterBind number and the PositionId are the
        /// same, so a change to one needs the same change to the other.
        /// </summary>
        [ParameterBind(0)]
        [PositionId(0)]
        [Exportable]
        public int PortNumber { get; set; }

        /// <summary>
        /// IPAddressVerifier gets position 1, which matches this property's slot. It checks this
        /// value only when the parent server is not in Port mode.
        /// </summary>
        [ParameterBind(1)]
        [PositionId(1)]
        [IPAddressVerifier(1)]
        [IPAddressAccessProvider]
        [Exportable]
        public string IPAddress { get; set; }

        [ParameterBind(2)]
        [PositionId(2)]
        [Exportable]
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", Justification = "The name of the member is cased correctly.")]
        public int CommonAddressASDU { get; set; }

        /// <summary>
        /// Only T1 (slot 3) and T3 (slot 5) carry LinkLayerTimeOutsVerifier; T2 has no verifier on
        /// it.
        /// </summary>
        [ParameterBind(3)]
        [PositionId(3)]
        [LinkLayerTimeOutsVerifier(3)]
        [Exportable]
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", Justification = "The name of the member is cased correctly.")]
        public int TimeOutT1 { get; set; }

        [ParameterBind(4)]
        [PositionId(4)]
        [Exportable]
        public int TimeOutT2 { get; set; }

        [ParameterBind(5)]
        [PositionId(5)]
        [LinkLayerTimeOutsVerifier(5)]
        [Exportable]
        public int TimeOutT3 { get; set; }

        [ParameterBind(6)]
        [PositionId(6)]
        [Exportable]
        public int ParameterK { get; set; }

        [ParameterBind(7)]
        [PositionId(7)]
        [Exportable]
        public int ParameterW { get; set; }

        [ParameterBind(100, 1)]
        [PositionId(100)]
        [Exportable]
        public bool EnableTimeSynchronization { get; set; }

        /// <summary>
        /// Of all the properties, only this one and TimeSyncCmdReceivedInLocalTime set
        /// IgnoreWhenNonExistent.
        /// </summary>
        [ParameterBind(103, 1, IgnoreWhenNonExistent = true)]
        [PositionId(103)]
        [Exportable]
        public bool UseLocalTime { get; set; }

        [ParameterBind(104, 1, IgnoreWhenNonExistent = true)]
        [PositionId(104)]
        [Exportable]
        public bool TimeSyncCmdReceivedInLocalTime { get; set; }

        [ParameterBind(200, 1)]
        [PositionId(200)]
        [Exportable]
        public bool EnableEvents { get; set; }

        /// <summary>
        /// Slot numbers are not in declaration order: 101 and 102 come after 200 here, and 202
        /// follows 300. Do not rely on member order for position ids.
        /// </summary>
        [ParameterBind(101, 1)]
        [PositionId(101)]
        [Exportable]
        public long MaximumTimeBetweenSelectAndOperate { get; set; }

        [ParameterBind(102, 1)]
        [PositionId(102)]
        [OemIgnoreProperty("Iec104.Server", "IgnoreMaximumTimeCompleteCommandExection", false)]
        [Exportable]
        public long MaximumTimeToCompleteACommandExecution { get; set; }

        [ParameterBind(300, 1)]
        [PositionId(300)]
        [Exportable]
        public Iec104TransmissionMode TransmissionMode { get; set; }

        [ParameterBind(202, 1)]
        [PositionId(202)]
        [Exportable]
        public Iec104TransmissionModeAnalogInputEvents TransmissionModeAnalogInputEvents { get; set; }

        #region IDeviceBinding Members

        /// <summary>
        /// Stays null until SetDeviceBinding is called; both GetListenPorts and
        /// IPAddressVerifierAttribute dereference it.
        /// </summary>
        public IMetaObject MetaObject { get; private set; }

        public void SetDeviceBinding(IMetaObject metaObject)
        {
            this.MetaObject = metaObject;
        }

        #endregion IDeviceBinding Members

        #region IListenVerifier Members

        /// <summary>
        /// This is an iterator, so the parent lookup runs only when the caller enumerates the
        /// result. It yields one TCP entry carrying this connection's PortNumber, and only when the
        /// parent server binding exists and is in Port mode. Otherwise the sequence is empty, and
        /// the server's own GetListenPorts reports the port instead.
        /// </summary>
        public IEnumerable<ListenDescription> GetListenPorts()
        {
            var deviceAdapter = new DeviceAdapter();
            deviceAdapter.AddDeviceBindType(new[] { typeof(Iec104ServerBinding) });

            // Only Iec104ServerBinding is registered as a bind type, so the cast matches what the
            // adapter loads. FirstOrDefault takes the first parent device, or null if there is
            // none.
            var device = deviceAdapter.LoadDevices(this.MetaObject.ProjectHandle, this.MetaObject.ParentObjectGuid, false)
                .Cast<Iec104ServerBinding>()
                .FirstOrDefault();

            if (device != null && device.ConnectionMode == Iec104ConnectionMode.Port)
            {
                yield return new ListenDescription() { Protocol = "TCP", Port = this.PortNumber, PositionId = 0 };
            }
        }

        #endregion // IListenVerifier Members
    }

    /// <summary>
    /// The server device itself. It owns the TCP port and decides whether listening happens per
    /// server (IP) or per client connection (Port). It also exposes a diagnostic mapping variable,
    /// which SetDeviceBinding ties to the meta object.
    /// </summary>
    [DeviceBind("160E 1041", "")]
    [ConnectorBind("Pelrito.IEC104_SERVER")]
    [DeviceExportable("Iec104Server")]
    public class Iec104ServerBinding : IDeviceBinding, IDeviceDiagnostic, IListenVerifier
    {
        public Iec104ServerBinding()
        {
            // The diagnostic variable is created here so DiagnosticVariable can be read or set
            // before SetDeviceBinding runs. It has no meta object until that call.
            this.DiagnosticMappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);
        }

        [ParameterBind(0)]
        [PositionId(0)]
        [Exportable]
        public int TcpPort { get; set; }

        [ParameterBind(1)]
        [PositionId(1)]
        [Exportable]
        public Iec104ConnectionMode ConnectionMode { get; set; }

        #region IDeviceBinding Members

        public IMetaObject MetaObject { get; private set; }

        public void SetDeviceBinding(IMetaObject metaObject)
        {
            this.MetaObject = metaObject;
            // The meta object is passed to the diagnostic variable as well, so that variable
            // resolves against the same project object as this binding.
            this.DiagnosticMappingVariable.SetMetaObject(metaObject);
        }

        #endregion IDeviceBinding Members

        #region IDeviceDiagnostic Members

        /// <summary>
        /// Forwards to the variable name held by DiagnosticMappingVariable. This binding keeps no
        /// separate copy, and reading it reads the mapping variable's current name.
        /// </summary>
        public string DiagnosticVariable
        {
            get { return this.DiagnosticMappingVariable.VariableName; }
            set { this.DiagnosticMappingVariable.VariableName = value; }
        }

        /// <summary>
        /// Bound through its own parameter slot with the MappingVariable access provider; the
        /// setter is private, so the instance created in the constructor is the only one.
        /// </summary>
        [ParameterBind(2147483670L)]
        [MappingVariableAccessProvider]
        public MappingVariable DiagnosticMappingVariable { get; private set; }

        #endregion // IDeviceDiagnostic Members

        #region IListenVerifier Members

        /// <summary>
        /// Yields the server's TcpPort only in IP mode. The property's default value 0 is not an
        /// Iec104ConnectionMode member, so neither this method nor the client-side one yields a
        /// port until a mode is set.
        /// </summary>
        public IEnumerable<ListenDescription> GetListenPorts()
        {
            if (this.ConnectionMode == Iec104ConnectionMode.IP)
            {
                yield return new ListenDescription() { Protocol = "TCP", Port = this.TcpPort, PositionId = 0 };
            }
        }

        #endregion // IListenVerifier Members
    }

    #endregion // Settings

    #region Enumerations

    /// <summary>
    /// Underlying values are 0 for TransmitByCommand and 1 for TransmitSpontaneously.
    /// </summary>
    public enum Iec104TransmissionMode
    {
        TransmitByCommand,
        TransmitSpontaneously,
    }

    /// <summary>
    /// Starts at 1, so 0 (the default of an unset int-backed property) matches neither IP nor Port,
    /// and every mode test in this file evaluates false for it.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1008:EnumsShouldHaveZeroValue", Justification = "The None value is not permitted.")]
    public enum Iec104ConnectionMode
    {
        IP = 1,

        Port,
    }

    /// <summary>
    /// A two-valued option with False as 0 and True as 1; display text comes from localized
    /// resources.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1027:MarkEnumsWithFlags", Target = "Iec104.Server.Bindings.Iec104EventClass", Justification = "This enumeration cannot have combined items.")]
    public enum Iec104SelectRequiredOption
    {
        [DescriptionLocalized(typeof(Strings), "Iec104SelectRequired_False")]
        False = 0,

        [DescriptionLocalized(typeof(Strings), "Iec104SelectRequired_True")]
        True,
    }

    /// <summary>
    /// DeadBandTypeVerifierAttribute keys its constraints by the ToString names of these members,
    /// so renaming a member changes which constraint applies.
    /// </summary>
    public enum Iec104DeadBandType
    {
        [DescriptionLocalized(typeof(Strings), "Iec104DeadBandType_Disabled")]
        Disabled,

        [DescriptionLocalized(typeof(Strings), "Iec104DeadBandType_Absolute")]
        Absolute,

        [DescriptionLocalized(typeof(Strings), "Iec104DeadBandType_Integrated")]
        Integrated,
    }

    #endregion // Enumerations
}

namespace Iec104.Server.Bindings.Verifiers
{
    using System;
    using System.Linq;
    using System.Net;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using CodeBase.DeviceBinding;
    using CodeBase.DeviceBinding.DefaultAccessProviders;
    using CodeBase.Grid;
    using CodeBase.Helper;
    using CodeBase.Mappings;
    using Iec104.Common;
    using Iec104.Common.Verifiers;

    #region IPAddressVerifierAttribute

    /// <summary>
    /// Checks the IPAddress of a ClientConnectedSettingsBinding when its parent server is not in
    /// Port mode. PositionId ties a reported error to the parameter slot given in the constructor.
    /// Offset is never assigned here.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class IPAddressVerifierAttribute : Attribute, IDeviceVerifier
    {
        public IPAddressVerifierAttribute(long positionId)
        {
            this.PositionId = positionId;
        }

        public long PositionId { get; private set; }

        public short? Offset { get; private set; }

        public string FullMessage { get; private set; }

        public string ShortMessage { get; private set; }

        public Severity Severity { get; private set; }

        public bool IsDeniedSave { get; private set; }

        #region IDeviceVerifier Members

        /// <summary>
        /// Loads the parent server the same way GetListenPorts does, then validates the address
        /// only when the parent is missing or in IP mode. On failure it fills all four message
        /// properties. On success it changes none of them, so values from an earlier failure remain
        /// on the instance.
        /// </summary>
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            var binding = deviceBinding as ClientConnectedSettingsBinding;

            var deviceAdapter = new DeviceAdapter(new[] { typeof(Iec104ServerBinding) });

            var device = deviceAdapter.LoadDevices(binding.MetaObject.ProjectHandle, binding.MetaObject.ParentObjectGuid, false)
                .Cast<Iec104ServerBinding>()
                .FirstOrDefault();

            // A missing parent is treated like IP mode, so the address is still checked.
            if (device == null || device.ConnectionMode != Iec104ConnectionMode.Port)
            {
                // The string is first converted by ParameterHelper.ToIPAddress and then turned
                // into an IPAddress. The same ip value is used both in the test and in the error
                // text.
                var ip = CodeBase.Helper.NetworkHelper.GetIPAddress(CodeBase.Helper.ParameterHelper.ToIPAddress(binding.IPAddress));
                if (!CodeBase.Helper.NetworkHelper.IsValidIPAddress(ip) || invalidIps.Contains(ip))
                {
                    string message = string.Format(System.Globalization.CultureInfo.InvariantCulture, CodeBase.Strings.EthernetHelper_InvalidIp_FullMessage, ip.ToString());
                    this.FullMessage = message;
                    this.ShortMessage = message;
                    this.Severity = Severity.Error;
                    // Severity is Error, yet IsDeniedSave stays false, so a failure is reported
                    // without the save being refused.
                    this.IsDeniedSave = false;
                    return false;
                }
            }

            return true;
        }

        #endregion // IDeviceVerifier Members

        #region Invalid IPs

        /// <summary>
        /// Shared by all instances; Contains compares with IPAddress.Equals, so a match depends on
        /// the address value, not on the object reference.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1311:StaticReadonlyFieldsMustBeginWithUpperCaseLetter", Justification = "TODO: Fix and remove this when possible.")]
        private static readonly IPAddress[] invalidIps = new[] { IPAddress.Parse("1.0.0.0"), IPAddress.Parse("223.255.255.255") };

        #endregion // Invalid IPs
    }

    #endregion // IPAddressVerifierAttribute

    #region ObfuscatedPropertyVerifierAttribute

    /// <summary>
    /// Decides per property position (Index) and per ObjectType of a ClientConnectedMappingBinding
    /// whether the property is flagged. It does this by looking the pair up in a fixed rule table.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ObfuscatedPropertyVerifierAttribute : Attribute, IObfuscatedPropertyAttribute
    {
        /// <summary>
        /// Every rule has its flag set to true, so the result is true exactly when the (ObjectType,
        /// Index) pair appears here. Index 6 lists types 0 to 6 plus 13 and 14. Indexes 7 and 8
        /// list types 0 to 6 and 10 to 14.
        /// </summary>
        private Rule[] _rules =
        {
            new Rule { Iec104Type = 0, Index = 6, IsObfuscated = true },
            new Rule { Iec104Type = 1, Index = 6, IsObfuscated = true },
            new Rule { Iec104Type = 2, Index = 6, IsObfuscated = true },
            new Rule { Iec104Type = 3, Index = 6, IsObfuscated = true },
            new Rule { Iec104Type = 4, Index = 6, IsObfuscated = true },
            new Rule { Iec104Type = 5, Index = 6, IsObfuscated = true },
            new Rule { Iec104Type = 6, Index = 6, IsObfuscated = true },
            new Rule { Iec104Type = 13, Index = 6, IsObfuscated = true },
            new Rule { Iec104Type = 14, Index = 6, IsObfuscated = true },
            new Rule { Iec104Type = 0, Index = 7, IsObfuscated = true },
            new Rule { Iec104Type = 1, Index = 7, IsObfuscated = true },
            new Rule { Iec104Type = 2, Index = 7, IsObfuscated = true },
            new Rule { Iec104Type = 3, Index = 7, IsObfuscated = true },
            new Rule { Iec104Type = 4, Index = 7, IsObfuscated = true },
            new Rule { Iec104Type = 5, Index = 7, IsObfuscated = true },
            new Rule { Iec104Type = 6, Index = 7, IsObfuscated = true },
            new Rule { Iec104Type = 10, Index = 7, IsObfuscated = true },
            new Rule { Iec104Type = 11, Index = 7, IsObfuscated = true },
            new Rule { Iec104Type = 12, Index = 7, IsObfuscated = true },
            new Rule { Iec104Type = 13, Index = 7, IsObfuscated = true },
            new Rule { Iec104Type = 14, Index = 7, IsObfuscated = true },
            new Rule { Iec104Type = 0, Index = 8, IsObfuscated = true },
            new Rule { Iec104Type = 1, Index = 8, IsObfuscated = true },
            new Rule { Iec104Type = 2, Index = 8, IsObfuscated = true },
            new Rule { Iec104Type = 3, Index = 8, IsObfuscated = true },
            new Rule { Iec104Type = 4, Index = 8, IsObfuscated = true },
            new Rule { Iec104Type = 5, Index = 8, IsObfuscated = true },
            new Rule { Iec104Type = 6, Index = 8, IsObfuscated = true },
            new Rule { Iec104Type = 10, Index = 8, IsObfuscated = true },
            new Rule { Iec104Type = 11, Index = 8, IsObfuscated = true },
            new Rule { Iec104Type = 12, Index = 8, IsObfuscated = true },
            new Rule { Iec104Type = 13, Index = 8, IsObfuscated = true },
            new Rule { Iec104Type = 14, Index = 8, IsObfuscated = true },
        };

        public ObfuscatedPropertyVerifierAttribute(int index)
        {
            this.Index = index;
        }

        public int Index { get; private set; }

        /// <summary>
        /// Linear scan that returns the flag of the first rule matching both the binding's
        /// ObjectType and this attribute's Index, and false if none matches. For example,
        /// ObjectType 13 at Index 7 gives true, while ObjectType 9 at any index gives false.
        /// </summary>
        public bool IsObfuscated(IDeviceBinding deviceBinding)
        {
            var binding = deviceBinding as ClientConnectedMappingBinding;

            foreach (var rule in this._rules)
            {
                if (rule.Iec104Type == binding.ObjectType && rule.Index == this.Index)
                {
                    return rule.IsObfuscated;
                }
            }

            return false;
        }

        /// <summary>
        /// A plain record of type, position and flag, used only by the table above.
        /// </summary>
        private class Rule
        {
            public int Iec104Type { get; set; }

            public int Index { get; set; }

            public bool IsObfuscated { get; set; }
        }
    }

    #endregion // ObfuscatedPropertyVerifierAttribute

    #region ReadOnlyPropertyVerifierAttribute

    /// <summary>
    /// Same lookup as the attribute above, but with a smaller table that decides read-only status
    /// per ObjectType and property position.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ReadOnlyPropertyVerifierAttribute : Attribute, IReadOnlyPropertyAttribute
    {
        /// <summary>
        /// All flags are true, so membership decides the result. Index 6 lists types 0 to 6, and
        /// indexes 7 and 8 list 0 to 6 plus 10 to 12. Unlike the other table, it has no entries for
        /// types 13 and 14.
        /// </summary>
        private Rule[] _rules =
        {
            new Rule { Iec104Type = 0, Index = 6, IsReadOnly = true },
            new Rule { Iec104Type = 1, Index = 6, IsReadOnly = true },
            new Rule { Iec104Type = 2, Index = 6, IsReadOnly = true },
            new Rule { Iec104Type = 3, Index = 6, IsReadOnly = true },
            new Rule { Iec104Type = 4, Index = 6, IsReadOnly = true },
            new Rule { Iec104Type = 5, Index = 6, IsReadOnly = true },
            new Rule { Iec104Type = 6, Index = 6, IsReadOnly = true },
            new Rule { Iec104Type = 0, Index = 7, IsReadOnly = true },
            new Rule { Iec104Type = 1, Index = 7, IsReadOnly = true },
            new Rule { Iec104Type = 2, Index = 7, IsReadOnly = true },
            new Rule { Iec104Type = 3, Index = 7, IsReadOnly = true },
            new Rule { Iec104Type = 4, Index = 7, IsReadOnly = true },
            new Rule { Iec104Type = 5, Index = 7, IsReadOnly = true },
            new Rule { Iec104Type = 6, Index = 7, IsReadOnly = true },
            new Rule { Iec104Type = 10, Index = 7, IsReadOnly = true },
            new Rule { Iec104Type = 11, Index = 7, IsReadOnly = true },
            new Rule { Iec104Type = 12, Index = 7, IsReadOnly = true },
            new Rule { Iec104Type = 0, Index = 8, IsReadOnly = true },
            new Rule { Iec104Type = 1, Index = 8, IsReadOnly = true },
            new Rule { Iec104Type = 2, Index = 8, IsReadOnly = true },
            new Rule { Iec104Type = 3, Index = 8, IsReadOnly = true },
            new Rule { Iec104Type = 4, Index = 8, IsReadOnly = true },
            new Rule { Iec104Type = 5, Index = 8, IsReadOnly = true },
            new Rule { Iec104Type = 6, Index = 8, IsReadOnly = true },
            new Rule { Iec104Type = 10, Index = 8, IsReadOnly = true },
            new Rule { Iec104Type = 11, Index = 8, IsReadOnly = true },
            new Rule { Iec104Type = 12, Index = 8, IsReadOnly = true },
        };

        public ReadOnlyPropertyVerifierAttribute(int index)
        {
            this.Index = index;
        }

        public int Index { get; private set; }

        /// <summary>
        /// Returns the first matching rule's flag, or false if none matches. For example,
        /// ObjectType 13 at Index 7 is not read-only here, although the other table flags it.
        /// </summary>
        public bool IsReadOnly(IDeviceBinding deviceBinding)
        {
            var binding = deviceBinding as ClientConnectedMappingBinding;

            foreach (var rule in this._rules)
            {
                if (rule.Iec104Type == binding.ObjectType && rule.Index == this.Index)
                {
                    return rule.IsReadOnly;
                }
            }

            return false;
        }

        private class Rule
        {
            public int Iec104Type { get; set; }

            public int Index { get; set; }

            public bool IsReadOnly { get; set; }
        }
    }

    #endregion // ReadOnlyPropertyVerifierAttribute

    #region LongPulseVerifierAttribute

    /// <summary>
    /// Requires LongPulse to be at least ShortPulse, but only for ObjectType 7, 8 or 9; other types
    /// always pass.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class LongPulseVerifierAttribute : Attribute, IDeviceVerifier
    {
        public string FullMessage { get; private set; }

        public string ShortMessage { get; private set; }

        public Severity Severity { get; private set; }

        public bool IsDeniedSave { get; private set; }

        #region IDeviceVerifier Members

        /// <summary>
        /// Results: equal pulses pass, and ShortPulse 100 with LongPulse 50 on type 8 fails. Both
        /// message properties are given the same full-message resource. Messages are written only
        /// on failure, so a later success leaves them unchanged.
        /// </summary>
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            var binding = deviceBinding as ClientConnectedMappingBinding;

            if (this._validIec104Types.Contains(binding.ObjectType))
            {
                if (binding.LongPulse >= binding.ShortPulse)
                {
                    return true;
                }

                this.FullMessage = Strings.LongPulseVerifier_FullMessage;
                this.ShortMessage = Strings.LongPulseVerifier_FullMessage;
                this.Severity = Severity.Error;
                this.IsDeniedSave = false;
                return false;
            }

            return true;
        }

        #endregion // IDeviceVerifier Members

        #region Valid IEC104 Types

        /// <summary>
        /// The ObjectType values for which the pulse ordering is enforced.
        /// </summary>
        private readonly int[] _validIec104Types =
            {
                7,
                8,
                9,
            };

        #endregion // Valid IEC104 Types
    }

    #endregion // LongPulseVerifierAttribute

    #region CounterVerifierAttribute

    /// <summary>
    /// Ties the counter variable to ObjectType 6. That type requires one, other types must not set
    /// one, and a set variable must match the mapping variable in type and size.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class CounterVerifierAttribute : Attribute, IDeviceVerifier
    {
        public string FullMessage { get; private set; }

        public string ShortMessage { get; private set; }

        public Severity Severity { get; private set; }

        public bool IsDeniedSave { get; private set; }

        #region IDeviceVerifier Members

        /// <summary>
        /// The checks are applied in the following order, and the first failure wins.
        /// </summary>
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            var binding = deviceBinding as ClientConnectedMappingBinding;

            // The early success: no counter variable and a type that does not need one.
            if (string.IsNullOrEmpty(binding.CounterVariable) && !this._validIec104Types.Contains(binding.ObjectType))
            {
                return true;
            }

            // The name is resolved through a fresh MappingVariable bound to the same meta object.
            // The rule checks below run only when that resolution leaves ErrorText empty. When
            // ErrorText is set, the method falls through to return true.
            var mappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);
            mappingVariable.SetMetaObject(binding.MetaObject);
            mappingVariable.VariableName = binding.CounterVariable;
            if (string.IsNullOrEmpty(mappingVariable.ErrorText))
            {
                // Reached with an empty name only for type 6, since the other empty-name cases
                // returned early. Example: type 6 with no counter variable yields the is-required
                // error.
                if (string.IsNullOrEmpty(binding.CounterVariable) && this._validIec104Types.Contains(binding.ObjectType))
                {
                    this.FullMessage = Strings.CounterVerifier_IsRequiredFullMesssage;
                    this.ShortMessage = Strings.CounterVerifier_IsRequiredShortMesssage;
                    this.Severity = Severity.Error;
                    this.IsDeniedSave = false;
                    return false;
                }

                // At this point the name is non-empty, so any type other than 6 has a counter
                // variable it must not have.
                if (!this._validIec104Types.Contains(binding.ObjectType))
                {
                    this.FullMessage = Strings.CounterVerifier_Iec104TypeFullMesssage;
                    this.ShortMessage = Strings.CounterVerifier_Iec104TypeShortMesssage;
                    this.Severity = Severity.Error;
                    this.IsDeniedSave = false;
                    return false;
                }

                // With type 6 and a variable present, both the variable type and the size must
                // equal the mapping variable's; the type is compared first.
                if (binding.MappingVariableType != binding.CounterVariableType)
                {
                    this.FullMessage = Strings.CounterVerifier_TypeFullMesssage;
                    this.ShortMessage = Strings.CounterVerifier_TypeShortMesssage;
                    this.Severity = Severity.Error;
                    this.IsDeniedSave = false;
                    return false;
                }

                if (binding.Size != binding.CounterSize)
                {
                    this.FullMessage = Strings.CounterVerifier_SizeFullMesssage;
                    this.ShortMessage = Strings.CounterVerifier_SizeShortMesssage;
                    this.Severity = Severity.Error;
                    this.IsDeniedSave = false;
                    return false;
                }
            }

            return true;
        }

        #endregion // IDeviceVerifier Members

        #region Valid IEC104 Types

        /// <summary>
        /// The single ObjectType that uses a counter variable.
        /// </summary>
        private readonly int[] _validIec104Types =
            {
                6,
            };

        #endregion // Valid IEC104 Types
    }

    #endregion // CounterVerifierAttribute

    #region DeadBandVerifierAttribute

    /// <summary>
    /// Validates an optional dead band variable. When one is set, it must belong to ObjectType 3, 4
    /// or 5 and match the mapping variable's type and size.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class DeadBandVerifierAttribute : Attribute, IDeviceVerifier
    {
        public string FullMessage { get; private set; }

        public string ShortMessage { get; private set; }

        public Severity Severity { get; private set; }

        public bool IsDeniedSave { get; private set; }

        #region IDeviceVerifier Members

        /// <summary>
        /// An empty DeadBandVariable always passes. Otherwise the name is resolved through a fresh
        /// MappingVariable, and the rules run only when ErrorText is empty.
        /// </summary>
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            var binding = deviceBinding as ClientConnectedMappingBinding;

            if (string.IsNullOrEmpty(binding.DeadBandVariable))
            {
                return true;
            }

            var mappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);
            mappingVariable.SetMetaObject(binding.MetaObject);
            mappingVariable.VariableName = binding.DeadBandVariable;
            if (string.IsNullOrEmpty(mappingVariable.ErrorText))
            {
                // Example: a dead band variable on ObjectType 6 fails here before any type or size
                // comparison.
                if (!this._validIec104Types.Contains(binding.ObjectType))
                {
                    this.FullMessage = Strings.DeadBandVerifier_Iec104TypeFullMesssage;
                    this.ShortMessage = Strings.DeadBandVerifier_Iec104TypeShortMesssage;
                    this.Severity = Severity.Error;
                    this.IsDeniedSave = false;
                    return false;
                }

                // The type must match before the size is checked; the first failing rule sets the
                // messages and returns false.
                if (binding.MappingVariableType != binding.DeadBandVariableType)
                {
                    this.FullMessage = Strings.DeadBandVerifier_TypeFullMesssage;
                    this.ShortMessage = Strings.DeadBandVerifier_TypeShortMesssage;
                    this.Severity = Severity.Error;
                    this.IsDeniedSave = false;
                    return false;
                }

                if (binding.Size != binding.DeadBandSize)
                {
                    this.FullMessage = Strings.DeadBandVerifier_SizeFullMesssage;
                    this.ShortMessage = Strings.DeadBandVerifier_SizeShortMesssage;
                    this.Severity = Severity.Error;
                    this.IsDeniedSave = false;
                    return false;
                }
            }

            return true;
        }

        #endregion // IDeviceVerifier Members

        #region Valid IEC104 Types

        /// <summary>
        /// The ObjectType values that may carry a dead band variable; the same set is used as
        /// guaranteedTypes in DeadBandTypeVerifierAttribute.
        /// </summary>
        private readonly int[] _validIec104Types =
            {
                3,
                4,
                5,
            };

        #endregion // Valid IEC104 Types
    }

    /// <summary>
    /// Limits DeadBandType by ObjectType through constraints registered with the base
    /// Iec104ObjectVerifierAttribute, which performs the check itself.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class DeadBandTypeVerifierAttribute : Iec104ObjectVerifierAttribute
    {
        public DeadBandTypeVerifierAttribute()
            : base()
        {
            // Disabled is allowed for every server type; Absolute and Integrated are allowed only
            // for types 3, 4 and 5.
            var guaranteedTypes = new[] { 3, 4, 5 };
            var optionalTypes = Iec104ServerCommon.AllServerTypes.ToArray();

            this.AddConstraint(Iec104DeadBandType.Disabled.ToString(), optionalTypes);
            this.AddConstraint(Iec104DeadBandType.Absolute.ToString(), guaranteedTypes);
            this.AddConstraint(Iec104DeadBandType.Integrated.ToString(), guaranteedTypes);
        }

        /// <summary>
        /// Gets the display text for the binding's ObjectType and passes it to the base check
        /// together with the DeadBandType name and the must-be-disabled messages.
        /// </summary>
        public override bool Verifier(IDeviceBinding deviceBinding)
        {
            var binding = deviceBinding as ClientConnectedMappingBinding;

            var objectTypeValue = binding.ObjectType;
            var deviceAdapter = new DeviceAdapter();
            deviceAdapter.AddDeviceBindType(new[] { binding.GetType() });
            // Reads the enumeration values the adapter describes for the ObjectType property of
            // the concrete binding type.
            var objectTypeItems = deviceAdapter.GetPropertyDescription(binding.GetType(), "ObjectType").EnumerationValues;
            // The numeric ObjectType is used as a position in that list. Example: ObjectType 4
            // takes the fifth item as the type's text.
            var objectType = objectTypeItems[objectTypeValue].ToString();

            return base.Verifier(binding.DeadBandType.ToString(), objectTypeValue, objectType, Strings.DeadBandTypeVerifier_MustBeDisabledFullMessage, Strings.DeadBandTypeVerifier_MustBeDisabledShortMessage);
        }
    }

    #endregion // DeadBandVerifierAttribute
}
