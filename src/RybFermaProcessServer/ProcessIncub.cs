/*
 * Runs the incubator as a staged state machine driven by a System.Timers.Timer. Init loads
 * settings from ProcessIncub.ini and sets up the temperature sensor, the level sensor and the
 * pump. StartProcess builds the timer and picks the starting stage, either fresh or from progress
 * saved through WorkData. Each OnTimer tick reads all three devices, then either advances the
 * current stage or, on a failed read or a low temperature or level, switches the pump off and
 * pauses the stage stopwatch. Stages advance 11, 12, 13, 2, 3, 4, 5; the pump stays on in the
 * first three, follows an on/wait cycler in 2–4, and stage 5 ends the run through StopProcess.
 */
using System;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using RybFerma;
using RybFermaSensors;
using System.Diagnostics;

namespace RybFermaProcessServer
{
    /// <summary>
    /// Управление процессом "Инкубатор"
    /// </summary>
    public class ProcessIncub
    {
        /// <summary>
        /// ID-процесса
        /// </summary>
        public readonly int ID = 4;

        /// <summary>
        /// Имя-процесса
        /// </summary>
        public readonly string NameProcess = "ProcessIncub";

        /// <summary>
        /// Главная директория с сервером
        /// </summary>
        public string AppDir = "";

        /// <summary>
        /// Расположение файла сообщений
        /// </summary>
        private string DirNameProcessMess
        {
            // Rebuilt on each access, so a change of AppDir takes effect on the next log write.
            get { return AppDir + "\\DataLog\\" + NameProcess + ".msg"; }
        }

        /// <summary>
        /// Расположение файла ошибок
        /// </summary>
        private string DirNameProcessErr
        {
            get { return AppDir + "\\DataLog\\" + NameProcess + ".err"; }
        }


        /// <summary>
        /// Точка отсчета цикла процесса
        /// </summary>
        private Stopwatch StartCycleProcess = null;

        /// <summary>
        /// Температура в инкубаторе ниже которой не стартовать
        /// </summary>
        private int MinT_Incubator = 20;

        /// <summary>
        /// Рабочие циклы
        /// </summary>
        WorkCycleIncub CycleWork = new WorkCycleIncub();

        /// <summary>
        /// Датчик температуры
        /// </summary>
        WaterTemperature TENT = new WaterTemperature();

        /// <summary>
        /// Датчик уровня
        /// </summary>
        WaterLevel UENT = new WaterLevel();

        /// <summary>
        /// Насос с водой
        /// </summary>
        WaterNasos NI = new WaterNasos();


        /// <summary>
        /// Интервал опроса датчиков
        /// </summary>
        private int TimerInterval = 100;


        /// <summary>
        /// Произошла ошибка при опросе датчиков
        /// </summary>
        private bool ErrorLoadID = false;

        /// <summary>
        /// Таймер
        /// </summary>
        private System.Timers.Timer timer = null;
        // Held by a tick and by WorkOff, so a stop waits for a tick that is still running.
        private readonly object timerLock = new object();


        /// <summary>
        /// Инициализация 
        /// </summary>
        public bool IsInit = false;


        /// <summary>
        /// ВКЛ/ВЫКЛ
        /// </summary>
        public bool IsProcessStart = false;


        /// <summary>
        /// Процесс работы
        /// </summary>
        private int intProcess = 0;



        /// <summary>
        /// Holds the uppercased pump-state text last logged. It starts at the off text, so the
        /// pump's initial off state is not logged on the first tick; only a switch to on, and later
        /// back to off, writes a line.
        /// </summary>
        private string messNI = Constants.constNI_Off.ToUpper();

        /// <summary>
        /// messTENT and messUENT do the same for the low-temperature and low-level warnings; a good
        /// tick clears them, so each new drop below a threshold is logged once again.
        /// </summary>
        private string messTENT = "";

        private string messUENT = "";

        /// <summary>
        /// Keeps the last combined device-error text, so the error log gets it only when the set of
        /// device messages changes.
        /// </summary>
        private string ErrorLoadStr = "";



        /// <summary>
        /// Сообщения для записи в лог
        /// </summary>
        private string MessageWriteLog = "";

        /// <summary>
        /// Сообщения для записи в лог ошибок
        /// </summary>
        private string MessageWriteLogErr = "";




        /// <summary>
        /// Управление включением и выключением
        /// </summary>
        private WorksDeviceSost_Wait_On _WorksDeviceTimer = new WorksDeviceSost_Wait_On(); 


        /// <summary>
        /// Загрузка параметров из ini-файла
        /// </summary>
        /// <param name="FileIni">Имя файла ini</param>
        private void LoadFileIni(string FileIni)
        {
            // Every key is read from the MAIN section. The second argument of each Utils.ObjToInt
            // or ObjToStr call is the fallback passed in for that key.
            IniFiles.IniFile ini = new IniFiles.IniFile(FileIni);

            if (ini != null)
            {
                // Becomes the timer period in milliseconds. For MinT_Incubator the fallback passed
                // here is 26, not the field's initial 20.
                TimerInterval = Utils.ObjToInt(ini.ReadINI("MAIN", "TimerInterval"), 100);
                MinT_Incubator = Utils.ObjToInt(ini.ReadINI("MAIN", "MinT_Incubator"), 26);

                // Targets for stages 11, 12 and 13, compared with the value SetTimeProcess derives
                // from the stage stopwatch's elapsed minutes; the fallbacks are 1440, 310 and
                // 2880.
                CycleWork.Cycle1_Time1 = Utils.ObjToInt(ini.ReadINI("MAIN", "Cycle1_Time1"), 1440);
                CycleWork.Cycle1_Time2 = Utils.ObjToInt(ini.ReadINI("MAIN", "Cycle1_Time2"), 310);
                CycleWork.Cycle1_Time3 = Utils.ObjToInt(ini.ReadINI("MAIN", "Cycle1_Time3"), 2880);

                // For stages 2–4, _Time is the stage length, checked the same way. _Wait and
                // _NasosOn go to StartTimerWaitOn as the cycler's wait and on durations; for stage
                // 2 the fallbacks are 14400, 120 and 60.
                CycleWork.Cycle2_Time = Utils.ObjToInt(ini.ReadINI("MAIN", "Cycle2_Time"), 14400);
                CycleWork.Cycle2_Wait = Utils.ObjToInt(ini.ReadINI("MAIN", "Cycle2_Wait"), 120);
                CycleWork.Cycle2_NasosOn = Utils.ObjToInt(ini.ReadINI("MAIN", "Cycle2_NasosOn"), 60);

                // Stage 3 uses 90 as its fallback on-duration; stage 4 below uses 120.
                CycleWork.Cycle3_Time = Utils.ObjToInt(ini.ReadINI("MAIN", "Cycle3_Time"), 14400);
                CycleWork.Cycle3_Wait = Utils.ObjToInt(ini.ReadINI("MAIN", "Cycle3_Wait"), 120);
                CycleWork.Cycle3_NasosOn = Utils.ObjToInt(ini.ReadINI("MAIN", "Cycle3_NasosOn"), 90);

                CycleWork.Cycle4_Time = Utils.ObjToInt(ini.ReadINI("MAIN", "Cycle4_Time"), 14400);
                CycleWork.Cycle4_Wait = Utils.ObjToInt(ini.ReadINI("MAIN", "Cycle4_Wait"), 120);
                CycleWork.Cycle4_NasosOn = Utils.ObjToInt(ini.ReadINI("MAIN", "Cycle4_NasosOn"), 120);

                // Start and End texts are written to the message log when a stage begins fresh or
                // finishes; an empty text writes nothing, since WriteLog drops blank input.
                CycleWork.Cycle1_MessageStart = Utils.ObjToStr(ini.ReadINI("MAIN", "Cycle1_MessageStart"), "");
                CycleWork.Cycle1_Message1Start = Utils.ObjToStr(ini.ReadINI("MAIN", "Cycle1_Message1Start"), "");
                CycleWork.Cycle1_Message2Start = Utils.ObjToStr(ini.ReadINI("MAIN", "Cycle1_Message2Start"), "");
                CycleWork.Cycle1_Message3Start = Utils.ObjToStr(ini.ReadINI("MAIN", "Cycle1_Message3Start"), "");
                CycleWork.Cycle1_MessageEnd = Utils.ObjToStr(ini.ReadINI("MAIN", "Cycle1_MessageEnd"), "");
                CycleWork.Cycle1_Message1End = Utils.ObjToStr(ini.ReadINI("MAIN", "Cycle1_Message1End"), "");
                CycleWork.Cycle1_Message2End = Utils.ObjToStr(ini.ReadINI("MAIN", "Cycle1_Message2End"), "");
                CycleWork.Cycle1_Message3End = Utils.ObjToStr(ini.ReadINI("MAIN", "Cycle1_Message3End"), "");
                CycleWork.Cycle2_MessageStart = Utils.ObjToStr(ini.ReadINI("MAIN", "Cycle2_MessageStart"), "");
                CycleWork.Cycle3_MessageStart = Utils.ObjToStr(ini.ReadINI("MAIN", "Cycle3_MessageStart"), "");
                CycleWork.Cycle4_MessageStart = Utils.ObjToStr(ini.ReadINI("MAIN", "Cycle4_MessageStart"), "");
                CycleWork.Cycle2_MessageEnd = Utils.ObjToStr(ini.ReadINI("MAIN", "Cycle2_MessageEnd"), "");
                CycleWork.Cycle3_MessageEnd = Utils.ObjToStr(ini.ReadINI("MAIN", "Cycle3_MessageEnd"), "");
                CycleWork.Cycle4_MessageEnd = Utils.ObjToStr(ini.ReadINI("MAIN", "Cycle4_MessageEnd"), "");

                // Info texts go through WriteLogMessageInfo, which frames them with empty lines
                // and uppercases them.
                CycleWork.Cycle1_MessageStartInfo = Utils.ObjToStr(ini.ReadINI("MAIN", "Cycle1_MessageStartInfo"), "");
                CycleWork.Cycle1_Message1StartInfo = Utils.ObjToStr(ini.ReadINI("MAIN", "Cycle1_Message1StartInfo"), "");
                CycleWork.Cycle1_Message2StartInfo = Utils.ObjToStr(ini.ReadINI("MAIN", "Cycle1_Message2StartInfo"), "");
                CycleWork.Cycle1_Message3StartInfo = Utils.ObjToStr(ini.ReadINI("MAIN", "Cycle1_Message3StartInfo"), "");
                CycleWork.Cycle2_MessageStartInfo = Utils.ObjToStr(ini.ReadINI("MAIN", "Cycle2_MessageStartInfo"), "");
                CycleWork.Cycle3_MessageStartInfo = Utils.ObjToStr(ini.ReadINI("MAIN", "Cycle3_MessageStartInfo"), "");
                CycleWork.Cycle4_MessageStartInfo = Utils.ObjToStr(ini.ReadINI("MAIN", "Cycle4_MessageStartInfo"), "");
                CycleWork.Cycle1_MessageEndInfo = Utils.ObjToStr(ini.ReadINI("MAIN", "Cycle1_MessageEndInfo"), "");
                CycleWork.Cycle1_Message1EndInfo = Utils.ObjToStr(ini.ReadINI("MAIN", "Cycle1_Message1EndInfo"), "");
                CycleWork.Cycle1_Message2EndInfo = Utils.ObjToStr(ini.ReadINI("MAIN", "Cycle1_Message2EndInfo"), "");
                CycleWork.Cycle1_Message3EndInfo = Utils.ObjToStr(ini.ReadINI("MAIN", "Cycle1_Message3EndInfo"), "");
                CycleWork.Cycle2_MessageEndInfo = Utils.ObjToStr(ini.ReadINI("MAIN", "Cycle2_MessageEndInfo"), "");
                CycleWork.Cycle3_MessageEndInfo = Utils.ObjToStr(ini.ReadINI("MAIN", "Cycle3_MessageEndInfo"), "");
                CycleWork.Cycle4_MessageEndInfo = Utils.ObjToStr(ini.ReadINI("MAIN", "Cycle4_MessageEndInfo"), "");

                //------------------------------

                CycleWork.Cycle1_MessageStartWait = Utils.ObjToStr(ini.ReadINI("MAIN", "Cycle1_MessageStartWait"), "");
                // The Wait texts and WaitTime values feed ShowMessagesBoxWait. A nonempty text is
                // posted to the operator and blocks the tick for up to WaitTime+1 one-second
                // passes, or up to 36001 passes when WaitTime is 0 or less.
                CycleWork.Cycle1_Message1StartWait = Utils.ObjToStr(ini.ReadINI("MAIN", "Cycle1_Message1StartWait"), "");
                CycleWork.Cycle1_Message2StartWait = Utils.ObjToStr(ini.ReadINI("MAIN", "Cycle1_Message2StartWait"), "");
                CycleWork.Cycle1_Message3StartWait = Utils.ObjToStr(ini.ReadINI("MAIN", "Cycle1_Message3StartWait"), "");
                CycleWork.Cycle2_MessageStartWait = Utils.ObjToStr(ini.ReadINI("MAIN", "Cycle2_MessageStartWait"), "");
                CycleWork.Cycle3_MessageStartWait = Utils.ObjToStr(ini.ReadINI("MAIN", "Cycle3_MessageStartWait"), "");
                CycleWork.Cycle4_MessageStartWait = Utils.ObjToStr(ini.ReadINI("MAIN", "Cycle4_MessageStartWait"), "");
                CycleWork.Cycle1_MessageEndWait = Utils.ObjToStr(ini.ReadINI("MAIN", "Cycle1_MessageEndWait"), "");
                CycleWork.Cycle1_Message1EndWait = Utils.ObjToStr(ini.ReadINI("MAIN", "Cycle1_Message1EndWait"), "");
                CycleWork.Cycle1_Message2EndWait = Utils.ObjToStr(ini.ReadINI("MAIN", "Cycle1_Message2EndWait"), "");
                CycleWork.Cycle1_Message3EndWait = Utils.ObjToStr(ini.ReadINI("MAIN", "Cycle1_Message3EndWait"), "");
                CycleWork.Cycle2_MessageEndWait = Utils.ObjToStr(ini.ReadINI("MAIN", "Cycle2_MessageEndWait"), "");
                CycleWork.Cycle3_MessageEndWait = Utils.ObjToStr(ini.ReadINI("MAIN", "Cycle3_MessageEndWait"), "");
                CycleWork.Cycle4_MessageEndWait = Utils.ObjToStr(ini.ReadINI("MAIN", "Cycle4_MessageEndWait"), "");

                // With the fallback 600, each posted message holds the tick for about ten minutes
                // unless it is cleared sooner.
                CycleWork.Cycle1_MessageStartWaitTime = Utils.ObjToInt(ini.ReadINI("MAIN", "Cycle1_MessageStartWaitTimeTime"), 600);
                CycleWork.Cycle1_Message1StartWaitTime = Utils.ObjToInt(ini.ReadINI("MAIN", "Cycle1_Message1StartWaitTime"), 600);
                CycleWork.Cycle1_Message2StartWaitTime = Utils.ObjToInt(ini.ReadINI("MAIN", "Cycle1_Message2StartWaitTime"), 600);
                CycleWork.Cycle1_Message3StartWaitTime = Utils.ObjToInt(ini.ReadINI("MAIN", "Cycle1_Message3StartWaitTime"), 600);
                CycleWork.Cycle2_MessageStartWaitTime = Utils.ObjToInt(ini.ReadINI("MAIN", "Cycle2_MessageStartWaitTime"), 600);
                CycleWork.Cycle3_MessageStartWaitTime = Utils.ObjToInt(ini.ReadINI("MAIN", "Cycle3_MessageStartWaitTime"), 600);
                CycleWork.Cycle4_MessageStartWaitTime = Utils.ObjToInt(ini.ReadINI("MAIN", "Cycle4_MessageStartWaitTime"), 600);
                CycleWork.Cycle1_MessageEndWaitTime = Utils.ObjToInt(ini.ReadINI("MAIN", "Cycle1_MessageEndWaitTimeTime"), 600);
                CycleWork.Cycle1_Message1EndWaitTime = Utils.ObjToInt(ini.ReadINI("MAIN", "Cycle1_Message1EndWaitTime"), 600);
                CycleWork.Cycle1_Message2EndWaitTime = Utils.ObjToInt(ini.ReadINI("MAIN", "Cycle1_Message2EndWaitTime"), 600);
                CycleWork.Cycle1_Message3EndWaitTime = Utils.ObjToInt(ini.ReadINI("MAIN", "Cycle1_Message3EndWaitTime"), 600);
                CycleWork.Cycle2_MessageEndWaitTime = Utils.ObjToInt(ini.ReadINI("MAIN", "Cycle2_MessageEndWaitTime"), 600);
                CycleWork.Cycle3_MessageEndWaitTime = Utils.ObjToInt(ini.ReadINI("MAIN", "Cycle3_MessageEndWaitTime"), 600);
                CycleWork.Cycle4_MessageEndWaitTime = Utils.ObjToInt(ini.ReadINI("MAIN", "Cycle4_MessageEndWaitTime"), 600);
            }
        }



        /// <summary>
        /// Конструктор
        /// </summary>
        public ProcessIncub()
        {
            // Resets the state fields to the same values their declarations give. The timer stays
            // null until StartProcess creates it.
            IsInit = false;
            IsProcessStart = false;

            TimerInterval = 100;

            CycleWork = new WorkCycleIncub();

            ErrorLoadID = false;
            timer = null;

            intProcess = 0;
        }

        /// <summary>
        /// Загрузка значений
        /// </summary>
        public void Init()
        {
            // Both flags are cleared first, so a failed or skipped load leaves the object reported
            // as neither ready nor running.
            IsInit = false;
            IsProcessStart = false;
            // A fresh cycle object drops the previous run's progress, so a new start is not taken for a resume.
            CycleWork = new WorkCycleIncub();

            //-------------

            TENT = new WaterTemperature();
            UENT = new WaterLevel();
            NI = new WaterNasos();

            //---------------

            try
            {
                // Without ProcessIncub.ini nothing else is loaded and IsInit stays false, so
                // StartProcess does nothing. The three device ini files are read only when this
                // file exists.
                if (Utils.ExistsFile(AppDir + "\\Data\\ProcessIncub.ini"))
                {
                    LoadFileIni(AppDir + "\\Data\\ProcessIncub.ini");

                    //--------------

                    TENT.connSQLString = WorkData.ConnStrSQL;
                    // Each device gets the connection string from WorkData.ConnStrSQL and then its
                    // own ini file from the Data folder.
                    TENT.LoadFileIni(AppDir + "\\Data\\TENT.ini");

                    UENT.connSQLString = WorkData.ConnStrSQL;
                    UENT.LoadFileIni(AppDir + "\\Data\\UENT.ini");

                    NI.connSQLString = WorkData.ConnStrSQL;
                    NI.LoadFileIni(AppDir + "\\Data\\NI.ini");

                    // Set only after all four loads return; an exception in any of them lands in
                    // the catch and leaves IsInit false.
                    IsInit = true;
                }
            }
            catch
            {
                IsInit = false;
            }
        }


        //------------------ ЗАПИСЬ В ЛОГ ----------------

        /// <summary>
        /// Записать в Log-файл
        /// </summary>
        private void WriteLog(string str)
        {
            // Blank or whitespace text is dropped. Text containing five dashes is a separator: it
            // writes an empty line and leaves MessageWriteLog unchanged, so it never blocks a
            // later message.
            if (str.Trim() != "") 
            {
                if (str.IndexOf("-----") == -1)
                {
                    // Other text is compared, uppercased, with the last text written. For example,
                    // "Pump on" right after "PUMP ON" is skipped, but a different message in
                    // between lets it through again.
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
        /// Записать в Log-файл
        /// </summary>
        private void WriteLog(string str, ref string strLog)
        {
            // Keeps the last-written text in a field the caller chooses, so a channel such as the
            // pump state is deduplicated apart from MessageWriteLog. This overload has no
            // separator handling.
            if (str.Trim() != "") 
            {
                if (strLog != str.ToUpper())
                {
                        strLog = str.ToUpper();
                        //----------
                        Utils.AddLogFile(DirNameProcessMess, str);
                }
            }
        }


        /// <summary>
        /// Записать в Error-файл
        /// </summary>
        private void WriteLogErr(string str)
        {
            // Same rules as WriteLog, but writes to the .err file and keeps its own last message
            // in MessageWriteLogErr.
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
        /// Записать в Error-файл
        /// </summary>
        private void WriteLogErr(string str, ref string strLog)
        {
            // Used with messTENT and messUENT, so each low-threshold warning is logged once per
            // occurrence while the combined device-error text goes through the other overload.
            if (str.Trim() != "")
            {
                if (str.IndexOf("-----") == -1)
                {
                    if (strLog != str.ToUpper())
                    {
                        strLog = str.ToUpper();
                        //----------
                        Utils.AddLogFile(DirNameProcessErr, str);
                    }
                }
                else
                        Utils.AddLogFile(DirNameProcessErr, "");
            }
        }



        /// <summary>
        /// Принудительное досрочное выключение процесса
        /// </summary>
        public void WorkOff()
        {
            // A tick waiting for the operator's message stops waiting once this is false.
            IsProcessStart = false;
            // Holding the lock means no tick is running. An event that fires afterwards finds the
            // timer null and returns without doing anything.
            lock (timerLock)
            if (timer != null)
            {
                timer.Stop();
                timer.Close();
                timer = null;
            }

            //----------------

            // Commanded off whatever the last read showed, since the last tick may have just
            // switched it on.
            NI.WriteValue(false);
        }


        /// <summary>
        /// Включение процесса
        /// </summary>
        public void StartProcess()
        {
            // Any exception during setup is caught, logged to the error file and leaves
            // IsProcessStart false. The timer is started only as the last step, so a failed start
            // leaves no ticks running.
            try
            {
                // Init runs only when needed. If it still fails, the method returns without
                // logging anything.
                if (!IsInit) Init();

                if (IsInit)
                {
                    //--------

                    StartCycleProcess = null;

                    // Drops any pump cycler left from an earlier run; the stage 2–4 branches
                    // create a new one on entry.
                    StopTimerWaitOn();

                    //--------

                    timer = null;
                    // AutoReset is true, but each tick stops the timer first and restarts it in
                    // its finally block, so the interval runs from the end of one tick. timerLock
                    // also keeps an overlapping event from running the stage logic at the same
                    // time.
                    timer = new System.Timers.Timer();
                    timer.Interval = TimerInterval;
                    timer.Elapsed += new System.Timers.ElapsedEventHandler(OnTimer);
                    timer.AutoReset = true;

                    //--------
                    StartCycleProcess = null;

                    // Stage 11 is the starting stage of a fresh run.
                    intProcess = 11;

                    //------------

                    WorkCycleIncub wx = WorkData.GetProcessIncubWork();

                    // When WorkData returns saved progress, the saved stage lengths replace those
                    // just loaded from the ini. The saved work times are copied as well, so each
                    // stage can carry on from them.
                    if (wx != null)
                    {                      
                        CycleWork.Cycle1_Time1 = wx.Cycle1_Time1;
                        CycleWork.Cycle1_Time2 = wx.Cycle1_Time2;
                        CycleWork.Cycle1_Time3 = wx.Cycle1_Time3;

                        CycleWork.Cycle2_Time = wx.Cycle2_Time;
                        CycleWork.Cycle2_Wait = wx.Cycle2_Wait;
                        CycleWork.Cycle2_NasosOn = wx.Cycle2_NasosOn;

                        CycleWork.Cycle3_Time = wx.Cycle3_Time;
                        CycleWork.Cycle3_Wait = wx.Cycle3_Wait;
                        CycleWork.Cycle3_NasosOn = wx.Cycle3_NasosOn;

                        CycleWork.Cycle4_Time = wx.Cycle4_Time;
                        CycleWork.Cycle4_Wait = wx.Cycle4_Wait;
                        CycleWork.Cycle4_NasosOn = wx.Cycle4_NasosOn;

                        //-----------

                        CycleWork.workCycle1_Time1 = wx.workCycle1_Time1;
                        CycleWork.workCycle1_Time2 = wx.workCycle1_Time2;
                        CycleWork.workCycle1_Time3 = wx.workCycle1_Time3;

                        CycleWork.workCycle2_Time = wx.workCycle2_Time;
                        CycleWork.workCycle3_Time = wx.workCycle3_Time;
                        CycleWork.workCycle4_Time = wx.workCycle4_Time;

                        //---------

                        if (CycleWork.workCycle1_Time1 != 0)
                            intProcess = 11;
                        // The checks run from the first stage to the last, and each later match
                        // overwrites an earlier one, so the run resumes in the latest stage with a
                        // nonzero saved time. For example, workCycle1_Time1 = 1440,
                        // workCycle1_Time2 = 50 and all others 0 gives stage 12; all zero keeps
                        // stage 11.
                        if (CycleWork.workCycle1_Time2 != 0)
                            intProcess = 12;
                        if (CycleWork.workCycle1_Time3 != 0)
                            intProcess = 13;
                        if (CycleWork.workCycle2_Time != 0)
                            intProcess = 2;
                        if (CycleWork.workCycle3_Time != 0)
                            intProcess = 3;
                        if (CycleWork.workCycle4_Time != 0)
                            intProcess = 4;

                        // A saved record already exists, so only the process start is registered.
                        WorkData.ProcessStart(ID);
                    }
                    else
                    {
                        // With no saved record, the start is registered and the current CycleWork,
                        // holding the ini lengths, is stored as the new run's progress record.
                        WorkData.ProcessStart(ID);
                        WorkData.ProcessIncubWorkStart(ID, CycleWork);
                    }


                    string s = "";

                    // A nonzero sum of the work times marks the start as a resume, and the start
                    // line in the log gets the suffix below.
                    if ((CycleWork.workCycle1_Time1 + CycleWork.workCycle1_Time2 + CycleWork.workCycle1_Time3 +
                        CycleWork.workCycle2_Time + CycleWork.workCycle3_Time + CycleWork.workCycle4_Time) != 0)
                    {
                        s = " (перегрузка)";
                    }

                    //------------

                    IsProcessStart = true;

                    // The dashed text is a separator and comes out as an empty line before the
                    // start message.
                    WriteLog("--------------------------");
                    WriteLog("ЗАПУСК РЕЖИМА [ИНКУБАТОРА]" + s);

                    // IsProcessStart is already true when the first tick runs; the wait loop in
                    // ShowMessagesBoxWait needs that to keep waiting.
                    timer.Start();
                }
            }
            catch
            {
                IsProcessStart = false;

                WriteLogErr("ОШИБКА ЗАПУСКА РЕЖИМА [ИНКУБАТОРА]");
            }
        }

        /// <summary>
        /// Окончание процесса
        /// </summary>
        public void StopProcess()
        {
            try
            {
                // Clearing the stored process and progress first means a later StartProcess finds
                // no saved record and begins at stage 11.
                WorkData.ProcessStop(ID);
                WorkData.ProcessIncubWorkStop(ID);


                // Pauses the stage stopwatch only if one exists and is running.
                if (!((StartCycleProcess == null) || (!StartCycleProcess.IsRunning)))
                    StartCycleProcess.Stop();

                //--------

                WorkOff();

                //--------

                StopTimerWaitOn();

            }
            finally
            {
                // The finally block resets the stage, stopwatch, flag and timer reference and
                // writes the end line even if a call above throws; that exception still leaves the
                // method.
                intProcess = 0;

                StartCycleProcess = null;

                IsProcessStart = false;
                timer = null;

                WriteLog("ЗАВЕРШЕНИЕ РЕЖИМА [ИНКУБАТОРА]");
            }
        }

        /// <summary>
        /// Прочитать значения и вывести сообщения в Лог.
        /// 
        /// true - ошибка
        /// </summary>
        protected bool ReadValueAndInfoLog()
        {
            // b collects every reason to treat the tick as faulty. All three devices are read even
            // after one fails, so every MsgError and the pump state are current for the error
            // report.
            bool b = false;

            //---------------------

            bool errT = TENT.ReadValue();
            // A false result from ReadValue counts as a failed read.
            if (!errT) b = true;

            bool errU = UENT.ReadValue();
            if (!errU) b = true;
            
            // This read refreshes NI.SostOnOff, which the pump-state logging below and
            // StartNI/StopNI depend on. Logging through messNI records only switches between on
            // and off.
            bool errN = NI.ReadValue();
            if (!errN) b = true;

            //--------------------

            if (NI.SostOnOff)
                WriteLog(Constants.constNI_On, ref messNI);
            else
                WriteLog(Constants.constNI_Off, ref messNI);

            //-------------------

            if (TENT.Temperature < MinT_Incubator)
                b = true;

            // Low readings count as faults too. With MinT_Incubator 26, a temperature of 25
            // returns true and the tick pauses the stage even though every read succeeded; the
            // level must be at least UENT.LevelSU.
            if (UENT.Level < UENT.LevelSU)
                b = true;


            // During operator waits the result is ignored; there only the device reads and the
            // pump-state logging matter.
            return b;
        }


        /// <summary>
        /// Событие срабатывания таймера
        /// </summary>
        protected void OnTimer(object sender, System.Timers.ElapsedEventArgs args)
        {
            // A tick that finds the timer null was raised before WorkOff or StopProcess cleared
            // it, and it does nothing.
            lock (timerLock)
            if (timer != null)
            {
                // Becomes true only in stage 5. It makes the finally block end the process instead
                // of restarting the timer.
                bool Res = false;

                try
                {
                    // The timer stays stopped for the whole tick, including any operator wait, and
                    // is restarted in finally.
                    timer.Stop();



                    // True when any read failed or the temperature or level is low; the stage
                    // logic runs only when it is false.
                    ErrorLoadID = ReadValueAndInfoLog();

                    if (!ErrorLoadID)
                    {
                        // Clearing these dedup fields means the next low temperature or low level
                        // is logged again.
                        if (messTENT != "") messTENT = "";
                        if (messUENT != "") messUENT = "";

                        //-----------------------

                        switch (intProcess)
                        {
                            // Stages 11, 12 and 13 share one shape. Entry happens while
                            // StartCycleProcess is null, then progress is stored each tick, then
                            // the stage either finishes and moves on or keeps the pump on.
                            case 11:

                                // A null stopwatch marks the first tick of this stage, either
                                // after StartProcess or after the previous stage finished.
                                if (StartCycleProcess == null)
                                {
                                    // Start messages are written only when no time was saved for
                                    // the stage, so a resumed run does not repeat them.
                                    if (CycleWork.workCycle1_Time1 == 0)
                                    {
                                        WriteLog(CycleWork.Cycle1_MessageStart);
                                        WriteLog(CycleWork.Cycle1_Message1Start);
                                        WriteLogMessageInfo(CycleWork.Cycle1_Message1StartInfo);
                                    }

                                    // Blocks this tick while the operator message is posted. The
                                    // stopwatch is created afterwards, so the wait is not counted
                                    // as stage time.
                                    ShowMessagesBoxWait(CycleWork.Cycle1_Message1StartWait, CycleWork.Cycle1_Message1StartWaitTime);


                                    StartCycleProcess = new Stopwatch();
                                    StartCycleProcess.Start();
                                }

                                // Restarts a stopwatch that the fault branch paused, so time spent
                                // with low readings or failed reads is not counted.
                                if (!StartCycleProcess.IsRunning)
                                    StartCycleProcess.Start();

                                //-----------------------

                                int tm = 0;

                                // tm is the stage time that Utils.SetTimeProcess derives from this
                                // stopwatch's elapsed minutes, the configured length and the saved
                                // work time. It is stored through WorkData on every tick and
                                // compared with the stage length.
                                tm = Utils.SetTimeProcess(StartCycleProcess.Elapsed.TotalMinutes, CycleWork.Cycle1_Time1, CycleWork.workCycle1_Time1);

                                //----------------------

                                WorkData.ProcessIncubWorkCurrent(ID, 11, tm);


                                //------------------ АВТОМАТИЧЕСКАЯ РАБОТА ПРОЦЕССА ИНКУБАТОРА --------------

                                if (tm >= CycleWork.Cycle1_Time1)
                                {
                                    // On completion the pump is switched off before the end
                                    // message and the stage change.
                                    StopNI();

                                    WriteLog(CycleWork.Cycle1_Message1End);

                                    //----------

                                    StartCycleProcess.Stop();
                                    // Nulling the stopwatch makes the next tick take the entry
                                    // branch of the next stage.
                                    StartCycleProcess = null;

                                    // The stage advances before the operator wait, so if WorkOff
                                    // cuts the wait short, intProcess already holds the next
                                    // stage.
                                    intProcess = 12;

                                    WriteLogMessageInfo(CycleWork.Cycle1_Message1EndInfo);
                                    ShowMessagesBoxWait(CycleWork.Cycle1_Message1EndWait, CycleWork.Cycle1_Message1EndWaitTime);
                                }
                                else
                                {
                                    // StartNI writes only when the pump reads as off, so calling
                                    // it on every tick sends no repeated commands.
                                    StartNI();
                                }


                                break;



                            // Repeats stage 11 with Cycle1_Time2 and workCycle1_Time2 and moves on
                            // to stage 13.
                            case 12:

                                if (StartCycleProcess == null)
                                {
                                    if (CycleWork.workCycle1_Time2 == 0)
                                    {
                                        WriteLog(CycleWork.Cycle1_Message2Start);
                                        WriteLogMessageInfo(CycleWork.Cycle1_Message2StartInfo);
                                    }

                                    ShowMessagesBoxWait(CycleWork.Cycle1_Message2StartWait, CycleWork.Cycle1_Message2StartWaitTime);



                                    StartCycleProcess = new Stopwatch();
                                    StartCycleProcess.Start();
                                }

                                if (!StartCycleProcess.IsRunning)
                                    StartCycleProcess.Start();

                                //-----------------------

                                int tm2 = 0;

                                tm2 = Utils.SetTimeProcess(StartCycleProcess.Elapsed.TotalMinutes, CycleWork.Cycle1_Time2, CycleWork.workCycle1_Time2);

                                //----------------------

                                WorkData.ProcessIncubWorkCurrent(ID, 12, tm2);


                                //------------------ АВТОМАТИЧЕСКАЯ РАБОТА ПРОЦЕССА ИНКУБАТОРА --------------

                                if (tm2 >= CycleWork.Cycle1_Time2)
                                {
                                    StopNI();

                                    WriteLog(CycleWork.Cycle1_Message2End);

                                    //----------

                                    StartCycleProcess.Stop();
                                    StartCycleProcess = null;

                                    intProcess = 13;

                                    WriteLogMessageInfo(CycleWork.Cycle1_Message2EndInfo);
                                    ShowMessagesBoxWait(CycleWork.Cycle1_Message2EndWait, CycleWork.Cycle1_Message2EndWaitTime);
                                }
                                else
                                {
                                    StartNI();
                                }


                                break;



                            // Works like the two stages before it; on completion it also writes
                            // Cycle1_MessageEnd, closing the first cycle, and moves on to stage 2.
                            case 13:

                                if (StartCycleProcess == null)
                                {
                                    if (CycleWork.workCycle1_Time3 == 0)
                                    {
                                        WriteLog(CycleWork.Cycle1_Message3Start);
                                        WriteLogMessageInfo(CycleWork.Cycle1_Message3StartInfo);
                                    }

                                    ShowMessagesBoxWait(CycleWork.Cycle1_Message3StartWait, CycleWork.Cycle1_Message3StartWaitTime);



                                    StartCycleProcess = new Stopwatch();
                                    StartCycleProcess.Start();
                                }

                                if (!StartCycleProcess.IsRunning)
                                    StartCycleProcess.Start();

                                //-----------------------

                                int tm3 = 0;

                                tm3 = Utils.SetTimeProcess(StartCycleProcess.Elapsed.TotalMinutes, CycleWork.Cycle1_Time3, CycleWork.workCycle1_Time3);

                                //----------------------

                                WorkData.ProcessIncubWorkCurrent(ID, 13, tm3);


                                //------------------ АВТОМАТИЧЕСКАЯ РАБОТА ПРОЦЕССА ИНКУБАТОРА --------------

                                if (tm3 >= CycleWork.Cycle1_Time3)
                                {
                                    StopNI();

                                    WriteLog(CycleWork.Cycle1_Message3End);
                                    WriteLog(CycleWork.Cycle1_MessageEnd);

                                    //--------------

                                    StartCycleProcess.Stop();
                                    StartCycleProcess = null;

                                    intProcess = 2;

                                    WriteLogMessageInfo(CycleWork.Cycle1_Message3EndInfo);
                                    ShowMessagesBoxWait(CycleWork.Cycle1_Message3EndWait, CycleWork.Cycle1_Message3EndWaitTime);
                                }
                                else
                                {
                                    StartNI();
                                }


                                break;



                            // From here the pump follows the on/wait cycler created on entry
                            // instead of running all the time. Stages 3 and 4 differ only in their
                            // settings and in the stage that follows.
                            case 2:

                                if (StartCycleProcess == null)
                                {
                                    // Останавливаем таймер работы насоса

                                    StopTimerWaitOn();

                                    if (CycleWork.workCycle2_Time == 0)
                                    {
                                        WriteLog(CycleWork.Cycle2_MessageStart);
                                        WriteLogMessageInfo(CycleWork.Cycle2_MessageStartInfo);
                                    }

                                    ShowMessagesBoxWait(CycleWork.Cycle2_MessageStartWait, CycleWork.Cycle2_MessageStartWaitTime);



                                    StartCycleProcess = new Stopwatch();
                                    StartCycleProcess.Start();

                                    // The cycler starts after the operator wait, with Cycle2_Wait
                                    // and Cycle2_NasosOn as its wait and on durations.
                                    StartTimerWaitOn(CycleWork.Cycle2_Wait, CycleWork.Cycle2_NasosOn);
                                }

                                if (!StartCycleProcess.IsRunning)
                                    StartCycleProcess.Start();

                                //-----------------------

                                int tm4 = 0;

                                tm4 = Utils.SetTimeProcess(StartCycleProcess.Elapsed.TotalMinutes, CycleWork.Cycle2_Time, CycleWork.workCycle2_Time);

                                //----------------------

                                WorkData.ProcessIncubWorkCurrent(ID, 2, tm4);


                                //------------------ АВТОМАТИЧЕСКАЯ РАБОТА ПРОЦЕССА ИНКУБАТОРА --------------

                                if (tm4 >= CycleWork.Cycle2_Time)
                                {
                                    // At the end of the stage the cycler is discarded and the pump
                                    // switched off, so nothing of this stage's cycle carries into
                                    // the next.
                                    StopTimerWaitOn();
                                    StopNI();

                                    WriteLog(CycleWork.Cycle2_MessageEnd);

                                    //--------------

                                    StartCycleProcess.Stop();
                                    StartCycleProcess = null;

                                    intProcess = 3;

                                    WriteLogMessageInfo(CycleWork.Cycle2_MessageEndInfo);
                                    ShowMessagesBoxWait(CycleWork.Cycle2_MessageEndWait, CycleWork.Cycle2_MessageEndWaitTime);
                                }
                                else
                                {
                                    // On each tick the pump follows the cycler's WorkProcess_Sost;
                                    // while the cycler field is null, the pump is kept off.
                                    if ((_WorksDeviceTimer != null) && (_WorksDeviceTimer.WorkProcess_Sost)) StartNI(); else StopNI();
                                }


                                break;



                            // Same as stage 2 with the Cycle3 settings; on completion it moves to
                            // stage 4.
                            case 3:

                                if (StartCycleProcess == null)
                                {
                                    // Останавливаем таймер работы насоса

                                    StopTimerWaitOn();

                                    if (CycleWork.workCycle3_Time == 0)
                                    {
                                        WriteLog(CycleWork.Cycle3_MessageStart);
                                        WriteLogMessageInfo(CycleWork.Cycle3_MessageStartInfo);
                                    }

                                    ShowMessagesBoxWait(CycleWork.Cycle3_MessageStartWait, CycleWork.Cycle3_MessageStartWaitTime);




                                    StartCycleProcess = new Stopwatch();
                                    StartCycleProcess.Start();

                                    StartTimerWaitOn(CycleWork.Cycle3_Wait, CycleWork.Cycle3_NasosOn);
                                }

                                if (!StartCycleProcess.IsRunning)
                                    StartCycleProcess.Start();

                                //-----------------------

                                int tm5 = 0;

                                tm5 = Utils.SetTimeProcess(StartCycleProcess.Elapsed.TotalMinutes, CycleWork.Cycle3_Time, CycleWork.workCycle3_Time);

                                //----------------------

                                WorkData.ProcessIncubWorkCurrent(ID, 3, tm5);


                                //------------------ АВТОМАТИЧЕСКАЯ РАБОТА ПРОЦЕССА ИНКУБАТОРА --------------

                                if (tm5 >= CycleWork.Cycle3_Time)
                                {
                                    StopTimerWaitOn();
                                    StopNI();

                                    WriteLog(CycleWork.Cycle3_MessageEnd);

                                    //--------------

                                    StartCycleProcess.Stop();
                                    StartCycleProcess = null;

                                    intProcess = 4;

                                    WriteLogMessageInfo(CycleWork.Cycle3_MessageEndInfo);
                                    ShowMessagesBoxWait(CycleWork.Cycle3_MessageEndWait, CycleWork.Cycle3_MessageEndWaitTime);
                                }
                                else
                                {
                                    if ((_WorksDeviceTimer != null) && (_WorksDeviceTimer.WorkProcess_Sost)) StartNI(); else StopNI();
                                }


                                break;



                            // Same as stage 2 with the Cycle4 settings; on completion intProcess
                            // becomes 5.
                            case 4:

                                if (StartCycleProcess == null)
                                {
                                    // Останавливаем таймер работы насоса

                                    StopTimerWaitOn();

                                    if (CycleWork.workCycle4_Time == 0)
                                    {
                                        WriteLog(CycleWork.Cycle4_MessageStart);
                                        WriteLogMessageInfo(CycleWork.Cycle4_MessageStartInfo);
                                    }

                                    ShowMessagesBoxWait(CycleWork.Cycle4_MessageStartWait, CycleWork.Cycle4_MessageStartWaitTime);




                                    StartCycleProcess = new Stopwatch();
                                    StartCycleProcess.Start();

                                    StartTimerWaitOn(CycleWork.Cycle4_Wait, CycleWork.Cycle4_NasosOn);
                                }

                                if (!StartCycleProcess.IsRunning)
                                    StartCycleProcess.Start();

                                //-----------------------

                                int tm6 = 0;

                                tm6 = Utils.SetTimeProcess(StartCycleProcess.Elapsed.TotalMinutes, CycleWork.Cycle4_Time, CycleWork.workCycle4_Time);

                                //----------------------

                                WorkData.ProcessIncubWorkCurrent(ID, 4, tm6);


                                //------------------ АВТОМАТИЧЕСКАЯ РАБОТА ПРОЦЕССА ИНКУБАТОРА --------------

                                if (tm6 >= CycleWork.Cycle4_Time)
                                {
                                    StopTimerWaitOn();
                                    StopNI();

                                    WriteLog(CycleWork.Cycle4_MessageEnd);

                                    //--------------

                                    StartCycleProcess.Stop();
                                    StartCycleProcess = null;

                                    intProcess = 5;

                                    WriteLogMessageInfo(CycleWork.Cycle4_MessageEndInfo);
                                    ShowMessagesBoxWait(CycleWork.Cycle4_MessageEndWait, CycleWork.Cycle4_MessageEndWaitTime);
                                }
                                else
                                {
                                    if ((_WorksDeviceTimer != null) && (_WorksDeviceTimer.WorkProcess_Sost)) StartNI(); else StopNI();
                                }


                                break;



                            // Shuts the cycler and the pump down and sets Res, so the finally
                            // block calls StopProcess, which clears the stored record and logs the
                            // end.
                            case 5:

                                //------------------------ ЗАВЕРШЕНИЕ РАБОЧЕГО ПРОЦЕССА -----------------

                                // Останавливаем таймер работы насоса

                                StopTimerWaitOn();

                                // Выключаем насос

                                StopNI();

                                //---- Окончание процесса 

                                Res = true;

                                break;
                        }
                    }
                    else
                    {
                        // On any fault the pump goes off at once, whatever the stage.
                        StopNI();

                        //-------------------

                        string strError = "";

                        //----------

                        if (TENT.MsgError != "")
                            strError = strError + "\r\nДАТЧИК ТЕМПЕРАТУРЫ[TENT] ёмкости нагрева воды для товарной рыбы:" + TENT.MsgError;

                        // Device messages are collected into one text, each on a new line after a
                        // label naming its device.
                        if (UENT.MsgError != "")
                            strError = strError + "\r\nДАТЧИК УРОВНЯ[UENT] ёмкости нагрева воды для товарной рыбы:" + UENT.MsgError;

                        if (NI.MsgError != "")
                            strError = strError + "\r\nНАСОС[NI] подачи воды в инкубационный лоток:" + NI.MsgError;

                        //-----------

                        if (strError != "")
                            strError = "ОШИБКА: " + strError;


                        // The combined text is logged only when it differs from the last one, so a
                        // fault lasting many ticks writes one entry. An empty text, as when only
                        // the temperature or level is low, resets the record without writing.
                        if (ErrorLoadStr != strError)
                        {
                            ErrorLoadStr = strError;

                            //----------
                            WriteLogErr(ErrorLoadStr);
                        }


                        //----------------

                        if (TENT.Temperature < MinT_Incubator)
                        {
                            // Logged once per occurrence through messTENT. The stage stopwatch is
                            // paused, so stage time stops until a good tick restarts it.
                            WriteLogErr("Температура воды в ёмкости нагрева товарной рыбы ниже допустимого значения (" + MinT_Incubator.ToString() + ")", ref messTENT);

                            if (StartCycleProcess != null)
                            {
                                if (StartCycleProcess.IsRunning)
                                    StartCycleProcess.Stop();
                            }
                        }

                        // Same handling for a level below UENT.LevelSU, logged through messUENT.
                        if (UENT.Level < UENT.LevelSU)
                        {
                            WriteLogErr("Уровень в ёмкости нагрева товарной рыбы ниже допустимого значения (" + UENT.LevelSU.ToString() + ")", ref messUENT);

                            if (StartCycleProcess != null)
                            {
                                if (StartCycleProcess.IsRunning)
                                    StartCycleProcess.Stop();
                            }
                        }
                    }
                }
                finally
                {
                    // Unless stage 5 finished, the timer is restarted if it still exists. This
                    // happens after an exception in the tick as well, since finally runs either
                    // way.
                    if (!Res)
                    {
                        if (timer != null)
                           timer.Start();
                    }
                    else
                        StopProcess(); //--- Окончание процесса 
                }
            }
        }


        /// <summary>
        /// Отображение сообщения при смене режима
        /// </summary>
        private void WriteLogMessageInfo(string mess)
        {
            // Wraps a nonempty info text in two separators, which WriteLog turns into empty lines,
            // and writes it uppercased. An info text equal to the last message written is itself
            // suppressed.
            if (mess != "")
            {
                WriteLog("----------");
                WriteLog(mess.ToUpper());
                WriteLog("----------");
            }
        }

        /// <summary>
        /// Выдать сообщение о смене режима
        /// и задержать на время
        /// </summary>
        private void ShowMessagesBoxWait(string MessageWait, int MessageWaitTime)
        {
            // An empty text posts nothing and returns at once, so a stage without a configured
            // wait does not block.
            if (MessageWait != "")
            {
                // Posts the text and its time through WorkData. The loops below stop waiting once
                // GetProcessIncubMessageWait returns an empty value.
                WorkData.ProcessIncubMessageWait(ID, MessageWaitTime, MessageWait);

                // With the fallback 600, the wait lasts up to about ten minutes, plus the time the
                // sensor reads take.
                if (MessageWaitTime > 0)
                {
                    // Loops MessageWaitTime+1 times at one second each and leaves as soon as the
                    // operator clears the message or the process is switched off; on the last pass the message is cleared here,
                    // so the screen does not keep showing it.
                    for (int i = 0; i <= MessageWaitTime; i++)
                    {
                        if (WorkData.GetProcessIncubMessageWait() == "" || !IsProcessStart) break;

                        System.Threading.Thread.Sleep(1000);
                        if (i == MessageWaitTime) WorkData.ProcessIncubMessageWait(ID, 600, "");

                        //-------- Опрос датчиков во время ожидания

                        ReadValueAndInfoLog();
                    }
                }
                else
                {
                    // A time of zero or less waits up to 36001 passes, about ten hours. On the
                    // last pass it posts an empty message with time 600 to clear the screen.
                    for (int i = 0; i <= 36000; i++)
                    {
                        if (WorkData.GetProcessIncubMessageWait() == "" || !IsProcessStart) break;

                        System.Threading.Thread.Sleep(1000);
                        if (i == 36000) WorkData.ProcessIncubMessageWait(ID, 600, "");

                        //-------- Опрос датчиков во время ожидания

                        ReadValueAndInfoLog();
                    }
                }
            }
        }




        //------------------ УПРАВЛЕНИЕ УСТРОЙСТВАМИ ----------------

        /// <summary>
        /// Включить насос
        /// </summary>
        private void StartNI()
        {
            // Compares with SostOnOff from the last NI.ReadValue, so a write happens only on a
            // change. A pump that failed to switch gets another write on the next tick, once its
            // read shows the old state.
            if (!NI.SostOnOff)
                NI.WriteValue(true);
        }

        /// <summary>
        /// Выключить насос
        /// </summary>
        private void StopNI()
        {
            // Counterpart of StartNI: writes off only when the last read showed the pump on.
            if (NI.SostOnOff)
                NI.WriteValue(false);
        }




        /// <summary>
        /// Запустить ожидание насосов
        /// </summary>
        public void StartTimerWaitOn(int _Wait, int _On)
        {
            // Callers run StopTimerWaitOn first, so the field holds no running cycler when it is
            // replaced. An exception goes to WorkData's error log and is not rethrown, and the
            // stage carries on with whatever the field then holds.
            try
            {
                _WorksDeviceTimer = new WorksDeviceSost_Wait_On();

                _WorksDeviceTimer.WorkProcess_On = _On;
                _WorksDeviceTimer.WorkProcess_Wait = _Wait;

                _WorksDeviceTimer.StartTimer();
            }
            catch (Exception e)
            {
                WorkData.AddLogError("ERROR:ProcessIncub->StartTimerWaitOn" + "\r\n" + e.Message);
            }
        }

        /// <summary>
        /// Остановить ожидание насосов
        /// </summary>
        public void StopTimerWaitOn()
        {
            // The inner finally nulls the field even when StopTimer throws, and the outer catch
            // swallows the exception. Callers therefore always end with no cycler, and the stage
            // branches keep the pump off.
            try
            {
                if (_WorksDeviceTimer != null)
                {
                    try
                    {
                        _WorksDeviceTimer.StopTimer();
                    }
                    finally
                    {
                        _WorksDeviceTimer = null;
                    }
                }
            }
            catch
            {
                _WorksDeviceTimer = null;
            }
        }
    }
}
