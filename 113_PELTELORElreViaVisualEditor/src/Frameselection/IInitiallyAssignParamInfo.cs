/*
 * Pairs a variable name with the value initially assigned to it.
 */
namespace PELTELOR.ElreVia.VisualEditor.Frameselection
{
	internal interface IInitiallyAssignParamInfo
	{
		string VariableName { get; }
		string Value { get; }
	}
}
