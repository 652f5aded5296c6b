/*
 * Cycles through three boolean states, each held for Time minutes, while a timer runs on a pool
 * thread. StartTimer turns Time into a period in milliseconds, starts the stopwatch of the shared
 * WorksDeviceSost3OnOff, and passes that object to a System.Threading.Timer that calls TimeCount
 * at once and then every 100 ms. TimeCount sets state 1 when no flag is on, and at each period end
 * it restarts the stopwatch and shifts the flags along. StopTimer replaces the object and disposes
 * the timer.
 */
using System;

using System.Threading;

namespace RybFermaProcessServer
{
    public class WorksDeviceSost3 : IDisposable
    {
        public int Time = 20;
        public bool IsStartTimer = false;
        WorksDeviceSost3OnOff _WorksDevices = new WorksDeviceSost3OnOff();

        public WorksDeviceSost3()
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
        public bool WorkProcess_Sost3
        {
            get
            {
                return _WorksDevices.SostOn3;
            }
        }
        public void StartTimer()
        {
            IsStartTimer = true;
            // Uses the same conversion as the two-state class: Time = 20 gives 1,200,000 ms for
            // each state.
            _WorksDevices.WorksProcess_On = Time * 60 * 1000;
            _WorksDevices.SostOn1 = false;
            _WorksDevices.SostOn2 = false;
            _WorksDevices.WorksTimer.Start();
            _timerWorks = new System.Threading.Timer(new TimerCallback(TimeCount), _WorksDevices, 0, 100);
        }
        public void StopTimer()
        {
            IsStartTimer = false;
            _WorksDevices.SostOn1 = false;
            _WorksDevices.SostOn2 = false;
            _WorksDevices = new WorksDeviceSost3OnOff();
            if (_timerWorks != null) _timerWorks.Dispose();
            _timerWorks = null;
        }
        /// <summary>
        /// This method is static, so it works only on the object passed in as timer state, never on
        /// the _WorksDevices field itself.
        /// </summary>
        private static void TimeCount(object obj)
        {
            if (obj != null)
            {
                // Starts the rotation at state 1 when none of the three flags is set. The check
                // runs on every tick, not only on the first one.
                if (!((WorksDeviceSost3OnOff)obj).SostOn1 && !((WorksDeviceSost3OnOff)obj).SostOn2 && !((WorksDeviceSost3OnOff)obj).SostOn3)
                {
                    ((WorksDeviceSost3OnOff)obj).SostOn1 = true;
                    ((WorksDeviceSost3OnOff)obj).SostOn2 = false;
                    ((WorksDeviceSost3OnOff)obj).SostOn3 = false;
                }

                long elapsedMs = ((WorksDeviceSost3OnOff)obj).WorksTimer.ElapsedMilliseconds;
                int workOn = ((WorksDeviceSost3OnOff)obj).WorksProcess_On;
                // With one flag set, the shift moves it on one place. A full cycle through all
                // three states takes 3 * Time minutes, which is 60 minutes at the default of 20.
                if (elapsedMs >= workOn)
                {
                    ((WorksDeviceSost3OnOff)obj).WorksTimer.Restart();
                    // The state moves on at the end of every period: 1 to 2, 2 to 3, 3 to 1.
                    bool sost3 = ((WorksDeviceSost3OnOff)obj).SostOn3;
                    ((WorksDeviceSost3OnOff)obj).SostOn3 = ((WorksDeviceSost3OnOff)obj).SostOn2;
                    ((WorksDeviceSost3OnOff)obj).SostOn2 = ((WorksDeviceSost3OnOff)obj).SostOn1;
                    ((WorksDeviceSost3OnOff)obj).SostOn1 = sost3;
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
