namespace PELTELOR.ElreVia.ProjectCompare
{
	/// <summary>A row that stands for skipped rows; it holds no items.</summary>
	internal class DiffSkippedItem : DiffItem
	{
		private readonly int _nSkipCount;

		public DiffSkippedItem(int skipCount) : base(null, null, DiffState.Skipped)
		{
			_nSkipCount = skipCount;
		}

		public override int SkipCount
		{
			get { return _nSkipCount; }
		}
	}
}
