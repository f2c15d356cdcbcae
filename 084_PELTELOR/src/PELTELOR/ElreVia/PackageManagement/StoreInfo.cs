/*
 * Holds one SKU number, which is set in the constructor and exposed read-only.
 */
namespace PELTELOR.ElreVia.PackageManagement
{
    internal class StoreInfo : IStoreInfo
    {
        private string _sKUNumber;

        internal StoreInfo(string sKUNumber)
        {
            _sKUNumber = sKUNumber;
        }

        public string SKUNumber
        {
            get { return _sKUNumber; }
        }
    }
}
