using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// Helper class to prevent key auto repeat to enforee an interval bewtween repeated key down messages
    /// </summary>
    class PreventKeyDownRepeatHelper
    {
        private Keys _currentlyDownKey = Keys.None;
        private bool _bNewlyDown = false;
        private int _TicksKeyDown = 0;

        /// <summary>
        /// Check if the a key down message for the given key is to be considerd as repeated
        /// </summary>
        /// <param name="key">Key which is processed</param>
        /// <returns>key down for the given value is valid (not to be considerd a repeating key)</returns>
        public bool IsValidKeyDown(Keys key)
        {
            // Filters out auto-repeat: the first press passes, repeats inside the initial delay
            // are dropped, then repeats pass at most about every 300 ms.
            bool bValid = false;

            if (key != _currentlyDownKey)
            {   //if we encounter a different key since last key down, the repeated behaivor is surely not there
                _currentlyDownKey = key;
                _bNewlyDown = true;
                bValid = true;
            }
            else if (_bNewlyDown)
            {   //if the key is down for more than x seconds, we will start eliminating repeated key downs
                //the key repeat delay is not accessible, so we will just use some standard value multiplied by the keys delay
                if (Environment.TickCount - _TicksKeyDown > 230 * (SystemInformation.KeyboardDelay + 1))
                {
                    _bNewlyDown = false;
                    // Even the press that ends the initial delay is rejected; repeats only start
                    // passing on later messages.
                    bValid = false;
                }
                else
                {   //key down needs to be ignored
                    bValid = false;
                }
            }
            else
            {   //this is a repeated down message
                // Measured from the last accepted key-down message.
                if (Environment.TickCount - _TicksKeyDown > 300)
                    bValid = true;
            }

            // Updated only when a key down is accepted.
            if (bValid)
                _TicksKeyDown = Environment.TickCount;

            return bValid;
        }

        public void NotifyKeyUp(Keys key)
            {
                // Only releasing the tracked key resets it, so the same key pressed again counts
                // as a new press.
                if (key == _currentlyDownKey)
                {
                    _currentlyDownKey = Keys.None;
                    _bNewlyDown = false;
                }
            }
    }

}
