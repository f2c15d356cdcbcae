// Stand-in for the platform's utilities: a function of one argument.
namespace PELTELOR.ElreVia.Utilities
{
    public delegate TResult Fun1<T, TResult>(T arg);
}
