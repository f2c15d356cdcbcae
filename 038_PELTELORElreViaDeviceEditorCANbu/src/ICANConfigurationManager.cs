/*
 * Base CAN configuration contract: sets a node ID on the device identified by a Guid.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	[ReleasedInterface]
	public interface ICANConfigurationManager
	{
		bool  SetNodeID (Guid deviceguid, uint uiNodeID);
	}
}
