/*
 * Maps language-model operators to the operator codes written into address tags. Only six
 * operators have a code; every other operator maps to OperatorCodes.None, which
 * OperatorAddressInfoWriter rejects as unsupported.
 */
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.OnlineManager
{
	internal static class OperatorMapping
	{
		static OperatorMapping()
		{
			_dictOperator2OperatorCode.Add(Operator.INTERNAL_IDENTIFY, OperatorCodes.Identity);
			_dictOperator2OperatorCode.Add(Operator.INTERNAL_CASTING, OperatorCodes.Cast);
			_dictOperator2OperatorCode.Add(Operator.INTERNAL_DEREF, OperatorCodes.Deref);
			_dictOperator2OperatorCode.Add(Operator.INTERNAL_THROUGH, OperatorCodes.Through);
			_dictOperator2OperatorCode.Add(Operator.MINUS_UNARY, OperatorCodes.MinusUnary);
			_dictOperator2OperatorCode.Add(Operator.POINTERTYPE, OperatorCodes.PointerType);
		}

		/// <summary>
		/// Translates the operator into an OperatorCodes equivalent.
		/// </summary>
		/// <returns>as operator code or OperatorCodes.None if there is no mapping</returns>
		public static OperatorCodes GetOperatorCode(Operator op)
		{
			OperatorCodes code;
			
			if (!_dictOperator2OperatorCode.TryGetValue(op, out code))
				return OperatorCodes.None;
			return code;
		}

		/// <summary>
		/// The field initializer runs before the static constructor body, so the dictionary already
		/// exists when the entries are added.
		/// </summary>
		private static LDictionary<Operator, OperatorCodes> _dictOperator2OperatorCode = new LDictionary<Operator, OperatorCodes>();

	}
}
