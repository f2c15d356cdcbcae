// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.ConvertedIECCode;

namespace PELTELOR.ElreVia.VisuGenerated
{
    public interface IEventQueue
    {
        void PostEvent(uint dwTag, uint dwParam1, uint dwParam2, uint dwClientId, IVisuStructSimpleRectangle rect, short[] additionalData, int size, IGlobalContext globalContext);
    }
}
