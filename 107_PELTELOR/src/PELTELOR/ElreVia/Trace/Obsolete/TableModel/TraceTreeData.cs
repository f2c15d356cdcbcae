using System;
using System.Drawing;

namespace PELTELOR.ElreVia.Trace.Obsolete.TableModel
{
	///<summary>
	/// Represents the data of a Trace-Tree.
	///</summary>
	public class TraceTreeData
	{
		private Color _color;
		private string _stText;
		private bool _bShowColor;

		///<summary/>
		public TraceTreeData(Color color, string stText, bool bShowColor)
		{
			_color = color;
			_stText = stText;
			_bShowColor = bShowColor;
		}

		///<summary/>
		public Color GetColor()
		{
			return _color;
		}

		///<summary/>
		public string Text
		{
			get { return _stText; }
		}

		///<summary/>
		public bool ShowColor
		{
			get { return _bShowColor; }
		}
	}
}
