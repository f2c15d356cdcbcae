using System;
using PELTELOR.ElreVia.GVLObject;

namespace PELTELOR.ElreVia.ApplicationObject
{
	/// <summary>
	/// A user of network variables in an application: a variable list that sends, or a network
	/// variable list that receives, with the network variable properties that apply to it.
	/// </summary>
	public class NetVarObject
	{
		public NetVarObject(ApplicationObject application, Guid objectGuid, INetVarProperties netVarProperties, bool bIsSender, INetVarTargetSettings netVarTargetSettings)
		{
			Application = application;
			ObjectGuid = objectGuid;
			NetVarProperties = netVarProperties;
			IsSender = bIsSender;
			NetVarTargetSettings = netVarTargetSettings;
		}

		/// <summary>The application the list belongs to.</summary>
		public ApplicationObject Application { get; private set; }

		/// <summary>The Guid of the list whose variables are sent or received.</summary>
		public Guid ObjectGuid { get; private set; }

		public INetVarProperties NetVarProperties { get; private set; }

		public bool IsSender { get; private set; }

		/// <summary>The network variable settings of the application's device; null without one.</summary>
		public INetVarTargetSettings NetVarTargetSettings { get; private set; }
	}
}
