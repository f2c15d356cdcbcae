/*
 * Exception whose only content is the message text passed in.
 */
using System;

namespace PELTELOR.ElreVia.VisualElem.Table.Obsolete
{
	internal sealed class ConstantEvaluatorException : ApplicationException
	{
		internal ConstantEvaluatorException(string stMessage) : base(stMessage)
		{}
	}
}
