using System;
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{

    /// <summary>
    /// Base class for an input action type factory wrapper.
    /// Represents an <see cref="IInputActionFactory"/>.
    /// </summary>
    public abstract class InputActionTypeFactoryWrapper
    {

        /// <summary>
        /// Never null. The constructor rejects null, and derived classes reach the factory only
        /// through ActionFactory.
        /// </summary>
        private IHotkeyActionFactory _actionFactory;

        /// <summary>
        /// Gets the name of the input action type.
        /// </summary>
        public abstract string Name { get; }
        /// <summary>
        /// Gets the image for the input action type.
        /// </summary>
        public abstract Image Image { get; }
        /// <summary>
        /// Gets the type of the input action.
        /// </summary>
        public abstract Type ActionType { get; }

        /// <summary>
        /// Creates an <see cref="InputActionWrapper"/> for the specified input action.
        /// </summary>
        /// <param name="action">The input action for which to create the wrapper.</param>
        /// <returns>The newly created <see cref="InputActionWrapper"/>.</returns>
        public abstract InputActionWrapper CreateActionWrapper(IHotkeyAction action);
        /// <summary>
        /// Creates an <see cref="InputActionWrapper"/> for a new input action.
        /// </summary>
        /// <returns>The newly created <see cref="InputActionWrapper"/>.</returns>
        public abstract InputActionWrapper CreateNewActionWrapper();

        /// <summary>
        /// Creates a new instance of <see cref="InputActionTypeFactoryWrapper"/>.
        /// </summary>
        /// <param name="actionFactory">The action factory to handle <see cref="IHotkeyAction"/> instances.</param>
        protected InputActionTypeFactoryWrapper(IHotkeyActionFactory actionFactory)
        {
            if (actionFactory == null)
                throw new ArgumentNullException("actionFactory");
            _actionFactory = actionFactory;
        }

        /// <summary>
        /// Gets a value indicating whether this instance uses his own control.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance uses his own control; otherwise, <c>false</c>.
        /// </value>
        public virtual bool UsesOwnControl { get { return false; } }

        /// <summary>
        /// Creates the control which can be used to edit input actions of this input action factory type.
        /// </summary>
        public virtual Control CreateControl()
        {
            // The base class has no editor control, so callers must check UsesOwnControl first.
            throw new InvalidOperationException("InputActionWrapper.CreateControl must not be called");
        }

        /// <summary>
        /// Gets the action factory to handle <see cref="IHotkeyAction"/> instances.
        /// </summary>
        /// <value>The action factory to handle <see cref="IHotkeyAction"/> instances.</value>
        protected IHotkeyActionFactory ActionFactory { get { return _actionFactory; } }

    }

}
