/*
 * One root row per plug-in GUID, with its version rows kept in ascending order by AddVersionNode.
 * Title is looked up in the plug-in cache on every read, so display and sorting by CompareTo
 * follow the cache. Being a root, it has no parent, and it is read-only.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IPM
{
	/// <summary>
	/// Root row of the installed plug-ins tree: one plug-in GUID, shown by the title of its newest
	/// version, with one child per installed version in ascending order.
	/// </summary>
	internal class PlugInNode : ITreeTableNode, IComparable
	{
		public PlugInNode(InstalledPlugInsModel model, Guid plugInGuid, IEnumerable<Version> versions)
		{
			// The model is required, while versions may hold any number of entries, each sorted
			// in.
			if (model == null)
				throw new ArgumentNullException("model");

			_model = model;
			_plugInGuid = plugInGuid;
			foreach (Version version in versions)
				AddVersionNode(new VersionNode(this, version));
		}

		public Guid PlugInGuid
		{
			get { return _plugInGuid; }
		}

		/// <summary>
		/// The title of the newest installed version, or the GUID when the cache has none.
		/// </summary>
		public string Title
		{
			get
			{
				// Asks the cache each time, so the title follows later installs; with no newest
				// version or no information it falls back to the GUID in braces format.
				Version version = NEWEST_VERSION_CONSTRAINT.FindVersionFast(ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(_plugInGuid));
				PlugInInformation plugInInfo = version != null ? ComponentManager.Singleton.PlugInCache.GetPlugInInformation(new PlugInName(_plugInGuid, version)) : null;
				return plugInInfo != null ? plugInInfo.Title : _plugInGuid.ToString("B");
			}
		}

		public void AddVersionNode(VersionNode versionNode)
		{
			int nIndex = 0;
			// Stops at the first version not smaller, so [1.0, 2.0] plus 1.5 gives index 1, and an
			// equal version lands before its twin.
			while (nIndex < _children.Count && _children[nIndex].Version < versionNode.Version)
				++nIndex;
			_children.Insert(nIndex, versionNode);
		}

		public void RemoveVersionNode(int nIndex)
		{
			_children.RemoveAt(nIndex);
		}

		public int CompareTo(object obj)
		{
			// obj must be a PlugInNode; rows sort by title ignoring case.
			return String.Compare(Title, ((PlugInNode)obj).Title, StringComparison.OrdinalIgnoreCase);
		}

		public int ChildCount
		{
			get { return _children.Count; }
		}

		public bool HasChildren
		{
			get { return _children.Count > 0; }
		}

		public ITreeTableNode Parent
		{
			get { return null; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return _children[nIndex];
		}

		public int GetIndex(ITreeTableNode node)
		{
			// -1 for a node that is not one of these children.
			return _children.IndexOf(node as VersionNode);
		}

		public object GetValue(int nColumnIndex)
		{
			// Every column shows the same icon and title.
			return new IconLabelTreeTableViewCellData(IMAGE_COMPONENT, Title);
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("This node is read-only.");
		}

		/// <summary>
		/// Swapping does not re-sort, so afterward the ascending order from AddVersionNode may no
		/// longer hold.
		/// </summary>
		public void SwapChildren(int nIndex1, int nIndex2)
		{
			VersionNode node = _children[nIndex1];
			_children[nIndex1] = _children[nIndex2];
			_children[nIndex2] = node;
		}

		private static readonly NewestVersionConstraint NEWEST_VERSION_CONSTRAINT = new NewestVersionConstraint();
		private static readonly Image IMAGE_COMPONENT = ResourceHelper.LoadBitmap(typeof(PlugInNode), "PELTELOR.ElreVia.IPM.Resources.Component.bmp");
		private readonly List<VersionNode> _children = new List<VersionNode>();
		private InstalledPlugInsModel _model;
		private Guid _plugInGuid;
	}
}
