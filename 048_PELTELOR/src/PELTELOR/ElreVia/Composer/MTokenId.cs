/*
 * Identifier token whose name is the slice of the kept input string given by its position.
 */
using PELTELOR.ElreVia.Utilities;
using System;

namespace PELTELOR.ElreVia.Composer
{
    public class MTokenId : MToken, IMTokenId
    {
        private string m_stIn;

        public MTokenId(ITokPos pos, string stIn)
            : base(EMTokenType.ID, pos)
        {
            if (stIn == null)
                throw new ArgumentNullException("MTokenId");
            // For input "ab", offset 0 with length 2 passes, while offset 1 with length 2 would
            // end at 3 and throws.
            if (Pos.Length <= 0 || Pos.StartOffset + Pos.Length > stIn.Length)
                throw new ArgumentException("MTokenId");

            m_stIn = stIn;
        }

        public string Name
        {
            // Substring runs on every access, so each read builds a new string.
            get { return m_stIn.Substring(Pos.StartOffset, Pos.Length); }
        }

        public override string ToString()
        {
            return String.Format("<ID {0}>", Name);
        }
    }
}
