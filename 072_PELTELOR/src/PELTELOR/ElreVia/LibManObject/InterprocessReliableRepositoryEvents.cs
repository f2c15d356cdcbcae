using System;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// Tells the library managers of the running instances that a library was installed or
	/// removed, by its path and display name. The instances are those of this process: each
	/// library manager hands the report on to its repositories (HandleInstalled,
	/// HandleUninstalled).
	/// </summary>
	internal static class InterprocessReliableRepositoryEvents
	{
		public static event EventHandler<ReliableRepositoryEventArgs> Installed;

		public static event EventHandler<ReliableRepositoryEventArgs> Uninstalled;

		public static void RaiseInstalled(string stPath, string stDisplayName)
		{
			EventHandler<ReliableRepositoryEventArgs> handler = Installed;
			if (handler != null)
				handler(null, new ReliableRepositoryEventArgs(stPath, stDisplayName));
		}

		public static void RaiseUninstalled(string stPath, string stDisplayName)
		{
			EventHandler<ReliableRepositoryEventArgs> handler = Uninstalled;
			if (handler != null)
				handler(null, new ReliableRepositoryEventArgs(stPath, stDisplayName));
		}
	}
}
