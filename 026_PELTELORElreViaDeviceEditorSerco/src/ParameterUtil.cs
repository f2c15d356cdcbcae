/*
 * Holds integer parsing built on the language-model scanner, two cell-data types for generic
 * tree-table cells, and the renderer that ConfigParameterUsrPrmTreeModel uses for its value
 * column. The renderer turns cell data or plain strings into text and widens cells that hold
 * generic data. It also draws read-only parameters in a lighter colour.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
	//===========================================================================================
	// ParameterUtil class
	internal abstract class ParameterUtil
	{
		//---------------------------------------------------------------------------------------------
		public static long GetNumeric(string stvalue)
		{
			// Only the first token is examined; if it is not a number, the result is 0.
			IToken m_Token = null;
			ulong uulLow = 0;
			bool bSigned = false;
			Operator optok = Operator.None;
			bool bWasB16BCD = false;
			
			IScanner vgl_Scanner = SystemInstances.LanguageModelMgr.CreateScanner(stvalue, 
			                                                                      false, false, false, false);
			
			vgl_Scanner.GetNext(out m_Token);
			if (m_Token.Type == TokenType.Number)
				vgl_Scanner.GetInteger(m_Token, out uulLow, out bSigned, out optok, out bWasB16BCD );
			
			// In an unchecked context a signed result keeps the low 32 bits and reads them as an
			// int, so 0xFFFFFFFF returns -1. An unsigned value above long.MaxValue also comes back
			// negative.
			if (bSigned) return (int)uulLow;
			else return (long)uulLow;
		}

		//---------------------------------------------------------------------------------------------
		public static long GetNumeric(string stvalue, bool bSigned)
		{
			IToken m_Token = null;
			ulong uulLow = 0;
			bool bIsSigned = false;
			bool bSign = false;
			bool bWasB16BCD = false;
			Operator optok = Operator.None;
			
			IScanner vgl_Scanner = SystemInstances.LanguageModelMgr.CreateScanner(stvalue, false, false, false, false);
			
			vgl_Scanner.GetNext(out m_Token);
			// A leading unary minus is consumed and applied to the result, so "-5" returns -5. If
			// no number follows the minus, the result is 0.
			if((m_Token.Type == TokenType.Unary) && (vgl_Scanner.GetOperator(m_Token) == Operator.Subtract))
			{
				bSign = true;
				vgl_Scanner.GetNext(out m_Token);
			}
				
			if (m_Token.Type == TokenType.Number)
				vgl_Scanner.GetInteger(m_Token, out uulLow, out bIsSigned, out optok, out bWasB16BCD );
			
			// The value is cast to long before it is negated, so "-0x80000000" returns
			// -2147483648, not a wrapped int.
			if (bSign) return -(long)uulLow;
			else       return  (long)uulLow;
		}
	}

	//---------------------------------------------------------------------------------------------
	public class FixedChoiceAndValueCellTreeTableViewCellData : GenericCellTreeTableViewCellData
	{
		#region fields

		/// <summary>
		/// Indexes _items; a negative value means nothing is selected and the cell shows an empty
		/// string.
		/// </summary>
		int _selection;
		long _lValue;

		LList<PossibleValue> _items = new LList<PossibleValue>();

		#endregion fields

		#region The constructors.

		//--------------------------------------------
		public FixedChoiceAndValueCellTreeTableViewCellData(int selection, List<PossibleValue> items, long lValue) :
			base()
		{
			_selection = selection;
			// The capacity is set to items.Count before the elements are added; a null list throws
			// here.
			_items.Capacity = items.Count;
			_items.AddRange(items);
			_lValue = lValue;
		    }
		#endregion constructors

		public override GenericCellDataType Type { get { return GenericCellDataType.Text; } }


		//--------------------------------------------
		public override string ToString()
		{
			if (_selection < 0) return String.Empty;
			try
			{
				// An item with bValueEditable set shows the numeric _lValue; any other item shows
				// its enum string. A selection past the end throws, the catch swallows it and an
				// empty string is returned; for example, selection 3 with three items.
				if(_items[_selection].bValueEditable)
					return _lValue.ToString();
				else
					return _items[_selection].stEnumString;
			}
			catch 
			{}
			return String.Empty;
		}

		//---------------------------------------------------------------------------------------------
		public long Value
		{
			get { return _lValue; }
			set { _lValue = value; }
		}

		//---------------------------------------------------------------------------------------------
		public int Selection
		{
			get
			{
				return _selection;
			}
		}

		//---------------------------------------------------------------------------------------------
		public IList Items
		{
			get
			{
				return _items;
			}
		}

		//---------------------------------------------------------------------------------------------
		public override int CompareTo(object obj)
		{
			// Compares the displayed texts as strings, so "10" sorts before "9"; a null obj
			// throws.
			return ToString().CompareTo(obj.ToString());
		}
	}

	//--------------------------------------------
	public class LabelCellTreeTableViewCellData : GenericCellTreeTableViewCellData
	{
		/// <summary>
		/// 80 is only an initial value, because the constructor always replaces it.
		/// </summary>
		int _nMaxLength = 80;
		string _stValue = string.Empty;

		public LabelCellTreeTableViewCellData(string stValue, int nMaxLength)
		{
			_stValue = stValue;
			_nMaxLength = nMaxLength;
		}

		public int MaxLength { get { return _nMaxLength; } }

		//--------------------------------------------
		public override string ToString()
		{
			return _stValue;
		}

		//---------------------------------------------------------------------------------------------
		public override int CompareTo(object obj)
		{
			return ToString().CompareTo(obj.ToString());
		}

        public override GenericCellDataType Type { get { return GenericCellDataType.Text; } }
	}

	//==========================================================================================
	// SercosGenericCellTreeTableViewRenderer class
	public class SercosGenericCellTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		#region private static fields
		/// <summary>
		/// One shared instance, returned by Generic, serves every column that uses this renderer.
		/// </summary>
		private static ITreeTableViewRenderer s_generic = new SercosGenericCellTreeTableViewRenderer();
		#endregion

		#region constructors
		public SercosGenericCellTreeTableViewRenderer() : base(false)
		{ }
		#endregion
		#region overridden methods

		//---------------------------------------------------------------------------------------------
		protected override string ConvertToString( object value )
		{
			// Cell data is shown through its ToString and strings are shown as they are. Anything
			// else, including null, shows as an empty string.
			GenericCellTreeTableViewCellData cellValue = value as GenericCellTreeTableViewCellData;

			if ( cellValue != null )
			{
                return cellValue.ToString();
			}
			if ( value is string )
			{	// for error text
				return value as string;
			}

			return String.Empty;
		}

		//---------------------------------------------------------------------------------------------
		public static ITreeTableViewRenderer Generic
		{
			get { return s_generic; }
		}

		//---------------------------------------------------------------------------------------------
		public override int GetPreferredWidth( 
			TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			int nPreferredWidth = base.GetPreferredWidth(node, nColumnIndex, g);
			GenericCellTreeTableViewCellData genericCellValue = 
				node.CellValues[nColumnIndex] as GenericCellTreeTableViewCellData;

			// if the value is a generic cell value, then reserve space for the drop down button
			if (genericCellValue != null)
			{
				// Only generic cell data gets the extra width of a vertical scrollbar; other
				// values get the base width.
				nPreferredWidth += SystemInformation.VerticalScrollBarWidth;
			}

			return nPreferredWidth;
		}

		//---------------------------------------------------------------------------------------------
		protected override Brush GetForeColorBrush(
			TreeTableViewNode node, int nColumnIndex)
		{
			UsrPrmNode contentNode = node.View.GetModelNode(node) as UsrPrmNode;
			// Read-only parameters are drawn in a lighter version of the view's fore colour, with
			// a new brush for each call. Sections and writable parameters use the base brush.
			if(contentNode != null && contentNode.SercosParam.bReadOnly) {
				return new SolidBrush(ControlPaint.LightLight(node.View.ForeColor));
			}
			return base.GetForeColorBrush(node, nColumnIndex);
		}
		#endregion
	}
}
