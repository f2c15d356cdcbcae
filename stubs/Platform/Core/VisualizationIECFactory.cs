// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class VisualizationIECFactory
    {
        public static PELTELOR.ElreVia.VisuGenerated.IVisualisationIEC CreateVisualization(PELTELOR.ElreVia.VisuGenerated.IVisualisationFactoryCreateArguments args)
        {
            throw new System.NotImplementedException();
        }

        public static PELTELOR.ElreVia.Core.IVisualisationDialogIEC CreateVisualizationDialog(PELTELOR.ElreVia.VisuGenerated.IVisualisationFactoryCreateArguments args)
        {
            throw new System.NotImplementedException();
        }
    }
}
