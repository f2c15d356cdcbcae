using System;

namespace PELTELOR.ElreVia.CoreDump
{
	/// <summary>
	/// An address of a monitored expression that the dump cannot resolve (no such area, stack
	/// frame or pointer target in the dump, an unsupported operator or literal).
	/// </summary>
	internal class AddressNotTranslatableException : Exception
	{
		internal AddressNotTranslatableException(string message) : base(message) { }
	}
}
