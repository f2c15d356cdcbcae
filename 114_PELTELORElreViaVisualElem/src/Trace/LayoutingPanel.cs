/*
 * Panel whose layout engine splits the width between a TreeTableView and a Panel. The tree gets
 * 30% of the width and the panel gets the rest, minus a 3-pixel gap, and both take the full
 * height. This happens only when exactly these two children are present, in either order.
 */
namespace PELTELOR.ElreVia.VisualElem.Trace {
	#region Using Directives
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Windows.Forms.Layout;

	using PELTELOR.ElreVia.Controls.Controls;

	#endregion Using Directives

	internal class LayoutingPanel : Panel {
		private LayoutingPanelLayoutEngine _layoutEngine;

		public override LayoutEngine LayoutEngine {
			get {
				if(_layoutEngine == null) {
					// Created lazily on first access, so each panel keeps a single engine.
					_layoutEngine = new LayoutingPanelLayoutEngine();
				}

				return _layoutEngine;
			}
		}

		private class LayoutingPanelLayoutEngine : LayoutEngine {

			public override bool Layout(object container, LayoutEventArgs layoutEventArgs) {
				LayoutingPanel layoutingPanel = (LayoutingPanel)container;

				if(2 == layoutingPanel.Controls.Count) {

					Control firstControl = layoutingPanel.Controls[0];
					Control secondControl = layoutingPanel.Controls[1];

					// The children may have been added in either order. Swapping once lets the
					// check below accept both orders.
					if(firstControl is TreeTableView == false || secondControl is Panel == false) {
						firstControl = layoutingPanel.Controls[1];
						secondControl = layoutingPanel.Controls[0];
					}

					if(firstControl is TreeTableView == false || secondControl is Panel == false) {
						// Returning true asks the parent to lay out again. Returning false reports
						// that layout is finished here.
						return true;
					}

					// With a width of 1000, the tree gets 300 pixels, and the panel starts at X
					// 303 with width 697.
					int offset = (int)((float)layoutingPanel.Width * 0.3);

					// into first control 30% of space
					Rectangle firstRectangle = firstControl.Bounds;
					firstRectangle.Width = offset;
					firstRectangle.Height = layoutingPanel.Height;
					firstControl.Bounds = firstRectangle;

					// The extra 3 pixels leave a gap between the tree and the panel.
					offset = offset + 3;

					// and into second control 70% of space
					Rectangle secondRectangle = secondControl.Bounds;
					secondRectangle.Width = layoutingPanel.Width - offset;
					secondRectangle.X = offset;
					secondRectangle.Height = layoutingPanel.Height;
					secondControl.Bounds = secondRectangle;

					return false;
				} else
					return true;
			}
		}
	}
}
