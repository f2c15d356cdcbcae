/*
 * Builds a four-column tree table whose root rows are one ConstraintNode per cached plug-in. The
 * rows are created only the first time SelectedProfile is set, then sorted. Each later set raises
 * a change notification for every root row, so views re-read values that the nodes compute against
 * the new profile. Add, Remove and Update find rows by plug-in GUID through a linear search over
 * the root rows. GetPlugInTitle supplies the text that the nodes display and sort by.
 */
using System;
using System.Resources;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IPM
{
	internal class ConstraintsModel : AbstractTreeTableModel
	{
		/// <summary>
		/// The column order set here is what ConstraintNode's column constants index into.
		/// </summary>
		public ConstraintsModel()
		{
			// construct resource manager
			ResourceManager resourceManager = new ResourceManager(typeof(Strings));

			// add columns
			UnderlyingModel.AddColumn(resourceManager.GetString("ColumnHeader_PlugIn"), HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(resourceManager.GetString("ColumnHeader_VersionConstraint"), HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(resourceManager.GetString("ColumnHeader_EffectiveVersion"), HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn("Guid", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
		}

		public string SelectedProfile
		{
			get { return _stSelectedProfile; }
			set
			{
				// Null is rejected, so after the first set the nodes always have a profile name to
				// look up; before that, the getter returns null.
				if (value == null)
					throw new ArgumentNullException();

				_stSelectedProfile = value;

				// On the first set no rows exist yet, so they are created instead of refreshed.
				if (_bInitialized)
				{
					// recalculate constraints
					for (int i = 0; i < UnderlyingModel.Sentinel.ChildCount; ++i)
					{
						Update(i);
					}
				}
				else
				{
					// add root nodes
					foreach (Guid plugInGuid in ComponentManager.Singleton.PlugInCache.GetPlugInsFast())
					{
						Add(plugInGuid, false);
					}

					// Rows are added unsorted and sorted once here, instead of once per Add.
					Sort(null, true, null);

					// initialization finished
					_bInitialized = true;
				}
			}
		}

		/// <summary>
		/// There is no duplicate check, so adding a GUID that is already present creates a second
		/// row; FindNode then only ever returns the first one.
		/// </summary>
		public void Add(Guid plugInGuid, bool bSort)
		{
			ConstraintNode node = new ConstraintNode(this, plugInGuid);
			UnderlyingModel.AddRootNode(node);

			if (bSort)
				Sort(null, true, null);
		}

		/// <summary>
		/// Returns the index of the root node associated with the specified plug-in GUID or -1 if no plug-in node with the specified plug-in GUID exists.
		/// </summary>
		private int FindNode(Guid plugInGuid)
		{
			int nCount = UnderlyingModel.Sentinel.ChildCount;

			for (int i = 0; i < nCount; ++i)
			{
				ConstraintNode node = UnderlyingModel.Sentinel.GetChild(i) as ConstraintNode;
				if (node != null && node.PlugInGuid == plugInGuid)
					return i;
			}

			return -1;
		}

		/// <summary>
		/// The title is read from the newest cached version. When no information is found, an empty
		/// string is returned, which sorts before every non-empty title. CompareTo calls this for
		/// both nodes on every comparison.
		/// </summary>
		public string GetPlugInTitle(Guid plugInGuid)
		{
			// get newest version
			System.Collections.Generic.IEnumerable<Version> versions = ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(plugInGuid);
			System.Diagnostics.Debug.Assert(versions != null);
			Version version = NEWEST_VERSION_CONSTRAINT.FindVersionFast(versions);
			System.Diagnostics.Debug.Assert(version != null);

			// get title
			PlugInName plugInName = new PlugInName(plugInGuid, version);
			PlugInInformation plugInInfo = ComponentManager.Singleton.PlugInCache.GetPlugInInformation(plugInName);
			return plugInInfo != null ? plugInInfo.Title : String.Empty;
		}

		public void Remove(Guid plugInGuid)
		{
			// find corresponding node
			int nIndex = FindNode(plugInGuid);

			// remove node from model
			if (nIndex >= 0)
				UnderlyingModel.RemoveRootNode(nIndex);
		}

		/// <summary>
		/// A GUID with no row is silently ignored.
		/// </summary>
		public void Update(Guid plugInGuid)
		{
			// find corresponding node
			int nIndex = FindNode(plugInGuid);

			// emit notification
			if (nIndex >= 0)
				Update(nIndex);
		}

		public void Update(int nIndex)
		{
			// The index must refer to an existing root row. Only a change event is raised; the
			// row's values are recomputed when they are read next.
			ITreeTableNode node = UnderlyingModel.Sentinel.GetChild(nIndex);
			TreeTableModelEventArgs args = new TreeTableModelEventArgs(null, nIndex, node);
			RaiseChanged(args);
		}

		private static readonly NewestVersionConstraint NEWEST_VERSION_CONSTRAINT = new NewestVersionConstraint();

		/// <summary>
		/// Stays false until the first SelectedProfile assignment has populated the rows.
		/// </summary>
		private bool _bInitialized;
		private string _stSelectedProfile;
	}
}
