namespace PELTELOR.ElreVia.ObjectManager
{
	/// <summary>
	/// How much a saved project file is compressed.
	/// </summary>
	enum ProjectCompressionLevel
	{
		None,
		Normal,
		Maximum,
	}
}
