// Base of the drive tool's wizard pages: the page of a task, its validity, and the connection
// state of the wizard manager (its login and logout are passed on as property changes).
using System;
using System.Collections.ObjectModel;
using EvreZo.Common;
using EvreZo.Inverter.BrilaVia.Interfaces;
using Seldelio.Common.Constants;

namespace EvreZo.Inverter.BrilaVia.ViewModel
{
    public abstract class ViewModelBaseWizardManagerEvents : CommandMenuVM
    {
        private bool lengthyTaskInProgress;

        /// <summary>
        /// Pages that stand alone use this constructor directly, so their Parent stays null and Id
        /// stays 0.
        /// </summary>
        protected ViewModelBaseWizardManagerEvents(IWizardManager wizardManager, bool isPage)
            : base(wizardManager)
        {
            IsPage = isPage;
            // Login and logout share one handler, since either one changes both Connected and
            // NotConnected.
            wizardManager.OnLogin += WizardManager_ConnectionChanged;
            wizardManager.OnLogout += WizardManager_ConnectionChanged;
        }

        /// <summary>
        /// This constructor is for the pages of a task: always a page, with the task it belongs to
        /// and its id within that task.
        /// </summary>
        protected ViewModelBaseWizardManagerEvents(IWizardManager wizardManager, ITask parent, int id)
            : this(wizardManager, true)
        {
            Parent = parent;
            Id = id;
        }

        public int Id { get; private set; }
        public bool IsPage { get; private set; }
        public ITask Parent { get; private set; }
        /// <summary>
        /// Set only through SetPageValidityState, and false until a page first sets it.
        /// </summary>
        public bool IsPageValid { get; private set; }

        public bool Connected => wizardManager.Connected;
        public bool NotConnected => !Connected;

        public bool LengthyTaskInProgress
        {
            get { return lengthyTaskInProgress; }
            set
            {
                lengthyTaskInProgress = value;
                OnPropertyChanged("LengthyTaskInProgress");
            }
        }

        /// <summary>
        /// Subclasses call this whenever a condition for leaving the page may have changed, so the
        /// view sees IsPageValid follow at once.
        /// </summary>
        public void SetPageValidityState(bool valid)
        {
            IsPageValid = valid;
            OnPropertyChanged("IsPageValid");
        }

        /// <summary>
        /// Adds the selected drive's parameter of the tag to the list when the drive has it.
        /// </summary>
        protected IDataElementNode AddParameterIfPresent(ObservableCollection<IDataElementNode> parameters, Tag tag)
        {
            // The tag is looked up by its number. A tag the drive lacks gives null, so nothing is
            // added, and the null is returned for the caller to test.
            IDataElementNode node = wizardManager.ParameterSetProvider.GetDataElement((long)tag);
            if (node != null)
            {
                parameters.Add(node);
            }
            return node;
        }

        /// <summary>
        /// These are hooks for the wizard; by default they do nothing and let the page be left at
        /// any time.
        /// </summary>
        public virtual void EnteringPage()
        {
        }

        public virtual void LeavingPage()
        {
        }

        public virtual bool OkToLeavePage()
        {
            return true;
        }

        public override void Dispose()
        {
            // Undoes the constructor's subscriptions before the base disposes.
            wizardManager.OnLogin -= WizardManager_ConnectionChanged;
            wizardManager.OnLogout -= WizardManager_ConnectionChanged;
            base.Dispose();
        }

        private void WizardManager_ConnectionChanged(object sender, EventArgs e)
        {
            OnPropertyChanged("Connected");
            OnPropertyChanged("NotConnected");
        }
    }
}
