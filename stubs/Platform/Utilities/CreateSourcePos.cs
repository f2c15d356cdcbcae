// Stand-in for the platform (declared from what its callers use): makes the source position of a
// line, column and length that a parser reports.
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.Utilities
{
    public delegate ISourcePos CreateSourcePos(int iLine, int iCol, int iLen);
}
