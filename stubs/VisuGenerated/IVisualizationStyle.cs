// Stand-in for the style access that generated visualization code calls (the visualization
// editor hands its style wrapper to the generated visualization instance).
using PELTELOR.ElreVia.ConvertedIECCode;

namespace PELTELOR.ElreVia.VisuGenerated
{
    public interface IVisualizationStyle
    {
        string GetString(string stStyleKey, string stDefault, LongWrapper optResult, IGlobalContext globalContext);

        int GetDINT(string stStyleKey, int iDefault, LongWrapper optResult, IGlobalContext globalContext);

        long GetUDINT(string stStyleKey, long uiDefault, LongWrapper optResult, IGlobalContext globalContext);

        long GetColor(string stStyleKey, long uiDefault, LongWrapper optResult, IGlobalContext globalContext);

        IVisuStructFont GetFont(string stStyleKey, IVisuStructFont defaultFont, LongWrapper optResult, IGlobalContext globalContext);

        IVisuStructFont GetFontWithColor(string stStyleKey, IVisuStructFont defaultFont, string stColorStyleKey, long uiColorDefault, LongWrapper optResult, IGlobalContext globalContext);
    }
}
