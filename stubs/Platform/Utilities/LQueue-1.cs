// Stand-in for the platform's utilities: a first-in first-out queue.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
    public class LQueue<T> : Queue<T>
    {
        public LQueue()
        {
        }

        public LQueue(IEnumerable<T> items)
            : base(items)
        {
        }
    }
}
