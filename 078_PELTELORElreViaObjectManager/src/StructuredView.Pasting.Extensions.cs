/*
 * Checks used while pasting: whether a pasted object may sit under a target node, which existing
 * sibling can merge it, what unique name it gets, and how a conflict record is built. Folder nodes
 * don't count as parents here. Each check first climbs to the nearest non-folder ancestor, and a
 * pasted folder is judged by the non-folder objects nested inside it at any depth of sub-folders.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{
	internal static class PastedObjectExtensions
	{
		public static bool IsFolder(this PastedObject pastedObject) { return pastedObject.Object is IFolderObject; }

		public static bool Acceptable(this PastedObject pastedObject, int projectHandle, SVNode targetNode, IEnumerable<PastedObject> allPastedObjects)
		{
			// A target inside folders is judged by its nearest non-folder ancestor, which is null
			// at the top level.
			targetNode = targetNode.GetNonFolderParent();

			// A folder is acceptable only if every non-folder descendant is. A folder with none is
			// accepted, because All is true on an empty sequence.
			if (pastedObject.IsFolder())
				return pastedObject.GetImmediateNonFolderChildren(allPastedObjects).All(po => po.Acceptable(projectHandle, targetNode, allPastedObjects));

			// With no non-folder target, the parent check receives null and the child check is
			// skipped.
			var targetMetaObject = targetNode != null ? targetNode.GetObjectToRead() : null;
			var targetNonFolderObject = targetMetaObject != null ? targetMetaObject.Object : null;

			if (!APEnvironment.ObjectMgr.ObjectRelationshipChecker.AcceptsParentObject(
				projectHandle, pastedObject.Object, targetNonFolderObject))
				return false;
			if (targetNonFolderObject != null)
			{
				// assuming entry.Object != null
				var childType = pastedObject.Object.GetType();
				var embeddedTypes = (pastedObject.Object.EmbeddedObjects != null)
					? pastedObject.Object.EmbeddedObjects.Select(eo => eo.GetType()).ToArray()
					: null;
				if (!APEnvironment.ObjectMgr.ObjectRelationshipChecker.AcceptsChildObject(
					projectHandle, targetNonFolderObject, childType, embeddedTypes))
					return false;
			}

			return true;
		}
        private static IEnumerable<PastedObject> GetImmediateNonFolderChildren(this PastedObject pastedObject, IEnumerable<PastedObject> allPastedObjects)
		{
			return pastedObject.GetImmediateNonFolderChildren(allPastedObjects, new HashSet<Guid>());
		}
		/// <summary>
		/// The shared guid set stops cycles; only direct children are marked, so each child is
		/// considered only once per top-level call.
		/// </summary>
		private static IEnumerable<PastedObject> GetImmediateNonFolderChildren(this PastedObject pastedObject, IEnumerable<PastedObject> allPastedObjects, HashSet<Guid> circularDependencyCheck)
		{
			// Lazily scans the whole list at each level. For example, folder F holding folder G,
			// which holds object X, yields X for F; G itself is not returned. A guid already in
			// the shared set is never visited again, which also ends a parent-guid cycle.
			foreach (PastedObject po in allPastedObjects)
			{
				if (circularDependencyCheck.Contains(po.ObjectGuid))
					continue;
				
				// only direct children
				if (po.ParentSVNodeGuid == pastedObject.ObjectGuid)
				{
					circularDependencyCheck.Add(po.ObjectGuid);
					if (po.IsFolder())
					{
						foreach (var child in po.GetImmediateNonFolderChildren(allPastedObjects, circularDependencyCheck))
							yield return child;
					}
					else
						yield return po;
				}
			}
		}

		public static IObjectMerger FindMerger(this PastedObject pastedObject, StructuredView structuredView, SVNode targetNode)
		{
			if (targetNode != null && targetNode.IsFolder)
				targetNode = targetNode.GetNonFolderParent();

			// Candidates are the children of the non-folder target, or the view's top-level nodes
			// when there is no such target.
			var siblings = (targetNode != null) ? targetNode.Children : structuredView.Children;
			if (siblings != null)
			{
				foreach (var child in siblings)
				{
					var stub = APEnvironment.ObjectMgr.GetMetaObjectStub(child.ProjectHandle, child.ObjectGuid);
					Debug.Assert(stub != null);

					// The stub's type is checked first, so only mergeable objects are loaded. The
					// first non-null merger is returned; if none is found, the result is null.
					if (Typeof.IMergeableObject.IsAssignableFrom(stub.ObjectType))
					{
						var metaObject = APEnvironment.ObjectMgr.GetObjectToRead(child.ProjectHandle, child.ObjectGuid);
						Debug.Assert(metaObject != null);

						var mergeableObj = metaObject.Object as IMergeableObject;
						var merger = (mergeableObj != null) ? mergeableObj.CreateMerger(pastedObject.Object) : null;

						if (merger != null)
							// OK
							return merger;
					}
				}
			}

			return null;
		}
		
		public static string GetUniqueName(this PastedObject pastedObject, int projectHandle, SVNode svNode, out Guid existingObjectGuid)
		{
			if (svNode != null && svNode.IsFolder)
				svNode = svNode.GetNonFolderParent();
			
            // Guid.Empty stands for the top level when no non-folder ancestor exists.
            var parentObjectGuid = svNode != null ? svNode.ObjectGuid : Guid.Empty;
			return APEnvironment.ObjectMgr.GetUniqueName(projectHandle, parentObjectGuid, pastedObject.Object.Namespace, pastedObject.Name, out existingObjectGuid);
		}
		
		public static PasteConflict CreatePasteConflict(this PastedObject pastedObject, int projectHandle, Guid existingObjectGuid)
		{
			return new PasteConflict(APEnvironment.ObjectMgr.GetFullName(projectHandle, existingObjectGuid),
				existingObjectGuid, pastedObject.ParentSVNodeGuid, pastedObject.ObjectGuid, pastedObject.Object, pastedObject.Properties, context: pastedObject);
		}
    }
}
