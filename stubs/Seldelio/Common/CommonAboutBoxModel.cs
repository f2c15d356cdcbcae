// Stand-in for Seldelio.Common.CommonAboutBoxModel (the drive maker's library): what the about box
// shows: the application, its details and a line per component.
using System.Collections.Generic;

namespace Seldelio.Common
{
    public class CommonAboutBoxModel
    {
        public CommonAboutBoxModel()
        {
            Components = new List<stringPair>();
        }

        public string ApplicationName { get; set; }

        public string ApplicationDetails { get; set; }

        public List<stringPair> Components { get; private set; }
    }
}
