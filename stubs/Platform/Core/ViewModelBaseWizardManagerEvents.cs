// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class ViewModelBaseWizardManagerEvents
    {
        public virtual void Dispose() { }

        public virtual void LeavingPage() { }

        public virtual bool OkToLeavePage() { throw new NotImplementedException(); }

        public virtual void EnteringPage() { }

        public object wizardManager { get; set; }

        public ISciChart SciChart { get; set; }

        public object Name { get; set; }

        public bool Connected { get; set; }

        public bool LengthyTaskInProgress { get; set; }

        public bool NotConnected { get; set; }

        public void OnPropertyChanged(string arg0)
        {
            throw new NotImplementedException();
        }

        protected ViewModelBaseWizardManagerEvents(object wizard, bool arg1)
        {
        }

        public void SetPageValidityState(bool arg0)
        {
            throw new NotImplementedException();
        }

        protected ViewModelBaseWizardManagerEvents(object wizardManager, ITask parent, int id)
        {
        }
    }
}
