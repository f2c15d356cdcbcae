using System;
using Utils = PELTELOR.ElreVia.VisualElem.Utilities;
using System.Runtime.Serialization.Formatters.Binary;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using VS = PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Attributes;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualObject;

using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.Controls;
using System.Drawing.Drawing2D;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core.UI;
using PELTELOR.ElreVia.Controls.Controls;
namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Class describing a code snippet
	/// </summary>
	/// <remarks>
	/// Executing code snippets are defined by an identifying tag and by some code to be contained.
	/// </remarks>
	public class InputCodeSnippet : IInputCodeSnippet
	{
		#region Fields
		// internal storage for properties
		private string _stCode;
		/// <summary>
		/// The meaning of the tag comes from a table defined outside this class; here it is only
		/// stored.
		/// </summary>
		private byte _btTag;
        private bool _bStatement;
		#endregion
		#region Constructors

		/// <summary>
		/// Construct a code snippet
		/// </summary>
		/// <param name="stCode">code text</param>
		/// <param name="btTag">identification of snippet</param>
        /// <param name="bIsStatement">mark if snippet is a statement</param>
		public InputCodeSnippet( string stCode, byte btTag, bool bIsStatement )
		{
			// Null code is rejected, so Code never returns null; empty code is still accepted.
			if( null == stCode )
  				throw new ArgumentNullException( "stCode" );
 			// All three values are set only here and exposed read-only, so a snippet never changes
 			// after it is built.
 			_stCode		= stCode;
            _bStatement = bIsStatement;
			_btTag		= btTag;
		}
		#endregion
		#region Interface IInputCodeSnippet
		/// <summary>
		/// Gets code text
		/// </summary>
		/// <value>Block of IEC type text</value>
		public string Code
		{
			get
			{
				return _stCode;
			}
		}
		/// <summary>
		/// Gets tag identifying code snippet
		/// </summary>
		/// <value>Byte value determining the snippet via implementation specific table.</value>
		public byte Tag
		{
			get
			{
				return _btTag;
			}
		}

        /// <summary>
        /// Gets the flag indicating whether this snippet is a statement or not.
        /// </summary>
        /// <value>If <b>true</b> the generated Code is a statement; otherwise its an expression.</value>
        public bool IsStatement
        {
            get
            {
                return _bStatement;
            }
        }
		#endregion
	}
}
