/*
 * Integer literal token that keeps the type class, the source spelling and the parsed value. The
 * value is boxed as long for signed classes or ulong for unsigned ones, and typed accessors expose
 * it.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
    public class MTokenIntLit : MToken, IMTokenIntLit
    {
        private TypeClass m_tc;
        private string m_stLitVal;
        private object m_val;

        public MTokenIntLit(ITokPos pos, TypeClass tc, string stLitVal, object val)
            : base(EMTokenType.LIT, pos)
        {
            if (val == null || stLitVal == null)
                throw new ArgumentNullException("MTokenIntLit");
            // Reads as (signed and not long) or (unsigned and not ulong); a type class that is
            // neither signed nor unsigned integral accepts a value of any type.
            if (TypeH.IsSignedIntegral(tc) && !(val is long) ||
                TypeH.IsUnsignedIntegral(tc) && !(val is ulong))
                throw new ArgumentException("MTokenIntLit");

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

        /// <summary>
        /// Decided by the boxed value's runtime type, not by the type class.
        /// </summary>
        public bool IsSigned
        {
            get { return m_val is long; }
        }

        public long SignedValue
        {
            get
            {
                if (!IsSigned)
                    throw new InvalidOperationException("MTokenIntLit");

                return (long)m_val;
            }
        }

        /// <summary>
        /// Throws when the value is a long. For any other value the cast unboxes to ulong, so a
        /// boxed value of some other type throws InvalidCastException.
        /// </summary>
        public ulong UnsignedValue
        {
            get
            {
                if (IsSigned)
                    throw new InvalidOperationException("MTokenIntLit");

                return (ulong)m_val;
            }
        }

        public override string ToString()
        {
            return String.Format("<IntLit {0} : {1}>", m_val, Class);
        }
    }
}
