// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.VisuGenerated;

namespace PELTELOR.ElreVia.Core
{
    public class VisualizationIECFactory
    {
        public static IVisualisationIEC CreateVisualization(IVisualisationFactoryCreateArguments args)
        {
            throw new NotImplementedException();
        }

        public static IVisualisationDialogIEC CreateVisualizationDialog(IVisualisationFactoryCreateArguments args)
        {
            throw new NotImplementedException();
        }
    }
}
