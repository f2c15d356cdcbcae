/*
 * Backs a wizard page with two commands: saving the current project through the wizard manager,
 * and exporting an EDS file. Entering the page subscribes to the manager's project-saved event and
 * reads the comms-required data element to decide whether EDS export is enabled. Leaving the page
 * removes that subscription. SaveStatus reports the result stored by the last Save and is
 * re-raised whenever the project-saved event fires.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Input;
using EvreZo.Common;
using EvreZo.Inverter.BrilaVia.Interfaces;
using EvreZo.Inverter.BrilaVia.ViewModel.Command;
using Seldelio.Common.Localisation;
using Constants = Seldelio.Common.Constants;
using Path = System.IO.Path;

namespace EvreZo.Inverter.BrilaVia.ViewModel
{
    class SaveViewModel : ViewModelBaseWizardManagerEvents, IViewModel, ILocalizable
    {
        private RelayCommand saveCommand;
        private RelayCommand saveEdsCommand;

        public string SaveStatus
        {
            get
            {
                // Only a true result from the last Save shows the success text; a null or false
                // result falls through to NotSaved.
                if (saveOK.HasValue && saveOK.Value)
                    return Strings.SaveOK + " " + wizardManager.CurrentProject;

                return Strings.NotSaved;
            }
        }

        private bool saving = false;

        private string filename;
        private bool? saveOK = false;

        bool canFitted = false;

        public SaveViewModel(IWizardManager wizardManager, ITask parent, int id) : base(wizardManager, parent, id)
        {
        }

        void WizardManager_OnProjectSaved(object sender, EventArgs e)
        {
            // Tells bound views to re-read SaveStatus after the manager reports a save.
            OnPropertyChanged("SaveStatus");
        }

        public ICommand SaveCommand
        {
            get
            {
                // The command is created on first access and the same instance is returned
                // afterwards.
                if (saveCommand == null)
                    saveCommand = new RelayCommand(() => Save(), () => CanSave);

                return saveCommand;
            }
        }

        public override void EnteringPage()
        {
            wizardManager.OnProjectSaved += WizardManager_OnProjectSaved;

            var canopen = wizardManager.ParameterSetProvider.GetDataElement((long) Constants.Tag.CommsRequired);

            // The comparison ignores case, so "canopen" also enables export; a missing element
            // disables it.
            if (canopen != null && canopen.Value.ToString().ToUpperInvariant() == "CANOPEN")
            {
                canFitted = true;
            }
            else
            {
                // canFitted is reset on every visit, so a value from an earlier visit does not
                // carry over.
                canFitted = false;
            }


            base.EnteringPage();
        }

        public override void LeavingPage()
        {
            // Matches the subscription in EnteringPage, so repeated visits do not stack duplicate
            // handlers.
            wizardManager.OnProjectSaved -= WizardManager_OnProjectSaved;
            base.LeavingPage();
        }

        public void Save()
        {
            // The saving flag makes a nested call return without saving while wizardManager.Save
            // is running.
            if (!saving)
            {
                saving = true;
                saveOK = wizardManager.Save();
                saving = false;
            }
        }

        private bool CanSave
        {
            get
            {
                return true;
            }
        }

        public ICommand SaveEdsCommand
        {
            get
            {
                if (saveEdsCommand == null)
                    saveEdsCommand = new RelayCommand(() => SaveEds(), () => CanSaveEds);

                return saveEdsCommand;
            }
        }

        public void SaveEds()
        {
            var sfd = new System.Windows.Forms.SaveFileDialog();
            sfd.DefaultExt = "eds";
            sfd.AddExtension = true;
            sfd.Filter = "EDS files (*.eds)|*.eds";
            if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Only the chosen file's name, without its folder, is passed into the EDS content.
                var data = wizardManager.Common.GetEdsFile(wizardManager.ParameterSetProvider,
                    Path.GetFileName(sfd.FileName));

                // StreamWriter on a path replaces any existing file at that location.
                var writer = new StreamWriter(sfd.FileName);
                writer.Write(data);
                writer.Flush();
                writer.Close();
            }
        }

        private bool CanSaveEds
        {
            // Reflects canFitted as set by the most recent EnteringPage.
            get { return canFitted; }
        }
    }
}
