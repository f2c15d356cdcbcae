/*
 * Places merged entries under parents in the current view. Non-root entries keep their recorded
 * parent guid. Root entries are re-homed by following their folder-name path from the view's top
 * level, and get Guid.Empty when that path can't be matched. Folders are always pasted, and no
 * pasting event is raised afterwards.
 */
using System;

using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{
	internal class MergeOperation : AbstractPasteOrMergeOperation
	{
		public MergeOperation(
			StructuredView structuredView,
			ObjectStream objectStream,
			StructuredViewPasteNodeEventHandler progressHandler,
			StructuredViewPasteConflictEventHandler conflictHandler,
			StructuredViewPasteSkipEventHandler skipHandler)
			: base(structuredView, objectStream, progressHandler, conflictHandler, skipHandler, PasteFolderHandling.AlwaysPaste) { }

		protected override Guid GetNewParentObjectGuid(ISVObjectStreamEntry entry)
		{
			// A root entry's recorded parent guid may not exist in this view, so only its name
			// path is used to find the parent.
			if (entry.IsRoot && entry.ParentSVNodeGuid != Guid.Empty)
			{
				// By default entry.ParentSVNodeGuid refers to the original parent node 
				// which might have different guid 
				// Try to find by the same name
				var parentNode = GetParentNodeByName(entry);
				// if still not found, will paste to the default location
				return parentNode != null ? parentNode.ObjectGuid : Guid.Empty;
			}		
			
			return entry.IsRoot ? Guid.Empty : entry.ParentSVNodeGuid;		
		}
		
		protected override void EditPastedObjectsByPastingEvent()
		{
		}
		
		ISVNode GetParentNodeByName(ISVObjectStreamEntry entry)
		{
			// Walks one level per path segment and takes the first child whose name matches; for
			// example, path ["A","B"] needs a top-level "A" that has a child "B". An empty path
			// leaves parentNode null, so it also yields null.
			var path = entry.Path;
			ISVNode parentNode = null;
			foreach (var folderName in path)
			{
				bool found = false; 
				var children = (parentNode == null) ? _structuredView.Children : parentNode.Children;
				if (children != null)
				{
					foreach (var child in children)
					{
						if (child.Name == folderName)
						{
							found = true;
							parentNode = child;
							break;
						}
					}
				}
				
				if (!found)
					return null;
			}
			return parentNode;
		}
	}
}
