/*
 * Error token that carries a message alongside its position; its type is always ERROR.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
    public class MTokenError : MToken, IMTokenError
    {
        private string m_stMsg;

        /// <summary>
        /// A null message is rejected; the position is not checked here.
        /// </summary>
        public MTokenError(string stMsg, ITokPos pos)
            : base(EMTokenType.ERROR, pos)
        {
            if (stMsg == null)
                throw new ArgumentNullException("MTokenError");

            m_stMsg = stMsg;
        }

        public string Message
        {
            get { return m_stMsg; }
        }

        public override string ToString()
        {
            return String.Format("<ERROR '{0}'>", Message);
        }
    }
}
