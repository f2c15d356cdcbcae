/*
 * Exception with no message or data; only its type carries meaning.
 */
using System;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElem.Table.Exceptions
{
	internal sealed class InvalidArrayDimensionsException : ApplicationException
	{
		internal InvalidArrayDimensionsException()
		{
		}
	}
}
