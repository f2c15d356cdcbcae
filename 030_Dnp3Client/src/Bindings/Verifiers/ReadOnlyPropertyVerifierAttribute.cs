using System;
using CodeBase.DeviceBinding;
using CodeBase.Grid;

namespace Dnp3.Client.Bindings.Verifiers
{
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class ReadOnlyPropertyVerifierAttribute : Attribute, IReadOnlyPropertyAttribute
	{
		public int Index { get; private set; }

		/// <summary>
		/// Range leaves indexes 3 and 4 editable and locks 5; Count locks 3 and 4 and leaves 5
		/// editable; All locks all three.
		/// </summary>
		private Rule[] _rules = new[]
		{
			new Rule { Qualifier = Dnp3Qualifier.Range, Index = 3, IsReadOnly = false },
			new Rule { Qualifier = Dnp3Qualifier.Range, Index = 4, IsReadOnly = false },
			new Rule { Qualifier = Dnp3Qualifier.Range, Index = 5, IsReadOnly = true},

			new Rule { Qualifier = Dnp3Qualifier.Count, Index = 3, IsReadOnly = true},
			new Rule { Qualifier = Dnp3Qualifier.Count, Index = 4, IsReadOnly = true},
			new Rule { Qualifier = Dnp3Qualifier.Count, Index = 5, IsReadOnly = false},

			new Rule { Qualifier = Dnp3Qualifier.All, Index = 3, IsReadOnly = true},
			new Rule { Qualifier = Dnp3Qualifier.All, Index = 4, IsReadOnly = true},
			new Rule { Qualifier = Dnp3Qualifier.All, Index = 5, IsReadOnly = true}
		};

		private class Rule
		{
			public Dnp3Qualifier Qualifier { get; set; }
			public int Index { get; set; }
			public bool IsReadOnly { get; set; }
		}

		public ReadOnlyPropertyVerifierAttribute(int index)
		{
			Index = index;
		}

		public bool IsReadOnly(IDeviceBinding deviceBinding)
		{
			OutstationCustomRequestBinding binding = deviceBinding as OutstationCustomRequestBinding;
			foreach (Rule rule in _rules)
			{
				if (binding.Qualifier == rule.Qualifier &&
					Index == rule.Index)
					return rule.IsReadOnly;
			}
			return true;
		}
	}
}
