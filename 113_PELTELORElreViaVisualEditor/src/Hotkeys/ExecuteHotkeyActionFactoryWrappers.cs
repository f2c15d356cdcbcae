using System;
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
    /// <summary>
    /// Wraps a <see cref="IInputActionFactory"/>.
    /// </summary>
    public class StandardInputActionFactoryWrapper : InputActionTypeFactoryWrapper
    {

        /// <summary>
        /// Never null. Name, Image, ActionType and CreateControl all forward to this factory.
        /// </summary>
        private IInputActionFactory2 _factory;


        /// <summary>
        /// Creates a new instance of <see cref="StandardInputActionFactoryWrapper"/>.
        /// </summary>
        /// <param name="factory">The wrapped action factory.</param>
        /// <param name="actionFactory">The action factory to handle <see cref="IHotkeyAction"/> instances.</param>
        public StandardInputActionFactoryWrapper(IInputActionFactory2 factory, IHotkeyActionFactory actionFactory)
            : base(actionFactory)
        {
            if (factory == null)
                throw new ArgumentNullException("factory");
            _factory = factory;
        }


        /// <summary>
        /// Gets the name of the input action.
        /// </summary>
        /// <value>The name of the input action</value>
        public override string Name
        { get { return _factory.Name; } }

        /// <summary>
        /// Gets the image for the input action type.
        /// </summary>
        /// <value>The image for the input action type.</value>
        public override Image Image
        { get { return _factory.SmallIcon.ToBitmap(); } }

        /// <summary>
        /// Gets the type of the input action.
        /// </summary>
        /// <value>The type of the input action.</value>
        public override Type ActionType { get { return _factory.GetActionType(); } }

        /// <summary>
        /// Creates an <see cref="InputActionWrapper"/> for the specified input action.
        /// </summary>
        /// <param name="action">The input action for which to create the wrapper.</param>
        /// <returns>The newly created <see cref="InputActionWrapper"/>.</returns>
        public override InputActionWrapper CreateActionWrapper(IHotkeyAction action)
        {
            // A null action still yields a wrapper, with no stored action in it.
            if (action == null)
                return new StandardInputActionWrapper(null);

            // Only IExecuteStandardAction is accepted. Any other action type throws.
            IExecuteStandardAction storedStandardAction = action as IExecuteStandardAction;
            if (storedStandardAction == null)
                throw new ArgumentException("Wrong type of IHotkeyAction");
            return new StandardInputActionWrapper(storedStandardAction);
        }

        /// <summary>
        /// Gets a value indicating whether this instance uses his own control.
        /// </summary>
        /// <value><c>true</c></value>
        public override bool UsesOwnControl { get { return true; } }

        /// <summary>
        /// Creates the control which can be used to edit input actions of this input action factory type.
        /// </summary>
        /// <returns>The control which allows to edit input actions of this input action factory.</returns>
        public override Control CreateControl()
        {
            return _factory.CreateControl();
        }

        /// <summary>
        /// Creates an <see cref="InputActionWrapper"/> for a new input action.
        /// </summary>
        /// <returns>The newly created <see cref="InputActionWrapper"/>.</returns>
        public override InputActionWrapper CreateNewActionWrapper()
        {
            IInputAction newInputAction = _factory.CreateInputAction();
            // For correct handling of old parameters, configure a standard action here, too
            this.ActionFactory.CreateStandardAction(newInputAction);

            IExecuteStandardAction newStandardAction = this.ActionFactory.CreateStandardAction(newInputAction);
            return new StandardInputActionWrapper(newStandardAction);
        }
    }


    /// <summary>
    /// Wraps a mouse input action.
    /// </summary>
    public class MouseInputActionFactoryWrapper : InputActionTypeFactoryWrapper
    {

        /// <summary>
        /// Shared by all instances and built on first use. The build is not guarded by a lock.
        /// </summary>
        private static Image s_Image;

        /// <summary>
        /// Initializes a new instance of the <see cref="MouseInputActionFactoryWrapper"/> class.
        /// </summary>
        /// <param name="actionFactory">The action factory to wrap.</param>
        public MouseInputActionFactoryWrapper(IHotkeyActionFactory actionFactory)
            : base(actionFactory)
        {
        }


        /// <summary>
        /// Gets the name of the input action.
        /// </summary>
        /// <value>The name of the input action.</value>
        public override string Name
        { get { return Strings.MouseInputAction_Name; } }

        /// <summary>
        /// Gets the image for the input action type.
        /// </summary>
        /// <value>The image for the input action type.</value>
        public override Image Image
        { get { return GetImage(); } }

        /// <summary>
        /// Gets the type of the input action.
        /// </summary>
        /// <value>The type of the input action.</value>
        public override Type ActionType { get { return typeof(IExecuteMouseAction); } }

        /// <summary>
        /// Creates an <see cref="InputActionWrapper"/> for the specified input action.
        /// </summary>
        /// <param name="action">The input action for which to create the wrapper.</param>
        /// <returns>The newly created <see cref="InputActionWrapper"/>.</returns>
        public override InputActionWrapper CreateActionWrapper(IHotkeyAction action)
        {
            // A null action still yields a wrapper, with no stored action in it.
            if (action == null)
                return new MouseInputActionWrapper(null);

            // Only IExecuteMouseAction is accepted. Any other action type throws.
            IExecuteMouseAction storedMouseAction = action as IExecuteMouseAction;
            if (storedMouseAction == null)
                throw new ArgumentException("Wrong type of IHotkeyAction");
            return new MouseInputActionWrapper(storedMouseAction);
        }

        /// <summary>
        /// Creates an <see cref="InputActionWrapper"/> for a new input action.
        /// </summary>
        /// <returns>The newly created <see cref="InputActionWrapper"/>.</returns>
        public override InputActionWrapper CreateNewActionWrapper()
        {
            IExecuteMouseAction newMouseAction = this.ActionFactory.CreateMouseAction();
            return new MouseInputActionWrapper(newMouseAction);
        }

        /// <summary>
        /// Draws the hand cursor into a 24x24 bitmap once. Later calls return the same instance.
        /// </summary>
        private static Image GetImage()
        {
            if (s_Image != null)
                return s_Image;

            s_Image = new Bitmap(24, 24);
            using (Graphics g = Graphics.FromImage(s_Image))
            {
                System.Drawing.GraphicsUnit gu = GraphicsUnit.Pixel;
                Rectangle r = Rectangle.Truncate(s_Image.GetBounds(ref gu));
                // Shrinks 24x24 to 22x22 at offset 1, leaving a one-pixel border around the
                // cursor.
                r.Inflate(-1, -1);
                Cursors.Hand.DrawStretched(g, r);
            }
            return s_Image;
        }

    }

}
