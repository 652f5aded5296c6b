/*
 * Alternates two boolean states, each held for Time minutes, while a timer runs. StartTimer turns
 * Time into milliseconds, clears both flags, starts the stopwatch of the shared
 * WorksDeviceSost2OnOff, and hands that object to a System.Threading.Timer that calls TimeCount at
 * once and then every 100 ms. TimeCount turns state 1 on first and flips both flags each time the
 * stopwatch reaches the period. StopTimer swaps in a fresh object and disposes the timer, so a
 * later StartTimer begins again from state 1.
 */
using System;
using System.Threading;

namespace RybFermaProcessServer
{
    public class WorksDeviceSost2 : IDisposable
    {
        /// <summary>
        /// Length of each state in minutes. Only StartTimer reads it, so a change takes effect at
        /// the next start.
        /// </summary>
        public int Time = 20;
        public bool IsStartTimer = false;
        WorksDeviceSost2OnOff _WorksDevices = new WorksDeviceSost2OnOff();

        public WorksDeviceSost2()
        {
            Time = 20;
        }
        public bool WorkProcess_Sost1
        {
            get
            {
                return _WorksDevices.SostOn1;
            }
        }
        public bool WorkProcess_Sost2
        {
            get
            {
                return _WorksDevices.SostOn2;
            }
        }
        public void StartTimer()
        {
            IsStartTimer = true;
            // Example: Time = 20 gives 20 * 60 * 1000 = 1,200,000 ms per state.
            _WorksDevices.WorksProcess_On = Time * 60 * 1000;
            _WorksDevices.SostOn1 = false;
            _WorksDevices.SostOn2 = false;
            _WorksDevices.WorksTimer.Start();
            _timerWorks = new System.Threading.Timer(new TimerCallback(TimeCount), _WorksDevices, 0, 100);
        }
        /// <summary>
        /// Replacing _WorksDevices changes what the properties report. The timer is disposed, so
        /// no callback goes on updating the object it was created with.
        /// </summary>
        public void StopTimer()
        {
            IsStartTimer = false;
            _WorksDevices.SostOn1 = false;
            _WorksDevices.SostOn2 = false;
            _WorksDevices = new WorksDeviceSost2OnOff();
            if (_timerWorks != null) _timerWorks.Dispose();
            _timerWorks = null;
        }

        private static void TimeCount(object obj)
        {
            if (obj != null)
            {
                // Both flags are false right after StartTimer, so the first tick makes state 1 the
                // starting state.
                if (!((WorksDeviceSost2OnOff)obj).SostOn1 && !((WorksDeviceSost2OnOff)obj).SostOn2)
                {
                    ((WorksDeviceSost2OnOff)obj).SostOn1 = true;
                    ((WorksDeviceSost2OnOff)obj).SostOn2 = false;
                }

                long elapsedMs = ((WorksDeviceSost2OnOff)obj).WorksTimer.ElapsedMilliseconds;
                int workOn = ((WorksDeviceSost2OnOff)obj).WorksProcess_On;
                if (elapsedMs >= workOn)
                {
                    ((WorksDeviceSost2OnOff)obj).WorksTimer.Restart();
                    // Flipping both flags turns (true, false) into (false, true) and back again,
                    // so once started, one of the two flags is on at a time.
                    if (((WorksDeviceSost2OnOff)obj).SostOn1) ((WorksDeviceSost2OnOff)obj).SostOn1 = false; else ((WorksDeviceSost2OnOff)obj).SostOn1 = true;
                    if (((WorksDeviceSost2OnOff)obj).SostOn2) ((WorksDeviceSost2OnOff)obj).SostOn2 = false; else ((WorksDeviceSost2OnOff)obj).SostOn2 = true;
                }
            }
        }
        private System.Threading.Timer _timerWorks = null;
        #region Члены IDisposable
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_timerWorks != null) _timerWorks.Dispose();
            }
            if (_timerWorks != null) _timerWorks = null;

        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
