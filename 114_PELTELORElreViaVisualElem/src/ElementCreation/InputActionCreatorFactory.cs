using System;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation
{
    /// <summary>
    /// Hands out the creator of an input action by the action's name; the wizards ask it for the
    /// action that writes a variable through an input box.
    /// </summary>
    [TypeGuid("{410DFA50-F29E-4947-B9B8-362591EB4100}")]
    public class InputActionCreatorFactory : IInputActionCreatorFactory
    {
        public object CreateInstance(string stActionName)
        {
            switch (stActionName)
            {
                case "WriteVariableAction":
                    return new WriteVariableInputActionCreator();
                default:
                    throw new ArgumentException(stActionName);
            }
        }
    }
}
