/*
 * Property attribute that checks a custom request's qualifier against the qualifiers allowed for
 * its DNP3 object group. It uses the constraints registered in the constructor and the inherited
 * Verifier overload.
 */
using CodeBase.DeviceBinding;
using Dnp3.Common.Verifiers;
using System;
using System.Globalization;

namespace Dnp3.Client.Bindings.Verifiers
{
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class QualifierVerifierAttribute : DnpObjectVerifierAttribute
	{
		/// <summary>
		/// Each key is a group number written as text. Every group allows All, every group but 60
		/// also allows either Range or Count, and group 60 allows only All.
		/// </summary>
		public QualifierVerifierAttribute() : base()
		{
			AddConstraint("1", new Enum[] { Dnp3Qualifier.All, Dnp3Qualifier.Range });
			AddConstraint("2", new Enum[] { Dnp3Qualifier.All, Dnp3Qualifier.Count });
			AddConstraint("3", new Enum[] { Dnp3Qualifier.All, Dnp3Qualifier.Range });
			AddConstraint("4", new Enum[] { Dnp3Qualifier.All, Dnp3Qualifier.Count });
			AddConstraint("10", new Enum[] { Dnp3Qualifier.All, Dnp3Qualifier.Range });
			AddConstraint("20", new Enum[] { Dnp3Qualifier.All, Dnp3Qualifier.Range });
			AddConstraint("21", new Enum[] { Dnp3Qualifier.All, Dnp3Qualifier.Range });
			AddConstraint("22", new Enum[] { Dnp3Qualifier.All, Dnp3Qualifier.Count });
			AddConstraint("23", new Enum[] { Dnp3Qualifier.All, Dnp3Qualifier.Count });
			AddConstraint("30", new Enum[] { Dnp3Qualifier.All, Dnp3Qualifier.Range });
			AddConstraint("32", new Enum[] { Dnp3Qualifier.All, Dnp3Qualifier.Count });
			AddConstraint("40", new Enum[] { Dnp3Qualifier.All, Dnp3Qualifier.Range });
			AddConstraint("60", new Enum[] { Dnp3Qualifier.All });
		}

		/// <summary>
		/// Integer division by 100 takes the group out of ObjectVariation: 3002 gives 30, whose
		/// constraint allows All or Range, so Count there fails the check. InvariantCulture keeps
		/// the key in plain digits whatever the current culture is.
		/// </summary>
		public override bool Verifier(IDeviceBinding deviceBinding)
		{
			var adapter = deviceBinding as OutstationCustomRequestBinding;

			var groupIsStatic = adapter.ObjectVariation / 100;
			var qualifier = adapter.Qualifier;

			return Verifier(groupIsStatic.ToString(CultureInfo.InvariantCulture), qualifier, Strings.QualifierVerifier_FullMessage, Strings.QualifierVerifier_ShortMessage);
		}
	}
}
