/*
 * Replaces the text and modifiable flag of one text as an undoable step. Each constructor chooses
 * how the text is found: directly by its id, or by an element id plus an index into the element's
 * Texts list. FindText resolves that place again on every Undo and Redo. Redo stores the previous
 * text and flag so that Undo can write them back.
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
	/// Changes a text of the chart: a text item, the text of an element's pin, or a box's type or
	/// instance text.
	/// </summary>
	class ChangeTextAction : AbstractAction
	{
		/// <summary>
		/// -1 means no text id was given. FindText takes the direct path only when this is zero or
		/// more.
		/// </summary>
		long _nTextId = -1;
		long _nElementId = -1;
		int _nTextIndex;
		bool _bOwnText;
		string _stText;
		bool _bModifiable;
		string _stOldText;
		bool _bOldModifiable;

		public ChangeTextAction(IHost host, long nTextId, string stText, bool bModifiable)
			: base(host)
		{
			_nTextId = nTextId;
			_stText = stText;
			_bModifiable = bModifiable;
		}

		/// <summary>
		/// The text of an input (bInput) or output pin by its index.
		/// </summary>
		public ChangeTextAction(IHost host, long nElementId, int nIndex, bool bInput, string stText, bool bModifiable)
			: base(host)
		{
			_nElementId = nElementId;
			_nTextIndex = nIndex;
			_bOwnText = false;
			_bInput = bInput;
			_stText = stText;
			_bModifiable = bModifiable;
		}

		bool _bInput;

		/// <summary>
		/// A box's instance text (bInstance) or type text.
		/// </summary>
		public ChangeTextAction(IHost host, long nBoxId, bool bInstance, string stText, bool bModifiable)
			: base(host)
		{
			_nElementId = nBoxId;
			// 0 selects the type text and 1 the instance text. Both are counted after all pin
			// texts.
			_nTextIndex = bInstance ? 1 : 0;
			_bOwnText = true;
			_stText = stText;
			_bModifiable = bModifiable;
		}

		public override string Description
		{
			get { return string.Empty; }
		}

		private ICFCText FindText(ICFCImplementationObject implObj)
		{
			if (_nTextId >= 0)
				return implObj.Find(_nTextId) as ICFCText;
			ICFCElement element = implObj.Find(_nElementId) as ICFCElement;
			if (element == null)
				return null;
			// Texts holds input pin texts, then output pin texts, then the box's own texts.
			// Example with 3 inputs and 2 outputs: output pin 1 maps to 3+1=4, and the instance
			// text maps to 3+2+1=6.
			int nIndex = _bOwnText ? element.Inputs.Count + element.Outputs.Count + _nTextIndex
				: (_bInput ? _nTextIndex : element.Inputs.Count + _nTextIndex);
			// An index past the end of the list, or an entry that is not an ICFCText, gives null.
			return nIndex < element.Texts.Count ? element.Texts[nIndex] as ICFCText : null;
		}

		public override object Undo()
		{
			ICFCText text = FindText(GetModifiableImplementationObject());
			// If the text cannot be found, nothing changes and an empty id array is returned.
			if (text == null)
				return new long[0];
			text.Text = _stOldText;
			text.Modifiable = _bOldModifiable;
			return new long[] { text.Id };
		}

		public override object Redo()
		{
			ICFCText text = FindText(GetModifiableImplementationObject());
			if (text == null)
				return new long[0];
			_stOldText = text.Text;
			_bOldModifiable = text.Modifiable;
			text.Text = _stText;
			text.Modifiable = _bModifiable;
			return new long[] { text.Id };
		}
	}
}
