namespace PELTELOR.ElreVia.VisualEditor.Frameselection
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Resources;
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.VisualEditor;

    using System.Diagnostics;

    using PELTELOR.ElreVia.VisualObject;
    using PELTELOR.ElreVia.VisualElem;
    using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.Controls;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.LanguageModelUtilities;

    internal class SelectedVisusModel : AbstractTreeTableModel
    {
        private readonly IVisualObjectSearchAlgorithms3 _searchAlgos;

        internal SelectedVisusModel(int projectHandle, Guid objectGuidContext, IEnumerable<IVisualFrameReference> referencedVisus, IVisualObjectSearchAlgorithms3 searchAlgos)
        {
            Debug.Assert(searchAlgos != null, "searchAlgos != null");

            _searchAlgos = searchAlgos;

            UnderlyingModel.AddColumn(string.Empty, HorizontalAlignment.Left, new VisuNavigator.VisuNodeRenderer(), TextBoxTreeTableViewEditor.TextBox, false);
            Fill(projectHandle, objectGuidContext, referencedVisus);
        }

        internal void InsertNode(FrameSelVisuNodeBase visuNode, int index)
        {
            Debug.Assert(visuNode != null, "visuNode != null");

            UnderlyingModel.InsertRootNode(index, visuNode);
        }

        internal FrameSelVisuNodeBase RemoveNodeAt(int index)
        {
            var result = (FrameSelVisuNodeBase)(Sentinel.GetChild(index));
            UnderlyingModel.RemoveRootNode(index);
            return result;
        }


        private void Fill(int projectHandle, Guid objectGuidContext, IEnumerable<IVisualFrameReference> referencedVisus)
        {
            Debug.Assert(referencedVisus != null, "referencedVisus != null");

            int moID = 0; Guid objectGuidRT = Guid.Empty;
            foreach (var vfr in referencedVisus)
            {
                string visuDisplayName, visuNameSpace;
                SplitPath(vfr.ReferencedVisualization, out visuDisplayName, out visuNameSpace);
                if (_searchAlgos.FindVisualization(vfr.ReferencedVisualization, projectHandle, objectGuidContext, ref moID, ref objectGuidRT))
                {
                    UnderlyingModel.AddRootNode(new FrameSelVisuNodeMetaObjectStubWithParamterInfo(moID, objectGuidRT, visuNameSpace, vfr, this));
                }
                else
                {
                    UnderlyingModel.AddRootNode(new FrameSelVisuNodeNotAvailable(visuDisplayName, visuNameSpace, this));
                }
            }
        }
        private static void SplitPath(string path, out string name, out string nameSpace)
        {
            Debug.Assert(path != null, "path != null");

            string[] tokens = path.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);

            Debug.Assert(tokens != null && tokens.Length > 0, "tokens != null && tokens.Length > 0");

            name = tokens[tokens.Length - 1];
            if (tokens.Length > 1)
            {
                string[] ns = new string[tokens.Length - 1];
                Array.Copy(tokens, 0, ns, 0, tokens.Length - 1);
                nameSpace = string.Join(".", ns);
            }
            else
            {
                nameSpace = string.Empty;
            }
        }
    }

    internal class FrameSelVisuNodeNotAvailable : FrameSelVisuNodeBase
    {
        internal FrameSelVisuNodeNotAvailable(string name, string nameSpace, AbstractTreeTableModel model)
            : base(name, nameSpace, model)
        { }

        internal override Image Image
        {
            get { return Icons.VisuIconSmallAsImage; }
        }

        protected override Color TextColor
        {
            get { return Color.Red; }
        }
    }
}
