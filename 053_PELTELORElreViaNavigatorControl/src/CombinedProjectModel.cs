using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NavigatorControl
{
	/// <summary>
	/// Represents a project model for the Navigator around an IProjectStructure.
	/// </summary>
	public class CombinedProjectModel : IProjectModel
	{
		#region Private Fields

		private static readonly Guid GUID_BINARYARCHIVEREADER = new Guid ("{FC219EFA-AD09-425e-9F61-DD7D291245D0}");

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="CombinedProjectModel"/>.
		/// </summary>
		/// <param name="projectHandle">The handle of the project.</param>
		public CombinedProjectModel (int projectHandle)
		{
			// If the project structure does not implement IProjectStructure2, no transaction
			// events are received, so add, modify, move, remove and rename notifications never
			// fire; only NodeLoaded can.
			_projectStructure = APEnvironment.ObjectMgr.GetProjectStructure (projectHandle);
			if (_projectStructure is IProjectStructure2) {
				((IProjectStructure2)_projectStructure).TransactionCompleted += OnTransactionCompleted;
			}
			// ObjectLoaded is global to the object manager, so OnObjectLoaded sees loads from
			// every project and has to look each object up in this structure.
			APEnvironment.ObjectMgr.ObjectLoaded += OnObjectLoaded;
		}

		/// <summary>
		/// Releases all resources used by this IProjectModel.
		/// </summary>
		public void Dispose()
		{
			// Unsubscribing here is required; the global ObjectLoaded event would otherwise keep
			// this model alive after disposal.
			if (_projectStructure is IProjectStructure2) {
				((IProjectStructure2)_projectStructure).TransactionCompleted -= OnTransactionCompleted;
			}
			APEnvironment.ObjectMgr.ObjectLoaded -= OnObjectLoaded;
			// After this, every public method returns empty or does nothing instead of throwing.
			_projectStructure = null;
		}

		#region IProjectModel implementations

		/// <summary>
		/// Returns the node in the project structure for the specified object GUID, or <c>null</c> if the object is not
		/// found.
		/// </summary>
		/// <param name="objectGuid">The object GUID to find the node for.</param>
		/// <returns>The project model node.</returns>
		public IProjectModelNode GetNode (Guid objectGuid)
		{
			// Returns null both after disposal and when the GUID is unknown.
			IPSNode psNode = (_projectStructure != null) ? _projectStructure.FindNode (objectGuid, false) : null;
			return (psNode != null) ? new CombinedProjectModelNode (psNode) : null;
		}

		/// <summary>
		/// Returns the nodes in the project structure.
		/// </summary>
		public IEnumerable<IProjectModelNode> GetNodes()
		{
			if (_projectStructure != null) {
				return _projectStructure.GetNodes().Select(psNode => (IProjectModelNode)new CombinedProjectModelNode(psNode));
			}
			return new CombinedProjectModelNode[0];
		}

		/// <summary>
		/// Copies the specified nodes to a stream.
		/// </summary>
		/// <param name="nodes">The nodes to copy to the stream.</param>
		/// <param name="stream">The stream to which the nodes are copied.</param>
		/// <param name="drag">A value indicating whether the copy operation is a drag operation. A false value means the copy operation is a copy action.</param>
		/// <param name="recursive">A value indicating whether the copy operation is recursive.</param>
		public void CopyToStream (IProjectModelNode[] nodes, Stream stream, bool drag, bool recursive)
		{
			if (_projectStructure == null) {
				return;
			}

			// Unknown GUIDs are passed on as null entries, so the array keeps the same length and
			// order as the input.
			IPSNode[] psNodes = nodes.Select(pmNode => _projectStructure.FindNode(pmNode.ObjectGuid, true)).ToArray();
			_projectStructure.CopyToStream(psNodes, stream, recursive);
		}

		/// <summary>
		/// Pastes from the specified stream to the specified destination node.
		/// </summary>
		/// <param name="destinationNode">The destination node to paste into. A <c>null</c> value indicates the root node.</param>
		/// <param name="stream">The stream which contains the data to paste.</param>
		/// <param name="drop">A value indicating whether the paste operation is a drop operation. A false value means the paste operation is a paste action.</param>
		/// <param name="objectsWereSkipped">When this method returns, contains a value indicating whether an object was skipped due to an exception or a user decision.</param>
		public void PasteFromStream (IProjectModelNode destinationNode, Stream stream, bool drop, out bool objectsWereSkipped)
		{
			objectsWereSkipped = false;

			if (_projectStructure == null) {
				return;
			}

			// A destination is pasted into through its node in the structured view that holds it;
			// the project structure itself pastes below the parents the objects were copied from.
			ISVNode svDestNode = null;
			if (destinationNode != null) {
				svDestNode = new CombinedProjectModelNode (_projectStructure.FindNode (destinationNode.ObjectGuid, true)).SVNode;
			}

			bool objectsWereSkippedLocal = false;

			// Newer structures take a folder-handling argument and ask the user each time; older
			// ones fall back to the plain overload.
			IProjectStructure8 psp = _projectStructure as IProjectStructure8;
			if (svDestNode != null)
				((IStructuredView7)svDestNode.StructuredView).PasteFromStream(svDestNode, stream, GUID_BINARYARCHIVEREADER, null, null, (sender, e) => {
					objectsWereSkippedLocal = true;
				},
				PasteFolderHandling.AlwaysAsk);
			else if (psp == null)
				_projectStructure.PasteFromStream(stream, GUID_BINARYARCHIVEREADER, null, null, (sender, e) => {
					// Any skip callback, whether raised by an exception or by the user, sets the
					// flag; the count is not kept.
					objectsWereSkippedLocal = true;
				});
			else
				psp.PasteFromStream(stream, GUID_BINARYARCHIVEREADER, null, null, (sender, e) => {
					objectsWereSkippedLocal = true;
				},
				PasteFolderHandling.AlwaysAsk);

			objectsWereSkipped = objectsWereSkippedLocal;
		}

		/// <summary>
		/// Removes the specified nodes.
		/// </summary>
		/// <param name="nodes">The nodes to remove.</param>
		public void Remove (IProjectModelNode[] nodes)
		{
			if (_projectStructure == null) {
				return;
			}

			// An empty selection returns early so RemoveNodes is never called with nothing to do.
			if (nodes == null || nodes.Length == 0) {
				return;
			}

			IPSNode[] psNodes = nodes.Select(pmNode => _projectStructure.FindNode(pmNode.ObjectGuid, true)).ToArray();
			_projectStructure.RemoveNodes(psNodes);
		}

		/// <summary>
		/// Occurs when a node is added.
		/// </summary>
		public event EventHandler<ProjectModelNodeEventArgs> NodeAdded;

		/// <summary>
		/// Occurs when a node is removed.
		/// </summary>
		public event EventHandler<ProjectModelNodeEventArgs> NodeRemoved;

		/// <summary>
		/// Occurs when a node is loaded.
		/// </summary>
		public event EventHandler<ProjectModelNodeEventArgs> NodeLoaded;

		/// <summary>
		/// Occurs when a node is modified.
		/// </summary>
		public event EventHandler<ProjectModelNodeEventArgs> NodeModified;

		/// <summary>
		/// Occurs when a node is moved.
		/// </summary>
		public event EventHandler<ProjectModelNodeEventArgs> NodeMoved;

		/// <summary>
		/// Occurs when a node is renamed.
		/// </summary>
		public event EventHandler<ProjectModelNodeEventArgs> NodeRenamed;

		#endregion

		#region Private Methods

		private void OnTransactionCompleted (object sender, PSChangedEventArgs e)
		{
			foreach (var change in e.Changes) {
				switch (change.Action) {
				case PSChangeAction.Add:
					if (NodeAdded != null) {
						// Additions are reported parent first, so a listener can attach each child
						// to a parent it has already seen.
						foreach (var nodeEventArgs in CreateProjectModelNodeEventArgsRecursivelyTopDown(change.AffectedNode)) {
							NodeAdded (this, nodeEventArgs);
						}
					}
					break;
				case PSChangeAction.Modify:
					if (NodeModified != null) {
						var nodeEventArgs = CreateProjectModelNodeEventArgs (change.AffectedNode);
						NodeModified (this, nodeEventArgs);
					}
					break;
				case PSChangeAction.Move:
					if (NodeMoved != null) {
						var nodeEventArgs = CreateProjectModelNodeEventArgs (change.AffectedNode);
						NodeMoved (this, nodeEventArgs);
					}
					break;
				case PSChangeAction.Remove:
					if (NodeRemoved != null) {
						// Removals are reported children first, the reverse of additions, so no
						// node is reported after its parent is gone.
						foreach (var nodeEventArgs in CreateProjectModelNodeEventArgsRecursivelyBottomUp (change.AffectedNode)) {
							NodeRemoved (this, nodeEventArgs);
						}
					}
					break;
				case PSChangeAction.Rename:
					if (NodeRenamed != null) {
						var nodeEventArgs = CreateProjectModelNodeEventArgs (change.AffectedNode);
						NodeRenamed (this, nodeEventArgs);
					}
					break;
				}
			}
		}

		private void OnObjectLoaded (object sender, ObjectEventArgs e)
		{
			if (NodeLoaded != null && _projectStructure != null) {
				// The object may belong to another project, so psNode can be null here; such
				// objects are not reported.
				var psNode = _projectStructure.FindNode (e.ObjectGuid, false);
				if (psNode != null) {
					var nodeEventArgs = CreateProjectModelNodeEventArgs (psNode);
					NodeLoaded (this, nodeEventArgs);
				}
			}
		}

		private ProjectModelNodeEventArgs CreateProjectModelNodeEventArgs (IPSNode psNode)
		{
			return new ProjectModelNodeEventArgs (new CombinedProjectModelNode (psNode));
		}

		private IEnumerable<ProjectModelNodeEventArgs> CreateProjectModelNodeEventArgsRecursivelyTopDown (IPSNode psNode)
		{
			// This is a breadth-first walk: for a root A with children B and C, and D under B, the
			// order is A, B, C, D.
			var queue = new Queue<IPSNode>();
			if (psNode != null) {
				queue.Enqueue (psNode);
			}

			while (queue.Count > 0) {
				var currentPSNode = queue.Dequeue();
				foreach (var childPSNode in currentPSNode.GetNodes()) {
					queue.Enqueue (childPSNode);
				}

				// Children are queued before the current node is yielded, so the order stays
				// breadth-first however the caller consumes it.
				yield return CreateProjectModelNodeEventArgs (currentPSNode);

			}
		}

		private IEnumerable<ProjectModelNodeEventArgs> CreateProjectModelNodeEventArgsRecursivelyBottomUp (IPSNode psNode)
		{
			// Reverse buffers the whole walk before yielding anything, giving D, C, B, A for the
			// tree above.
			return (CreateProjectModelNodeEventArgsRecursivelyTopDown (psNode)).Reverse();
		}

		#endregion

		#region Private Fields

		private IProjectStructure _projectStructure;

		#endregion
	}
}
