/*
 * Two internal enums: kinds of I/O objects and a three-state value.
 */
using System.Text;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	internal enum ObjectType
	{
		DigInputs,
		DigOutputs,
		AnaInputs,
		AnaOutputs,
		Encoder
	}

	internal enum Tristate
	{
		on,
		off,
		tristate,
	};
}
