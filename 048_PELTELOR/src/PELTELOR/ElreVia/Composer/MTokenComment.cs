/*
 * Comment token that keeps the whole input string and cuts its text out on demand from the span in
 * its position.
 */
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
    public class MTokenComment : MToken, IMTokenComment
    {
        private string m_stIn;

        /// <summary>
        /// pos must be non-null, since its span is checked here. The span must have positive length
        /// and end within stIn: in a 6-character input, offset 1 with length 5 is accepted, while
        /// length 6 is rejected.
        /// </summary>
        public MTokenComment(ITokPos pos, string stIn, EMTokenType type): base(type, pos)
        {
            if (stIn == null)
                throw new ArgumentNullException("MTokenComment");
            if (Pos.Length <= 0 || Pos.StartOffset + Pos.Length > stIn.Length)
                throw new ArgumentException("MTokenComment");

            m_stIn = stIn;
        }

        public string Comment
        {
            get { return m_stIn.Substring(Pos.StartOffset, Pos.Length); }
        }

        public override string ToString()
        {
            return String.Format("<ID {0}>", Comment);
        }
    }
}
