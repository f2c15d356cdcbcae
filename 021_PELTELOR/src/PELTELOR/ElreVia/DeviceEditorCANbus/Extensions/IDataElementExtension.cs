using System;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Extensions
{
    /// <summary>
    /// This extension provides additional read methods for defaultValue / Value of IDataElement with parsing to given type.
    /// </summary>
    public static class IDataElementExtension
    {
        /// <summary>
        /// Null, and elements that are not IDataElement6, count as writable. Only an IDataElement6
        /// whose access right lacks Write is read-only.
        /// </summary>
        public static bool IsWritable(this IDataElement dataElement)
        {
            if (dataElement == null || 
                !(dataElement is IDataElement6) || 
                (dataElement as IDataElement6).GetAccessRight(false).IsWritable())
            {
                return true;
            }
            return false;
        }

        public static void ConnectToControl(this IDataElement dataElement, Control ctrl)
        {
            // The Tag must be set first because UpdateEnableFlag reads it.
            ctrl.Tag = dataElement;
            ctrl.UpdateEnableFlag();
        }

        public static void ConnectToControl(this List<IDataElement> dataElementList, Control ctrl)
        {
            ctrl.Tag = dataElementList;
            ctrl.UpdateEnableFlag();
        }

        /// <summary>
        /// reads default value and converts to UInt.
        /// </summary>
        /// <param name="dataElement">dataelement which should be read</param>
        /// <returns>converted default value</returns>
        public static uint ReadDefaultUIntValue(this IDataElement dataElement)
        {
            // Any conversion failure gives 0, including negative or too-large values that
            // Convert.ToUInt32 rejects. Such a failure cannot be told apart from a real default of
            // 0.
            uint iValue = 0;
            object iVal = null;
            PELTELOR.ElreVia.Core.LanguageModel.TypeClass typeClass = default(PELTELOR.ElreVia.Core.LanguageModel.TypeClass);
            try
            {
                APEnvironment.LanguageModelMgr.GetConverterFromIEC().GetInteger(dataElement.DefaultValue, out iVal, out typeClass);
                iValue = System.Convert.ToUInt32(iVal);
            }
            catch
            {
            }
            return iValue;
        }

        /// <summary>
        /// reads value and converts to UInt.
        /// </summary>
        /// <param name="dataElement">dataelement which should be read</param>
        /// <returns>converted default value</returns>
        public static uint ReadUIntValue(this IDataElement dataElement)
        {
            // Same rules as ReadDefaultUIntValue, applied to the current Value. On failure the
            // result is 0.
            uint iValue = 0;
            object iVal = null;
            PELTELOR.ElreVia.Core.LanguageModel.TypeClass typeClass = default(PELTELOR.ElreVia.Core.LanguageModel.TypeClass);
            try
            {
                APEnvironment.LanguageModelMgr.GetConverterFromIEC().GetInteger(dataElement.Value, out iVal, out typeClass);
                iValue = System.Convert.ToUInt32(iVal);
            }
            catch
            {
            }
            return iValue;
        }
    }
}
