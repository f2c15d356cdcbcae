namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// The editor's explicit routing command, whose assembly holds the routing button's icon. The
	/// command itself is not in this repository: the button and the routing context menu call
	/// GfxEdAdapter.ExplicitRouting directly.
	/// </summary>
	internal class ExplictRoutingCommand
	{
	}
}
