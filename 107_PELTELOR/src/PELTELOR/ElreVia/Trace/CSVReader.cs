using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace PELTELOR.ElreVia.Trace
{
	/// <summary>
	/// Usage:
	/// <list type="number">
	/// <item>Create instance</item>
	/// <item>Enumerate to get tokens</item>
	/// </list>
	/// Tokens:
	/// <list type="table">
	/// <item><term>VAL:</term><description>"..."</description></item>
	/// <item><term>EOL:</term><description>"\n"</description></item>
	/// <item><term>EOI:</term><description>end of input</description></item>
	/// </list>
	/// </summary>
	/// <example>
	/// <code>
	/// CSVReader r = new CSVReader(',', new StreamReader(...));
	/// foreach(CSVToken t in r)
	/// {
	///		if( t.Type == CSVToken.EType.VAL )
	///			Console.Write( "\"" + t.Value + "\" " );
	///		else
	///			Console.WriteLine( t.ToString() );
	/// }
	/// </code>
	/// </example>
	public class CSVReader : IEnumerable<CSVToken>
	{
		private char m_delim;
		private IEnumerable<char> m_e;

		public CSVReader( char delim, IEnumerable<char> eInput )
		{
			// CR and LF mark line ends, so neither can be the delimiter.
			if( delim == '\n' || delim == '\r' )
				throw new ArgumentException( "CSVReader" );

			m_delim = delim;
			m_e = eInput;
		}

		/// <summary>
		/// CR means the previous character was a held-back '\r'.
		/// </summary>
		private enum EState
		{
			Re,
			CR,
		}

		/// <summary>
		/// Lazy: the input is enumerated again each time this enumerator is walked.
		/// </summary>
		public IEnumerator<CSVToken> GetEnumerator()
		{
			EState s = EState.Re;

			StringBuilder sbCur = new StringBuilder();

			foreach( char c in m_e )
			{
				switch( s )
				{
					case EState.Re:
						break;
					case EState.CR:
						// The pending '\r' is dropped before '\n' and put back as data before
						// anything else.
						if( c != '\n' )
							sbCur.Append( '\r' );
						s = EState.Re;
						break;
					default:
						System.Diagnostics.Debug.Fail( "Internal error" );
						continue;
				}

				// Held back until the next character shows whether it starts "\r\n".
				if( c == '\r' )
					s = EState.CR;
				else if( c == m_delim || c == '\n' )
				{
					// Empty fields still yield a value. Example: "a,,b\n" gives VAL "a", VAL "",
					// VAL "b", EOL.
					yield return new CSVToken( sbCur.ToString() );
					sbCur.Remove( 0, sbCur.Length );
					if( c == '\n' )
						yield return new CSVToken( CSVToken.EType.EOL );
				}
				else
					sbCur.Append( c );
			}

			// A '\r' at the very end of the input stays as data.
			if( s == EState.CR )
				sbCur.Append( '\r' );

			// The last value needs no newline, but an empty one is not emitted. "a,b" gives a, b,
			// EOI; "a," gives a, EOI; empty input gives only EOI.
			if( sbCur.Length != 0 )
				yield return new CSVToken( sbCur.ToString() );
			yield return new CSVToken( CSVToken.EType.EOI );
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}

	/// <summary>
	/// CSVToken
	/// <list type="table">
	/// <item><term><see cref="EType.VAL"/></term><description>"..."</description></item>
	/// <item><term><see cref="EType.EOL"/></term><description>"\n"</description></item>
	/// <item><term><see cref="EType.EOI"/></term><description>EOF</description></item>
	/// </list>
	/// </summary>
	/// <seealso cref="CSVReader"/>
	public class CSVToken
	{

		public enum EType
		{
			/// <summary>
			/// Value.
			/// </summary>
			VAL,
			/// <summary>
			/// End of line.
			/// </summary>
			EOL,
			/// <summary>
			/// End of input.
			/// </summary>
			EOI,
		}

		private EType m_type;
		private string m_stValue;

		/// <summary>
		/// Only for EOL and EOI. Values use the string constructor.
		/// </summary>
		public CSVToken( EType t )
		{
			if( t == EType.VAL )
				throw new ArgumentException( "Expected EOL or EOF" );
			m_type = t;
			m_stValue = null;
		}

		public CSVToken( string stValue )
		{
			m_type = EType.VAL;
			m_stValue = stValue;
		}

		public EType Type
		{
			get { return m_type; }
		}

		public string Value
		{
			get
			{
				// Only VAL tokens carry text.
				if( m_type != EType.VAL )
					throw new InvalidOperationException( "Not a value" );
				return m_stValue;
			}
		}

		public override string ToString()
		{
			switch( m_type )
			{
				case EType.VAL:
					return "Value: " + m_stValue;
				case EType.EOL:
					return "<EOL>";
				case EType.EOI:
					return "<EOI>";
				default:
					return "<ERROR>";
			}
		}
	}
}
