// Stand-in for the platform's utilities: a procedure without arguments.
namespace PELTELOR.ElreVia.Utilities
{
    public delegate void Proc0();
}
