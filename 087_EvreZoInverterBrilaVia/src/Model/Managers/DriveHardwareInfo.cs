namespace EvreZo.Inverter.BrilaVia.Model.Managers
{
    using System;
    using System.Linq;
    using EvreZo.Common;
    using Seldelio.Common.Constants;
    using PELTELOR.ElreVia.DeviceObject;
    using System.Linq.Expressions;

    // This class is used to restore configuration information in the event the drive configuration memory subsystem changes the cfg values.
    internal class DriveHardwareInfo
    {
        public string PowerStack { get; set; }
        public string CommsRequired { get; set; }
        public string IOOptionRequired { get; set; }
        public string SystemOptionRequired { get; set; }
        public string DriveName { get; set; }

        /// <summary>
        /// Takes a snapshot of the hardware values so they can be written back with RestoreValues.
        /// </summary>
        internal DriveHardwareInfo(IParameterSetProvider parameterSetProvider)
        {
            // Collect the configuration values
            // Using the Enum Index value here as compare via string will fail due to regional differences
            this.PowerStack = GetEnumIndex(parameterSetProvider.GetDataElement((Int64)Tag.PowerStack));
            this.CommsRequired = GetEnumIndex(parameterSetProvider.GetDataElement((Int64)Tag.CommsRequired));
            this.IOOptionRequired = GetEnumIndex(parameterSetProvider.GetDataElement((Int64)Tag.IOOptionRequired));
            this.SystemOptionRequired = GetEnumIndex(parameterSetProvider.GetDataElement((Int64)Tag.SystemOptionRequired));

            // A Copy of this so if it should change we retain the original unchanged.
            this.DriveName = parameterSetProvider.GetDataElement((Int64)Tag.DriveName).Value.ToString();
        }

        /// <summary>
        /// Writes back the snapshot and resets the change state, so the restored values do not show
        /// up as user edits.
        /// </summary>
        internal void RestoreValues(IParameterChangeManager1 parameterChangeManager)
        {
            // Using the Enum Index value here as compare via string will fail due to regional differences
            parameterChangeManager.SetValueAndResetChange((Int64)Tag.PowerStack, this.PowerStack);
            parameterChangeManager.SetValueAndResetChange((Int64)Tag.CommsRequired, this.CommsRequired);
            parameterChangeManager.SetValueAndResetChange((Int64)Tag.IOOptionRequired, this.IOOptionRequired);
            parameterChangeManager.SetValueAndResetChange((Int64)Tag.SystemOptionRequired, this.SystemOptionRequired);

            // This is a direct restore of the data from the point of wherever this is needed to be called.
            parameterChangeManager.SetValueAndResetChange((Int64)Tag.DriveName, this.DriveName);
        }

        /// <summary>
        /// Returns the enumeration's stored value text, or null if the element, its value or a
        /// match is missing.
        /// </summary>
        public string GetEnumIndex(IDataElementNode dataElement)
        {
            if (dataElement != null && dataElement.Value != null)
            {
                string outString = null;
                IEnumerationValue enumValue = dataElement.Value as IEnumerationValue;
                if (enumValue == null)
                {
                    //this is so the Power Stack can be read but havent figured oiut why as it is causong this issue and not others
                    enumValue = ((IEnumerationDataElement)dataElement.DataElement).EnumerationValues.Where(en => en.VisibleName == dataElement.Value.ToString()).SingleOrDefault();
                }

                try
                {
                    // A failure, including the cast or a null enumValue, is swallowed and gives
                    // null.
                    outString = ((IEnumerationDataElement)dataElement.DataElement).GetValueForEnumeration(enumValue);
                }
                catch { } //Do nothing the value shouldnt be vital if it isnt found

                return outString;
            }
            return null;
        }
    }
}
