/*
 * Tracks one XMM register by number with a usage counter that Allocate raises and Free lowers, so
 * repeated allocations nest. Used is true only while the counter is above zero. EverUsed records
 * any Allocate or Free since construction or Reset, and Reset clears both.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;




namespace PELTELOR.ElreVia.Code386 {
    public class XMMRegister
    {

        #region fields

        /// <summary>
        /// Nesting depth: two Allocate calls and one Free leave 1, so Used stays true.
        /// </summary>
        int                 m_nUsage;
        bool                m_bEverUsed;
        byte                m_byRegisterNumber = 0xff;

        #endregion fields

        #region construction

        public XMMRegister (byte byRegisterNumber)
        {
            m_byRegisterNumber          = byRegisterNumber;
            m_nUsage                    = 0;
            m_bEverUsed                 = false;
        }

        #endregion construction

        
        #region methods

        public void Reset()
        {
            m_nUsage        = 0;
            m_bEverUsed     = false;
        }

        #endregion methods

        #region properties

        public byte Num
        {
            get
            {
                return m_byRegisterNumber;
            }
        }

        public void Allocate()
        {
            m_nUsage++;
            m_bEverUsed = true;
        }

        /// <summary>
        /// Free does not stop at zero: an unmatched call makes the counter negative, and Used then
        /// reads false.
        /// </summary>
        public void Free()
        {
            m_nUsage--;
            // Free also sets the flag, so freeing alone is enough to mark the register as ever
            // used.
            m_bEverUsed = true;
        }

        public bool Used
        {
            get
            {
                return m_nUsage > 0;
            }
        }

        public int Usage
        {
            get
            {
                return m_nUsage;
            }
        }

        public bool EverUsed
        {
            get
            {
                return m_bEverUsed;
            }
        }

        #endregion properties
    }
}
