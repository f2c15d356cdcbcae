// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public class AddTextListToEnumDialog
    {
        public AddTextListToEnumDialog(object name, Dictionary<string, IMetaObjectStub> dictTextLists)
        {
        }
        public IMetaObjectStub SelectedTextList { get; set; }

        public DialogResult ShowDialog()
        {
            throw new NotImplementedException();
        }
    }
}
