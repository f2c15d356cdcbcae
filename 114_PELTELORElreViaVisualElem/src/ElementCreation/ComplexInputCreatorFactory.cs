using System;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Inputs;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation
{
    /// <summary>
    /// Hands out the creator of a complex input by the input's implementation name; the wizards ask
    /// it for the toggle input of their buttons.
    /// </summary>
    [TypeGuid("{A5EABA99-3712-4780-9C10-937FC16A5BDF}")]
    public class ComplexInputCreatorFactory : IComplexInputCreatorFactory
    {
        public object CreateInstance(string stInputName)
        {
            switch (stInputName)
            {
                case ToggleCreator.IMPLEMENTATION_NAME:
                    return new ToggleCreator();
                default:
                    throw new ArgumentException(stInputName);
            }
        }
    }
}
