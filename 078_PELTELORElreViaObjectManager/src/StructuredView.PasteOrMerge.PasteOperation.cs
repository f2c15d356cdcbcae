/*
 * Pastes entries under the exact parent guids they carry, then offers the pasted nodes to
 * NodesPasting handlers, which can rename or drop them. SeparateIndependent splits the nodes into
 * groups, and one event is raised per group. Each adjustment either writes a new name back into
 * _pastedObjects or removes the object from the project.
 */
using System;
using System.Diagnostics;
using System.Linq;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ObjectManager
{
	partial class StructuredView
	{
		internal class PasteOperation : AbstractPasteOrMergeOperation
		{
			public PasteOperation(
				StructuredView structuredView,
				ObjectStream objectStream,
				StructuredViewPasteNodeEventHandler progressHandler,
				StructuredViewPasteConflictEventHandler conflictHandler,
				StructuredViewPasteSkipEventHandler skipHandler,
				PasteFolderHandling skipFolders = PasteFolderHandling.NeverSkip)
				: base(structuredView, objectStream, progressHandler, conflictHandler, skipHandler, skipFolders) { }

			protected override Guid GetNewParentObjectGuid(ISVObjectStreamEntry entry)
			{
				if (entry.IsRoot)
				{
					Debug.Assert(_structuredView.ExistsObject(entry.ParentSVNodeGuid));
					return entry.ParentSVNodeGuid;
				}
				else
					// non-root entries have been pasted successfully before
					return entry.ParentSVNodeGuid;
			}

			protected override void EditPastedObjectsByPastingEvent()
			{
				// Only objects at the top level (Guid.Empty parent) or whose parent exists are
				// offered. The list is fixed by ToArray before any removal in the loop below.
				var nodesToPaste = _pastedObjects.Values
					.Where(po => po.ParentSVNodeGuid == Guid.Empty || _structuredView.ExistsObject(po.ParentSVNodeGuid))
					.Select(po => new SVNode(_structuredView.ProjectHandle, po.ObjectGuid, po.Name,
						po.ParentSVNodeGuid))
					.ToArray();
				foreach (var nodes in nodesToPaste.SeparateIndependent())
				{
					var pastingEvent = new SVNodesPastingEventArgs(nodes);
					_structuredView.RaiseNodesPasting(pastingEvent);
                    Debug.Assert(Core.Objects.SVNodesPastingEventArgs.CanHandlePasteEvent(pastingEvent));
                    foreach (var nodeToPaste in nodes)
					{
						// A null adjustment means the node is dropped, so its object is removed
						// from the project. Otherwise only the adjusted name is copied into the
						// pasted object, which _pastedObjects finds by object guid.
						var svNode = pastingEvent.GetPasteAdjustment(nodeToPaste);
						if (svNode != null)
							_pastedObjects[svNode.ObjectGuid].Name = svNode.Name;
						else
							_structuredView.RemoveObject(nodeToPaste.ObjectGuid);
					}
				}
			}
		}
	}
}
