/*
 * Orders IDataLocation values: nulls first, then by Area, then by Offset, then by bit. Compare
 * handles the null, area and offset steps and hands remaining ties to CompareBit unless IgnoreBit
 * was set in the constructor. The public constants supply the -1, 0 and 1 results for the null and
 * non-bit cases.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace CodeBase.Comparers
{
    public class DataLocationComparer : IComparer<IDataLocation>
    {
        public DataLocationComparer() : this(false) { }

        public DataLocationComparer(bool ignoreBit)
        {
            IgnoreBit = ignoreBit;
        }

        public bool IgnoreBit { get; }

        /// <summary>
        /// Example: same Area and Offset, with x a bit location (BitNr 3) and y not a bit location,
        /// gives 1, so x sorts after y; with IgnoreBit set they compare equal.
        /// </summary>
        public int Compare(IDataLocation x, IDataLocation y)
        {
            bool xIsNull = (x == null);
            bool yIsNull = (y == null);

            if (xIsNull && yIsNull)
                return XIsEqualToY;

            if (xIsNull)
                return XIsLessThanY;

            if (yIsNull)
                return XIsGreaterThanY;


            int areaComparisonResult = x.Area.CompareTo(y.Area);
            if (areaComparisonResult != 0)
                return areaComparisonResult;

            int offsetComparisonResult = x.Offset.CompareTo(y.Offset);
            if (offsetComparisonResult != 0)
                return offsetComparisonResult;

            if (IgnoreBit)
                return XIsEqualToY;

            return CompareBit(x, y);
        }


        /// <summary>
        /// Non-bit locations sort before bit locations at the same offset; two bit locations are
        /// ordered by BitNr.
        /// </summary>
        private int CompareBit(IDataLocation x, IDataLocation y)
        {
            bool xIsNotBit = !x.IsBitLocation;
            bool yIsNotBit = !y.IsBitLocation;

            if (xIsNotBit && yIsNotBit)
                return XIsEqualToY;

            if (xIsNotBit)
                return XIsLessThanY;

            if (yIsNotBit)
                return XIsGreaterThanY;

            return x.BitNr.CompareTo(y.BitNr);
        }

        public const int XIsEqualToY = 0;
        public const int XIsLessThanY = -1;
        public const int XIsGreaterThanY = 1;
    }
}
