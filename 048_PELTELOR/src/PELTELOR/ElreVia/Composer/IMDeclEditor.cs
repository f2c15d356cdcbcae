/*
 * Declares a module declaration editor that returns the whole declaration text, one line or part
 * of a line, plus the declaration object.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Composer
{
	public interface IMDeclEditor : IEditorView, IView, IEditor, IEditorBasedFindReplace, IPrintableEx
	{
		string GetDeclText();
		string GetDeclText(long lLine);
		string GetDeclText(long lLine, int iStartOffset, int iLength);
		string GetModuleNameFromDeclaration();
		IModuleDeclObject GetDeclObj(bool bToModify);
	}
}
