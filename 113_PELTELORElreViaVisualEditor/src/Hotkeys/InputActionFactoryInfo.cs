using System;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{

    /// <summary>
    /// Represents information about input action factories.
    /// </summary>
    public class InputActionFactoryInfo
    {

        /// <summary>
        /// Never null. The constructor rejects null, so ToString and FactoryWrapper can use it
        /// without checks.
        /// </summary>
        private InputActionTypeFactoryWrapper _factoryWrapper;
        private bool _bAvailableWithoutElement;


        /// <summary>
        /// Initializes a new instance of <see cref="InputActionFactoryInfo"/>.
        /// </summary>
        /// <param name="factoryWrapper">The factory wrapper to wrap. Must not be null!</param>
        /// <param name="bAvailableWithoutElement">
        /// Determines if the factory is available without an element.
        /// This is true for all global, non-element related functions,
        /// e.g. for keyboard-related DBC elements.
        /// It is false for all library functions, e.g. for <see cref="PELTELOR.ElreVia.VisualElem.InputActions.LibFuncBitToggleAction"/>,
        /// as these need to be applied to a specific variable, but which there is no other way than to pass it
        /// to the standard action in the Hotkeys editor.
        /// </param>
        public InputActionFactoryInfo(InputActionTypeFactoryWrapper factoryWrapper, bool bAvailableWithoutElement)
        {
            if (factoryWrapper == null)
                throw new ArgumentNullException("factoryWrapper");
            _factoryWrapper = factoryWrapper;
            // GetKeyboardAvailableInputActions sets this to true only for factories available
            // under the Standard condition.
            _bAvailableWithoutElement = bAvailableWithoutElement;
        }


        /// <summary>
        /// Gets the wrapped action factory.
        /// </summary>
        public InputActionTypeFactoryWrapper FactoryWrapper { get { return _factoryWrapper; } }

        /// <summary>
        /// Determines if the factory is available without an element.
        /// This is true for all global, non-element related functions,
        /// e.g. for keyboard-related DBC elements.
        /// It is false for all library functions, e.g. for <see cref="PELTELOR.ElreVia.VisualElem.InputActions.LibFuncBitToggleAction"/>,
        /// as these need to be applied to a specific variable, but which there is no other way than to pass it
        /// to the standard action in the Hotkeys editor.
        /// </summary>
        public bool AvailableWithoutElement { get { return _bAvailableWithoutElement; } }


        /// <summary>
        /// Returns the name of the action factories, i.e. <see cref="PELTELOR.ElreVia.VisualElem.IInputActionFactory.Name"/>
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents this instance.</returns>
        public override string ToString()
        {
            // Used as the display text, so lists show the factory name.
            return _factoryWrapper.Name;
        }

    }
}
