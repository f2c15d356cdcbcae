using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.ProjectCompare
{
	/// <summary>
	/// Keeps the diff views of the current compare: the one comparing the projects, the object
	/// views opened from it, and the one view that holds the right to accept differences (only one
	/// may hold accepted changes at a time; the others are read-only).
	/// </summary>
	internal class DiffViewManager
	{
		private static readonly DiffViewManager s_instance = new DiffViewManager();

		private DiffView _projectDiffView;
		private readonly List<DiffView> _objectDiffViews = new List<DiffView>();
		private DiffView _modifiableDiffView;
		private IFrame _attachedFrame;

		internal static DiffViewManager Instance
		{
			get { return s_instance; }
		}

		/// <summary>The view comparing the projects, null when none is open.</summary>
		internal DiffView ProjectDiffView
		{
			get { return _projectDiffView; }
		}

		/// <summary>The view that holds the right to accept differences, null when none holds it.</summary>
		internal DiffView ModifiableDiffView
		{
			get { return _modifiableDiffView; }
		}

		internal IEnumerable<DiffView> GetObjectDiffViews()
		{
			return _objectDiffViews.ToArray();
		}

		/// <summary>The view showing the projects' comparison (object views join through AttachToViewOpening).</summary>
		internal void RegisterDiffView(DiffView diffView)
		{
			_objectDiffViews.Remove(diffView);
			_projectDiffView = diffView;
		}

		internal void RegisterObjectDiffView(DiffView diffView)
		{
			if (diffView != _projectDiffView && !_objectDiffViews.Contains(diffView))
				_objectDiffViews.Add(diffView);
		}

		internal void UnregisterDiffView(DiffView diffView)
		{
			if (_projectDiffView == diffView)
				_projectDiffView = null;
			_objectDiffViews.Remove(diffView);
			if (_modifiableDiffView == diffView)
				_modifiableDiffView = null;
		}

		internal void Clear()
		{
			_projectDiffView = null;
			_objectDiffViews.Clear();
			_modifiableDiffView = null;
		}

		/// <summary>Read-only while another view holds the right to accept differences.</summary>
		internal bool IsReadOnly(DiffView diffView)
		{
			return _modifiableDiffView != null && _modifiableDiffView != diffView;
		}

		/// <summary>Gives the right to accept differences to the view unless another view holds it.</summary>
		internal bool RequestModification(DiffView diffView)
		{
			if (IsReadOnly(diffView))
				return false;
			_modifiableDiffView = diffView;
			return true;
		}

		internal void ReleaseModification(DiffView diffView)
		{
			if (_modifiableDiffView == diffView)
				_modifiableDiffView = null;
		}

		/// <summary>
		/// The diff views opened in the frame from now on (the object views opened from the project
		/// view) join the compare, so that the commit command reaches them whichever has the focus.
		/// </summary>
		internal void AttachToViewOpening()
		{
			IFrame frame = APEnvironment.Engine.Frame;
			if (frame == null || frame == _attachedFrame)
				return;
			if (_attachedFrame != null)
				_attachedFrame.ViewOpened -= OnViewOpened;
			_attachedFrame = frame;
			frame.ViewOpened += OnViewOpened;
		}

		private void OnViewOpened(object sender, ViewEventArgs e)
		{
			DiffView diffView = e.View as DiffView;
			if (diffView != null && _projectDiffView != null)
				RegisterObjectDiffView(diffView);
		}
	}
}
