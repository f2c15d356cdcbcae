// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class PairH
    {
        public static object Create(TreeTableViewNode n, int iRow)
        {
            throw new NotImplementedException();
        }
    }
}
