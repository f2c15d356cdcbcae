using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>
    /// Formatter that simply serializes
    /// conflicting objects separeted by custom section headers.
    /// </summary>
    internal class SimpleConflictFormatter
    {
        #region [Private fields]

        private readonly object _leftHeader;
        private readonly object _baseHeader;
        private readonly object _rightHeader;
        private readonly object _footer;
        private readonly bool _bPrintEmptySections;

        #endregion

        #region [Constructor]

        /// <summary>
        /// Creates a new instance of the <see cref="SimpleConflictFormatter"/> class.
        /// </summary>
        /// <param name="leftHeader">
        /// Header to be used before all objects coming from the left sequences.
        /// </param>
        /// <param name="baseHeader">
        /// Header to be used before all objects coming from the base sequences.
        /// </param>
        /// <param name="rightHeader">
        /// Header to be used before all objects coming from the right sequences.
        /// </param>
        /// <param name="footer">
        /// Footer to be used after all objects coming from all sequences.
        /// </param>
        /// <param name="bPrintEmptySections">
        /// Indicate if empty section should be formatted or not.
        /// </param>
        public SimpleConflictFormatter(object leftHeader, object baseHeader, object rightHeader, object footer, bool bPrintEmptySections)
        {
            _leftHeader = leftHeader;
            _baseHeader = baseHeader;
            _rightHeader = rightHeader;
            _footer = footer;
            _bPrintEmptySections = bPrintEmptySections;
        }

        #endregion

        #region [Format]

        /// <summary>
        /// A section is skipped only when _bPrintEmptySections is false and its sequence is empty.
        /// Any() and the foreach each enumerate the sequence, so lazy sources are read twice and
        /// must yield the same items both times.
        /// </summary>
        internal IEnumerable<object> Format(IEnumerable<object> leftObjects, IEnumerable<object> baseObjects, IEnumerable<object> rightObjects)
		{
            // Nothing runs until the result is enumerated, and the left sequence is written out
            // before base and right are touched.
            bool bLEmpty = !_bPrintEmptySections && !leftObjects.Any();
            if (!bLEmpty)
            {
                yield return _leftHeader;
                foreach (object o in leftObjects)
                    yield return o;
            }
            bool bBEmpty = !_bPrintEmptySections && !baseObjects.Any();
            if (!bBEmpty)
            {
                yield return _baseHeader;
                foreach (object o in baseObjects)
                    yield return o;
            }
            bool bREmpty = !_bPrintEmptySections && !rightObjects.Any();
            if (!bREmpty)
            {
                yield return _rightHeader;
                foreach (object o in rightObjects)
                    yield return o;
            }
            // The footer follows only if a section was written; with _bPrintEmptySections true it
            // is always written, even for three empty sequences.
            if(!bLEmpty || !bBEmpty || !bREmpty)
                yield return _footer;
        }

        #endregion
    }
}
