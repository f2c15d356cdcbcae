// Stand-in for the platform's compiler: the breakpoints of a POU in the order the code generator set them.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    /// <summary>
    /// Keeps the breakpoints in the order they were added. The offset and source lookups return the
    /// first match or null, and the step-out lookup always yields null.
    /// </summary>
    public class BreakpointList : IBreakpointList2
    {
        readonly List<IBreakpoint> _breakpoints = new List<IBreakpoint>();

        public void Add(IBreakpoint breakpoint)
        {
            _breakpoints.Add(breakpoint);
        }

        public int Count
        {
            get { return _breakpoints.Count; }
        }

        public IBreakpoint this[int nIndex]
        {
            get { return _breakpoints[nIndex]; }
        }

        public IBreakpoint First
        {
            get { return _breakpoints.FirstOrDefault(); }
        }

        public IBreakpoint GetByCodePosition(int nOffset)
        {
            return _breakpoints.FirstOrDefault(bp => bp.Offset == nOffset);
        }

        /// <summary>The breakpoint of the expression at the position, or whose text (on the same line) holds it.</summary>
        public IBreakpoint FindBySourcePosition(object position)
        {
            return _breakpoints.OfType<Breakpoint>().FirstOrDefault(bp => bp.Expression != null && (Equals(bp.Expression.Position, position) || Holds(bp.Expression.Position, position as ISourcePosition)));
        }

        static bool Holds(ISourcePosition at, ISourcePosition position)
        {
            return at != null && position != null && at.ObjectGuid == position.ObjectGuid && at.Position == position.Position
                && position.PositionOffset >= at.PositionOffset && position.PositionOffset < at.PositionOffset + at.Length;
        }

        public IBreakpoint GetByStepOutPosition(int nCodeOffset, ref IStepInPosition stepInPosition)
        {
            stepInPosition = null;
            return null;
        }

        public IEnumerator<IBreakpoint> GetEnumerator()
        {
            return _breakpoints.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
