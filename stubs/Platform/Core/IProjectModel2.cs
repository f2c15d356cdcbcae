// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.NavigatorControl;

namespace PELTELOR.ElreVia.Core
{
    public interface IProjectModel2 : IProjectModel
    {
        Guid[] EvaluateDataObject(System.Windows.Forms.IDataObject dataObject);

        void CustomizeDataObject(DataObject dataObject);
    }
}
