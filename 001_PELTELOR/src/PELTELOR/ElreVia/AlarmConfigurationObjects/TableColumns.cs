using System;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// The columns of a table of the alarm editors, one per value of the enum, in its order.
    /// </summary>
    internal sealed class TableColumns<T> where T : struct
    {
        private readonly T[] _columns = (T[])Enum.GetValues(typeof(T));

        public int Count
        {
            get { return _columns.Length; }
        }

        /// <summary>
        /// The index of the column, -1 for none.
        /// </summary>
        public int GetColumnIndex(T column)
        {
            return Array.IndexOf(_columns, column);
        }
    }
}
