/*
 * Produces a lazily enumerated stream: for each rejected hunk a rejection header and its items,
 * with a section header whenever the DiffState changes, then a merged content header if any hunk
 * was seen, and finally the merged sequence.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProjectCompare
{
    ///<summary>Formats rejected hunks, each change run preceded by a section header, followed by the merged content.</summary>
	internal class SimpleRejectedHunkFormatter
	{
		private object rejectionHeader;
		private object equalHeader;
		private object deletionHeader;
		private object insertionHeader;
		private object mergedContentHeader;

		public SimpleRejectedHunkFormatter(object rejectionHeader, object equalHeader, object deletionHeader, object insertionHeader, object mergedContentHeader)
		{
			this.rejectionHeader = rejectionHeader;
			this.equalHeader = equalHeader;
			this.deletionHeader = deletionHeader;
			this.insertionHeader = insertionHeader;
			this.mergedContentHeader = mergedContentHeader;
		}

        internal IEnumerable<object> Format(IEnumerable<IDiffItem> mergedSequence, IEnumerable<IEnumerable<IDiffItem>> rejectedHunks)
		{
			bool bRejected = false;
			foreach(var hunk in rejectedHunks)
			{
                yield return rejectionHeader;
                // Null differs from every state, so the first item of each hunk always gets a
                // header.
                DiffState? lastState = null;
				foreach (var obj in hunk)
				{
					if (obj.DiffState != lastState)
					{
						switch (obj.DiffState)
						{
							case DiffState.Equal: yield return equalHeader; break;
							case DiffState.Insertion: yield return insertionHeader; break;
                            case DiffState.Deletion: yield return deletionHeader; break;
							// Because this is an iterator, an unknown state throws only when
							// enumeration reaches that item, after earlier output has been
							// yielded.
							default: throw new InvalidOperationException("Invalid DiffState + " + obj.DiffState);
						}
						lastState = obj.DiffState;
					}
					yield return obj;
				}
                // Set even for an empty hunk, so the merged content header follows whenever
                // rejectedHunks has at least one entry.
                bRejected = true;

			}
            if (bRejected)
                yield return mergedContentHeader;
            
            
			foreach(var obj in mergedSequence)
				yield return obj;
		}
    }
}
