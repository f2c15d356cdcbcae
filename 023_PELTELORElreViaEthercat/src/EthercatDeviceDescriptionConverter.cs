/*
 * Turns EtherCAT XML descriptions into device description builders. Import clears earlier ESI
 * messages and the stored builders, then passes the stream to ReadEthercatXMLFile.
 * ReadEthercatFile wraps each device of an EtherCATInfo document, and ReadEthercatModuleFile each
 * module of an EtherCATModule document, with its vendor and absolute file name. Every wrapped item
 * goes through AddDeviceDesc, which filters by reimport device id, drops duplicates, marks hidden
 * types and suffixes clashing device ids before storing it in _devdescbuilders. The static helpers
 * turn hex text into numbers or bytes and names into identifiers, and ShowError sends errors to
 * the Messages list or the message service.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Object;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Ethercat.EtherCATInfoClass;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.Ethercat
{
    [TypeGuid("{C4AFD144-43DA-4046-8C57-EDD48E9BE8ED}")]
    public partial class EthercatDeviceDescriptionConverter : IDeviceDescriptionConverter4, IDeviceDescriptionConverter3, IDeviceDescriptionConverter2, IDeviceDescriptionConverter, IDeviceDescriptionConverterMessages
    {
        #region ***** Fields *****

        /// <summary>
        /// While set, ShowError shows no message box and AddDeviceDesc keeps only items whose
        /// device id equals _stReimportDeviceId.
        /// </summary>
        protected bool _bReimportInProgress;

        #endregion


        #region ***** Properties *****
        /// <summary>
        /// Messages
        /// </summary>
        public List<ConverterMessage> Messages
        {
            // May be null; ShowError uses a null list as the signal to report through the message
            // service instead of collecting.
            get { return _messages; }
        }

        /// <summary>
        /// A non-null list collects the error as a ConverterMessage with an empty third argument;
        /// with no list, the error goes straight to the message service unless a reimport is
        /// running, in which case it is dropped.
        /// </summary>
        internal void ShowError(string stError)
        {
            if (_messages == null)
            {
                if (!_bReimportInProgress)
                {
                    APEnvironment.MessageService.Error(stError, stError, new object[0]);
                }
            }
            else
            {
                _messages.Add(new ConverterMessage(DeviceDescriptionMessageSeverity.Error, stError, string.Empty));
            }
        }
        #endregion

        #region ***** Methods *****

        #region IDeviceDescriptionConverter Members

        private string _stTempPath;
        /// <summary>
        /// Imports a EtherCAT device description file
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="stStreamName"></param>
        /// <returns></returns>
        public bool Import(Stream stream, string stStreamName)
        {
            APEnvironment.MessageStorage.ClearMessages((IMessageCategory)ESIMessageCategory.Instance);
            _devdescbuilders.Clear();

            ReadEthercatXMLFile(stream, stStreamName);

            return true;
        }

        #endregion

        /// <summary>
        /// "1" gives true; anything else goes through bool.TryParse, so "true" and "false" in any
        /// letter case work while "0", "yes", null or other text all give false.
        /// </summary>
        internal bool GetBoolValue(string stValue)
        {
            bool bVal = false;
            if (stValue == "1")
            {
                bVal = true;
            }
            else
            {
                bool.TryParse(stValue, out bVal);
            }
            return bVal;
        }

        /// <summary>
        /// Values holding "#x" are read as hex after the marker is removed, others as decimal; both
        /// come back as uppercase hex without a prefix. For example "#x1a" becomes "1A" and "26"
        /// also becomes "1A". Text that parses as neither, or that is larger than a UInt32, throws.
        /// </summary>
        internal static string GetStringValueHex(string stValue)
        {
            stValue = stValue.ToUpperInvariant();
            UInt32 uiVal;
            if (stValue.Contains("#X"))
            {
                // Every "#X" is removed wherever it stands, so any digits before the marker become
                // part of the hex number.
                if (UInt32.TryParse(stValue.Replace("#X", ""), System.Globalization.NumberStyles.HexNumber, null, out uiVal))
                {
                    return uiVal.ToString("X");
                }
            }
            else
            {
                if (UInt32.TryParse(stValue, out uiVal))
                {
                    return uiVal.ToString("X");
                }
            }
            throw new Exception("Could not parse value " + stValue);
        }

        /// <summary>
        /// Accepts 0-9 and A-F after upper-casing, so a-f pass too; every other character gives
        /// false.
        /// </summary>
        public static bool IsHexDigit(Char c)
        {
            int numChar;
            int numA = Convert.ToInt32('A');
            int num0 = Convert.ToInt32('0');
            c = Char.ToUpper(c);
            numChar = Convert.ToInt32(c);
            if (numChar >= numA && numChar < (numA + 6))
                return true;
            if (numChar >= num0 && numChar < (num0 + 10))
                return true;
            return false;
        }

        /// <summary>
        /// Only called by GetBytes with two already checked hex digits, so the parse succeeds
        /// there; a failed parse would leave 0.
        /// </summary>
        private static byte HexToByte(string hex)
        {
            if (hex.Length > 2 || hex.Length <= 0)
                throw new ArgumentException("hex must be 1 or 2 characters in length");
            byte newByte;
            byte.TryParse(hex, System.Globalization.NumberStyles.HexNumber, null, out newByte);

            return newByte;
        }

        /// <summary>
        /// Non-hex characters are skipped and counted in discarded. For example "0x1A 2" keeps
        /// "01A2" and discards 'x' and the space, giving { 0x01, 0xA2 } with discarded = 2. An odd
        /// count drops the last digit: "ABC" gives { 0xAB } with discarded = 1.
        /// </summary>
        public static byte[] GetBytes(string hexString, out int discarded)
        {
            discarded = 0;
            string newString = "";
            char c;
            // remove all none A-F, 0-9, characters
            for (int i = 0; i < hexString.Length; i++)
            {
                c = hexString[i];
                if (IsHexDigit(c))
                    newString += c;
                else
                    ++discarded;
            }
            // if odd number of characters, discard last character
            if (newString.Length % 2 != 0)
            {
                discarded++;
                newString = newString.Substring(0, newString.Length - 1);
            }

            byte[] data = new byte[newString.Length / 2];
            int dataIndex = 0;
            for (int i = 0; i < newString.Length; i += 2)
            {
                string byteValue = "" + newString[i] + newString[i + 1];
                data[dataIndex] = HexToByte(byteValue);
                dataIndex++;
            }

            return data;
        }

        /// <summary>
        /// Items are stored in the order they arrive, and each check below compares against items
        /// already stored, so the first of two duplicates is the one kept.
        /// </summary>
        private void AddDeviceDesc(object value)
        {
            //filter in reimport mode - only the current device id is relevant
            if (_bReimportInProgress)
            {
                // The else-if means an item that is both ETCLogicalDevice and ETCDevice is checked
                // once; the ETCModule check below runs separately.
                if (value is ETCLogicalDevice)
                {
                    if ((value as ETCLogicalDevice).GetDeviceIdString() != _stReimportDeviceId)
                    {
                        return;
                    }
                }
                else if (value is ETCDevice)
                {
                    if ((value as ETCDevice).GetDeviceIdString() != _stReimportDeviceId)
                    {
                        return;
                    }
                }
                if (value is ETCModule)
                {
                    if ((value as ETCModule).GetDeviceIdString() != _stReimportDeviceId)
                    {
                        return;
                    }
                }
            }

            //avoid dupes that pose subsequent issues
            foreach (object obj in _devdescbuilders)
            {
                // Modules count as duplicates by device id alone, while logical devices also need
                // an equal product revision, so two revisions of one logical device both stay.
                if (obj is ETCModule && value is ETCModule)
                {
                    ETCModule newmod = (ETCModule)value;
                    ETCModule oldmod = (ETCModule)obj;
                    if (oldmod.GetDeviceIdString() == newmod.GetDeviceIdString())
                    {
                        return;
                    }
                }
                if (obj is ETCLogicalDevice && value is ETCLogicalDevice)
                {
                    ETCLogicalDevice newmod = (ETCLogicalDevice)value;
                    ETCLogicalDevice oldmod = (ETCLogicalDevice)obj;
                    if (oldmod.GetDeviceIdString() == newmod.GetDeviceIdString())
                    {
                        if (oldmod.sProductRevisionNo == newmod.sProductRevisionNo)
                        {
                            return;
                        }
                    }
                }
            }

            //make the rest always unique
            if (value is ETCDevice)
            {
                ETCDevice newmod = (ETCDevice)value;
                // A device is hidden when its product code and revision both match one pair in
                // _alHideTypes; it is still stored.
                foreach (KeyValuePair<string, string> alHideType in _alHideTypes)
                {
                    if (newmod.sProductCode == alHideType.Key)
                    {
                        if (newmod.sProductRevisionNo == alHideType.Value)
                        {
                            newmod.bHide = true;
                        }
                    }
                }
                int counter = 1; ;
                bool bfound = true;
                // The full scan repeats after any clash so that a new suffix is checked against
                // every stored ETCDevice again; the counter is never reset, so each attempt tries
                // a higher number. For example, if the id already exists, the suffix becomes "1",
                // and if that clashes as well, "2" on the next round.
                while (bfound)
                {
                    bfound = false;

                    foreach (object obj in _devdescbuilders)
                    {
                        if (obj is ETCDevice)
                        {
                            while ((obj as ETCDevice).GetDeviceIdString() == (value as ETCDevice).GetDeviceIdString())
                            {
                                (value as ETCDevice).stIdSuffix = counter.ToString();
                                counter++;
                                bfound = true;
                            }
                        }
                    }

                }
            }

            _devdescbuilders.Add(value);
        }

        /// <summary>
        /// Turns text into a string of ASCII letters and digits only, prefixed with '_' when it
        /// starts with a digit. Every other character is replaced by its UTF-8 bytes as two-digit
        /// uppercase hex, so "1 a-b" becomes "_120a2Db". An empty string throws on stBase[0].
        /// </summary>
        internal static string BuildStringIdentifier(string stBase)
        {
            char[] a = new char[1];
            StringBuilder sb = new StringBuilder(stBase.Length * 2);
            if ("0123456789".IndexOf(stBase[0]) >= 0)
            {
                sb.Append('_');
            }
            foreach (char c in stBase)
            {
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9'))
                {
                    sb.Append(c);
                }
                else
                {
                    a[0] = c;
                    byte[] b = System.Text.Encoding.UTF8.GetBytes(a);
                    for (int i = 0; i < b.Length; i++)
                    {
                        sb.AppendFormat("{0:X2}", b[i]);
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Letters and digits are copied and each run of other characters becomes one '_'. For
        /// example "EL1008 8Ch. Dig" becomes "EL1008_8Ch_Dig". An empty string throws on stBase[0].
        /// </summary>
        public static string BuildIecIdentifier(string stBase)
        {
            bool bLastWasUnderscore = false;
            StringBuilder sb = new StringBuilder();
            // The leading '_' counts as the last underscore, so it and a following separator
            // cannot give two underscores in a row.
            if ("0123456789".IndexOf(stBase[0]) >= 0)
            {
                sb.Append('_');
                bLastWasUnderscore = true;
            }
            foreach (char c in stBase)
            {
                if ((c >= '0' && c <= '9') || (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z'))
                {
                    sb.Append(c);
                    bLastWasUnderscore = false;
                }
                else
                {
                    if (!bLastWasUnderscore)
                    {
                        sb.Append('_');
                        bLastWasUnderscore = true;
                    }
                }
            }
            string build = sb.ToString();
            IToken t;
            // Only the first token the language scanner reads is checked; if it is not an
            // identifier, such as a reserved word, a trailing '_' is added.
            APEnvironment.LanguageModelMgr.CreateScanner(build, false, false, false, false).GetNext(out t);
            if (t.Type == TokenType.Identifier)
            {
                return build;
            }
            else
            {
                return build + "_";
            }
        }

        /// <summary>
        /// Returns null when the root element does not fit EtherCATModule; errors thrown during
        /// deserialization reach the caller and skip the Close call.
        /// </summary>
        private EtherCATModuleClass.EtherCATModule ReadModuleFile(Stream fsSource)
        {
            EtherCATModuleClass.EtherCATModule file = null;
            XmlReaderSettings rss = new XmlReaderSettings();
            rss.IgnoreComments = true;
            rss.IgnoreWhitespace = true;
            XmlReader r = XmlReader.Create(fsSource, rss);
            if (r != null)
            {
                XmlSerializer mySerializer = new XmlSerializer(typeof(EtherCATModuleClass.EtherCATModule));
                if (mySerializer.CanDeserialize(r))
                {
                    object res = mySerializer.Deserialize(r);
                    Type t = res.GetType();
                    if (res is EtherCATModuleClass.EtherCATModule)
                    {
                        file = (EtherCATModuleClass.EtherCATModule)res;
                    }
                }
                r.Close();
            }
            return file;
        }

        private void ReadEthercatModuleFile(Stream fsSource, string fsName)
        {
            EtherCATModuleClass.EtherCATModule file = ReadModuleFile(fsSource);
            if (file != null)
            {
                foreach (EtherCATModuleClass.ModuleType module in file.Modules)
                {
                    ETCModule etmod = new ETCModule();
                    //overwrite vendor - even if specified in module, the info file might be more corect
                    etmod.Vendor = file.Vendor;
                    etmod.Module = module;
                    // GetFullPath resolves a relative stream name against the process's current
                    // directory.
                    String stTemp = Path.GetFullPath(fsName);
                    etmod.sFileName = stTemp;

                    AddDeviceDesc(etmod);
                }
            }
        }

        private void ReadEthercatFile(Stream fsSource, string fsName)
        {
            EtherCATInfo myObject = null;

            XmlTextReader r = new XmlTextReader(fsSource);
            if (r != null)
            {
                // With no resolver, external resources named in the document, such as a DTD, are
                // not fetched.
                r.XmlResolver = null;
                if (fsSource != null)
                {
                    XmlSerializer mySerializer = new XmlSerializer(typeof(EtherCATInfo));
                    if (mySerializer.CanDeserialize(r))
                    {
                        object res = mySerializer.Deserialize(r);
                        Type t = res.GetType();
                        if (res is EtherCATInfo)
                        {
                            myObject = (EtherCATInfo)res;

                            // Each device element becomes its own ETCXmlDevice, all sharing the
                            // file's vendor and path, and each goes through AddDeviceDesc for
                            // filtering and de-duplication.
                            foreach (EtherCATInfoDescriptionsDevice devdesc in myObject.Descriptions.Devices)
                            {

                                ETCXmlDevice etdev = new ETCXmlDevice();

                                String stTemp = Path.GetFullPath(fsName);
                                etdev.sFileName = stTemp;

                                etdev.Device = devdesc;
                                etdev.Vendor = myObject.Vendor;

                                AddDeviceDesc(etdev);
                            }
                        }
                    }
                }
                r.Close();
            }
        }
        #endregion
    }
}
