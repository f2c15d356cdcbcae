using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.DataSourceObject
{
	/// <summary>
	/// Node for visualization for call tree
	/// </summary>
	public class VisuVisualCallTreeNode : BasicVisualCallTreeNode
	{
		/// <summary>
		/// Creates a visualization node.
		/// </summary>
		/// <param name="stName">The name of the node (and the visual)</param>
		public VisuVisualCallTreeNode(string stName)
			: base(stName)
		{ }

		/// <summary>
		/// <see cref="PELTELOR.ElreVia.DataSourceObject.BasicVisualCallTreeNode.Update"/>
		/// </summary>
		public override void Update(IDataSourceSelection[] dataSourceSelections)
		{
			base.Update(dataSourceSelections);
		}

		/// <summary>
		/// <see cref="PELTELOR.ElreVia.DataSourceObject.BasicVisualCallTreeNode.UpdateReplacementPath"/>
		/// </summary>
		public override void UpdateReplacementPath(ref string stVisu, ref string stName, ref string stReplacement)
		{
			// The visualization path from CreatePath replaces the caller's stVisu for the base
			// call; the caller's stVisu is never changed, while stName and stReplacement may be.
			string stTmpVisu = CreatePath();
			base.UpdateReplacementPath(ref stTmpVisu, ref stName, ref stReplacement);
		}
	}
}
