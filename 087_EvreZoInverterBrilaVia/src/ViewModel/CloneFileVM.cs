/*
 * Exposes a clone file report (its header, body, parameter values and binary) from an injected
 * clone file manager, and forwards report creation, printing, saving and print-preview switching
 * to it. None of the data is stored here; each property returns the manager's current value. When
 * the manager raises OnReportCreated, the view model announces the header, body and parameter list
 * so bindings pick up the new report. Print preview is a single flag on the manager, and the open
 * and close preview commands are each enabled only in the opposite state.
 */
using EvreZo.Inverter.BrilaVia.ViewModel.Command;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Documents;
using System.Windows.Media;
using System.Xaml;
using EvreZo.Inverter.BrilaVia.Interfaces;

namespace EvreZo.Inverter.BrilaVia.ViewModel
{
    class CloneFileVM : ViewModelBaseNoEvents
    {

        #region Private
        /// <summary>
        /// Source of every property and action below; assigned once in the constructor.
        /// </summary>
        private ICloneFileManager cloneFileManager;
        private RelayCommand closePrintPreviewCommand;

        private RelayCommand createCommand;
        private RelayCommand<Visual> printCommand;
        private RelayCommand printPreviewCommand;
        private RelayCommand<Visual> saveCommand;
        #endregion

        #region Public
        /// <summary>
        /// Raw binary taken straight from the manager. No change notification is raised for it
        /// here, so bindings see a new value only when they read it again.
        /// </summary>
        public byte[] ApplicationBinary
        {
            get {
                return cloneFileManager.ApplicationBinary;
            }
        }

        public List<EvreZo.Common.AC30CloneFile.ICloneParameterInfo> CurrentParameterValues
        {
            get
            {
                return cloneFileManager.CurrentParameterValues;
            }
        }

        public FlowDocument DocumentBody
        {
            get
            {
                return cloneFileManager.DocumentBody;
            }
        }

        public FlowDocument Header
        {
            get
            {
                return cloneFileManager.Header;
            }
        }


        public bool IsPrintPreview
        {
            get
            {
                return cloneFileManager.IsPrintPreview;
            }
            set
            {
                // The flag lives on the manager; the notification lets bindings see the new state.
                cloneFileManager.IsPrintPreview = value;
                OnPropertyChanged("IsPrintPreview");
            }
        }
        #endregion


        #region Constructor
        public CloneFileVM(ICloneFileManager cloneFileManager)
        {
            this.cloneFileManager = cloneFileManager;
            // This subscription is what makes a report built through the manager, including one
            // started by CreateReport below, appear in the bound views.
            this.cloneFileManager.OnReportCreated += CloneFileManager_OnReportCreated;
        }
        #endregion

        /// <summary>
        /// Announces the three report properties only; ApplicationBinary and IsPrintPreview are not
        /// re-announced when a report is created.
        /// </summary>
        private void CloneFileManager_OnReportCreated(object sender, EventArgs e)
        {
            OnPropertyChanged("DocumentBody");
            OnPropertyChanged("Header");
            OnPropertyChanged("CurrentParameterValues");
        }

        #region Close Print Preview (Command)
        public ICommand ClosePrintPreviewCommand
        {
            get
            {
                if (closePrintPreviewCommand == null)
                {
                    closePrintPreviewCommand = new RelayCommand(
                        () => ClosePrintPreview(), () => CanClosePrintPreview);
                }

                return closePrintPreviewCommand;
            }
        }

        public void ClosePrintPreview()
        {
            // Clears the flag through the property so that the change notification is raised.
            IsPrintPreview = false;
        }

        private bool CanClosePrintPreview
        {
            get
            {
                // Close is enabled only while preview is on, and PrintPreview's predicate is the
                // inverse, so exactly one of the two preview commands is enabled at any time.
                return IsPrintPreview;
            }
        }
        #endregion


        #region Create (Command)
        public ICommand CreateCommand
        {
            get
            {
                if (createCommand == null)
                {
                    createCommand = new RelayCommand(
                        () => CreateReport(), () => CanCreate);
                }

                return createCommand;
            }
        }

        public void CreateReport()
        {
            // Building the report is left to the manager. The refreshed header, body and
            // parameters reach the view through OnReportCreated, not as a result of this call.
            cloneFileManager.CreateReport();
        }

        private bool CanCreate
        {
            get
            {
                return true;
            }
        }
        #endregion


        #region PrintCommand
        public ICommand PrintCommand
        {
            get
            {
                if (printCommand == null)
                {
                    // The Visual passed as the command parameter is forwarded to the manager,
                    // which prints it.
                    printCommand = new RelayCommand<Visual>(
                        (parameter) => PrintReport(parameter));
                }

                return printCommand;
            }
        }

        public void PrintReport(Visual vis)
        {
            cloneFileManager.PrintReport(vis);
        }

        private bool CanPrintReport
        {
            get
            {
                return true;
            }
        }

        #endregion


        #region Print Preview (Command)
        public ICommand PrintPreviewCommand
        {
            get
            {
                if (printPreviewCommand == null)
                {
                    printPreviewCommand = new RelayCommand(
                        () => PrintPreview(), () => CanPrintPreview);
                }

                return printPreviewCommand;
            }
        }

        public void PrintPreview()
        {
            IsPrintPreview = true;
        }

        private bool CanPrintPreview
        {
            get
            {
                return !IsPrintPreview;
            }
        }

        #endregion

        #region SaveCommand
        public ICommand SaveCommand
        {
            get
            {
                if (saveCommand == null)
                {
                    saveCommand = new RelayCommand<Visual>(
                        (parameter) => SaveReport(parameter));
                }

                return saveCommand;
            }
        }

        /// <summary>
        /// The Visual passed as the command parameter is handed to the manager, which performs the
        /// save.
        /// </summary>
        public void SaveReport(Visual vis)
        {
            cloneFileManager.SaveReport(vis);
        }
        #endregion


    }
}
