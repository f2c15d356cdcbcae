/*
 * Flags a Range custom request whose Start is greater than Stop, with a warning that does not
 * block saving.
 */
using PELTELOR.ElreVia.Core.Messages;
using CodeBase.DeviceBinding;
using System;

namespace Dnp3.Client.Bindings.Verifiers
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class RangeStopVerifierAttribute : Attribute, IDeviceVerifier
	{
		public string FullMessage { get; private set; }

		public string ShortMessage { get; private set; }

		public bool IsDeniedSave { get; private set; }

		public Severity Severity { get; private set; }

		public bool Verifier(IDeviceBinding deviceBinding)
		{
			var deviceOutput = deviceBinding as OutstationCustomRequestBinding;

			// Only Range is checked. Start 10 with Stop 5 fails, while equal values, or the Count
			// and All qualifiers, pass.
			if (deviceOutput.Qualifier == Dnp3Qualifier.Range && deviceOutput.Start > deviceOutput.Stop)
			{
				FullMessage = Strings.RangeStopVerifier_Message;
				ShortMessage = Strings.RangeStopVerifier_Message;
				IsDeniedSave = false;
				Severity = Severity.Warning;

				return false;
			}
			return true;
		}
	}
}
