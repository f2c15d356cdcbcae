// Stand-in for the platform's utilities: an action of two arguments.
namespace PELTELOR.ElreVia.Utilities
{
    public delegate void Proc2<T1, T2>(T1 arg1, T2 arg2);
}
