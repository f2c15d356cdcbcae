/*
 * Exception that carries a type name from the thrower and returns it through TypeName. It sets no
 * message, so handlers must read TypeName instead.
 */
using System;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElem.Table.Exceptions
{
	internal sealed class UnknownUserDefinedTypeException : ApplicationException
	{
		internal UnknownUserDefinedTypeException(string sTypeName)
		{
			_sTypeName = sTypeName;
		}

		#region Fields
		private string _sTypeName;
		#endregion

		#region Properties
		internal string TypeName
		{
			get{return _sTypeName;}
		}
		#endregion
	}
}
