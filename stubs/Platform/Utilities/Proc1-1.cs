// Stand-in for the platform's utilities: a procedure of one argument.
namespace PELTELOR.ElreVia.Utilities
{
    public delegate void Proc1<T>(T arg);
}
