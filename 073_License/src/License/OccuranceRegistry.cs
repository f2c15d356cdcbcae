#region Usings

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;

#endregion

namespace License
{
	/// <summary>
	/// Registry of licence events kept in one binary layout: an 8-byte hash, a length-prefixed
	/// name, a version and a description, then a serialized array of records.
	/// </summary>
	public class OccuranceRegistry : IOccuranceRegistry
	{
		private long _hash;
		private List<Occurance> _list;
		private string _productName = string.Empty;
		private string _productVersion = string.Empty;

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "General exception catching is appropriate here.")]
		public OccuranceRegistry(Stream stream)
		{
			_list = new List<Occurance>();

			// We will store the hash at the beginning of the registry
			stream.Seek(0, SeekOrigin.Begin);
			byte[] lbytes = new byte[8]; // For longs
			stream.Read(lbytes, 0, lbytes.Length);
			// The hash takes the first 8 bytes in the machine's byte order, which matches what
			// Save writes with BitConverter.GetBytes.
			_hash = BitConverter.ToInt64(lbytes, 0);

			// The UTF8 encoding of our product name
			UTF8Encoding utf8 = new UTF8Encoding();

			// Our product name is stored immediately after the hash value
			int nameLength = stream.ReadByte(); // Only support 255 byte names
			// ReadByte returns -1 at end of stream, so an empty stream leaves the name empty.
			if (nameLength >= 0)
			{
				byte[] name = new byte[nameLength];
				stream.Read(name, 0, nameLength);
				_productName = utf8.GetString(name);
			}

			// Our product version is stored immediately after the product name
			int versionLength = stream.ReadByte();
			if (versionLength > 0)
			{
				byte[] version = new byte[versionLength];
				stream.Read(version, 0, versionLength);
				_productVersion = utf8.GetString(version);
			}

			// Our product description was stored next, but we no longer do anything with it.
			// Skip it if it was stored in this license file.
			int skip = stream.ReadByte();
			if (skip > 0)
			{
				stream.Seek(skip, SeekOrigin.Current);
			}

			// The record list is read only when bytes remain after the header, so a header-only
			// registry loads with no records.
			if (stream.Position < stream.Length)
			{
				try
				{
					BinaryFormatter binaryFormatter = new BinaryFormatter();
					// The binder limits deserialization to the record types, so any other type in
					// the stream throws and lands in the catch.
					binaryFormatter.Binder = new OccuranceBinder();
					// If the data is not an array of records, the cast gives null and AddRange
					// throws, which the catch also absorbs.
					_list.AddRange(binaryFormatter.Deserialize(stream) as IEnumerable<Occurance>);
				}
				catch
				{
					// Don't worry about it. We  may not have any occurance records.
				}
			}
		}

		public long Hash
		{
			get { return _hash; }
			set { _hash = value; }
		}
        
		public string ProductName
		{
			get { return _productName; }
			set { _productName = value; }
		}
        
		public string ProductVersion
		{
			get { return _productVersion; }
			set { _productVersion = value; }
		}

		public void AddOccurance(string msg)
		{
			_list.Add(new Occurance(DateTime.Now, msg));
		}

		[SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", Justification = "TODO: Fix and remove this when possible.")]
		public void Save(Stream ms)
		{
			ms.Seek(0, SeekOrigin.Begin);

			// Save the hash
			ms.Write(BitConverter.GetBytes(_hash), 0, 8);

			// The product name and product version are written here
			// as text strings. The first byte indicates the length.
			UTF8Encoding utf8 = new UTF8Encoding();
			int nameLength = utf8.GetByteCount(_productName);
			// Only the low byte of the length is written, so the name must encode to fewer than
			// 256 UTF-8 bytes to read back intact.
			ms.Write(BitConverter.GetBytes(nameLength), 0, 1);
			ms.Write(utf8.GetBytes(_productName), 0, nameLength);

			int versionLength = utf8.GetByteCount(_productVersion.ToString());
			ms.Write(BitConverter.GetBytes(versionLength), 0, 1);
			ms.Write(utf8.GetBytes(_productVersion.ToString()), 0, versionLength);

			// Set the length for the product description to 0 since we no longer
			// write it.
			ms.WriteByte(0);
            
			// Save the occurance information as a simple serialized
			// object list.
			BinaryFormatter binaryFormatter = new BinaryFormatter();
			// An array is written because the binder accepts only the record type and its array
			// type.
			binaryFormatter.Serialize(ms, _list.ToArray());

			// Rewinding leaves the stream ready for the caller to read or copy from the start.
			ms.Seek(0, SeekOrigin.Begin);
		}

		// Only the occurance records may be read back from the registry.
		private sealed class OccuranceBinder : SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				if (typeName == typeof(Occurance).FullName)
				{
					return typeof(Occurance);
				}
				if (typeName == typeof(Occurance[]).FullName)
				{
					return typeof(Occurance[]);
				}
				throw new SerializationException("Unexpected type in occurance registry.");
			}
		}

		[Serializable]
		private class Occurance
		{
			private DateTime _dateTime;
			private string _msg;

			public Occurance(DateTime dateTime, string msg)
			{
				_dateTime = dateTime;
				_msg = msg;
			}

			[SuppressMessage ("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Rule not apply.")]
			public DateTime DateTime { get { return _dateTime; } }
			[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Rule not apply.")]
			public string Message { get { return _msg; } }
		}
	}
}
