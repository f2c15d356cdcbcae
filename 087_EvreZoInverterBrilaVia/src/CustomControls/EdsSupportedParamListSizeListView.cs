/*
 * Fills a ListView with every value held in a public static field of EdsSupportedParamListSize,
 * read by reflection when the control is constructed.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Controls;
using EvreZo.Common;

namespace EvreZo.Inverter.BrilaVia.CustomControls
{
    public class EdsSupportedParamListSizeListView : ListView
    {
        /// <summary>
        /// Default constructor for class EdsSupportedParamListSizeListView
        /// </summary>
        public EdsSupportedParamListSizeListView()
        {
            Type EdsSupportedParamListSizeType = typeof(EdsSupportedParamListSize);

            FieldInfo[] fields = EdsSupportedParamListSizeType.GetFields(BindingFlags.Static | BindingFlags.Public);
            List<EdsSupportedParamListSize> tempList = new List<EdsSupportedParamListSize>();

            foreach (FieldInfo f in fields)
            {
                // Passing null reads a static field; the cast throws if any public static field of
                // that type holds a value that is not an EdsSupportedParamListSize.
                EdsSupportedParamListSize myEsplsObj = (EdsSupportedParamListSize)f.GetValue(null);

                tempList.Add(myEsplsObj);
            }

            // The list is fixed once the control is built, and its order follows what GetFields
            // returns, which need not match declaration order.
            this.ItemsSource = tempList;
        }
    }
}
