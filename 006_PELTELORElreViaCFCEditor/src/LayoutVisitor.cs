/*
 * Sizes and places the cells of CFC pages and elements, measuring texts with the supplied Graphics
 * and snapping results to the adapter's grid. Elements are dispatched by type GUID. Boxes get
 * labelled input and output columns, two centered heading lines and an optional icon. Composers
 * and selectors get only the columns, and other elements with exactly one text get a text body
 * between single pins. Pages get a header row and a description row. Texts are expected as input
 * labels, then output labels, then headings, matching the pin lists by index.
 */
using System;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Components;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using System.Diagnostics;
using System.Linq;

namespace PELTELOR.ElreVia.CFCEditor
{
	internal class LayoutVisitor : AbstractCFCItemVisitor
	{
		public LayoutVisitor(GfxEdAdapter adapter, Graphics measurementGraphics)
		{
			if (adapter is null)
			{
				throw new ArgumentNullException("adapter");
			}

			if (measurementGraphics is null)
			{
				throw new ArgumentNullException("measurementGraphics");
			}

			_adapter = adapter;
			_measurementGraphics = measurementGraphics;
		}

		private GfxEdAdapter _adapter;
		private Graphics _measurementGraphics;

		protected override void DoActionFinal(ICFCElement item)
		{
			// Types other than box, composer and selector fall through to the single-text layout.
			var id = TypeGuidAttribute.FromObject(item).Guid;

			if (id == APEnvironment.CFCBoxElementTypeGuid)
			{
				LayoutBoxElement(item);
				return;
			}
			if (id == APEnvironment.CFCComposerElementTypeGuid)
			{
				LayoutComposerSelectorElement(item);
				return;
			}
			if (id == APEnvironment.CFCSelectorElementTypeGuid)
			{
				LayoutComposerSelectorElement(item);
				return;
			}
			LayoutSimpleElement(item);
		}

		protected override void DoActionFinal(ICFCPage item)
		{
			LayoutPageElement(item);
		}

		private void LayoutPageElement(ICFCPage page)
		{
			// A page without a positive width uses the default; the width is in grid units, since
			// it is multiplied by GridSize below.
			int pageWidth = page.Bounds.Width;
			if (pageWidth <= 0)
			{
				pageWidth = OptionsHelper.DefaultPageWidth;
			}

			// Page header control
			var cell = _adapter.GetCellForItem(page.Name.Id);
			Debug.Assert(!(cell is null));
			// The header fills grid row 0 and the description fills row 1, each one grid high.
			cell.Location = _adapter.GridToPixel(new Point(0, 0));
			cell.Size = new Size(pageWidth * _adapter.GridSize, _adapter.GridSize);
			// Pages comment control
			cell = _adapter.GetCellForItem(page.Description.Id);
			Debug.Assert(!(cell is null));
			cell.Location = _adapter.GridToPixel(new Point(0, 1));
			cell.Size = new Size(pageWidth * _adapter.GridSize, _adapter.GridSize);
		}

		private void LayoutBoxElement(ICFCElement element)
		{
			Debug.Assert(!(element is null));
			// Texts hold one label per input, one per output, then two heading texts; the index
			// arithmetic below depends on that order.
			Debug.Assert(element.Texts.Count == element.Inputs.Count + element.Outputs.Count + 2);

			int maxInputTextWidth = 0, maxOutputTextWidth = 0, maxHeadingTextWidth = 0;
			GfxCell cell;

			for (int i = 0; i < element.Inputs.Count; i++)
			{
				var text = element.Texts[i] as ICFCText;
				cell = (!(text is null)) ? _adapter.GetCellForItem(text.Id) : null;
				Debug.Assert(!(cell is null));
				var size = cell.GetPreferredSize(_measurementGraphics);
				cell.Size = new Size(size.Width, _adapter.GridSize);
				maxInputTextWidth = Math.Max(maxInputTextWidth, cell.Size.Width);
			}
			for (int i = element.Inputs.Count; i < element.Inputs.Count + element.Outputs.Count; i++)
			{
				var text = element.Texts[i] as ICFCText;
				cell = (!(text is null)) ? _adapter.GetCellForItem(text.Id) : null;
				Debug.Assert(!(cell is null));
				var size = cell.GetPreferredSize(_measurementGraphics);
				cell.Size = new Size(size.Width, _adapter.GridSize);
				maxOutputTextWidth = Math.Max(maxOutputTextWidth, cell.Size.Width);
			}
			// The two heading texts sit at indices Inputs+Outputs and Inputs+Outputs+1, and each
			// is at least 16 pixels wide.
			for (int i = element.Inputs.Count + element.Outputs.Count; i <= element.Inputs.Count + element.Outputs.Count + 1; i++)
			{
				var text = element.Texts[i] as ICFCText;
				cell = (!(text is null)) ? _adapter.GetCellForItem(text.Id) : null;
				Debug.Assert(!(cell is null));
				var size = cell.GetPreferredSize(_measurementGraphics);
				if (size.Width < 16)
					size.Width = 16;
				cell.Size = new Size(size.Width, _adapter.GridSize);
				maxHeadingTextWidth = Math.Max(maxHeadingTextWidth, cell.Size.Width);
			}

			cell = _adapter.GetCellForItem(element.Id);
			Debug.Assert(!(cell is null));

			int paramButtonWidth = 0;
			if (cell is CFCBoxElementCell && ((CFCBoxElementCell)cell).ParametersButtonBounds != Rectangle.Empty)
			{
				paramButtonWidth = ((CFCBoxElementCell)cell).ParametersButtonBounds.Width;
			}

			// Width in grid units is the widest of the parameters button, both label columns plus
			// one grid gap, and the headings, divided by GridSize with truncation, plus 3. For
			// example, at GridSize 10 with labels 34 and 41, headings 50 and no button: max(0, 85,
			// 50) = 85, 85/10 = 8, and 8 + 3 = 11.
			int gridWidth = (Math.Max(paramButtonWidth, Math.Max(maxInputTextWidth + maxOutputTextWidth + _adapter.GridSize, maxHeadingTextWidth)) / _adapter.GridSize) + 3;

			int boxIconLeft = 0, boxIconRight = 0;
			int imageSize = 0;
			if (_adapter.ShowBoxIcon && !(cell is null) && cell is CFCBoxElementCell && ((CFCBoxElementCell)cell).Image != null)
			{
				if (element is ICFCElement5 &&
					((ICFCElement5)element).ContainsExtensibleInputs)
				{
					if (element.Inputs.OfType<ICFCExtensiblePin>().Where(p => p.IsExtensiblePin).Count() ==
						element.Inputs.Count)
					{
						// adding another two grid width because there is no space left between the pins and the
						// right border of the box which shows the (+) and (-) symbols
						gridWidth += 2;
					}
				}
				// The icon is two grids square and centered horizontally; with gridWidth 11 and
				// GridSize 10 it spans pixels 45 to 65.
				imageSize = _adapter.GridSize * 2;
				boxIconLeft = (gridWidth * _adapter.GridSize / 2) - (imageSize / 2);
				boxIconRight = boxIconLeft + imageSize;
				// If input labels reach past the icon's left edge, the box widens by twice the
				// overlap in whole grids plus 2 and the icon is recentered. For example, labels 50
				// wide against a left edge of 45 add (5/10*2)+2 = 2.
				if (maxInputTextWidth > boxIconLeft)
				{
					gridWidth += ((maxInputTextWidth - boxIconLeft) / _adapter.GridSize * 2) + 2;
					boxIconLeft = (gridWidth * _adapter.GridSize / 2) - (imageSize / 2);
					boxIconRight = boxIconLeft + imageSize;
				}
				// The same widening applies when the icon's right edge reaches into the
				// right-aligned output label column.
				if (boxIconRight > (gridWidth * _adapter.GridSize) - maxOutputTextWidth)
				{
					gridWidth += ((boxIconRight - ((gridWidth * _adapter.GridSize) - maxOutputTextWidth)) / _adapter.GridSize * 2) + 2;
					boxIconLeft = (gridWidth * _adapter.GridSize / 2) - (imageSize / 2);
					boxIconRight = boxIconLeft + imageSize;
				}
			}

			for (int i = 0; i < element.Inputs.Count; i++)
			{
				var pin = element.Inputs[i] as ICFCPin;
				var text = element.Texts[i] as ICFCText;
				var cellPin = (!(pin is null)) ? _adapter.GetCellForItem(pin.Id) : null;
				var cellText = (!(text is null)) ? _adapter.GetCellForItem(text.Id) : null;
				Debug.Assert(!(cellPin is null));
				Debug.Assert(!(cellText is null));
				// Input pins sit one grid left of the box at column -1 and labels start at column
				// 0; rows begin at 2, below the two heading rows.
				cellPin.Bounds = _adapter.GridToPixel(new Rectangle(-1, i + 2, 1, 1));
				cellText.Location = _adapter.GridToPixel(new Point(0, i + 2));
			}
			for (int i = 0; i < element.Outputs.Count; i++)
			{
				var pin = element.Outputs[i] as ICFCPin;
				var text = element.Texts[element.Inputs.Count + i] as ICFCText;
				var cellPin = (!(pin is null)) ? _adapter.GetCellForItem(pin.Id) : null;
				var cellText = (!(text is null)) ? _adapter.GetCellForItem(text.Id) : null;
				Debug.Assert(!(cellPin is null));
				Debug.Assert(!(cellText is null));
				// Output pins sit just outside the right edge at column gridWidth, and labels are
				// right-aligned to that edge in pixels.
				cellPin.Bounds = _adapter.GridToPixel(new Rectangle(gridWidth, i + 2, 1, 1));
				cellText.Location = new Point((gridWidth * _adapter.GridSize) - cellText.Width, (i + 2) * _adapter.GridSize);
			}
			for (int i = 0; i < 2; i++)
			{
				var text = element.Texts[element.Inputs.Count + element.Outputs.Count + i] as ICFCText;
				var cellText = (!(text is null)) ? _adapter.GetCellForItem(text.Id) : null;
				Debug.Assert(!(cellText is null));
				// For i = 0 the first heading text goes to row 1, and for i = 1 the second goes to
				// row 0; both are centered.
				cellText.Location = new Point((gridWidth * _adapter.GridSize - cellText.Width) / 2,
					(1 - i) * _adapter.GridSize);
			}

			if (_adapter.ShowBoxIcon && !(cell is null) && cell is CFCBoxElementCell && ((CFCBoxElementCell)cell).Image != null)
			{
				// The icon is placed one pixel below the first heading text's cell, which is the
				// one in row 1.
				var lastCell = _adapter.GetCellForItem(element.Texts[element.Inputs.Count + element.Outputs.Count].Id);
				if (lastCell != null)
				{
					var p = new Point(boxIconLeft, lastCell.Bottom + 1);
					var s = new Size(boxIconRight - boxIconLeft, imageSize);
					if (imageSize < s.Height && imageSize < s.Width)
					{
						((CFCBoxElementCell)cell).ImageLocation = new Rectangle(
							new Point((gridWidth * _adapter.GridSize / 2) - (imageSize / 2), p.Y), new Size(imageSize, imageSize));
					}
					else
					{
						((CFCBoxElementCell)cell).ImageLocation = new Rectangle(p, s);
					}
				}
			}

			// Height in grids is the larger of the icon height and the pin rows, plus two heading
			// rows. One more row is added when those two are equal, and one more for the
			// parameters button. For example, a 20-pixel icon at GridSize 10 with three inputs and
			// parameters gives max(2,3)+3 = 6.
			int heightOffset = 2;
			if (imageSize / _adapter.GridSize == Math.Max(element.Inputs.Count, element.Outputs.Count))
			{
				heightOffset++;
			}
			if (!(element.Parameters is null) && element.Parameters.Count > 0)
			{
				// add one grid bottom for the parameter button
				heightOffset++;
			}
			cell.Size = _adapter.GridToPixel(new Size(gridWidth, Math.Max(imageSize / _adapter.GridSize, Math.Max(element.Inputs.Count, element.Outputs.Count)) + heightOffset));
		}

		private void LayoutComposerSelectorElement(ICFCElement element)
		{
			Debug.Assert(!(element is null));
			Debug.Assert(element.Texts.Count == element.Inputs.Count + element.Outputs.Count);

			int maxInputTextWidth = 0, maxOutputTextWidth = 0;
			GfxCell cell;

			for (int i = 0; i < element.Inputs.Count; i++)
			{
				var text = element.Texts[i] as ICFCText;
				cell = (!(text is null)) ? _adapter.GetCellForItem(text.Id) : null;
				Debug.Assert(!(cell is null));
				var size = cell.GetPreferredSize(_measurementGraphics);
				cell.Size = new Size(size.Width, _adapter.GridSize);
				maxInputTextWidth = Math.Max(maxInputTextWidth, cell.Size.Width);
			}
			for (int i = element.Inputs.Count; i < element.Inputs.Count + element.Outputs.Count; i++)
			{
				var text = element.Texts[i] as ICFCText;
				cell = (!(text is null)) ? _adapter.GetCellForItem(text.Id) : null;
				Debug.Assert(!(cell is null));
				var size = cell.GetPreferredSize(_measurementGraphics);
				cell.Size = new Size(size.Width, _adapter.GridSize);
				maxOutputTextWidth = Math.Max(maxOutputTextWidth, cell.Size.Width);
			}
			// Same width rule as boxes, without headings or button; labels 34 and 41 at GridSize
			// 10 give 85/10 + 3 = 11 grids.
			int gridWidth = (maxInputTextWidth + maxOutputTextWidth + _adapter.GridSize) / _adapter.GridSize + 3;

			for (int i = 0; i < element.Inputs.Count; i++)
			{
				var pin = element.Inputs[i] as ICFCPin;
				var text = element.Texts[i] as ICFCText;
				var cellPin = (!(pin is null)) ? _adapter.GetCellForItem(pin.Id) : null;
				var cellText = (!(text is null)) ? _adapter.GetCellForItem(text.Id) : null;
				Debug.Assert(!(cellPin is null));
				Debug.Assert(!(cellText is null));
				// There are no heading rows here, so pins and labels start at row 0.
				cellPin.Bounds = _adapter.GridToPixel(new Rectangle(-1, i, 1, 1));
				cellText.Location = _adapter.GridToPixel(new Point(0, i));
			}
			for (int i = 0; i < element.Outputs.Count; i++)
			{
				var pin = element.Outputs[i] as ICFCPin;
				var text = element.Texts[element.Inputs.Count + i] as ICFCText;
				var cellPin = (!(pin is null)) ? _adapter.GetCellForItem(pin.Id) : null;
				var cellText = (!(text is null)) ? _adapter.GetCellForItem(text.Id) : null;
				Debug.Assert(!(cellPin is null));
				Debug.Assert(!(cellText is null));
				cellPin.Bounds = _adapter.GridToPixel(new Rectangle(gridWidth, i, 1, 1));
				// Output labels end one grid before the right edge, unlike boxes, where they end
				// at the edge.
				cellText.Location = new Point(((gridWidth - 1) * _adapter.GridSize) - cellText.Width, i * _adapter.GridSize);
			}

			cell = _adapter.GetCellForItem(element.Id);
			Debug.Assert(!(cell is null));
			// Height is exactly the larger pin count in grid rows.
			cell.Size = _adapter.GridToPixel(new Size(gridWidth, Math.Max(element.Inputs.Count, element.Outputs.Count)));
		}

		private void LayoutSimpleElement(ICFCElement element)
		{
			Debug.Assert(!(element is null));
			Debug.Assert(!(element.Texts is null));

			// Elements with no text or several texts are left unchanged.
			if (element.Texts.Count != 1)
			{
				return;
			}

			var text = element.Texts[0] as ICFCText;
			var cell = _adapter.GetCellForItem(element.Id);
			var cellText = (!(text is null)) ? _adapter.GetCellForItem(text.Id) : null;
			Debug.Assert(!(cell is null));
			Debug.Assert(!(cellText is null));

			// An empty size is treated as not yet sized; otherwise the text is fitted into the
			// existing size, two grids narrower.
			if (cell.Size == Size.Empty)
			{
				if (element is ICFCElement2)
				{
					switch (((ICFCElement2)element).PageArea)
					{
						case PageArea.MarginLeft:
						case PageArea.MarginRight:
							// Margin elements take the margin-width size when they have an owning
							// page and the host reports selected pages; otherwise they size to
							// their text.
							if (((ICFCElement2)element).OwningPageId != -1 && _adapter.Host.SelectedPageIds != null)
							{
								AdaptSize(element, cell, cellText);
							}
							else
							{
								AdaptSize(cell, cellText);
							}
							break;
						case PageArea.MarginLeftCandidate:
							// Margin candidates take the margin size only while their cell
							// overlaps that margin's rectangle.
							if (_adapter.GetMarginRect((ICFCElement2)element, PageArea.MarginLeft).IntersectsWith(cell.AbsoluteBounds))
							{
								AdaptSize(element, cell, cellText);
							}
							else
							{
								AdaptSize(cell, cellText);
							}
							break;
						case PageArea.MarginRightCandidate:
							if (_adapter.GetMarginRect((ICFCElement2)element, PageArea.MarginRight).IntersectsWith(cell.AbsoluteBounds))
							{
								AdaptSize(element, cell, cellText);
							}
							else
							{
								AdaptSize(cell, cellText);
							}
							break;
						default:
							AdaptSize(cell, cellText);
							break;
					}
				}
				else
				{
					var size = cellText.GetPreferredSize(_measurementGraphics);
					// The preferred size is rounded up by always adding one grid, so 23x12 at
					// GridSize 10 gives 30x20; the element then adds one grid on each side.
					cellText.Size = new Size(((size.Width / _adapter.GridSize) + 1) * _adapter.GridSize,
						((size.Height / _adapter.GridSize) + 1) * _adapter.GridSize);
					cell.Size = new Size(cellText.Size.Width + 2 * _adapter.GridSize, cellText.Size.Height);
				}
			}
			else
			{
				cellText.Size = new Size(cell.Width - (2 * _adapter.GridSize), cell.Size.Height);
			}

			// The text starts at column 1, between the one-grid margins on either side.
			cellText.Location = _adapter.GridToPixel(new Point(1, 0));

			if (!(element.Inputs is null) && element.Inputs.Count == 1)
			{
				var cellPin = _adapter.GetCellForItem(element.Inputs[0].Id);
				Debug.Assert(!(cellPin is null));
				cellPin.Bounds = _adapter.GridToPixel(new Rectangle(-1, 0, 1, 1));
			}
			if (!(element.Outputs is null) && element.Outputs.Count == 1)
			{
				var cellPin = _adapter.GetCellForItem(element.Outputs[0].Id);
				Debug.Assert(!(cellPin is null));
				// The output pin is placed at the element's pixel width, just outside its right
				// edge.
				cellPin.Bounds = new Rectangle(new Point(cell.Width, 0), _adapter.GridToPixel(new Size(1, 1)));
			}
		}

		/// <summary>
		/// Uses the same text-fitting rule as the branch for elements that are not ICFCElement2,
		/// with a one-grid margin on each side of the text.
		/// </summary>
		private void AdaptSize(GfxCell elementCell, GfxCell textCell)
		{
			var size = textCell.GetPreferredSize(_measurementGraphics);
			textCell.Size = new Size(((size.Width / _adapter.GridSize) + 1) * _adapter.GridSize,
				((size.Height / _adapter.GridSize) + 1) * _adapter.GridSize);
			elementCell.Size = new Size(textCell.Size.Width + (2 * _adapter.GridSize), textCell.Size.Height);
		}

		private void AdaptSize(ICFCElement element, GfxCell elementCell, GfxCell textCell)
		{
			var owningPage = ((ICFCElement2)element).OwningPage;
			Debug.Assert(!(owningPage is null));
			int owningMarginWidth = owningPage.MarginWidth;
			// A non-positive margin width falls back to the default. The element is two grids
			// narrower than the margin and one grid high, so margin 12 at GridSize 10 gives 100x10
			// with an 80-pixel text.
			if (owningMarginWidth <= 0)
			{
				owningMarginWidth = OptionsHelper.DefaultMarginWidth;
			}
			elementCell.Size = new Size((owningMarginWidth - 2) * _adapter.GridSize, _adapter.GridSize);
			textCell.Size = new Size(elementCell.Width - (2 * _adapter.GridSize), elementCell.Height);
		}
	}
}
