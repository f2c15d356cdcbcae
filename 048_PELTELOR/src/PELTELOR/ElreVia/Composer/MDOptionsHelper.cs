/*
 * Persists page and printer settings as binary-serialized byte arrays under one subkey of the
 * default option root, and restores them. SetPageAndPrinterSettings serializes both objects with
 * BinaryFormatter and stores the bytes under the names PageSettings and PrinterSettings.
 * GetPageAndPrinterSettings reads those values back and deserializes them through
 * PrintSettingsBinder, which admits only System.Drawing.Printing types and a short list of
 * mscorlib types. Both methods reach storage through the OptionKey property, so they read and
 * write the same subkey.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using System.Drawing.Printing;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// Declared abstract and holds only static members, so it is used without an instance.
    /// </summary>
    public abstract class MDOptionsHelper
    {
        private static readonly string PAGE_SETTINGS = "PageSettings";
        private static readonly string PRINTER_SETTINGS = "PrinterSettings";

        /// <summary>
        /// Name of the subkey under the default option root that holds both stored values;
        /// OptionKey uses it as-is.
        /// </summary>
        private static readonly string SUB_KEY = "{A50130B7-7601-4571-8749-3172B739A380}";

        /// <summary>
        /// Each out parameter starts as a freshly constructed default and is replaced only when a
        /// byte array is stored under its name. When nothing has been saved yet, the caller gets
        /// two default objects rather than nulls. A binder rejection surfaces from this method as a
        /// SerializationException.
        /// </summary>
        public static void GetPageAndPrinterSettings(out PageSettings pageSettings, out PrinterSettings printerSettings)
        {
            pageSettings = new PageSettings();
            printerSettings = new PrinterSettings();

            byte[] brPageSettings;
            // HasValue is asked with typeof(byte[]), so a value stored under the name with another
            // type is treated as absent.
            if (OptionKey.HasValue(PAGE_SETTINGS, typeof(byte[])))
                brPageSettings = (byte[])OptionKey[PAGE_SETTINGS];
            else
                brPageSettings = null;

            byte[] brPrinterSettings;
            if (OptionKey.HasValue(PRINTER_SETTINGS, typeof(byte[])))
                brPrinterSettings = (byte[])OptionKey[PRINTER_SETTINGS];
            else
                brPrinterSettings = null;

            if (brPageSettings != null)
            {
                ChunkedMemoryStream ms = new ChunkedMemoryStream(brPageSettings);
                BinaryFormatter cFormatter = new BinaryFormatter();
                // The binder is set before Deserialize, so every type named in the stream goes
                // through BindToType first.
                cFormatter.Binder = new PrintSettingsBinder();
                pageSettings = (PageSettings)cFormatter.Deserialize(ms);
                ms.Close();
            }
            if (brPrinterSettings != null)
            {
                ChunkedMemoryStream ms = new ChunkedMemoryStream(brPrinterSettings);
                BinaryFormatter cFormatter = new BinaryFormatter();
                cFormatter.Binder = new PrintSettingsBinder();
                printerSettings = (PrinterSettings)cFormatter.Deserialize(ms);
                ms.Close();
            }
        }

        /// <summary>
        /// Both arguments are required, and the null checks run before any storage call, so neither
        /// value is written when either is null. Page settings are written before printer settings,
        /// so an exception while serializing the printer settings leaves the new page settings
        /// already stored.
        /// </summary>
        public static void SetPageAndPrinterSettings(PageSettings pageSettings, PrinterSettings printerSettings)
        {
            if (pageSettings == null)
                throw new ArgumentNullException("pageSettings");
            if (printerSettings == null)
                throw new ArgumentNullException("printerSettings");

            ChunkedMemoryStream ms = new ChunkedMemoryStream();
            BinaryFormatter cFormatter = new BinaryFormatter();
            cFormatter.Serialize(ms, pageSettings);
            ms.Close();

            OptionKey[PAGE_SETTINGS] = ms.ToArray();

            ms = new ChunkedMemoryStream();
            cFormatter = new BinaryFormatter();
            cFormatter.Serialize(ms, printerSettings);
            ms.Close();

            OptionKey[PRINTER_SETTINGS] = ms.ToArray();
        }

        /// <summary>
        /// Each access goes back through SystemInstances.OptionStorage and calls CreateSubKey on
        /// the default root, so no key object is kept between reads and writes.
        /// </summary>
        private static IOptionKey OptionKey
        {
            get
            {
                return SystemInstances.OptionStorage.GetRootKey(OptionRoot.Default).CreateSubKey(SUB_KEY);
            }
        }

        private sealed class PrintSettingsBinder : SerializationBinder
        {
            private static readonly string[] ALLOWED_CORE_TYPES = { "System.String", "System.Byte[]", "System.Int16", "System.Int32", "System.Boolean" };

            /// <summary>
            /// Returning null leaves type resolution to the formatter's default, so null here means
            /// the type is admitted; every other path ends in a SerializationException carrying the
            /// type name. A type is admitted when it lies in System.Drawing.Printing of the
            /// System.Drawing assembly, or when it is an mscorlib type matched exactly by full name
            /// against ALLOWED_CORE_TYPES. A null assembly or type name is rejected.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName != null && assemblyName != null)
                {
                    // The comma after System.Drawing makes the prefix match only that assembly's
                    // display name, not another assembly whose name merely begins with
                    // System.Drawing.
                    if (typeName.StartsWith("System.Drawing.Printing.", StringComparison.Ordinal) &&
                        assemblyName.StartsWith("System.Drawing,", StringComparison.Ordinal))
                        return null;
                    if (assemblyName.StartsWith("mscorlib,", StringComparison.Ordinal) &&
                        Array.IndexOf(ALLOWED_CORE_TYPES, typeName) >= 0)
                        return null;
                }
                throw new SerializationException(typeName);
            }
        }
    }
}
