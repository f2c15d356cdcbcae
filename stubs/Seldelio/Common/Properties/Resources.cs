// Stand-in for Seldelio.Common.Properties.Resources (the drive maker's library): its pictures, blank
// placeholders of the right kind.
using System.Drawing;

namespace Seldelio.Common.Properties
{
    public static class Resources
    {
        public static Icon PC_Black
        {
            get { return new Icon(SystemIcons.Application, 32, 32); }
        }

        public static Icon PC_Black16
        {
            get { return new Icon(SystemIcons.Application, 16, 16); }
        }
    }
}
