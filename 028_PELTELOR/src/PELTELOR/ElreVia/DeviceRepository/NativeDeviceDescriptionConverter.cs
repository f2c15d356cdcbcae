/*
 * Passes a device description stream through unchanged. Import only stores the stream and its
 * name, and the single description at index 0 is produced by copying the stored stream into the
 * caller's stream. The factory creates converter instances and supplies their display name and
 * file filter from resources.
 */
using System;
using System.IO;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// Reads device description files
	/// </summary>
	[TypeGuid("{134D9BB0-6272-43d5-B377-D47899D6A0AB}")]
	public class NativeDeviceDescriptionConverter : IDeviceDescriptionConverter, IXmlDescriptionConverter
	{
        private Stream _stream;
        private String _stStreamName;

        /// <summary>
        /// Always reports success. The stream is not read until GetDeviceDescription, so it must
        /// stay open until then.
        /// </summary>
        public Boolean Import(System.IO.Stream stream, String stStreamName)
        {
            _stream = stream;
            _stStreamName = stStreamName;
            return true;
        }
     
        public Int32 DeviceDescriptionCount { get { return 1; } }
        public String GetDeviceDescription(Int32 nIndex, System.IO.Stream stream)
        {
            if (nIndex != 0)
                throw new ArgumentOutOfRangeException("nIndex");

            if (stream == null)
                throw new ArgumentNullException("stream");

            // copy file to stream
            byte[] buffer = new byte[4096];
            Int32 nLength;
            // Copies from the stored stream's current position until Read returns 0. The stream is
            // not rewound, so a second call on it writes nothing more.
            while ((nLength = _stream.Read(buffer, 0, buffer.Length)) > 0)
                stream.Write(buffer, 0, nLength);

            // The name passed to Import is returned as the description's name.
            return _stStreamName;
        }

        public String[] XmlRootElements {  get { return new String[] { "DeviceDescription" }; } }   
       }

	[TypeGuid("{D0F8E825-CB17-4699-AC62-B6878FC5B404}")]
	public class NativeDeviceDescriptionConverterFactory : IDeviceDescriptionConverterFactory
	{
		public String Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),"NativeDeviceDescriptionConverter_Name");
			}
		}

		public IDeviceDescriptionConverter Create()
		{
			return new NativeDeviceDescriptionConverter();
		}

		public String FileFilter
		{
			get
			{
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NativeDeviceDescriptionConverter_Filter");
			}
		}
	}
}
