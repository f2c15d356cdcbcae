namespace PELTELOR.ElreVia.CrossReferenceView
{
	/// <summary>A search was cancelled.</summary>
	internal delegate void SearchCancelled();
}
