/*
 * Builds a single-column tree-table model that lists visualization nodes matching a search text.
 * The constructor walks the navigator tree once and keeps every visualization node as a
 * FrameSelVisuNodeNavigator. Find then clears the roots and rebuilds them in up to three groups,
 * each sorted by lowercase name: names starting with the text, names containing it, and nodes
 * having a parameter whose type equals it. When a precompile context is given, the search text and
 * the parameter types are normalized through FrameArgumentTypeMatcher before they are compared.
 */
#region Using directives

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualEditor.VisuNavigator;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualObject;

using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections.Generic;
#endregion

namespace PELTELOR.ElreVia.VisualEditor.Frameselection
{
	internal class FindVisuModel : AbstractTreeTableModel
	{
    private readonly LList<FrameSelVisuNodeNavigator> _allVisuNodes = new LList<FrameSelVisuNodeNavigator>();
    /// <summary>
    /// Caches each original parameter type string with its lowercase, normalized form; keys are
    /// compared ignoring case.
    /// </summary>
    private readonly Dictionary<string, string> _dictComparisonType = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

    private string _findWhat;
    private readonly FrameArgumentTypeMatcher _optTypeHelper;
    private readonly FindVisuFlags _flags;

    internal FindVisuModel (IEnumerable<IVisuNavigatorNode> nodes, FindVisuFlags flags, IPreCompileContext comcon)
		{
			// The renderer reads _findWhat through a closure, so it sees the text of the latest
			// Find call.
			UnderlyingModel.AddColumn (string.Empty, HorizontalAlignment.Left, new VisuNodeRenderer (() => {return _findWhat;}), TextBoxTreeTableViewEditor.TextBox, false);
      
      _allVisuNodes = VisuNodesOnly (nodes);
      _flags = flags;
      if (comcon != null)
        _optTypeHelper = new FrameArgumentTypeMatcher (comcon);
		}
  
    internal void Find (string substring)
    {
      Debug.Assert (substring != null);

      UnderlyingModel.ClearRootNodes();

      _findWhat = substring;

      // The roots are already cleared, so a blank or whitespace-only search leaves the view empty.
      if (_findWhat.Trim().Length == 0)
        return;

      // Lowercased so it can be compared with LowerCaseName and with the lowercase values from
      // GetComparisonType.
      string adjustedSubstring = GetAdjustedSearchString().ToLowerInvariant();
                  
      LList<FrameSelVisuNodeNavigator> exactMatches = new LList<FrameSelVisuNodeNavigator>();
      LList<FrameSelVisuNodeNavigator> inexactMatches = new LList<FrameSelVisuNodeNavigator>();
      LList<FrameSelVisuNodeNavigator> typeMatches = new LList<FrameSelVisuNodeNavigator>();
      foreach (FrameSelVisuNodeNavigator navigator in _allVisuNodes)
      {
        // The else-if chain puts each node in at most one group: searching "mot" puts "motor" in
        // exactMatches and "bigmotor" in inexactMatches, and neither is checked by type.
        if (HasFlag (FindVisuFlags.ByVisuName) && navigator.LowerCaseName.StartsWith (adjustedSubstring))
           exactMatches.Add (navigator);
        else if (HasFlag (FindVisuFlags.ByVisuName) && navigator.LowerCaseName.IndexOf (adjustedSubstring) >= 0)
          inexactMatches.Add (navigator);
        else if (HasFlag (FindVisuFlags.ByTypeOrInstance))
        {
          // The break stops after the first matching parameter, so a node is added only once.
          foreach (IVisualInterfaceVariable parameterVariable in navigator.ParameterVars)
            if (GetComparisonType (parameterVariable.Type) == adjustedSubstring)
            {
              typeMatches.Add (navigator);
              break;
            }
        }
      }
      
      // The call order sets the display order: prefix hits first, then substring hits, then type
      // hits.
      AddNodesForMatches (exactMatches);
      AddNodesForMatches (inexactMatches);
      AddNodesForMatches (typeMatches);
    }

    private string GetComparisonType (string orgType)
    {
      Debug.Assert (orgType != null);
      string result;
      if (!_dictComparisonType.TryGetValue (orgType, out result))
      {
        result = orgType;
        if (_optTypeHelper != null)
        {
          IType typeType = _optTypeHelper.GetTypeOfTypeString (orgType);
          if (typeType != null)
            result = _optTypeHelper.NormalizeType (typeType);
        }
  
        result = result.ToLowerInvariant();
        // Type strings that differ only in case share one entry, computed from whichever spelling
        // was seen first.
        _dictComparisonType.Add (orgType, result);
      }

      Debug.Assert (result != null);
      return result;
    }

    private bool HasFlag (FindVisuFlags flag)
    {
      // True only if every bit of the given flag is set.
      return (_flags & flag) == flag;
    }

    private string GetAdjustedSearchString()
    {
      if (_optTypeHelper != null)
      {
        // Falls back to the raw text when there is no context or the text does not resolve to a
        // type.
        IType typeType = _optTypeHelper.GetTypeOfTypeStringOrInstancePath(_findWhat);
        if (typeType != null)
          return _optTypeHelper.NormalizeType(typeType);
      }
      return _findWhat;
    }

    private void AddNodesForMatches (LList<FrameSelVisuNodeNavigator> matches)
    {
      matches.Sort (delegate (FrameSelVisuNodeNavigator left, FrameSelVisuNodeNavigator right)
      {
        return string.Compare (left.LowerCaseName, right.LowerCaseName);
      });

      foreach (FrameSelVisuNodeNavigator nav in matches)
      {      
        UnderlyingModel.AddRootNode (nav);
      }
    }

    private LList<FrameSelVisuNodeNavigator> VisuNodesOnly (IEnumerable<IVisuNavigatorNode> nodes)
    {
      LList<FrameSelVisuNodeNavigator> result = new LList<FrameSelVisuNodeNavigator>();
      CollectVisuNodes (nodes, result); 
      return result;
    }

    private void CollectVisuNodes (IEnumerable<IVisuNavigatorNode> nodes, LList<FrameSelVisuNodeNavigator> result)
    {
      Debug.Assert (nodes != null);
      Debug.Assert (result != null);
            
      // The recursion enters every node's children, not only visualizations, so nested
      // visualizations are also found.
      foreach (IVisuNavigatorNode node in nodes)
      {
        IVisuNavigatorVisuNode visu = node as IVisuNavigatorVisuNode;
        if (visu != null)
          result.Add (new FrameSelVisuNodeNavigator (visu, this));
        // find recursiv inner visualizations 
        CollectVisuNodes (node.Children, result);
      }
    }
  }
}
