namespace PELTELOR.ElreVia.ProjectCompare
{
	/// <summary>A block of a compact diff that stands for equal rows left out.</summary>
	internal class CompactDiffSkippedItem : CompactDiffItem
	{
		private readonly int _nSkipCount;

		public CompactDiffSkippedItem(int skipCount) : base(new object[0], new object[0], DiffState.Skipped)
		{
			_nSkipCount = skipCount;
		}

		public override int SkipCount
		{
			get { return _nSkipCount; }
		}
	}
}
