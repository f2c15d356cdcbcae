// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.Core
{
    public class BaseSFCCommand
    {
        public virtual Icon SmallIcon { get; set; }

        public virtual bool Enabled { get; set; }

        public virtual string Name { get; set; }

        public virtual bool IsVisible(bool bContextMenu) { throw new NotImplementedException(); }

        public PELTELOR.ElreVia.LanguageModelUtilities.IAPEnvironment APEnvironment { get; set; }
    }
}
