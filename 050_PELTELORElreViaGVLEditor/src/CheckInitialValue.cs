using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.GVLEditor
{
	/// <summary>
	/// Implementation of IVariableVisitor to check whether a variable expression occurs in another Expression
	/// </summary>
	class CheckInitialValue : IVariableVisitor
	{
		/// <summary>
		/// _bOK starts true and is only ever cleared, so a single offending variable fails the
		/// whole check.
		/// </summary>
		IPreCompileContext9 _precom;
		ISignature4 _signlocal;
		bool _bOK = true;
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="precom"></param>
		/// <param name="signlocal"></param>
		private CheckInitialValue(IPreCompileContext9 precom, ISignature4 signlocal)
		{
			_precom = precom;
			_signlocal = signlocal;
		}
		/// <summary>
		/// Check wether a variable expression occurs recursively in another Expression
		/// </summary>
		/// <param name="precom"></param>
		/// <param name="signlocal"></param>
		/// <param name="expInitialValue"></param>
		/// <returns></returns>
		internal static bool DoCheck(IPreCompileContext9 precom, ISignature4 signlocal, IExpression expInitialValue)
		{
			CheckInitialValue civ = new CheckInitialValue(precom, signlocal);
			// Without IPreCompileUtilities6, no variable is visited and the check passes.
			if (APEnvironment.LanguageModelUtilities.PreCompileUtils is IPreCompileUtilities6)
			{
				(APEnvironment.LanguageModelUtilities.PreCompileUtils as IPreCompileUtilities6).VisitAllVariables(
					civ, 
					signlocal, 
					precom, 
					expInitialValue);
			}
			return civ._bOK;
		}
		#region IVariableVisitor Members

		/// <summary>
		/// IVariableVisitor implementation
		/// </summary>
		/// <param name="variable"></param>
		/// <param name="access"></param>
		/// <param name="scope"></param>
		public void visit(IVariableExpression variable, AccessFlag access, IPrecompileScope5 scope)
		{
			IVariable var;
			ISignature sig;
			IPrecompileScope dummy;
			// A name that cannot be resolved also fails the check.
			if (scope.FindDeclaration(variable.Name, out var, out sig, out dummy))
			{
				// A declaration found without a variable or a signature is accepted.
				if (var != null && sig != null)
				{
					// A variable whose signature has the same name as the local list counts as a
					// self-reference. For example, an initial value that reads another variable of
					// the same list fails the check.
					if (sig.Name == _signlocal.Name)
					{
						_bOK = false;
						return;
					}
				}
			}
			else
			{
				_bOK = false;
			}
		}
		#endregion
	}
}
