/*
 * Checks that a mapping's variable type may be mapped to the chosen DNP3 static group, with an
 * extra check for DBP variables. The constructor maps each type name to its allowed groups.
 * Verifier runs the inherited check first and only then the DBP rule in VerifierDbp.
 */
using PELTELOR.ElreVia.Core.Messages;
using CodeBase;
using CodeBase.DeviceBinding;
using Dnp3.Common.Verifiers;
using System;

namespace Dnp3.Client.Bindings.Verifiers
{
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class StaticObjectVerifierAttribute : DnpObjectVerifierAttribute
	{
		public StaticObjectVerifierAttribute() : base()
		{

			// The dotted type name is registered with the same groups as TYPE_STRING_DBP, so
			// either form of the name finds a constraint.
			string dbpType = string.Join(".", "LibDataTypes", "DBP");
			AddConstraint(DataTypes.TYPE_STRING_BOOL, new int[] { 1, 10 });
			AddConstraint(DataTypes.TYPE_STRING_BIT, new int[] { 1 });
			AddConstraint(DataTypes.TYPE_STRING_DBP, new int[] { 3, 10 });
			AddConstraint(dbpType, new int[] { 3, 10 });
			AddConstraint(DataTypes.TYPE_STRING_UDINT, new int[] { 20, 21 });
			AddConstraint(DataTypes.TYPE_STRING_INT, new int[] { 30, 40 });
			AddConstraint(DataTypes.TYPE_STRING_DINT, new int[] { 30, 40 });
			AddConstraint(DataTypes.TYPE_STRING_REAL, new int[] { 30, 40 });
		}

		/// <summary>
		/// A BOOL mapped to group 1 or 10 passes. A REAL mapped to group 1 fails the group check,
		/// so VerifierDbp is never reached. A DBP type, matched ignoring case, must also pass the
		/// library check on its access name.
		/// </summary>
		public override bool Verifier(IDeviceBinding deviceBinding)
		{
			var adapter = deviceBinding as OutstationMappingBinding;
			var variableType = adapter.MappingVariableType;
			var groupIsStatic = adapter.StaticGroup;

			var returnValue = Verifier(variableType, groupIsStatic,
					   Strings.StaticObjectVerifier_FullMessage,
					   Strings.StaticObjectVerifier_ShortMessage);
			if (returnValue && string.Equals(variableType, DataTypes.TYPE_STRING_DBP, StringComparison.OrdinalIgnoreCase))
			{
				return VerifierDbp(adapter.AccessName);
			}
			return returnValue;
		}

		/// <summary>
		/// Accepts access names that CommonCode recognises as library DBP variables. Any other name
		/// sets the messages to a warning that still allows saving.
		/// </summary>
		private bool VerifierDbp(string variableAccessName)
		{
			if (CommonCode.IsLibDataTypeDbpVariable(variableAccessName))
				return true;

			base.FullMessage = Strings.StaticObjectVerifierAttribute_DnpIsNotFromLib;
			base.ShortMessage = Strings.StaticObjectVerifierAttribute_DnpIsNotFromLib;
			base.Severity = Severity.Warning;
			base.IsDeniedSave = false;

			return false;
		}
	}
}
