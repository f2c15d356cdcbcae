namespace PELTELOR.ElreVia.VisualElem.Trace {
	using System.Drawing;

	/// <summary>
	/// Represents the content of a trace variable in tree views. Added to trace variable nodes.
	/// </summary>
	public class TraceTreeData {
		private Color m_color = Color.Black;
		/// <summary>
		/// True only with the color constructor, so rows built from text alone show no color and no
		/// checkbox.
		/// </summary>
		private bool m_bColor = false;
		private string m_stText = string.Empty;
		private bool m_bVisible = true;

		/// <summary>
		/// Creates an instance with color, text and visibility properties. Checkboxes are shown.
		/// </summary>
		public TraceTreeData(Color color, string stText, bool bVisible) {
			// The visibility sets the checkbox state of this variable's row.
			this.m_bColor = true;
			this.m_color = color;
			this.m_stText = stText;
			this.m_bVisible = bVisible;
		}

		/// <summary>
		/// Creates an instance with text, no color and no visibility property. No checkboxes are shown.
		/// </summary>
		public TraceTreeData(string stText) {
			// Color stays black and Visible stays true, but with ShowColor false neither one is
			// shown.
			this.m_stText = stText;
		}

		/// <summary>
		/// Indicates whether the color property is set or not.
		/// </summary>
		public bool ShowColor {
			// Tree drawing should check this before it uses GetColor or Visible.
			get {
				return m_bColor;
			}
		}

		/// <summary>
		/// Gets the variable's display color.
		/// </summary>
		/// <returns>The color with which to display the variable, or Color.Black if it's not set.</returns>
		public System.Drawing.Color GetColor() {
			return this.m_color;
		}

		/// <summary>
		/// Gets the variable's name.
		/// </summary>
		/// <returns>The variable name, as a string.</returns>
		public string Text {
			get {
				return this.m_stText;
			}
		}

		/// <summary>
		/// Gets or sets the variable's visibility.
		/// </summary>
		public bool Visible {
			get {
				return this.m_bVisible;
			}
			set {
				this.m_bVisible = value;
			}
		}
	}
}
