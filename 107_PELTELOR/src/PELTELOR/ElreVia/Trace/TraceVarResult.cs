/*
 * Carries the outcome of a trace variable check as a result code plus an optional detail text, and
 * builds the error text shown to users from both; the constructor is private, so results are made
 * through OK and Error.
 */
namespace PELTELOR.ElreVia.Trace
{
	internal struct TraceVarResult
	{

		private ETraceVarResult m_tvr;
		private string m_stErrorMsg;

		private TraceVarResult( ETraceVarResult tvr, string stErrorMsg )
		{
			this.m_tvr = tvr;
			this.m_stErrorMsg = stErrorMsg;
		}

		public ETraceVarResult Result
		{
			get
			{
				return this.m_tvr;
			}
		}

		public string ErrorText
		{
			get
			{
				// OK never shows text; for errors the category text stands alone, or is followed
				// by the detail in parentheses, e.g. Error(InvalidParameter, "x") gives the
				// invalid-parameter text followed by " (x)".
				if( this.Result == ETraceVarResult.OK )
					return "";

				if( string.IsNullOrEmpty( this.m_stErrorMsg ) )
					return GetErrorText( this.m_tvr );

				return string.Format( "{0} ({1})", GetErrorText( this.m_tvr ), this.m_stErrorMsg );
			}
		}

		public static TraceVarResult Error( ETraceVarResult tvr, string stErrorMsg )
		{
			// Error needs a non-OK code and a non-null detail, checked in debug builds only.
			System.Diagnostics.Debug.Assert( tvr != ETraceVarResult.OK && stErrorMsg != null );
			return new TraceVarResult( tvr, stErrorMsg );
		}

		public static TraceVarResult Error( ETraceVarResult tvr )
		{
			return Error( tvr, "" );
		}

		public static TraceVarResult OK()
		{
			return new TraceVarResult( ETraceVarResult.OK, "" );
		}

		static string GetErrorText( ETraceVarResult tvr )
		{
			switch( tvr )
			{
				case ETraceVarResult.OK:
					return "";
				case ETraceVarResult.ParameterNotFound:
					return Strings.Err_ParameterNotFound;
				case ETraceVarResult.InvalidParameter:
					return Strings.Err_InvalidParameter;
				case ETraceVarResult.InvalidParameterType:
					return Strings.Err_InvalidParameterType;
				case ETraceVarResult.MonitoringAttributeMissing:
					return Strings.Err_MonitoringAttributeIsMissing;
				case ETraceVarResult.MonitoringNotSupportedByDevice:
					return Strings.Err_MonitoringNotSupportedByDevice;
				case ETraceVarResult.ComplexBitAccessNotSupported:
					return Strings.Err_ComplexBitAccessNotSupported;
				// Any code not listed above, InvalidExpression included, falls back to the
				// invalid-expression text.
				default:
					return Strings.Err_InvalidExpression;
			}
		}

	}
}
