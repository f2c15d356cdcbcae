/*
 * Turns progress calls into a throttled status message. NextTask starts a task and resets the
 * completed count, and the TaskProgress overloads record the current item and add to the count;
 * each of them then goes through PumpMessages. At most once per 50 ms, PumpMessages builds
 * ProgressMessage, lets pending Windows Forms messages run and raises CallbackEvent.
 */
using EvreZo.Inverter.BrilaVia.Interfaces;
using PELTELOR.ElreVia.Core;
using System;
using System.Windows.Forms;

namespace EvreZo.Inverter.BrilaVia.Model.Managers
{
    public class StatusProgressCallback : IProgressCallback, IProgressCallbackNotifyEvents
    {
        private long _nLastPumpMessagesTick;
        private string stTask;
        private int nItemsCompleted;
        private int nItemsTotal;
        private string stItemsUnit;
        private string stItem;
        public event EventHandler CallbackEvent;
        public event EventHandler CompletedEvent;

        #region contructor
        internal StatusProgressCallback()
        {
        }
        #endregion

        #region IProgressCallback Members

        /// <summary>
        /// Aborting is never offered; the setter ignores its value.
        /// </summary>
        public bool Abortable
        {
            get { return false; }
            set { }
        }

        public bool Aborting => false;

        public string ProgressMessage { get; private set; }

        public int ItemsTotal => nItemsTotal;

        public int ItemsCompleted => nItemsCompleted;

        public void Finish()
        {
        }

        public void NextTask( string stTask, int nItemsTotal, string stItemsUnit )
        {
            this.stTask = stTask;
            this.nItemsTotal = nItemsTotal;
            this.stItemsUnit = stItemsUnit;
            nItemsCompleted = 0;
            PumpMessages();
        }

        private void PumpMessages()
        {
            // 500000 ticks of 100 ns make 50 ms. The first call always passes because the last
            // tick starts at zero, and calls inside the window update state without refreshing the
            // message.
            if ( DateTime.Now.Ticks - _nLastPumpMessagesTick > 500000 )
            {
                _nLastPumpMessagesTick = DateTime.Now.Ticks;
                // With a unit set, the message is the task followed by the item, e.g. Download
                // block3; without one it reads Task: Download.
                if ( stItemsUnit != null )
                {
                    ProgressMessage = String.Format( "{0} {1}", stTask, stItem );
                }
                else
                    ProgressMessage = "Task: " + stTask;
                try
                {
                    System.Windows.Forms.Application.DoEvents();
                }
                catch { }
                CallbackEvent?.Invoke(this,new EventArgs());
            }
        }

        public void TaskProgress( string stItem )
        {
            this.stItem = stItem;
            PumpMessages();
        }

        public void TaskProgress( string stItem, int nItemsCompletedIncrement )
        {
            this.stItem = stItem;
            nItemsCompleted += nItemsCompletedIncrement;
            PumpMessages();
        }

        #endregion
    }
}
