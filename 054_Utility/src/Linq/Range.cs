namespace Utility.Linq
{
    /// <summary>
    /// A range of bytes (or other units): its start and its size.
    /// </summary>
    public class Range
    {
        public Range(int offset, int size)
        {
            Offset = offset;
            Size = size;
        }

        public int Offset { get; private set; }

        public int Size { get; private set; }

        /// <summary>The first unit after the range.</summary>
        public int End
        {
            get { return Offset + Size; }
        }

        /// <summary>Two ranges intersect when they share at least one unit.</summary>
        public bool Intersects(Range other)
        {
            return Offset < other.End && other.Offset < End;
        }
    }
}
