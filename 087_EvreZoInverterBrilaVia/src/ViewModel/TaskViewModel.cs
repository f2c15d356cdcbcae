// The wizard's first page: the tasks to choose from. Choosing one gives the wizard its pages.
using System;
using System.Collections.ObjectModel;
using EvreZo.Inverter.BrilaVia.Interfaces;

namespace EvreZo.Inverter.BrilaVia.ViewModel
{
    public class TaskViewModel : ViewModelBaseWizardManagerEvents, IViewModel, ILocalizable
    {
        /// <summary>
        /// The task page stands alone: true as isPage, no parent task and no id.
        /// </summary>
        public TaskViewModel(IWizardManager wizardManager) : base(wizardManager, true)
        {
            wizardManager.OnTaskChanged += WizardManager_OnTaskChanged;
            // Validity is set at construction because a task may already be selected when the page
            // is created.
            SetPageValidityState(wizardManager.SelectedTask != null);
        }

        public ObservableCollection<ITask> Tasks => wizardManager.Tasks;

        public ITask SelectedTask
        {
            get { return wizardManager.SelectedTask; }
            // The setter only passes the task on; validity and the binding are updated by the
            // OnTaskChanged handler once the manager raises it.
            set { wizardManager.SelectedTask = value; }
        }

        public override void Dispose()
        {
            wizardManager.OnTaskChanged -= WizardManager_OnTaskChanged;
            base.Dispose();
        }

        private void WizardManager_OnTaskChanged(object sender, EventArgs e)
        {
            // With no task selected (null) the page cannot be left.
            SetPageValidityState(wizardManager.SelectedTask != null);
            OnPropertyChanged("SelectedTask");
        }
    }
}
