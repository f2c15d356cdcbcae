namespace PELTELOR.ElreVia.ObjectManager
{
	/// <summary>
	/// Names the resource set of this plug-in's texts ("PELTELOR.ElreVia.ObjectManager.Strings"),
	/// read through the engine's resource manager.
	/// </summary>
	class Strings
	{
	}
}
