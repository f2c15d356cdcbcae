/*
 * Two static helpers. One turns a hex string into characters; the other imports an EDS file into
 * the device repository. InstallDevice first creates an EDS converter, then imports the file
 * through a read stream, then copies each converted device description into the first repository
 * source. A failure in converter creation or import is reported through the message service and
 * makes the method return false.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Diagnostics;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceEditorCIP.LocalAdapter {
    public static class HelperEdsExport {
        /// <summary>
        /// Dashes and spaces are stripped first, then each pair of hex digits becomes one char,
        /// e.g. "41-42" gives "AB"; an odd number of digits throws ArgumentException.
        /// </summary>
        public static string HexStringToString(string hexString) {
            hexString = hexString.Replace("-", "");
            hexString = hexString.Replace(" ", "");
            if(hexString == null || (hexString.Length & 1) == 1) {
                throw new ArgumentException();
            }
            StringBuilder sb = new StringBuilder();
            for(int i = 0; i < hexString.Length; i += 2) {
                string hexChar = hexString.Substring(i, 2);
                // Each byte maps straight to the char with the same code, so there is no
                // multi-byte text decoding here.
                sb.Append((char)Convert.ToByte(hexChar, 16));
            }
            return sb.ToString();
        }

        #region Device Description
        public static bool InstallDevice(string stFileName) {
            IDeviceDescriptionConverter deviceDescriptionConverter;
            try {
                // Create converter for EDS files
                IDeviceDescriptionConverterFactory edsConverterFactory = APEnvironment.CreateEdsDeviceDescriptionConverterFactory();
                Debug.Assert(edsConverterFactory != null);
                deviceDescriptionConverter = edsConverterFactory.Create();
            } catch(Exception exc) {
                APEnvironment.MessageService.Error(
                    String.Format("Could not create the device description converter '{0}': {1}",
                    APEnvironment.EdsDeviceDescriptionConverterFactoryTypeGuid,
                    exc.Message),
                    "DeviceDescriptionConverterError", null
                );
                return false;
            }

            bool fResult = false;
            try {
                using(AuthFileStream fileStream = AuthFile.OpenRead(stFileName)) {
                    fResult = deviceDescriptionConverter.Import(fileStream, stFileName);
                }
            } catch(Exception exc) {
                APEnvironment.MessageService.Error(
                    String.Format("Could not import device file '{0}': {1}", stFileName, exc.Message),
                    "ImportError", null
                );
                return false;
            }

            if(!fResult) {
                APEnvironment.MessageService.Error(
                    String.Format("Could not import device file '{0}'", stFileName),
                    "ImportError", null
                );
                return false;
            }

            // A description that fails to convert or import is skipped silently, so true is
            // returned even if none of them reach the repository.
            for(int i = 0; i < deviceDescriptionConverter.DeviceDescriptionCount; i++) {
                try {
                    MemoryStream memoryStream = new MemoryStream();

                    deviceDescriptionConverter.GetDeviceDescription(i, memoryStream);
                    memoryStream.Position = 0;

                    // The folder of the EDS file is passed to the repository along with each
                    // description.
                    string sDirectory = Path.GetDirectoryName(stFileName); 
                    APEnvironment.DeviceRepository.ImportDevice(memoryStream, APEnvironment.DeviceRepository.Sources[0], sDirectory);
                } catch {
                }
            }
            return true;
        }

        #endregion Device Description
    }
}
