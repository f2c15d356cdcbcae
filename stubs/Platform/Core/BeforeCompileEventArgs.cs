// Stand-in for the platform (declared from what its callers use): the arguments of the event
// before a compile, which gather the messages that the handlers add for the compile to show.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core
{
    public class BeforeCompileEventArgs : PELTELOR.ElreVia.Core.LanguageModel.CompileEventArgs
    {
        private readonly List<object> _liMessages = new List<object>();

        public void AddMessage(object msg)
        {
            _liMessages.Add(msg);
        }

        /// <summary>
        /// The messages the handlers added, in order.
        /// </summary>
        public IList<object> Messages
        {
            get { return _liMessages; }
        }
    }
}
