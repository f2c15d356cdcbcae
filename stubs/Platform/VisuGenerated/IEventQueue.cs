// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisuGenerated
{
    public interface IEventQueue
    {
        void PostEvent(uint dwTag, uint dwParam1, uint dwParam2, uint dwClientId, PELTELOR.ElreVia.VisuGenerated.IVisuStructSimpleRectangle rect, short[] additionalData, int size, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
    }
}
