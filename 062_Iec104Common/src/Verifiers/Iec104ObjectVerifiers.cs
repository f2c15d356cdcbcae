/*
 * Defines property verifier attributes for IEC 104 bindings. Iec104TypeVerifierAttribute fills a
 * table of allowed pairings between PLC variable type names and IEC 104 object kinds in its
 * constructor. It then checks a mapping's variable type against its ObjectType and, for DBP, also
 * checks the access name. LinkLayerTimeOutsVerifierAttribute checks that T1 exceeds T2 and that T3
 * exceeds T1, and reports the rule that belongs to the property whose position it was given. On a
 * failed check, the messages, Severity and IsDeniedSave are set before false is returned.
 */
using System;
using System.Globalization;
using System.Linq;
using CodeBase.DeviceBinding;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceObject;

namespace Iec104.Common.Verifiers
{
    /// <summary>
    /// Базовый класс для атрибутов поверки объектов связи МЭК 104
    /// </summary>
    public abstract class Iec104ObjectVerifierAttribute : Attribute, IDeviceVerifier
    {
        /// <summary>
        /// Проверка объекта привязки
        /// </summary>
        /// <param name="deviceBinding">Объект привязки</param>
        /// <returns>Результат проверки</returns>
        public abstract bool Verifier(IDeviceBinding deviceBinding);
        /// <summary>
        /// Each attribute instance owns its own constraint table, so a derived constructor adds
        /// pairings only to that instance.
        /// </summary>
        protected Iec104ObjectVerifierAttribute()
        {
            _iec104TypeConstraints = new Iec104TypeConstraints();
        }

        /// <summary>
        /// Сообщение, которое выводится в окошке свойств и тултипе при задержке курсора над сообщением <see cref="IDeviceVerifier"/>.
        /// </summary>
        public string FullMessage { get; protected set; }
        /// <summary>
        /// Сообщение, выводимое в окно сообщений при компиляции и в строку состояния при выполнении действия.
        /// </summary>
        public string ShortMessage { get; protected set; }
        /// <summary>
        /// Серьезность сообщения <see cref="IMessageProvider"/>.
        /// </summary>
        public Severity Severity { get; protected set; }
        /// <summary>
        /// Запрет сохранения.
        /// </summary>
        public bool IsDeniedSave { get; protected set; }

        /// <summary>
        /// A null or empty variable type passes, so unset mappings raise no error. Otherwise the
        /// check fails when the name is not registered or is not paired with iec104Type. Example:
        /// "REAL" with ObjectType 3 fails, because REAL is paired only with 5 and 12. The message
        /// templates receive the kind description as {0} and the variable type as {1}.
        /// </summary>
        protected bool Verifier(string value, int iec104Type, string iec104TypeDescription, string fullMessageText, string shortMessageText)
        {
            if (string.IsNullOrEmpty(value)) { return true; }

            if (!_iec104TypeConstraints.Valid(value, iec104Type))
            {
                FullMessage = string.Format(System.Globalization.CultureInfo.InvariantCulture, fullMessageText, iec104TypeDescription, value);
                ShortMessage = string.Format(System.Globalization.CultureInfo.InvariantCulture, shortMessageText, iec104TypeDescription, value);
                Severity = Severity.Error;
                // The error is reported, but saving is not denied.
                IsDeniedSave = false;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Each type name can be registered only once. A second name differing only in case is
        /// still accepted as a separate key, but an exact repeat throws from the dictionary.
        /// </summary>
        protected void AddConstraint(string value, params int[] iec104Types)
        {
            _iec104TypeConstraints.AddConstraint(value, iec104Types);
        }
        private Iec104TypeConstraints _iec104TypeConstraints;
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class Iec104TypeVerifierAttribute : Iec104ObjectVerifierAttribute
    {
        public Iec104TypeVerifierAttribute()
        {
            // Produces "LibDataTypes.DBP", the qualified name registered next to the bare DBP.
            string libDbp = string.Join(".", "LibDataTypes", "DBP");
            //Binary inputs
            int[] singlePointTypes = { Iec104Types.SinglePointInformation, Iec104Types.SingleCommand };
            // Regulating step commands share the double-point variable types.
            int[] doublePointTypes = { Iec104Types.DoublePointInformation, Iec104Types.DoubleCommand, Iec104Types.RegulatingStepCommand };
            //Analog inputs
            int[] intTypes = { Iec104Types.MeasuredValueNormalized, Iec104Types.MeasuredValueScaled, Iec104Types.MeasuredValueFloat, Iec104Types.SettingPointCommandNormalized, Iec104Types.SettingPointCommandScaled, Iec104Types.IntegratedTotals };
            // DINT is accepted only for float measurements and integrated totals, which is a
            // subset of the kinds INT accepts.
            int[] dintTypes = { Iec104Types.MeasuredValueFloat, Iec104Types.IntegratedTotals };
            int[] realTypes = { Iec104Types.MeasuredValueFloat, Iec104Types.SettingPointCommandFloat };
            //Dword inputs
            int[] bitStringTypes = { Iec104Types.BitStringInformation, Iec104Types.BitStringCommand };
            // Valid matches names case-insensitively, so "bool" behaves like "BOOL". UINT and
            // UDINT below are paired only with MeasuredValueFloat.
            AddConstraint("BOOL", singlePointTypes);
            AddConstraint("BIT", singlePointTypes);
            AddConstraint("DBP", doublePointTypes);
            AddConstraint(libDbp, doublePointTypes);
            AddConstraint("USINT", Iec104Types.StepPositionInformation);
            AddConstraint("UINT", Iec104Types.MeasuredValueFloat);
            AddConstraint("UDINT", Iec104Types.MeasuredValueFloat);
            AddConstraint("INT", intTypes);
            AddConstraint("DINT", dintTypes);
            AddConstraint("REAL", realTypes);
            AddConstraint("DWORD", bitStringTypes);
        }
        /// <summary>
        /// Requires a binding that implements IIec104MappingBinding. For any other binding the
        /// as-cast gives null and the next property access throws.
        /// </summary>
        public override bool Verifier(IDeviceBinding deviceBinding)
        {
            var mapping = deviceBinding as IIec104MappingBinding;
            var variableType = mapping.MappingVariableType;
            var iec104Type = mapping.ObjectType;
            var iec104TypeDefinition = new DeviceAdapter(mapping.GetType()).GetPropertyDescription(mapping.GetType(), nameof(IIec104MappingBinding.ObjectType));
            // Looks up the ObjectType value in the property's EnumerationValues to get the kind
            // text used in the messages.
            var iec104TypeDescription = iec104TypeDefinition.EnumerationValues[iec104Type].ToString();

            var result = this.Verifier(variableType, iec104Type, iec104TypeDescription, Strings.Iec104TypeVerifier_FullMessage, Strings.Iec104TypeVerifier_ShortMessage);

            // The access-name check runs only after the type pairing has passed, and only for the
            // bare name "DBP" compared ignoring case. "LibDataTypes.DBP" does not get this check.
            if (result && string.Equals(variableType, "DBP", StringComparison.OrdinalIgnoreCase))
            {
                return VerifierDbp(mapping.AccessName);
            }
            return result;
        }

        /// <summary>
        /// Accepts the access name when CodeBase.CommonCode recognises it as a library DBP
        /// variable. Otherwise it sets DBP-specific messages and fails.
        /// </summary>
        private bool VerifierDbp(string variableAccessName)
        {
            if (CodeBase.CommonCode.IsLibDataTypeDbpVariable(variableAccessName)) { return true; }

            FullMessage = Strings.DbpVerifier_FullMessage;
            ShortMessage = Strings.DbpVerifier_ShortMessage;
            Severity = Severity.Error;
            IsDeniedSave = false;
            return false;
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class LinkLayerTimeOutsVerifierAttribute : Attribute, IDeviceVerifier
    {
        /// <summary>Идентификатор позиции, проверяемый атрибутом верификации</summary>
        public long PositionId { get; private set; }
        /// <summary>Смещение</summary>
        public short? Offset { get; private set; }
        /// <summary>
        /// Сообщение, которое выводится в окошке свойств и тултипе при задержке курсора над сообщением <see cref="IDeviceVerifier"/>.
        /// </summary>
        public string FullMessage { get; private set; }
        /// <summary>
        /// Сообщение, выводимое в окно сообщений при компиляции и в строку состояния при выполнении действия.
        /// </summary>
        public string ShortMessage { get; private set; }
        /// <summary>
        /// Серьезность сообщения <see cref="IMessageProvider"/>.
        /// </summary>
        public Severity Severity { get; private set; }

        /// <summary>
        /// Запрет сохранения.
        /// </summary>
        public bool IsDeniedSave { get; private set; }
        /// <summary>
        /// positionId is compared with the positions of TimeOutT1 and TimeOutT3 to choose which
        /// rule this attribute reports.
        /// </summary>
        public LinkLayerTimeOutsVerifierAttribute(long positionId)
        {
            PositionId = positionId;
        }

        /// <summary>
        /// Requires a binding that implements IIec104DataLinkBinding. Both comparisons are strict,
        /// so equal values fail. Example: T1=15, T2=10, T3=20 passes, while T1=T2=10 breaks the T1
        /// rule.
        /// </summary>
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            var dataLink = deviceBinding as IIec104DataLinkBinding;

            var timeOut1IsGreaterThanTimeOut2 = dataLink.TimeOutT1 > dataLink.TimeOutT2;
            var timeOut3IsGreaterThanTimeOut1 = dataLink.TimeOutT3 > dataLink.TimeOutT1;
            var timeOuts1And2AreValid = timeOut1IsGreaterThanTimeOut2;
            var timeOuts1And3AreValid = timeOut3IsGreaterThanTimeOut1;

            // When both rules hold, the method returns before any property description lookups.
            if (timeOuts1And2AreValid & timeOuts1And3AreValid) { return true; }

            var da = new DeviceAdapter(dataLink.GetType());

            var visibleNameT1 = da.GetPropertyDescription(dataLink.GetType(), nameof(IIec104DataLinkBinding.TimeOutT1)).VisibleName;
            var visibleNameT2 = da.GetPropertyDescription(dataLink.GetType(), nameof(IIec104DataLinkBinding.TimeOutT2)).VisibleName;
            var visibleNameT3 = da.GetPropertyDescription(dataLink.GetType(), nameof(IIec104DataLinkBinding.TimeOutT3)).VisibleName;

            // Positions are read from the binding's type. An attribute on T1 reports only the
            // T1–T2 rule, and one on T3 reports only the T3–T1 rule. A rule that fails elsewhere
            // still lets the other property return true.
            var positionIdT1 = da.GetPositionId(dataLink.GetType(), nameof(IIec104DataLinkBinding.TimeOutT1)).Position;
            var positionIdT3 = da.GetPositionId(dataLink.GetType(), nameof(IIec104DataLinkBinding.TimeOutT3)).Position;

            if (PositionId == positionIdT1)
            {
                if (!timeOuts1And2AreValid)
                {
                    // {0} is the name that must be larger and {1} is the name it is compared with.
                    // ShortMessage reuses the same text.
                    FullMessage = string.Format(CultureInfo.InvariantCulture, Strings.DataLinkTimeOutsVerifier_MustBeGreaterFullMessage, visibleNameT1, visibleNameT2);
                    ShortMessage = FullMessage;
                    Severity = Severity.Error;
                    IsDeniedSave = false;
                    return false;
                }
                return true;
            }
            else if (PositionId == positionIdT3)
            {
                if (!timeOuts1And3AreValid)
                {
                    FullMessage = string.Format(CultureInfo.InvariantCulture, Strings.DataLinkTimeOutsVerifier_MustBeGreaterFullMessage, visibleNameT3, visibleNameT1);
                    ShortMessage = FullMessage;
                    Severity = Severity.Error;
                    IsDeniedSave = false;
                    return false;
                }
                return true;
            }
            return false;
        }
    }
}
