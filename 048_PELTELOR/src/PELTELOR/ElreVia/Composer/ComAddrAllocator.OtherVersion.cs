/*
 * Hands out consecutive unsigned communication addresses, starting from the value passed to the
 * constructor. Each Allocate call returns the current value and then advances it by one, so a
 * start of 5 yields 5, 6, 7 in turn.
 */
using System.CodeDom.Compiler;

using PELTELOR.ElreVia.Core.Archive;
using System.Xml.Schema;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.EditorExtension;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Settings;
using PELTELOR.ElreVia.Core.DocWin;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.XMLSerializerUtil;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.STObject;

using PELTELOR.Extension3.ElreVia.Composer.Core;

namespace PELTELOR.ElreVia.Composer
{
    class ComAddrAllocator : IComAddrAllocator
    {
        /// <summary>
        /// Der als nächstes zugewiesene Wert. ACHTUNG: Sinnvoll initialisieren!
        /// </summary>
        uint m_uiCur;

        public ComAddrAllocator(uint uiStart)
        {
            m_uiCur = uiStart;
        }

        /// <summary>
        /// The value is read before the increment; at uint.MaxValue, in an unchecked context, the
        /// next value wraps to 0.
        /// </summary>
        public uint Allocate()
        {
            uint uiResult = m_uiCur;
            m_uiCur++;
            return uiResult;
        }
    }
}
