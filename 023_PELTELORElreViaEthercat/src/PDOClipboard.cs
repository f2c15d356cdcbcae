/*
 * Carries a set of PDO entries through the Windows Forms clipboard. A PDOClipboard holds a PDOTYPE
 * and a list of PDOEntryClipboard records that AddEntry fills. CopyToClipboard first
 * test-serializes the whole object with BinaryFormatter, then places it under a clipboard format
 * named after the class's full type name. GetFromClipboard reads it back under that same name. The
 * constructor hooks assembly resolution so deserialization can bind to assemblies already loaded
 * in the domain.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Ethercat
{
    /// <summary>
    /// Serializable record of one copied entry, holding exactly the values AddEntry receives.
    /// </summary>
    [Serializable()]
    public class PDOEntryClipboard
    {
        public UInt32 uiIndex;
        public byte bySubIndex;
        public string stName;
        public string stDataType;
        public UInt32 uiBitSize;
    }
    [Serializable()]
    public class PDOClipboard
    {
        public PDOTYPE pdoType;
        public System.Collections.Generic.IList<PDOEntryClipboard> liData;

        public PDOClipboard(PDOTYPE type)
        {
            pdoType = type;
            liData = new System.Collections.Generic.List<PDOEntryClipboard>();
            // Lets deserialization during a paste resolve type assemblies by handing back one
            // already loaded in this domain; every construction adds one more subscription of the
            // same handler.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
        }

        public void AddEntry(UInt32 uiIndex, Byte bySubIndex, UInt32 uiBitSize, string stName, string stDataType)
        {
            PDOEntryClipboard clipboard = new PDOEntryClipboard();
            clipboard.uiIndex = uiIndex;
            clipboard.bySubIndex = bySubIndex;
            clipboard.stName = stName;
            clipboard.stDataType = stDataType;
            clipboard.uiBitSize = uiBitSize;

            liData.Add(clipboard);
        }

        /// <summary>
        /// Serializes obj into a throwaway memory stream only to see whether that succeeds; on
        /// failure it shows the exception text and returns false, so callers never see the
        /// exception.
        /// </summary>
        public static bool IsSerializable(object obj)
        {
            MemoryStream stream = new MemoryStream();
            BinaryFormatter binaryFormatter = new BinaryFormatter();
            try
            {
                binaryFormatter.Serialize(stream, obj);
                return true;
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error("Your object cannot be serialized. The reason is: " + ex.ToString(), null);
                return false;
            }
        }

        public void CopyToClipboard()
        {
            if (PDOClipboard.IsSerializable(this))
            {
                DataFormats.Format format = DataFormats.GetFormat(typeof(PDOClipboard).FullName);
                IDataObject dataObject = new DataObject();

                // With autoConvert false the data is offered only under this custom format;
                // SetDataObject with copy false means the clipboard does not keep the data once
                // the application exits.
                dataObject.SetData(format.Name, false, this);
                Clipboard.SetDataObject(dataObject, false);
            }
        }

        public static PDOClipboard GetFromClipboard()
        {
            PDOClipboard retVal = null;
            IDataObject data = Clipboard.GetDataObject();
            string formatName = typeof(PDOClipboard).FullName;

            // Null is returned when nothing in this format is on the clipboard or the stored
            // object is not a PDOClipboard.
            if (data.GetDataPresent(formatName))
            {
                retVal = data.GetData(formatName) as PDOClipboard;
            }
            return retVal;
        }

        private static System.Reflection.Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            foreach (System.Reflection.Assembly assembly in ((AppDomain)sender).GetAssemblies())
            {
                // Matches the exact full name, version and key included, so a request for any
                // other version returns null.
                if (assembly.FullName == args.Name)
                {
                    return assembly;
                }
            }

            return null;
        }
    }
}
