using System;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
	/// <summary>
	/// This class is a TreeTableModel providing the placeholder manager's data.
  /// (Second version.)
	/// </summary>
  internal class PlaceholderModel2 : AbstractTreeTableModel
	{
		/// <summary>
		/// Create a new model filled with the placeholders of the library manager.
		/// </summary>
		public PlaceholderModel2(ILibManObject5 lmo)
		{
      if (lmo == null)
        throw new ArgumentNullException("lmo");

      // Column order must match PlaceholderNode2.GetValue: 0 name, 1 library, 2 info.
      UnderlyingModel.AddColumn(Strings.ColumnName, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
      UnderlyingModel.AddColumn(Strings.ColumnLibrary, HorizontalAlignment.Left, PlaceholderNode2Renderer.Singleton, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(Strings.ColumnInfo, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);

			// Create a node for each placeholder.
      ILibManItem[] libs = lmo.GetAllLibraries(true);
			Debug.Assert(libs != null);
      foreach (ILibManItem lib in libs)
      {
        // Only placeholder items get a row; other libraries are ignored.
        IPlaceholderLibManItem4 plm = lib as IPlaceholderLibManItem4;
        if (plm != null)
        {
          // The stored redirection becomes both the initial and the current value of the node, so
          // Changed starts false.
          string redirection = lmo.PlaceholderRedirection.GetRedirectedPlaceholderResolution(plm.PlaceholderName);
          // With simplified library handling, a placeholder is listed only when it has no
          // effective resolution of its own. Otherwise every placeholder is listed.
          if (!Common.EnableSimplifiedLibraryHandling || plm.EffectiveResolutionIgnoreRedirection == null)
          {
            PlaceholderNode2 node = new PlaceholderNode2(
              this,
              plm.PlaceholderName,
              redirection,
              plm.EffectiveResolutionIgnoreRedirection,
              plm.ResolutionInfo,
              ExtendedLibManItemAttributes.CreateFromItem(plm).Optional
            );
            UnderlyingModel.AddRootNode(node);
          }
        }
      }

			// Sort the root nodes alphabetically.
      UnderlyingModel.Sort(null, true, PlaceholderNodeComparer.Singleton);
		}
	}
}
