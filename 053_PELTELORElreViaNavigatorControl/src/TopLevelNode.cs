using System;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NavigatorControl
{
	/// <summary>
	/// Root of the navigator tree: shows the effective project and holds the guids of top-level
	/// objects; Parent is always null and Index is asked of the model's sentinel.
	/// </summary>
	public class TopLevelNode : ITreeTableNode
	{
		private TreeTableModel _model;
		/// <summary>
		/// Null whenever there are no children; AddChild creates it and RemoveChildAt drops it
		/// again once the last child is removed.
		/// </summary>
		private LList<Guid> _childObjectGuids;

		public TopLevelNode(TreeTableModel model)
		{
			if (model == null)
				throw new ArgumentNullException("model");

			_model = model;
		}

		#region ITreeTableNode Members

		public bool HasChildren
		{
			get
			{
				if (_childObjectGuids == null)
					return false;
				return _childObjectGuids.Count > 0;
			}
		}

		public int ChildCount
		{
			get
			{
				if (_childObjectGuids == null)
					return 0;
				return _childObjectGuids.Count;
			}
		}

		public object GetValue(int nColumnIndex)
		{
			// First column
			if (nColumnIndex != 0)
				throw new ArgumentOutOfRangeException("nColumnIndex");

			// Project name and styling are resolved on every call, so a rename or a change made by
			// the rendering callback shows on the next repaint.
			int nProjectHandle = _model.GetEffectiveProjectHandle();
			string sText = GetProjectName(APEnvironment.Engine.Projects.GetProjectByHandle(nProjectHandle));
			string sPreviewText = sText;
			Color foreColor = Color.Black;
			Color backColor = Color.Transparent;
			// Italic by default so the project row stands out from object rows; the rendering
			// callback may override it.
			FontStyle fontStyle = FontStyle.Italic;
			Icon[] icons = null;
			_model.CallRenderingCallback(nProjectHandle, ref sPreviewText, ref foreColor, ref backColor, ref fontStyle, ref icons);
			Icon[] actionButtonsIcons = null;
			NavigatorActionButtonExecuteCallback[] actionButtonsExecuteCallbacks = null;
			_model.CallActionButtonCallback(nProjectHandle, ref actionButtonsIcons, ref actionButtonsExecuteCallbacks);
			// Guid.Empty marks this as the project row; the node is never checkable and has no
			// messages.
			return new ObjectNodeData(
				nProjectHandle,
				Guid.Empty,
				null,
				APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.NavigatorControl.Resources.TopLevelSmall.ico"),
				icons, sText, sPreviewText, foreColor, backColor, fontStyle, false, false, actionButtonsIcons, actionButtonsExecuteCallbacks, null, null);
		}

		/// <summary>
		/// Return friendly name of project as displayed in Tree.
		/// By default, that is the object name + version (the version makes only sense for libraries),
		/// but a PIO implementing the IProjectInfo interface may overrule it.
		/// </summary>
		/// <param name="project">The project</param>
		/// <returns>The string to be displayed in the navigator</returns>
		private static string GetProjectName(IProject project)
		{
			if (project == null)
				return string.Empty;

			// Only libraries consult a project info object; any failure while reading it falls
			// back to the file name.
			if (project.Library)
			{
				try
				{
					var pi =
					  (from mos in APEnvironment.ObjectMgr.GetAllObjects(project.Handle).Select(objectGuid => APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, objectGuid))
						   where typeof(IProjectInfoObject).IsAssignableFrom(mos.ObjectType)
						   select APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid)
							   into mo select mo.Object)
						 .OfType<IProjectInfoObject>()
						 .FirstOrDefault();

					if (pi != null)
					{
						// Title is used, because Friendlyname is always empty, now.
						string sTitle = (string)pi.GetValue("Title");
						IVersion ver = (IVersion)pi.GetValue("Version");
						string sCompany = (string)pi.GetValue("Company");
						return string.Format("{0}, {1} ({2})", sTitle, ver.ToString(), sCompany);
					}
				}
				catch { }
			}
			// Example: a path ending in "Util.library" yields "Util".
			return System.IO.Path.GetFileNameWithoutExtension(project.Path);
		}

		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("This node is read-only.");
		}

		public int GetIndex(ITreeTableNode node)
		{
			if (node == null)
				throw new ArgumentNullException("node");

			if (_childObjectGuids != null && node is ObjectNode)
			{
				// Returns -1 when the guid is not a direct child, as IndexOf does.
				return _childObjectGuids.IndexOf(((ObjectNode)node).ObjectGuid);
			}
			else
			{
				return -1;
			}
		}

		public int Index
		{
			get { return _model.Sentinel.GetIndex(this); }
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			// Throws on a node without children, because the list is null then.
			Guid temp = _childObjectGuids[nIndex1];
			_childObjectGuids[nIndex1] = _childObjectGuids[nIndex2];
			_childObjectGuids[nIndex2] = temp;
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			// Children are stored as guids; the node instance comes from the model's lookup each
			// time.
			return _model.GetObjectNode(_childObjectGuids[nIndex]);
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public ITreeTableNode Parent
		{
			get
			{
				return null;
			}
		}

		#endregion

		#region Object manipulation

		/// <summary>
		/// Add a child into list of children.
		/// </summary>
		/// <param name="childObjectGuid">Guid of child object to add</param>
		/// <returns>Index of added child object</returns>
		public int AddChild(Guid childObjectGuid)
		{
			if (_childObjectGuids == null)
			{
				_childObjectGuids = new LList<Guid>();
			}
			_childObjectGuids.Add(childObjectGuid);
			// Children are appended, so the new index is always the last one.
			return _childObjectGuids.Count - 1;
		}

		/// <summary>
		/// Remove a child from the list of children.
		/// </summary>
		/// <param name="nIndex">Index of child object to remove</param>
		public void RemoveChildAt(int nIndex)
		{
			if (_childObjectGuids == null)
				throw new ArgumentOutOfRangeException("nIndex");
			_childObjectGuids.RemoveAt(nIndex);

			if (_childObjectGuids.Count == 0)
				_childObjectGuids = null;
		}

		#endregion
	}
}
