using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
  /// <summary>
  /// Descriptions of actions that the user might want to do with a given PlaceholderNode.
  /// </summary>
  internal class PlaceholderNode2Actions
  {
    /// <summary>
    /// A friendly name or text. May be null.
    /// </summary>
    public string Reset { get; set; }

    /// <summary>
    /// A list of other versions. May be null or empty.
    /// </summary>
    public Version[] OtherVersions { get; set; }

    /// <summary>
    /// A list of candidates friendly names. May be null or empty.
    /// </summary>
    public string[] Candidates { get; set; }

    /// <summary>
    /// The raw title and company of both the OtherVersions and the Candidates, since the Reset action does not have them.
    /// </summary>
    public string Title { get; set; }
    public string Company { get; set; }
  }

	/// <summary>
	/// This is a node in the <c>PlaceholderModel2</c> tree.
  /// (Second version.)
	/// </summary>
  internal class PlaceholderNode2 : ITreeTableNode
  {
    /// <summary>
    /// Transforms property accesses to events.
    /// </summary>
    private PlaceholderModel2 Model { get; set; }

    /// <summary>
    /// The placeholder's not-resolved name (e.g. "Breaker").
    /// </summary>
    public string Name { get; private set; }

    /// <summary>
    /// The placeholder's original resolution, from the ILibManObject.
    /// (e.g. "Breaker, 3.0.0.0").
    /// May be null if no redirection was found when the dialog was invoked.
    /// </summary>
    private string InitialRedirection { get; set; }

    /// <summary>
    /// The placeholder's current redirection.
    /// May be null if the default resolution should be used.
    /// </summary>
    public string CurrentRedirection { get; private set; }

    /// <summary>
    /// The placeholder's resolution with no redirection, from the IManagedLibraryResolver.
    /// May be null if no resolution could be found.
    /// </summary>
    private string ResolutionWithoutRedirection { get; set; }

    /// <summary>
    /// Human-readable explanation for the current resolution (e.g.
    /// "selected by user").
    /// May be null.
    /// </summary>
    private string ResolutionInfo { get; set; }

    /// <summary>
    /// True, if the library ("optional=true") is optional,
    /// False, if the library is mandatory("optional=false") and
    /// there has to be a redirection or a default library existing.
    /// </summary>
    private bool Optional { get; set; }

    /// <summary>
    /// A null resolutionInfo becomes empty; name is required because it is the key written back on
    /// OK.
    /// </summary>
    public PlaceholderNode2(PlaceholderModel2 model, string name, string redirection, string resolutionWithoutRedirection, string resolutionInfo, bool optional)
    {
      if (model == null)
        throw new ArgumentNullException("model");
      if (name == null)
        throw new ArgumentNullException("name");

      Model = model;
      Name = name;
      InitialRedirection = redirection;
      CurrentRedirection = redirection;
      ResolutionWithoutRedirection = resolutionWithoutRedirection;
      ResolutionInfo = resolutionInfo ?? string.Empty;
      Optional = optional;
    }

    public bool Changed
    {
      get
      {
        // Comparison is by value, so setting the original text back clears Changed again.
        return CurrentRedirection != InitialRedirection;
      }
    }

    public bool NotRequired
    {
      get
      {
        // Only an empty, non-null resolution without a redirection counts; a null resolution does
        // not.
        return CurrentRedirection == null && ResolutionWithoutRedirection == string.Empty;
      }
    }

    public int ChildCount
    {
      get
      {
        return 0;
      }
    }

    public ITreeTableNode GetChild(int nIndex)
    {
      throw new ArgumentOutOfRangeException("nIndex");
    }

    public int GetIndex(ITreeTableNode node)
    {
      return -1;
    }

    public object GetValue(int nColumnIndex)
    {
      switch (nColumnIndex)
      {
        case 0:
          return Name;

        case 1:
          // Prefers the redirection, then the unredirected resolution, then empty, so the cell
          // text is never null.
          if (NotRequired)
            return Strings.NotRequired;
          else
            return this.CurrentRedirection ?? this.ResolutionWithoutRedirection ?? string.Empty;

        case 2:
          return GetResolutionInfoText();

        default:
          throw new ArgumentOutOfRangeException("nColumnIndex");
      }
    }

    public bool HasChildren
    {
      get
      {
        return false;
      }
    }

    public bool IsEditable(int nColumnIndex)
    {
      return nColumnIndex == 1;
    }

    public ITreeTableNode Parent
    {
      get
      {
        // These nodes are roots, so change events carry a null parent.
        return null;
      }
    }

    public void SetValue(int nColumnIndex, object value)
    {
      throw new NotSupportedException();
    }

    public void SwapChildren(int nIndex1, int nIndex2)
    {
      throw new ArgumentOutOfRangeException("nIndex1");
    }

    public PlaceholderNode2Actions GetActions()
    {
      PlaceholderNode2Actions actions = new PlaceholderNode2Actions();

      // An optional library that is redirected can be reset to "None". The next check overrides
      // this with the unredirected resolution when one exists.
      if (CurrentRedirection != null && Optional)
        actions.Reset = Strings.None;

      if (CurrentRedirection != null && !string.IsNullOrWhiteSpace(this.ResolutionWithoutRedirection))
        actions.Reset = this.ResolutionWithoutRedirection;

      // The displayed text drives the menu: a shown library gets other versions, and a blank cell
      // gets candidates.
      string display = (string)this.GetValue(1);
      if (!string.IsNullOrWhiteSpace(display))
      {
        // A set, so a version found more than once is listed only once.
        HashSet<Version> candidates = new HashSet<Version>();

        string stName;
        AbstractVersion range;
        string stCompany;
        if (Common.ParseDisplayName(display, out stName, out range, out stCompany))
        {
          foreach (IManagedLibrary candidateLibrary in APEnvironment.ManagedLibraryMgr.GetAllLibraries(true))
          {
            // A library that throws while being examined is skipped, so one failure does not abort
            // the scan.
            try
            {
              string stCandName;
              AbstractVersion candRange;
              string stCandCompany;
              if (Common.ParseDisplayName(candidateLibrary.DisplayName, out stCandName, out candRange, out stCandCompany))
              {
                if (string.Equals(stName, stCandName, StringComparison.OrdinalIgnoreCase)
                  && string.Equals(stCompany, stCandCompany, StringComparison.OrdinalIgnoreCase)
                  && (candRange is ExactVersion)
                  && !AreVersionsEqual(range, candRange)
                )
                {
                  candidates.Add(((ExactVersion)candRange).ToVersion());
                }
              }
            }
            catch
            {
            }
          }
        }

        // If the display did not parse, the title and company hold whatever ParseDisplayName left,
        // and OtherVersions is empty.
        actions.Title = stName;
        actions.Company = stCompany;
        actions.OtherVersions = candidates.ToArray();
        // An ascending sort followed by a reverse lists the newest versions first.
        Array.Sort(actions.OtherVersions);
        Array.Reverse(actions.OtherVersions);
      }
      else
      {
        actions.Candidates = Common.FindNewestCandidatesForPlaceholder(this.Name);
      }

      return actions;
    }

    public void ResetRedirection()
    {
      CurrentRedirection = null;
      Model.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
    }

    public void SetRedirection(string displayName)
    {
      // Null is set only through ResetRedirection.
      if (displayName == null)
        throw new ArgumentNullException("displayName");

      CurrentRedirection = displayName;
      Model.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
    }

    public string GetResolutionInfoText()
    {
      // Without a redirection, the library's own explanation is shown. With one, the text depends
      // on whether an unredirected resolution exists.
      if (CurrentRedirection == null)
        return this.ResolutionInfo;
      
      // CurrentRedirection != null
      if (ResolutionWithoutRedirection == null)
        return Strings.ResolutionInfoUser;
      else
        return Strings.ResolutionInfoRedirection;
    }

    private static bool AreVersionsEqual(AbstractVersion v1, AbstractVersion v2)
    {
      if (v1 == null)
        return v2 == null;
      if (v2 == null)
        return false;

      // Different version kinds never compare equal.
      if (v1.GetType() != v2.GetType())
        return false;

      if (v1 is ExactVersion)
        return ((ExactVersion)v1).ToVersion() == ((ExactVersion)v2).ToVersion();

      // Two non-exact versions of the same kind count as equal without comparing their ranges.
      return true;
    }
  }
}
