// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisuGenerated
{
    public interface IVisuGeneratedAssemblyObjectFactory
    {
        PELTELOR.ElreVia.Core.IVisuStructDialogOutputInfo CreateIVisuStructDialogOutputInfo(object param, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext context);

        PELTELOR.ElreVia.Core.IVisuStructDialogOutputInfoList CreateIVisuStructDialogOutputInfoList(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext context);

        PELTELOR.ElreVia.VisuGenerated.IVisuStructSimpleRectangle CreateIVisuStructSimpleRectangle(PELTELOR.ElreVia.VisuGenerated.IVisuStructPoint pointTl, PELTELOR.ElreVia.VisuGenerated.IVisuStructPoint pointBr, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext gc);

        PELTELOR.ElreVia.VisuGenerated.IVisuStructPoint CreateIVisuStructPoint(short arg0, short arg1, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext gc);

        PELTELOR.ElreVia.VisuGenerated.IVisuStructFont CreateIVisuStructFont(short arg0, long arg1, long lStyleColor, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
        PELTELOR.ElreVia.VisuGenerated.IVisu_InternCommandParameters CreateIVisu_InternCommandParameters(object clientData, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext);
    }
}
