/*
 * Stores one 16-bit validity number whose range selects the rule kind: 0 is always valid, 1–0x7FFF
 * an application bit mask, 0x8000–0xBFFF a predefined fixed rule, and 0xC000–0xFFFF a user
 * function. SoftValidityRule exposes that number and derives from it the kind, a test expression
 * and an IsValid answer, and it forwards function browse and create requests to its editor.
 * ObservableBoolArray mirrors the low eight bits as bindable BoolWrapper items. Setting
 * ValidityNumber rebuilds those items, and toggling an item writes the recomputed mask back
 * through ValidityNumber, which rebuilds them again. Changes are reported through
 * INotifyPropertyChanged.
 */
namespace EvreZo.Common.Plugin.DriveCustomization.Models
{
    using EvreZo.Common.SoftParameters;
    using System;
    using System.Collections;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Input;

    using Seldelio.Common.Command;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Persisted editor object holding one validity number; the three Enable flags are read only by
    /// IsValid, where each one gates its own number range.
    /// </summary>
    [TypeGuidAttribute("{C687E333-5AB8-4632-B28C-29AE46F9BF88}")]
    [StorageVersionAttribute("3.5.6.0")]
    public class SoftValidityRule : GenericObject2, ISoftValidity, INotifyPropertyChanged, IDisposable
    {
        private bool enableApplicationRuleValidity = false;
        private bool enableFixedRuleValidity = false;
        private bool enableSoftRuleValidity = false;
        /// <summary>
        /// Stays 0, meaning AlwaysValid, until assigned through the ValidityNumber setter.
        /// </summary>
        private ushort validityNumber = 0;       
        private string elreviaFunctionName;

        /// <summary>
        /// Created empty by the constructor and filled only when the ValidityNumber setter hands
        /// this rule to it.
        /// </summary>
        private ObservableBoolArray validityBitArray;

        /// <summary>
        /// ApplicationCount
        /// </summary>
        public int ApplicationCount
        {
            get
            {
                // Falls back to 1 when no editor or no macro list is attached, so callers always
                // get at least one application.
                if(this.DriveCustomizationEditor != null && this.DriveCustomizationEditor.ApplicationMacros != null)
                {
                    return DriveCustomizationEditor.ApplicationMacros.Count;
                }
                return 1;
            }
        }
        
        /// <summary>
        /// DriveCustomizationEditor
        /// </summary>
        public IDriveCustomizationEditor DriveCustomizationEditor
        {
            get;
            set;
        }

        /// <summary>
        /// EnableApplicationRuleValidity
        /// </summary>
        [DefaultSerialization("EnableApplicationRuleValidity")]
        [DefaultDuplication(DuplicationMethod.Duplicate)]
        [StorageVersion("3.5.6.0")]
        public bool EnableApplicationRuleValidity
        {
            get
            {
                return this.enableApplicationRuleValidity;
            }
            set
            {
                this.enableApplicationRuleValidity = value;
                this.OnPropertyChanged("EnableApplicationRuleValidity");
            }
            
        }

        /// <summary>
        /// EnableFixedRuleValidity
        /// </summary>
        [DefaultSerialization("EnableFixedRuleValidity")]
        [DefaultDuplication(DuplicationMethod.Duplicate)]
        [StorageVersion("3.5.6.0")]
        public bool EnableFixedRuleValidity
        {
            get
            {
                return this.enableFixedRuleValidity;
            }
            set
            {
                this.enableFixedRuleValidity = value;
                this.OnPropertyChanged("EnableFixedRuleValidity");
            }
        }

        /// <summary>
        /// EnableSoftRuleValidity
        /// </summary>
        [DefaultSerialization("EnableSoftRuleValidity")]
        [DefaultDuplication(DuplicationMethod.Duplicate)]
        [StorageVersion("3.5.6.0")]
        public bool EnableSoftRuleValidity
        {
            get
            {
                return this.enableSoftRuleValidity;
            }
            set
            {
                this.enableSoftRuleValidity = value;
                this.OnPropertyChanged("EnableSoftRuleValidity");
            }
        }


        [DefaultSerialization("ElreviaFunctionName")]
        [DefaultDuplication(DuplicationMethod.Duplicate)]
        [StorageVersion("3.5.6.0")]
        public string ElreviaFunctionName
        {
            get
            {
                // A null or empty stored name reads back as the default "MyFunction", so
                // CreateFunction always has a name to pass on; the field itself stays empty.
                if(string.IsNullOrEmpty(this.elreviaFunctionName))
                {
                   return  "MyFunction";
                }
                else
                    return this.elreviaFunctionName;
            }
            set
            {
                this.elreviaFunctionName = value;
                this.OnPropertyChanged("ElreviaFunctionName");
            }
        }


        [DefaultSerialization("ValidityNumber")]
        [DefaultDuplication(DuplicationMethod.Duplicate)]
        [StorageVersion("3.5.6.0")]
        public ushort ValidityNumber
        {
            get
            {
                return this.validityNumber;
            }
            set
            {
                // The number is stored before SoftValidity is assigned because that assignment
                // runs Initialize, which reads ValidityNumber; in the other order the items would
                // be built from the old number. This setter also runs whenever an item is toggled,
                // so every toggle discards and recreates all the items.
                this.validityNumber = value;
                this.validityBitArray.SoftValidity = this;
                this.OnPropertyChanged("ValidityNumber");
            }
        }

        /// <summary>
        /// SoftValidityRule
        /// </summary>
        public SoftValidityRule()
        {
            // The array holds no items until ValidityNumber is first set.
            this.validityBitArray = new ObservableBoolArray();
        }

        /// <summary>
        /// Is Valid
        /// </summary>
        /// <returns></returns>
        public bool IsValid(int applicationNo, bool ignoreFilters = false)
        {
            // Returning here keeps an unset rule valid without touching the still-empty bit array.
            if (this.ValidityNumber == 0)
            {
                return true;
            }


            //Validity Rules ... AP_Application.T1090 INT || AP_Drive_Fixed.t514 {enum}, Free code { 49152 (C0) - 65535(FFFF)}
            else
            {
                // Only this branch can return false; the fixed and function ranges, and any range
                // whose flag is off without ignoreFilters, reach the final return true. Example:
                // ValidityNumber 5 with EnableApplicationRuleValidity set and applicationNo 0
                // reads bit 0, which is set, so the result is true.
                if(ValidityNumber <= 0x7FFF) //Less than or equal to 32767
                {
                    if ((this.EnableApplicationRuleValidity | ignoreFilters))
                    {
                        return this.validityBitArray.Get(applicationNo);
                    }
                }
                else if (ValidityNumber <= 0xBFFF) //Greater than 32767 AND less than or equal to 49151
                {
                    if(EnableFixedRuleValidity | ignoreFilters)
                    {
                        return true;
                    }
                }
                else
                {
                    if (EnableSoftRuleValidity | ignoreFilters)
                    {
                        return true;
                    }
                }
                    

            }


            //All other conditions have failed
            return true;

        }


        /// <summary>
        /// Expression
        /// </summary>
        public string Expression
        {
            get
            {
                if(this.ValidityNumber == 0)
                {
                    return "(1 == 1)";
                }
                else if(this.ValidityNumber <= 0x7FFF)
                {
                    // Example: ValidityNumber 5 gives "((1 << T1090) & 5)", which is nonzero when
                    // T1090 is 0 or 2; the fixed and function ranges get the same always-true text
                    // as 0.
                    return "((1 << T1090) & " + ValidityNumber.ToString() + ")";
                }
                else
                {
                    return "(1 == 1)";
                }

            }
        }


        private RelayCommand browseToFunctionCommand;
        /// <summary>
        /// Command that browses to a function
        /// </summary>
        public ICommand BrowseToFunctionCommand
        {
            get
            {
                // Created on first read and reused afterwards; its can-execute check always
                // returns true.
                if (browseToFunctionCommand == null)
                    browseToFunctionCommand = new RelayCommand(() => BrowseToFunction(), () => CanBrowseToFunction);
                return browseToFunctionCommand;

            }
        }

        /// <summary>
        /// CanBrowseToFunction
        /// </summary>
        private bool CanBrowseToFunction
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// BrowseToFunction
        /// </summary>
        public void BrowseToFunction()
        {
            try
            {
                var selectedFunctionName = string.Empty;
                // A null editor throws NullReferenceException, and the empty catch absorbs it
                // along with any exception the editor raises, leaving the name unchanged.
                var result = this.DriveCustomizationEditor.BrowseToFunction(out selectedFunctionName);

                // The name is replaced only when the editor reports success and returns a
                // non-empty name, so a cancelled browse keeps the current one.
                if(result == true && string.IsNullOrEmpty(selectedFunctionName) == false)
                {
                    this.ElreviaFunctionName = selectedFunctionName;
                }
            }
            catch
            {
            }
            
        }

        private RelayCommand createFunctionCommand;
        /// <summary>
        /// Command that creates a function
        /// </summary>
        public ICommand CreateFunctionCommand
        {
            get
            {
                if (createFunctionCommand == null)
                    createFunctionCommand = new RelayCommand(() => CreateFunction(), () => CanCreateFunction);
                return createFunctionCommand;

            }
        }

        /// <summary>
        /// CanCreateFunction
        /// </summary>
        private bool CanCreateFunction
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// CreateFunction
        /// </summary>
        public void CreateFunction()
        {
            try
            {
                // The editor must also implement IDriveCustomizationEditor1, or the cast throws
                // InvalidCastException and the catch below leaves the name as it is. The current
                // name, or its "MyFunction" default, is passed in, and a non-empty returned name
                // is adopted.
                var selectedFunctionName = ((IDriveCustomizationEditor1)this.DriveCustomizationEditor).CreateSoftValidityFunction(this.ElreviaFunctionName);

                if (string.IsNullOrEmpty(selectedFunctionName) == false)
                {
                    this.ElreviaFunctionName = selectedFunctionName;
                }
            }
            catch
            { 
            }

        }







        public List<IValidityRule1> FixedValidityRules
        {
            get
            {
                // Read from the editor on every access, so this throws when no editor is attached.
                return DriveCustomizationEditor.FixedValidityRules;
            }
        }

        private IValidityRule1 selectedValidityRule;
        public IValidityRule1 SelectedValidityRule
        {
            get
            {
                if (this.selectedValidityRule == null)
                {
                    // The rule is looked up once by matching Id to ValidityNumber and then cached.
                    // If nothing matches, the value stays null and the lookup runs again on the
                    // next read. A cached rule is kept even if ValidityNumber later changes by
                    // another path.
                    selectedValidityRule = FixedValidityRules.Where(v => v.Id == ValidityNumber).FirstOrDefault();
                }
               
                return selectedValidityRule;                 
            }
            set
            {
                selectedValidityRule = value;
                // value must be non-null because its Id is read. The Id is cast to ushort, and the
                // number setter rebuilds the items before SelectedValidityRule is announced.
                ValidityNumber = (ushort)selectedValidityRule.Id;
                OnPropertyChanged("SelectedValidityRule");
            }
        }

        /// <summary>
        /// ValidityBitArray
        /// </summary>
        public ObservableBoolArray ValidityBitArray
        {
            get
            {
                return validityBitArray;
            }
        }

        /// <summary>
        /// This property is used in conjunction with ValidityRule type
        /// </summary>       
        public ValidityRuleType ValidityRuleType
        {
            get
            {
                // Computed from ValidityNumber on each read, so changing the number changes the
                // reported kind with no separate field.
                return GetValidityTypeFromValidityId(ValidityNumber);
            }
            set
            {
                switch (value)
                {
                    case ValidityRuleType.AlwaysValid:
                        ValidityNumber = 0;
                        break;
                    case ValidityRuleType.Application:
                        // Switching to Application selects only the first application, which is
                        // bit 0 and the item with AppNo 1.
                        ValidityNumber = 0x0001;
                        break;
                    case ValidityRuleType.PreDefined:
                        // The number is set through SelectedValidityRule. This needs an attached
                        // editor, and First throws InvalidOperationException when the list is
                        // empty.
                        SelectedValidityRule = FixedValidityRules.First();
                       
                        break;
                    case ValidityRuleType.ElreviaFunction:
                        // 49152 is 0xC000, the first number of the function range and the same
                        // value as SoftValidityRuleFunctionStartingValidityNumber.
                        ValidityNumber = 49152;
                        break;

                    default:
                        // An unlisted kind leaves the number untouched, but the ValidityRuleType
                        // change is still raised.
                        break;
                }

                OnPropertyChanged("ValidityRuleType");
            }
        }       

        /// <summary>
        /// Takes an int, so negative values and values above 0xFFFF can reach it and fall back to
        /// AlwaysValid. Example: 0x8000 (32768) gives PreDefined, and 0xC000 (49152) gives
        /// ElreviaFunction.
        /// </summary>
        public static ValidityRuleType GetValidityTypeFromValidityId(int validityNumber)
        {
            if (validityNumber == 0)
            {
                return ValidityRuleType.AlwaysValid;
            }
            else if (validityNumber > 0 && validityNumber <= 0x7FFF)
            {
                return ValidityRuleType.Application;
            }
            else if (validityNumber > 0x7FFF && validityNumber <= 0xBFFF)
            {
                return ValidityRuleType.PreDefined;
            }

            else if (validityNumber > 0xBFFF && validityNumber <= 0xFFFF)
            {
                return ValidityRuleType.ElreviaFunction;
            }
            else
            {
                return ValidityRuleType.AlwaysValid;
            }
        }

        /// <summary>
        /// Public, static and not readonly, so any code can reassign it.
        /// </summary>
        public static int SoftValidityRuleFunctionStartingValidityNumber = 0xC000;

        private ushort GetUInt16FromBitArray(BitArray validityBitArray)
        {
            // BitArray.CopyTo packs bit 0 into the lowest bit of buffer[0], and BitConverter reads
            // the two bytes in machine byte order; an array longer than 16 bits does not fit and
            // throws ArgumentException.
            var buffer = new byte[2];
            validityBitArray.CopyTo(buffer, 0);
            return BitConverter.ToUInt16(buffer, 0);
        }


        /// <summary>
        /// Occurs when Property changes
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local so that a listener removed between the null check
            // and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

       

        public void Dispose()
        {
            try
            {
                // Any exception from disposing the array is ignored.
                validityBitArray.Dispose();
            }
            catch
            { 
            }
        
        }

    }

    /// <summary>
    /// Helper class for observable collections
    /// </summary>
    public class ObservableBoolArray : ObservableCollection<BoolWrapper>, IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// Only eight items are built, for bits 0–7 with AppNo 1–8, and GetValue writes only those
        /// bits. Example: 0x0105 (261) yields items for bits 0 and 2; toggling AppNo 2 writes back
        /// 7, so bit 8 is lost.
        /// </summary>
        private int numApplications = 8;
        /// <summary>
        /// Holds only the last value assigned and is not recomputed when individual items change.
        /// </summary>
        private bool checkAll;

        /// <summary>
        /// True while CheckAll sets the items, so their change events do not each write back and
        /// rebuild the collection partway through.
        /// </summary>
        private bool flag;
        private ISoftValidity softValidity;

        /// <summary>
        /// SoftValidity
        /// </summary>
        public ISoftValidity SoftValidity
        {
            set
            {
                // Assigning a rule rebuilds the items at once; there is no getter.
                softValidity = value;
                Initialize();
            }
        }

        /// <summary>
        /// check all
        /// </summary>
        public bool CheckAll
        {
            get
            {
                return checkAll;
            }
            set
            {
                checkAll = value;
                // Without this flag, the first item change would run Initialize and Clear the
                // collection while foreach is still enumerating it, which throws
                // InvalidOperationException. After the loop a single write-back stores the
                // combined value: true gives 255 and false gives 0, which makes the rule
                // AlwaysValid.
                flag = true;
                foreach (BoolWrapper bw in this)
                    bw.Value = value;
                flag = false;
                
                UpdateValidityNumber();
            }
        }

        /// <summary>
        /// Get Value Bitwise
        /// </summary>
        public UInt16 Value
        {
            get
            {
                if(softValidity != null)
                {
                    // Reports the rule's stored number rather than a value computed from the
                    // items, and 0 before any rule is attached.
                    return softValidity.ValidityNumber;
                }
               return 0;
            }
        }

        /// <summary>
        /// Set or get value
        /// </summary>
        public bool Get(int bitIndex)
        {
            // The index is zero-based, so index 0 is the item with AppNo 1; an index outside 0–7
            // throws ArgumentOutOfRangeException.
            return base[bitIndex].Value;
        }

        /// <summary>
        /// this [index]
        /// </summary>
        public bool this[int bitIndex]
        {
            set
            {
                // Setting an item raises its change event, so unless flag is set this writes the
                // new mask back to the rule and rebuilds the collection.
                base[bitIndex].Value = value;
            }
        }

        /// <summary>
        /// Populate observable collection from int based bitarray
        /// </summary>
        private void Initialize()
        {
     
            if(this.Count > 0)
            {
                foreach(var bw in this)
                {
                    // Old items are unsubscribed before Clear so that discarded items no longer
                    // write back to the rule.
                    bw.PropertyChanged -= bw_PropertyChanged;
                }
                Clear();
            }

            // GetBytes of a ushort returns two bytes, so the BitArray has 16 bits; on a
            // little-endian machine bit 0 is the lowest bit of the number. Example: 5 sets bits 0
            // and 2, so AppNo 1 and 3 start true.
            BitArray ba = new BitArray( BitConverter.GetBytes(softValidity.ValidityNumber));
            int appNo = 1;

            foreach (bool b in ba)
            {
                BoolWrapper bw = new BoolWrapper(b, appNo);

                bw.PropertyChanged += bw_PropertyChanged;
                Add(bw);
                appNo++;

                // Stops after AppNo 8, so the upper eight bits get no items.
                if(appNo > numApplications)
                {
                    break;
                }

            }
        }

        private void bw_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateValidityNumber();
        }

        private void UpdateValidityNumber()
        {
            if(flag == false)
            {
                // Writing through ValidityNumber re-enters SoftValidity and Initialize, so the
                // item whose event led here is replaced by a fresh one.
                softValidity.ValidityNumber = GetValue();
                OnPropertyChanged("Value");
            }
        }

        private ushort GetValue()
        {
            // Example: with AppNo 1 and 3 true, bits 0 and 2 are set and the result is 5. The
            // base[i] read needs at least eight items, which Initialize supplies.
            var validityBitArray = new BitArray(numApplications, false);
            for(int i=0; i< numApplications;i++)
            {
                validityBitArray[i] = base[i].Value;
            }
            return GetUInt16FromBitArray(validityBitArray);
        }

        private ushort GetUInt16FromBitArray(BitArray validityBitArray)
        {
            // The eight-bit array fills only buffer[0], with bit 0 in its lowest bit, so the
            // result is in the range 0–255.
            var buffer = new byte[2];
            validityBitArray.CopyTo(buffer, 0);
            return BitConverter.ToUInt16(buffer, 0);
        }

      /// <summary>
       /// Occurs when Property changes
       /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        public void Dispose()
        {
            // Detaches the items and the rule but leaves the items in the collection.
            foreach(var bw in this)
            {
                bw.PropertyChanged -= bw_PropertyChanged;
            }

            softValidity = null;
        }
    }



    /// <summary>
    /// One bindable bit of the mask, keyed by its 1-based application number.
    /// </summary>
    public class BoolWrapper : INotifyPropertyChanged
    {
        private bool _value;

        public int AppNo { get; set; }
        public int AppNoMinusOne
        {
            get
            {
                // Gives the zero-based bit index for the application; for example, AppNo 3 maps to
                // bit 2.
                return AppNo - 1;
            }
        }

        public bool Value
        {
            get { return _value; }
            // Raises a Value change on every assignment, even when the value is unchanged, so each
            // set triggers a write-back in ObservableBoolArray.
            set { _value = value; OnPropertyChanged("Value"); }
        }

        public BoolWrapper(bool value, int appNo)
        {
            // The constructor writes the field directly, so creating an item raises no event.
            _value = value;
            this.AppNo = appNo;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
