// Stand-in for the platform's controls library: keeps the placement of a dialog under its key for
// the time the program runs, so the next opening of that dialog takes it again.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Common
{
    public class DialogHelper
    {
        static readonly Dictionary<Guid, Rectangle> s_states = new Dictionary<Guid, Rectangle>();

        public static void RestoreStateWithPosition(object fse, Guid dialogGuid)
        {
            Form form = fse as Form;
            Rectangle bounds;
            if (form != null && s_states.TryGetValue(dialogGuid, out bounds))
            {
                form.StartPosition = FormStartPosition.Manual;
                form.Bounds = bounds;
            }
        }

        public static void StoreState(object fse, Guid dialogGuid)
        {
            Form form = fse as Form;
            if (form != null)
                s_states[dialogGuid] = form.Bounds;
        }
    }
}
