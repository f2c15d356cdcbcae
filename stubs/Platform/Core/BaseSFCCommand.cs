// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class BaseSFCCommand
    {
        public virtual System.Drawing.Icon SmallIcon { get; set; }

        public virtual bool Enabled { get; set; }

        public virtual string Name { get; set; }

        public virtual bool IsVisible(bool bContextMenu) { throw new System.NotImplementedException(); }

        public PELTELOR.ElreVia.LanguageModelUtilities.IAPEnvironment APEnvironment { get; set; }
    }
}
