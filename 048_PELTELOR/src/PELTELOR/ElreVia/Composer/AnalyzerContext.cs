/*
 * Declares a check delegate taking analyzer arguments, a declaration and its full declaration.
 */
using PELTELOR.ElreVia.Core.LanguageModel; 
using PELTELOR.ElreVia.Utilities; 

namespace PELTELOR.ElreVia.Composer
{
	delegate bool CheckDecl(IAnalyzerArgs args, IMDecl mdcl, IMDecl mdclFull);
}
