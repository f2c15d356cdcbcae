namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
	using System;
	using System.Windows.Forms;
	using System.Drawing;
	using PELTELOR.ElreVia.Controls;
	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.DeviceObject;


	/// <summary>
	/// Erweitert den LabelTreeTableViewRenderer: schreibgeschützte Knoten werden aufgehellt dargestellt, die bevorzugte Breite wird um den Faktor 1.2 vergrößert.
	/// </summary>
	internal class UNIDLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		/// <summary>
		/// A single shared instance without path ellipses, exposed through NormalString.
		/// </summary>
		private static ITreeTableViewRenderer s_normalString = new UNIDLabelTreeTableViewRenderer(false);
        
        /// <summary> Liefert einen UNIDLabelTreeTableViewRenderer für die normale String-Anzeige </summary>
        public static ITreeTableViewRenderer NormalString { get { return s_normalString; } }


		/// <summary> Erzeugt die Ersatzfarbe beim Malen der Zeichenkette im ItemRenderer der betregffenden Tabelle. </summary>
		/// <param name="node">Tabellenknoten.</param>
		/// <param name="nColumnIndex">Der von dieserm Renderer zu behandelnde Spaltenindex.</param>
		/// <returns>Liefert einen Pinsel zur Verwendung beim Zeichnen oder null zur Verwendung der default-Farbe.</returns>
		protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
		{
			// Only IDNNode model nodes can be marked read-only; any other model node gets the base
			// colour.
			IDNNode idnNode = node.View.GetModelNode(node) as IDNNode;
			if (idnNode != null && idnNode.ReadOnly)
			{
				// A new brush is created on every call. LightLight derives the read-only colour
				// from the view's current fore colour, so the lightening follows theme changes.
				return new SolidBrush(ControlPaint.LightLight(node.View.ForeColor));
			}
			else
			{
				return base.GetForeColorBrush(node, nColumnIndex);
			}
		}


		/// <summary> Gibt die vom Inhalt beanspruchte Breite als Musterbreite mit Faktor 1.2 aus. </summary>
		/// <param name="node">Der Tabellenknoten, für den die Musterbreite ermittelt werden soll.</param>
		/// <param name="nColumnIndex">Der Spaltenindex, für den die Musterbreite ermittelt werden soll.</param>
		/// <param name="g">Das Graphicsobjekt zum Ermitteln der Darstellungsbreite.</param>
		/// <returns>Liefert die bevorzugte Breite in Pixel.</returns>
		public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, System.Drawing.Graphics g)
		{
			int nWidth = base.GetPreferredWidth (node, nColumnIndex, g);
			// Multiplying before dividing keeps integer precision: 100 becomes 1200, then 120.
			// Dividing first would lose the fraction, so 105 would give 120 instead of 126.
			nWidth *= 12;
			nWidth /= 10;
			return nWidth;
		}
		
		
		public UNIDLabelTreeTableViewRenderer(bool bPathEllipses): base(bPathEllipses)
		{
		}
	}
	
	
	internal class UNIDTableViewEditor : ITreeTableViewEditor
	{
		public static readonly UNIDTableViewEditor TargetUNID = new UNIDTableViewEditor();
		
		public object AcceptEdit(TreeTableViewNode node, Control control)
		{
			if (control == null)
				throw new ArgumentNullException("control");

			try
			{
				UNIDControlLib.UNIDControl tb = (UNIDControlLib.UNIDControl) control;
				
				return tb.Text;
			}
			catch
			{
			}

			// When the control is not a UNIDControl, the cast throws and the exception is
			// swallowed. The caller then receives the boxed uint 0 rather than a string.
			return 0u;
		}


		public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{ 
			if (node == null)
				throw new ArgumentNullException("node");

			TreeTableView ttv = node.View;
			if (ttv == null)
				throw new ArgumentException("The node is not associated with a view.");

			// Any failure here, such as a null cell value or a bad column index, is swallowed and
			// yields null in place of an editor control.
			try
			{
				string text = node.CellValues[nColumnIndex].ToString();

				UNIDControlLib.UNIDControl ctl = new UNIDControlLib.UNIDControl();
				ctl.BackColor = System.Drawing.SystemColors.Window;
				ctl.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
				ctl.ForeColor = System.Drawing.SystemColors.WindowText;
				// The editor covers the entire cell so that it overlays the displayed text
				// exactly.
				ctl.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Entire);
				ctl.Text = text;

				return ctl;
			}
			catch
			{
			}

			return null;
		}

		
		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			// A single click never starts editing.
			return false;
		}
	}
}
