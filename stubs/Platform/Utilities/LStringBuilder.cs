// Stand-in for the platform's Utilities assembly: a string builder.
using System.Text;

namespace PELTELOR.ElreVia.Utilities
{
    public class LStringBuilder
    {
        readonly StringBuilder _sb;

        public LStringBuilder() { _sb = new StringBuilder(); }
        public LStringBuilder(int capacity) { _sb = new StringBuilder(capacity); }
        public LStringBuilder(string value) { _sb = new StringBuilder(value); }

        public int Length
        {
            get { return _sb.Length; }
            set { _sb.Length = value; }
        }

        public char this[int index]
        {
            get { return _sb[index]; }
            set { _sb[index] = value; }
        }

        public LStringBuilder Append(string value) { _sb.Append(value); return this; }
        public LStringBuilder Append(char value) { _sb.Append(value); return this; }
        public LStringBuilder Append(char value, int repeatCount) { _sb.Append(value, repeatCount); return this; }
        public LStringBuilder Append(object value) { _sb.Append(value); return this; }
        public LStringBuilder AppendLine() { _sb.AppendLine(); return this; }
        public LStringBuilder AppendLine(string value) { _sb.AppendLine(value); return this; }
        public LStringBuilder AppendFormat(string format, params object[] args) { _sb.AppendFormat(format, args); return this; }
        public LStringBuilder Insert(int index, string value) { _sb.Insert(index, value); return this; }
        public LStringBuilder Remove(int startIndex, int length) { _sb.Remove(startIndex, length); return this; }
        public LStringBuilder Replace(string oldValue, string newValue) { _sb.Replace(oldValue, newValue); return this; }
        public LStringBuilder Clear() { _sb.Clear(); return this; }

        public override string ToString() { return _sb.ToString(); }
    }
}
