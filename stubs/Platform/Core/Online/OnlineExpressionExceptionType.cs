// Stand-in for the platform's kinds of errors of an online expression.
namespace PELTELOR.ElreVia.Core.Online
{
    public enum OnlineExpressionExceptionType
    {
        Unknown,
        IndexAccessNotResolvable
    }
}
