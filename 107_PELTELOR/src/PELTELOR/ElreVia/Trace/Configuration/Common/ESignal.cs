/*
 * Tells variable signals from parameter signals; Variable is 0, the default.
 */
namespace PELTELOR.ElreVia.Trace.Configuration.Common {

	#region ESignal

	public enum ESignal : byte
	{
		Variable,
		Parameter
	}

	#endregion

}
