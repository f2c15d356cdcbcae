using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NavigatorControl
{
	/// <summary>
	/// Represents an IPSNode in the Navigator.
	/// </summary>
	/// <seealso cref="IProjectModelNode"/>
	public class CombinedProjectModelNode : IProjectModelNode
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CombinedProjectModelNode"/>.
		/// </summary>
		/// <param name="psNode">The PS node.</param>
		/// <exception cref="System.ArgumentNullException">psNode is <c>null</c></exception>
		public CombinedProjectModelNode (IPSNode psNode)
		{
			// Every node must wrap a real IPSNode, so callers have to null-check lookups first.
			if (psNode == null) {
				throw new ArgumentNullException ("psNode");
			}
			_psNode = psNode;
		}

		/// <summary>
		/// Gets the node of this IProjectModelNode in its structured view.
		/// </summary>
		public ISVNode SVNode
		{
			// This can return null if the structured view has no node for this GUID.
			get { return GetStructuredView().GetNode (_psNode.ObjectGuid); }
		}

		#region IProjectModelNode implementations

		/// <summary>
		/// Gets the handle of the project.
		/// </summary>
		public int ProjectHandle
		{
			get { return _psNode.ProjectHandle; }
		}

		/// <summary>
		/// Gets the object GUID of the node.
		/// </summary>
		public Guid ObjectGuid
		{
			get { return _psNode.ObjectGuid; }
		}

		/// <summary>
		/// Gets the parent node of the node, or <c>null</c> if this node is the root node.
		/// </summary>
		public IProjectModelNode ParentNode
		{
			get
			{
				if (_psNode.ParentNode == null) {
					return null;
				}
				// A new wrapper is created on every access, so two reads are not reference-equal.
				return new CombinedProjectModelNode (_psNode.ParentNode);
			}
		}

		/// <summary>
		/// Returns the child nodes of this node.
		/// </summary>
		public IEnumerable<IProjectModelNode> GetChildNodes()
		{
			return _psNode.GetNodes().Select(psNode => (IProjectModelNode)new CombinedProjectModelNode(psNode));
		}

		/// <summary>
		/// A unique, case-sensitive name for this node (version in the language of the structured view).
		/// </summary>
		public string Name
		{
			get
			{
				return _psNode.GetName(false);
			}
		}

		/// <summary>
		/// Renames the node.
		/// </summary>
		/// <param name="name">The new name for the node.</param>
		public void Rename(string name)
		{
			// Without a refactoring service, the node is renamed directly and no references are
			// updated.
			var refactoringService = APEnvironment.RefactoringServiceOrNull;
			if (refactoringService != null) {
				// Any answer other than Continue, such as a cancel or a rename already done by
				// refactoring, stops before the direct rename.
				if (refactoringService.AutomaticRefactoringHelper.TryQueryAndPerformRenameOfObject (NavigatorControlAutomaticRefactoringOperationDefinitions.ConfigContext_Navigator, _psNode.ProjectHandle, _psNode.ObjectGuid, name) != global::PELTELOR.ElreVia.Refactoring.AutomaticRefactoringQueryResult.Continue)
					return;
			}
			_psNode.Rename(name);
		}

		#endregion

		#region Private Methods

		private IStructuredView GetStructuredView()
		{
			// go up to the folder with proper IStructuredView
			IPSNode currentNode = _psNode;
			// The walk stops at the nearest folder or at the root, whichever comes first.
			while (currentNode.ParentNode != null && !currentNode.IsFolder) {
				currentNode = currentNode.ParentNode;
			}

			Guid structuredViewGuid;
			if (currentNode.IsFolder) {
				var folder = currentNode.GetObject (false) as IFolderObject;
				// A folder whose object is not an IFolderObject falls through to the type-based
				// choice below.
				if (folder != null) {
					return APEnvironment.ObjectMgr.GetStructuredView (currentNode.ProjectHandle, folder.StructuredViewGuid);
				}
			}

			// determine structured view based on type
			if (typeof(DeviceObject.IDeviceObject).IsAssignableFrom (currentNode.ObjectType)) {
				structuredViewGuid = GUID_SVDEVICES;
			}
			else if (typeof (global::PELTELOR.ElreVia.Composer.IModuleSlotObject).IsAssignableFrom (currentNode.ObjectType) ||
					 typeof (global::PELTELOR.ElreVia.Composer.IModuleInstanceObject).IsAssignableFrom (currentNode.ObjectType) ||
					 typeof (global::PELTELOR.ElreVia.Composer.IModuleReferenceObject).IsAssignableFrom (currentNode.ObjectType)) {
				structuredViewGuid = GUID_SVMODULES;
			}
			else {
				// Every node that is neither a device nor a module type maps to the POU view.
				structuredViewGuid = GUID_SVPOUS;
			}
			return APEnvironment.ObjectMgr.GetStructuredView (currentNode.ProjectHandle, structuredViewGuid);
		}

		#endregion

		#region Private Fields

		private IPSNode _psNode;

		static readonly Guid GUID_SVPOUS = new Guid ("{21AF5390-2942-461a-BF89-951AAF6999F1}");
		static readonly Guid GUID_SVDEVICES = new Guid ("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");
		static readonly Guid GUID_SVMODULES = new Guid ("{1B602951-1910-457d-B59E-5453FF202F68}");

		#endregion
	}
}
