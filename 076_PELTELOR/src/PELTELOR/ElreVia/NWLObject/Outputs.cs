/*
 * An ordered list of output operands. List hands out a copy, so changes go through the index
 * methods, which throw for an index outside the list. A box pairs output j with its output
 * parameter name j.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
    [TypeGuid("{C07E5B39-2D81-4F6A-9E13-5A8B4D2C7F06}")]
    public class Outputs : GenericObject2, IOutputs
    {
        [DefaultSerialization("List")]
        List<IOperand> _list = new List<IOperand>();

        public IOperand[] List
        {
            get { return _list.ToArray(); }
        }

        public void InsertOutputItem(int i, IOperand op)
        {
            _list.Insert(i, op);
        }

        public void RemoveOutputItem(int i)
        {
            _list.RemoveAt(i);
        }

        public void AppendOutputItem(IOperand op)
        {
            _list.Add(op);
        }
    }
}
