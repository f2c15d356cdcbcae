// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.PackageManagement;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Controls
{
    public class AbstractInstaller
    {
        public virtual bool Execute(string stAction) { throw new NotImplementedException(); }

        public IPackageInstallationContext _context { get; set; }

        public object _database { get; set; }

        public object _itemExecutor { get; set; }

        public object GetItemKindText(IItem item)
        {
            throw new NotImplementedException();
        }

        protected AbstractInstaller(IPackageInstallationContext7 context, AbstractItemExecutor itemExecutor, object database)
        {
        }
        public int? GetReferenceCount(IItem item)
        {
            throw new NotImplementedException();
        }
    }
}
