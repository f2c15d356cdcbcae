/*
 * Keeps a list of application view models in step with the macros of a drive customization editor,
 * with commands to create, edit, delete and browse them. The list is built lazily from the
 * editor's application macros. It is thrown away on repository import or disposal, so the next
 * read rebuilds it from the editor. Create, edit and delete go through the editor first, then
 * adjust the list, the selection and change notifications. A null selection falls back to the
 * first entry when the list is not empty.
 */
using EvreZo.Common.Plugin.DriveCustomization.UserControls;
using EvreZo.Common.SoftParameters;
using Seldelio.Common.Command;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace EvreZo.Common.Plugin.DriveCustomization.ViewModels
{
	public class ApplicationsVM : ViewModelBase
	{
		/// <summary>
		/// Each command is created on the first read of its property and then reused.
		/// </summary>
		private RelayCommand newApplicationCommand;
		private RelayCommand editApplicationCommand;
		private RelayCommand deleteApplicationCommand;
		private RelayCommand editApplicationsCommand;
		private ApplicationVM selectedApplicationVM;

		public bool ApplyApplicationFilter
		{
			get
			{
				// The filter flag is stored on the editor. Setting it also refreshes the selected
				// application's menus.
				return DriveCustomizationEditor.ApplyApplicationRuleValidity;
			}
			set
			{
				DriveCustomizationEditor.ApplyApplicationRuleValidity = value;
				OnPropertyChanged("ApplyApplicationFilter");
				RefreshMenus();
			}
		}

		private ObservableCollection<ViewModelBase> applicationCollectionVM = null;
		public ObservableCollection<ViewModelBase> ApplicationCollectionVM
		{
			get
			{
				// Null means the list is not yet built or was discarded. The list is rebuilt from
				// the editor's current macros, and stays empty if the editor or its macro list is
				// null.
				if (applicationCollectionVM == null)
				{
					applicationCollectionVM = new ObservableCollection<ViewModelBase>();
					if (DriveCustomizationEditor != null && DriveCustomizationEditor.ApplicationMacros != null)
					{
						foreach (IMacro macro in DriveCustomizationEditor.ApplicationMacros)
						{
							ApplicationVM applicationVM = new ApplicationVM(macro, DriveCustomizationEditor);
							applicationCollectionVM.Add(applicationVM);
						}
					}
				}
				return applicationCollectionVM;
			}
		}

		public ApplicationVM SelectedApplicationVM
		{
			get
			{
				// With an empty list the selection stays null. Otherwise a null selection resolves
				// to the first entry, so after a deletion leaves two entries, the first becomes
				// selected.
				if(selectedApplicationVM == null)
				{
					if(ApplicationCollectionVM.Count > 0)
					{
						selectedApplicationVM = ApplicationCollectionVM[0] as ApplicationVM;
					}
				}
				return selectedApplicationVM;
			}
			set
			{
				selectedApplicationVM = value;
				OnPropertyChanged("SelectedApplicationVM");
			}
		}

		public bool ShowFilterByApplication
		{
			// True only for two or more applications. A single application gives false.
			get { return ApplicationCollectionVM.Count > 1; }
		}

		public ApplicationsVM(DriveCustomizationEditor driveCustomizationEditor)
		{
			DriveCustomizationEditor = driveCustomizationEditor;
			DriveCustomizationEditor.OnImportRepository += DriveCustomizationEditor_OnImportRepository;
		}

		private void DriveCustomizationEditor_OnImportRepository(object sender, EventArgs e)
		{
			// The list and selection are discarded before notifying. Bindings then re-read the
			// properties and rebuild them from the imported macros.
			ClearApplicationVMCollection();
			selectedApplicationVM = null;
			OnPropertyChanged("ApplicationCollectionVM");
			OnPropertyChanged("ShowFilterByApplication");
			OnPropertyChanged("SelectedApplicationVM");
		}

		public ICommand EditApplicationsCommand
		{
			get
			{
				if (editApplicationsCommand == null)
				{
					editApplicationsCommand = new RelayCommand(() => EditApplications(), () => CanEditApplications);
				}
				return editApplicationsCommand;
			}
		}

		private bool CanEditApplications
		{
			get
			{
				return true;
			}
		}

		public void EditApplications()
		{
			// The current override cursor is saved so the finally block restores it after the
			// modal dialog closes or throws.
			var cur = System.Windows.Input.Mouse.OverrideCursor;
			try
			{
				PopupCW dlg = new PopupCW("Edit Applications", false);
				// The dialog binds to this same instance, so edits made in it act on this list and
				// selection.
				dlg.DataContext = this;
				dlg.ShowDialog();
			}
			catch
			{
			}
			finally
			{
				System.Windows.Input.Mouse.OverrideCursor = cur;
			}
		}

		public ICommand NewMacroCommand
		{
			get
			{
				if (newApplicationCommand == null)
				{
					newApplicationCommand = new RelayCommand(() => NewMacro(), () => CanNewMacro);
				}
				return newApplicationCommand;
			}
		}

		private bool CanNewMacro
		{
			get
			{
				return true;
			}
		}


		public void NewMacro()
		{
			try
			{
				// The editor creates the macro, and a null result leaves the list unchanged. The
				// new entry becomes the selection and may turn on the filter display.
				IMacro macro = DriveCustomizationEditor.NewMacro();
				if (macro != null)
				{
					ApplicationVM applicationVM = new ApplicationVM(macro, DriveCustomizationEditor);
					ApplicationCollectionVM.Add(applicationVM);
					SelectedApplicationVM = applicationVM;
					OnPropertyChanged("ShowFilterByApplication");
				}
			}
			catch
			{
			}
		}

		public ICommand EditMacroCommand
		{
			get
			{
				if (editApplicationCommand == null)
				{
					editApplicationCommand = new RelayCommand(() => EditMacro(), () => CanEditMacro);
				}
				return editApplicationCommand;
			}
		}

		private bool CanEditMacro
		{
			get
			{
				return SelectedApplicationVM != null;
			}
		}

		public void EditMacro()
		{
			DriveCustomizationEditor.EditMacro(SelectedApplicationVM.Macro);
			// Every entry refreshes its id, name and diagram, not only the edited one.
			RefreshApplicationVMNameAndId();
		}

		public ICommand DeleteMacroCommand
		{
			get
			{
				if (deleteApplicationCommand == null)
				{
					deleteApplicationCommand = new RelayCommand(() => DeleteMacro(), () => CanDeleteMacro);
				}
				return deleteApplicationCommand;
			}
		}

		private bool CanDeleteMacro
		{
			get
			{
				return SelectedApplicationVM != null;
			}
		}

		public void DeleteMacro()
		{
			try
			{
				if (DriveCustomizationEditor.DeleteMacro(SelectedApplicationVM.Macro))
				{
					if (SelectedApplicationVM != null)
					{
						SelectedApplicationVM.Dispose();
						// The selected item is disposed before removal and the backing field is
						// used directly; the selection field is then cleared so it falls back to
						// the first remaining entry.
						applicationCollectionVM.Remove(SelectedApplicationVM);
						selectedApplicationVM = null;
						OnPropertyChanged("ApplicationCollectionVM");
						OnPropertyChanged("ShowFilterByApplication");
						OnPropertyChanged("SelectedApplicationVM");
						// Each remaining entry gets the macro at the same index in the editor's
						// list. Deleting the second of three maps entries 0 and 1 to the editor's
						// macros 0 and 1.
						for (int n = 0; n < applicationCollectionVM.Count; n++)
						{
							(applicationCollectionVM[n] as ApplicationVM).Macro = DriveCustomizationEditor.ApplicationMacros[n];
						}
						RefreshApplicationVMNameAndId();
					}
				}
			}
			catch
			{
			}
		}

		private void RefreshApplicationVMNameAndId()
		{
			foreach (ApplicationVM item in ApplicationCollectionVM)
			{
				item.RefreshMacroIdAndName();
				item.RefreshDiagram();
			}
		}

		private void RefreshMenus()
		{
			// Skips the menu refresh when the list is empty and no selection exists.
			if (SelectedApplicationVM != null)
				SelectedApplicationVM.RefreshMenus();
		}

		internal void RefreshDiagram()
		{
			SelectedApplicationVM.RefreshDiagram();
		}

		#region IDispose
		public override void Dispose()
		{
			ClearApplicationVMCollection();
			if (DriveCustomizationEditor != null)
			{
				// Unsubscribing stops a later import from calling back into this disposed object.
				DriveCustomizationEditor.OnImportRepository -= DriveCustomizationEditor_OnImportRepository;
				DriveCustomizationEditor = null;
			}
		}

		private void ClearApplicationVMCollection()
		{
			if (applicationCollectionVM != null)
			{
				foreach (var item in applicationCollectionVM)
				{
					item.Dispose();
				}
				applicationCollectionVM.Clear();
				applicationCollectionVM = null;
			}
		}
		#endregion
	}
}
