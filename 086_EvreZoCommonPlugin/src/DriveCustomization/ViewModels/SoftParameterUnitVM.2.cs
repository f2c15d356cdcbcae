using PELTELOR.ElreVia.Core.Objects;

using EvreZo.Common.Plugin.DriveCustomization.Common;
using PELTELOR.ElreVia.Core.LanguageModel;
using EvreZo.Common.SoftParameters;
using System.ComponentModel;

namespace EvreZo.Common.Plugin.DriveCustomization.ViewModels
{
	/// <summary>
	/// Editor view model for one unit. It pairs a to-base and a from-base conversion and keeps the
	/// from input tied to the to output.
	/// </summary>
	public class SoftParameterUnitVM : ViewModelBase
	{
        private ConverterFunction toConversion;
        private ConverterFunction fromConversion;
        private ISoftParameterUnit softParameterUnit;
        private ISoftParameterUnitSelector selectedSoftParameterUnitSelector;

		public ValueFormat Format
		{
			get
			{
				return softParameterUnit.Format;
			}
			set
			{
				softParameterUnit.Format = value;
				// The constructor reads ToConversion, so toConversion is set by the time this
				// setter runs.
				toConversion.Format = value;
			}
		}

		public string Units
		{
			get
			{
				return softParameterUnit.Units;
			}
			set
			{
				softParameterUnit.Units = value;
				OnPropertyChanged("Units");
			}
		}

		public ConverterFunction ToConversion
		{
			get
			{
                if(toConversion == null)
                {
                    toConversion = new ConverterFunction(Format, softParameterUnit, true);
                }
				return toConversion;
			}
		}

		public ConverterFunction FromConversion
		{
			get
			{
                if (fromConversion == null)
                {
                    // Uses the selector's base format, so the selector must still be set when this
                    // is first read.
                    fromConversion = new ConverterFunction(selectedSoftParameterUnitSelector.BaseFormat, softParameterUnit, false);
                }
				return fromConversion;
			}
		}

        public ISoftParameterUnitSelector SelectedSoftParameterUnitSelector
        {
            get
            {
                return selectedSoftParameterUnitSelector;
            }
        }

        public SoftParameterUnitVM(ISoftParameterUnitSelector selectedSoftParameterUnitSelector, ISoftParameterUnit softParameterUnit)
        {
            // softParameterUnit must be set first, because ToConversion reads Format from it.
            this.softParameterUnit = softParameterUnit;

            this.selectedSoftParameterUnitSelector = selectedSoftParameterUnitSelector;
            ToConversion.PropertyChanged += ToConversion_PropertyChanged;
            UpdateFromConversion();
        }

        void ToConversion_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if ((e.PropertyName == "OutputVariable") )
            {
                UpdateFromConversion();
            }
        }

        private void UpdateFromConversion()
        {
            if (FromConversion != null)
            {
                // Keeps the from conversion's input equal to the to conversion's output.
                FromConversion.InputVariable = ToConversion.OutputVariable;
            }
        }

		public override void Dispose()
		{
            // Removes the handler so the conversion no longer calls back into this disposed view
            // model.
            if(ToConversion != null)
            {
                ToConversion.PropertyChanged -= ToConversion_PropertyChanged;
            }
            softParameterUnit = null;
            selectedSoftParameterUnitSelector = null;
		}
	}
}
