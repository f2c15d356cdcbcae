// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls
{
    public class AbstractInstaller
    {
        public virtual bool Execute(string stAction) { throw new System.NotImplementedException(); }

        public PELTELOR.ElreVia.PackageManagement.IPackageInstallationContext _context { get; set; }

        public object _database { get; set; }

        public object _itemExecutor { get; set; }

        public object GetItemKindText(PELTELOR.ElreVia.Utilities.IItem item)
        {
            throw new System.NotImplementedException();
        }

        protected AbstractInstaller(PELTELOR.ElreVia.PackageManagement.IPackageInstallationContext7 context, PELTELOR.ElreVia.Utilities.AbstractItemExecutor itemExecutor, object database)
        {
        }
        public int? GetReferenceCount(PELTELOR.ElreVia.Utilities.IItem item)
        {
            throw new System.NotImplementedException();
        }
    }
}
