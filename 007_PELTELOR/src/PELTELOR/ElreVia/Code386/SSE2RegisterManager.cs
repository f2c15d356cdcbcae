using System.Collections.Generic;

namespace PELTELOR.ElreVia.Code386
{
    /// <summary>
    /// Class that allows alloc/dealloc of individual XMM Registers
    /// </summary>
    /// <example>
    /// If a general method requires more registers than others, it must be designed such that it
    /// needs only a fixed number > 0, and calls this fixed number nSaveRegisters.
    /// To save registers, it may either decide to allocate the first nSaveRegisters free registers
    /// when needed and free them when not needed, or allocate them on entry und free them on exit.
    /// If then other registers are used, theis allocation strategy avoids saving more registers than
    /// actually have been used.
    /// </example>
    internal class SSE2Registermanager
    {
        #region fields

        Code386                 m_codegenerator;
        List<XMMRegister>       m_alRegisters;

        #endregion fields

        #region construction
        /// <summary>
        /// Creates XMM0 to XMM7 with numbers equal to their index, so Registers[i].Num is always i.
        /// </summary>
        public SSE2Registermanager(Code386 codegenerator)
        {
            m_codegenerator     = codegenerator;
            m_alRegisters       = new List<XMMRegister>();

            for (int i = 0, nRegisterCount = 8; i < nRegisterCount; i++)
            {
                m_alRegisters.Add(new XMMRegister((byte) i));
            }

        }

        #endregion construction

        #region methods

        public void Reset()
        {
            foreach (XMMRegister xmm in m_alRegisters)
            {
                xmm.Reset();
            }
        }

        /// <summary>
        /// Returns true only if every count is exactly zero, so a register freed one time too many
        /// (count -1) also fails.
        /// </summary>
        public bool CheckState()
        {
            foreach (XMMRegister xmm in m_alRegisters)
            {
                if (xmm.Usage != 0)
                {
                    return false;
                }
            }
            
            return true;
        }

        /// <summary>
        /// Always hands out the lowest-numbered free register, so the registers in use stay packed
        /// at the low end and EverUsed marks as few as possible.
        /// </summary>
        public XMMRegister AllocateRegister()
        {
            foreach (XMMRegister xmm in m_alRegisters)
            {
                if (!xmm.Used)
                {
                    xmm.Allocate();
                    return xmm;
                }
            }
            
            // With all eight registers taken this asserts and then returns XMM0, which is still in
            // use, and bumps its count again.
            m_codegenerator.DebugAssert(false, "Expression too complex: Use temporary results!");
            return m_alRegisters[0];
        }

        /// <summary>
        /// The assert fires when the register was allocated more than once, because one Free leaves
        /// a positive count.
        /// </summary>
        public void FreeRegister(XMMRegister Reg)
        {
            Reg.Free();
            m_codegenerator.DebugAssert(!Reg.Used, "Internal error: Register not freed");
        }

        #endregion methods

        #region properties

        public List<XMMRegister> Registers
        {
            get
            {
                return m_alRegisters;
            }
        }

        /// <summary>
        /// Counts only registers that are in use right now, not ones that were ever used.
        /// </summary>
        public int UsedRegisterCount
        {
            get
            {
                int nRegCount   = 0;
                foreach (XMMRegister xmm in m_alRegisters)
                {
                    if (xmm.Used)
                    {
                        nRegCount++;
                    }
                }
                return nRegCount;
            }
        }

        #endregion properties

    }
}
