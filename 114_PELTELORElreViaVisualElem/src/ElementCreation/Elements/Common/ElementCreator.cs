using System;
using System.Collections.Generic;
using System.Drawing;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Inputs;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common
{
    /// <summary>
    /// Collects the settings of a new element and creates it: the element of the installed type
    /// is initialized from the repository, then the collected members and input actions are set
    /// on it, in the order they were given.
    /// </summary>
    internal class ElementCreator : IVisualElemCreator2, IRectangularElementCreator, ISimpleRectangularElementCreator, ICreatorFillingFromElement
    {
        private string _stTypeName;
        private Rectangle _position = Rectangle.Empty;
        private Point _center = Point.Empty;
        private List<KeyValuePair<string, object>> _members = new List<KeyValuePair<string, object>>();
        private Dictionary<string, List<IInputActionCreator>> _inputActions = new Dictionary<string, List<IInputActionCreator>>();
        private List<ComplexInputCreator> _complexInputs = new List<ComplexInputCreator>();

        internal ElementCreator(string stTypeName)
        {
            _stTypeName = stTypeName;
        }

        public Rectangle Position
        {
            get { return _position; }
            set { _position = value; }
        }

        public Point Center
        {
            get { return _center; }
            set { _center = value; }
        }

        /// <summary>
        /// Gives the element's member this value when the element is created.
        /// </summary>
        protected void SetMember(string stPath, object value)
        {
            _members.Add(new KeyValuePair<string, object>(stPath, value));
        }

        /// <summary>
        /// The live list of the event: what the caller adds to it is created with the element.
        /// </summary>
        public List<IInputActionCreator> GetInputActions(string stEvent)
        {
            List<IInputActionCreator> creators;
            if (!_inputActions.TryGetValue(stEvent, out creators))
            {
                creators = new List<IInputActionCreator>();
                _inputActions[stEvent] = creators;
            }
            return creators;
        }

        public void AddInputAction(IInputActionCreator iac, string stEvent)
        {
            GetInputActions(stEvent).Add(iac);
        }

        /// <summary>The complex input is configured on the element when it is created.</summary>
        public void AddComplexInput(IToggleCreator creatorToggle)
        {
            _complexInputs.Add((ComplexInputCreator)creatorToggle);
        }

        public IVisualElem CreateVisualElement(string stInstanceName)
        {
            GenericVisualElem elem = (GenericVisualElem)InputUtilities.GetObjectByType(_stTypeName, null, stInstanceName, Guid.Empty, true);

            // An empty position leaves the element's default position and size.
            if (!_position.IsEmpty)
            {
                SetValue(elem, VisualElemMember.POSITION_X, _position.X);
                SetValue(elem, VisualElemMember.POSITION_Y, _position.Y);
                SetValue(elem, VisualElemMember.WIDTH, _position.Width);
                SetValue(elem, VisualElemMember.HEIGHT, _position.Height);
            }
            if (!_center.IsEmpty)
            {
                SetValue(elem, VisualElemMember.CENTER_X, _center.X);
                SetValue(elem, VisualElemMember.CENTER_Y, _center.Y);
            }
            foreach (KeyValuePair<string, object> member in _members)
                SetValue(elem, member.Key, member.Value);
            foreach (ComplexInputCreator input in _complexInputs)
                input.Apply(elem);

            foreach (KeyValuePair<string, List<IInputActionCreator>> entry in _inputActions)
            {
                List<IInputAction> actions = new List<IInputAction>();
                foreach (IInputActionCreator creator in entry.Value)
                    actions.Add(creator.CreateInputAction());
                elem.SetInputActions(new InputEvent(actions.ToArray(), null, entry.Key), actions);
            }
            return elem;
        }

        /// <summary>The creator of a replacement of the element starts at the element's place.</summary>
        public void Fill(GenericVisualElem elem)
        {
            _position = new Rectangle(Convert.ToInt32(elem.GetVisualElemMember(VisualElemMember.POSITION_X).Value), Convert.ToInt32(elem.GetVisualElemMember(VisualElemMember.POSITION_Y).Value),
                Convert.ToInt32(elem.GetVisualElemMember(VisualElemMember.WIDTH).Value), Convert.ToInt32(elem.GetVisualElemMember(VisualElemMember.HEIGHT).Value));
        }

        private static void SetValue(GenericVisualElem elem, string stPath, object value)
        {
            IVisualElemMember member = elem.GetVisualElemMember(stPath, true, value);
            if (member != null)
                member.Value = value;
        }
    }
}
