/*
 * Adds one pin and a matching label text to an element at a given index, as an undoable action.
 * The constructor builds a prototype pin of the requested direction and a non-modifiable text
 * holding the default text. Each Redo inserts fresh clones of both into the element found by id,
 * and Undo removes them again from the same positions.
 */
using System.Diagnostics;
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// Implements the adding of a pin with its text to a ICFCElement. The undo information needed is: ElementId and index positon.
    /// </summary>
    class AddPinToComplexElementAction : AbstractAction
    {
        long _nItemId;
        int _nIndex;
        PinDirection _direction;
        ICFCPin _pin;
        ICFCText _text;
        bool _bExtensiblePin;

        public AddPinToComplexElementAction(IHost host, long itemId, int nIndex, PinDirection direction, bool bExtensiblePin = false, string stDefaultText = "") :
            base(host)
        {
            _nItemId = itemId;
            _nIndex = nIndex;
            _direction = direction;
            // In and any unlisted direction produce an input pin; InOut pins are also stored among
            // the inputs.
            switch (_direction)
            {
                case PinDirection.Out:
                    _pin = APEnvironment.CreateCFCOutputPin();
                    break;
                case PinDirection.InOut:
                    _pin = APEnvironment.CreateCFCInOutPin();
                    break;
                case PinDirection.In:
                default:
                    _pin = APEnvironment.CreateCFCInputPin();
                    break;
            }
            _bExtensiblePin = bExtensiblePin;
            Debug.Assert (_pin != null);
            AssignPageId (_pin);
            _text = APEnvironment.CreateCFCText();
            _text.Text = stDefaultText;
            _text.Modifiable = false;
            Debug.Assert(_text != null);
        }

        #region IAction Members

        public override string Description
        {
            get
            {
                return string.Empty;
            }
        }

        public override object Undo()
        {
            ICFCImplementationObject implObj = GetModifiableImplementationObject();
            Debug.Assert(implObj != null);
            ICFCElement elem = implObj.Find(_nItemId) as ICFCElement;
            Debug.Assert(elem != null);
            // Input and in-out texts share their pin's index. Output texts follow all input texts,
            // so their position is Inputs.Count plus the output index.
            if (_direction == PinDirection.In || _direction == PinDirection.InOut)
            {
                elem.Inputs.RemoveAt(_nIndex);
                elem.Texts.RemoveAt(_nIndex);
            }
            else
            {
                elem.Outputs.RemoveAt(_nIndex);
                // This action does not change Inputs here, so the offset matches the one Redo
                // used; with 2 inputs and output index 1, the text at 3 is removed.
                elem.Texts.RemoveAt(elem.Inputs.Count + _nIndex);
            }
            return new long[] { _nItemId };
        }

        public override object Redo()
        {
            ICFCImplementationObject implObj = GetModifiableImplementationObject();
            Debug.Assert(implObj != null);
            ICFCElement elem = implObj.Find(_nItemId) as ICFCElement;
            Debug.Assert(elem != null);
            // Every redo clones with assignNewIds false, building the pin and text from the same
            // prototypes each time.
            ICFCPin pin = CreateCloneOfPrototypeItem<ICFCPin>(_pin, implObj, false);
            // The extensible flag is set only when it was requested and the clone supports it;
            // otherwise the pin keeps the state it was created with.
            if (_bExtensiblePin && pin is ICFCExtensiblePin)
            {
                ((ICFCExtensiblePin)pin).IsExtensiblePin = _bExtensiblePin;
            }
            ICFCText text = CreateCloneOfPrototypeItem<ICFCText>(_text, implObj, false);
            if (_direction == PinDirection.In || _direction == PinDirection.InOut)
            {
                elem.Inputs.Insert(_nIndex, pin);
                elem.Texts.Insert(_nIndex, text);
            }
            else
            {
                elem.Outputs.Insert(_nIndex, pin);
                elem.Texts.Insert(elem.Inputs.Count + _nIndex, text);
            }
            // Reports the prototype pin's Id.
            return new long[] { _pin.Id };
        }
        #endregion
    }
}
