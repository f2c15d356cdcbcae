using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Selector element cell: takes a structure apart into its outputs; a text per pin, then its type text.
	/// </summary>
	class CFCSelectorElementCell : CFCBasicElementCell
	{
		public CFCSelectorElementCell(GfxEdAdapter adapter, long nItemId)
			: base(adapter, nItemId, false)
		{
		}

		private ICFCElement Element
		{
			get { return Adapter.Host.ImplementationObject.Find(ItemId) as ICFCElement; }
		}

		/// <summary>
		/// The element's own text at an index after the pin texts, or null.
		/// </summary>
		private CFCTextCell GetOwnTextCell(int nIndex)
		{
			ICFCElement element = Element;
			if (element == null)
				return null;
			int nTextIndex = element.Inputs.Count + element.Outputs.Count + nIndex;
			if (nTextIndex >= element.Texts.Count)
				return null;
			return Adapter.GetCellForItem(element.Texts[nTextIndex].Id) as CFCTextCell;
		}

		/// <summary>
		/// The instance text where there is one, else the type text.
		/// </summary>
		internal override CFCTextCell GetNameTextCell()
		{
			return GetOwnTextCell(1) ?? GetOwnTextCell(0);
		}

		protected override CFCTextCell GetInputAssistantTargetCell()
		{
			return GetInputAssistantTargetCell(true);
		}

		protected override void OnPaintCellLayer(PaintEventArgs e)
		{
			base.OnPaintCellLayer(e);
			DrawBorder(e.Graphics, AbsoluteBounds);
			DrawBookmarkIfSet(e.Graphics, false);
			DrawMessageIndications(e.Graphics);
		}

		/// <summary>
		/// Left leads to the first input pin, right to the first output pin, up and down to the
		/// type text.
		/// </summary>
		public override GfxCell GetNeighborCell(GfxDirection direction, bool bAlternative)
		{
			ICFCElement element = Element;
			if (element == null)
				return null;
			if (direction == GfxDirection.Left)
				return element.Inputs.Count > 0 ? Adapter.GetCellForItem(element.Inputs[0].Id) : null;
			if (direction == GfxDirection.Right)
				return element.Outputs.Count > 0 ? Adapter.GetCellForItem(element.Outputs[0].Id) : null;
			return GetOwnTextCell(0);
		}

		/// <summary>
		/// From a pin's text, left and right lead to the pin; from the element's own texts back to
		/// the box.
		/// </summary>
		public override GfxCell GetNeighborCellOfTextCell(CFCTextCell textCell, GfxDirection direction)
		{
			ICFCElement element = Element;
			if (element == null || textCell == null)
				return this;
			for (int i = 0; i < element.Inputs.Count + element.Outputs.Count && i < element.Texts.Count; i++)
			{
				if (element.Texts[i].Id == textCell.ItemId)
				{
					ICFCItem pin = i < element.Inputs.Count ? element.Inputs[i] : element.Outputs[i - element.Inputs.Count];
					return Adapter.GetCellForItem(pin.Id);
				}
			}
			return this;
		}

		/// <summary>
		/// The text of a pin has the pin's index (inputs first, then outputs).
		/// </summary>
		public override CFCTextCell GetTextCellForPinCell(CFCPinCell pinCell)
		{
			ICFCElement element = Element;
			if (element == null || pinCell == null)
				return null;
			int nIndex = -1;
			for (int i = 0; i < element.Inputs.Count; i++)
				if (element.Inputs[i].Id == pinCell.ItemId)
					nIndex = i;
			for (int i = 0; i < element.Outputs.Count; i++)
				if (element.Outputs[i].Id == pinCell.ItemId)
					nIndex = element.Inputs.Count + i;
			if (nIndex < 0 || nIndex >= element.Texts.Count)
				return null;
			return Adapter.GetCellForItem(element.Texts[nIndex].Id) as CFCTextCell;
		}
	}
}
