// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisuGenerated
{
    public interface IVisuGeneratedAssemblyObjectFactory
    {
        IVisuStructDialogOutputInfo CreateIVisuStructDialogOutputInfo(object param, IGlobalContext context);

        IVisuStructDialogOutputInfoList CreateIVisuStructDialogOutputInfoList(IGlobalContext context);

        IVisuStructSimpleRectangle CreateIVisuStructSimpleRectangle(IVisuStructPoint pointTl, IVisuStructPoint pointBr, IGlobalContext gc);

        IVisuStructPoint CreateIVisuStructPoint(short x, short y, IGlobalContext gc);

        IVisuStructFont CreateIVisuStructFont(short arg0, long arg1, long lStyleColor, IGlobalContext globalContext);
        IVisu_InternCommandParameters CreateIVisu_InternCommandParameters(object clientData, IGlobalContext globalContext);
    }
}
