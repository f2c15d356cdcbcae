/*
 * Presents the project's libraries as a tree table whose root nodes are the top-level libraries
 * and whose children are built lazily by each node from its dependencies. UpdateLibraryInfos walks
 * every library and its dependencies once, computing one LibraryInfo per library name into
 * _libraryInfos, which the nodes read through LibraryInfos to get their text, state and version.
 * AddItem consults that dictionary to decide whether a system library is hidden, so the infos
 * should be collected before Reload or AddItem. If a name is missing from the dictionary, the node
 * data reports an error and is never treated as a system library, so the node is always shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Properties;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Utilities;
using DictLibraryInfo = System.Collections.Generic.IDictionary<string, PELTELOR.ElreVia.LibManEditor.LibraryInfo>;

namespace PELTELOR.ElreVia.LibManEditor
{
	internal class LibraryTreeModel : AbstractTreeTableModel
	{
		private LibManControl _control;
		/// <summary>
		/// Keyed by library name, not item id, so every node for the same library shares one entry;
		/// refilled only by UpdateLibraryInfos.
		/// </summary>
		private LDictionary<string, LibraryInfo> _libraryInfos = new LDictionary<string, LibraryInfo>();

		public LibraryTreeModel(LibManControl control)
		{
			if (control == null)
				throw new ArgumentNullException("control");
			_control = control;

			// The column order name, namespace, effective version matches the column indexes 0, 1
			// and 2 that LibraryTreeNode uses in GetValue.
			UnderlyingModel.AddColumn(
				APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ColumnName"),
				HorizontalAlignment.Left,
				/*ITreeTableViewRenderer*/ LibraryNameTreeTableViewRenderer.Singleton,
				IconTextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(
				APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ColumnNamespace"),
				HorizontalAlignment.Left,
				/*ITreeTableViewRenderer*/ new LibraryNamespaceTreeTableViewRenderer(this),
				TextBoxTreeTableViewEditor.TextBox, false);
            // In simplified library handling the effective version column is not added, but nodes
            // still answer for index 2.
            if (!Common.EnableSimplifiedLibraryHandling)
            {
                UnderlyingModel.AddColumn(
                APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ColumnEffectiveVersion"),
				HorizontalAlignment.Left,
				/*ITreeTableViewRenderer*/ new LibraryEffectiveVersionTreeTableViewRenderer(this),
				TextBoxTreeTableViewEditor.TextBox, false);
            }
		}

		public void Reload()
		{
			// Every root is added without sorting and the list is sorted once at the end, instead
			// of once per item.
			UnderlyingModel.ClearRootNodes();
			foreach (ILibManItem lmi in GetLibManObject())
				AddItem(lmi.Id, false);
			Sort(null, false, LibraryTreeNodeComparer.Instance);
		}

		public void AddItem(long nItemId, bool sort)
		{
			// A null parent makes this a root node; its node data is looked up by name in
			// _libraryInfos.
			LibraryTreeNode node = new LibraryTreeNode(this, /*Parent*/ null, nItemId);
			LibraryTreeNodeData treeNodeData = node.GetNodeData();

			// check if this library is a system library:
			// - is a system library (depends on whether IDE-Menu option is enabled):
			//   -> add only if option "show system libraries" is activated
			// - is not a system library:
			//   -> always add
			if (treeNodeData.SystemLibrary && Common.HideSystemLibraries)
			{
				//-> don't add if it is a system library and the option to hide it is activated
				// but: always add corrupt libraries (which are system libraries)
				if (treeNodeData.Info.ErrorState != LibraryErrorState.NoError) 
				{
					UnderlyingModel.AddRootNode(node);
				}
			}
			else
			{
				UnderlyingModel.AddRootNode(node);
			}

			// Reload passes false so that a batch of additions is sorted only once.
			if (sort)
				Sort(null, false, LibraryTreeNodeComparer.Instance);
		}

		public void ModifyItem(long nItemId)
		{
			// NOTE: assumes item is a "root" node which is the most common case for modifying something
			// we search the list to find the node that has to be changed and raise the changed event for it
			// so that the UI is updated accordingly

			for (int idx = 0; idx < UnderlyingModel.Sentinel.ChildCount; idx++)
			{
				LibraryTreeNode node = UnderlyingModel.Sentinel.GetChild(idx) as LibraryTreeNode;
				Debug.Assert(node != null);
				if (node.ItemId == nItemId)
				{
					// The null parent with the index tells listeners that a root row changed;
					// dependency nodes with the same id further down are not notified.
					RaiseChanged(new TreeTableModelEventArgs(
						null /*parent*/, idx /*nChildIndex*/, node /*changedChild*/
						));
					return;
				}					
			}
		}

		/// <param name="nItemId"></param>
		/// <returns>in some cases the model wants to propose a specific node 
		/// to be selected after the currently selected node is removed</returns>
		public LibraryTreeNode RemoveItem(long nItemId)
		{
			for (int idx = UnderlyingModel.Sentinel.ChildCount - 1; idx >= 0; idx--) // remove from the end of the list!
			{
				LibraryTreeNode node = UnderlyingModel.Sentinel.GetChild(idx) as LibraryTreeNode;
				Debug.Assert(node != null);
				if (node.ItemId == nItemId)
				{
					// After removal the following nodes shift down one place, so idx now names the
					// next node. Example: roots A, B, C; removing B (idx 1) proposes C, removing C
					// (idx 2) proposes B, and removing the only node proposes null.
					UnderlyingModel.RemoveRootNode(idx);

					// try to propose the node on the same position or one before instead
					if (idx < UnderlyingModel.Sentinel.ChildCount)
						return UnderlyingModel.Sentinel.GetChild(idx) as LibraryTreeNode;
					else if (idx > 0)
						return UnderlyingModel.Sentinel.GetChild(idx - 1) as LibraryTreeNode;
					else
						return null;
				}
			}
			// No root node carries this id.
			return null;
		}

		public LibraryTreeNode FindNode(long nItemId)
		{
			LHashSet<long> visitedItemIds = new LHashSet<long>();
			// A fresh visited set per search, so ids seen in an earlier search do not block this
			// one.
			return FindNode(null, nItemId, visitedItemIds);
		}

		private LibraryTreeNode FindNode(ITreeTableNode parentNode, long nItemId, ISet<long> visitedItemIds)
		{
			if (parentNode == null)
				parentNode = UnderlyingModel.Sentinel;

			// All direct children are checked before descending, so a match at this level wins
			// over a deeper one.
			for (int i = 0; i < parentNode.ChildCount; i++)
			{
				LibraryTreeNode childNode = parentNode.GetChild(i) as LibraryTreeNode;
				if (childNode != null && childNode.ItemId == nItemId)
					return childNode;
			}

			for (int i = 0; i < parentNode.ChildCount; i++)
			{
				LibraryTreeNode childNode = parentNode.GetChild(i) as LibraryTreeNode;
				// The visited set is shared across the whole search, so meeting an item id a
				// second time skips that child and goes on with its siblings, which ends cycles
				// between dependencies.
				if (!visitedItemIds.Contains(childNode.ItemId))
				{
					visitedItemIds.Add(childNode.ItemId);
				}
				else
				{
					continue;
				}


				if (childNode != null && childNode.ItemId == nItemId)
					return childNode;
				// Reading ChildCount of a LibraryTreeNode builds its children on first access, so
				// a search can create child nodes that were never expanded.
				childNode = FindNode(childNode, nItemId, visitedItemIds);
				if (childNode != null)
					return childNode;
			}
			return null;
		}

		internal ILibManObject GetLibManObject()
		{
			return _control.GetLibManObject(false);
		}

		/// <summary>
		/// Uses the most specific load method the item supports, passing the context where
		/// possible; exceptions from the plain Load are swallowed so one broken library does not
		/// stop the collection.
		/// </summary>
		private static void AssertLoaded(ILibraryResolutionContext ctx, ILibManItem lmi)
		{
			if (lmi is ILibManItem4)
			{
				((ILibManItem4)lmi).TryLoad(ctx);
			}
			else if (lmi is ILibManItem2)
			{
				((ILibManItem2)lmi).TryLoad();
			}
			else
			{
				try { lmi.Load(); } catch { }
			}
		}
		
		/// <summary>
		/// All outputs start as null or false; only placeholders can report per-device resolutions
		/// and an explicit redirection.
		/// </summary>
		private static void GetEffectiveManagedLibrary(ILibraryResolutionContext ctx, ILibManItem lmi, out IManagedLibrary managedLibrary, out System.Collections.Generic.IDictionary<Guid, string> resolutionByDevice, out bool explicitlyRedirected)
		{
			managedLibrary = null;
			resolutionByDevice = null;
			explicitlyRedirected = false;
			if (lmi is IManagedLibManItem2) 
			{
				managedLibrary = ((IManagedLibManItem2)lmi).GetManagedLibrary(ctx);
			}
			else if (lmi is IManagedLibManItem) 
			{
				managedLibrary = ((IManagedLibManItem)lmi).ManagedLibrary;
			}
			else if (lmi is IPlaceholderLibManItem)
			{
				managedLibrary = ((IPlaceholderLibManItem)lmi).EffectiveResolution;
				if (lmi is IPlaceholderLibManItem5)
				    resolutionByDevice = ((IPlaceholderLibManItem5)lmi).GetDeviceResolutions(ctx); 
				explicitlyRedirected = lmi is IPlaceholderLibManItem4 && ((IPlaceholderLibManItem4)lmi).RedirectedResolution;
			}
		}


		/// <summary>
		/// Every branch assigns a state, so Unknown is never returned. Without a file reference,
		/// Optional takes precedence over "resolution not required"; with one, the library counts
		/// as Unlicensed only when it exposes license info whose check fails.
		/// </summary>
		private static LibraryState GetLibraryState(ILibraryResolutionContext ctx, ILibManItem lmi, IManagedLibrary managedLibrary)
		{
			// determine the state and the version of the library/placeholder
			LibraryState state = LibraryState.Unknown;
			if (lmi.FileReference == null)
			{
				bool bUnavailableButNotRequired =
					lmi is IPlaceholderLibManItem3
					&& ((IPlaceholderLibManItem3)lmi).ResolutionNotRequired;

				if (ExtendedLibManItemAttributes.CreateFromItem(lmi).Optional)
					state = LibraryState.UnavailableOptional;
				else if (bUnavailableButNotRequired)
					state = LibraryState.UnavailableNotRequired;
				else
					state = LibraryState.Unavailable;
			}
			else
			{
				ILibraryLicenseInfo licenseInfo = managedLibrary is IManagedLibrary5 ? ((IManagedLibrary5)managedLibrary).RequiredLicenseInfo : null;
				if (licenseInfo != null && !licenseInfo.CheckLicense())
				{
					state = LibraryState.Unlicensed;
				}
				else
				{
					state = LibraryState.Available;
				}
			}
			return state;
		}

		/// <summary>
		/// A placeholder whose devices resolve to different libraries shows the multiple-values
		/// text. Example: two devices both resolving to the same name give one distinct value, so
		/// the item's own text is used.
		/// </summary>
		private static string GetLibraryNodeText(ILibraryResolutionContext ctx, ILibManItem lmi, IManagedLibrary managedLibrary, System.Collections.Generic.IDictionary<Guid, string> resolutionByDevice)
		{
			if (Common.EnableSimplifiedLibraryHandling && managedLibrary != null)
			{
				return string.Format("{0} ({1})", managedLibrary.Title, managedLibrary.Company); 
			}
			else if (lmi is IPlaceholderLibManItem && resolutionByDevice != null && resolutionByDevice.Values.Distinct().Count() > 1)
			{
				return string.Format("{0} = {1}", ((IPlaceholderLibManItem)lmi).PlaceholderName, Strings.MultipleValues);
			}
			else
			{
				return lmi.ToString();
			}

		}

		private static string GetLibraryDisplayName(ILibManItem lmi, IManagedLibrary managedLibrary)
		{
			if (managedLibrary != null)
			{
				return managedLibrary.DisplayName;
			}
			else if (lmi is IManagedLibManItem)
			{
				return ((IManagedLibManItem)lmi).Name;
			}
			else if (lmi is IPlaceholderLibManItem)
			{
				// Takes the trimmed text after the first '=' and returns it only if
				// Common.ParseDisplayName accepts it; no '=' or one at the very end gives null.
				string libNodeText = lmi.ToString();
				int equalsSignIndex = libNodeText.IndexOf('=');
				if (equalsSignIndex >= 0 && equalsSignIndex + 1 < libNodeText.Length)
				{
					String displayName = libNodeText.Substring(equalsSignIndex + 1).Trim();
					string companyName, libName;
					AbstractVersion version;
					if (Common.ParseDisplayName(displayName, out libName, out version, out companyName))
					{
						return displayName;
					}
				}
				return null;
			}
			else
				return null;
		}

		public void UpdateLibraryInfos(bool refreshTreeImmediately, out bool atLeastOneIsMissing)
		{
			_libraryInfos.Clear();
			atLeastOneIsMissing = false;

			// The "has errors" result is not needed here and is discarded.
			bool dummy = false;
			// One resolution context is shared by the whole walk, so all libraries are resolved
			// against the same state.
			ILibraryResolutionContext ctx = ((ILibraryLoader11)APEnvironment.LibraryLoader).CreateResolutionContext();
			ILibManObject lmo = GetLibManObject();
			CollectLibraryInfos(ctx, lmo.GetAllLibraries(false), _libraryInfos, ref atLeastOneIsMissing, ref dummy);

			// Cached child nodes were built from the old infos; clearing them makes each root
			// rebuild its children on next access.
			for (int i = 0; i < Sentinel.ChildCount; i++)
			{
				LibraryTreeNode node = Sentinel.GetChild(i) as LibraryTreeNode;
				if (node != null)
					node.InvalidateChildNodes();
			}

			// Index -1 with no child signals that the whole tree structure changed.
			if (refreshTreeImmediately)
				RaiseStructureChanged(new TreeTableModelEventArgs(null, -1, null));
		}

		/// <returns>true if items is not null and contained at least one entry</returns>
		private static bool CollectLibraryInfos(ILibraryResolutionContext ctx, System.Collections.Generic.IEnumerable<ILibManItem> items, DictLibraryInfo infosToFill, ref bool atLeastOneIsMissing, ref bool atLeastOneHasErrors)
		{
			bool foundAnyItem = false;
			if (items != null)
			{
				foreach (ILibManItem lmi in items)
				{
					foundAnyItem = true;
					// A name already collected is skipped with its dependencies. This ends
					// dependency cycles and means a library reached by several paths keeps the
					// info from its first visit; its errors do not count again for later parents.
					if (infosToFill.ContainsKey(lmi.Name))					
						continue;

					AssertLoaded(ctx, lmi); // load if necessary

					// determine text and managed library version to display
					IManagedLibrary managedLibrary;
					System.Collections.Generic.IDictionary<Guid, string> resolutionByDevice;
					bool explicitlyRedirected;
					GetEffectiveManagedLibrary(ctx, lmi, out managedLibrary, out resolutionByDevice, out explicitlyRedirected);
				    string libDisplayName = GetLibraryDisplayName(lmi, managedLibrary);

					LibraryState state = GetLibraryState(ctx, lmi, managedLibrary);
					string nodeText = GetLibraryNodeText(ctx, lmi, managedLibrary, resolutionByDevice);
					string effectiveVersion = managedLibrary != null ? managedLibrary.Version.ToString() : String.Empty;

					LibraryInfo libraryInfo = new LibraryInfo(libDisplayName, state, nodeText, effectiveVersion, resolutionByDevice, explicitlyRedirected);
					infosToFill[lmi.Name] = libraryInfo;

					// determine children
					bool childrenAtLeastOneIsMissing = false, childrenAtLeastOneHasErrors = false;
					bool childrenValid;
					// Newer items resolve their dependencies against the shared context.
					if (lmi is ILibManItem5)
					{
						childrenValid = CollectLibraryInfos(ctx, ((ILibManItem5)lmi).GetDependencies(ctx), infosToFill, ref childrenAtLeastOneIsMissing, ref childrenAtLeastOneHasErrors);
					}
					else
					{
						childrenValid = CollectLibraryInfos(ctx, lmi.GetDependencies(), infosToFill, ref childrenAtLeastOneIsMissing, ref childrenAtLeastOneHasErrors);
					}

					// set error state of this node
					LibraryErrorState errorState = LibraryErrorState.NoError;
					// Example: available library A depends on unavailable B; B gets Error and sets
					// both flags, so A gets DependencyError and A's caller sees a missing library.
					// An unlicensed library is an error, but counts as missing only if a
					// dependency is.
					switch (state)
					{
						case LibraryState.Unknown:
						case LibraryState.Available:
						case LibraryState.UnavailableOptional:
						case LibraryState.UnavailableNotRequired:
							if (childrenAtLeastOneHasErrors)
								errorState = LibraryErrorState.DependencyError;
							else
								errorState = LibraryErrorState.NoError;
							atLeastOneIsMissing |= childrenAtLeastOneIsMissing;
							atLeastOneHasErrors |= childrenAtLeastOneHasErrors;
							break;
						case LibraryState.Unavailable:
							errorState = LibraryErrorState.Error;
							atLeastOneIsMissing = true;
							atLeastOneHasErrors = true;
							break;
						case LibraryState.Unlicensed:
						default:
							errorState = LibraryErrorState.Error;
							atLeastOneIsMissing |= childrenAtLeastOneIsMissing;
							atLeastOneHasErrors = true;
							break;
					}
					libraryInfo.ErrorState = errorState;

					// True only if this library listed at least one dependency, which the tree
					// uses to offer expansion.
					libraryInfo.HasChildren = childrenValid;
				}
			}
			return foundAnyItem;
		}

		/// <summary>
		/// Returns the live dictionary, not a copy, so it reflects the latest UpdateLibraryInfos
		/// call.
		/// </summary>
		public DictLibraryInfo LibraryInfos
		{
			get { return _libraryInfos; }
		}
	}
}
