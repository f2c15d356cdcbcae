namespace PELTELOR.ElreVia.TrendRecordingObjects
{
	/// <summary>
	/// The answer of CheckRelationships: Nothing when the object accepts its parent and children.
	/// </summary>
	internal enum RelationType
	{
		Nothing = 0
	}
}
