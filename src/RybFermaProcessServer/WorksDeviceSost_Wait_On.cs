/*
 * Switches a flag on for the last WorkProcess_On seconds of each repeating cycle of
 * WorkProcess_Wait minutes, and can pause that switching. StartTimer converts both durations to
 * milliseconds, stores them in a WorksDeviceSostOnOff and starts its stopwatch. It then hands that
 * object to a System.Threading.Timer that calls TimeCount at once and then every 100 ms. Pause and
 * StartOfPause set IsPause on that same object, which TimeCount checks on every tick. StopTimer
 * swaps in a fresh object, which also clears the pause, and disposes the timer.
 */
using System;

using System.Threading;

namespace RybFermaProcessServer
{
    public class WorksDeviceSost_Wait_On : IDisposable
    {
        WorksDeviceSostOnOff _WorksDevices;
        #region Статус

        public bool WorkProcess_Sost
        {
            get
            {
                return _WorksDevices.SostOn;
            }
        }
        #endregion
        /// <summary>
        /// Cycle length in minutes, while WorkProcess_On below is in seconds. StartTimer is the
        /// only place that reads either value.
        /// </summary>
        public int WorkProcess_Wait = 0;
        public int WorkProcess_On = 0;

        private System.Threading.Timer _timerWorks = null;

        public bool IsStartTimer = false;

        public WorksDeviceSost_Wait_On()
        {
            WorkProcess_Wait = 0;
            WorkProcess_On = 0;

            _WorksDevices = new WorksDeviceSostOnOff();
        }
        public void StartTimer()
        {
            IsStartTimer = true;
            _WorksDevices.SostOn = false;
            // Example: Wait = 10 and On = 30 give a cycle of 600,000 ms, with the flag on from
            // 570,000 ms to the end of the cycle.
            _WorksDevices.WorksProcess_Wait = WorkProcess_Wait * 60 * 1000;
            _WorksDevices.WorksProcess_On = WorkProcess_On * 1000;
            // Any pause set before StartTimer is cleared here.
            _WorksDevices.IsPause = false;
            _WorksDevices.WorksTimer.Start();
            _timerWorks = new System.Threading.Timer(new TimerCallback(TimeCount), _WorksDevices, 0, 100);
        }

        public void StopTimer()
        {
            IsStartTimer = false;
            _WorksDevices = new WorksDeviceSostOnOff();
            _WorksDevices.SostOn = false;
            if (_timerWorks != null) _timerWorks.Dispose();
            _timerWorks = null;
        }

        #region Пауза
        public bool IsPause
        {
            get
            {
                if (_WorksDevices != null) return _WorksDevices.IsPause; else return false;
            }
        }
        public void Pause()
        {
            if (_WorksDevices != null) _WorksDevices.IsPause = true;
        }
        public void StartOfPause()
        {
            if (_WorksDevices != null) _WorksDevices.IsPause = false;
        }
        #endregion

        private static void TimeCount(object obj)
        {
            if (obj != null)
            {
                WorksDeviceSostOnOff o = (WorksDeviceSostOnOff)obj;
                // While paused nothing changes, but the stopwatch keeps running. After
                // StartOfPause, the elapsed time therefore includes the pause, and the flag keeps
                // the value it had when the pause began.
                if (!o.IsPause)
                {
                    long elapsedMs = o.WorksTimer.ElapsedMilliseconds;
                    int workWait = o.WorksProcess_Wait;
                    int workOn = o.WorksProcess_On;
                    // At or past the cycle end, the stopwatch restarts and the flag goes off. With
                    // WorkProcess_Wait = 0 this branch is taken on every tick, so the flag stays
                    // off.
                    if (elapsedMs >= workWait)
                    {
                        o.WorksTimer.Restart();
                        o.SostOn = false;
                    }
                    else
                    {
                        // If WorkProcess_On in seconds covers the whole cycle, workWait - workOn
                        // is zero or negative. The flag is then on for the whole cycle except the
                        // restart tick.
                        if (elapsedMs >= (workWait - workOn))
                        {
                            if (!o.SostOn) o.SostOn = true;
                        }
                        else
                        {
                            if (o.SostOn) o.SostOn = false;
                        }
                    }
                }
            }
        }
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
