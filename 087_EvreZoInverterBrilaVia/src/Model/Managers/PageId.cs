/*
 * Declares page identifiers, where Home is implicitly 0 and ApplicationIde is explicitly 10.
 */
namespace EvreZo.Inverter.BrilaVia.Model.Managers
{
	public enum PageId
	{
		Home,
		ApplicationIde = 10,
	}
}
