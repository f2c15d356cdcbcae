// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.Core.Controls
{
    public class ExtMDeclMetadataEditor : Control
    {
        public ExtMDeclMetadataEditor()
        {
        }
        public string Name { get; set; }

        public Size MinimumSize { get; set; }

        public void ClearErrors()
        {
            throw new NotImplementedException();
        }

        public void SetErrors(IList<IMsg> messages)
        {
            throw new NotImplementedException();
        }
    }
}
