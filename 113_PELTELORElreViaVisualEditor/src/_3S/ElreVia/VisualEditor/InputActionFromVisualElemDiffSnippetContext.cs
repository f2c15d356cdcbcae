using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ProjectCompare;



namespace PELTELOR.ElreVia.VisualEditor {
  /// <summary>
  /// A type of snippet context that contains the input action that produced the snippet.
  /// </summary>
  public class InputActionFromVisualElemDiffSnippetContext : IInputActionFromVisualElemDiffSnippetContext, IDiffGenericSnippetContext {
    #region Constructors and Methods
    /// 	<summary>
    /// 	Initializes a new instance of InputActionFromVisualElemDiffSnippetContext.
    /// 	</summary>
    public InputActionFromVisualElemDiffSnippetContext(int elementId, int eventNr, int actionNr) {
      _elementId = elementId;
      _eventNr = eventNr;
      _actionNr = actionNr;
    }
    #endregion

    #region Properties
    public int ElementId {
      get { return _elementId; }
    }

    public int EventNr {
      get { return _eventNr; }
    }

    public int ActionNr {
      get { return _actionNr; }
    }
    #endregion

    #region Data members
    private int _elementId;
    private int _eventNr;
    private int _actionNr;
    #endregion
  }
}
