using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor
{
	/// <summary>
	/// Abstract base class for <see cref="ITreeTableView"/> models in the <see cref="LibraryBrowserControl2"/>.
	/// </summary>
	abstract class AbstractLibraryBrowserTreeTableModel : AbstractTreeTableModel
	{
		#region Fields

		private Action _beginUpdateAction;
		private Action _endUpdateAction;

		#endregion

		#region Properties

		/// <summary>
		/// Gets the filter callback.
		/// </summary>
		protected LibraryBrowserControl2.FilterCallback FilterCallback
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the blacklist callback.
		/// </summary>
		protected LibraryBrowserControl2.BlacklistCallback BlacklistCallback
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets a value indicating whether to show advanced library versions.
		/// </summary>
		public bool Advanced
		{
			get;
			private set;
		}

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="AbstractLibraryBrowserTreeTableModel"/> class.
		/// </summary>
		protected AbstractLibraryBrowserTreeTableModel(string primaryColumnHeaderText, string secondaryColumnHeaderText,
			LibraryBrowserControl2.FilterCallback filterCallback, LibraryBrowserControl2.BlacklistCallback blacklistCallback,
			bool advanced, Action beginUpdateAction, Action endUpdateAction)
		{
			// SetHighlightText finds the primary renderer at column index 0. If the order changes,
			// the null check there silently skips highlighting.
			this.UnderlyingModel.AddColumn(primaryColumnHeaderText, HorizontalAlignment.Left,
				LibraryBrowserPrimaryNodeDataRenderer.Singleton, TextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(secondaryColumnHeaderText, HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			this.Advanced = advanced;
			this.FilterCallback = filterCallback;
			this.BlacklistCallback = blacklistCallback;
			_beginUpdateAction = beginUpdateAction;
			_endUpdateAction = endUpdateAction;
		}

		/// <summary>
		/// Called by a timer associated with this model.
		/// </summary>
		internal abstract void HandleTimerTick();

		/// <summary>
		/// Cancels all processing.
		/// </summary>
		internal abstract void Cancel();

		/// <summary>
		/// Called to begin model update.
		/// </summary>
		protected void BeginUpdate()
		{
			// Both actions are optional. Null makes the call a no-op.
			if (_beginUpdateAction != null)
			{
				_beginUpdateAction();
			}
		}

		/// <summary>
		/// Called to end model update.
		/// </summary>
		protected void EndUpdate()
		{
			if (_endUpdateAction != null)
			{
				_endUpdateAction();
			}
		}

		/// <summary>
		/// Sets the highlight text.
		/// </summary>
		/// <param name="text">The highlight text.</param>
		internal void SetHighlightText(string text)
		{
			LibraryBrowserPrimaryNodeDataRenderer renderer = this.UnderlyingModel.GetColumnRenderer(0) as LibraryBrowserPrimaryNodeDataRenderer;
			if (renderer != null)
			{
				// The renderer is a shared singleton, so this text applies to every model that
				// uses it, not just this one.
				renderer.HighlightText = text;
			}
		}

		/// <summary>
		/// Gets the libraries passing the filter and blacklist callbacks, reduced to
		/// one library per title and company.
		/// </summary>
		protected IEnumerable<IManagedLibrary> GetFilteredLibrarySet()
		{
			LDictionary<string, IManagedLibrary> libraries = new LDictionary<string, IManagedLibrary>();
			foreach (IManagedLibrary library in APEnvironment.ManagedLibraryMgr.GetAllLibraries(true))
			{
				if (this.FilterCallback == null || this.FilterCallback(library, this.Advanced))
				{
					string stName;
					AbstractVersion version;
					string stCompany;
					// Libraries whose display names fail to parse are skipped.
					if (Common.ParseDisplayName(library.DisplayName, out stName, out version, out stCompany))
					{
						// Collapses every version to one key per title and company, e.g. name
						// "Util", company "Vendor" gives "Util, * (Vendor)".
						string reducedDisplayName = String.Format("{0}, * ({1})", stName, stCompany);
						if (this.BlacklistCallback == null || this.BlacklistCallback(reducedDisplayName))
						{
							// Later versions of the same title and company skip the lookup once a
							// library is stored under the key.
							if (!libraries.ContainsKey(reducedDisplayName))
							{
								IManagedLibraryRepository dummy;
								// The stored value is the library found for the reduced name, not
								// the one being iterated. If none is found nothing is stored, and
								// later versions retry the lookup.
								IManagedLibrary basicLibrary = APEnvironment.ManagedLibraryMgr.FindLibrary(reducedDisplayName, out dummy);
								if (basicLibrary != null)
								{
									// Both the reduced name and the found library's own display
									// name must pass the blacklist callback.
									if (this.BlacklistCallback == null || this.BlacklistCallback(basicLibrary.DisplayName))
									{
										libraries[reducedDisplayName] = basicLibrary;
									}
								}
							}
						}
					}
				}
			}
			return libraries.Values;
		}
	}
}
