/*
 * Saves the element list's column widths as an int[] value named ColumnWidths under a fixed subkey
 * of the user option root. The getter returns null when no value of that type is stored, and the
 * editor takes that as the cue to use default widths.
 */
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.VisualEditor.VisualElemList;
using PELTELOR.ElreVia.Controls.Collections;

namespace PELTELOR.ElreVia.VisualEditor.VisualElemList
{
    abstract class VisualElemListOptionsHelper
    {
        public static readonly string SUB_KEY = "{779B0A62-C495-4877-B9C3-ABBEAED78C68}";
        private static readonly string COLUMN_WIDTHS = "ColumnWidths";

        public static int[] ColumnWidths
        {
            get
            {
                // Checking the type means a value stored with another type reads as null instead
                // of failing the cast.
                if (OptionKey.HasValue(COLUMN_WIDTHS, typeof(int[])))
                {
                    return (int[])OptionKey[COLUMN_WIDTHS];
                }
                return null;
            }
            set
            {
                OptionKey[COLUMN_WIDTHS] = value;
            }
        }
        static private IOptionKey OptionKey
        {
            get
            {
                // Each access calls CreateSubKey, so the subkey exists before the first read or
                // write.
                return SystemInstances.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY);
            }
        }
    }
}
