/*
 * Delegate signatures for frame reference changes with a counter node, input-action value
 * assignment and formatting, and description and rectangle change events.
 */
namespace PELTELOR.ElreVia.VisualElem
{
    public delegate void FrameReferenceChangeHandler(IBasicTypeNode tnCounter);

    internal delegate void InputActionValueAssignment(IInputAction action, object value);

    internal delegate string InputActionValueFormat(object value);

    public delegate void VisualElementDescriptionChangedHandler(object sender, VisualElementDescriptionChangedEventArgs e);

    public delegate void VisualElementRectangleChangedHandler(object sender, VisualElementRectangleChangedEventArgs e);
}
