using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Inputs
{
    /// <summary>
    /// Collects the configuration of a complex input of a new element, by the names of the input's
    /// configuration items, and puts it into the element's input of that implementation name.
    /// </summary>
    internal class ComplexInputCreator
    {
        private readonly string _stImplementationName;
        private readonly Dictionary<string, object> _items = new Dictionary<string, object>();

        internal ComplexInputCreator(string stImplementationName)
        {
            _stImplementationName = stImplementationName;
        }

        protected object GetItem(string stName)
        {
            object value;
            return _items.TryGetValue(stName, out value) ? value : null;
        }

        protected void SetItem(string stName, object value)
        {
            _items[stName] = value;
        }

        /// <summary>Configures the element's input; the element's type must take it.</summary>
        internal void Apply(GenericVisualElem elem)
        {
            elem.CreateComplexInputsIfNeeded();
            ComplexInput input = (ComplexInput)elem.AllComplexInputs[_stImplementationName];
            if (input == null)
                throw new ArgumentException(string.Format("The element {0} takes no input {1}.", elem.TypeName, _stImplementationName));
            ITypeNode[] nodes = input.GetTypeNodes();
            foreach (KeyValuePair<string, object> item in _items)
            {
                ITypeNode node = Array.Find(nodes, n => n.Name == item.Key);
                if (node == null)
                    throw new ArgumentException(string.Format("The input {0} has no item {1}.", _stImplementationName, item.Key));
                input.GetVisualElemMember(node.CRCIdNumber).Value = item.Value;
            }
        }
    }

    /// <summary>The toggle input: the variable that each tap on the element toggles.</summary>
    internal class ToggleCreator : ComplexInputCreator, IToggleCreator
    {
        internal const string IMPLEMENTATION_NAME = "Visu_ToggleInput";

        internal ToggleCreator()
            : base(IMPLEMENTATION_NAME)
        {
        }

        public string Variable
        {
            get { return (string)GetItem("Variable"); }
            set { SetItem("Variable", value); }
        }
    }
}
