/*
 * Stores page and printer settings in the per-user option store. Each settings object is
 * binary-serialized to a byte array under its own value name in a fixed subkey. Reading it back
 * goes through a binder that limits which types can be created. If nothing is stored, reads return
 * newly constructed settings, so reads and writes need no particular order.
 */
using System;
using System.Drawing.Printing;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
	#region MDOptionsHelper
	/// <summary>Gibt Zugriff auf die Optionen der Language Module</summary>
	public abstract class MDOptionsHelper
	{
        #region PageAndPrinterSettings
        public static void GetPageAndPrinterSettings(out PageSettings pageSettings, out PrinterSettings printerSettings)
        {
            pageSettings = new PageSettings();
            printerSettings = new PrinterSettings();
            // HasValue also checks the stored type, so a value under this name that is not a byte
            // array counts as absent and the default from above is kept.
            byte[] bPage = OptionKey.HasValue(PAGE_SETTINGS, typeof(byte[])) ? (byte[])OptionKey[PAGE_SETTINGS] : null;
            byte[] bPrinter = OptionKey.HasValue(PRINTER_SETTINGS, typeof(byte[])) ? (byte[])OptionKey[PRINTER_SETTINGS] : null;
            if (bPage != null)
            {
                ChunkedMemoryStream st = new ChunkedMemoryStream(bPage);
                BinaryFormatter bf = new BinaryFormatter();
                // With this binder, a stored stream that names a type outside the allowed set
                // raises a SerializationException.
                bf.Binder = new PrintSettingsBinder();
                pageSettings = (PageSettings)bf.Deserialize(st);
                st.Close();
            }
            if (bPrinter != null)
            {
                ChunkedMemoryStream st = new ChunkedMemoryStream(bPrinter);
                BinaryFormatter bf = new BinaryFormatter();
                bf.Binder = new PrintSettingsBinder();
                printerSettings = (PrinterSettings)bf.Deserialize(st);
                st.Close();
            }
        }
        
        public static void SetPageAndPrinterSettings(PageSettings pageSettings, PrinterSettings printerSettings)
		{
			// Both arguments are checked before anything is written, so a null leaves both stored
			// values unchanged.
			if (pageSettings == null)
				throw new ArgumentNullException("pageSettings");
			if (printerSettings == null)
				throw new ArgumentNullException("printerSettings");
			ChunkedMemoryStream st = new ChunkedMemoryStream();
			BinaryFormatter bf = new BinaryFormatter();
			bf.Serialize(st, pageSettings);
			st.Close();

			// The page value is written before the printer settings are serialized, so a failure
			// there leaves the new page value already stored.
			OptionKey[PAGE_SETTINGS] = st.ToArray();

			st = new ChunkedMemoryStream();
			bf = new BinaryFormatter();
			bf.Serialize(st, printerSettings);
			st.Close();

			OptionKey[PRINTER_SETTINGS] = st.ToArray();
		}

		/// <summary>Lässt beim Deserialisieren nur die Typen der Druckeinstellungen zu</summary>
		private sealed class PrintSettingsBinder : SerializationBinder
		{
			/// <summary>
			/// Primitives, strings and System.Drawing.Printing types from the PageSettings assembly
			/// are accepted, and for arrays the element type is checked: int[] or PaperSize pass,
			/// Hashtable throws. An unresolvable name throws as well, since GetType returns null
			/// here.
			/// </summary>
			public override Type BindToType(string assemblyName, string typeName)
			{
				Type type = Type.GetType(typeName + ", " + assemblyName, false);
				if (type != null)
				{
					Type elem = type.IsArray ? type.GetElementType() : type;
					if (elem.IsPrimitive || elem == typeof(string)
						|| (elem.Assembly == typeof(PageSettings).Assembly && elem.Namespace == "System.Drawing.Printing"))
						return type;
				}
				throw new SerializationException("Unexpected type in stored print settings: " + typeName);
			}
		}
		#endregion
		#region private
		private static readonly string PAGE_SETTINGS = "PageSettings";
		private static readonly string PRINTER_SETTINGS = "PrinterSettings";
		private static readonly string SUB_KEY = "{A50130B7-7601-4571-8749-3172B739A380}";
		private static IOptionKey OptionKey
		{
			get
			{
				// Every access reopens or creates the subkey under the user root.
				return SystemInstances.OptionStorage.GetRootKey(OptionRoot.UserRoot).CreateSubKey(MDOptionsHelper.SUB_KEY);
			}
		}	
		#endregion
	}
	#endregion

}
