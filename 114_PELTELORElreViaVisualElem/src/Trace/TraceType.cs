/*
 * Trace enums: trigger state flags stored as uint, and a byte-sized time resolution.
 */
namespace PELTELOR.ElreVia.VisualElem.Trace
{
	using PELTELOR.ElreVia.VisualElem.Trace.Advanced;
	using PELTELOR.ElreVia.VisualObject;
	
	internal enum TriggerFlags:uint
	{
		Undefined = 0x00,
		Defined = 0x01,
		UpdatesAfterTrigger = 0x04
	}

    public enum Resolution : byte
    {
        MilliSeconds,
        MicroSeconds
    }
}
