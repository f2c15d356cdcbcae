/*
 * Supplies the message category shown as "Cam" with no icon, through one shared instance.
 */
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Components;
using System.Drawing;

namespace PELTELOR.ElreVia.CAMObject
{
    [TypeGuid("{DE128929-86DD-4c5e-82C8-09AA2F3D8ABE}")]
    public class CAMMessageCategory : IMessageCategory
    {
        static CAMMessageCategory s_instance;

        public static CAMMessageCategory Instance
        {
            get
            {
                // Built on the first read of Instance and returned unchanged on every later read.
                if (s_instance == null)
                    s_instance = new CAMMessageCategory();
                return s_instance;
            }
        }
        
        public string Text
        {
            get { return "Cam"; }
        }

        public Icon Icon
        {
            get { return null; }
        }
    }
}
