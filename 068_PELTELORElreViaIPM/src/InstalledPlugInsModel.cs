using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IPM
{
	/// <summary>
	/// Single-column tree: one root per installed plug-in GUID, with one child per installed
	/// version.
	/// </summary>
	internal class InstalledPlugInsModel : AbstractTreeTableModel
	{
		public InstalledPlugInsModel()
		{
			// add the one and only column
			UnderlyingModel.AddColumn(String.Empty, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);

			// add a root node for each plug-in and all the children of any root node
			foreach (Guid plugInGuid in ComponentManager.Singleton.PlugInCache.GetPlugInsFast())
			{
				System.Collections.Generic.IEnumerable<System.Version> versions = ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(plugInGuid);

				PlugInNode plugInNode = new PlugInNode(this, plugInGuid, versions);
				UnderlyingModel.AddRootNode(plugInNode);
			}

			// Roots are added in cache order, so they are sorted once at the end rather than on
			// each insert.
			Sort(null, true, null);
		}

		/// <summary>
		/// Adds the node, or returns the existing one for an already listed GUID and version. It
		/// creates the plug-in root first when needed, then re-sorts the whole tree.
		/// </summary>
		public VersionNode Add(PlugInInformation plugInInfo)
		{
			if (plugInInfo == null)
				throw new ArgumentNullException("plugInInfo");

			// plug-in node
			int nIndex = FindPlugInNode(plugInInfo.Name.Guid);
			PlugInNode plugInNode = nIndex >= 0 ? UnderlyingModel.Sentinel.GetChild(nIndex) as PlugInNode : null;
			if (plugInNode == null)
			{
				// create plug-in node
				System.Collections.Generic.IEnumerable<Version> versions = ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(plugInInfo.Name.Guid);

				// The versions are read from the cache at the time the root is created.
				plugInNode = new PlugInNode(this, plugInInfo.Name.Guid, versions);
				UnderlyingModel.AddRootNode(plugInNode);
			}

			// version node
			nIndex = FindVersionNode(plugInNode, plugInInfo.Name.Version);
			VersionNode versionNode = nIndex >= 0 ? plugInNode.GetChild(nIndex) as VersionNode : null;
			if (versionNode == null)
			{
				// create version node
				versionNode = new VersionNode(plugInNode, plugInInfo.Name.Version);
				plugInNode.AddVersionNode(versionNode);
			}

			// Sorting can change root indexes, so indexes from FindPlugInNode are stale
			// afterwards.
			Sort(null, true, null);

			return versionNode;
		}

		/// <summary>
		/// Returns the index of the root node associated with the specified plug-in GUID or -1 if no plug-in node with the specified plug-in GUID exists.
		/// </summary>
		private int FindPlugInNode(Guid plugInGuid)
		{
			int nCount = UnderlyingModel.Sentinel.ChildCount;

			for (int i = 0; i < nCount; ++i)
			{
				PlugInNode node = UnderlyingModel.Sentinel.GetChild(i) as PlugInNode;
				if (node != null && node.PlugInGuid == plugInGuid)
					return i;
			}

			return -1;
		}

		/// <summary>
		/// Returns the index of the child node of the specified plug-in node that is associated with the specified version or -1 if no version node with the specified version exists.
		/// </summary>
		private int FindVersionNode(PlugInNode plugInNode, Version version)
		{
			System.Diagnostics.Debug.Assert(plugInNode != null);
			System.Diagnostics.Debug.Assert(version != null);

			int nCount = plugInNode.ChildCount;

			for (int i = 0; i < nCount; ++i)
			{
				VersionNode node = plugInNode.GetChild(i) as VersionNode;
				// Version's == operator compares values, so a different instance with the same
				// numbers still matches.
				if (node != null && node.Version == version)
					return i;
			}

			return -1;
		}

		/// <summary>
		/// Does nothing for an unknown GUID or version. Removes the root once its last version is
		/// gone.
		/// </summary>
		public void Remove(PlugInName plugInName)
		{
			if (plugInName == null)
				throw new ArgumentNullException("plugInName");

			// plug-in node
			int nIndex = FindPlugInNode(plugInName.Guid);
			PlugInNode plugInNode = nIndex >= 0 ? UnderlyingModel.Sentinel.GetChild(nIndex) as PlugInNode : null;
			if (plugInNode != null)
			{
				// version node
				int nVersionIndex = FindVersionNode(plugInNode, plugInName.Version);
				if (nVersionIndex >= 0)
					plugInNode.RemoveVersionNode(nVersionIndex);

				if (plugInNode.ChildCount == 0)
					UnderlyingModel.RemoveRootNode(nIndex);

				// Note: updating constraints nodes is not required since there was no matching plug-in and there will be no matching plug-in afterwards
			}
		}
	}
}
