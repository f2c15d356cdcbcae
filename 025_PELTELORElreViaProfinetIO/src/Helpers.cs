/*
 * Converts between space-separated value lists and integer lists, and compares two lists by
 * membership. In a value list, each token is either one integer or an inclusive range a..b.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.ProfinetIO
{
    /// <summary>
    /// Helper methods
    /// </summary>
    class Helpers
    {
        /// <summary>
        /// converts a valuelist to a integer list
        /// </summary>
        /// <param name="valueList">valuelist, see EtherCAT import</param>
        /// <returns>integer list</returns>
        public static List<int> ValueListT_to_Int_List(string valueList)
        {
            List<int> intList = new List<int>();
            if (valueList != null)
            {
                foreach (string singleValue in valueList.Split(' '))
                {
                    // A range token is expanded inclusively, e.g. "3..5" adds 3, 4, 5, and nothing
                    // is added when the start exceeds the end. A null list gives an empty result,
                    // but an empty string or a double space yields an empty token, and int.Parse
                    // throws FormatException on it.
                    if (singleValue.Contains(".."))
                    {
                        string[] rangeEndpoints = singleValue.Split(new string[] { ".." }, StringSplitOptions.None);
                        for (int i = int.Parse(rangeEndpoints[0]); i <= int.Parse(rangeEndpoints[1]); i++)
                        {
                            intList.Add(i);
                        }
                    }
                    else
                    {
                        intList.Add(int.Parse(singleValue));
                    }
                }
            }
            return intList;

        }

        /// <summary>
        /// creates a valuelist 
        /// </summary>
        /// <param name="intList">integer list</param>
        /// <returns>valuelist</returns>
        public static string Int_List_to_ValueListT(List<int> intList)
        {
            if (intList.Count == 0) return string.Empty;

            // -2 is a sentinel: endValue is the last value seen and endValueRecieved the last one
            // written, so a run is open while they differ. Trace for [1,2,3,5]: 1 is written, 2
            // and 3 extend the run, and 5 first appends "..3" then " 5", giving "1..3 5".
            int endValue = -2, endValueRecieved = -2;
            string res = string.Empty;

            foreach (int i in intList)
            {
                if (endValue + 1 == i)
                {
                    endValue = i;
                    // A run that reaches the last element has no later value to close it, so its
                    // end is written here.
                    if (i == intList[intList.Count - 1])
                        res += ".." + i.ToString();
                }
                else
                {
                    if (endValueRecieved != endValue)
                        res += ".." + endValue.ToString();

                    res += " " + i.ToString();
                    endValue = i;
                    endValueRecieved = endValue;
                }
            }

            return res.Trim();
        }

        /// <summary>
        /// Compare two lists, both lists has to contain the elements
        /// </summary>
        /// <typeparam name="T">element typpe</typeparam>
        /// <param name="l1">list 1</param>
        /// <param name="l2">list 2</param>
        /// <returns></returns>
        public static bool CompareLists<T>(List<T> l1, List<T> l2)
        {
            // Membership is checked both ways, so order and duplicates are ignored: [1,1,2] and
            // [2,1] compare equal. A null on either side gives false, even when both are null.
            if (l1 == null || l2 == null)
                return false;

            foreach (T elem in l1)
                if (!l2.Contains(elem))
                    return false;
            foreach (T elem in l2)
                if (!l1.Contains(elem))
                    return false;
            return true;
        }
    }
}
