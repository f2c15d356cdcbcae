// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.ConvertedIECCode;

namespace PELTELOR.ElreVia.VisuGenerated
{
    public interface IVisualElementIEC
    {
        void Paint(long lPaintFlags, IGlobalContext globalContext);

        void Update(IGlobalContext globalContext);

        void SetClientData(IVisuStructClientData clientData, IGlobalContext globalContext);

        void SetStaticState(IGlobalContext globalContext);

        void Initialize(IVisualisationIEC parentVisu, IGlobalContext globalContext);
    }
}
