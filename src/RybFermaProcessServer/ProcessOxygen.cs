/*
 * Runs oxygen saturation for the biofilter receiving tank on a repeating timer. Each tick reads
 * one level sensor, one oxygen sensor and two pump groups, then starts both groups while the level
 * is at or above its set point and the oxygen reading is at most VMAX, and stops them otherwise.
 * Init loads the settings and every device from ini files under AppDir\Data and hands each device
 * the shared SQL connection string. StartProcess registers ID 9 with WorkData and starts the
 * timer; StopProcess unregisters and calls WorkOff, which stops the timer and both groups. Ticks
 * hold timerLock and restart the timer only while WorkOff has not cleared it, so ticks never
 * overlap. Each tick also refreshes the group run times from WorkData.
 */
using System;
using System.Timers;
using System.Threading;

using RybFerma;
using IniFiles;
using RybFermaSensors;
using System.Xml.Serialization;

namespace RybFermaProcessServer
{
    public class ProcessOxygen
    {
        /// <summary>
        /// Key passed to WorkData to register, query and unregister this process.
        /// </summary>
        public readonly int ID = 9;
        protected readonly string NameProcess = "ProcessOxygen";

        protected bool IsInit = false;
        public bool IsProcessStart = false;
        public string AppDir = "";

        /// <summary>
        /// Last run times taken from WorkData; OnTimer compares against them so a group's
        /// TimeOnNasos is assigned only when the value changes.
        /// </summary>
        private int timeNG6;
        private int timeNGKV_EPV;
        /// <summary>
        /// Tick period in milliseconds, as System.Timers.Timer.Interval expects.
        /// </summary>
        protected int TimerInterval = 100;
        /// <summary>
        /// A tick starts the groups when the oxygen reading is at or below VMAX (level permitting)
        /// and stops them above it. VMIN is loaded from the ini alongside it.
        /// </summary>
        protected double VMAX = 8;
        protected double VMIN = 3;


        /// <summary>
        /// Null whenever the process is not running; OnTimer and its finally block test for null so
        /// that a stopped process is not restarted.
        /// </summary>
        protected System.Timers.Timer timer = null;
        // Held by a tick and by WorkOff, so a stop waits for a tick that is still running.
        private readonly object timerLock = new object();
        protected WaterGrNasos2 NG6 = new WaterGrNasos2();
        protected WaterGrNasos2 NGKV_EPV = new WaterGrNasos2();
        protected OxygenInWater DO = new OxygenInWater();
        protected WaterLevel UEPV = new WaterLevel();

        /// <summary>
        /// Set during a tick when any of the four device reads returns false.
        /// </summary>
        private bool errorLoadID;

        protected string DirNameProcessMess
        {
            // With AppDir "C:\App" this yields C:\App\DataLog\ProcessOxygen.msg; the .err path
            // below differs only in extension.
            get { return AppDir + "\\DataLog\\" + NameProcess + ".msg"; }
        }
        /// <summary>
        /// Last combined error text handed to the error log, empty when there was none.
        /// </summary>
        protected string ErrorLoadStr = "";

        protected string DirNameProcessErr
        {
            get { return AppDir + "\\DataLog\\" + NameProcess + ".err"; }
        }

        /// <summary>
        /// Upper-cased copies of the last text written to each log, used to drop repeats.
        /// </summary>
        protected string MessageWriteLog = "";
        protected string MessageWriteLogErr = "";

        /// <summary>
        /// Per-group memory of the last state line, passed by ref to the three-argument WriteLog.
        /// </summary>
        protected string messNG6 = "";
        protected string messNGKV_EPV = "";

        public ProcessOxygen()
        {
            IsInit = false;
            IsProcessStart = false;

            NG6 = new WaterGrNasos2();
            NGKV_EPV = new WaterGrNasos2();
            DO = new OxygenInWater();
            UEPV = new WaterLevel();

            TimerInterval = 100;
            VMAX = 8.0;
            VMIN = 3.0;

            // Both run times start at 20, so the first tick assigns TimeOnNasos only if WorkData
            // reports a value other than 20.
            Time_NG6 = 20;
            Time_NGKV_EPV = 20;

            ErrorLoadID = false;
        }

        public int Time_NG6
        {
            get { return timeNG6; }
            set { timeNG6 = value; }
        }

        public int Time_NGKV_EPV
        {
            get { return timeNGKV_EPV; }
            set { timeNGKV_EPV = value; }
        }

        protected bool ErrorLoadID
        {
            get { return errorLoadID; }
            set { errorLoadID = value; }
        }

        /// <summary>
        /// Each value read is passed with the constructor's default as the second argument. For
        /// example, TimerInterval 100, VMAX 8.0, VMIN 3.0.
        /// </summary>
        protected void LoadFileIni(string FileIni)
        {
            IniFile MyIni = new IniFile(FileIni);
            if (MyIni != null)
            {
                TimerInterval = Utils.ObjToInt(MyIni.ReadINI("MAIN", "TimerInterval"), 100);
                VMAX = Utils.ObjToDouble(MyIni.ReadINI("MAIN", "VMAX"), 8.0);
                VMIN = Utils.ObjToDouble(MyIni.ReadINI("MAIN", "VMIN"), 3.0);
            }
        }

        /// <summary>
        /// Blank text is ignored. Text containing "-----" writes an empty line as a separator and
        /// leaves MessageWriteLog untouched. Any other text is written only when it differs,
        /// ignoring case, from the previous text; "Start" followed by "START" is written once.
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
        /// strLog is the caller's per-device memory. With EmptyMess true, the text is skipped only
        /// when it matches strLog. With EmptyMess false, it is also skipped while strLog is blank.
        /// So if the group is off on the first tick, nothing is logged; an "on" line sets strLog,
        /// and only after that does a later "off" line get written.
        /// </summary>
        protected void WriteLog(string str, ref string strLog, bool EmptyMess)
        {
            if (str.Trim() != "")
            {
                if (EmptyMess)
                {
                    if (strLog.ToUpper() == str.ToUpper()) return;
                }
                else
                {
                    if ((strLog.ToUpper() == str.ToUpper()) || (strLog.Trim() == "")) return;
                }

                strLog = str.ToUpper();
                Utils.AddLogFile(DirNameProcessMess, str);
            }
        }


        /// <summary>
        /// Same rules as WriteLog, with its own memory and writing to the .err file.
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
        /// Succeeds only when ProcessOxygen.ini exists; it loads that file and the device files.
        /// Any exception leaves IsInit false, so StartProcess does nothing.
        /// </summary>
        public void Init()
        {
            IsInit = false;
            IsProcessStart = false;

            // The level sensor and both groups get new objects on every Init. DO is created only
            // by the constructor and is reloaded in place.
            UEPV = new WaterLevel();
            NG6 = new WaterGrNasos2();
            NGKV_EPV = new WaterGrNasos2();

            try
            {
                if (Utils.ExistsFile(AppDir + "\\Data\\ProcessOxygen.ini"))
                {
                    LoadFileIni(AppDir + "\\Data\\ProcessOxygen.ini");

                    UEPV.LoadFileIni(AppDir + "\\Data\\UEPV.ini");
                    NG6.LoadFileIni(AppDir + "\\Data\\NG6.ini");
                    NGKV_EPV.LoadFileIni(AppDir + "\\Data\\NGKV_EPV.ini");
                    DO.LoadFileIni(AppDir + "\\Data\\DO.ini");

                    // The string is copied at Init time, so a later change to WorkData.ConnStrSQL
                    // reaches the devices only through another Init.
                    UEPV.connSQLString = WorkData.ConnStrSQL;
                    NG6.connSQLString = WorkData.ConnStrSQL;
                    NGKV_EPV.connSQLString = WorkData.ConnStrSQL;
                    DO.connSQLString = WorkData.ConnStrSQL;

                    IsInit = true;
                }


            }
            catch
            {
                IsInit = false;
            }

        }


        public void StartProcess()
        {
            try
            {
                // A failed Init leaves IsInit false, and the rest is skipped without any log line.
                if (!IsInit) Init();

                if (IsInit)
                {
                    // Each start builds a new timer. Without a SynchronizingObject, Elapsed runs
                    // OnTimer on a thread-pool thread.
                    timer = null;
                    timer = new System.Timers.Timer();
                    timer.Interval = TimerInterval;
                    timer.Elapsed += new ElapsedEventHandler(OnTimer);
                    timer.AutoReset = true;

                    WorkData.ProcessStart(ID);

                    WriteLog("-------------------------------------");
                    WriteLog("ЗАПУСК РЕЖИМА [НАСЫЩНЕНИЕ КИСЛОРОДОМ]");

                    // The timer starts only after registration and the start lines are logged.
                    // IsProcessStart becomes true only if nothing above threw.
                    timer.Start();

                    IsProcessStart = true;
                }
            }
            catch
            {
                // Any exception during start lands here, and the failure line goes to the message
                // log.
                IsProcessStart = false;
                WriteLog("ОШИБКА ЗАПУСКА РЕЖИМА [НАСЫЩНЕНИЕ КИСЛОРОДОМ]");
            }
        }

        public void WorkOff()
        {
            // Taking timerLock waits out a tick that is still running. Clearing timer makes a tick
            // that is already queued skip its body and keeps its finally block from restarting the
            // timer.
            lock (timerLock)
            if (timer != null)
            {
                timer.Stop();
                timer.Close();
                timer = null;
            }

            // Each group is stopped whatever its units last read, since the last tick may have
            // just started it.
            NG6.StopTimer();
            NGKV_EPV.StopTimer();
        }

        public void StopProcess()
        {
            try
            {
                // WorkData is told to stop only when it reports this ID as non-zero.
                if (WorkData.GetProcess(ID) != 0) WorkData.ProcessStop(ID);

                WorkOff();
            }
            finally
            {
                // The flags are cleared and the end line is logged even if WorkData or WorkOff
                // throws. The exception still propagates afterwards.
                IsProcessStart = false;
                timer = null;
                WriteLog("ЗАВЕРШЕНИЕ РЕЖИМА [НАСЫЩНЕНИЕ КИСЛОРОДОМ]");
            }
        }

        private void OnTimer(object sender, ElapsedEventArgs args)
        {
            lock (timerLock)
            if (timer != null)
            {
                // The timer is paused for the whole tick, so slow device reads cannot stack up
                // ticks; the finally block resumes it.
                timer.Stop();

                try
                {
                    WorkOxygenProcess wop = WorkData.GetProcessOxygenWork();
                    // For example, WorkData reports 25 while Time_NG6 is 20: both Time_NG6 and
                    // NG6.TimeOnNasos become 25. The next tick sees 25 again and assigns nothing.
                    if (Time_NG6 != wop.Time_NG6)
                    {
                        Time_NG6 = wop.Time_NG6;
                        NG6.TimeOnNasos = Time_NG6;
                    }
                    if (Time_NGKV_EPV != wop.Time_NGKV_EPV)
                    {
                        Time_NGKV_EPV = wop.Time_NGKV_EPV;
                        NGKV_EPV.TimeOnNasos = Time_NGKV_EPV;
                    }

                    ErrorLoadID = false;
                    // All four reads run on every tick even after one fails, so each device
                    // refreshes its own error text.
                    if (!UEPV.ReadValue()) ErrorLoadID = true;
                    if (!NG6.ReadValue()) ErrorLoadID = true;
                    if (!NGKV_EPV.ReadValue()) ErrorLoadID = true;
                    if (!DO.ReadValue()) ErrorLoadID = true;

                    if (!ErrorLoadID)
                    {
                        if (NG6.IsStarted) WriteLog(Constants.constNG6_On, ref messNG6, true);
                        else WriteLog(Constants.constNG6_Off, ref messNG6, false);

                        if (NGKV_EPV.IsStarted) WriteLog(Constants.constNGKV_EPV_On, ref messNGKV_EPV, true);
                        else WriteLog(Constants.constNGKV_EPV_Off, ref messNGKV_EPV, false);

                        // For example, Level 1.2 against LevelSU 1.0 with ValueOxygen 6.5 and VMAX
                        // 8 starts both groups. An oxygen reading of 8.3 stops them. A level below
                        // the set point stops them whatever the oxygen reads, and a reading of
                        // exactly VMAX still counts as start.
                        if (UEPV.Level >= UEPV.LevelSU)
                        {
                            if (DO.ValueOxygen <= VMAX)
                            {
                                StartNG6();
                                StartNGKV_EPV();
                            }
                            else
                            {
                                StopNG6();
                                StopNGKV_EPV();
                            }
                        }
                        else
                        {
                            StopNG6();
                            StopNGKV_EPV();
                        }

                    }
                    else
                    {
                        // On any read failure both groups are stopped before the error text is
                        // built.
                        StopNG6();
                        StopNGKV_EPV();

                        // Each device with a non-empty error contributes one line, prefixed by a
                        // line break.
                        string str = "";

                        if (UEPV.MsgError != "")
                        {
                            str = str + "\r\nДАТЧИК УРОВНЯ[UEPV] приемной ёмкости биофильтра воды из бассейнов:" + UEPV.MsgError;
                        }

                        if (NG6.MsgError1 != "")
                        {
                            str = str + "\r\nНАСОС[NG6] №-1 подачи воды в эжектор насыщения кислородом:" + NG6.MsgError1;
                        }

                        if (NG6.MsgError2 != "")
                        {
                            str = str + "\r\nНАСОС[NG6] №-2 подачи воды в эжектор насыщения кислородом:" + NG6.MsgError2;
                        }

                        if (NG6.MsgErrorP1 != "")
                        {
                            str = str + "\r\nДАТЧИК ПОТОКА[NG6] насоса №-1 подачи воды в эжектор насыщения кислородом:" + NG6.MsgErrorP1;
                        }

                        if (NG6.MsgErrorP2 != "")
                        {
                            str = str + "\r\nДАТЧИК ПОТОКА[NG6] насоса №-2 подачи воды в эжектор насыщения кислородом:" + NG6.MsgErrorP2;
                        }

                        if (NGKV_EPV.MsgError1 != "")
                        {
                            str = str + "\r\nКОНЦЕНТРАТОР КИСЛОРОДА[NGKV_EPV] №-1:" + NGKV_EPV.MsgError1;
                        }

                        if (NGKV_EPV.MsgError2 != "")
                        {
                            str = str + "\r\nКОНЦЕНТРАТОР КИСЛОРОДА[NGKV_EPV] №-2:" + NGKV_EPV.MsgError2;
                        }

                        if (NGKV_EPV.MsgErrorP1 != "")
                        {
                            str = str + "\r\nДАТЧИК ПОТОКА[NGKV_EPV] концентратора кислорода №-1:" + NGKV_EPV.MsgErrorP1;
                        }

                        if (NGKV_EPV.MsgErrorP2 != "")
                        {
                            str = str + "\r\nДАТЧИК ПОТОКА[NGKV_EPV] концентратора кислорода №-2:" + NGKV_EPV.MsgErrorP2;
                        }

                        if (DO.MsgError != "")
                        {
                            str = str + "\r\nДАТЧИК СОДЕРЖАНИЯ КИСЛОРОДА[DO] в приемной ёмкости биофильтра:" + DO.MsgError;
                        }

                        // The combined error text is written only when it changes, so a fault that
                        // comes back unchanged after a recovery is not written again.
                        if (str != "") str = "ОШИБКА: " + str;

                        if (ErrorLoadStr != str)
                        {
                            ErrorLoadStr = str;

                            // If the failing devices left every error text empty, str stays "",
                            // ErrorLoadStr becomes "" and WriteLogErr writes nothing.
                            WriteLogErr(ErrorLoadStr);
                        }

                    }

                }
                finally
                {
                    // The timer resumes only if WorkOff did not clear it during this tick.
                    if (timer != null) timer.Start();
                }
            }
        }

        protected void StartNG6()
        {
            // These helpers act only when IsStarted differs from the wanted state, so repeated
            // ticks do not restart a running group.
            if (NG6.IsStarted == false) NG6.StartTimer();
        }

        protected void StopNG6()
        {
            if (NG6.IsStarted == true) NG6.StopTimer();
        }

        protected void StartNGKV_EPV()
        {
            if (NGKV_EPV.IsStarted == false) NGKV_EPV.StartTimer();
        }

        protected void StopNGKV_EPV()
        {
            if (NGKV_EPV.IsStarted == true) NGKV_EPV.StopTimer();
        }


    }
}
