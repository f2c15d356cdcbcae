/*
 * Builds a flat, sorted list of the filtered libraries once in the constructor. Each library
 * becomes a parentless root node with the title, exact version and company parsed from its display
 * name. The work is wrapped in BeginUpdate and EndUpdate, and the timer and cancel hooks do
 * nothing.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.LibManEditor
{
	internal sealed class ListViewLibraryBrowserTreeTableModel
		: AbstractLibraryBrowserTreeTableModel
	{
		internal ListViewLibraryBrowserTreeTableModel(
			LibraryBrowserControl2.FilterCallback filterCallback, LibraryBrowserControl2.BlacklistCallback blacklistCallback,
			bool advanced,
			Action beginUpdateAction, Action endUpdateAction
			)
			: base(
				Strings.Library, Strings.ColumnCompany,
				filterCallback, blacklistCallback,
				advanced,
				beginUpdateAction, endUpdateAction
				)
		{
			// The finally keeps EndUpdate paired with BeginUpdate even if a parse or cast throws.
			try
			{
				this.BeginUpdate();
				var libSet = this.GetFilteredLibrarySet();

				// add all libraries to view model
				foreach (var library in libSet)
				{
					String libTitle;
					AbstractVersion libVersionRange;
					String libCompany;
					// The parse result is ignored, and the version is cast to ExactVersion; the
					// cast throws for any other kind of version.
					Common.ParseDisplayName(library.DisplayName, out libTitle, out libVersionRange, out libCompany);
					LibraryBrowserLibraryTreeTableNode newNode = new LibraryBrowserLibraryTreeTableNode(null, libTitle, ((ExactVersion)libVersionRange).ToVersion(), libCompany);
					this.UnderlyingModel.AddRootNode(newNode);
				}
				// Roots are sorted only after every library has been added.
				this.UnderlyingModel.Sort(null, true, LibraryBrowserNodeComparer.Singleton);
			}
			finally
			{
				this.EndUpdate();
			}
		}
		internal override void HandleTimerTick()
		{
		}

		internal override void Cancel()
		{
		}
	}
}
