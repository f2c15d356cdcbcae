/*
 * Builds the category view of the filtered library set once, in the constructor, between
 * BeginUpdate and EndUpdate. Each category string is split on '|' into a path of nested category
 * nodes. A node is created the first time its path appears and reused after that. Every library
 * node goes under the last node of each of its paths. Libraries without categories land under the
 * Miscellaneous category. The finished roots are then added to the model and sorted. The timer and
 * cancel hooks do nothing.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.LibManEditor
{
	internal sealed class CategoryViewLibraryBrowserTreeTableModel
		: AbstractLibraryBrowserTreeTableModel
	{
		internal CategoryViewLibraryBrowserTreeTableModel(
			LibraryBrowserControl2.FilterCallback filterCallback, LibraryBrowserControl2.BlacklistCallback blacklistCallback,
			bool advanced,
			Action beginUpdateAction, Action endUpdateAction
			)
			: base(
				Strings.ColumnLibrary, Strings.ColumnCompany,
				filterCallback, blacklistCallback,
				advanced,
				beginUpdateAction, endUpdateAction
				)
		{
			// The try/finally makes sure EndUpdate runs even if parsing or casting throws, so
			// BeginUpdate and EndUpdate stay paired.
			try
			{
				this.BeginUpdate();

				var libSet = this.GetFilteredLibrarySet();

				// Maps a full category path key to its node, so libraries that share a path prefix
				// share the same category nodes.
				var cat2cat = new LDictionary<string, LibraryBrowserCategoryTreeTableNode>();
				var rootNodes = new LList<ITreeTableNode>();
				foreach (var library in libSet)
				{
					// Only IManagedLibrary2 instances can report categories; a library with
					// several categories is listed once under each of them.
					ICollection<string> cats = library is IManagedLibrary2
						? Common.GetCategories((IManagedLibrary2)library)
						: null;
					if (cats == null || cats.Count == 0)
					{
						cats = new[] { Strings.Miscellaneous };
					}

					foreach (String cat in cats)
					{
						// Split always returns at least one part, so parent is set by the end of
						// the loop.
						var parts = cat.Split('|');
						string currCat = null;
						LibraryBrowserCategoryTreeTableNode parent = null;
						for (int i = 0; i < parts.Length; i++)
						{
							// create category tree
							currCat = string.Join("|", currCat, parts[i]);
							LibraryBrowserCategoryTreeTableNode node;
							if (!cat2cat.TryGetValue(currCat, out node))
							{
								node = new LibraryBrowserCategoryTreeTableNode(parent, parts[i]);
								if (parent == null)
								{
									rootNodes.Add(node);
								}
								else
								{
									parent.Children.Add(node);
								}
								cat2cat[currCat] = node;
							}

							// prepare for adding child
							parent = node;
						}

						// create library
						String libTitle;
						AbstractVersion libVersionRange;
						String libCompany;
						// The parse result is ignored, and the version is cast to ExactVersion;
						// the cast throws if the parsed version is any other kind.
						Common.ParseDisplayName(library.DisplayName, out libTitle, out libVersionRange, out libCompany);
						var newNode = new LibraryBrowserLibraryTreeTableNode(parent, libTitle, ((ExactVersion)libVersionRange).ToVersion(), libCompany);
						if (parent != null)
						{
							parent.Children.Add(newNode);
						}
					}
				}
				// Roots are collected first and added to the model only after the whole tree is
				// built.
				foreach (var node in rootNodes)
				{
					this.UnderlyingModel.AddRootNode(node);
				}
				this.UnderlyingModel.Sort(null, true, LibraryBrowserNodeComparer.Singleton);
			}
			finally
			{
				this.EndUpdate();
			}
		}

		#region IFilterableLibraryBrowserControl Members

		internal override void HandleTimerTick()
		{
		}
		internal override void Cancel()
		{
		}

		#endregion
	}
}
