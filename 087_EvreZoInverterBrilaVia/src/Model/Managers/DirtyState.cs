/*
 * Declares three states (Clean, Dirty, Cancelled); an unassigned DirtyState defaults to Clean.
 */
using EvreZo.Common;
using EvreZo.Inverter.BrilaVia.Interfaces;
using EvreZo.Inverter.BrilaVia.View;

namespace EvreZo.Inverter.BrilaVia.Model.Managers
{
	public enum DirtyState
	{
		Clean,
		Dirty,
		Cancelled
	}
}
