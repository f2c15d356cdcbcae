// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IInputCodeGenerationData
    {
        long BasePosition { get; }

        IElement Element { get; }
    }
}
