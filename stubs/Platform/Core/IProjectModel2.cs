// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IProjectModel2 : PELTELOR.ElreVia.NavigatorControl.IProjectModel
    {
        System.Guid[] EvaluateDataObject(System.Windows.Forms.IDataObject dataObject);

        void CustomizeDataObject(System.Windows.Forms.DataObject dataObject);
    }
}
