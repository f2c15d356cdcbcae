/*
 * Collects online-mode handlers and passes a single online/offline switch to each of them, in the
 * order they were added.
 */
namespace CodeBaseUI.OnlineMode
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    public class OnlineControlsManager
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OnlineControlsManager" /> class.
        /// </summary>
        public OnlineControlsManager()
        {
        }

        /// <summary>
        /// Builds a new array of each handler's control on every read, so callers get a snapshot in
        /// registration order.
        /// </summary>
        public Control[] Controls
        {
            get
            {
                var controls = _handlers.Select(h => h.Control).ToArray();
                return controls;
            }
        }

        /// <summary>
        /// Holds the online control handlers.
        /// </summary>
        private List<IOnlineControlHandler> _handlers = new List<IOnlineControlHandler>();

        /// <summary>
        /// Duplicates are not checked, so a handler added twice is updated twice.
        /// </summary>
        public void AddHandler(IOnlineControlHandler handler)
        {
            _handlers.Add(handler);
        }

        public void UpdateOnlineMode(bool isOnline)
        {
            foreach (var control in this._handlers)
            {
                control.UpdateOnlineMode(isOnline);
            }
        }
    }
}
