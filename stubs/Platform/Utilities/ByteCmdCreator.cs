// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Utilities
{
    public class ByteCmdCreator
    {
        public ByteCmdCreator(int arg0, int m_iPointerSizeBytes, Version m_vRTI, ByteOrder m_byteOrderTarget, bool m_bNewVFTable)
        {
        }
        public IList<byte> ByteCode { get; set; }
    }
}
