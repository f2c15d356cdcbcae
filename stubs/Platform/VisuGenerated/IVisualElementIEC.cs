// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisuGenerated
{
    public interface IVisualElementIEC
    {
        void Paint(long lPaintFlags, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);

        void Update(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);

        void SetClientData(PELTELOR.ElreVia.VisuGenerated.IVisuStructClientData clientData, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);

        void SetStaticState(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);

        void Initialize(PELTELOR.ElreVia.VisuGenerated.IVisualisationIEC parentVisu, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
    }
}
