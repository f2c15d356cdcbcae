// Stand-in for the platform's binary archive format: reads back what ArchiveValueWriter wrote.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Objects
{
    internal class ArchiveValueReader
    {
        readonly BinaryReader _reader;
        readonly SharedDataStorage _storage;
        readonly bool _bThrowIfTypeIsMissing;
        readonly LoadArchiveReporter _reporter;

        internal ArchiveValueReader(Stream stream, ISharedDataStorage storage, bool bThrowIfTypeIsMissing, IArchiveReporter reporter)
        {
            _reader = new BinaryReader(stream, Encoding.UTF8);
            _storage = storage as SharedDataStorage;
            _bThrowIfTypeIsMissing = bThrowIfTypeIsMissing;
            _reporter = reporter as LoadArchiveReporter;
            byte format = _reader.ReadByte();
            if (format == ArchiveValueWriter.FORMAT_SHARED && _storage == null)
                throw new InvalidDataException("The archive needs its shared data storage to be read.");
            if (format != ArchiveValueWriter.FORMAT_SHARED && format != ArchiveValueWriter.FORMAT_INLINE)
                throw new InvalidDataException("The stream holds no archive.");
            if (format == ArchiveValueWriter.FORMAT_INLINE)
                _storage = null;
        }

        /// <summary>Reads the root object; into <paramref name="target"/> when one is given.</summary>
        internal IArchivable ReadRoot(IArchivable target)
        {
            if ((ArchiveTag)_reader.ReadByte() != ArchiveTag.Archivable)
                throw new InvalidDataException("The archive holds no archivable object.");
            return ReadArchivable(target);
        }

        string ReadString()
        {
            return _storage != null ? _storage.GetString(_reader.ReadInt32()) : _reader.ReadString();
        }

        /// <summary>The type written by WriteType, or null (reported) when it is not loaded.</summary>
        Type ReadType()
        {
            string stName;
            Type type;
            if (_reader.ReadBoolean())
            {
                var typeGuid = new Guid(_reader.ReadBytes(16));
                stName = typeGuid.ToString("B");
                type = ComponentManager.Singleton.GetPlugInType(typeGuid, false);
            }
            else
            {
                stName = _storage != null ? _storage.GetSchema(_reader.ReadInt32()) : _reader.ReadString();
                type = Type.GetType(stName, ResolveAssembly, null, false);
            }
            if (type == null)
            {
                if (_bThrowIfTypeIsMissing)
                    throw new TypeLoadException("The stored type " + stName + " is not loaded.");
                if (_reporter != null)
                {
                    if (_reporter.IncompleteDeserializationInfo == null)
                        _reporter.IncompleteDeserializationInfo = IncompleteDeserializationInfo.Unknown();
                    _reporter.IncompleteDeserializationInfo.Missing.Add(stName);
                }
            }
            return type;
        }

        static System.Reflection.Assembly ResolveAssembly(System.Reflection.AssemblyName name)
        {
            return AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name.Name)
                ?? System.Reflection.Assembly.Load(name);
        }

        internal object ReadValue()
        {
            var tag = (ArchiveTag)_reader.ReadByte();
            switch (tag)
            {
                case ArchiveTag.Null: return null;
                case ArchiveTag.Boolean: return _reader.ReadBoolean();
                case ArchiveTag.Byte: return _reader.ReadByte();
                case ArchiveTag.SByte: return _reader.ReadSByte();
                case ArchiveTag.Int16: return _reader.ReadInt16();
                case ArchiveTag.UInt16: return _reader.ReadUInt16();
                case ArchiveTag.Int32: return _reader.ReadInt32();
                case ArchiveTag.UInt32: return _reader.ReadUInt32();
                case ArchiveTag.Int64: return _reader.ReadInt64();
                case ArchiveTag.UInt64: return _reader.ReadUInt64();
                case ArchiveTag.Single: return _reader.ReadSingle();
                case ArchiveTag.Double: return _reader.ReadDouble();
                case ArchiveTag.Decimal: return _reader.ReadDecimal();
                case ArchiveTag.Char: return _reader.ReadChar();
                case ArchiveTag.String: return ReadString();
                case ArchiveTag.Guid: return new Guid(_reader.ReadBytes(16));
                case ArchiveTag.DateTime: return DateTime.FromBinary(_reader.ReadInt64());
                case ArchiveTag.TimeSpan: return new TimeSpan(_reader.ReadInt64());
                case ArchiveTag.Enum:
                    {
                        Type type = ReadType();
                        long nValue = _reader.ReadInt64();
                        return type != null ? Enum.ToObject(type, nValue) : (object)nValue;
                    }
                case ArchiveTag.Bytes: return _reader.ReadBytes(_reader.ReadInt32());
                case ArchiveTag.Array:
                    {
                        Type elementType = ReadType() ?? typeof(object);
                        Array array = Array.CreateInstance(elementType, _reader.ReadInt32());
                        for (int i = 0; i < array.Length; i++)
                            array.SetValue(GenericObject.ConvertValue(ReadValue(), elementType), i);
                        return array;
                    }
                case ArchiveTag.List:
                    {
                        Type type = ReadType();
                        var list = type != null ? (IList)Activator.CreateInstance(type, true) : new ArrayList();
                        Type elementType = type != null && type.IsGenericType ? type.GetGenericArguments()[0] : typeof(object);
                        int nCount = _reader.ReadInt32();
                        for (int i = 0; i < nCount; i++)
                            list.Add(GenericObject.ConvertValue(ReadValue(), elementType));
                        return list;
                    }
                case ArchiveTag.Dictionary:
                    {
                        Type type = ReadType();
                        var dictionary = type != null ? (IDictionary)Activator.CreateInstance(type, true) : new Hashtable();
                        int nCount = _reader.ReadInt32();
                        for (int i = 0; i < nCount; i++)
                        {
                            object key = ReadValue();
                            object value = ReadValue();
                            if (key != null)
                                dictionary[key] = value;
                        }
                        return dictionary;
                    }
                case ArchiveTag.Archivable: return ReadArchivable(null);
                case ArchiveTag.Type: return ReadType();
                case ArchiveTag.Version: return new Version(ReadString());
                case ArchiveTag.Serialized:
                    using (var memory = new MemoryStream(_reader.ReadBytes(_reader.ReadInt32())))
                        return new BinaryFormatter().Deserialize(memory);
                default:
                    throw new InvalidDataException("Unknown archive tag " + tag + ".");
            }
        }

        IArchivable ReadArchivable(IArchivable target)
        {
            Type type = ReadType();
            IArchivable obj = target;
            if (obj == null && type != null)
                obj = (IArchivable)Activator.CreateInstance(type, true);
            int nCount = _reader.ReadInt32();
            for (int i = 0; i < nCount; i++)
            {
                string stName = ReadString();
                object value = ReadValue();
                if (obj is GenericObject2)
                    ((GenericObject2)obj).SetSerializableValue(stName, value, _reporter);
                else if (obj != null)
                    obj.SetSerializableValue(stName, value);
            }
            if (obj != null)
                obj.AfterDeserialize();
            return obj;
        }
    }
}
