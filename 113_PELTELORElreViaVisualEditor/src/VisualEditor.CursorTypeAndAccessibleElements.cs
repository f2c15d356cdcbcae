/*
 * Defines the editor's cursor kinds and lists the installed element types behind the current
 * selection. GetAccessibleElements is a lazy iterator: it walks the selected elements when
 * enumerated and yields one identification per distinct type name that the repository knows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.ToolBox;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.VisualEditor
{
  public partial class VisualEditor : UserControl, IVisualEditor3, IHasOnlineMode2
  {
    public enum CursorType 
		{
			ARROW,
			HAND,
			MOVE,
			MODIFY,
			EDIT,
			LEFT,
			RIGHT,
			UP,
			DOWN
		}
    private delegate void VoidDelegate();

    private IEnumerable<IVisualElementIdentification> GetAccessibleElements()
    {
		// Type names are compared ignoring case, so "Rect" and "rect" count as one type and are
		// looked up once.
		HashSet<string> aelements = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
      foreach (IVisualElem elem in this.CurrentVisualElemList.SelectedElements)
      {
			if (aelements.Contains(elem.TypeName))
				continue;
          aelements.Add (elem.TypeName);
        IVisualElementIdentification eltype = Common.VisualElementRepository.FindInstalledElement(elem.TypeName);

        // Names the repository does not find are skipped and yield nothing.
        if (eltype != null)
          yield return eltype;
      }            
    }            
  }
}
