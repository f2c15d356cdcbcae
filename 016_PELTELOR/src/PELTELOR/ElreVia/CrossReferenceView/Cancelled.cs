namespace PELTELOR.ElreVia.CrossReferenceView
{
	/// <summary>The construction of a call tree was cancelled.</summary>
	internal delegate void Cancelled();
}
