// The drive report page: the report manager's report of the project's and the drive's parameters,
// made when the page is entered, with its filters, print and save.
using System;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using EvreZo.Inverter.BrilaVia.Interfaces;
using EvreZo.Inverter.BrilaVia.Model.Managers;
using EvreZo.Inverter.BrilaVia.ViewModel.Command;

namespace EvreZo.Inverter.BrilaVia.ViewModel
{
    class ReportViewModel : ViewModelBaseWizardManagerEvents, IViewModel, ILocalizable
    {
        private readonly ReportManager reportManager;
        private RelayCommand<Visual> printCommand;
        private RelayCommand<Visual> saveCommand;

        /// <summary>
        /// Passing true as isPage makes this a page with no parent task; Parent stays null and Id
        /// stays 0.
        /// </summary>
        public ReportViewModel(IWizardManager wizardManager) : base(wizardManager, true)
        {
            // Each report view model owns its own report manager, and every property below reads
            // through to it.
            reportManager = new ReportManager(wizardManager);
            // The document properties are refreshed whenever the manager signals a new report, not
            // by EnteringPage itself.
            reportManager.OnReportCreated += ReportManager_OnReportCreated;
        }

        public FlowDocument DocumentBody => reportManager.DocumentBody;
        public FlowDocument Header => reportManager.Header;
        public bool DriveValuesUploadedOk => reportManager.DriveValuesUploadedOk;
        public int DiffenceCount => reportManager.DiffenceCount;
        public CollectionViewSource ParametersCvs => reportManager.ParametersCvs;

        /// <summary>
        /// Each filter setter hands the value to the report manager and announces only the filter
        /// itself; any effect on ParametersCvs is the manager's.
        /// </summary>
        public bool ShowHidden
        {
            get { return reportManager.ShowHidden; }
            set { reportManager.ShowHidden = value; OnPropertyChanged("ShowHidden"); }
        }

        public bool ShowReserved
        {
            get { return reportManager.ShowReserved; }
            set { reportManager.ShowReserved = value; OnPropertyChanged("ShowReserved"); }
        }

        public bool ShowDifferencesOnly
        {
            get { return reportManager.ShowDifferencesOnly; }
            set { reportManager.ShowDifferencesOnly = value; OnPropertyChanged("ShowDifferencesOnly"); }
        }

        public bool ShowReadOnly
        {
            get { return reportManager.ShowReadOnly; }
            set { reportManager.ShowReadOnly = value; OnPropertyChanged("ShowReadOnly"); }
        }

        public ICommand PrintCommand
        {
            get
            {
                // The command is built on first read and reused afterwards, so bindings always get
                // the same instance.
                if (printCommand == null)
                {
                    // The Visual the view passes is handed straight to the report manager; the
                    // save command works the same way.
                    printCommand = new RelayCommand<Visual>((parameter) => reportManager.PrintReport(parameter));
                }
                return printCommand;
            }
        }

        public ICommand SaveCommand
        {
            get
            {
                if (saveCommand == null)
                {
                    saveCommand = new RelayCommand<Visual>((parameter) => reportManager.SaveReport(parameter));
                }
                return saveCommand;
            }
        }

        public override void EnteringPage()
        {
            // The report is rebuilt on every visit, so it shows the project's and the drive's
            // values as they are at that moment.
            reportManager.CreateReport();
            base.EnteringPage();
        }

        private void ReportManager_OnReportCreated(object sender, EventArgs e)
        {
            // After each new report this refreshes the bindings of the body, the header and the
            // difference count.
            OnPropertyChanged("DocumentBody");
            OnPropertyChanged("Header");
            OnPropertyChanged("DiffenceCount");
        }
    }
}
