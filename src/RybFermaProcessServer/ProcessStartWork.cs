/*
 * Registers ID 10 with WorkData on start and unregisters it on stop, with a 100 ms timer running
 * between. Its ticks touch no devices: ErrorLoadID is cleared at the top of each tick before it is
 * tested. Start, stop and tick share one pattern: WorkOff holds timerLock while clearing the
 * timer, and each tick pauses the timer and resumes it only while it is still set.
 */
using System;
using System.Timers;
using System.Threading;
using RybFerma;
using IniFiles;
using RybFermaSensors;

namespace RybFermaProcessServer
{
    /// <summary>
    /// Initial tank filling mode. It has no devices or settings of its own: Init only marks it
    /// ready, and the service keeps NE and both hot water processes running beside it.
    /// </summary>
    public class ProcessStartWork
    {
        public int ID
        {
            get { return 10; }
        }

        protected string NameProcess
        {
            get { return "ProcessStartWork"; }
        }

        private bool isInit;
        private bool isProcessStart;
        private string appDir;
        private bool errorLoadID;

        protected bool IsInit
        {
            get { return isInit; }
            set { isInit = value; }
        }

        public bool IsProcessStart
        {
            get { return isProcessStart; }
            set { isProcessStart = value; }
        }

        public string AppDir
        {
            get { return appDir; }
            set { appDir = value; }
        }
        protected string DirNameProcessMess
        {
            get { return AppDir + "\\DataLog\\" + NameProcess + ".msg"; }
        }
        protected string DirNameProcessErr
        {
            get { return AppDir + "\\DataLog\\" + NameProcess + ".err"; }
        }

        protected bool ErrorLoadID
        {
            get { return errorLoadID; }
            set { errorLoadID = value; }
        }
        /// <summary>
        /// Blank text is ignored, text containing "-----" writes an empty separator line, and any
        /// other text is written only when it differs, ignoring case, from the previous one.
        /// </summary>
        protected void WriteLog(string str)
        {
            if (str.Trim() != "")
            {
                if (str.IndexOf("-----") == -1)
                {
                    if (MessageWriteLog != str.ToUpper())
                    {
                        MessageWriteLog = str.ToUpper();
                        Utils.AddLogFile(DirNameProcessMess, str);
                    }
                }
                else Utils.AddLogFile(DirNameProcessMess, "");
            }

        }
        /// <summary>
        /// Same rule with its own memory, writing to the .err file.
        /// </summary>
        protected void WriteLogErr(string str)
        {
            if (str.Trim() != "")
            {
                if (str.IndexOf("-----") == -1)
                {
                    if (MessageWriteLogErr != str.ToUpper())
                    {
                        MessageWriteLogErr = str.ToUpper();
                        Utils.AddLogFile(DirNameProcessErr, str);
                    }
                }
                else Utils.AddLogFile(DirNameProcessErr, "");
            }

        }
        /// <summary>
        /// Nothing here reads an ini, so the interval stays at 100 ms.
        /// </summary>
        protected int TimerInterval = 100;
        protected System.Timers.Timer timer = null;
        // Held by a tick and by WorkOff, so a stop waits for a tick that is still running.
        private readonly object timerLock = new object();

        protected string ErrorLoadStr = "";
        protected string MessageWriteLog = "";
        protected string MessageWriteLogErr = "";

        public ProcessStartWork()
        {
            IsInit = false;
            IsProcessStart = false;

            TimerInterval = 100;
            ErrorLoadID = false;
            timer = null;

        }
        /// <summary>
        /// Marks the process ready only, so StartProcess always goes on to build the timer.
        /// </summary>
        public void Init()
        {
            IsInit = true;
        }
        public void StartProcess()
        {
            try
            {
                if (!IsInit) Init();

                if (IsInit)
                {
                    timer = null;
                    timer = new System.Timers.Timer();
                    timer.Interval = TimerInterval;
                    // Without a SynchronizingObject, Elapsed runs OnTimer on a thread-pool thread.
                    timer.Elapsed += new ElapsedEventHandler(OnTimer);
                    timer.AutoReset = true;

                    WorkData.ProcessStart(ID);

                    WriteLog("-----------------------------------");
                    WriteLog("ЗАПУСК РЕЖИМА [ПЕРВОНАЧАЛЬНОЕ НАПОЛНЕНИЕ ЁМКОСТЕЙ]");

                    timer.Start();

                    IsProcessStart = true;
                }
            }
            catch
            {
                // A start failure clears the flag without writing any log line.
                IsProcessStart = false;
            }
        }
        public void WorkOff()
        {
            // Taking timerLock waits out a running tick, and clearing timer stops a queued tick
            // from running or restarting.
            lock (timerLock)
            if (timer != null)
            {
                timer.Stop();
                timer.Close();
                timer = null;
            }

        }
        public void StopProcess()
        {
            try
            {
                // Unlike the other processes, this calls ProcessStop without first checking
                // GetProcess.
                WorkData.ProcessStop(ID);
                WorkOff();
            }
            finally
            {
                // This runs even if WorkData or WorkOff throws, so the flags are cleared and the
                // end line is logged.
                IsProcessStart = false;
                timer = null;
                WriteLog("ЗАВЕРШЕНИЕ РЕЖИМА [ПЕРВОНАЧАЛЬНОЕ НАПОЛНЕНИЕ ЁМКОСТЕЙ]");
            }
        }

        protected void OnTimer(object sender, ElapsedEventArgs args)
        {
            lock (timerLock)
            if (timer != null)
            {
                // The timer is paused for the tick so that ticks never overlap.
                timer.Stop();

                try
                {
                    ErrorLoadID = false;
                    if (!ErrorLoadID)
                    {

                    }
                    else
                    {
                        string str = "";

                        if (str != "") str = "ОШИБКА: " + str;

                        if (ErrorLoadStr != str)
                        {
                            ErrorLoadStr = str;

                            WriteLogErr(ErrorLoadStr);
                        }

                    }

                }
                finally
                {
                    // The timer resumes only if a stop did not clear it during this tick.
                    if (timer != null) timer.Start();
                }
            }
        }
    }
}
