// Stand-in for the platform's shared data storage: the strings of the new binary archives are
// written once to a table and referred to by their index. Type names go to the schema table.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace PELTELOR.ElreVia.Core
{
    public class SharedDataStorage : ISharedDataStorage2
    {
        readonly List<string> _strings = new List<string>();
        readonly Dictionary<string, int> _stringIds = new Dictionary<string, int>(StringComparer.Ordinal);
        readonly List<string> _schemas = new List<string>();
        readonly Dictionary<string, int> _schemaIds = new Dictionary<string, int>(StringComparer.Ordinal);
        bool _bCompacted;

        internal int GetStringId(string st)
        {
            return GetId(st, _strings, _stringIds);
        }

        internal string GetString(int nId)
        {
            return _strings[nId];
        }

        internal int GetSchemaId(string st)
        {
            return GetId(st, _schemas, _schemaIds);
        }

        internal string GetSchema(int nId)
        {
            return _schemas[nId];
        }

        static int GetId(string st, List<string> table, Dictionary<string, int> ids)
        {
            int nId;
            if (!ids.TryGetValue(st, out nId))
            {
                nId = table.Count;
                table.Add(st);
                ids[st] = nId;
            }
            return nId;
        }

        public void Save(Stream stringTableStream, Stream schemaTableStream)
        {
            Write(stringTableStream, _strings);
            Write(schemaTableStream, _schemas);
        }

        public void Load(Stream stringTableStream, Stream schemaTableStream)
        {
            Read(stringTableStream, _strings, _stringIds);
            Read(schemaTableStream, _schemas, _schemaIds);
        }

        static void Write(Stream stream, List<string> table)
        {
            var writer = new BinaryWriter(stream, Encoding.UTF8);
            writer.Write(table.Count);
            foreach (string st in table)
                writer.Write(st);
            writer.Flush();
        }

        static void Read(Stream stream, List<string> table, Dictionary<string, int> ids)
        {
            table.Clear();
            ids.Clear();
            var reader = new BinaryReader(stream, Encoding.UTF8);
            int nCount = reader.ReadInt32();
            for (int i = 0; i < nCount; i++)
                GetId(reader.ReadString(), table, ids);
        }

        /// <summary>Entries are never dropped, since archives not loaded yet may still refer to them.</summary>
        public void CompactTables()
        {
            _bCompacted = true;
        }

        public void GetStatistics(out int nTotalStrings, out int nTotalChars, out int nUnusedStrings, out int nUnusedChars, out int nTotalSchemas, out int nUnusedSchemas, out bool bComp)
        {
            nTotalStrings = _strings.Count;
            nTotalChars = 0;
            foreach (string st in _strings)
                nTotalChars += st.Length;
            // This stub does not track which entries are used, so the unused counts are always
            // zero.
            nUnusedStrings = 0;
            nUnusedChars = 0;
            nTotalSchemas = _schemas.Count;
            nUnusedSchemas = 0;
            bComp = _bCompacted;
        }
    }
}
