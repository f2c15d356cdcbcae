// Stand-in for the platform's arbitrary precision integer (over System.Numerics.BigInteger).
using System.Numerics;

namespace PELTELOR.ElreVia.Core
{
    public class Int
    {
        private readonly BigInteger _value;

        public Int(BigInteger value)
        {
            _value = value;
        }

        public BigInteger Value { get { return _value; } }

        /// <summary>The integer that the decimal literal st (an optional sign and digits) writes.</summary>
        public static Int ParseLiteral(string st)
        {
            return new Int(BigInteger.Parse(st.Trim(), System.Globalization.CultureInfo.InvariantCulture));
        }

        public override string ToString()
        {
            return _value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
