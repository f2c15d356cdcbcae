/*
 * Declares a callback type that takes one help URI string and returns nothing.
 */
namespace EvreZo.Inverter.BrilaVia.Model.Help
{
	public delegate void HelpDelegate(string helpUri);
}
