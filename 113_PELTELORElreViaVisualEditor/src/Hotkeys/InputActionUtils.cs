using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{

    /// <summary>
    /// Provides helper methods.
    /// </summary>
    public static class InputActionUtils
    {

        /// <summary>
        /// Gets a set of available input actions with keyboard mapping.
        /// </summary>
        /// <param name="bElemReferencesSupported">
        /// Determines if hotkeys with annotations are semantically supported.
        /// Normally, pass true for <see cref="PELTELOR.ElreVia.Core.LanguageModel.VariableUse.Instance"/>.
        /// </param>
        /// <param name="bCalledFromVisualObject">Determines if it's called from a visual object. Usually, pass true for code generation.</param>
        /// <param name="actionFactory">The action factory for which to get the available input actions.</param>
        /// <param name="gdObject">The unique id of the visualization object to which the input action shall be added.</param>
        /// <returns>A collection with the info for available input actions.</returns>
        public static ICollection<InputActionFactoryInfo> GetKeyboardAvailableInputActions(bool bElemReferencesSupported, bool bCalledFromVisualObject, IHotkeyActionFactory actionFactory, Guid gdObject)
        {
            // Only actionFactory is checked. gdObject may be Guid.Empty and is forwarded as given.
            if (actionFactory == null)
                throw new ArgumentNullException("actionFactory");

            List<InputActionFactoryInfo> menuFactories = new List<InputActionFactoryInfo>();
            // Every registered IInputActionFactory type is instantiated. Factories that are not
            // IInputActionFactory2, or whose action type is not an IInputAction2, are skipped.
            foreach (Guid gdFactory in ComponentManager.Singleton.PlugInCache.GetTypesFast(typeof(IInputActionFactory).FullName, null))
            {
                // A factory that throws while being created or queried is dropped silently, so one
                // broken plugin does not empty the whole list.
                try
                {
                    // Get first instance of factory
                    IInputActionFactory instance = (IInputActionFactory)ComponentManager.Singleton.CreateInstance(gdFactory);

                    IInputActionFactory2 instance2 = instance as IInputActionFactory2;
                    if (instance2 != null && typeof(IInputAction2).IsAssignableFrom(instance2.GetActionType()))
                    {
                        if (instance2 is IActionFactoryAdditional)
                            ((IActionFactoryAdditional)instance2).SetObjectGuid(gdObject);

                        // Outside a visual object, a factory must allow keyboard use. From a
                        // visual object this check is skipped, but the Standard and Variables
                        // checks below still apply.
                        if (bCalledFromVisualObject || instance2.IsAvailable(null, InputActionCondition.VariablesAndKeyboard, "KeyEvent"))
                        {
                            // Standard factories are marked as usable without an element.
                            // Variable-only ones are offered only when element references are
                            // supported, and are marked as needing an element.
                            if (instance2.IsAvailable(null, InputActionCondition.Standard, "KeyEvent"))
                                menuFactories.Add(new InputActionFactoryInfo(new StandardInputActionFactoryWrapper(instance2, actionFactory), true));
                            else if (bElemReferencesSupported && instance2.IsAvailable(null, InputActionCondition.Variables, "KeyEvent"))
                                menuFactories.Add(new InputActionFactoryInfo(new StandardInputActionFactoryWrapper(instance2, actionFactory), false));
                        }
                    }
                }
                catch (Exception) { }
            }

            // Second: add mouse action, if available
            if (bCalledFromVisualObject)
            {
                // The mouse action is offered only from a visual object with element references,
                // and it always needs an element.
                if (bElemReferencesSupported)
                    menuFactories.Add(new InputActionFactoryInfo(new MouseInputActionFactoryWrapper(actionFactory), false));

            }

            // Sort alphabetical
            menuFactories.Sort(delegate(InputActionFactoryInfo info1, InputActionFactoryInfo info2)
            {
                // string.Compare uses the current culture, so the order can differ between UI
                // languages.
                return string.Compare(info1.FactoryWrapper.Name, info2.FactoryWrapper.Name);
            }
            );

            return menuFactories;
        }

    }

}
