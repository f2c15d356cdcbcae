/*
 * Keeps the static catalogue of products that license keys refer to, and looks products up by code
 * or by a 16-bit ID, which is the CRC of the code from VeltebexKeyIdMaker. Setting Produtos stores
 * a copy and makes its first entry Lite, the fallback both lookups return when nothing matches.
 * Produtos must be set before any lookup; reading it while unset makes ToArray throw
 * ArgumentNullException.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Key
{
    [SuppressMessage("StyleCop.CSharp.OrderingRules", 
                     "SA1204:StaticElementsMustAppearBeforeInstanceElements",
                     Justification = "TODO: Fix and remove thiw when possible")]
    public class ProductInformation
    {
        #region  Private Fields
        private readonly Func<string> _licenseNameInitializer;
        private static ProductInformation[] _products;
        #endregion Private Fields

        #region Public Constructors

        public ProductInformation()
        {
        }

        public ProductInformation(string code, string name, string operationMode, Func<string> licenseNameInitializer)
        {
            this.Code = code;
            this.Name = name;
            this.OperationMode = operationMode;
            _licenseNameInitializer = licenseNameInitializer;
        }
        #endregion Public Constructors

        #region Public Properties
        /// <summary>
        /// Both the getter and the setter copy, so callers cannot change the catalogue through an
        /// array they hold; an empty array makes Lite null.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Seems to be a bug in FxCop")]
        public static ProductInformation[] Produtos
        {
            get { return _products.ToArray(); }
            set
            {
                _products = value.ToArray();
                Lite = _products.FirstOrDefault();
            }
        }

        /// <summary>
        /// Gets Veltebex Lite version.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", Justification = "Identifier is in correct casing")]
        [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification = "Identifier name is correct")]
        public static ProductInformation Lite { get; private set; }

        public ushort Id
        {
            // Recomputed on every read, so FindById hashes each product's code once per lookup; if
            // two codes share an ID, the earlier product in the array wins.
            get { return VeltebexKeyIdMaker.GetId(this.Code); }
        }

        public string Code { get; private set; }

        /// <summary>
        /// Runs the initializer on every read, so the name is not cached and can change between
        /// reads.
        /// </summary>
        public string LicenseName
        {
            get { return _licenseNameInitializer.Invoke(); }
        }

        public string Name { get; private set; }

        public string OperationMode { get; private set; }
        #endregion Public Properties

        #region Public Methods
        public static ProductInformation FindById(ushort id)
        {
            ProductInformation product = Array.Find(Produtos, product_ => product_.Id.Equals(id));

            if (product != null)
            {
                return product;
            }

            return Lite;
        }

        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        public static ProductInformation FindByCode(string code)
        {
            // Exact, case-sensitive match on Code; a code that matches nothing gives Lite.
            ProductInformation product = Array.Find(Produtos, product_ => product_.Code.Equals(code));

            if (product != null)
            {
                return product;
            }

            return Lite;
        }
        #endregion Public Methods
    }
}
