/*
 * Chooses, for each property row and column of a tree-table property view, the renderer that draws
 * and measures that cell, and supplies several of those renderers. The view calls
 * GenericPropertyViewRenderer.Control. Each of its calls finds the node's PropertyNode model, maps
 * the item's type, renderer factory and Tag to a renderer, and forwards the call to it. The static
 * _renderer field is overwritten on every call, so it only ever holds the renderer for the most
 * recent cell. The other classes are label renderers: culture-invariant text, top-aligned
 * multiline text, a gradient swatch, a colour/font swatch, and a label greyed out for read-only
 * items.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.PropertyView
{
	public class GenericPropertyViewRenderer : ITreeTableViewRenderer
	{
		/// <summary>
		/// Shared by every call and every instance. Each method reassigns it before use, so no
		/// value carries over from one cell to the next.
		/// </summary>
		private static ITreeTableViewRenderer _renderer = LabelCultureInvariantTreeTableViewRenderer.NormalString;
		/// <summary>
		/// The single instance handed out through Control. It holds no per-instance state.
		/// </summary>
		private static GenericPropertyViewRenderer _control = new GenericPropertyViewRenderer();

		public static GenericPropertyViewRenderer Control
		{
			get 
			{
				return _control;
			}
		}

		#region ITreeTableViewRenderer Members

		public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
            
			TreeTableView treeTableView = node.View;
			ITreeTableNode model = treeTableView.GetModelNode(node);

			if (treeTableView == null)
			{
				throw new ArgumentException("The node is not associated with a view.");
			}
			if (model == null)
			{
				throw new ArgumentException("The node is not associated with a model node.");
			}

			// Only PropertyNode models can be rendered. Their PropertyItem must also implement
			// IPropertyViewItem, or the cast on the next line throws InvalidCastException.
			PropertyNode propertyNode = model as PropertyNode;
			if (propertyNode == null)
			{
				throw new ArgumentException("The model node is no property node.");
			}
			IPropertyViewItem propertyViewItem = (IPropertyViewItem)propertyNode.PropertyItem;

			// The chosen renderer is re-resolved on every paint. Many branches construct a new
			// renderer object each time, so nothing is cached between cells.
			_renderer = GetRendererFromPropertyItem(propertyViewItem, nColumnIndex);
			// Falls back to the plain culture-invariant label when the lookup yields null.
			if(_renderer == null)
			{
				_renderer = LabelCultureInvariantTreeTableViewRenderer.NormalString;
			}
			_renderer.DrawCell(node, nColumnIndex, g);


		}
		
		/// <summary>
		/// Uses the same lookup as GetPreferredWidth and GetStringRepresentation. Without a
		/// renderer it returns the cell's whole text area as editable.
		/// </summary>
		public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			_renderer = GetRendererFromTreeTableViewNode(node, nColumnIndex);
			Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.TextArea);

			if(_renderer == null)
			{
				return bounds;
			}

			return _renderer.GetEditableArea(node, nColumnIndex, g);
		}

		public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			_renderer = GetRendererFromTreeTableViewNode(node, nColumnIndex);

			if(_renderer == null)
			{
				// Fixed fallback width when no renderer was found.
				return 100;
			}

			return _renderer.GetPreferredWidth(node, nColumnIndex, g);
		}

		public String GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
		{
			_renderer = GetRendererFromTreeTableViewNode(node, nColumnIndex);
			if(_renderer == null)
			{
				// Empty text rather than null when no renderer was found, so callers can use the
				// result directly.
				return "";
			}
			return _renderer.GetStringRepresentation(node, nColumnIndex);
		}


		#endregion

		/// <summary>
		/// Gets the renderer from TreeTableViewNode (filter...by category, propertylist)
		/// </summary>
		/// <param name="node"></param>
		/// <param name="nColumnIndex"></param>
		/// <returns></returns>
		private ITreeTableViewRenderer GetRendererFromTreeTableViewNode(TreeTableViewNode node, int nColumnIndex)
		{
			// Performs the same view, model and PropertyNode checks as DrawCell, in the same
			// order, and throws the same exceptions.
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}

			TreeTableView treeTableView = node.View;
			ITreeTableNode model = treeTableView.GetModelNode(node);

			if (treeTableView == null)
			{
				throw new ArgumentException("The node is not associated with a view.");
			}
			if (model == null)
			{
				throw new ArgumentException("The node is not associated with a model node.");
			}

			PropertyNode propertyNode = model as PropertyNode;
			if (propertyNode == null)
			{
				throw new ArgumentException("The model node is no property node.");
			}
			IPropertyViewItem propertyViewItem = (IPropertyViewItem)propertyNode.PropertyItem;
			return GetRendererFromPropertyItem(propertyViewItem, nColumnIndex);
		}


		/// <summary>
		/// Gets the renderer cause of the datatype (boolean...checkbox, fixedchoice...dropdownbox)
		/// </summary>
		/// <param name="propertyViewItem"></param>
		/// <param name="nColumnIndex"></param>
		/// <returns></returns>
		private ITreeTableViewRenderer GetRendererFromPropertyItem(IPropertyViewItem propertyViewItem, int nColumnIndex)
		{            
			// use label renderer per default
			ITreeTableViewRenderer propertyViewRenderer = null;

			// Column 0 holds the property name. It is drawn as plain text, or in category style
			// for category rows, whatever the item's value type.
			if (nColumnIndex == 0)
			{
				//Texts in Lists

				if (propertyViewItem.Type == PropertyViewType.Category)
				{
					propertyViewRenderer = CategoryLabelTreeTableViewRenderer.CategoryString;
				}
				else
				{
					propertyViewRenderer = LabelCultureInvariantTreeTableViewRenderer.NormalString;
				}

			}
			else if (propertyViewItem.RendererFactory != null)
			{
				propertyViewRenderer = new GenericPropertyViewRendererWrapper(propertyViewItem.RendererFactory.CreatePropertyViewRenderer(propertyViewItem.RendererGuid));
			}
			else
			{
				// special renderers specified?!?
				switch (propertyViewItem.Type)
				{
					//values in list/grid
					case PropertyViewType.Boolean:
						propertyViewRenderer = CheckBoxTreeTableViewRenderer.CheckBox;
						break;
					case PropertyViewType.Category:
						propertyViewRenderer = CategoryLabelTreeTableViewRenderer.CategoryString;
						break;
	
					case PropertyViewType.Color:
						propertyViewRenderer = ColorLabelTreeTableViewRenderer.ColorLabel;
						break;
					case PropertyViewType.ColorFont:
						// A Tag holding a sequence of named font descriptions selects the
						// named-font renderer. Any other Tag falls back to the colour/font swatch.
						if (propertyViewItem.Tag is IEnumerable<INamedFontDescription>)
						{
							propertyViewRenderer = NamedFontRenderer.Singleton;
						}
						else
						{
							propertyViewRenderer = ColorFontViewRenderer.ColorLabel;
						}
						break;
					case PropertyViewType.Fixedchoice:
						// The localized list is preferred. The plain ArrayListObject is used when
						// the wrapper is not localizable or when it returns a null list.
						ArrayList arrayList = null;

						// new: check for localized array list
						ILocalizablePropertyViewObjectWrapper localizableObjectWrapper =
							propertyViewItem.ObjectWrapper as ILocalizablePropertyViewObjectWrapper;
						if (localizableObjectWrapper != null)
						{
							arrayList = localizableObjectWrapper.LocalizedArrayListObject;
						}
						if(arrayList == null)
						{
							arrayList = propertyViewItem.ObjectWrapper.ArrayListObject;
						}
						propertyViewRenderer = new FixedChoiceTreeTableViewRenderer(arrayList);
						break;
					case PropertyViewType.MultiLineString:
						propertyViewRenderer = new MultiLineLabelTreeTableViewRenderer(false);
						break;
					case PropertyViewType.GradientView:
						propertyViewRenderer = GradientViewRenderer.GradientLabel;
						break; 
					case PropertyViewType.UserManagement:
						propertyViewRenderer = new UserManagementRenderer();
						break;
					case PropertyViewType.DropDownEditableList:
						// Tag is read as "border;description". For example, "12" gives border 12
						// and an empty description, and "12;Pick one" gives 12 and "Pick one".
						// Three or more parts leave 0 and an empty description. A non-numeric
						// border throws FormatException, and a border above 32767 throws
						// OverflowException.
						string[] parameters = propertyViewItem.Tag.ToString().Split(new char[] { ';' });
						short nBorderLength = 0;
						string strDescText = string.Empty;
						if (parameters.Length == 1)
							nBorderLength = Convert.ToInt16(parameters[0]);
						else if (parameters.Length == 2)
						{
							nBorderLength = Convert.ToInt16(parameters[0]);
							strDescText = parameters[1];
						}
						propertyViewRenderer = new DropDownEditableTreeTableViewRenderer(false, nBorderLength, strDescText);
						break;
					case PropertyViewType.LabelEnabledState:
						// Read-only items get the disabled (greyed) label; every other access
						// level gets the enabled one.
						if (propertyViewItem.Access == PropertyViewAccess.ReadOnly)
							propertyViewRenderer = new LabelEnabledStateRenderer(false);
						else
							propertyViewRenderer = new LabelEnabledStateRenderer(true);
						break;
					//general cases (with/without additional buttons (browse...))
					case PropertyViewType.String:
					case PropertyViewType.Number:
					case PropertyViewType.Language:
					case PropertyViewType.Guid:
					case PropertyViewType.User:
					default:
						propertyViewRenderer = LabelCultureInvariantTreeTableViewRenderer.NormalString;
						break;
				}
			}
			// Applied after every branch, column 0 included. A ConstantWithOptionalExpressionType
			// Tag wraps whichever renderer was chosen, never replaces it.
			if(propertyViewItem.Tag is ConstantWithOptionalExpressionType)
			{
				ConstantWithOptionalExpressionType constWithExpressionType = (ConstantWithOptionalExpressionType)propertyViewItem.Tag;
				propertyViewRenderer = new GenericPropertyViewRendererWrapperConstantWithOptionalExpression(propertyViewRenderer, constWithExpressionType);
			}
			return propertyViewRenderer;
		}

	}

	/// <summary>
	/// Formats cell values with the invariant culture, so the text does not depend on the user's
	/// regional settings. For example, the double 1.5 shows as "1.5" rather than "1,5".
	/// </summary>
	public class LabelCultureInvariantTreeTableViewRenderer : LabelTreeTableViewRenderer
	{

		/// <summary>
		/// Shared instance without path ellipses. GenericPropertyViewRenderer uses it as its
		/// default and fallback.
		/// </summary>
		private static ITreeTableViewRenderer s_normalString = new LabelCultureInvariantTreeTableViewRenderer(false);

		public static ITreeTableViewRenderer NormalString
		{
			get
			{
				return s_normalString;
			}
		}

		public LabelCultureInvariantTreeTableViewRenderer(bool bPathEllipses) : base(bPathEllipses)
		{

		}

		/// <summary>
		/// Strings pass through unchanged. Other non-null values go through their TypeConverter's
		/// invariant conversion. Null, or a value whose converter cannot produce a string, yields
		/// null.
		/// </summary>
		protected override string ConvertToString(object value)
		{
			if (value is string)
			{
				return (string)value;
			}
			if (value != null)
			{
				TypeConverter typeConverter = TypeDescriptor.GetConverter(value);
				if ((typeConverter != null) && typeConverter.CanConvertTo(typeof(string)))
				{
                    return (typeConverter.ConvertToInvariantString(value));
				}
			}
			return null;
		}
	}


	public class MultiLineLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
	{

		/// <summary>
		/// Sets all three base string formats to top alignment, so wrapped lines start at the top
		/// of the cell instead of being centred vertically.
		/// </summary>
		public MultiLineLabelTreeTableViewRenderer(bool bPathEllipses) : base(bPathEllipses)
		{
			// multiline text should not be aligned
			_leftFormat.LineAlignment = StringAlignment.Near;
			_centerFormat.LineAlignment = StringAlignment.Near;
			_rightFormat.LineAlignment = StringAlignment.Near;
		}
        
	}


	/// <summary>
	/// Summary description for GradientViewRenderer.
	/// </summary>
	public class GradientViewRenderer : LabelTreeTableViewRenderer
	{

		/// <summary>
		/// Shared instance returned for every GradientView item, so all gradient cells are drawn by
		/// the same object.
		/// </summary>
		private static ITreeTableViewRenderer s_GradientLabel = new GradientViewRenderer();

		public static ITreeTableViewRenderer GradientLabel
		{
			get
			{
				return s_GradientLabel;
			}
		}

		private static Brush blackBrush = new SolidBrush(Color.Black);
		/// <summary>
		/// Instance field replaced on every DrawCell. Because the instance is shared, it only holds
		/// the brush of the last cell drawn.
		/// </summary>
		private Brush gradientBrush;


		public GradientViewRenderer()
			: base(false)
		{ }

		public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			if (g == null)
			{
				throw new ArgumentNullException("g");
			}

			TreeTableView treeTableViewControl = node.View;
			if (treeTableViewControl == null)
			{
				throw new ArgumentException("The node is not associated with a view.");
			}

			// The cell value must be a GradientView; any other type throws InvalidCastException.
			GradientView _gradientViewItem = (GradientView)node.CellValues[nColumnIndex];

			StringFormat format = _leftFormat;
			Rectangle rectangle = node.GetBounds(nColumnIndex, CellBoundsPortion.TextArea);

			// The original clip is saved so the finally block can restore it after clipping to
			// this cell.
			Region region = g.Clip;
			try
			{
				g.IntersectClip(rectangle);

				using (Brush foreColorBrush = new SolidBrush(treeTableViewControl.ForeColor))
				{
					// The swatch is as wide as the text area is high. For a text area of height 20
					// at (0,0), rect is (5,5,20,11) and enlargedRect is (4,4,22,13).
					Rectangle rect = new Rectangle(rectangle.X + 5, rectangle.Y + 5, rectangle.Height, rectangle.Height - 9);
					// Enlarge the rectangle to paint to avoid missing the border in the case
					// that the rectangle's border gets empty during the draw operations.
					Rectangle enlargedRect = new Rectangle(rect.X - 1, rect.Y - 1, rect.Width + 2, rect.Height + 2);

					Color el1;
					Color el2;

                  
					el1 = Utilities.GetColorOrNamedColor(_gradientViewItem.Color_1);
					// Alpha is dropped so that semi-transparent or special named colours show as
					// opaque in the swatch.
					if (el1.A < 255)
						el1 = Color.FromArgb(el1.R, el1.G, el1.B);

					// UseTwoColors of 0 selects Color_2 as the second colour; any other value
					// selects Color_Brightness.
					if (_gradientViewItem.UseTwoColors == 0)
						el2 = Utilities.GetColorOrNamedColor(_gradientViewItem.Color_2);
					else
						el2 = Utilities.GetColorOrNamedColor(_gradientViewItem.Color_Brightness);

					//workaround for SpecialColors (like TomatoTransparent)
					if(el2.A < 255)
						el2 = Color.FromArgb(el2.R,el2.G,el2.B);

					String report;
					if (_gradientViewItem.GradientType.Equals(GradientLookType.Linear))
					{
                        gradientBrush = new LinearGradientBrush(enlargedRect, el1, el2, (float)_gradientViewItem.Angle);
					}
					else if (_gradientViewItem.GradientType.Equals(GradientLookType.Round))
					{
						GraphicsPath path = new GraphicsPath();
						Rectangle recForGrad = enlargedRect;
                        // Grows the ellipse so that it covers the swatch's corners. With rect
                        // 20x11, Inflate(5,10) turns (4,4,22,13) into (-1,-6,32,33). Square
                        // swatches inflate by half the side both ways.
                        if (rect.Height < rect.Width || rect.Height > rect.Width)
                        {
                            recForGrad.Inflate(rect.Height / 2, rect.Width / 2);
                        }
                        else if (rect.Height == rect.Width)
                        {
                            recForGrad.Inflate(rect.Width / 2, rect.Height / 2);
                        }
                        path.AddEllipse(recForGrad);
						PathGradientBrush pathBrush = new PathGradientBrush(path);
						pathBrush.CenterColor = el1;

						// Center is given in percent of the swatch. For example, (50,50) on rect
						// (5,5,20,11) puts the centre point at (15,10.5).
						pathBrush.CenterPoint = new PointF(rect.X + (rect.Width / 100F) * _gradientViewItem.Center.X, rect.Y + (rect.Height / 100F) * _gradientViewItem.Center.Y);
						// Positions run from the ellipse edge (0) to the centre (1). The outer 30%
						// is solid el2, it blends to el1 by 95%, and the rest toward the centre is
						// solid el1.
						ColorBlend cb = new ColorBlend(4);
						cb.Colors.SetValue(el2, 0);
						cb.Colors.SetValue(el2, 1);
						cb.Colors.SetValue(el1, 2);
						cb.Colors.SetValue(el1, 3);
						cb.Positions.SetValue(0, 0);
						cb.Positions.SetValue(0.30F, 1);
						cb.Positions.SetValue(0.95F, 2);
						cb.Positions.SetValue(1.0F, 3);

						pathBrush.InterpolationColors = cb;
						gradientBrush = pathBrush;

					}
					else if (_gradientViewItem.GradientType.Equals(GradientLookType.Taffite))
					{
						// Along the gradient angle the ends are el1, with a narrow el2 band
						// between 45% and 55%.
						ColorBlend cb = new ColorBlend(4);
						cb.Colors.SetValue(el1, 0);
						cb.Colors.SetValue(el1, 3);
						cb.Colors.SetValue(el2, 1);
						cb.Colors.SetValue(el2, 2);
						cb.Positions.SetValue(0, 0);
						cb.Positions.SetValue(0.45F, 1);
						cb.Positions.SetValue(0.55F, 2);
						cb.Positions.SetValue(1.0F, 3);

						LinearGradientBrush taffiteBrush = new LinearGradientBrush(enlargedRect, el1, el2, (float)_gradientViewItem.Angle);
						taffiteBrush.InterpolationColors = cb;
						gradientBrush = taffiteBrush;
					}

					// The black rectangle is 2 px wider and 2 px taller than the gradient fill and
					// starts 1 px earlier, which leaves a 1 px black frame around the swatch.
					g.FillRectangle(blackBrush, rectangle.X + 4, rectangle.Y + 4, rectangle.Height + 2, rectangle.Height - 7);
					g.FillRectangle(gradientBrush, rectangle.X + 5, rectangle.Y + 5, rectangle.Height, rectangle.Height - 9);


					// Moves the text past the swatch. A height of 20 shifts it 29 px right and
					// shrinks its width by the same amount.
					rectangle.X += rectangle.Height + 9;
					rectangle.Width -= rectangle.Height + 9;

					// The caption is GradientView.ToString(), drawn with the view's font and
					// foreground colour.
					report = _gradientViewItem.ToString();

					g.DrawString(
						report,
						treeTableViewControl.Font,
						foreColorBrush,
						rectangle,
						format);
				}
			}
			finally
			{
				// Restores the saved clip even if drawing throws, so later cells are not clipped
				// to this one.
				g.Clip = region;
			}

			return;
		}

		/// <summary>
		/// Base Method
		/// </summary>
		/// <param name="node"></param>
		/// <param name="nColumnIndex"></param>
		/// <param name="g"></param>
		/// <returns></returns>
		public override Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			return base.GetEditableArea(node, nColumnIndex, g);
		}

		/// <summary>
		/// Base Method
		/// </summary>
		/// <param name="node"></param>
		/// <param name="nColumnIndex"></param>
		/// <param name="g"></param>
		/// <returns></returns>
		public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			return base.GetPreferredWidth(node, nColumnIndex, g);
		}

	}


	/// <summary>
	/// DLG 15393
	/// Summary description for ColorFontViewRenderer.
	/// </summary>
	public class ColorFontViewRenderer : LabelTreeTableViewRenderer
	{
		/// <summary>
		/// Shared instance used for ColorFont items whose Tag is not a named-font list.
		/// </summary>
		private static ITreeTableViewRenderer s_colorLabel = new ColorFontViewRenderer(false);

		public static ITreeTableViewRenderer ColorLabel
		{
			get
			{
				return s_colorLabel;
			}
		}

		private static Brush blackBrush = new SolidBrush(Color.Black);

		public ColorFontViewRenderer(bool bPathEllipses) : base(bPathEllipses)
		{

		}

		public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			if (g == null)
			{
				throw new ArgumentNullException("g");
			}

			TreeTableView treeTableViewControl = node.View;
			if (treeTableViewControl == null)
			{
				throw new ArgumentException("The node is not associated with a view.");
			}

			// Cells whose value is not a ColorFontView are left undrawn rather than raising an
			// error.
			if (!(node.CellValues[nColumnIndex] is ColorFontView))
			{
				return;
			}
			ColorFontView colorFontView = (ColorFontView)node.CellValues[nColumnIndex];
			// The font is rebuilt with its size in points, so the base string conversion reports a
			// point size.
			Font editFont = new Font(colorFontView.Font.Name, colorFontView.Font.SizeInPoints, colorFontView.Font.Style, GraphicsUnit.Point);

			StringFormat format = _leftFormat;
			Rectangle rectangle = node.GetBounds(nColumnIndex, CellBoundsPortion.TextArea);

			Color _color;

			// Alpha is dropped so the colour square is always opaque.
			if(colorFontView.Color.A < 255)
				_color = Color.FromArgb(colorFontView.Color.R, colorFontView.Color.G, colorFontView.Color.B);
			else
				_color = colorFontView.Color;

			Region region = g.Clip;
			try
			{
				g.IntersectClip(rectangle);

				using (Brush foreColorBrush = new SolidBrush(treeTableViewControl.ForeColor))
				{
					using (Brush colorBrush = new SolidBrush(_color))
					{
						// For a text-area height of 20, a 13x13 black square at offset 4 frames an
						// 11x11 colour square at offset 5, leaving a 1 px border.
						g.FillRectangle(blackBrush, rectangle.X + 4, rectangle.Y + 4, rectangle.Height - 7, rectangle.Height - 7);
						g.FillRectangle(colorBrush, rectangle.X + 5, rectangle.Y + 5, rectangle.Height - 9, rectangle.Height - 9);
					}
					// Text starts height + 5 px to the right, past the square.
					rectangle.X += rectangle.Height + 5;
					rectangle.Width -= rectangle.Height + 5;

					// Text is the font converted by the base ConvertToString and then passed
					// through Utilities.AdaptFontSize.
					string sFontName = Utilities.AdaptFontSize(ConvertToString(editFont));
					if (!string.IsNullOrEmpty(colorFontView.FontName))
					{
						// When a display FontName is set, it replaces the real family name inside
						// that text.
						sFontName = sFontName.Replace(colorFontView.Font.Name, colorFontView.FontName);
					}

					g.DrawString(
						sFontName,
						treeTableViewControl.Font,
						foreColorBrush,
						rectangle,
						format);


				}
			}
			finally
			{
				g.Clip = region;
			}

			return;
		}

		/// <summary>
		/// Base Method
		/// </summary>
		/// <param name="node"></param>
		/// <param name="nColumnIndex"></param>
		/// <param name="g"></param>
		/// <returns></returns>
		public override Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			return base.GetEditableArea(node, nColumnIndex, g);
		}

		/// <summary>
		/// Base Method
		/// </summary>
		/// <param name="node"></param>
		/// <param name="nColumnIndex"></param>
		/// <param name="g"></param>
		/// <returns></returns>
		public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			return base.GetPreferredWidth(node, nColumnIndex, g);
		}
	}

	public class LabelEnabledStateRenderer : LabelTreeTableViewRenderer
	{
		/// <summary>
		/// Set once in the constructor. False draws the text in grey instead of the node's
		/// foreground colour.
		/// </summary>
		bool _bEnabled;
		private static Brush blackBrush = new SolidBrush(Color.Black);

		public LabelEnabledStateRenderer(bool bEnabled)
			: base(false)
		{
			this._bEnabled = bEnabled;
		}

		public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			if (g == null)
			{
				throw new ArgumentNullException("g");
			}

			TreeTableView treeTableViewControl = node.View;
			if (treeTableViewControl == null)
			{
				throw new ArgumentException("The node is not associated with a view.");
			}

			// Line breaks are flattened so the label stays on one line. "\r\n" is replaced first,
			// so it becomes two spaces rather than four.
			String s = ConvertToString(node.CellValues[nColumnIndex]);
			if (s != null)
			{
				s = s.Replace("\r\n", "  ");
				s = s.Replace("\r", "  ");
				s = s.Replace("\n", "  ");

				StringFormat format = GetStringFormat(treeTableViewControl, nColumnIndex);
				Rectangle rectangle = node.GetBounds(nColumnIndex, CellBoundsPortion.TextArea);
				// The text area is inset 2 px on the left before the background is filled and the
				// text is drawn.
				rectangle.X += 2;
				rectangle.Width -= 2;
				using (Brush backColorBrush = GetBackColorBrush(node, nColumnIndex))
				{
					g.FillRectangle(backColorBrush, rectangle);
				}
				Brush foreColorBrush = GetForeColorBrush(node, nColumnIndex);
				// Disabled labels use a fixed light grey (170,170,170) in place of the node's
				// foreground brush.
				if (this._bEnabled)
					foreColorBrush = GetForeColorBrush(node, nColumnIndex);
				else
					foreColorBrush = new SolidBrush(Color.FromArgb(255, 170, 170, 170));
				// The font keeps the view's family and size but takes the style the base class
				// returns for this node and column.
				using (Font font = 
					new Font (treeTableViewControl.Font, this.GetFontStyle(node, nColumnIndex)))
				{

					g.DrawString(s, font, foreColorBrush, rectangle, format);
				}
			}
		}

		public override Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			return base.GetEditableArea(node, nColumnIndex, g);
		}

		public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			return base.GetPreferredWidth(node, nColumnIndex, g);
		}
	}
}
