// Stand-in for the platform's utilities: a function of two arguments.
namespace PELTELOR.ElreVia.Utilities
{
    public delegate TResult Fun2<T1, T2, TResult>(T1 arg1, T2 arg2);
}
