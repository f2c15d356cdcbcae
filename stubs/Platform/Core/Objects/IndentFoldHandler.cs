// Stand-in for the platform's fold handler that folds by indentation: the level of a line is the
// width of its leading white space in columns, a tab counting four.
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class IndentFoldHandler : IFoldHandler
    {
        public int GetFoldLevel(object buffer, int nLine)
        {
            var b = buffer as Buffer;
            if (b == null || nLine < 0 || nLine >= b.LineCount)
                return 0;
            string stLine = b.GetLineText(nLine);
            int nLevel = 0;
            foreach (char c in stLine)
            {
                if (c == '\t')
                    nLevel += 4;
                else if (c == ' ')
                    nLevel++;
                else
                    break;
            }
            return nLevel;
        }
    }
}
