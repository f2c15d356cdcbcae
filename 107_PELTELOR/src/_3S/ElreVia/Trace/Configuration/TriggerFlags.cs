/*
 * Trigger state values, with Undefined as zero and the others as distinct bits.
 */
namespace PELTELOR.ElreVia.Trace.Configuration
{
	internal enum TriggerFlags : uint
	{
		Undefined = 0,
		Defined = 1,
		UpdatesAfterTrigger = 4,
	}
}
