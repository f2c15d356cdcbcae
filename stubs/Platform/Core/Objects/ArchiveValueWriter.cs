// Stand-in for the platform's binary archive format (shared by the binary archive writers): each
// value is written with a tag for its kind; an archivable object as its type and its named values.
using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>
    /// Writes a format byte (shared storage or inline), then each value as one tag byte from this
    /// enum and its payload. Checks run in order: enums, primitives, strings, guids, times, byte
    /// arrays, arrays, archivable objects, dictionaries and lists with a parameterless constructor,
    /// types, versions, then binary serialization, and anything else throws
    /// TypeNotSerializableException. An archivable object gets BeforeSerialize, then its type, its
    /// value count and each name with its value. Strings and type names become shared-storage ids
    /// when a storage was given, while plug-in types are written by guid. A Profile with entries
    /// rejects objects of plug-ins it has no version constraint for.
    /// </summary>
    internal enum ArchiveTag : byte
    {
        Null, Boolean, Byte, SByte, Int16, UInt16, Int32, UInt32, Int64, UInt64, Single, Double, Decimal,
        Char, String, Guid, DateTime, TimeSpan, Enum, Bytes, Array, List, Dictionary, Archivable, Type,
        Version, Serialized,
    }

    internal class ArchiveValueWriter
    {
        /// <summary>The first byte of an archive: its strings stand inline, or in a shared data storage.</summary>
        internal const byte FORMAT_INLINE = 1;
        internal const byte FORMAT_SHARED = 2;

        readonly BinaryWriter _writer;
        readonly SharedDataStorage _storage;

        /// <summary>The profile the archive is written for: a profile that names plug-ins takes those only (one that names none takes all).</summary>
        internal Profile Profile { get; set; }

        internal ArchiveValueWriter(Stream stream, ISharedDataStorage storage)
        {
            _writer = new BinaryWriter(stream, Encoding.UTF8);
            _storage = storage as SharedDataStorage;
            if (storage != null && _storage == null)
                throw new ArgumentException("The shared data storage was not created by the platform.", "storage");
        }

        internal void WriteRoot(IArchivable obj)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");
            _writer.Write(_storage != null ? FORMAT_SHARED : FORMAT_INLINE);
            WriteValue(obj);
            _writer.Flush();
        }

        void WriteString(string st)
        {
            if (_storage != null)
            {
                _writer.Write(_storage.GetStringId(st));
                return;
            }
            _writer.Write(st);
        }

        void WriteType(Type type)
        {
            TypeGuidAttribute typeGuid = type.IsClass || type.IsValueType ? TypeGuidAttribute.FromType(type) : null;
            if (typeGuid != null && ComponentManager.Singleton.GetPlugInType(typeGuid.Guid, false) == type)
            {
                _writer.Write(true);
                _writer.Write(typeGuid.Guid.ToByteArray());
                return;
            }
            _writer.Write(false);
            string stName = type.FullName + ", " + type.Assembly.GetName().Name;
            if (_storage != null)
                _writer.Write(_storage.GetSchemaId(stName));
            else
                _writer.Write(stName);
        }

        void Tag(ArchiveTag tag)
        {
            _writer.Write((byte)tag);
        }

        internal void WriteValue(object value)
        {
            if (value == null) { Tag(ArchiveTag.Null); return; }
            Type type = value.GetType();
            if (type.IsEnum)
            {
                Tag(ArchiveTag.Enum);
                WriteType(type);
                _writer.Write(Convert.ToInt64(value));
                return;
            }
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean: Tag(ArchiveTag.Boolean); _writer.Write((bool)value); return;
                case TypeCode.Byte: Tag(ArchiveTag.Byte); _writer.Write((byte)value); return;
                case TypeCode.SByte: Tag(ArchiveTag.SByte); _writer.Write((sbyte)value); return;
                case TypeCode.Int16: Tag(ArchiveTag.Int16); _writer.Write((short)value); return;
                case TypeCode.UInt16: Tag(ArchiveTag.UInt16); _writer.Write((ushort)value); return;
                case TypeCode.Int32: Tag(ArchiveTag.Int32); _writer.Write((int)value); return;
                case TypeCode.UInt32: Tag(ArchiveTag.UInt32); _writer.Write((uint)value); return;
                case TypeCode.Int64: Tag(ArchiveTag.Int64); _writer.Write((long)value); return;
                case TypeCode.UInt64: Tag(ArchiveTag.UInt64); _writer.Write((ulong)value); return;
                case TypeCode.Single: Tag(ArchiveTag.Single); _writer.Write((float)value); return;
                case TypeCode.Double: Tag(ArchiveTag.Double); _writer.Write((double)value); return;
                case TypeCode.Decimal: Tag(ArchiveTag.Decimal); _writer.Write((decimal)value); return;
                case TypeCode.Char: Tag(ArchiveTag.Char); _writer.Write((char)value); return;
                case TypeCode.String: Tag(ArchiveTag.String); WriteString((string)value); return;
                case TypeCode.DateTime: Tag(ArchiveTag.DateTime); _writer.Write(((DateTime)value).ToBinary()); return;
            }
            if (value is Guid) { Tag(ArchiveTag.Guid); _writer.Write(((Guid)value).ToByteArray()); return; }
            if (value is TimeSpan) { Tag(ArchiveTag.TimeSpan); _writer.Write(((TimeSpan)value).Ticks); return; }
            if (value is byte[])
            {
                Tag(ArchiveTag.Bytes);
                _writer.Write(((byte[])value).Length);
                _writer.Write((byte[])value);
                return;
            }
            if (value is Array)
            {
                var array = (Array)value;
                Tag(ArchiveTag.Array);
                WriteType(type.GetElementType());
                _writer.Write(array.Length);
                foreach (object item in array)
                    WriteValue(item);
                return;
            }
            var archivable = value as IArchivable;
            if (archivable != null)
            {
                WriteArchivable(archivable);
                return;
            }
            if (value is IDictionary && type.GetConstructor(Type.EmptyTypes) != null)
            {
                Tag(ArchiveTag.Dictionary);
                WriteType(type);
                var dictionary = (IDictionary)value;
                _writer.Write(dictionary.Count);
                foreach (DictionaryEntry entry in dictionary)
                {
                    WriteValue(entry.Key);
                    WriteValue(entry.Value);
                }
                return;
            }
            if (value is IList && type.GetConstructor(Type.EmptyTypes) != null)
            {
                Tag(ArchiveTag.List);
                WriteType(type);
                var list = (IList)value;
                _writer.Write(list.Count);
                foreach (object item in list)
                    WriteValue(item);
                return;
            }
            if (value is Type) { Tag(ArchiveTag.Type); WriteType((Type)value); return; }
            if (value is Version) { Tag(ArchiveTag.Version); WriteString(value.ToString()); return; }
            if (type.IsSerializable)
            {
                Tag(ArchiveTag.Serialized);
                using (var memory = new MemoryStream())
                {
                    new BinaryFormatter().Serialize(memory, value);
                    _writer.Write((int)memory.Length);
                    _writer.Write(memory.ToArray());
                }
                return;
            }
            TypeGuidAttribute attribute = TypeGuidAttribute.FromType(type);
            throw new TypeNotSerializableException("The type " + type.FullName + " cannot be stored in an archive.")
            {
                TypeGuid = attribute != null ? attribute.Guid : Guid.Empty
            };
        }

        void WriteArchivable(IArchivable obj)
        {
            var obj2 = obj as GenericObject2;
            if (obj2 != null)
                obj2.BeforeSerialize((IArchiveVersionInfo)null);
            else
                obj.BeforeSerialize();
            PlugInGuidAttribute plugIn = PlugInGuidAttribute.FromAssembly(obj.GetType().Assembly);
            TypeGuidAttribute typeGuid = TypeGuidAttribute.FromType(obj.GetType());
            if (Profile != null && plugIn != null && typeGuid != null && Profile.GetEntries().Length > 0 && Profile.GetVersionConstraint(plugIn.Guid) == null)
                throw new TypeNotSerializableException("The profile does not take the plug-in of " + obj.GetType().FullName + ".") { TypeGuid = typeGuid.Guid };
            Tag(ArchiveTag.Archivable);
            WriteType(obj.GetType());
            string[] names = obj.SerializableValueNames ?? new string[0];
            _writer.Write(names.Length);
            foreach (string stName in names)
            {
                WriteString(stName);
                WriteValue(obj.GetSerializableValue(stName));
            }
        }
    }
}
