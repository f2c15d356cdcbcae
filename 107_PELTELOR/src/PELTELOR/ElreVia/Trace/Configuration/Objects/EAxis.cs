/*
 * Names the time axis and the common Y axis, stored as a byte.
 */
namespace PELTELOR.ElreVia.Trace.Configuration.Objects {

	#region EAxis

	internal enum EAxis : byte
	{
        TimeAxis,
		YCommon
	} 

	#endregion
}
