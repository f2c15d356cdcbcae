// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>
    /// An object factory whose wizard page and batch arguments convert into each other.
    /// </summary>
    public interface IObjectFactory2 : IObjectFactory
    {
        string[] CreateBatchArgumentsFromWizardPage(Control wizardPage);

        void AssignBatchArgumentsToWizardPage(Control wizardPage, string[] arguments);

        void ObjectCreated(int nProjectHandle, Guid guidObject, string[] arguments);
    }
}
