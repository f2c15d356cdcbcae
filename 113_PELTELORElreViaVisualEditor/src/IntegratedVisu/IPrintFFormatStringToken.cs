/*
 * One token of a printf format string, producing its text from an optional argument.
 */
namespace PELTELOR.ElreVia.VisualEditor.IntegratedVisu
{
	internal interface IPrintFFormatStringToken
	{
		bool RequiresArgument { get; }
		int ExplicitArgumentIndex { get; }
		string GetReplacedText ( object arg );
	}
}
