/*
 * Implements a progress callback whose methods ignore the task text and item counts. Each call
 * only keeps the WinForms message loop running through Application.DoEvents. Construction, task
 * changes, Finish, changes to Abortable and each query of Aborting pump at once. Per-item progress
 * calls pump only when enough time has passed since the last pump. Finished reports whether Finish
 * has been called.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;


namespace EvreZo.Inverter.BrilaVia.Models
{
    #region StatusBarProgressCallback

    internal class StatusBarProgressCallback : IProgressCallback2
    {
        #region Fields
        private bool _bFinished;
    
        private MainForm _form;
        private long _nLastPumpMessagesTick;
        private bool _bAbortable = true;
        #endregion

        public StatusBarProgressCallback(MainForm form)
        {
            if (form == null)
            {
                throw new ArgumentNullException("form");
            }
            _form = form;

            PumpMessages(true);
        }

        #region Public methods

        public void Finish()
        {
            PumpMessages(true);
            _bFinished = true;
        }

        public void NextTask(string stTask, int nItemsTotal, string stItemsUnit)
        {
            PumpMessages(true);
        }

        private void PumpMessages(bool bForce)
        {
            // 2,000,000 ticks of 100 ns each is 0.2 s. Unforced calls therefore pump at most about
            // five times a second, however often progress is reported.
            if (bForce || (DateTime.Now.Ticks - _nLastPumpMessagesTick > 2000000))
            {
                _nLastPumpMessagesTick = DateTime.Now.Ticks;
                Application.DoEvents();
            }
        }

        public void TaskProgress(string stItem)
        {
            TaskProgress(stItem, 1);
        }

        public void TaskProgress(string stItem, int nItemsCompletedIncrement)
        {
            PumpMessages(false);
        }

        public void TaskProgressAbsolute(string stItem, int nItemsCompleted)
        {
            PumpMessages(false);
        }
        #endregion

        #region Public properties

        public bool Abortable
        {
            get
            {
                return _bAbortable;
            }

            set
            {
                _bAbortable = value;
                PumpMessages(true);
            }
        }

        public bool Aborting
        {
            get
            {
                // Pumps so pending input is handled, then always answers false.
                PumpMessages(true);
           
                return false;
            }
        }

        public bool Finished
        {
            get
            {
                return _bFinished;
            }
        }

        #endregion
    }

    #endregion
}
