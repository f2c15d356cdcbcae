/*
 * Selects which PDO list IPDOManager loads or saves, and tags each IPDO.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	public enum PDOType {
		[ReleasedEnumMember ()] TPDO,
		[ReleasedEnumMember ()] RPDO
	}
}
