/*
 * Offers a single conversion switch for several selected signals. It shows their shared
 * EnableConversion state, and it passes a change on to each signal's own property list, whose
 * handler then updates that signal. The list is built the first time PropertyList is read.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    public class SignalMultiSelectGroup
    {
        private PropertyContainer _PropertyList;

        private List<ConfigSignal> SignalList;

        /// <summary>
        /// Must equal ConfigSignal.ENABLECONV_ID, because it indexes each signal's property list.
        /// </summary>
        public const uint ENABLECONV_ID = 9;

        public SignalMultiSelectGroup(List<ConfigSignal> Signals)
        {
            this.SignalList = Signals;
        }

        /// <summary>
        /// The property list that is displayed in the GUI.
        /// </summary>
        public PropertyContainer PropertyList
        {
            get 
            {
                if (this._PropertyList == null)
                    InitializeProperties();
                return _PropertyList; 
            }
        }

        /// <summary>
        /// Initializes the PropertyContainer-Object
        /// </summary>
        private void InitializeProperties()
        {
            _PropertyList = new PropertyContainer();
            this._PropertyList.PropertyValueChanged += new PropertyValueChangedHandler(PropertyList_PropertyValueChanged);            

            //CATEGORY CONVERSION
            //EnableConversion
            StringCustomProperty propertyString ;

            bool firstConV = false;
            bool allConVEq = true;

            // The shown value is the common flag, or empty when the signals differ. An empty
            // selection keeps firstConV false and shows False.
            if (this.SignalList.Count > 0)
                firstConV = SignalList[0].bEnableConversion;

            foreach (ConfigSignal cSig in this.SignalList)
            {
                if (firstConV != cSig.bEnableConversion)
                {
                    allConVEq = false;
                    break;
                }
            }

            propertyString = new StringCustomProperty(ENABLECONV_ID, Strings.EnableConv, Strings.EnableConvDescription, Strings.ConversionCategory, (allConVEq == true ? firstConV.ToString() : ""));
            propertyString.SetDropDownStyle(new string[] { "True", "False" }, false);
            this.PropertyList.Add(propertyString);
        }


        /// <summary>
        /// Updates the corresponding member variable, whenever one of the user changes a property in the property list
        /// </summary>
        private void PropertyList_PropertyValueChanged(Object sender, PropertyValueChangedArgs e)
        {
            CustomProperty prop = e.ChangedProperty;

            switch (prop.Key)
            {
                case ENABLECONV_ID:
                    foreach (ConfigSignal cSig in this.SignalList)
                    {
                        // Signals longer than 64 bits have the switch locked and are skipped.
                        // Reading a signal's PropertyList builds that signal's list if it does not
                        // exist yet.
                        if (cSig.PropertyList[ENABLECONV_ID].IsReadOnly == false)
                            cSig.PropertyList[ENABLECONV_ID].Value = prop.Value;
                    }
                    break;
            }
        }
    }
}
