/*
 * Removes one input or output pin of an element, with its text, as an undoable step. Redo takes
 * out the pin at the given index and the matching entry in Texts, and keeps both. Undo inserts
 * them back at the same indices.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Removes an input or output pin, with its text, from a box, composer or selector.
	/// </summary>
	class RemovePinFromComplexElementAction : AbstractAction
	{
		long _nElementId;
		int _nIndex;
		bool _bInput;
		ICFCItem _pin;
		ICFCText _text;
		int _nTextIndex;

		public RemovePinFromComplexElementAction(IHost host, long nElementId, int nIndex, bool bInput)
			: base(host)
		{
			_nElementId = nElementId;
			_nIndex = nIndex;
			_bInput = bInput;
		}

		public override string Description
		{
			get { return string.Empty; }
		}

		public override object Undo()
		{
			ICFCElement element = GetModifiableImplementationObject().Find(_nElementId) as ICFCElement;
			// Nothing is reinserted unless a pin has been stored.
			if (element != null && _pin != null)
			{
				(_bInput ? element.Inputs : element.Outputs).Insert(_nIndex, _pin);
				// The text goes back only when Redo found one at the pin's text index.
				if (_text != null)
					element.Texts.Insert(_nTextIndex, _text);
			}
			return new long[] { _nElementId };
		}

		public override object Redo()
		{
			ICFCElement element = GetModifiableImplementationObject().Find(_nElementId) as ICFCElement;
			if (element != null)
			{
				ICFCItemList pins = _bInput ? element.Inputs : element.Outputs;
				// An index past the end of the pin list removes nothing.
				if (_nIndex < pins.Count)
				{
					// Texts lists input pin texts first, then output pin texts. For example,
					// output 1 of an element with 3 inputs has text index 4.
					_nTextIndex = _bInput ? _nIndex : element.Inputs.Count + _nIndex;
					_pin = pins[_nIndex];
					pins.RemoveAt(_nIndex);
					// Reset so that a missing text is not confused with one kept by an earlier
					// Redo.
					_text = null;
					if (_nTextIndex < element.Texts.Count)
					{
						_text = element.Texts[_nTextIndex] as ICFCText;
						element.Texts.RemoveAt(_nTextIndex);
					}
				}
			}
			return new long[] { _nElementId };
		}
	}
}
