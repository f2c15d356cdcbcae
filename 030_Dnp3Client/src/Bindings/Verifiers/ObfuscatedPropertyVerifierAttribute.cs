using System;
using CodeBase.DeviceBinding;
using CodeBase.Grid;

namespace Dnp3.Client.Bindings.Verifiers
{
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class ObfuscatedPropertyVerifierAttribute : Attribute, IObfuscatedPropertyAttribute
	{
		public int Index { get; private set; }

		/// <summary>
		/// Range leaves indexes 3 and 4 unflagged and flags 5; Count flags 3 and 4 and leaves 5
		/// unflagged; All flags all three.
		/// </summary>
		private Rule[] _rules = new[]
		{
			new Rule { Qualifier = Dnp3Qualifier.Range, Index = 3, IsObfuscated = false },
			new Rule { Qualifier = Dnp3Qualifier.Range, Index = 4, IsObfuscated = false },
			new Rule { Qualifier = Dnp3Qualifier.Range, Index = 5, IsObfuscated = true},

			new Rule { Qualifier = Dnp3Qualifier.Count, Index = 3, IsObfuscated = true},
			new Rule { Qualifier = Dnp3Qualifier.Count, Index = 4, IsObfuscated = true},
			new Rule { Qualifier = Dnp3Qualifier.Count, Index = 5, IsObfuscated = false},

			new Rule { Qualifier = Dnp3Qualifier.All, Index = 3, IsObfuscated = true},
			new Rule { Qualifier = Dnp3Qualifier.All, Index = 4, IsObfuscated = true},
			new Rule { Qualifier = Dnp3Qualifier.All, Index = 5, IsObfuscated = true}
		};

		private class Rule
		{
			public Dnp3Qualifier Qualifier { get; set; }
			public int Index { get; set; }
			public bool IsObfuscated { get; set; }
		}

		public ObfuscatedPropertyVerifierAttribute(int index)
		{
			Index = index;
		}

		/// <summary>
		/// Returns the flag of the first rule that matches both the qualifier and Index. With no
		/// match, such as Index 6, it returns false. The binding must be an
		/// OutstationCustomRequestBinding.
		/// </summary>
		public bool IsObfuscated(IDeviceBinding deviceBinding)
		{
			OutstationCustomRequestBinding binding = deviceBinding as OutstationCustomRequestBinding;
			foreach (Rule rule in _rules)
			{
				if (binding.Qualifier == rule.Qualifier &&
					Index == rule.Index)
					return rule.IsObfuscated;
			}
			return false;
		}
	}
}
