/*
 * General literal token that stores a type class, the source spelling and a parsed value; unlike
 * the integer variant, it puts no constraint on the value's type.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using System;

namespace PELTELOR.ElreVia.Composer
{
    public class MTokenLit : MToken, IMTokenLit
    {
        private TypeClass m_tc;
        private string m_stLitVal;
        private object m_val;

        public MTokenLit(ITokPos pos, TypeClass tc, string stLitVal, object val)
            : base(EMTokenType.LIT, pos)
        {
            // Only the value is required. The spelling may be null, and ToString then prints an
            // empty left side, e.g. "<Lit =1>".
            if (val == null)
                throw new ArgumentNullException("MTokenLit");

            m_tc = tc;
            m_stLitVal = stLitVal;
            m_val = val;
        }

        public TypeClass Class
        {
            get
            {
                return m_tc;
            }
        }

        public string LitValue
        {
            get { return m_stLitVal; }
        }

        public object Value
        {
            get { return m_val; }
        }

        public override string ToString()
        {
            return String.Format("<Lit {0}={1}>", LitValue, Value);
        }
    }
}
