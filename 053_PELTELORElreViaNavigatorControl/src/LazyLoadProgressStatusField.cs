using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.NavigatorControl
{
	/// <summary>
	/// Represents a status field that shows the loading progress in percentage.
	/// </summary>
	[TypeGuid("{1C276AB8-1268-4a97-BFE3-6A3838E26C4B}")]
	public class LazyLoadProgressStatusField : ITextStatusField
	{
		#region Private Fields

		private int _nObjectsTotal = 0;

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="LazyLoadProgressStatusField"/>.
		/// </summary>
		public LazyLoadProgressStatusField ()
		{
			APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
		}

		#region ITextStatusField Members

		/// <summary>
		/// Gets the text.
		/// </summary>
		public string Text
		{
			get
			{
				// Zero means no primary project or an empty one, which also prevents division by
				// zero below.
				if (_nObjectsTotal > 0) {
					int nObjectsLeft;
					if (!APEnvironment.ObjectMgr.IsLoadProjectFinished(APEnvironment.Engine.Projects.PrimaryProject.Handle, out nObjectsLeft))
						return string.Format (APEnvironment.Engine.ResourceManager.GetString (typeof (Strings), "LazyLoadProgress"), (100*(_nObjectsTotal - nObjectsLeft)/_nObjectsTotal));
					// Library loading is reported only after object loading has finished.
					if (APEnvironment.LanguageModelMgr.PendingLibrariesInLoadQueue > 0)
						return string.Format (APEnvironment.Engine.ResourceManager.GetString (typeof (Strings), "DelayedLibraries"), APEnvironment.LanguageModelMgr.PendingLibrariesInLoadQueue);
					return string.Empty;
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Gets the width of this field in pixels.
		/// </summary>
		public int Width
		{
			get { return 240; }
		}

		/// <summary>
		/// Gets the <see cref="ICommand"/> which is executed when this field is double-clicked.
		/// </summary>
		public ICommand DoubleClickCommand
		{
			get { return null; }
		}

		/// <summary>
		/// Gets the background color.
		/// </summary>
		public Color BackColor
		{
			get { return Color.Transparent; }
		}

		/// <summary>
		/// Gets the fore color.
		/// </summary>
		public Color ForeColor
		{
			get { return SystemColors.ControlText; }
		}

		/// <summary>
		/// Gets a value indicating wether this field is visible or hidden.
		/// </summary>
		public bool Visible
		{
			// The field is visible only while there is text to show.
			get { return !string.IsNullOrEmpty (Text); }
		}


		#endregion

		#region Private Methods

		private void OnPrimaryProjectSwitched (PELTELOR.ElreVia.Core.IProject oldProject, PELTELOR.ElreVia.Core.IProject newProject)
		{
			// The total is reset first so that closing the project, with newProject null, shows no
			// progress.
			_nObjectsTotal = 0;
			if (newProject != null)
				_nObjectsTotal = APEnvironment.ObjectMgr.GetObjectCount (newProject.Handle);
 		}

		#endregion

	}
}
