/*
 * Drives a dialog that creates a new soft parameter or edits an existing one. The constructor
 * either asks the editor for a fresh parameter or takes the one passed in. Initialize then records
 * the parameter's tag, opens an edit transaction on it and subscribes to its PropertyChanged
 * event. Each command property is built lazily around a handler that delegates to
 * DriveCustomizationEditor. Ok validates the parameter, adds it when it is new, commits the edit
 * and hands it back to the editor together with the original tag; Cancel rolls the edit back.
 * Dispose must run afterwards to detach the event handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Windows.Forms.VisualStyles;

using PELTELOR.ElreVia.Core.LanguageModel;
using EvreZo.Common.Plugin.DriveCustomization.Models;

using Seldelio.Common.Command;

using EvreZo.Common.Plugin.DriveCustomization.ChildWindows;
using EvreZo.Common.Plugin.DriveCustomization.Common;
using EvreZo.Common.SoftParameters;

namespace EvreZo.Common.Plugin.DriveCustomization.ViewModels
{
    public class NewEditSoftParameterVM : ViewModelBase
    {
        #region Variables

        private RelayCommand setParameterDefaultCommand;
        private RelayCommand<int> multiParameterAddEditParameterCommand;
        private RelayCommand aliasParameterAddEditTagCommand;
        private RelayCommand softParameterEnumPageCommand;
        private RelayCommand softParameterUnitSelectorPageCommand;
        private RelayCommand browseToGVLCommand;
        private RelayCommand createGVCommand;
        private RelayCommand okCommand;
        private RelayCommand cancelCommand;

        private ISoftParameterEnum selectedParameterEnum;
        private long selectedTag;
        /// <summary>
        /// Tag as it was when editing began. Ok passes it to UpdateSoftParameter so the editor
        /// still gets the old tag after SelectedTag has changed the parameter's tag.
        /// </summary>
        private long originalTag;

        /// <summary>
        /// True when the constructor got no parameter. Only in that case does Ok call
        /// AddSoftParameter before updating.
        /// </summary>
        private bool creatNewSoftParameter;

        #endregion

        #region Properties

        /// <summary>
        /// Filled once in Initialize from the editor for the parameter's starting tag, and not
        /// refreshed afterwards.
        /// </summary>
        public List<long> AvailableTags { get; set; }
        /// <summary>
        /// Drives CanOkCommand and CanSetParameterDefault, so any validation message on the
        /// parameter disables both commands.
        /// </summary>
        public bool HasErrors
        {
            get
            {
                return ((IDataErrorInfo)SelectedParameter).Error.Length > 0;
            }
        }

        public string Error
        {
            get
            {
                return ((IDataErrorInfo)SelectedParameter).Error;
            }
        }

        /// <summary>
        /// The getter checks the alias flag before the multi flag, so a parameter with both flags
        /// set reads as AliasParameter.
        /// </summary>
        public ParameterMode ParameterMode
        {
            get
            {
                if ( SelectedParameter.IsAliasParameter ) return ParameterMode.AliasParameter;
                else if (SelectedParameter.IsMultiParameter) return ParameterMode.MultiParameter;
                else return ParameterMode.SingleParameter;
            }
            set
            {
                // Each mode resets conflicting state. Multi forces STRING and clears the value
                // pointer and overlay tag. Alias forces REAL and clears the value pointer but
                // keeps OverlayParameterTag. Single clears Description and the overlay tag but
                // leaves ParameterType unchanged.
                switch ( value )
                {
                    case Models.ParameterMode.SingleParameter:
                        SelectedParameter.Description = null;
                        SelectedParameter.IsAliasParameter = false;
                        SelectedParameter.IsMultiParameter = false;
                        SelectedParameter.OverlayParameterTag = null;
                        break;
                        case Models.ParameterMode.MultiParameter:
                        SelectedParameter.IsAliasParameter = false;
                        SelectedParameter.IsMultiParameter = true;
                        SelectedParameter.ParameterType = ParameterType.STRING;
                        SelectedParameter.ValuePointerOverride = null;
                        SelectedParameter.OverlayParameterTag = null;
                        break;
                        case Models.ParameterMode.AliasParameter:
                        SelectedParameter.IsAliasParameter = true;
                        SelectedParameter.IsMultiParameter = false;
                        SelectedParameter.ParameterType = ParameterType.REAL;
                        SelectedParameter.ValuePointerOverride = null;
                        break;
                }

                // Dependent properties are recomputed for the possibly new type, and Error is
                // raised so the bound validation text refreshes after the mode switch.
                SelectedParameter.UpdatePropertiesAfterTypeChange();
                this.OnPropertyChanged( "ParameterMode" );
                this.OnPropertyChanged( "Error" );
            }
        }

        /// <summary>
        /// Returns the editor's shared collection rather than a copy, so changes made on the enum
        /// page appear here.
        /// </summary>
        public ObservableCollection<ISoftParameterEnum> SoftParameterEnums
        {
            get
            {
                return DriveCustomizationEditor.SoftParameterEnums;
            }
        }

        /// <summary>
        /// Also the editor's shared collection. GotoSoftParameterUnitSelectorPage reads its count
        /// and first item after the selector dialog closes.
        /// </summary>
        public ObservableCollection<ISoftParameterUnitSelector> SoftParameterUnitSelectors
        {
            get
            {
                return DriveCustomizationEditor.SoftParameterUnitSelectors;
            }
        }

        public ISoftParameter6 SelectedParameter { get; set; }

        public ISoftParameterEnum SelectedParameterEnum
        {
            get
            {
                return selectedParameterEnum;
            }
            set
            {
                selectedParameterEnum = value;
                OnPropertyChanged( "SelectedParameterEnum" );
            }
        }

        public long SelectedTag
        {
            get
            {
                return selectedTag;
            }
            // Writes through to SelectedParameter.Tag. Initialize sets the backing field directly,
            // so loading the dialog neither writes the tag back nor raises a notification.
            set
            {
                selectedTag = value;
                SelectedParameter.Tag = value;
                OnPropertyChanged( "SelectedTag" );
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// A null softParameter means create. In that case NewSoftParameter(false) supplies the
        /// instance and creatNewSoftParameter is set.
        /// </summary>
        public NewEditSoftParameterVM( DriveCustomizationEditor driveCustomizationEditor, ISoftParameter6 softParameter = null )
        {
            this.DriveCustomizationEditor = driveCustomizationEditor;
            creatNewSoftParameter = softParameter == null;
            SelectedParameter = creatNewSoftParameter ? driveCustomizationEditor.NewSoftParameter( false ) : softParameter;

            Initialize();
        }

        #region Private Methods

        void Initialize()
        {
            // Captured before BeginEdit and before any binding can change the tag.
            originalTag = SelectedParameter.Tag;
            ((IEditableObjectCustom)SelectedParameter).BeginEdit();
            // Gives the parameter's validity rule a reference to this editor.
            SelectedParameter.SoftValidityRule.DriveCustomizationEditor = DriveCustomizationEditor;

            ((INotifyPropertyChanged)SelectedParameter).PropertyChanged += new PropertyChangedEventHandler( SoftParametersVM_PropertyChanged );
            // Tag choices are computed with the parameter's current tag passed in.
            AvailableTags = DriveCustomizationEditor.AvailableTags(SelectedParameter.Tag); ;
            selectedTag = SelectedParameter.Tag;
            // Checks the value pointer once on open. The same check reruns on type or value
            // pointer changes and again in Ok.
            DriveCustomizationEditor.CheckValuePointerTypeForSoftParameter(SelectedParameter, true);
        }
        
        /// <summary>
        /// Returns a message and sets validAlias. validAlias becomes true only for an alias
        /// parameter whose overlay tag resolves and passes AliasParameterTypeChecker. A non-alias
        /// parameter gets an empty message with validAlias false, so callers check IsAliasParameter
        /// first, as Ok does.
        /// </summary>
        internal string ValidateSelectedParameterAlias(out bool validAlias)
        {
            validAlias = false;
            string ttMsg = string.Empty;
            if (SelectedParameter.IsAliasParameter)
            {
                try
                {
                    if (SelectedParameter.OverlayParameterTag == null)
                    {
                        // Thrown only to reach the catch below, which turns this text into the
                        // returned message.
                        throw new Exception("Alias Parameter Tag is UNDEFINED");
                    }
                    // Looks up the overlaid element by tag. A result that is not an
                    // IDataElementNode6 is treated the same as not found.
                    IDataElementNode6 oParam = DriveCustomizationEditor.DeviceParameterSetProvider.GetDataElement((long)(SelectedParameter.OverlayParameterTag)) as IDataElementNode6;

                    if (oParam != null)
                    {           
                        Models.AliasParameterTypeChecker atc = new Models.AliasParameterTypeChecker();
                        // Compares the name of the soft parameter's type enum value with the
                        // target element's TypeTerse; the checker fills ttMsg.
                        validAlias = atc.ValidAlias(SelectedParameter.ParameterType.ToString(), oParam.TypeTerse, out ttMsg);
                    }
                    else
                    {
                        ttMsg = "Cannot find parameter for tag " + SelectedParameter.OverlayParameterTag;
                    }
                }
                catch (Exception e)
                {
                    ttMsg = e.Message;
                }
            }
            return ttMsg;
        }

        /// <summary>
        /// Reacts to three property groups. Unit selector id or variable-units changes copy units
        /// from the selector. A type change recomputes dependent properties and rechecks the value
        /// pointer. A value pointer change rechecks it only.
        /// </summary>
        void SoftParametersVM_PropertyChanged( object sender, PropertyChangedEventArgs e )
        {
            if ( e.PropertyName == "SoftParameterUnitSelectorId" || e.PropertyName == "IsVariableUnits" )
            {
                SetUnitsFromUnitSelector();
            }
            else if ( e.PropertyName == "ParameterType" )
            {
                SelectedParameter.UpdatePropertiesAfterTypeChange();
                DriveCustomizationEditor.CheckValuePointerTypeForSoftParameter(SelectedParameter, true);
            }
            else if (e.PropertyName=="ValuePointerOverride" )
            {
                DriveCustomizationEditor.CheckValuePointerTypeForSoftParameter(SelectedParameter, true);

            }
        }

        void SetUnitsFromUnitSelector()
        {
            if ( SelectedParameter != null )
            {
                // Runs only when variable units are on and a selector id is set. An id with no
                // matching selector leaves Format and Units unchanged.
                if ( SelectedParameter.IsVariableUnits && SelectedParameter.SoftParameterUnitSelectorId!=null )
                {
                    ISoftParameterUnitSelector unitSelector = SoftParameterUnitSelectors.Where(s => s.Id == SelectedParameter.SoftParameterUnitSelectorId).FirstOrDefault();

                    if ( unitSelector != null )
                    {
                        SelectedParameter.Format = unitSelector.BaseFormat;
                        SelectedParameter.Units = unitSelector.BaseUnits;
                    }
                }
            }
        }

        #endregion
        #endregion

        #region Commands

        #region AliasParameterAddEditTag Command
        public ICommand AliasParameterAddEditTagCommand
        {
            get
            {
                // Created on first access and cached, so every binding gets the same command
                // instance.
                aliasParameterAddEditTagCommand = aliasParameterAddEditTagCommand ?? new RelayCommand( () => AliasParameterAddEditTag(), () => CanAliasParameterAddEditTag );

                return aliasParameterAddEditTagCommand;
            }
        }

        bool CanAliasParameterAddEditTag
        {
            get
            { return true; }
        }

        public void AliasParameterAddEditTag()
        {
            DriveCustomizationEditor.AddParameterAlias( SelectedParameter );
            string d = ((IDataErrorInfo)this.SelectedParameter)["Alias"];
        }

        #endregion

        #region MultiParameterAddEditParameter Command
        public ICommand MultiParameterAddEditParameterCommand
        {
            get
            {
              // The int command parameter is the child slot index passed to the editor. No
              // CanExecute is given, so the command is always enabled.
              multiParameterAddEditParameterCommand = multiParameterAddEditParameterCommand ?? new RelayCommand<int>((int targetProperty) => AddEditMultiParameterChild( targetProperty ) );

                return multiParameterAddEditParameterCommand;
            }
        }

        /// <summary>
        /// Hidden once the parameter has three children. It is re-raised after every add or edit
        /// because the count can change there.
        /// </summary>
        public bool ShowAddButton
        {
            get
            {
                return SelectedParameter.MultiParameterChildren.Count < 3;
            }
        }

        public void AddEditMultiParameterChild( int index )
        {
            DriveCustomizationEditor.AddParameterMultiParameter( SelectedParameter, index );
            OnPropertyChanged("ShowAddButton");
        }
        #endregion

        #region SetParameterDefaultCommand Command
        public ICommand SetParameterDefaultCommand
        {
            get
            {
                setParameterDefaultCommand = setParameterDefaultCommand ?? new RelayCommand( () => SetParameterDefault(), () => CanSetParameterDefault );

                return setParameterDefaultCommand;
            }
        }

        /// <summary>
        /// False when no parameter is set; otherwise enabled only while validation reports no
        /// errors.
        /// </summary>
        bool CanSetParameterDefault
        {
            get
            {
                if ( SelectedParameter != null )
                {
                    return !HasErrors;
                }

                return false;
            }
        }

        /// <summary>
        /// Any exception from the editor is caught here and dropped, so the command returns with no
        /// message.
        /// </summary>
        public void SetParameterDefault()
        {
            try
            {
                if ( SelectedParameter != null )
                {
                    DriveCustomizationEditor.SetParameterDefault( SelectedParameter );
                }
            }
            catch
            {
            }
        }
        #endregion

        #region SoftParameterEnumPageCommand Command
        public ICommand SoftParameterEnumPageCommand
        {
            get
            {
                softParameterEnumPageCommand = softParameterEnumPageCommand ?? new RelayCommand( () => GotoSoftParameterEnumPage(), () => CanGotoSoftParameterEnumPage );

                return softParameterEnumPageCommand;
            }
        }

        bool CanGotoSoftParameterEnumPage
        {
            get { return true; }
        }

        public void GotoSoftParameterEnumPage()
        {
            DriveCustomizationEditor.GotoSoftParameterEnumPage();
        }
        #endregion

        /// <summary>
        /// Re-raised at the end of GotoSoftParameterUnitSelectorPage, since the dialog can create
        /// the first selector.
        /// </summary>
        public bool ShowSoftParameterUnitSelectorComboBox
        {
            get
            {
                return SoftParameterUnitSelectors.Count > 0;
            }
        }

        #region SoftParameterUnitSelectorPageCommand Command
        public ICommand SoftParameterUnitSelectorPageCommand
        {
            get
            {
                softParameterUnitSelectorPageCommand = softParameterUnitSelectorPageCommand ?? new RelayCommand( () => GotoSoftParameterUnitSelectorPage(), () => CanGotoSoftParameterUnitSelectorPage );

                return softParameterUnitSelectorPageCommand;
            }
        }

        /// <summary>
        /// Opens the unit selector window modally, preselecting the parameter's current selector
        /// id. When none exist yet, an example temperature selector is created first. After the
        /// window closes, units are reapplied and the child view model is disposed.
        /// </summary>
        public void GotoSoftParameterUnitSelectorPage()
        {
            try
            {
                SoftParameterUnitSelectorsCW spucw = new SoftParameterUnitSelectorsCW();
                int? softParamUnitSelectorToSelect = SelectedParameter == null ? null : SelectedParameter.SoftParameterUnitSelectorId;
                SoftParameterUnitSelectorVM vm = new SoftParameterUnitSelectorVM( DriveCustomizationEditor, softParamUnitSelectorToSelect );

                if ( SoftParameterUnitSelectors.Count == 0)
                {
                  vm.CreateExampleTemperatureSelector();
                }

                spucw.DataContext = vm;
                spucw.ShowDialog();

                SetUnitsFromUnitSelector();

                vm.Dispose();
                // A parameter left without a selector is given the first one in the list. For
                // example, after the example selector is created on an empty list, it becomes
                // selector 0.
                if (SelectedParameter.SoftParameterUnitSelectorId==null && SoftParameterUnitSelectors.Count > 0)
                {
                  SelectedParameter.SoftParameterUnitSelectorId = SoftParameterUnitSelectors[0].Id;
                }

            }
            catch
            {
            }
            // Outside the try, so the combo box visibility refreshes even when the dialog code
            // threw.
            OnPropertyChanged("ShowSoftParameterUnitSelectorComboBox");
        }

        bool CanGotoSoftParameterUnitSelectorPage
        {
            get { return true; }
        }
        #endregion

        #region BrowseToGVLCommand Command
        public ICommand BrowseToGVLCommand
        {
            get
            {
                browseToGVLCommand = browseToGVLCommand ?? new RelayCommand( () => BrowseToGVL(), () => CanBrowseToGVL );

                return browseToGVLCommand;
            }
        }

        bool CanBrowseToGVL
        {
            get { return true; }
        }

        public void BrowseToGVL()
        {
          DriveCustomizationEditor.BrowseToGVForSoftParameter(SelectedParameter);
        }
        #endregion

        #region CreateGVCommand Command
        public ICommand CreateGVCommand
        {
            get
            {
                createGVCommand = createGVCommand ?? new RelayCommand( () => CreateGV(), () => CanCreateGV );

                return createGVCommand;
            }
        }

        bool CanCreateGV
        {
            get { return true; }
        }

        /// <summary>
        /// Proposes a name built from the tag; tag 1200 gives "VariableForParameter_1200". EditGVL
        /// may change the name through ref. Only a true result with a non-empty name sets
        /// ValuePointerOverride.
        /// </summary>
        public void CreateGV()
        {
            try
            {
              string name = "VariableForParameter_" + SelectedParameter.Tag;
              if ( DriveCustomizationEditor.EditGVL(GetTypeClass(), ref name ) )
              {
                  if(!string.IsNullOrEmpty(name))
                  {
                      SelectedParameter.ValuePointerOverride = name;
                  }
              }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Maps the parameter type to the variable type class for EditGVL. ENUM maps to UInt like
        /// UINT, and any type without a case also falls back to UInt.
        /// </summary>
        TypeClass GetTypeClass()
        {
          try
          {
            switch (SelectedParameter.ParameterType)
            {
              case ParameterType.BOOL: return TypeClass.Bool;
              case ParameterType.BYTE: return TypeClass.Byte;
              case ParameterType.DATE: return TypeClass.Date;
              case ParameterType.DATE_AND_TIME: return TypeClass.DateAndTime;
              case ParameterType.DINT: return TypeClass.DInt;
              case ParameterType.DWORD: return TypeClass.DWord;
              case ParameterType.ENUM: return TypeClass.UInt;
              case ParameterType.INT: return TypeClass.Int;
              case ParameterType.REAL: return TypeClass.Real;
              case ParameterType.SINT: return TypeClass.SInt;
              case ParameterType.STRING: return TypeClass.String;
              case ParameterType.TIME: return TypeClass.Time;
              case ParameterType.TIME_OF_DAY: return TypeClass.TimeOfDay;
              case ParameterType.UDINT: return TypeClass.UDInt;
              case ParameterType.UINT: return TypeClass.UInt;
              case ParameterType.USINT: return TypeClass.USInt;
              case ParameterType.WORD: return TypeClass.Word;

              default: break;
            }

          }
          catch
          {
          }
          return TypeClass.UInt;
        }


        #endregion

        #region OK Command
        public ICommand OkCommand
        {
            get
            {
                okCommand = okCommand ?? new RelayCommand( () => Ok(), () => CanOkCommand );

                return okCommand;
            }
        }

        bool CanOkCommand
        {
            get
            {
                return !HasErrors;
            }
        }

        /// <summary>
        /// Checks run in order. An invalid alias shows its message and stops. An ENUM without
        /// EnumId shows a message and changes nothing. Otherwise a new parameter is added, the
        /// value pointer is rechecked, the edit is committed, and the editor updates the entry
        /// stored under originalTag.
        /// </summary>
        public void Ok()
        {
            if (SelectedParameter.IsAliasParameter)
            {
                bool validAlias;
                string ttMsg = ValidateSelectedParameterAlias(out validAlias);
                if (!validAlias)
                {
                    System.Windows.MessageBox.Show(ttMsg);
                    return;
                }           
            }
           if (SelectedParameter.ParameterType == ParameterType.ENUM && SelectedParameter.EnumId == null)
           {
              System.Windows.MessageBox.Show( "Parameter Enum not set" );
           }
           else
           {
              if (creatNewSoftParameter)
              {
                  DriveCustomizationEditor.AddSoftParameter( SelectedParameter, true );     
              }
              DriveCustomizationEditor.CheckValuePointerTypeForSoftParameter(SelectedParameter, true);
              ((IEditableObjectCustom)SelectedParameter).EndEdit();
              DriveCustomizationEditor.UpdateSoftParameter(SelectedParameter, originalTag);
           }
        }

        #endregion

        #region Cancel Command
        public ICommand CancelCommand
        {
            get
            {
                cancelCommand = cancelCommand ?? new RelayCommand( () => Cancel(), () => CanCancel );

                return cancelCommand;
            }
        }

        bool CanCancel
        {
            get { return true; }
        }

        /// <summary>
        /// Reverts changes made since BeginEdit in Initialize. A new parameter was never added to
        /// the editor, because that only happens in Ok.
        /// </summary>
        public void Cancel()
        {
            ((IEditableObjectCustom)SelectedParameter).CancelEdit();
        }
        #endregion

        #endregion
        #region Dispose

        /// <summary>
        /// Detaches the PropertyChanged handler attached in Initialize, so the parameter no longer
        /// calls back into this view model.
        /// </summary>
        public override void Dispose()
        {
            Dispose( true );
        }

        void Dispose( bool disposing )
        {
            if ( SelectedParameter != null )
            {
                ((INotifyPropertyChanged)SelectedParameter).PropertyChanged -= SoftParametersVM_PropertyChanged;
            }
        }

        #endregion
    }
}
