/*
 * Operator token that keeps the whole input and exposes both the operator slice and the full
 * string.
 */
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
    public class MTokenOp : MToken, IMTokenOp
    {
        private string m_stIn;

        public MTokenOp(ITokPos pos, string stIn)
            : base(EMTokenType.OP, pos)
        {
            if (stIn == null)
                throw new ArgumentNullException("MTokenOp");
            if (Pos.Length <= 0 || Pos.StartOffset + Pos.Length > stIn.Length)
                throw new ArgumentException("MTokenOp");

            m_stIn = stIn;
        }

        /// <summary>
        /// The operator is the span at the token's position: offset 2 with length 2 in "a :=b"
        /// gives ":=".
        /// </summary>
        public string Operator
        {
            get { return m_stIn.Substring(Pos.StartOffset, Pos.Length); }
        }

        public override string ToString()
        {
            return String.Format("<OP {0}>", Operator);
        }

        /// <summary>
        /// Returns the complete input passed to the constructor, not just the operator.
        /// </summary>
        public string WholeString
        {
            get { return m_stIn; }
        }
    }
}
