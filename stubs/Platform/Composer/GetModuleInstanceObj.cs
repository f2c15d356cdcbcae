// Stand-in for the platform's composer interfaces: the module instance editor hands its sub-editors
// this getter (the object read-only, or writable when bToModify).
namespace PELTELOR.ElreVia.Composer
{
    public delegate IModuleInstanceObject GetModuleInstanceObj(bool bToModify);
}
