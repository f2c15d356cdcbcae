/*
 * Entry points that run a paste or a merge of an object stream on this view. Each builds the
 * matching operation with the caller's progress, conflict and skip handlers and executes it
 * immediately.
 */
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ObjectManager
{
	partial class StructuredView
	{
		internal void PasteObjectStream(
			ObjectStream objectStream,
			StructuredViewPasteNodeEventHandler progressHandler,
			StructuredViewPasteConflictEventHandler conflictHandler,
			StructuredViewPasteSkipEventHandler skipHandler,
			PasteFolderHandling skipFolders = PasteFolderHandling.NeverSkip)
		{
			Debug.Assert(objectStream != null);

			var pasteOp = new PasteOperation(this, objectStream, progressHandler, conflictHandler, skipHandler, skipFolders);
			pasteOp.Execute();
		}

		internal void MergeObjectStream(
			ObjectStream objectStream,
			StructuredViewPasteNodeEventHandler progressHandler,
			StructuredViewPasteConflictEventHandler conflictHandler,
			StructuredViewPasteSkipEventHandler skipHandler)
		{
			Debug.Assert(objectStream != null);

			// Merge takes no folder option, because MergeOperation always pastes folders.
			var mergeOp = new MergeOperation(this, objectStream, progressHandler, conflictHandler, skipHandler);
			mergeOp.Execute();
		}
	}
}
