// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Application
{
    public interface ICFCParameterImplementationObject
    {
        IParameterManager ParameterManager { get; }

        object Find(long elementId);
    }
}
