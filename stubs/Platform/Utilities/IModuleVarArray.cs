// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IModuleVarArray
    {
        string VarPath { get; }

        string InstanceName { get; }

        System.Collections.Generic.ICollection<string> Pragmas { get; }
    }
}
