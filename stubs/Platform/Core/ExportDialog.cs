// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public class ExportDialog
    {
        public ExportDialog()
        {
        }
        public string ProfileName { get; set; }

        public Profile Profile { get; set; }

        public bool OneFilePerSubtree { get; set; }

        public ICollection<ISVNode> SelectedSVNodes { get; set; }

        public DialogResult ShowDialog(object frameForm)
        {
            throw new NotImplementedException();
        }
    }
}
