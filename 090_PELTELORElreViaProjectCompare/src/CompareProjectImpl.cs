using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.ProjectCompare
{
	/// <summary>
	/// A project taking part in a compare: its handle, the label shown above its side, and whether
	/// the diff view closes (and deletes the file of) the project when the compare ends.
	/// </summary>
	internal class CompareProjectImpl : ICompareProject
	{
		private readonly int _nProjectHandle;
		private readonly string _stLabel;
		private readonly bool _bCloseProject;
		private readonly bool _bDeleteProject;

		public CompareProjectImpl(int nProjectHandle, string stLabel, bool bCloseProject, bool bDeleteProject)
		{
			_nProjectHandle = nProjectHandle;
			_stLabel = stLabel;
			_bCloseProject = bCloseProject;
			_bDeleteProject = bDeleteProject;
		}

		public int ProjectHandle
		{
			get { return _nProjectHandle; }
		}

		public string Label
		{
			get { return _stLabel; }
		}

		public bool CloseProject
		{
			get { return _bCloseProject; }
		}

		public bool DeleteProject
		{
			get { return _bDeleteProject; }
		}
	}
}
