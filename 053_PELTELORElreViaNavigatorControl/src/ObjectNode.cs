/*
 * Adapts project objects to tree-table nodes for a navigator view, keeping only object GUIDs and
 * resolving names, icons, types and documentation on demand through the shared TreeTableModel and
 * the object manager. ObjectNode holds its children as a GUID list, and GetChild asks the model
 * for the node of a GUID. GetValue packs display state into an immutable ObjectNodeData, which
 * SetValue and GetToolTipText read back. ObjectNodeComparer maps nodes to project model nodes and
 * hands them to the model's comparer. DefaultProjectModelNodeComparer keeps the stored order of
 * ordered siblings and otherwise sorts by type name, then by object name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Windows.Forms.Design;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ProjectLocalization;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NavigatorControl
{
	public class ObjectNode : ITreeTableNode2
	{
		/// <summary>
		/// Shared model that supplies project handles, child nodes, callbacks and messages; the
		/// constructor rejects null for it.
		/// </summary>
		private TreeTableModel _model;
		private Guid _objectGuid;
		private Type _objectType;
		/// <summary>
		/// Filled by the same lazy lookup as _objectType and not refreshed afterwards.
		/// </summary>
		private Type[] _embeddedObjectTypes;
		/// <summary>
		/// Null means no children; AddChild creates the list and RemoveChildAt sets it back to null
		/// when the last child goes.
		/// </summary>
		private LList<Guid> _childObjectGuids;
		private ITreeTableNode _parent; // Parent is not necessarily an ObjectNode, but might be the TopLevelNode
		/// <summary>
		/// Changed only through SetCheckedNonRecursive, so every real change raises the model's
		/// Changed event.
		/// </summary>
		private bool _bChecked;
		/// <summary>
		/// When true, OrgName appends the first group of the GUID, giving names like "Motor
		/// [1a2b3c4d]".
		/// </summary>
		private static readonly bool DEBUG = false;

		public ObjectNode(TreeTableModel model, Guid objectGuid, ITreeTableNode parent)
		{
			if (model == null)
				throw new ArgumentNullException("model");

			_model = model;
			_objectGuid = objectGuid;
			_parent = parent;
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

		/// <summary>
		/// Only column 0 exists. Defaults are built first, then the model's rendering callback may
		/// overwrite the icon, text, colours, font style and decorating icons, and the action
		/// button callback supplies buttons.
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
			// First column
			if (nColumnIndex != 0)
				throw new ArgumentOutOfRangeException("nColumnIndex");

			try
			{
				Icon[] icons = null;
				Color foreColor = Color.Black;
				Color backColor = Color.Transparent;
				FontStyle fontStyle = FontStyle.Regular;
				string sPreviewText = OrgName;

				// Not cached, so icons and the project handle reflect the stub's current state on
				// every call.
				var mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_model.GetEffectiveProjectHandle(), _objectGuid);
				Debug.Assert(mos != null);
				Image icon = GetComplexIcon();
				Icon[] actionButtonsIcons = null;
				NavigatorActionButtonExecuteCallback[] actionButtonsExecuteCallbacks = null;
				_model.CallRenderingCallback(mos, ref icon, ref sPreviewText, ref foreColor, ref backColor, ref fontStyle, ref icons);
				_model.CallActionButtonCallback(mos, ref actionButtonsIcons, ref actionButtonsExecuteCallbacks);
				
				// Replace original name with locale in preview text if localization is enabled
				if (APEnvironment.LocalizationManagerOrNull != null && APEnvironment.LocalizationManagerOrNull.IsLocalizationActive && !string.IsNullOrEmpty(OrgName))
				{
					sPreviewText = sPreviewText.Replace(OrgName, 
						APEnvironment.LocalizationManagerOrNull.GetLocalization(OrgName, LocalizationContent.UI));
				}

				// The result of SubMessagesAvailable is passed in as the reference sub message of
				// the node data.
				return new ObjectNodeData(
					mos.ProjectHandle,
					mos.ObjectGuid,
					icon,
					null,
					icons, OrgName, sPreviewText,
					foreColor, backColor, fontStyle, 
					_model.CheckableNodes, _bChecked,
					actionButtonsIcons, actionButtonsExecuteCallbacks,
					_model.GetAssociatedMessages(_objectGuid),
					_model.SubMessagesAvailable(_objectGuid));
			}
			catch (InvalidProjectHandleException)
			{
				// A project or object that has gone away yields placeholder data with handle -1
				// and an empty GUID, not an exception.
				return new ObjectNodeData(-1, Guid.Empty, null, null, null, string.Empty, string.Empty, Color.Black, Color.Transparent, FontStyle.Regular, false, false, null, null, null, null);
			}
			catch (InvalidObjectGuidException)
			{
				return new ObjectNodeData(-1, Guid.Empty, null, null, null, string.Empty, string.Empty, Color.Black, Color.Transparent, FontStyle.Regular, false, false, null, null, null, null);
			}
		}

		public void SetValue(int nColumnIndex, object value)
		{ // nur für die Umbenennung der Objekte
			// First column
			if (nColumnIndex != 0)
				throw new ArgumentOutOfRangeException("nColumnIndex");

			// The old name comes from a fresh GetValue, so the comparison is against the current
			// project model name.
			INavigatorControlObjectNodeData oldNodeData = GetValue(nColumnIndex) as INavigatorControlObjectNodeData;
			Debug.Assert(oldNodeData != null);

			INavigatorControlObjectNodeData newNodeData = value as INavigatorControlObjectNodeData;

			if (newNodeData == null)
				throw new ArgumentException("value is not of type ProjectModelNodeData.");

			string oldName = oldNodeData.OrgName;
			string newName = newNodeData.OrgName;

			// Only a real name change triggers Rename; the other fields of the new node data are
			// ignored.
			if (oldName != newName)
			{
				IProjectModelNode projectModelNode = _model.GetPMNode(_objectGuid);
				Debug.Assert(projectModelNode != null);

				// rename the Object and trigger the ObjectManager, so all IObjectPossessCallback Changed() are called.
				projectModelNode.Rename(newName);
			}
		}

		/// <summary>
		/// Returns -1 when this node has no children or the node is not an ObjectNode; otherwise it
		/// returns the position of its GUID, which is also -1 if absent.
		/// </summary>
		public int GetIndex(ITreeTableNode node)
		{
			if (node == null)
				throw new ArgumentNullException("node");

			if (_childObjectGuids != null && node is ObjectNode)
			{
				return _childObjectGuids.IndexOf(((ObjectNode)node).ObjectGuid);
			}
			else
			{
				return -1;
			}
		}

		/// <summary>
		/// A node without a parent is located through the model's Sentinel node.
		/// </summary>
		public int Index
		{
			get
			{
				ITreeTableNode parent = Parent;
				if (parent != null)
				{
					return parent.GetIndex(this);
				}
				else
				{
					return _model.Sentinel.GetIndex(this);
				}
			}
		}

		/// <summary>
		/// Swaps GUIDs only; the nodes themselves are looked up again by GetChild.
		/// </summary>
		public void SwapChildren(int nIndex1, int nIndex2)
		{
			Guid temp = _childObjectGuids[nIndex1];
			_childObjectGuids[nIndex1] = _childObjectGuids[nIndex2];
			_childObjectGuids[nIndex2] = temp;
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return _model.GetObjectNode(_childObjectGuids[nIndex]);
		}

		/// <summary>
		/// The column index is not consulted; only the model's ReadOnly flag decides.
		/// </summary>
		public bool IsEditable(int nColumnIndex)
		{
			if (_model.ReadOnly)
				return false;
			else
				return true;
		}

		public ITreeTableNode Parent
		{
			get
			{
				return _parent;
			}
		}

		public ObjectNode ObjectNodeParent
		{
			get
			{
				return _parent as ObjectNode;
			}
		}

		#endregion

		public Guid ObjectGuid
		{
			get
			{
				return _objectGuid;
			}
		}

		/// <summary>
		/// Read from the project model on every access, so renames show without updating this node.
		/// </summary>
		public string OrgName
		{
			get
			{
				IProjectModelNode projectModelNode = _model.GetPMNode(_objectGuid);
				Debug.Assert(projectModelNode != null);

				string retValue = projectModelNode.Name;

				if (DEBUG)
				{
					string strGuid = _objectGuid.ToString("D");
					strGuid = strGuid.Substring(0, strGuid.IndexOf('-'));

					retValue += " [" + strGuid + "]";
				}

				return retValue;
			}
		}

		#region Implementation of object manipulation (move up, move down, ...)

		/// <summary>
		/// Add a child into list of children.
		/// </summary>
		/// <param name="childObjectGuid">Guid of child object to add</param>
		/// <returns>Index of added child object</returns>
		public int AddChild(Guid childObjectGuid)
		{
			if (_childObjectGuids == null)
			{
				// Created lazily so leaf nodes carry no list.
				_childObjectGuids = new LList<Guid>();
			}
			_childObjectGuids.Add(childObjectGuid);
			// The new child always goes to the end; for example, a third child returns index 2.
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

			// Resetting to null keeps the null-means-empty rule used by HasChildren, ChildCount
			// and GetIndex.
			if (_childObjectGuids.Count == 0)
				_childObjectGuids = null;
		}
		#endregion

		/// <summary>
		/// Type of object represented by this node.
		/// </summary>
		public Type ObjectType
		{
			get
			{
				// Looked up once and cached; a later change to the object's type is not picked up.
				if (_objectType == null)
				{
					IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_model.GetEffectiveProjectHandle(), _objectGuid);
					Debug.Assert(mos != null);	// it is up to the caller to make sure that the object exists
					_objectType = mos.ObjectType;
				}
				return _objectType;
			}
		}

		/// <summary>
		/// Possible embedded object types of object represented by this node.
		/// </summary>
		public Type[] EmbeddedObjectTypes
		{
			get
			{
				if (_embeddedObjectTypes == null)
				{
					IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_model.GetEffectiveProjectHandle(), _objectGuid);
					Debug.Assert(mos != null);	// it is up to the caller to make sure that the object exists
					_embeddedObjectTypes = mos.EmbeddedObjectTypes;
				}
				return _embeddedObjectTypes;
			}
		}

		/// <summary>
		/// Identity is the object GUID alone, so two node instances for the same object are equal
		/// and share GetHashCode.
		/// </summary>
		public override bool Equals(object obj)
		{
			ObjectNode objectNode = obj as ObjectNode;
			if (objectNode != null)
				return objectNode.ObjectGuid == ObjectGuid;

			return false;
		}

		public override int GetHashCode()
		{
			return ObjectGuid.GetHashCode();
		}

		public bool Checked
		{
			get
			{
				return _bChecked;
			} 

			// Sets this node, then each child in turn, so a whole subtree takes the value and each
			// changed node raises its own event.
			set
			{
				SetCheckedNonRecursive(value);

				for (int child = 0; child < ChildCount; child++)
				{
					((ObjectNode)GetChild(child)).Checked = value;
				}
			}
		}

		public bool ChildMessagesPresent { get; set; }

		public void SetCheckedNonRecursive(bool bChecked)
		{
			if (bChecked != _bChecked)
			{
				_bChecked = bChecked;
				// Index -1 is passed with the parent as the affected node.
				_model.RaiseChanged(new TreeTableModelEventArgs(_parent, -1, this));
			}
		}

		/// <summary>
		/// Falls back in order: the normal icon, then the icon requested with true, then the
		/// bundled Unknown.ico.
		/// </summary>
		private Icon GetIcon()
		{
			var mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_model.GetEffectiveProjectHandle(), _objectGuid);
			Debug.Assert(mos != null);
			// First try to get a normal
			Icon icon = APEnvironment.Engine.Frame.GetIconForObject(mos, false);

			if (icon == null)
				icon = APEnvironment.Engine.Frame.GetIconForObject(mos, true);
			if (icon == null)
				icon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(TreeTableModel), "PELTELOR.ElreVia.NavigatorControl.Resources.Unknown.ico");

			return icon;
		}

		/// <summary>
		/// Prefers composite images from an IFrame2 frame, trying false and then true. If neither
		/// yields an image, it converts the plain icon from GetIcon.
		/// </summary>
		private Image GetComplexIcon()
		{
			var mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_model.GetEffectiveProjectHandle(), _objectGuid);
			Debug.Assert(mos != null);

			IFrame frame = APEnvironment.Engine.Frame;
			if (frame != null && frame is IFrame2)
			{
				IFrame2 frame2 = frame as IFrame2;
				Image complexIcon = frame2.GetComplexIconForObject(mos, false);
				if (complexIcon != null)
					return complexIcon;

				complexIcon = frame2.GetComplexIconForObject(mos, true);
				if (complexIcon != null)
					return complexIcon;
			}

			// Get the IconRef
			Icon icon = GetIcon();
			if (icon != null)
				return Bitmap.FromHicon(icon.Handle);
			return null;
		}

		/// <summary>
		/// Builds the tooltip from the node text, a messages summary, and documentation for the
		/// object. The result then passes through NormalizeEmptyLinesAndShorten.
		/// </summary>
		public string GetToolTipText(int nColumnIndex)
		{
			if (nColumnIndex != 0)
				return string.Empty;

			LStringBuilder sb = new LStringBuilder();

			var text = ((INavigatorControlObjectNodeData)GetValue(0)).Text;
			sb.AppendLine(text);

			var associatedMessages = _model.GetAssociatedMessages(_objectGuid);
			if (associatedMessages != null)
			{
				string first = null;
				int cnt = 0;
				foreach (var am in associatedMessages)
				{
					if (first == null)
					{
						first = am.Message.Text;
					}
					cnt++;
				}

				// Several messages give only a count, for example "3 messages". A single message
				// is shown itself, cut to 80 characters plus " [...]".
				if (cnt > 1)
				{
					sb.AppendLine();
					sb.AppendLine(string.Format("{0} messages", cnt));
				}
				else if (first != null)
				{
					sb.AppendLine();
					const int maxlen = 80;
					if (first.Length > maxlen)
						first = first.Substring(0, maxlen) + " [...]";
					sb.AppendLine(first);
				}
			}

			var mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_model.GetEffectiveProjectHandle(), _objectGuid);
			Debug.Assert(mos != null);

			// get doc from IDocumentationProperty if applicable
			if (typeof(IHasDocumentation).IsAssignableFrom(mos.ObjectType))
			{
				foreach (var property in mos.Properties)
				{
					if (property is IDocumentationProperty)
					{
						var doc = ((IDocumentationProperty)property).Documentation;
						if (!String.IsNullOrWhiteSpace(doc))
						{
							sb.AppendLine();
							sb.Append(doc);
						}
					}
				}
			}
			else if (!APEnvironment.ObjectMgr.IsObjectLoaded(mos.ProjectHandle, mos.ObjectGuid)) // test for object to avoid loading large objects
			{
				sb.AppendLine();
				sb.Append(Strings.DocumentationNotYetAvailable);
			}
			else
			{
				// get doc from signature if it is represented by a signature (i.e. POUs, DUTs, GVLs)
				ISignature sig = null;
				// For the primary project the signature comes straight from the language model
				// manager; for others the project's Id is matched to a precompile context's
				// LibraryPath.
				if (APEnvironment.Engine.Projects.PrimaryProject != null && APEnvironment.Engine.Projects.PrimaryProject.Handle == _model.GetEffectiveProjectHandle())
				{ // Primary project (LibManager is receiver of the signature update):
					IPreCompileContext precomp;
					sig = APEnvironment.LanguageModelMgr.FindSignature(mos.ObjectGuid, out precomp);
				}
				else
				{ // get from the LanguageModel
					string libId = string.Empty;
					foreach (var project in APEnvironment.Engine.Projects.Projects)
					{
						if (project.Handle == _model.GetEffectiveProjectHandle())
						{
							libId = project.Id;
							break;
						}
					}

					IPreCompileContext precomp = null;
					var precomps = APEnvironment.LanguageModelMgr.AllPreCompileContexts(true, true);
					if (precomps != null)
					{
						foreach (var pc in precomps)
						{
							// Matches ignore case. An empty Id also matches a context with an
							// empty LibraryPath, and the first match wins.
							if (string.IsNullOrEmpty(libId) && string.IsNullOrEmpty(pc.LibraryPath)
								|| string.Equals(libId, pc.LibraryPath, System.StringComparison.OrdinalIgnoreCase))
							{
								precomp = pc;
								break;
							}
						}
					}
					sig = precomp != null ? precomp.GetSignature(mos.ObjectGuid) : null;
				}

				if (sig != null)
				{
					string doc;
					// The DOCU comment attribute takes precedence over the NORMAL comment
					// attribute.
					if (sig.HasAttribute("''DOCU__COMMENT"))
					{
						doc = sig.GetAttributeValue("''DOCU__COMMENT");
					}
					else if (sig.HasAttribute("''NORMAL__COMMENT"))
					{
						doc = sig.GetAttributeValue("''NORMAL__COMMENT");
					}
					else
					{
						doc = null;
					}

					if (!String.IsNullOrWhiteSpace(doc))
					{
						// Summary tags are stripped and the text is cut to 1024 characters plus
						// "..." before the final 256-character limit applies.
						doc = doc.Replace("<summary>", String.Empty).Replace("</summary>", String.Empty);

						const int maxlen = 1024;
						if (doc.Length > maxlen)
							doc = doc.Substring(0, maxlen) + "...";

						sb.AppendLine();
						sb.Append(doc);
					}
				}
			}

			return NormalizeEmptyLinesAndShorten(sb.ToString());
		}

		/// <summary>
		/// Removes leading and trailing blank lines and collapses each run of blank lines to one.
		/// It joins the rest with Environment.NewLine and cuts it to 256 characters plus " [...]".
		/// </summary>
		private static string NormalizeEmptyLinesAndShorten(string st)
		{
			using (var sr = new StringReader(st))
			{
				var lines = new LList<string>();
				string line;
				while ((line = sr.ReadLine()) != null)
					lines.Add(line);
				// The step "i--, i++" leaves i at 0, so each pass looks at the current first line
				// until a non-blank one stops the loop.
				for (int i = 0; i < lines.Count; i--, i++)
				{
					if (!string.IsNullOrWhiteSpace(lines[i]))
						break;
					lines.RemoveAt(i);
				}
				for (int i = lines.Count - 1; i >= 0; i--)
				{
					if (!string.IsNullOrWhiteSpace(lines[i]))
						break;
					lines.RemoveAt(i);
				}

				bool lastWasEmpty = false;
				// Walks backwards keeping the last blank of each run. For example, ["a","","","b"]
				// loses index 1 and becomes ["a","","b"].
				for (int i = lines.Count - 1; i >= 0; i--)
				{
					if (string.IsNullOrWhiteSpace(lines[i]))
					{
						if (lastWasEmpty)
						{
							lines.RemoveAt(i);
						}
						else
						{
							lastWasEmpty = true;
						}
					}
					else
					{
						lastWasEmpty = false;
					}
				}

				string shorter = string.Join(Environment.NewLine, lines.ToArray());
				if (shorter.Length > 256)
				{
					shorter = shorter.Substring(0, 256);
					shorter += " [...]";
				}

				return shorter;
			}
		}
	}

	internal class ObjectNodeComparer : System.Collections.IComparer
	{
		private TreeTableModel _model;

		public ObjectNodeComparer(TreeTableModel model)
		{
			if (model == null)
				throw new ArgumentNullException("model");

			_model = model;
		}

		#region IComparer Members

		/// <summary>
		/// Both arguments are cast to ObjectNode and mapped to project model nodes, so ordering
		/// follows the model's NodeComparer.
		/// </summary>
		public int Compare(object x, object y)
		{
			ObjectNode node1 = (ObjectNode)x;
			ObjectNode node2 = (ObjectNode)y;

			IProjectModelNode projectModelNode1 = _model.ProjectModel.GetNode(node1.ObjectGuid);
			IProjectModelNode projectModelNode2 = _model.ProjectModel.GetNode(node2.ObjectGuid);

			return _model.NodeComparer.Compare(projectModelNode1, projectModelNode2);
		}
		#endregion
	}

	internal class DefaultProjectModelNodeComparer : IProjectModelNodeComparer
	{
		#region IProjectModelNodeComparer Members

		public bool SortByType { get; set; }

		public bool SortAscending { get; set; }
		#endregion

		public DefaultProjectModelNodeComparer()
		{
			SortByType = true;
			SortAscending = true;
		}

		#region Implementation of IComparer<IProjectModelNode>

		public int Compare(IProjectModelNode x, IProjectModelNode y)
		{
			var xmos = APEnvironment.ObjectMgr.GetMetaObjectStub(x.ProjectHandle, x.ObjectGuid);
			var ymos = APEnvironment.ObjectMgr.GetMetaObjectStub(y.ProjectHandle, y.ObjectGuid);
			// Siblings under a parent with ordered sub-objects are compared by stored index. For
			// example, indices 3 and 1 give 2, and this result skips the SortAscending negation.
			if (xmos.ParentObjectGuid != Guid.Empty && xmos.ParentObjectGuid == ymos.ParentObjectGuid)
			{
				var parentMos = xmos.ParentObjectGuid != Guid.Empty ? APEnvironment.ObjectMgr.GetMetaObjectStub(xmos.ProjectHandle, xmos.ParentObjectGuid) : null;
				if (parentMos.OrderedSubObjects)
					return xmos.Index - ymos.Index;
			}

			int result = 0;
			if (SortByType)
			{
				// Compare the types of the objects before comparing their names, so
				// that objects ending up together in the navigator.

				Type objTypeX = GetTypeForCompare(xmos);
				Type objTypeY = GetTypeForCompare(ymos);

				Debug.Assert(objTypeX != null);
				Debug.Assert(objTypeY != null);

				// Type names compare case-insensitively; equal type names fall through to the
				// object name comparison.
				result = string.Compare(objTypeX.Name, objTypeY.Name, StringComparison.OrdinalIgnoreCase);
			}

			if (result == 0)
			{
				result = string.Compare(x.Name, y.Name, StringComparison.OrdinalIgnoreCase);
			}

			// Descending order negates the combined type and name result.
			if (!SortAscending)
				return -result;
			else
				return result;
		}

		/// <summary>
		/// Empty objects are compared by the type of the object they stand for, read through the
		/// object manager.
		/// </summary>
		private static System.Type GetTypeForCompare(IMetaObjectStub mos)
		{
			Type objType = mos.ObjectType;

			// For original objects, which are represented by EmptyObjects, we
			// need to use the type of the original object.
			if (typeof(IEmptyObject).IsAssignableFrom(mos.ObjectType))
			{
				var eo = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object as IEmptyObject;
				if (eo != null)
				{
					Guid objectTypeGuid = eo.OriginalObjectTypeGuid;

					// Only some original objects (e.g. POUs) are represented by EmptyObjects
					// So the type lookup may fail
					try
					{
						// If the lookup throws, the stub's own type is kept.
						objType = APEnvironment.TryGetType(objectTypeGuid);
					}
					catch { }
				}
			}
			return objType;
		}
		#endregion
	}

	internal class ObjectNodeData : INavigatorControlObjectNodeData2
	{
		public int ProjectHandle { get; private set; }
		public Guid ObjectGuid { get; private set; }
		public Image Icon { get; private set; }
		public Icon[] DecoratingIcons { get; private set; }
		public string OrgName { get; private set; }
		public string Text { get; private set; }
		public Color ForeColor { get; private set; }
		public Color BackColor { get; private set; }
		public FontStyle FontStyle { get; private set; }
		public bool Checkable { get; private set; }
		public bool Checked { get; private set; }
		public Icon[] ActionButtonIcons { get; private set; }
		public NavigatorActionButtonExecuteCallback[] ActionButtonExecuteCallbacks { get; private set; }
		public IEnumerable<IAssociatedMessage> AssociatedMessages { get; private set; }
		public IAssociatedMessage ReferenceSubMessage { get; private set; }

		/// <summary>
		/// The icon comes from image if given, else from the converted icon, else from the bundled
		/// TopLevelSmall resource. Null arrays and strings become empty values, while the two
		/// message arguments may stay null.
		/// </summary>
		public ObjectNodeData(int projectHandle, Guid objectGuid, Image image, Icon icon, Icon[] decoratingIcons, string orgName, string text, Color foreColor, Color backColor, FontStyle fontStyle, bool checkable, bool chekked,
			Icon[] actionButtonIcons, NavigatorActionButtonExecuteCallback[] actionButtonExecuteCallbacks,
			IEnumerable<IAssociatedMessage> associatedMessages, IAssociatedMessage referenceSubMessage)
		{
			ProjectHandle = projectHandle;
			ObjectGuid = objectGuid;
			if (image != null)
				Icon = image;
			else if (icon != null)
				Icon = Bitmap.FromHicon(icon.Handle);
			else
				Icon = Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.NavigatorControl.Resources.TopLevelSmall.ico").Handle);
			DecoratingIcons = decoratingIcons ?? new Icon[0];
			OrgName = orgName ?? string.Empty;
			Text = text ?? string.Empty;
			ForeColor = foreColor;
			BackColor = backColor;
			FontStyle = fontStyle;
			Checkable = checkable;
			Checked = chekked;
			ActionButtonIcons = actionButtonIcons ?? new Icon[0];
			ActionButtonExecuteCallbacks = actionButtonExecuteCallbacks ?? new NavigatorActionButtonExecuteCallback[0];
			AssociatedMessages = associatedMessages;
			ReferenceSubMessage = referenceSubMessage;
		}
	}
}
