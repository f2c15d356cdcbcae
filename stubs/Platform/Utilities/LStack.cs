// Stand-in for the platform's Utilities assembly: a plain generic stack.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
    public class LStack<T> : Stack<T>
    {
    }
}
