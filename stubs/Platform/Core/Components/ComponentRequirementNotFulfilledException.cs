// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class ComponentRequirementNotFulfilledException : System.Exception
    {
        public ComponentRequirementNotFulfilledException() { }

        public ComponentRequirementNotFulfilledException(string message) : base(message) { }

        public ComponentRequirementNotFulfilledException(string message, System.Exception innerException) : base(message, innerException) { }
        public virtual int RequiredBy { get; set; }

        public virtual int Deselected { get; set; }

        public virtual PELTELOR.ElreVia.PackageManagement.IPackageInstallationContext Context { get; set; }
    }
}
