namespace PELTELOR.ElreVia.CrossReferenceView
{
	/// <summary>The progress of a search has changed.</summary>
	internal delegate void ProgressUpdated();
}
