/*
 * Builds the watch references that DataSourceIECCode_v3410 uses to read trace variables.
 * UniqueIECIdentifier turns a variable name, buffer size and variable index into one name
 * fragment, and CreateWatch resolves a full dotted variable path through the language model and
 * opens an online watch on it.
 */
using System.Diagnostics;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Trace
{
  internal static class OH
  {
    /// <summary>
    /// Example: "a.b[3]" with 100 entries and index 2 becomes "a.b[3]_100_2" and then
    /// "a_b_3_100_2".
    /// </summary>
    public static string UniqueIECIdentifier(string stVarName, uint uiBufferEntries, int iVariable)
    {
      return ToIECIdentifier(stVarName + "_" + uiBufferEntries + "_" + iVariable);
    }

    private static string ToIECIdentifier(string st)
    {
      // A run of consecutive separator characters collapses into a single underscore, so "]_"
      // after the 3 in the example above yields one underscore. All other characters are copied
      // unchanged.
      string stSeparators = ".[]()%^,_";
      StringBuilder sb = new StringBuilder(st.Length);
      bool bInSeparator = false;
      foreach (char ch in st)
      {
        if (stSeparators.IndexOf(ch) != -1)
        {
          if (!bInSeparator)
          {
            bInSeparator = true;
            sb.Append('_');
          }
        }
        else
        {
          sb.Append(ch);
          bInSeparator = false;
        }
      }
      return sb.ToString();
    }

    public static IOnlineVarRef CreateWatch(string stVarName)
    {
      IVarRef varRef = APEnvironment.LanguageModelMgr.GetVarReference(stVarName);
      // The assert only fires in debug builds; in release builds a null reference is passed
      // straight on to CreateWatch.
      Debug.Assert(varRef != null);
      return APEnvironment.OnlineMgr.CreateWatch(varRef);
    }
  }
}
