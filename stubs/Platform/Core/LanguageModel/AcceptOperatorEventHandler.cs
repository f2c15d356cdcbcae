// Stand-in for the platform's filter callback of the standard types category: true keeps the
// operator (a standard type's name).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public delegate bool AcceptOperatorEventHandler(string stOperator);
}
