namespace PELTELOR.ElreVia.CrossReferenceView
{
	/// <summary>A search has started.</summary>
	internal delegate void SearchStarted();
}
