/*
 * Holds the manufacturer strings that ManufacturerID.GetDesc fills and IM0InfoControl.Display
 * shows; each stays null when the table has no matching entry.
 */
namespace PELTELOR.ElreVia.ProfinetIO.IM
{
    /// <summary>
    /// Descriptive strings for display in IM form
    /// </summary>
    internal class ManufacturerDesc
    {
        private string _CompanyName;
        internal string CompanyName { get { return this._CompanyName; } set { _CompanyName = value; } }

        private string _Website;
        internal string Website { get { return this._Website; } set { _Website = value; } }

        private string _HotlineNumber;
        internal string HotlineNumber { get { return this._HotlineNumber; } set { _HotlineNumber = value; } }

        private string _ProductSearch;
        /// <summary>
        /// A null or empty value disables the product link in the info control.
        /// </summary>
        internal string ProductSearch { get { return this._ProductSearch; } set { _ProductSearch = value; } }
    }
}
