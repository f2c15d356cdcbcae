/*
 * Presents the application notes from an injected manager as a grouped, sorted view and opens the
 * selected note's file. The constructor takes the default view of the manager's collection, which
 * every binding to that same collection shares, and at once applies Topic grouping and sorting to
 * it. The open command is enabled only while a note is selected. Opening hands the file to
 * Process.Start only when that file exists on disk.
 */
using EvreZo.Inverter.BrilaVia.Interfaces;
using EvreZo.Inverter.BrilaVia.ViewModel.Command;
using System.Diagnostics;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.IO;
using System.ComponentModel;

namespace EvreZo.Inverter.BrilaVia.ViewModel
{
    class ApplicationNotesVM : ViewModelBaseNoEvents
    {
        #region Private Members
        private RelayCommand openApplicationManualCommand;
        private IAppNote selectedAppNote;
        /// <summary>
        /// Default collection view over the manager's notes, so grouping and sorting changes made
        /// here affect every control bound to that collection.
        /// </summary>
        private ICollectionView applicationNotes;
        private IAppNoteManager appNoteManager;

        #endregion

        #region Public properties.

        #region Scroll Stuff

        public ICollectionView ApplicationNotes
        {
            get { return applicationNotes; }
        }

        public IAppNote SelectedAppNote
        {
            get { return selectedAppNote; }
            set
            {
                selectedAppNote = value;
                OnPropertyChanged("SelectedAppNote");
            }
        }
        #endregion
        #endregion
        #region Constructor
        public ApplicationNotesVM(IAppNoteManager appNoteManager)
        {
            this.appNoteManager = appNoteManager;
            applicationNotes = CollectionViewSource.GetDefaultView(appNoteManager.ApplicationNotes);
            // Add Grouping
            AddGrouping(null, null);
        }

        #region Command Handlers

        /// <summary>
        /// Groups by Topic and sorts by Topic descending, then by Name ascending. Groups therefore
        /// appear in descending topic order, and the notes within each group appear by name.
        /// Nothing is applied when the view cannot group.
        /// </summary>
        private void AddGrouping(object sender, RoutedEventArgs e)
        {
            if (applicationNotes.CanGroup == true)
            {
                PropertyGroupDescription groupDescriptionTopic = new PropertyGroupDescription("Topic");
                applicationNotes.GroupDescriptions.Add(groupDescriptionTopic);
                // Sorting on the group key orders the groups themselves; without it they would
                // appear in the order their first note occurs in the source.
                applicationNotes.SortDescriptions.Add(new SortDescription("Topic", ListSortDirection.Descending));
                applicationNotes.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
            }
            else
            {
            }
        }

        /// <summary>
        /// Fetches the default view again and clears only its group descriptions; the Topic and
        /// Name sort descriptions stay in place.
        /// </summary>
        private void RemoveGrouping(object sender, RoutedEventArgs e)
        {
            applicationNotes = CollectionViewSource.GetDefaultView(appNoteManager.ApplicationNotes) as CollectionView;
            applicationNotes.GroupDescriptions.Clear();
        }
        #endregion

        #region Open Application Manual (Command)
        public ICommand OpenApplicationManualCommand
        {
            get
            {
                if (openApplicationManualCommand == null)
                {
                    openApplicationManualCommand = new RelayCommand(
                        () => OpenApplicationManual(), () => CanOpenApplicationManual);
                }

                return openApplicationManualCommand;
            }
        }
        public void OpenApplicationManual()
        {
            try
            {
                // Nothing happens when no note is selected or when its file is missing.
                if (SelectedAppNote != null)
                {
                    if (File.Exists(SelectedAppNote.FullFileName))
                    {
                        // The note's full path becomes the process file name. Any exception from
                        // starting it is caught below and discarded, so the view shows no error.
                        Process proc = new Process();
                        proc.StartInfo.FileName = SelectedAppNote.FullFileName;
                        proc.Start();
                    }
                }
            }
            catch 
            {

            }
        }

        public bool CanOpenApplicationManual
        {
            get
            {
                // Enables the open command only while a note is selected.
                return SelectedAppNote != null;
            }
        }

        #endregion

        #endregion
    }
}
