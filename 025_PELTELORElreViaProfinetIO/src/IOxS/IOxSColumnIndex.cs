/*
 * Column positions that tree nodes switch on in GetValue; the control adds only the first three.
 */
namespace PELTELOR.ElreVia.ProfinetIO.IOxS
{
	internal class IOxSColumnIndex
	{
		internal const int Submodule = 0;
		internal const int Variable = 1;
		internal const int Address = 2;
		internal const int Mapping = 3;
		internal const int Type = 4;
		internal const int Slot = 5;
		internal const int Subslot = 6;
	}
}
