// Stand-in for the platform's utilities: a function without arguments.
namespace PELTELOR.ElreVia.Utilities
{
    public delegate TResult Fun0<TResult>();
}
