/*
 * Parses a space-separated list of allowed values into items, where a token like 5..7 is an
 * inclusive range and any other token is a single value. Each item tests membership by IComparable
 * comparison. Create turns each token into T through a converter, by default Convert.ChangeType
 * with the invariant culture. Contains asks every item in order and stops at the first match.
 * GetValues expands the same items into a sequence, stepping through ranges with an increment the
 * caller supplies.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace PELTELOR.ElreVia.ProfinetIO.RecordDataEditor {

    /// <summary>
    /// Returns the value that follows t; GetValues uses it to walk from a range's min up to its
    /// max.
    /// </summary>
    internal delegate T Increment<T>(T t);

    internal class ValueList<T> where T : IConvertible {

        internal interface IValueListItem {
            bool Contains(T value);
        }

        /// <summary>
        /// Both bounds are inclusive: with min 5 and max 7, Contains is true for 5, 6 and 7. A
        /// value whose boxed form isn't IComparable is never contained.
        /// </summary>
        internal class ValueListRange : IValueListItem {
            internal T min;
            internal T max;

            #region IValueListItem Members

            public bool Contains(T value) {
                IComparable cmp = value as IComparable;
                return cmp != null && cmp.CompareTo(min) >= 0 && cmp.CompareTo(max) <= 0;
            }

            #endregion

        }

        internal class ValueListElement : IValueListItem {
            internal T value;

            #region IValueListItem Members

            public bool Contains(T value) {
                // The stored value is compared against the argument, so equality follows the
                // stored value's CompareTo. An element whose value isn't IComparable matches
                // nothing.
                IComparable cmp = this.value as IComparable;
                return cmp != null && cmp.CompareTo(value) == 0;
            }

            #endregion

        }

        internal List<IValueListItem> Items {
            get {
                return items;
            }
        }

        List<IValueListItem> items = new List<IValueListItem>();

        //-----------------------------------------------------------------------------------
        internal static ValueList<T> Create(string stValueList, TypeCode typeCode) {
            // Parsing uses the invariant culture, so a value is read the same way whatever the
            // current culture is.
            return Create(stValueList, delegate(string txt) { return (T)Convert.ChangeType(txt, typeCode, System.Globalization.CultureInfo.InvariantCulture); });
        }
        //-----------------------------------------------------------------------------------
        internal static ValueList<T> Create(string stValueList, Converter<string, T> converter) {
            List<IValueListItem> items = GetItems(stValueList, converter);
            return new ValueList<T>() { items = items };
        }
        //-----------------------------------------------------------------------------------
        protected static List<IValueListItem> GetItems(string stValueList, Converter<string, T> converter) {
            List<IValueListItem> items = new List<IValueListItem>();

            // Null or empty input yields no items, which Contains treats as accepting every value.
            if (!string.IsNullOrEmpty(stValueList)) {

                string st = stValueList;
                // Each single space separates tokens, so two spaces in a row produce an empty
                // token that is still passed to the converter.
                string[] elements = st.Split(' ');

                foreach (string element in elements) {
                    if (element.Contains("..")) {
                        string[] minmax = element.Split(new string[] { ".." }, StringSplitOptions.None);
                        // A token with more than one "..", such as 1..2..3, splits into three
                        // parts and adds no item.
                        if (minmax.Length == 2) {
                            ValueListRange item = new ValueListRange();
                            item.min = converter(minmax[0]);
                            item.max = converter(minmax[1]);
                            items.Add(item);
                        }
                    } else {
                        ValueListElement item = new ValueListElement();
                        item.value = converter(element);
                        items.Add(item);
                    }
                }
            }
            return items;
        }
        //-----------------------------------------------------------------------------------
        internal bool Contains(T value) {
            // An empty list means no restriction, so any value passes. For example, the list "1
            // 5..7" gives true for 6 and false for 4.
            if (items.Count > 0) {
                foreach (IValueListItem item in items) {
                    if (item.Contains(value)) {
                        return true;
                    }
                }
                return false;
            } else {
                return true;
            }
        }
        //-----------------------------------------------------------------------------------
        internal IEnumerable<T> GetValues(Increment<T> inc) {
            foreach (IValueListItem item in items) {
                if (item is ValueListElement) {
                    ValueListElement elem = item as ValueListElement;
                    yield return elem.value;
                } else {
                    ValueListRange range = item as ValueListRange;
                    // The min is yielded first, then inc is applied until the current value is no
                    // longer below max. With 1..3 and x+1 this yields 1, 2, 3; with min above max
                    // only min is yielded.
                    yield return range.min;
                    IComparable cmp = range.min as IComparable;

                    while (cmp.CompareTo(range.max) < 0) {
                        cmp = inc((T)cmp) as IComparable;
                        yield return (T)cmp;
                    }
                }
            }
        }
    }
}
