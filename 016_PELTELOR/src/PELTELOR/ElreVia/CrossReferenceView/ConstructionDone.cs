namespace PELTELOR.ElreVia.CrossReferenceView
{
	/// <summary>The construction of a call tree has finished.</summary>
	internal delegate void ConstructionDone();
}
