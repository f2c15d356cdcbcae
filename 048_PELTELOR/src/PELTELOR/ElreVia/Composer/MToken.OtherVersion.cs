/*
 * Defines the lexer's token objects. The base token holds only a type and a source position, and
 * subclasses add a payload. Identifier, operator and comment tokens keep the whole input string
 * and cut their text out of it by position on each access. For that reason their constructors
 * check the position against that string. Literal tokens carry an already parsed value, and error
 * tokens carry a message.
 */
namespace PELTELOR.ElreVia.Composer
{
	using System;

	using PELTELOR.ElreVia.Core.LanguageModel;

	/// <summary>
	/// Base token with no text. It serves fixed tokens directly and is the parent of every payload
	/// token below.
	/// </summary>
	public class MToken : IMToken
	{
		public MToken(
			EMTokenType t
			, ITokPos pos)
		{
			m_type = t;
			m_pos = pos;
		}

		#region IMToken Members

		public EMTokenType TokenType
		{
			get { return m_type; }
		}

		public ITokPos Pos
		{
			get { return m_pos; }
		}

		#endregion

		/// <summary>
		/// String representation for fixed tokens
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Keywords and punctuation map to their fixed spelling. Tokens whose text lives in a
			// subclass fall through to an empty string here, because those subclasses override
			// this method.
			switch (m_type)
			{
				case EMTokenType.tSemi:
					return ";";
				case EMTokenType.tEoi:
					return "<EOI>";
				case EMTokenType.tEol:
					return "<EOL>";
				case EMTokenType.tEnd_Sec:
					return "END_SEC";
				case EMTokenType.tImplemented_By:
					return "IMPLEMENTED_BY";
				case EMTokenType.tImports:
					return "IMPORTS";
				case EMTokenType.tModule:
					return "MODULE";
				case EMTokenType.tSec:
					return "SEC";
				case EMTokenType.tBad:
				case EMTokenType.tUnknown:
				case EMTokenType.tBody:
					// The enum name is wrapped in angle brackets, e.g. tBody gives "<tBody>".
					return string.Format("<{0}>", m_type);	// no fixed token
				case EMTokenType.tIdentifier:
				case EMTokenType.tOp:
				case EMTokenType.tLiteral:
				case EMTokenType.tError:
					return "";
				default:
					return "";
			}
		}

		private EMTokenType	m_type;
		private ITokPos		m_pos;

	}


	/// <summary>
	/// The token type comes from the caller rather than being fixed. The text is sliced from the
	/// input like an identifier's.
	/// </summary>
	public class MTokenComment : MToken, IMTokenComment
	{
		public MTokenComment(
			ITokPos pos
			, string stIn, EMTokenType type)
			: base(type, pos) 
		{
			if (stIn == null)
				throw new ArgumentNullException("MTokenComment");

			// The slice must be non-empty and end inside the input: offset 4 with length 3 passes
			// for a 7-character string but throws for a 6-character one.
			if (Pos.Length<=0
				|| (Pos.StartOffset+Pos.Length) > stIn.Length)
				throw new ArgumentException("MTokenComment");

			m_stIn = stIn;
		}
	
		public string Comment  
		{
			get
			{
				// A new substring is cut on every access. Only the full input and the position are
				// kept.
				return m_stIn.Substring(Pos.StartOffset, Pos.Length);

			}
		}

		public override string ToString()
		{
			return string.Format("<ID {0}>", Comment);
		}

		private string m_stIn;
	}
	
	
	/// <summary>
	/// Always typed tIdentifier. The name is cut from the input by Pos.
	/// </summary>
	public class MTokenId : MToken, IMTokenId
	{
		public MTokenId(
			ITokPos pos
			, string stIn)
			: base(EMTokenType.tIdentifier, pos) 
		{
			if (stIn == null)
				throw new ArgumentNullException("MTokenId");

			if (Pos.Length<=0
				|| (Pos.StartOffset+Pos.Length) > stIn.Length)
				throw new ArgumentException("MTokenId");

			m_stIn = stIn;
		}
	
		public string Name  
		{
			get
			{
				return m_stIn.Substring(Pos.StartOffset, Pos.Length);

			}
		}

		public override string ToString()
		{
			return string.Format("<ID {0}>", Name);
		}

		private string m_stIn;
	}


	/// <summary>
	/// Always typed tOp. The operator text is cut from the input by Pos.
	/// </summary>
	public class MTokenOp : MToken, IMTokenOp
	{
		public MTokenOp(ITokPos pos, string stIn)
			:
			base(EMTokenType.tOp, pos) 
		{
			if (stIn == null)
				throw new ArgumentNullException("MTokenOp");

			if (Pos.Length<=0
				|| (Pos.StartOffset+Pos.Length) > stIn.Length)
				throw new ArgumentException("MTokenOp");

			m_stIn = stIn;
		}
		
		public string Operator  
		{
			get
			{
				return m_stIn.Substring(Pos.StartOffset, Pos.Length);
			}
		}

		public override string ToString()
		{
			return string.Format("<OP {0}>", Operator);
		}

		/// <summary>
		/// Returns the whole input rather than just the operator, so callers can look at the text
		/// around it.
		/// </summary>
		public string WholeString
		{
			get
			{
				return m_stIn;
			}
		}

		private string m_stIn;
	}

	
	/// <summary>
	/// Only the value must be non-null. The literal text may be null.
	/// </summary>
	public class MTokenLit : MToken, IMTokenLit
	{
		public MTokenLit(
			ITokPos pos,
			TypeClass tc, 
			string stLitVal, 
			object val)
			:
			base(EMTokenType.tLiteral, pos) 
		{
			if (val == null)
				throw new ArgumentNullException("MTokenLit");

			m_tc = tc;
			m_stLitVal = stLitVal;
			m_val = val;
		}

		public TypeClass	Class		{get{return m_tc;}}
		public string		LitValue	{get{return m_stLitVal;}}
		public object		Value		{get{return m_val;}}

		public override string ToString()
		{
			return string.Format("<Lit {0}={1}>", LitValue, Value);
		}

		private TypeClass	m_tc;
		private string		m_stLitVal;
		private object		m_val;
	}


	public class MTokenIntLit : MToken, IMTokenIntLit
	{
		public MTokenIntLit(
			ITokPos pos,
			TypeClass tc, 
			string stLitVal, 
			object val)
			:
			base(EMTokenType.tLiteral, pos) 
		{
			if (val == null || stLitVal == null)
				throw new ArgumentNullException("MTokenIntLit");

			// A signed type class requires a boxed long and an unsigned one a boxed ulong: a boxed
			// int 5 with a signed class throws. Classes that are neither accept any non-null
			// value.
			if ((TypeH.IsSignedIntegral(tc) && !(val is long))
				|| (TypeH.IsUnsignedIntegral(tc) && !(val is ulong)))
				throw new ArgumentException("MTokenIntLit");

			m_tc = tc;
			m_stLitVal = stLitVal;
			m_val = val;
		}

		public TypeClass	Class		{get{return m_tc;}}
		public string		LitValue	{get{return m_stLitVal;}}
		public object		Value		{get{return m_val;}}

		/// <summary>
		/// Decided by the runtime type of the value, not by the type class, so a boxed long reports
		/// signed.
		/// </summary>
		public bool			IsSigned	{get{return m_val is long;}}

		public long SignedValue  
		{
			get 
			{
				// Fails with InvalidOperationException for an unsigned value instead of converting
				// it.
				if (!IsSigned)
					throw new InvalidOperationException("MTokenIntLit");
				return (long)m_val;
			}
		}

		public ulong UnsignedValue  
		{
			get 
			{
				// A value that is not a long is cast to ulong here, so a non-integral value throws
				// InvalidCastException.
				if (IsSigned)
					throw new InvalidOperationException("MTokenIntLit");
				return (ulong)m_val;
			}
		}

		public override string ToString()
		{
			return string.Format("<IntLit {0} : {1}>", m_val, Class);
		}

		private TypeClass	m_tc;
		private string		m_stLitVal;
		private object		m_val;
	}


	/// <summary>
	/// Always typed tError. The message is required and is shown in quotes by ToString.
	/// </summary>
	public class MTokenError : MToken, IMTokenError
	{
		public MTokenError(
			string stMsg
			, ITokPos pos)
			: base(EMTokenType.tError, pos) 
		{
			if (stMsg == null)
				throw new ArgumentNullException("MTokenError");

			m_stMsg = stMsg;
		}
		
		public string Message
		{
			get
			{
				return m_stMsg;
			}
		}

		public override string ToString()
		{
			return string.Format("<ERROR '{0}'>", Message);
		}

		private string m_stMsg;
	}
}
