/*
 * Adapts a structured view to the project model interface that the navigator control uses. The
 * constructor subscribes to six node events of the view. Each handler wraps the view's node in a
 * new DefaultProjectModelNode and raises this model's matching event, with this model as sender.
 * Dispose removes those subscriptions and drops the view, so no member that touches the view may
 * be called afterwards. Lookups, copying and pasting pass straight to the view, while removal goes
 * to the project structure of the first node's project.
 */
using System;
using System.IO;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Refactoring;

namespace PELTELOR.ElreVia.NavigatorControl
{
	/// <summary>Default implementation of IProjectModel</summary>
	public class DefaultProjectModel: IProjectModel, IDisposable
	{
		/// <summary>
		/// Set by the constructor and cleared by Dispose; every public member reads it directly.
		/// </summary>
		private IStructuredView _structuredView;

		/// <summary>
		/// Subscribing here means the view keeps a reference to this model until Dispose runs.
		/// </summary>
		internal DefaultProjectModel(IStructuredView structuredView)
		{
			_structuredView = structuredView;

			_structuredView.NodeAdded += new SVNodeEventHandler(OnNodeAdded);
			_structuredView.NodeRemoved += new SVNodeEventHandler(OnNodeRemoved);
			_structuredView.NodeLoaded += new SVNodeEventHandler(OnNodeLoaded);
			_structuredView.NodeModified += new SVNodeModifiedEventHandler(OnNodeModified);
			_structuredView.NodeMoved += new SVNodeMovedEventHandler(OnNodeMoved);
			_structuredView.NodeRenamed += new SVNodeRenamedEventHandler(OnNodeRenamed);
		}
        
        #region IDisposable Members

        public void Dispose()
        {
            // Removing a newly built delegate works because delegates compare equal when they
            // target the same method on the same instance.
            _structuredView.NodeAdded -= new SVNodeEventHandler(OnNodeAdded);
			_structuredView.NodeRemoved -= new SVNodeEventHandler(OnNodeRemoved);
			_structuredView.NodeLoaded -= new SVNodeEventHandler(OnNodeLoaded);
			_structuredView.NodeModified -= new SVNodeModifiedEventHandler(OnNodeModified);
			_structuredView.NodeMoved -= new SVNodeMovedEventHandler(OnNodeMoved);
			_structuredView.NodeRenamed -= new SVNodeRenamedEventHandler(OnNodeRenamed);
			_structuredView = null;
		}
        #endregion

        #region IProjectModel Members

        /// <summary>
        /// Returns null when the view knows no node with this GUID; otherwise it returns a new
        /// wrapper, so two calls for the same GUID give distinct wrapper objects.
        /// </summary>
        public IProjectModelNode GetNode(Guid objectGuid)
		{
			ISVNode svNode = _structuredView.GetNode(objectGuid);			
			if (svNode == null)
			{
				return null;
			}

			return new DefaultProjectModelNode(svNode);
		}

		/// <summary>
		/// Lazily yields wrappers for the view's top-level children only; the view is not read
		/// until the caller enumerates.
		/// </summary>
		public IEnumerable<IProjectModelNode> GetNodes()
		{
			foreach (ISVNode svNode in _structuredView.Children)
			{
				yield return new DefaultProjectModelNode(svNode);
			}
		}

		static readonly Guid GUID_BINARYARCHIVEREADER = new Guid("{FC219EFA-AD09-425e-9F61-DD7D291245D0}");

		public void CopyToStream(IProjectModelNode[] nodes, Stream stream, bool drag, bool recursive)
		{
			// Unwraps each model node to its view node; the array and every element must be
			// non-null, since ConvertAll and the lambda dereference both.
			ISVNode[] svNodes = Array.ConvertAll(nodes, pmNode => pmNode.SVNode);
			_structuredView.CopyToStream(svNodes, stream, recursive);
		}

	    public void PasteFromStream(IProjectModelNode destinationNode, Stream stream, bool drop, 
	        out bool objectsWereSkipped)
	    {
	        // A null destination is passed on as a null view node.
	        ISVNode svDestNode = (destinationNode != null) ? destinationNode.SVNode : null;
	        objectsWereSkipped = false;
	        
	        // Picks the richest paste overload the view supports, testing IStructuredView7 before
	        // IStructuredView2 because a view may implement both.
	        if (_structuredView is IStructuredView7)
	        {
	            // The anonymous method cannot assign the out parameter, so it sets this local,
	            // which is copied out once the paste returns.
	            bool objectsWereSkippedLocal = false;
	            ((IStructuredView7) _structuredView).PasteFromStream(svDestNode, stream, GUID_BINARYARCHIVEREADER, 
	                null, null, 
	                delegate(object sender, StructuredViewPasteSkipEventArgs e)
	                {
	                    objectsWereSkippedLocal = true;
	                }, PasteFolderHandling.CreateExactCopy);		            
	            objectsWereSkipped = objectsWereSkippedLocal;
	        }
	        else if (_structuredView is IStructuredView2)
	        {
	            bool objectsWereSkippedLocal = false;
	            ((IStructuredView2) _structuredView).PasteFromStream(svDestNode, stream, GUID_BINARYARCHIVEREADER, 
	                null, null, 
	                delegate(object sender, StructuredViewPasteSkipEventArgs e)
	                {
	                    objectsWereSkippedLocal = true;
	                });
	            objectsWereSkipped = objectsWereSkippedLocal;
	        }
	        else
	        {
	            // This overload gives no skip notification, so objectsWereSkipped stays false.
	            _structuredView.PasteFromStream(svDestNode, stream, null, null);
	        }
	    }

		public void Remove(IProjectModelNode[] nodes)
		{
			if (nodes == null || nodes.Length == 0)
			{
				return;
			}

			// The project structure comes from the first node only, so all nodes are looked up in
			// that one project.
			IProjectStructure projectStructure = APEnvironment.ObjectMgr.GetProjectStructure(nodes[0].ProjectHandle);
			
			List<IPSNode> psNodeList = new List<IPSNode>(nodes.Length);
			foreach (IProjectModelNode pmNode in nodes)
			{
				// node can be missing if it belongs to an object in a different structured view
				IPSNode psNode = projectStructure.FindNode(pmNode.ObjectGuid, true);
				if (psNode != null)
				{
					psNodeList.Add(psNode);
				}
			}
			
			// Called even when no node was found, in which case it gets an empty array.
			projectStructure.RemoveNodes(psNodeList.ToArray());
		}

		#region IProjectModelNode Event Members

		public event EventHandler<ProjectModelNodeEventArgs> NodeAdded;
		public event EventHandler<ProjectModelNodeEventArgs> NodeRemoved;
		public event EventHandler<ProjectModelNodeEventArgs> NodeLoaded;
		public event EventHandler<ProjectModelNodeEventArgs> NodeModified;
		public event EventHandler<ProjectModelNodeEventArgs> NodeMoved;
		public event EventHandler<ProjectModelNodeEventArgs> NodeRenamed;

        private void OnNodeAdded(object sender, SVNodeEventArgs e)
		{
			// No wrapper is built when nobody listens; the handlers below follow the same pattern
			// and differ only in the event raised.
			if (this.NodeAdded != null)
			{
			    ProjectModelNodeEventArgs e2 = new ProjectModelNodeEventArgs(
			        new DefaultProjectModelNode(e.Node));
                this.NodeAdded(this, e2);
			}
		}

		private void OnNodeRemoved(object sender, SVNodeEventArgs e)
		{
			if (this.NodeRemoved != null)
			{
                ProjectModelNodeEventArgs e2 = new ProjectModelNodeEventArgs(
                    new DefaultProjectModelNode(e.Node));
                this.NodeRemoved(this, e2);
			}
		}

		private void OnNodeLoaded(object sender, SVNodeEventArgs e)
		{
			if (this.NodeLoaded != null)
			{
                ProjectModelNodeEventArgs e2 = new ProjectModelNodeEventArgs(
                    new DefaultProjectModelNode(e.Node));
                this.NodeLoaded(this, e2);
			}
		}

		/// <summary>
		/// Only the node is forwarded; any other data in the modified, moved or renamed event args
		/// is not passed on.
		/// </summary>
		private void OnNodeModified(object sender, SVNodeModifiedEventArgs e)
		{
			if (this.NodeModified != null)
			{
                ProjectModelNodeEventArgs e2 = new ProjectModelNodeEventArgs(
                    new DefaultProjectModelNode(e.Node));
                this.NodeModified(this, e2);
			}
		}
		
		private void OnNodeMoved(object sender, SVNodeMovedEventArgs e)
		{
			if (this.NodeMoved != null)
			{
                ProjectModelNodeEventArgs e2 = new ProjectModelNodeEventArgs(
                    new DefaultProjectModelNode(e.Node));
                this.NodeMoved(this, e2);
			}
		}

		private void OnNodeRenamed(object sender, SVNodeRenamedEventArgs e)
		{
			if (this.NodeRenamed != null)
			{
                ProjectModelNodeEventArgs e2 = new ProjectModelNodeEventArgs(
                    new DefaultProjectModelNode(e.Node));
                this.NodeRenamed(this, e2);
			}
		}

		#endregion

		#endregion
	}
}
