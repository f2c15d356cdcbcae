// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class GenericCellTreeTableViewCellData
    {
        public virtual int CompareTo(object obj) { throw new System.NotImplementedException(); }

        public virtual PELTELOR.ElreVia.Controls.Controls.GenericCellDataType Type { get; set; }

        public PELTELOR.ElreVia.LanguageModelUtilities.IAPEnvironment APEnvironment { get; set; }
    }
}
