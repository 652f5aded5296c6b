/*
 * Runs pre-sale preparation as repeating timed cycles. A stopwatch begun on the first good tick
 * measures seconds into the current cycle; the pump runs during one window and the valve during
 * another, each only while its level sensor reads above its set point. Init loads the cycle
 * settings and four devices from ini files. StartProcess turns the settings into second
 * boundaries, registers ID 6 with WorkData and starts the timer. Every tick first compares
 * WorkData's total run time with Cycle_TimeAll and stops the whole process once it is exceeded.
 * When a cycle ends, the stopwatch is dropped and both outputs switched off, so the next good tick
 * starts a new cycle.
 */
using System;
using System.Diagnostics;
using System.Timers;
using System.Threading;

using RybFerma;
using IniFiles;
using RybFermaSensors;

namespace RybFermaProcessServer
{
    public class ProcessPreSale
    {
        public int ID
        {
            get { return 6; }
        }

        protected string NameProcess
        {
            get { return "ProcessPreSale"; }
        }

        private bool isInit;
        private bool isProcessStart;
        private string appDir;
        /// <summary>
        /// Cycle settings that LoadFileIni writes into; StartProcess converts them to seconds.
        /// </summary>
        private WorkCyclePreSale cycleWork;
        private int timerInterval;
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

        private WorkCyclePreSale CycleWork
        {
            get { return cycleWork; }
            set { cycleWork = value; }
        }

        private int TimerInterval
        {
            get { return timerInterval; }
            set { timerInterval = value; }
        }

        protected bool ErrorLoadID
        {
            get { return errorLoadID; }
            set { errorLoadID = value; }
        }

        /// <summary>
        /// This writes into CycleWork, which must already exist, so it relies on the constructor
        /// having created it. Each read passes a default as its second argument.
        /// </summary>
        protected void LoadFileIni(string FileIni)
        {
            IniFile MyIni = new IniFile(FileIni);
            if (MyIni != null)
            {
                TimerInterval = Utils.ObjToInt(MyIni.ReadINI("MAIN", "TimerInterval"), 100);
                CycleWork.Cycle_TimeAll = Utils.ObjToInt(MyIni.ReadINI("MAIN", "Cycle_TimeAll"), 50400);
                CycleWork.Cycle_Time = Utils.ObjToInt(MyIni.ReadINI("MAIN", "Cycle_Time"), 60);
                CycleWork.Cycle_NasosWait = Utils.ObjToInt(MyIni.ReadINI("MAIN", "Cycle_NasosWait"), 0);
                CycleWork.Cycle_NasosOn = Utils.ObjToInt(MyIni.ReadINI("MAIN", "Cycle_NasosOn"), 480);
                CycleWork.Cycle_ValveWait = Utils.ObjToInt(MyIni.ReadINI("MAIN", "Cycle_ValveWait"), 38);
                CycleWork.Cycle_ValveOn = Utils.ObjToInt(MyIni.ReadINI("MAIN", "Cycle_ValveOn"), 120);
                CycleWork.Cycle_MessageStart = MyIni.ReadINI("MAIN", "Cycle_MessageStart");
            }
        }

        /// <summary>
        /// Null until the first good tick of a cycle, and reset to null at cycle end and on stop.
        /// </summary>
        protected System.Diagnostics.Stopwatch StartCycleProcess = null;


        protected WaterLevel UNE = new WaterLevel();
        protected WaterLevel UEPV = new WaterLevel();
        protected WaterValve KE_PPP = new WaterValve();
        protected WaterNasos NPPP = new WaterNasos();

        /// <summary>
        /// Second boundaries within one cycle, computed once per StartProcess.
        /// </summary>
        protected double secundCycles = 0;
        protected double secundNasosOn = 0;
        protected double secundNasosOff = 0;
        protected double secundValveOn = 0;
        protected double secundValveOff = 0;

        protected string messNPPP = "";
        protected string messKE_PPP = "";

        protected System.Timers.Timer timer = null;
        // Held by a tick and by WorkOff, so a stop waits for a tick that is still running.
        private readonly object timerLock = new object();
        protected string ErrorLoadStr = "";

        protected string MessageWriteLog = "";
        protected string MessageWriteLogErr = "";


        public ProcessPreSale()
        {
            IsInit = false;
            IsProcessStart = false;

            TimerInterval = 100;
            // CycleWork is created here so that LoadFileIni can fill it during Init.
            CycleWork = new WorkCyclePreSale();
            CycleWork.Cycle_TimeAll = 50400;
            CycleWork.Cycle_Time = 60;
            CycleWork.Cycle_NasosWait = 0;
            CycleWork.Cycle_NasosOn = 8;
            CycleWork.Cycle_ValveWait = 38;
            CycleWork.Cycle_ValveOn = 2;
            CycleWork.Cycle_MessageStart = "Закройте ручной кран подачи вода из системы.\r\n Переставьте патрубки бассейна.";

            ErrorLoadID = false;

            StartCycleProcess = null;
            timer = null;
        }

        public void Init()
        {
            IsInit = false;
            IsProcessStart = false;

            try
            {
                // Without ProcessPreSale.ini nothing is loaded and IsInit stays false. Otherwise
                // the settings load first, then each device gets a new object.
                if (Utils.ExistsFile(AppDir + "\\Data\\ProcessPreSale.ini"))
                {
                    LoadFileIni(AppDir + "\\Data\\ProcessPreSale.ini");

                    UNE = new WaterLevel();
                    UNE.LoadFileIni(AppDir + "\\Data\\UNE.ini");
                    UNE.connSQLString = WorkData.ConnStrSQL;

                    UEPV = new WaterLevel();
                    UEPV.LoadFileIni(AppDir + "\\Data\\UEPV.ini");
                    UEPV.connSQLString = WorkData.ConnStrSQL;

                    NPPP = new WaterNasos();
                    NPPP.LoadFileIni(AppDir + "\\Data\\NPPP.ini");
                    NPPP.connSQLString = WorkData.ConnStrSQL;

                    KE_PPP = new WaterValve();
                    KE_PPP.LoadFileIni(AppDir + "\\Data\\KE_PPP.ini");
                    KE_PPP.connSQLString = WorkData.ConnStrSQL;

                    IsInit = true;
                }
            }
            catch
            {
                IsInit = false;
            }
        }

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

        public void StartProcess()
        {
            try
            {
                if (!IsInit) Init();

                if (IsInit)
                {
                    timer = null;
                    timer = new System.Timers.Timer();
                    // Without a SynchronizingObject, Elapsed runs OnTimer on a thread-pool thread.
                    timer.Interval = TimerInterval;
                    timer.Elapsed += new ElapsedEventHandler(OnTimer);
                    timer.AutoReset = true;

                    WorkData.ProcessStart(ID);

                    WriteLog("----------------------------------------");
                    WriteLog("ЗАПУСК РЕЖИМА [ПРЕДПРОДАЖНОЙ ПОДГОТОВКИ]");

                    // Cycle_Time and the two wait settings are multiplied by 60; the on durations
                    // are added unscaled. With the ini defaults (60, 0, 480, 38, 120) this gives a
                    // 3600 s cycle, pump on from 0 to 480 s and valve on from 2280 to 2400 s.
                    secundCycles = CycleWork.Cycle_Time * 60;

                    secundNasosOn = CycleWork.Cycle_NasosWait * 60;
                    secundNasosOff = secundNasosOn + CycleWork.Cycle_NasosOn;

                    secundValveOn = CycleWork.Cycle_ValveWait * 60;
                    secundValveOff = secundValveOn + CycleWork.Cycle_ValveOn;

                    // Clearing the stopwatch makes a new run begin a fresh cycle on its first good
                    // tick.
                    StartCycleProcess = null;

                    timer.Start();

                    IsProcessStart = true;
                }
            }
            catch
            {
                IsProcessStart = false;
                // Start failures go to the .err log, and IsProcessStart stays false.
                WriteLogErr("ОШИБКА ЗАПУСКА РЕЖИМА [ПРЕДПРОДАЖНОЙ ПОДГОТОВКИ]");
            }
        }

        public void WorkOff()
        {
            // Taking timerLock waits out a running tick, and clearing timer keeps a queued tick
            // from doing work or restarting the timer.
            lock (timerLock)
            if (timer != null)
            {
                timer.Stop();
                timer.Close();
                timer = null;
            }

            // Commanded off whatever the last read showed, since the last tick may have just
            // switched one on.
            NPPP.WriteValue(false);
            KE_PPP.WriteValue(false);
        }

        public void StopProcess()
        {
            try
            {
                // WorkData is told to stop only when it reports this ID as non-zero.
                if (WorkData.GetProcess(ID) != 0)
                    WorkData.ProcessStop(ID);

                if (StartCycleProcess != null)
                    if (StartCycleProcess.IsRunning)
                        StartCycleProcess.Stop();

                WorkOff();
            }
            finally
            {
                // This runs even if WorkData or WorkOff throws, so the flags, stopwatch and timer
                // reference are always cleared.
                IsProcessStart = false;
                StartCycleProcess = null;
                timer = null;
                WriteLog("ЗАВЕРШЕНИЕ РЕЖИМА [ПРЕДПРОДАЖНОЙ ПОДГОТОВКИ]");
            }
        }

        protected void OnTimer(object sender, ElapsedEventArgs args)
        {
            // This check runs outside the lock, and WorkData's value is compared directly with
            // Cycle_TimeAll. With 50400, a reading of 50400.5 stops the process and exactly 50400
            // does not. StopProcess clears the timer through WorkOff, so the locked body below is
            // then skipped.
            double SecondTime = WorkData.WorkTimeProcessPreSale(ID);

            if (SecondTime > CycleWork.Cycle_TimeAll)
            {
                StopProcess();
            }

            lock (timerLock)
            if (timer != null)
            {
                // The timer is paused for the tick so that ticks never overlap; the finally block
                // resumes it.
                timer.Stop();

                try
                {
                    ErrorLoadID = false;

                    // All four reads run even after one fails, so each device refreshes its error
                    // text.
                    if (!NPPP.ReadValue()) ErrorLoadID = true;
                    if (!KE_PPP.ReadValue()) ErrorLoadID = true;
                    if (!UNE.ReadValue()) ErrorLoadID = true;
                    if (!UEPV.ReadValue()) ErrorLoadID = true;

                    if (!ErrorLoadID)
                    {
                        if (NPPP.SostOnOff) WriteLog(Constants.constNPPP_On, ref messNPPP, true);
                        else WriteLog(Constants.constNPPP_Off, ref messNPPP, false);

                        if (KE_PPP.SostOnOff) WriteLog(Constants.constKE_PPP_On, ref messKE_PPP, true);
                        else WriteLog(Constants.constKE_PPP_Off, ref messKE_PPP, false);

                        // The cycle clock starts on the first tick whose reads all succeed, not at
                        // StartProcess.
                        if (StartCycleProcess == null)
                        {
                            StartCycleProcess = new System.Diagnostics.Stopwatch();
                            StartCycleProcess.Start();
                        }

                        // A stopwatch that is not running resumes from its elapsed time instead of
                        // resetting.
                        if (!StartCycleProcess.IsRunning)
                        {
                            StartCycleProcess.Start();
                        }

                        double secund = StartCycleProcess.Elapsed.TotalSeconds;

                        // With the example boundaries, second 300 gives pump on and valve off, and
                        // second 2300 gives pump off and valve on. If a level is at or below its
                        // set point, that output is neither started nor stopped and keeps its
                        // current state.
                        if (secundCycles > secund)
                        {
                            if (UNE.Level > UNE.LevelSU)
                            {
                                if ((secund >= secundNasosOn) && (secund < secundNasosOff)) StartNPPP(); else StopNPPP();
                            }

                            if (UEPV.Level > UEPV.LevelSU)
                            {
                                if ((secund >= secundValveOn) && (secund < secundValveOff)) StartKE_PPP(); else StopKE_PPP();
                            }
                        }
                        else
                        {
                            // From second 3600 on, the cycle ends. Dropping the stopwatch makes
                            // the next good tick start a new 3600 s cycle, repeating until the
                            // total run time check stops the process.
                            if (StartCycleProcess != null)
                                if (StartCycleProcess.IsRunning) StartCycleProcess.Stop();

                            StartCycleProcess = null;

                            StopNPPP();
                            StopKE_PPP();
                        }

                    }
                    else
                    {
                        // The stopwatch keeps running through failing ticks, so time spent in a
                        // fault counts against the cycle.
                        StopNPPP();
                        StopKE_PPP();

                        string str = "";

                        // Each device with a non-empty error contributes one line, prefixed by a
                        // line break.
                        if (NPPP.MsgError != "")
                        {
                            str = str + "\r\nНАСОС[NPPP] подачи воды холодной воды из накопительной ёмкости:" + NPPP.MsgError;
                        }

                        if (NPPP.MsgErrorP != "")
                        {
                            str = str + "\r\nДАТЧИК ПОТОКА[NPPP] подачи воды холодной воды из накопительной ёмкости:" + NPPP.MsgErrorP;
                        }

                        if (KE_PPP.MsgError != "")
                        {
                            str = str + "\r\nКРАН С ЭЛЕКТРОПРИВОДОМ[KE_PPP] подачи воды в бассейн из приемной ёмкости биофильтра[EPV]:" + KE_PPP.MsgError;
                        }

                        if (UNE.MsgError != "")
                        {
                            str = str + "\r\nДАТЧИК УРОВНЯ[UNE] накопительной ёмкости свежей воды :" + UNE.MsgError;
                        }

                        if (UEPV.MsgError != "")
                        {
                            str = str + "\r\nДАТЧИК УРОВНЯ[UEPV] приемной ёмкости биофильтра воды из бассейнов:" + UEPV.MsgError;
                        }

                        if (str != "") str = "ОШИБКА: " + str;

                        // The combined text is passed on only when it changes. An empty result is
                        // stored but WriteLogErr ignores it.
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

        protected void StartNPPP()
        {
            // SostOnOff is the state from the last read; a command is written only when that state
            // differs from the wanted one.
            if (NPPP.SostOnOff == false) NPPP.WriteValue(true);
        }

        protected void StopNPPP()
        {
            if (NPPP.SostOnOff == true) NPPP.WriteValue(false);
        }

        protected void StartKE_PPP()
        {
            if (KE_PPP.SostOnOff == false) KE_PPP.WriteValue(true);
        }

        protected void StopKE_PPP()
        {
            if (KE_PPP.SostOnOff == true) KE_PPP.WriteValue(false);
        }

    }
}
