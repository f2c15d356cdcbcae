/*
 * Holds the current drawing state: fill brush, pen, font, font brush, text format, gradient and a
 * UInt16 position, plus a target-font table for mapping visualization fonts to Windows fonts. Each
 * property simply stores what is set, and the getters of the drawing objects only assert non-null
 * in debug builds.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualObject;


namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
    /// Represents the visu state.
	/// </summary>
    public class VisuState : IVisuState3
	{
		/// <summary>
		/// These defaults let painting work before any state is set: white fill, black pen and
		/// text, and Arial 12.
		/// </summary>
		private Brush m_curBrush      = new SolidBrush(Color.White);
        private Pen m_curPen          = new Pen(Color.Black);
        private Font m_curFont        = new Font("Arial", 12, FontStyle.Regular);
        private Brush m_curFontBrush  = new SolidBrush(Color.Black);
        private StringFormat m_curStringFormat = new StringFormat();
        private IVisualTargetFonts _fonts;
        private IGradientInfo m_GradientInfo;
        private bool m_currUseGradient;
		private UInt16 m_XPos;
		private UInt16 m_YPos;

		/// <summary>
		/// Text is centered both horizontally and vertically by default.
		/// </summary>
		public VisuState()
		{
			m_curStringFormat.Alignment = StringAlignment.Center;
			m_curStringFormat.LineAlignment = StringAlignment.Center;
		}

		#region Implementation of IVisuState

		/// <summary>
		/// the Fill State is not supposed to be NULL!
		/// </summary>
		public Brush FillState {   
			get 
			{ 
				System.Diagnostics.Debug.Assert(m_curBrush != null, "VisuState has not been set before");
				return m_curBrush;
			} 
			set { m_curBrush = value; } }

		public Pen LineState {
			get 
			{ 
				System.Diagnostics.Debug.Assert(m_curPen != null, "VisuState has not been set before");
				return m_curPen;
			}
			set {m_curPen = value;} }
		public Font FontState {
			get 
			{ 
				System.Diagnostics.Debug.Assert(m_curFont != null, "VisuState has not been set before");
				return m_curFont;
			}
			set { m_curFont = value; } }
		public Brush FontBrush{
			get 
			{ 
				System.Diagnostics.Debug.Assert(m_curFontBrush != null, "VisuState has not been set before");
				return m_curFontBrush;
			}
		    set {m_curFontBrush = value;} }
		public StringFormat FontFormat{
			get 
			{ 
				System.Diagnostics.Debug.Assert(m_curFontBrush != null, "VisuState has not been set before");
				return m_curStringFormat;
			}
		    set { m_curStringFormat = value; } }

		/// <summary>
		/// Returns true and replaces stTargetFont with the mapped name for the first target font
		/// whose name matches exactly (case-sensitive) and that has a non-empty Windows name. For
		/// example, a match mapped to "Arial" turns the argument into "Arial". Without a table or a
		/// match, the argument is left unchanged and false is returned.
		/// </summary>
		public bool FindWindowsMatchingFont(ref string stTargetFont)
		{
			if (_fonts != null)
			{
				foreach (IVisualTargetFont targetFont in _fonts.TargetFonts)
				{
					if (targetFont.FontName.Equals(stTargetFont) && !String.IsNullOrEmpty(targetFont.WindowsMatchingFontName))
					{
						stTargetFont = targetFont.WindowsMatchingFontName;
						return true;
					}
				}
			}
			return false;
		}
	
		/// <summary>
		/// Is for mapping the fonts from the visualization to the windows font
		/// </summary>
		public IVisualTargetFonts TargetFonts
		{
			get { return _fonts; }
			set { _fonts = value; }
		}

		/// <summary>
		/// The gradient info and the bUseGradient flag are stored independently, and neither setter
		/// touches the other.
		/// </summary>
		public IGradientInfo	CurrentGradient
		{
			get {return m_GradientInfo;}
			set {m_GradientInfo = value;}
		}

		public bool	bUseGradient
		{
			get {return m_currUseGradient;}
			set {m_currUseGradient = value;}
		}
		public UInt16 XPos
		{
			get {return m_XPos;}
			set {m_XPos = value;}
		}
		public UInt16 YPos
		{
			get {return m_YPos;}
			set {m_YPos = value;}
		}
		#endregion


    }
}
