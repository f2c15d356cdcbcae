using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IPMCLI
{
	/// <summary>
	/// Removes from the profile each plug-in that is not installed in a version the profile asks
	/// for. Keys are not checked.
	/// </summary>
	internal class CleanupProfileReporter : ICheckProfileReporter
	{
		private readonly Profile _profile;

		public CleanupProfileReporter(Profile profile)
		{
			_profile = profile;
		}

		public bool CheckMissingPlugInVersions
		{
			get { return true; }
		}

		public bool CheckMissingPlugInKeys
		{
			get { return false; }
		}

		public bool CheckInvalidPlugInKeys
		{
			get { return false; }
		}

		public bool OnPlugInVersionIsMissing(Guid plugInGuid)
		{
			Console.WriteLine("Removing {0} [{1}]", plugInGuid.ToString("B"), _profile.GetVersionConstraint(plugInGuid));
			_profile.SetVersionConstraint(plugInGuid, null);
			return true;
		}

		public bool OnPlugInKeyIsMissing(PlugInInformation plugInInfo)
		{
			return true;
		}

		public bool OnPlugInKeyIsInvalid(PlugInInformation plugInInfo)
		{
			return true;
		}
	}
}
