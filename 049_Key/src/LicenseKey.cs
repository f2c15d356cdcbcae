/*
 * Holds a license made of company, serial number and software key, and checks each part as it is
 * set: every setter runs its validator and throws the invalid-key exception on bad data. Checking
 * the software key also fills in the product, version and expiration date, all decoded from fixed
 * hex groups of the key. IsValid runs the full check plus SoftwareInformation.ValidateKey once and
 * caches the answer until ResetValidLicense is called. Keys are read from values under
 * HKEY_LOCAL_MACHINE and written back by running regproducts.exe from the application folder,
 * which is judged by its exit code.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Security.Permissions;
using System.Text;
using Microsoft.Win32;

namespace Key
{
    public class LicenseKey
    {
        #region Private Fields

        /// <summary>
        /// Furthest ahead of today, in days, that a key's expiration may lie; a later date makes
        /// the key invalid.
        /// </summary>
        private const int MaxExpirateDays = 365;

        /// <summary>
        /// Set through SetDefaultProduct and given to every key made with the parameterless
        /// constructor; it must be set before FromRegistry is called, or that constructor throws.
        /// </summary>
        private static ProductInformation defaultProduct;

        private string _company;
        private DateTime? _expirationDate;
        /// <summary>
        /// Product, version and expiration are filled only by ValidateSoftwareKey; until then they
        /// stay null.
        /// </summary>
        private ProductInformation _productCode;
        private string _serialNumber;
        private string _softwareKey;
        private SoftwareVersion _softwareVersion;
        /// <summary>
        /// Cached IsValid result; null means it has not been computed yet.
        /// </summary>
        private bool? _isValid;
        #endregion Private Fields

        #region Public Constructors
        /// <summary>
        /// Builds an empty key for the default product; it has no company, serial or software key,
        /// so IsValid on it is false.
        /// </summary>
        public LicenseKey()
        {
            if (defaultProduct == null)
            {
                throw new InvalidOperationException("There is not a default product code configured.");
            }

            _productCode = defaultProduct;
        }

        /// <summary>
        /// The serial number is set before the software key because validating the key reads the
        /// serial; the other order would throw for a missing serial.
        /// </summary>
        public LicenseKey(string company, string serialNumber, string softwareKey)
        {
            this.Company = company;
            this.SerialNumber = serialNumber;
            this.SoftwareKey = softwareKey;
        }

        /// <summary>
        /// Copies only the three strings, without validation; product, version and expiration stay
        /// null until Validate or IsValid runs.
        /// </summary>
        public LicenseKey(LicenseKey key)
        {
            _company = key.Company;
            _serialNumber = key.SerialNumber;
            _softwareKey = key.SoftwareKey;
        }
        #endregion Public Constructors

        #region Public Properties
        public string Company
        {
            get { return _company; }
            set
            {
                _company = value;
                ValidateCompany();
            }
        }

        public DateTime? ExpirationDate
        {
            get { return _expirationDate; }
        }

        /// <summary>
        /// True whenever no expiration date is stored, which includes a key that has not been
        /// validated yet.
        /// </summary>
        public bool NeverExpires
        {
            get { return !this._expirationDate.HasValue; }
        }

        public ProductInformation ProductCode
        {
            get { return _productCode; }
        }

        public string SerialNumber
        {
            get { return _serialNumber; }
            set
            {
                _serialNumber = value;
                ValidateSerialNumber();
            }
        }

        /// <summary>
        /// After a successful set, the stored key has its hyphens and spaces removed, so the getter
        /// returns the 20-digit form.
        /// </summary>
        public string SoftwareKey
        {
            get { return _softwareKey; }
            set
            {
                _softwareKey = value;
                ValidateSoftwareKey();
            }
        }

        public SoftwareVersion SoftwareVersion
        {
            get { return _softwareVersion; }
        }

        /// <summary>
        /// Runs all field checks, then the expiry check, and remembers the outcome; only the
        /// invalid-key exception counts as invalid, while any other exception propagates and leaves
        /// the cache empty.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (!_isValid.HasValue)
                {
                    try
                    {
                        this.Validate();
                        SoftwareInformation.ValidateKey(this);
                        _isValid = true;
                    }
                    catch (VeltebexInvalidLicenseKeyException)
                    {
                        _isValid = false;
                    }
                }

                return _isValid.Value;
            }
        }
        #endregion Public Properties

        #region Public Methods
        public static void SetDefaultProduct(ProductInformation defaultProductInformation)
        {
            defaultProduct = defaultProductInformation;
        }

        /// <summary>
        /// Reads CompanyName, SerialNumber and SoftwareKey from the given subkey under
        /// HKEY_LOCAL_MACHINE. A missing subkey, or values that fail validation, give back an empty
        /// default key instead of throwing, so callers always get a key and must check IsValid.
        /// </summary>
        public static LicenseKey FromRegistry(string regKeyPath)
        {
            var key = new LicenseKey();

            try
            {
                using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(regKeyPath))
                {
                    if (registryKey != null)
                    {
                        var company = registryKey.GetValue("CompanyName") as string;
                        var serialNumber = registryKey.GetValue("SerialNumber") as string;
                        var softwareKey = registryKey.GetValue("SoftwareKey") as string;

                        try
                        {
                            key = new LicenseKey(company, serialNumber, softwareKey);
                        }
                        catch (VeltebexInvalidLicenseKeyException)
                        {
                            key = new LicenseKey();
                        }
                    }
                }
            }
            catch (VeltebexInvalidLicenseKeyException)
            {
            }

            return key;
        }

        public void Validate()
        {
            this.ValidateCompany();
            this.ValidateSerialNumber();
            this.ValidateSoftwareKey();
        }

        public void ResetValidLicense()
        {
            _isValid = null;
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        public void SaveToRegistry()
        {
            // The arguments reach regproducts.exe as: /instlic, the product name, the software
            // key, the serial number, the company, then SoftwareInformation.CompanyName.
            RunRegProducts("/instlic", this.SoftwareKey, this.SerialNumber, this.Company);
        }

        /// <summary>
        /// Builds a command line of quoted arguments, with the command first, then
        /// SoftwareInformation.ProductName, the given arguments and SoftwareInformation.CompanyName
        /// last, and runs regproducts.exe from the application base folder.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", Justification = "TODO: Fix and remove this when possible.")]
        internal static void RunRegProducts(string commandName, params string[] args)
        {
            var sb = new StringBuilder();
            sb.AppendFormat("\"{0}\" ", EscapeArgument(commandName));
            sb.AppendFormat("\"{0}\" ", EscapeArgument(SoftwareInformation.ProductName));

            foreach (var arg in args)
            {
                sb.AppendFormat("\"{0}\" ", EscapeArgument(arg));
            }

            sb.AppendFormat("\"{0}\" ", EscapeArgument(SoftwareInformation.CompanyName));

            var proc = Process.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "regproducts.exe"), sb.ToString());

            // Polls once a second at most three times: countTimes is tested before it is
            // incremented, so sleeps happen at counts 0, 1 and 2, giving the tool about three
            // seconds. A process still running after that is killed and reported as a failure, as
            // is any nonzero exit code.
            var countTimes = 0;

            while (!proc.HasExited && countTimes++ < 3)
            {
                System.Threading.Thread.Sleep(1000);
            }

            if (!proc.HasExited)
            {
                proc.Kill();
                throw new InvalidOperationException();
            }

            if (proc.ExitCode != 0)
            {
                throw new InvalidOperationException();
            }
        }
        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Prepares a value to sit inside double quotes: backslashes before a quote are doubled and
        /// the quote is escaped, and trailing backslashes are doubled so they do not escape the
        /// closing quote. For example, say "hi" becomes say \"hi\", and dir\ becomes dir\\. Null
        /// returns null, which AppendFormat prints as an empty quoted argument.
        /// </summary>
        private static string EscapeArgument(string value)
        {
            if (value == null)
            {
                return null;
            }

            var escaped = System.Text.RegularExpressions.Regex.Replace(value, @"(\\*)""", @"$1$1\""");
            return System.Text.RegularExpressions.Regex.Replace(escaped, @"(\\+)$", "$1$1");
        }

        /// <summary>
        /// Reflected 16-bit CRC starting from zero: each character's full 16-bit value is XORed in,
        /// then eight shift steps XOR in the polynomial whenever the low bit was set. With
        /// polynomial 0xA081 it gives the same result as VeltebexKeyIdMaker.GetId. size must not
        /// exceed the string length; callers pass Length.
        /// </summary>
        private static ushort GetCRC(string puch, ushort size, int polinomio)
        {
            ushort posAtual, posBit;
            ushort cRes = 0;
            for (posAtual = 0; posAtual < size; posAtual++)
            {
                cRes ^= puch[posAtual];
                for (posBit = 0; posBit < 8; posBit++)
                {
                    if (Convert.ToBoolean(cRes & 1))
                    {
                        cRes = (ushort)((cRes >> 1) ^ polinomio);
                    }
                    else
                    {
                        cRes >>= 1;
                    }
                }
            }

            return cRes;
        }

        /// <summary>
        /// Decodes the key. After separators are removed, the 20 hex digits form five groups:
        /// digits 0-3 hold the product, 4-7 the version, 8-11 the serial check, 12-15 the mask and
        /// 16-19 the expiration. The mask from GetFactorKey is XORed into the first three groups.
        /// For example, 0001-0002-0003-0004-0005 has mask 0x0004, so the product ID is 0x0005, the
        /// version ID is 0x0006, and the CRC of the serial number must equal 0x0007.
        /// </summary>
        private void ValidateSoftwareKey()
        {
            if (string.IsNullOrEmpty(_softwareKey))
            {
                throw new VeltebexInvalidLicenseKeyException(Strings.LicenseKey_InformationNotFound);
            }

            // Accepts five groups of four hex digits joined all by hyphens or all by spaces, or
            // twenty hex digits with no separator; mixed separators fail.
            if (!System.Text.RegularExpressions.Regex.IsMatch(
                     _softwareKey, "(^([0-9A-Fa-f]{4}[-]{1}[0-9A-Fa-f]{4}[-]{1}[0-9A-Fa-f]{4}[-]{1}[0-9A-Fa-f]{4}[-]{1}[0-9A-Fa-f]{4})$)|(^([0-9A-Fa-f]{4}[ ]{1}[0-9A-Fa-f]{4}[ ]{1}[0-9A-Fa-f]{4}[ ]{1}[0-9A-Fa-f]{4}[ ]{1}[0-9A-Fa-f]{4})$)|(^([0-9A-Fa-f]{20})$)"))
            {
                throw new VeltebexInvalidLicenseKeyException(Strings.LicenseKey_InvalidFormatKey);
            }

            // The serial check below needs the serial number, so a key set before its serial is
            // rejected.
            if (string.IsNullOrEmpty(_serialNumber))
            {
                throw new VeltebexInvalidLicenseKeyException(Strings.LicenseKey_IncorrectKeySoftware);
            }

            // Writes the compact form back into the field, so the fixed offsets below always
            // apply.
            _softwareKey = _softwareKey.Replace("-", string.Empty).Replace(" ", string.Empty);

            var serial = Convert.ToUInt16(_softwareKey.Substring(8, 4), 16);

            var serialTest = GetCRC(_serialNumber, (ushort)_serialNumber.Length, 0x0000A081);

            serial ^= GetFactorKey();

            if (serialTest != serial)
            {
                throw new VeltebexInvalidLicenseKeyException(Strings.LicenseKey_InvalidSerialNumber);
            }

            var codigoProduto = Convert.ToUInt16(_softwareKey.Substring(0, 4), 16);

            codigoProduto ^= GetFactorKey();

            // FindById falls back to ProductInformation.Lite when no product has this ID, so an
            // unknown product code does not fail here.
            _productCode = ProductInformation.FindById(codigoProduto);

            var codigoVersao = Convert.ToUInt16(_softwareKey.Substring(4, 4), 16);

            codigoVersao ^= GetFactorKey();

            // Null here means no version from 0.00 to 99.99 matches the ID; that case is rejected
            // at the end.
            _softwareVersion = SoftwareVersion.FindById(codigoVersao);

            if (_softwareVersion != null)
            {
                // The expiration group is masked with a CRC of the serial, product code and
                // version text, which ties the date to the rest of the key.
                string text = string.Format(
                                        CultureInfo.InvariantCulture,
                                        "{0}{1}{2}", 
                                         _serialNumber, 
                                        _productCode.Code, 
                                        _softwareVersion.Text);

                ushort testChaveVal = GetCRC(text, (ushort)text.Length, 0x0000A6DF);

                var chaveVal = Convert.ToUInt16(_softwareKey.Substring(16, 4), 16);

                chaveVal ^= testChaveVal;

                // After unmasking, chaveVal is a day count from this base date; zero means the key
                // never expires.
                var currentDate = new DateTime(1970, 1, 1);

                TimeSpan daysResult = (DateTime.Now - currentDate);

                // Days from now until expiration; a value over 365 fails. For example, if today is
                // day 20000 from the base date, 20100 gives 100 and is accepted, while 20400 gives
                // 400 and is rejected. Past dates give a negative count and are accepted.
                int diasCorrente = (chaveVal - daysResult.Days);

                if (chaveVal == 0)
                {
                    _expirationDate = null;
                }
                else if (diasCorrente <= MaxExpirateDays)
                {
                    _expirationDate = new DateTime(1970, 1, 1).AddDays(chaveVal);
                }
                else
                {
                    throw new VeltebexInvalidLicenseKeyException(Strings.LicenseKey_InvalidDays);
                }

                // A key whose date has arrived is still decoded, but its product is replaced by
                // the one looked up with the fixed ID below; SoftwareInformation.ValidateKey then
                // reports it as expired, so IsValid is false.
                if (this._expirationDate.HasValue && this._expirationDate.Value <= DateTime.Today)
                {
                    this._productCode = ProductInformation.FindById(670);
                }
            }
            else
            {
                throw new VeltebexInvalidLicenseKeyException(Strings.LicenseKey_InvalidVersion);
            }
        }

        /// <summary>
        /// A company only needs to be non-empty.
        /// </summary>
        private void ValidateCompany()
        {
            if (string.IsNullOrEmpty(_company))
            {
                throw new VeltebexInvalidLicenseKeyException(Strings.LicenseKey_InformationNotFound);
            }
        }

        /// <summary>
        /// Serial numbers must be non-empty and contain only ASCII letters and digits.
        /// </summary>
        private void ValidateSerialNumber()
        {
            if (string.IsNullOrEmpty(_serialNumber))
            {
                throw new VeltebexInvalidLicenseKeyException(Strings.LicenseKey_InformationNotFound);
            }

            if (!System.Text.RegularExpressions.Regex.IsMatch(_serialNumber, "^[0-9A-Za-z]+$"))
            {
                throw new VeltebexInvalidLicenseKeyException(Strings.LicenseKey_InvalidSerialNumber);
            }
        }

        /// <summary>
        /// Mask taken from hex digits 12-15 of the compact key; it is only meaningful after the
        /// separators are removed.
        /// </summary>
        private ushort GetFactorKey()
        {
            return Convert.ToUInt16(_softwareKey.Substring(12, 4), 16);
        }
        #endregion Private Methods
    }
}
