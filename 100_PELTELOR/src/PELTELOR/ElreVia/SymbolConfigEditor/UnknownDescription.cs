/*
 * Describes a stored layout calculator by its GUID alone, with a name formatted from it, and
 * always reports it unavailable.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	/// <summary>The entry of a stored layout calculator that no loaded part describes.</summary>
	internal class UnknownDescription : IClientSideLayoutCalculatorDescription
	{
		internal UnknownDescription(Guid calculator)
		{
			TypeGuid = calculator;
		}

		public Guid TypeGuid { get; private set; }

		public string Name
		{
			get { return string.Format(Strings.UnknownLayoutCalculatorX0, TypeGuid); }
		}

		public string Description
		{
			get { return Name; }
		}

		public Exception CheckAvailability(ISymbolConfigObject8 instance, IMetaObject metaObject)
		{
			// The exception is returned, not thrown, and carries the formatted name as its
			// message.
			return new InvalidOperationException(Name);
		}
	}
}
