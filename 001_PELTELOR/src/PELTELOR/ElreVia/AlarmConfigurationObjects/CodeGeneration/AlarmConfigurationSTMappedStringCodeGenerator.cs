/*
 * Holds shared naming constants, a literal kind enum and the contract for structured text
 * generators that notify alarms.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmClass;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    static class Constants
    {
        /// <summary>
        /// Other constants are built by appending to this one, so its trailing dot separates the
        /// qualifiers.
        /// </summary>
        internal const string NAMESPACE = "AlarmManager.";
        /// <summary>
        /// Built by concatenation, so its value is "AlarmManager.Stu." and it follows any change to
        /// NAMESPACE.
        /// </summary>
        internal const string STRING_UITLS_NAMESPACE = NAMESPACE + "Stu.";
        internal const string GEN_IDENTIFIER_PREFIX = "__Alm_";
        internal const string GEN_ENUM_PREFIX = "Alm_";
        internal const string ALARM_ID_TYPE = "ALARM_ID";
        internal const string PLACEHOLDER_ALARM = "ALARM";
        internal const string PLACEHOLDER_STATE = "STATE";
    }

    internal enum EKindOfLiteral
    {
        /// <summary>
        /// The member name Bool is kept exactly as written because, per the justification, it is
        /// projected onto variable types.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "Bool", Justification = "Type must be exactly Bool due to projection to variable types")]
        Bool = 0,
        Numeric = 1
    }

    internal interface IAlarmNotifableSTCodeGenerator
    {
        string FbName { get; }

        string GetInstanceName(int iIndex);

        /// <summary>
        /// Takes the code tables as a list of rows of strings and returns the generated code as
        /// text.
        /// </summary>
        string GenerateCode(List<List<string>> codeTables);
    }
}
