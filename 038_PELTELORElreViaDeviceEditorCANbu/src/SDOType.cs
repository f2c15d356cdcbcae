/*
 * Kinds of SDO; ISDO.Type holds one, and one CreateSDO overload accepts it explicitly.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	public enum SDOType {
        [ReleasedEnumMember()] ImplicitSDO, 
        [ReleasedEnumMember()] SendBeforeConfigSDO,
        [ReleasedEnumMember()] CreateAllSDO,
        [ReleasedEnumMember()] UserSDO
    }
}
