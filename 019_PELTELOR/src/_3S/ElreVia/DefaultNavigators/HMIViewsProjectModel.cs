/*
 * Presents a project's structured view to the navigator as an HMI tree. At the top level it shows
 * every non-device node, and a device node only when it holds the primary project's active
 * application, whose children come first as root nodes. GetNodes records that device and
 * application in static fields shared by all instances, and GetNode filters against them, so
 * GetNode returns nothing for ordinary nodes until GetNodes has been enumerated far enough.
 * Structured-view events are re-raised as project-model events, and copy, paste and remove are
 * delegated to the view or to the project structure.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.Core.Objects;
using System;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourceObject;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.ImagePool;
using System.Diagnostics;
using PELTELOR.ElreVia.RecipeManObject;
using PELTELOR.ElreVia.UnitConversionObject;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.ApplicationObject;

namespace PELTELOR.ElreVia.DefaultNavigators
{
	public class HMIViewsProjectModel : IProjectModel
	{
		/// <summary>
		/// Subscribes six handlers; Dispose must run to detach them, because the view's events hold
		/// references to this model and would keep raising into it.
		/// </summary>
		internal HMIViewsProjectModel(IStructuredView structuredView)
		{
			_structuredView = structuredView;

			_structuredView.NodeAdded += new SVNodeEventHandler(OnNodeAdded);
			_structuredView.NodeRemoved += new SVNodeEventHandler(OnNodeRemoved);
			_structuredView.NodeLoaded += new SVNodeEventHandler(OnNodeLoaded);
			_structuredView.NodeModified += new SVNodeModifiedEventHandler(OnNodeModified);
			_structuredView.NodeMoved += new SVNodeMovedEventHandler(OnNodeMoved);
			_structuredView.NodeRenamed += new SVNodeRenamedEventHandler(OnNodeRenamed);
		}

		#region IProjectModel Members

		public void Dispose()
		{
			// Unsubscribing with new delegates works because delegates over the same method and
			// target compare equal.
			_structuredView.NodeAdded -= new SVNodeEventHandler(OnNodeAdded);
			_structuredView.NodeRemoved -= new SVNodeEventHandler(OnNodeRemoved);
			_structuredView.NodeLoaded -= new SVNodeEventHandler(OnNodeLoaded);
			_structuredView.NodeModified -= new SVNodeModifiedEventHandler(OnNodeModified);
			_structuredView.NodeMoved -= new SVNodeMovedEventHandler(OnNodeMoved);
			_structuredView.NodeRenamed -= new SVNodeRenamedEventHandler(OnNodeRenamed);


			// Methods that use the view must not be called after Dispose.
			_structuredView = null;
		}

		/// <summary>
		/// Null until GetNodes reaches the active application.
		/// </summary>
		internal static IMetaObjectStub CurrentRoot
		{
			get { return _mosRoot; }
		}

		/// <summary>
		/// Walks up ParentObjectGuid until Guid.Empty, doing one object-manager lookup per level;
		/// for an application under a PLC logic object under a device it returns the device stub.
		/// mos must not be null.
		/// </summary>
		public static IMetaObjectStub GetRoot(IMetaObjectStub mos)
		{
			Debug.Assert(mos != null);
			while (mos.ParentObjectGuid != Guid.Empty)
			{
				mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
			}
			return mos;
		}

		/// <summary>
		/// Devices, global text lists and global image pools pass GetNode's filter even when they
		/// are outside the active device.
		/// </summary>
		public bool IsHMISpecialSVNode(IMetaObjectStub mos)
		{
			if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType)
				|| typeof(IGlobalTextListObject).IsAssignableFrom(mos.ObjectType)
				|| typeof(IGlobalImagePoolObject).IsAssignableFrom(mos.ObjectType))
			{
				return true;
			}
			return false;
		}

		public IProjectModelNode GetNode(Guid objectGuid)
		{
			ISVNode svAppNode = null;
			// The application node is looked up only when an application is known and the POU view
			// is not active.
			if (_mosApp != null && !HMICommon.POUsActive)
			{
				svAppNode = _structuredView.GetNode(_mosApp.ObjectGuid);
			}
			// An empty guid asks for the application node itself, wrapped with itself as its
			// application node.
			if (objectGuid == Guid.Empty)
			{
				if (svAppNode != null)
				{
					return new HMIProjectModelNode(svAppNode, svAppNode);
				}
				
				// no active application
				return null;
			}

			ISVNode svNode = _structuredView.GetNode(objectGuid);
			if (svNode != null)
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(svNode.ProjectHandle, svNode.ObjectGuid);
				IMetaObjectStub rootMOS = GetRoot(mos);
				// In POU mode, nodes whose root object is a device are hidden, and every other
				// node is returned without an application node.
				if (HMICommon.POUsActive)
				{
					if (typeof(IDeviceObject).IsAssignableFrom(rootMOS.ObjectType)
						|| typeof(IDeviceObject).IsAssignableFrom(rootMOS.ObjectType))
					{
						return null;
					}
					return new HMIProjectModelNode(svNode, null);
				}

				// Otherwise a node is accepted if it is a special type, lies under the active
				// device, is that device, or is a folder.
				if (_mosRoot != null)
				{
					if (IsHMISpecialSVNode(mos))
					{
						return new HMIProjectModelNode(svNode, svAppNode);
					}
					if (rootMOS.ObjectGuid == _mosRoot.ObjectGuid
						|| mos.ObjectGuid == _mosRoot.ObjectGuid
						|| svNode.IsFolder)
					{
						return new HMIProjectModelNode(svNode, svAppNode);
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Enumeration is lazy, so the static root and application fields change only when
		/// iteration reaches the active application.
		/// </summary>
		public IEnumerable<IProjectModelNode> GetNodes()
		{
			foreach (ISVNode svChildNode in _structuredView.Children)
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(svChildNode.ProjectHandle, svChildNode.ObjectGuid);
				// For a device, the search runs through its PLC logic children to their
				// application children.
				if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
				{
					bool bAppFound = false;
					foreach (ISVNode svAppNode in svChildNode.Children)
					{
						IMetaObjectStub mosApp = APEnvironment.ObjectMgr.GetMetaObjectStub(svAppNode.ProjectHandle, svAppNode.ObjectGuid);
						if (typeof(IPlcLogicObject).IsAssignableFrom(mosApp.ObjectType))
						{
							foreach (ISVNode svApplication in svAppNode.Children)
							{
								IMetaObjectStub mosAppNode = APEnvironment.ObjectMgr.GetMetaObjectStub(svApplication.ProjectHandle, svApplication.ObjectGuid);
								if (typeof(IApplicationObject).IsAssignableFrom(mosAppNode.ObjectType))
								{
									// store the app node, needed for recipe
									ISVNode currentAppNode = _structuredView.GetNode(mosAppNode.ObjectGuid);

									IProject project = APEnvironment.Engine.Projects.PrimaryProject;
									// Both the guid and the project handle must match, so an
									// application with the same guid in another project does not
									// count.
									if (project != null && project.ActiveApplication == mosAppNode.ObjectGuid && project.Handle == mosAppNode.ProjectHandle)
									{
										_mosRoot = mos;
										_mosApp = mosAppNode;
										bAppFound = true;

										// The application's children are yielded before the device
										// node and flagged as roots, so their ParentNode is null.
										foreach (ISVNode svHmiNode in svApplication.Children)
										{
											yield return new HMIProjectModelNode(svHmiNode, currentAppNode, true);
										}
									}
								}
							}
						}
					}
					// A device without the active application is left out entirely.
					if (bAppFound)
					{
						yield return new HMIProjectModelNode(svChildNode, null);

					}
				}
				else
				{
					// Non-device top-level nodes are always shown, with no application node.
					yield return new HMIProjectModelNode(svChildNode, null);
				}
			}
		}

		public void CopyToStream(IProjectModelNode[] nodes, System.IO.Stream stream, bool drag, bool recursive)
		{
			// Only the wrapped structured-view nodes are passed on.
			ISVNode[] svNodes = Array.ConvertAll<IProjectModelNode, ISVNode>
			(
				nodes,
				delegate(IProjectModelNode pmNode) { return pmNode.SVNode; }
			);
			_structuredView.CopyToStream(svNodes, stream, recursive);
		}

		/// <summary>
		/// Archive reader identifier handed to the paste overloads that accept one.
		/// </summary>
		private static readonly Guid GUID_BINARYARCHIVEREADER = new Guid("{FC219EFA-AD09-425e-9F61-DD7D291245D0}");

		/// <summary>
		/// Tries the richest view interface first. Both richer overloads report skipped objects
		/// through a callback; a local is used because an anonymous method cannot capture an out
		/// parameter. The basic overload gives no skip information, so the result stays false.
		/// </summary>
		public void PasteFromStream(IProjectModelNode destinationNode, System.IO.Stream stream, bool drop, out bool objectsWereSkipped)
		{
			ISVNode destSVNode = null;
			if (destinationNode != null)
			{
				destSVNode = destinationNode.SVNode;
			}
			objectsWereSkipped = false;
			if (_structuredView is IStructuredView7)
			{
				bool objectsWereSkippedLocal = false;
				(_structuredView as IStructuredView7).PasteFromStream(destSVNode, stream, GUID_BINARYARCHIVEREADER, null, null, delegate(object sender, StructuredViewPasteSkipEventArgs e)
				{
					objectsWereSkippedLocal = true;
				}, PasteFolderHandling.PasteFolderHandling_Default);
				objectsWereSkipped = objectsWereSkippedLocal;
			}
			else if (_structuredView is IStructuredView2)
			{
				bool objectsWereSkippedLocal = false;
				(_structuredView as IStructuredView2).PasteFromStream(destSVNode, stream, GUID_BINARYARCHIVEREADER, null, null, delegate(object sender, StructuredViewPasteSkipEventArgs e)
				{
					objectsWereSkippedLocal = true;
				});
				objectsWereSkipped = objectsWereSkippedLocal;
			}
			else
			{
				_structuredView.PasteFromStream(destSVNode, stream, null, null);
			}
		}

		public void Remove(IProjectModelNode[] nodes)
		{
			// A null or empty array does nothing.
			if (nodes == null || nodes.Length == 0)
				return;

			// Every node is looked up in the project of the first node.
			IProjectStructure projectStructure = APEnvironment.ObjectMgr.GetProjectStructure(nodes[0].ProjectHandle);

			List<IPSNode> psNodes = new List<IPSNode>(nodes.Length);
			foreach (IProjectModelNode node in nodes)
			{
				// Nodes not found in that structure are dropped without notice, and the rest are
				// removed in one call.
				IPSNode psNode = projectStructure.FindNode(node.ObjectGuid, true);
				if (psNode != null)
				{
					psNodes.Add(psNode);
				}
			}
			projectStructure.RemoveNodes(psNodes.ToArray());
		}

		public event EventHandler<ProjectModelNodeEventArgs> NodeAdded;
		public event EventHandler<ProjectModelNodeEventArgs> NodeRemoved;
		public event EventHandler<ProjectModelNodeEventArgs> NodeLoaded;
		public event EventHandler<ProjectModelNodeEventArgs> NodeModified;
		public event EventHandler<ProjectModelNodeEventArgs> NodeMoved;
		public event EventHandler<ProjectModelNodeEventArgs> NodeRenamed;

		#endregion

		#region SVNode event handlers

		/// <summary>
		/// Each handler looks up the application node at the time of the event and wraps whatever
		/// node arrived, with no GetNode-style filtering; nothing is built when no one is
		/// subscribed.
		/// </summary>
		private void OnNodeAdded(object sender, SVNodeEventArgs e)
		{
			if (NodeAdded != null)
			{
				ISVNode svAppNode = null;
				if (_mosApp != null)
				{
					svAppNode = _structuredView.GetNode(_mosApp.ObjectGuid);
				}
				ProjectModelNodeEventArgs args = new ProjectModelNodeEventArgs(new HMIProjectModelNode(e.Node, svAppNode));
				NodeAdded(this, args);
			}
		}

		private void OnNodeRemoved(object sender, SVNodeEventArgs e)
		{
			if (NodeRemoved != null)
			{
				ISVNode svAppNode = null;
				if (_mosApp != null)
				{
					svAppNode = _structuredView.GetNode(_mosApp.ObjectGuid);
				}
				ProjectModelNodeEventArgs args = new ProjectModelNodeEventArgs(new HMIProjectModelNode(e.Node, svAppNode));
				NodeRemoved(this, args);
			}
		}

		private void OnNodeLoaded(object sender, SVNodeEventArgs e)
		{
			if (NodeLoaded != null)
			{
				ISVNode svAppNode = null;
				if (_mosApp != null)
				{
					svAppNode = _structuredView.GetNode(_mosApp.ObjectGuid);
				}
				ProjectModelNodeEventArgs args = new ProjectModelNodeEventArgs(new HMIProjectModelNode(e.Node, svAppNode));
				NodeLoaded(this, args);
			}
		}

		private void OnNodeModified(object sender, SVNodeModifiedEventArgs e)
		{
			if (NodeModified != null)
			{
				ISVNode svAppNode = null;
				if (_mosApp != null)
				{
					svAppNode = _structuredView.GetNode(_mosApp.ObjectGuid);
				}
				ProjectModelNodeEventArgs args = new ProjectModelNodeEventArgs(new HMIProjectModelNode(e.Node, svAppNode));
				NodeModified(this, args);
			}
		}

		private void OnNodeMoved(object sender, SVNodeMovedEventArgs e)
		{
			if (NodeMoved != null)
			{
				ISVNode svAppNode = null;
				if (_mosApp != null)
				{
					svAppNode = _structuredView.GetNode(_mosApp.ObjectGuid);
				}
				ProjectModelNodeEventArgs args = new ProjectModelNodeEventArgs(new HMIProjectModelNode(e.Node, svAppNode));
				NodeMoved(this, args);
			}
		}

		private void OnNodeRenamed(object sender, SVNodeRenamedEventArgs e)
		{
			if (NodeRenamed != null)
			{
				ISVNode svAppNode = null;
				if (_mosApp != null)
				{
					svAppNode = _structuredView.GetNode(_mosApp.ObjectGuid);
				}
				ProjectModelNodeEventArgs args = new ProjectModelNodeEventArgs(new HMIProjectModelNode(e.Node, svAppNode));
				NodeRenamed(this, args);
			}
		}

		#endregion

		private IStructuredView _structuredView;
		/// <summary>
		/// Static, so they are shared by every model instance and kept between them.
		/// </summary>
		private static IMetaObjectStub _mosRoot = null;
		private static IMetaObjectStub _mosApp = null;
	}
}
