namespace PELTELOR.ElreVia.CrossReferenceView
{
	/// <summary>A search has finished; its results are ready.</summary>
	internal delegate void SearchDone();
}
