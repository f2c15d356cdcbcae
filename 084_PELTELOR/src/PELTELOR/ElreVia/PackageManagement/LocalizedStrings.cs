/*
 * Applies the same split as the localized paths, but to plain text: a value starting with "$"
 * refers to a StringTable entry, and anything else is literal text. Create decides the kind, so
 * callers work through ILocalizedString or ILocalizedString2 without knowing which one they hold.
 * StringTableString keeps only the id and the table and asks the table on every read, so it
 * reflects edits made after it was created.
 */
using System;
using System.Globalization;
using PELTELOR.ElreVia;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>
    /// Represents a string that is predefined in a stringtable OR a fixed value.
    /// 
    /// Implements the ILocalizedString interface.
    /// </summary>
    internal abstract class AbstractLocalizedString : ILocalizedString, ILocalizedString2
    {
        #region ILocalizedString Members

        public abstract string LocalizedString { get; }

        public abstract CultureInfo[] DefinedCultures { get; }

        public abstract string GetLocalizedString(CultureInfo culture);

        #endregion

        #region ILocalizedString2 Members

        public abstract string NeutralString { get; }
        public abstract string Id { get; }

        #endregion

        internal static ILocalizedString Create(string stValue, StringTable stringTable)
        {
            if (stValue == null)
                throw new ArgumentNullException("stValue");

            // The invariant-culture lookup acts as a check: it goes straight to the neutral
            // string, so an id unknown to the table throws XmlSchemaException at creation.
            // Example: "$Title" is checked and keeps the id "Title".
            if (stValue.StartsWith("$"))
            {
                StringTableString retVal = new StringTableString(stValue.Substring(1), stringTable);
                retVal.GetLocalizedString(CultureInfo.InvariantCulture);
                return retVal;
            }
            else
                return new FixedString(stValue);
        }
    }


    /// <summary>
    /// Implementation of ILocalizedString - interface for normal strings
    /// </summary>
    internal class FixedString : AbstractLocalizedString
    {
        private string _st;

        #region public methods
        internal FixedString(string st)
        {
            if (st == null)
                throw new ArgumentNullException("st");

            _st = st;
        }
        #endregion

        public override string LocalizedString { get { return _st; } }

        /// <summary>
        /// Literal text has no translations, so every culture gets the same text, and Id is that
        /// text too.
        /// </summary>
        public override CultureInfo[] DefinedCultures { get { return new CultureInfo[0]; } }

        public override string GetLocalizedString(CultureInfo culture) { return _st; }

        public override string NeutralString { get { return _st; } }
        public override string Id { get { return _st; } }
        public override string ToString()
        {
            return Id;
        }
    }

    /// <summary>
    /// Implementation of ILocalizedString - interface for stringtable strings
    /// </summary>
    internal class StringTableString : AbstractLocalizedString
    {
        private string _stId;
        private StringTable _stringTable;

        #region public methods
        internal StringTableString(string stId, StringTable stringTable)
        {
            if (stId == null)
                throw new ArgumentNullException("stId");

            if (stringTable == null)
                throw new ArgumentNullException("stringTable");

            _stId = stId;
            _stringTable = stringTable;
        }
        #endregion

        public override CultureInfo[] DefinedCultures { get { return _stringTable.GetDefinedCultures(_stId); } }

        /// <summary>
        /// Uses the thread's UI culture. The culture overload tries the culture and then its
        /// parents before falling back to the neutral string.
        /// </summary>
        public override string LocalizedString { get { return _stringTable.GetLocalizedString(_stId); } }

        public override string GetLocalizedString(CultureInfo culture) { return _stringTable.GetLocalizedString(_stId, culture); }

        public override string NeutralString { get { return _stringTable.GetNeutralString(_stId); } }
        /// <summary>
        /// Adds the "$" marker back, so Id round-trips through Create: "$Title" goes in and
        /// "$Title" comes out.
        /// </summary>
        public override string Id { get { return "$" + _stId; } }
        public override string ToString()
        {
            return Id;
        }
    }
}
