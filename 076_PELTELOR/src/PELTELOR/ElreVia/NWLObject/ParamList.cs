/*
 * Parameter names and types are kept in two parallel lists that every insert, append and remove
 * changes together, so Names[i] and Types[i] describe the same parameter. Both getters return
 * copies. A box holds one instance for its inputs and one for its outputs, and the names supply
 * formal arguments and block output references.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
    [TypeGuid("{5E9D3A70-4B12-4C8F-8D06-E1F7A2B93C48}")]
    public class ParamList : GenericObject2, IInputParams, IOutputParams
    {
        [DefaultSerialization("Names")]
        List<string> _names = new List<string>();

        [DefaultSerialization("Types")]
        List<string> _types = new List<string>();

        public string[] Names
        {
            get { return _names.ToArray(); }
        }

        public string[] Types
        {
            get { return _types.ToArray(); }
        }

        public void InsertParam(int index, string name, string type)
        {
            _names.Insert(index, name);
            _types.Insert(index, type);
        }

        public void AppendParam(string name, string type)
        {
            _names.Add(name);
            _types.Add(type);
        }

        public void RemoveParam(int nIndex)
        {
            _names.RemoveAt(nIndex);
            _types.RemoveAt(nIndex);
        }
    }
}
