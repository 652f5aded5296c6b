/*
 * Runs the spawning mode as a timer-driven control loop over two heating tanks, each with a
 * temperature sensor, a level sensor and a motorised valve. Init loads the process settings and
 * each device's own settings from ini files under AppDir\Data. StartProcess calls Init when
 * needed, then builds a System.Timers.Timer whose ticks go to OnTimer. Each tick reads every
 * device through ReadValueAndInfoLog and, when all readings are within limits, works on the stage
 * in intProcess: stage 0 keeps KN_ENP open until the ENP tank's level has fallen by LenENP or
 * TimeENP minutes pass, stages 1 to 4 switch one valve on a wait/on schedule from
 * WorksDeviceSost_Wait_On for a set time, and stage 5 closes both valves and calls StopProcess.
 * Stage progress, operator prompts and error texts go to WorkData, and readable messages go to
 * .msg and .err files under AppDir\DataLog, each skipped when it repeats the last text written.
 */
using RybFerma;
using RybFermaSensors;
using System;
using System.Diagnostics;
using System.Threading;
using System.Timers;
using Timer = System.Timers.Timer;

namespace RybFermaProcessServer
{
    /// <summary>
    /// Заполнение нерестового бассейна
    /// </summary>
    public class ProcessSpawning
    {
        /// <summary>
        /// Measures time in the current stage. It is null between stages, which tells the next tick
        /// to begin a stage. The error branch of OnTimer stops it without resetting it, so time
        /// spent with a sensor out of limits is not counted toward the stage.
        /// </summary>
        Stopwatch StartCycleProcess = new Stopwatch();

        /// <summary>
        /// Идентификационный номер
        /// </summary>
        public int ID => 5;

        /// <summary>
        /// Рабочая директория на запуск процесса
        /// </summary>
        public string AppDir { get; set; }

        /// <summary> 
        /// Циклы работы 
        /// </summary>
        private WorkCycleSpawning CycleWork = new WorkCycleSpawning();

        /// <summary>
        /// Наименование процесса
        /// </summary>
        private string NameProcess
        {
            get
            {
                // Fixed base name used by DirNameProcessMess and DirNameProcessErr, giving
                // ProcessSpawning.msg and ProcessSpawning.err.
                return "ProcessSpawning";
            }
        }

        /// <summary>
        /// Период сканирования состояния и условий управленяи процессом(в мс.) 
        /// </summary>
        private int TimerInterval = 100;

        /// <summary>
        /// Проверять температуру насоса перед вкл.(в град.С.)
        /// </summary>
        private int MinT_ENP = 20;

        /// <summary>
        /// Проверять температуру насоса перед вкл.(в град.С.)
        /// </summary>
        private int MinT_ENT = 20;

        /// <summary>
        /// Длина ёмкости(в см.)
        /// </summary>
        private int LenENP = 650;
        
        /// <summary>
        /// Максимальное время работы(6000 минут)
        /// </summary>
        private int TimeENP = 6000;

        /// <summary>
        /// Датчик уровня в ёмкости для нагрева воды предназначенной для ванн размещения производителей(ENP)
        /// </summary>
        private WaterLevel UENP = new WaterLevel();

        /// <summary>
        /// Датчик уровня в ёмкости для нагрева воды предназначенной для ванн размещения товарной рыбы(ENT)
        /// </summary>
        private WaterLevel UENT = new WaterLevel();
        
        /// <summary>
        /// Датчик температуры в ёмкости для нагрева воды предназначенной для ванн размещения производителей(ENP)
        /// </summary>
        private WaterTemperature TENP = new WaterTemperature();

        /// <summary>
        /// Датчик температуры в ёмкости для нагрева воды предназначенной для ванн размещения товарной рыбы(ENT)
        /// </summary>
        private WaterTemperature TENT = new WaterTemperature();

        /// <summary>
        /// Кран с электроприводом для подачи воды в ёмкости для нагрева воды предназначенной для ванн размещения производителей(ENP)
        /// </summary>
        private WaterValve KN_ENP = new WaterValve();

        /// <summary>
        /// Кран с электроприводом для подачи воды в ёмкости для нагрева воды предназначенной для ванн размещения товарной рыбы(ENT) 
        /// </summary>
        private WaterValve KN_ENT = new WaterValve();

        /// <summary>
        /// Начало заполнения(запоминание резервируемого уровня в ёмкости)
        /// </summary>
        private int startLenUENP = -1;
        
        /// <summary>
        /// Процесс работы инициализирован и готов к запуску?
        /// </summary>
        private bool IsInit
        {
            // Set true only when Init gets through its whole load sequence. StartProcess calls
            // Init again while this is false and does nothing if it stays false.
            get { return isInit; }
            set { isInit = value; }
        } private bool isInit;

        /// <summary>
        /// Процесс в данный момент работает?
        /// </summary>
        public bool IsProcessStart
        {
            // True from just before the timer starts in StartProcess until WorkOff or StopProcess
            // clears it. ShowMessagesBoxWait checks it on every pass of its loop.
            get { return isProcessStart; }
            set { isProcessStart = value; }
        } private bool isProcessStart;

        /// <summary>
        /// Ошибка при загрузке ини файла: true ошибка при загрузке false ошибок нет
        /// </summary>
        private bool ErrorLoadID = false;

        /// <summary>
        /// Сообщение ошибке загрузки файла
        /// </summary>
        private string ErrorLoadStr = "";

        /// <summary>
        /// Выполняемый процесс
        /// </summary>
        private int intProcess = -1;

        /// <summary>
        /// Последнее сообщение об ошибки 0 топчика(объём воды выше номинального)
        /// </summary>
        private string MessageErr0 = "";

        /// <summary>
        /// Последнее сообщение об ошибки темрепатуры 0 топчика
        /// </summary>
        private string MessageErrTemp0 = "";

        /// <summary>
        /// Последнее сообщение состояния крана с электроприводом для подачи воды из входного R-ра к насосу(KN_ENT)
        /// </summary>
        private string messKN_ENT = RybFerma.Constants.constKN_ENT_Off.ToUpper();

        /// <summary>
        /// Последнее сообщение состояния крана с электроприводом для подачи воды из входного R-ра к насосу(KN_ENP)
        /// </summary>
        private string messKN_ENP = RybFerma.Constants.constKN_ENP_Off.ToUpper();

        /// <summary>
        /// Последнее сообщение об ошибке или аварийной ситуации температуры(температура ниже номинальной)
        /// </summary>
        private string messTENP = "";

        /// <summary>
        /// Последнее сообщение об ошибке или аварийной ситуации температуры(температура ниже номинальной)
        /// </summary>
        private string messTENT = "";

        /// <summary>
        /// Последнее сообщение об ошибке или аварийной ситуации уровня(уровень ниже номинального)
        /// </summary>
        private string messUENP = "";

        /// <summary>
        /// Последнее сообщение об ошибке или аварийной ситуации уровня(уровень ниже номинального)
        /// </summary>
        private string messUENT = "";

        /// <summary>
        /// Период сканирования состояния и условий управленяи процессом 
        /// </summary>
        private Timer timer = null;
        // Held by a tick and by WorkOff, so a stop waits for a tick that is still running.
        private readonly object timerLock = new object();

        /// <summary>
        /// Последнее сообщение записанное в ЛОГ-файл *.msg
        /// </summary>
        private string MessageWriteLog = "";
        
        /// <summary>
        /// Последнее сообщение записанное в ЛОГ-файл *.err
        /// </summary>
        private string MessageWriteLogErr = "";


        /// <summary>
        /// Переменная для управления временными состояниями процесса и его устройств
        /// </summary>
        private WorksDeviceSost_Wait_On _WorksDeviceTimer = new WorksDeviceSost_Wait_On();


        /// <summary>
        /// Конструктор класса
        /// </summary>
        public ProcessSpawning()
        {
            // Repeats the field initialisers. LoadFileIni later replaces these values, and its
            // fallbacks differ for the temperatures: 26 and 24 rather than 20.
            TimerInterval = 100;
            MinT_ENP = 20;
            MinT_ENT = 20;
            LenENP = 650;
            CycleWork = new WorkCycleSpawning();
            ErrorLoadID = false;
            // No timer exists until StartProcess. OnTimer and WorkOff both test for null before
            // using it.
            timer = null;
            IsInit = false;
            IsProcessStart = false;
        }

        /// <summary>
        /// Инициализация класса
        /// </summary>
        public void Init()
        {
            // Clears the ready and running flags first, so a load that throws leaves IsInit false
            // and StartProcess will not run.
            IsInit = false;
            IsProcessStart = false;
            startLenUENP = -1;
            // LoadFileIni writes its Cycle settings into this new object. The workCycle progress
            // fields keep whatever a new WorkCycleSpawning holds until StartProcess copies stored
            // progress in.
            CycleWork = new WorkCycleSpawning();
            try
            {
                // When Utils.ExistsFile reports the main ini absent, nothing is loaded and IsInit
                // stays false. The device ini files get no such check; a throw from any load lands
                // in the catch below.
                if(Utils.ExistsFile(AppDir + @"\Data\ProcessSpawning.ini"))
                {
                    // New sensor and valve objects drop readings and error text left from an
                    // earlier run. Each one gets the WorkData SQL connection string before its own
                    // ini file is read.
                    TENP = new WaterTemperature();
                    TENT = new WaterTemperature();
                    UENP = new WaterLevel();
                    UENT = new WaterLevel();
                    KN_ENP = new WaterValve();
                    KN_ENT = new WaterValve();
                    TENP.connSQLString = WorkData.ConnStrSQL;
                    TENT.connSQLString = WorkData.ConnStrSQL;
                    UENP.connSQLString = WorkData.ConnStrSQL;
                    UENT.connSQLString = WorkData.ConnStrSQL;
                    KN_ENP.connSQLString = WorkData.ConnStrSQL;
                    KN_ENT.connSQLString = WorkData.ConnStrSQL;
                    // The process settings load first, then each device's file. If any of these
                    // throws, the rest are skipped and IsInit stays false.
                    LoadFileIni(AppDir + @"\Data\ProcessSpawning.ini");
                    UENT.LoadFileIni(AppDir + @"\Data\UENT.ini");
                    UENP.LoadFileIni(AppDir + @"\Data\UENP.ini");
                    KN_ENP.LoadFileIni(AppDir + @"\Data\KN_ENP.ini");
                    KN_ENT.LoadFileIni(AppDir + @"\Data\KN_ENT.ini");
                    TENP.LoadFileIni(AppDir + @"\Data\TENP.ini");
                    TENT.LoadFileIni(AppDir + @"\Data\TENT.ini");
                    // Reached only when every load above returned without throwing.
                    IsInit = true;
                }
            }
            catch
            {
                // Swallows the exception. The only sign of failure is IsInit staying false.
                IsInit = false;
            }
        }
        
        /// <summary>
        /// Имя-файла дополнительного лога-сообщений процесса(только просматриваемые сообщения)
        /// </summary>
        private string DirNameProcessMess
        {
            get
            {
                // Built from AppDir on each read, so a change to AppDir moves later log output.
                return AppDir + @"\DataLog\" + NameProcess + @".msg";
            }
        }
        
        /// <summary>
        /// Имя-файла дополнительного лога-ошибок при работе процесса(только для ошибок)
        /// </summary>
        private string DirNameProcessErr
        {
            get
            {
                // Same as DirNameProcessMess, with the .err extension used by WriteLogErr.
                return AppDir + @"\DataLog\" + NameProcess + @".err";
            }
        }
        
        /// <summary>
        /// Загрузка из ini файла
        /// </summary>
        /// <param name="FileIni"></param>
        private void LoadFileIni(string FileIni)
        {
            // Every key is read from section MAIN. The second argument of each Utils.ObjToInt and
            // Utils.ObjToStr call is passed as the fallback for that key.
            IniFiles.IniFile ini_file = new IniFiles.IniFile(FileIni);
            if (ini_file != null)
            {
                // Tick period in milliseconds. StartProcess reads it only when it builds the
                // timer, so a new value takes effect on the next start.
                TimerInterval  = Utils.ObjToInt(ini_file.ReadINI("MAIN", "TimerInterval"), 100);
                // Minimum temperatures in degrees C. ReadValueAndInfoLog treats a reading below
                // either one as an error, which pauses the stage. For example, with MinT_ENP 26, a
                // TENP reading of 25 pauses the stage until a reading of 26 or more.
                MinT_ENP       = Utils.ObjToInt(ini_file.ReadINI("MAIN", "MinT_ENP"), 26);
                MinT_ENT       = Utils.ObjToInt(ini_file.ReadINI("MAIN", "MinT_ENT"), 24);
                // Fall in the UENP level that ends stage 0. For example, with a start level of 900
                // and LenENP 650, filling ends at the first tick that reads 250 or less.
                LenENP    = Utils.ObjToInt(ini_file.ReadINI("MAIN", "LenENP"), 650);
                // Limit on stage 0 in minutes, compared with the stage stopwatch. The fallback of
                // 6000 is 100 hours.
                TimeENP   = Utils.ObjToInt(ini_file.ReadINI("MAIN", "TimeENP"), 6000);
                // For each of stages 1 to 4: _Time is the stage length, compared with the value
                // Utils.SetTimeProcess derives from the stopwatch's elapsed minutes. _Wait and
                // _NasosOn go to StartTimerWaitOn as the wait and on values of that stage's valve
                // schedule.
                CycleWork.Cycle1_Time      = Utils.ObjToInt(ini_file.ReadINI("MAIN", "Cycle1_Time"), 2160);
                CycleWork.Cycle1_Wait      = Utils.ObjToInt(ini_file.ReadINI("MAIN", "Cycle1_Wait"), 60);
                CycleWork.Cycle1_NasosOn      = Utils.ObjToInt(ini_file.ReadINI("MAIN", "Cycle1_NasosOn"), 60);
                CycleWork.Cycle2_Time      = Utils.ObjToInt(ini_file.ReadINI("MAIN", "Cycle2_Time"), 6);
                CycleWork.Cycle2_Wait      = Utils.ObjToInt(ini_file.ReadINI("MAIN", "Cycle2_Wait"), 6);
                CycleWork.Cycle2_NasosOn      = Utils.ObjToInt(ini_file.ReadINI("MAIN", "Cycle2_NasosOn"), 360);
                CycleWork.Cycle3_Time      = Utils.ObjToInt(ini_file.ReadINI("MAIN", "Cycle3_Time"), 300);
                CycleWork.Cycle3_Wait      = Utils.ObjToInt(ini_file.ReadINI("MAIN", "Cycle3_Wait"), 60);
                CycleWork.Cycle3_NasosOn      = Utils.ObjToInt(ini_file.ReadINI("MAIN", "Cycle3_NasosOn"), 240);
                CycleWork.Cycle4_Time      = Utils.ObjToInt(ini_file.ReadINI("MAIN", "Cycle4_Time"), 720);
                CycleWork.Cycle4_Wait      = Utils.ObjToInt(ini_file.ReadINI("MAIN", "Cycle4_Wait"), 60);
                CycleWork.Cycle4_NasosOn      = Utils.ObjToInt(ini_file.ReadINI("MAIN", "Cycle4_NasosOn"), 60);

                // Logged when a stage begins with no stored progress for it. WriteLog ignores
                // blank text, so an empty value writes nothing.
                CycleWork.Cycle1_MessageStart                = Utils.ObjToStr(ini_file.ReadINI("MAIN", "Cycle1_MessageStart"), "");
                CycleWork.Cycle2_MessageStart                = Utils.ObjToStr(ini_file.ReadINI("MAIN", "Cycle2_MessageStart"), "");
                CycleWork.Cycle3_MessageStart                = Utils.ObjToStr(ini_file.ReadINI("MAIN", "Cycle3_MessageStart"), "");
                CycleWork.Cycle4_MessageStart                = Utils.ObjToStr(ini_file.ReadINI("MAIN", "Cycle4_MessageStart"), "");
                
                // Logged when the stage's time has been reached.
                CycleWork.Cycle1_MessageEnd                = Utils.ObjToStr(ini_file.ReadINI("MAIN", "Cycle1_MessageEnd"), "");
                CycleWork.Cycle2_MessageEnd                = Utils.ObjToStr(ini_file.ReadINI("MAIN", "Cycle2_MessageEnd"), "");
                CycleWork.Cycle3_MessageEnd                = Utils.ObjToStr(ini_file.ReadINI("MAIN", "Cycle3_MessageEnd"), "");
                CycleWork.Cycle4_MessageEnd                = Utils.ObjToStr(ini_file.ReadINI("MAIN", "Cycle4_MessageEnd"), "");
                
                // Passed to WriteLogMessageInfo, which frames non-empty text between separator
                // lines.
                CycleWork.Cycle1_MessageStartInfo                = Utils.ObjToStr(ini_file.ReadINI("MAIN", "Cycle1_MessageStartInfo"), "");
                CycleWork.Cycle2_MessageStartInfo                = Utils.ObjToStr(ini_file.ReadINI("MAIN", "Cycle2_MessageStartInfo"), "");
                CycleWork.Cycle3_MessageStartInfo                = Utils.ObjToStr(ini_file.ReadINI("MAIN", "Cycle3_MessageStartInfo"), "");
                CycleWork.Cycle4_MessageStartInfo                = Utils.ObjToStr(ini_file.ReadINI("MAIN", "Cycle4_MessageStartInfo"), "");
              
                CycleWork.Cycle1_MessageEndInfo                = Utils.ObjToStr(ini_file.ReadINI("MAIN", "Cycle1_MessageEndInfo"), "");
                CycleWork.Cycle2_MessageEndInfo                = Utils.ObjToStr(ini_file.ReadINI("MAIN", "Cycle2_MessageEndInfo"), "");
                CycleWork.Cycle3_MessageEndInfo                = Utils.ObjToStr(ini_file.ReadINI("MAIN", "Cycle3_MessageEndInfo"), "");
                CycleWork.Cycle4_MessageEndInfo                = Utils.ObjToStr(ini_file.ReadINI("MAIN", "Cycle4_MessageEndInfo"), "");
                
                // Operator prompts that ShowMessagesBoxWait sends to WorkData at stage start.
                // Empty text skips both the prompt and its wait.
                CycleWork.Cycle1_MessageStartWait                = Utils.ObjToStr(ini_file.ReadINI("MAIN", "Cycle1_MessageStartWait"), "");
                CycleWork.Cycle2_MessageStartWait                = Utils.ObjToStr(ini_file.ReadINI("MAIN", "Cycle2_MessageStartWait"), "");
                CycleWork.Cycle3_MessageStartWait                = Utils.ObjToStr(ini_file.ReadINI("MAIN", "Cycle3_MessageStartWait"), "");
                CycleWork.Cycle4_MessageStartWait                = Utils.ObjToStr(ini_file.ReadINI("MAIN", "Cycle4_MessageStartWait"), "");
               
                // Same as the start prompts, but shown after a stage ends.
                CycleWork.Cycle1_MessageEndWait                = Utils.ObjToStr(ini_file.ReadINI("MAIN", "Cycle1_MessageEndWait"), "");
                CycleWork.Cycle2_MessageEndWait                = Utils.ObjToStr(ini_file.ReadINI("MAIN", "Cycle2_MessageEndWait"), "");
                CycleWork.Cycle4_MessageEndWait                = Utils.ObjToStr(ini_file.ReadINI("MAIN", "Cycle4_MessageEndWait"), "");
                CycleWork.Cycle3_MessageEndWait                = Utils.ObjToStr(ini_file.ReadINI("MAIN", "Cycle3_MessageEndWait"), "");

                // Number of one-second polls ShowMessagesBoxWait makes for the start prompt. A
                // value of 0 or less switches it to its long loop of up to 36001 polls.
                CycleWork.Cycle1_MessageStartWaitTime                = Utils.ObjToInt(ini_file.ReadINI("MAIN", "Cycle1_MessageStartWaitTime"), 600);
                CycleWork.Cycle2_MessageStartWaitTime                = Utils.ObjToInt(ini_file.ReadINI("MAIN", "Cycle2_MessageStartWaitTime"), 600);
                CycleWork.Cycle3_MessageStartWaitTime                = Utils.ObjToInt(ini_file.ReadINI("MAIN", "Cycle3_MessageStartWaitTime"), 600);
                CycleWork.Cycle4_MessageStartWaitTime                = Utils.ObjToInt(ini_file.ReadINI("MAIN", "Cycle4_MessageStartWaitTime"), 600);
               
                // Poll count for the end prompts, used the same way.
                CycleWork.Cycle1_MessageEndWaitTime                = Utils.ObjToInt(ini_file.ReadINI("MAIN", "Cycle1_MessageEndWaitTime"), 600);
                CycleWork.Cycle2_MessageEndWaitTime                = Utils.ObjToInt(ini_file.ReadINI("MAIN", "Cycle2_MessageEndWaitTime"), 600);
                CycleWork.Cycle3_MessageEndWaitTime                = Utils.ObjToInt(ini_file.ReadINI("MAIN", "Cycle3_MessageEndWaitTime"), 600);
                CycleWork.Cycle4_MessageEndWaitTime                = Utils.ObjToInt(ini_file.ReadINI("MAIN", "Cycle4_MessageEndWaitTime"), 600);
            }
        }

        /// <summary>
        /// Запись сообщения в лог-файл
        /// </summary>
        /// <param name="str"></param>
        private void WriteLog(string str)
        {
            // Blank text is ignored. Text containing five dashes counts as a separator and is
            // always written as an empty line, without updating MessageWriteLog. Other text is
            // written only when its upper-cased form differs from the last one stored. For
            // example, the same info text logged twice in a row through WriteLogMessageInfo gives
            // only two empty lines the second time.
            if(str.Trim() != "")
            {
                if(str.IndexOf("-----") == -1)
                {
                    if(MessageWriteLog != str.ToUpper())
                    {
                        MessageWriteLog = str.ToUpper();
                        Utils.AddLogFile(DirNameProcessMess, str);
                    }
                }
                else Utils.AddLogFile(DirNameProcessMess, "");
            }
        }

        /// <summary>
        /// Запись сообщения в лог-файл
        /// </summary>
        /// <param name="str"></param>
        private void WriteLog(string str, ref string strLog)
        {
            // Keeps the last text in a field the caller passes in, so each valve has its own
            // memory and a state is logged once per change. messKN_ENT starts as the upper-cased
            // off text, so a closed valve is not logged at the first read but an open one is.
            // Unlike the other overloads, dashes get no special handling here.
            if (str.Trim() != "")
            {
                if (strLog != str.ToUpper())
                {

                    strLog = str.ToUpper();
                    Utils.AddLogFile(DirNameProcessMess, str);
                }
            }
        }

        /// <summary>
        /// Запись сообщения в лог-файл ошибок
        /// </summary>
        /// <param name="str"></param>
        private void WriteLogErr(string str)
        {
            // Same rules as the one-argument WriteLog, but writes to the .err file and compares
            // against MessageWriteLogErr.
            if(str.Trim() != "")
            {
                if(str.IndexOf("-----") == -1)
                {
                    if(MessageWriteLogErr != str.ToUpper())
                    {
                        MessageWriteLogErr = str.ToUpper();
                        Utils.AddLogFile(DirNameProcessErr, str);
                    }
                }
                else Utils.AddLogFile(DirNameProcessErr, "");
            }
        }
        
        /// <summary>
        /// Запись сообщения в лог-файл ошибок
        /// </summary>
        /// <param name="str"></param>
        private void WriteLogErr(string str, ref string strLog)
        {
            // Per-caller memory like WriteLog with ref. OnTimer clears messTENP, messTENT,
            // messUENP and messUENT on every good tick, so each return below a limit is logged
            // again.
            if (str.Trim() != "")
            {
                if (str.IndexOf("-----") == -1)
                {
                    if (strLog != str.ToUpper())
                    {
                        strLog = str.ToUpper();
                        Utils.AddLogFile(DirNameProcessErr, str);
                    }
                }
                else Utils.AddLogFile(DirNameProcessErr, "");
            }
        }

        /// <summary>
        /// Запуск процесса
        /// </summary>
        public void StartProcess()
        {
            try
            {
                // A failed earlier Init is retried here. If it fails again, nothing starts and
                // nothing is logged.
                if (IsInit == false) Init();
                if (IsInit == true)
                {
                    // Clearing these lets the stage-0 warnings be logged again on their first
                    // occurrence after a restart.
                    MessageErr0 = "";
                    MessageErrTemp0 = "";
                    timer = null;
                    // Each start builds its own timer using the interval LoadFileIni loaded.
                    // AutoReset is true, but OnTimer stops the timer at the top of each tick and
                    // restarts it at the end, so ticks do not overlap.
                    timer = new System.Timers.Timer();
                    timer.Interval = TimerInterval;
                    timer.Elapsed += new ElapsedEventHandler(OnTimer);
                    timer.AutoReset = true;
                    // -1 means no start level has been recorded, so stage 0 takes a fresh
                    // reference before it opens KN_ENP.
                    startLenUENP = -1;

                    // A null stopwatch makes the first tick of whichever stage runs create a new
                    // one.
                    StartCycleProcess = null;
                    intProcess = 0;
                    // Stored progress from WorkData. When present, its cycle lengths and schedule
                    // values replace the ini values, and the stage to resume is chosen from its
                    // workCycle values.
                    WorkCycleSpawning w = WorkData.GetProcessSpawningWork();
                    if(w != null)
                    {
                        CycleWork.Cycle1_Time = w.Cycle1_Time;
                        CycleWork.Cycle1_Wait = w.Cycle1_Wait;
                        CycleWork.Cycle1_NasosOn = w.Cycle1_NasosOn;
                        CycleWork.Cycle2_Time = w.Cycle2_Time;
                        CycleWork.Cycle2_Wait = w.Cycle2_Wait;
                        CycleWork.Cycle2_NasosOn = w.Cycle2_NasosOn;
                        CycleWork.Cycle3_Time = w.Cycle3_Time;
                        CycleWork.Cycle3_Wait = w.Cycle3_Wait;
                        CycleWork.Cycle3_NasosOn = w.Cycle3_NasosOn;
                        CycleWork.Cycle4_Time = w.Cycle4_Time;
                        CycleWork.Cycle4_Wait = w.Cycle4_Wait;
                        CycleWork.Cycle4_NasosOn = w.Cycle4_NasosOn;

                        CycleWork.workCycle0_Time = w.workCycle0_Time;
                        CycleWork.workCycle1_Time = w.workCycle1_Time;
                        CycleWork.workCycle2_Time = w.workCycle2_Time;
                        CycleWork.workCycle3_Time = w.workCycle3_Time;
                        CycleWork.workCycle4_Time = w.workCycle4_Time;

                        // The last non-zero progress value wins. For example, workCycle2_Time 15
                        // with the others 0 gives stage 2. Stored stage-0 progress alone resumes
                        // at stage 1, so filling is skipped. When all are 0, the run starts at
                        // stage 0.
                        if(CycleWork.workCycle0_Time != 0) intProcess = 1;
                        if(CycleWork.workCycle1_Time != 0) intProcess = 1;
                        if(CycleWork.workCycle2_Time != 0) intProcess = 2;
                        if(CycleWork.workCycle3_Time != 0) intProcess = 3;
                        if(CycleWork.workCycle4_Time != 0) intProcess = 4;
                        WorkData.ProcessStart(ID);
                    }
                    else 
                    {
                        // With nothing stored, the process is registered and a new progress record
                        // is created from the ini-loaded CycleWork.
                        WorkData.ProcessStart(ID);
                        WorkData.ProcessSpawningWorkStart(ID, CycleWork);
                    }

                    string GS = "";
                    // When the progress values sum to non-zero, the start line in the log gets the
                    // " (перегрузка)" suffix.
                    if((CycleWork.workCycle0_Time + 
                        CycleWork.workCycle1_Time +
                        CycleWork.workCycle2_Time +
                        CycleWork.workCycle3_Time +
                        CycleWork.workCycle4_Time) != 0)
                    {
                        GS = " (перегрузка)";
                    }
                  
                    // Set before the timer starts, so a prompt wait in the first tick is not cut
                    // short by the IsProcessStart check.
                    IsProcessStart = true;
                    WriteLog(@"--------------------------");
                    WriteLog(@"ЗАПУСК РЕЖИМА [НЕРЕСТОВЫЙ]" + GS);
                    // The timer is started as the very last step, so any throw before it leaves no
                    // ticks running.
                    timer.Start();
                }
            }
            catch
            {
                // Any exception while starting leaves IsProcessStart false and writes one line to
                // the .err log.
                IsProcessStart = false;
                WriteLogErr(@"ОШИБКА ЗАПУСКА РЕЖИМА [НЕРЕСТОВЫЙ]");
            }
        }

        /// <summary>
        /// Выключить все внешние устройства
        /// </summary>
        public void WorkOff()
        {
            // A tick waiting for the operator's message stops waiting once this is false.
            IsProcessStart = false;
            lock (timerLock)
            if (timer != null)
            {
                // Stop and Close release the timer. Setting it to null makes any tick still queued
                // skip its body, because OnTimer tests the field under the same lock.
                timer.Stop();
                timer.Close();
                timer = null;
            }
            // Both valves are closed even when there was no timer, whatever the last read showed,
            // since the last tick may have just opened one.
            KN_ENT.WriteValue(false);
            KN_ENP.WriteValue(false);
        }

        /// <summary>
        /// Остановка процесса
        /// </summary>
        public void StopProcess()
        {
            try
            {
                // The process record in WorkData is ended only when GetProcess reports it
                // non-zero. The stage-progress record is then ended too.
                if (WorkData.GetProcess(ID) != 0) WorkData.ProcessStop(ID);
                WorkData.ProcessSpawningWorkStop(ID);
                if(StartCycleProcess != null)
                {
                    // Stops the stopwatch only if it is running; the finally block drops it in any
                    // case.
                    if(StartCycleProcess.IsRunning == true)
                    StartCycleProcess.Stop();
                }
                // Ends the valve schedule before WorkOff closes the timer and both valves.
                StopTimerWaitOn();

                WorkOff();
            }
            finally
            {
                // Runs even when a WorkData call throws, so the object is left with no stage, no
                // stopwatch and no timer reference. The exception is not caught here and still
                // leaves the method.
                intProcess = -1;
                StartCycleProcess = null;
                IsProcessStart = false;
                timer = null;
                WriteLog(@"ЗАВЕРШЕНИЕ РЕЖИМА [НЕРЕСТОВЫЙ]");
            }
        }

        /// <summary>
        /// Первоначальная инициализации и чтение информации с датчиков
        /// </summary>
        protected bool ReadValueAndInfoLog()
        {
            // Returns true when any check fails: a device read that fails, a temperature below its
            // minimum, or a level below that sensor's LevelSU. Every read is attempted even after
            // an earlier one fails, so all six devices are read on each call.
            bool Err = false;

            if (TENP.ReadValue() == false) Err = true;
            if (TENT.ReadValue() == false) Err = true;
            if (UENP.ReadValue() == false) Err = true;
            if (UENT.ReadValue() == false) Err = true;

            if (KN_ENP.ReadValue() == false) Err = true;
            if (KN_ENT.ReadValue() == false) Err = true;

            // Logs each valve's state only when it changes, using the per-valve memory in
            // messKN_ENT and messKN_ENP. ShowMessagesBoxWait also calls this method, so valve
            // changes are still logged during operator waits.
            if (KN_ENT.SostOnOff == true) WriteLog(RybFerma.Constants.constKN_ENT_On, ref messKN_ENT);
            else WriteLog(RybFerma.Constants.constKN_ENT_Off, ref messKN_ENT);

            if (KN_ENP.SostOnOff == true) WriteLog(RybFerma.Constants.constKN_ENP_On, ref messKN_ENP);
            else WriteLog(RybFerma.Constants.constKN_ENP_Off, ref messKN_ENP);
            
            // Threshold checks on the values just read. For example, UENT.Level 40 with LevelSU 50
            // counts as an error, while a level equal to LevelSU does not.
            if (TENT.Temperature < MinT_ENT) Err = true;
            if (TENP.Temperature < MinT_ENP) Err = true;

            if (UENT.Level < UENT.LevelSU) Err = true;
            if (UENP.Level < UENP.LevelSU) Err = true;
            return Err;
        }

        /// <summary>
        /// Управление процессом
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        protected void OnTimer(Object sender, ElapsedEventArgs args)
        {
            lock (timerLock)
            if(timer != null)
            {
                // Set only by stage 5. It makes the finally block call StopProcess instead of
                // restarting the timer.
                bool prStop = false;
                try
                {
                    // Stopping at the top keeps AutoReset from queuing more ticks while this one
                    // blocks, for example for minutes in ShowMessagesBoxWait. The finally block
                    // restarts the timer.
                    timer.Stop();
                    ErrorLoadID = ReadValueAndInfoLog();
                    if (ErrorLoadID == false)
                    {
                        //Удаляем сообщений о темп. и уровне
                        if (messTENP != "") messTENP = "";
                        if (messTENT != "") messTENT = "";
                        if (messUENP != "") messUENP = "";
                        if (messUENT != "") messUENT = "";

                        switch (intProcess)
                        {
                            case 0:
                                // The filling stopwatch starts on the first stage-0 tick, before
                                // any level check. TimeENP therefore also covers time spent
                                // waiting for the tank to reach its normal level and temperature.
                                if(StartCycleProcess == null) 
                                {
                                    StartCycleProcess = new Stopwatch();
                                    StartCycleProcess.Start();
                                }
                                // Starts the clock again after a pause by the error branch.
                                if(StartCycleProcess.IsRunning == false) StartCycleProcess.Start();
                                // No reference level yet. Filling begins only when UENP is at or
                                // above LevelNormU and TENP is at or above MinT_ENP; the level at
                                // that moment becomes the reference.
                                if(startLenUENP == -1)
                                {
                                    if(UENP.Level >= UENP.LevelNormU)
                                    {
                                        if (TENP.Temperature >= MinT_ENP)
                                        {
                                            startLenUENP = UENP.Level;
                                            WorkData.ProcessSpawningMessageErr(ID, @"");
                                            WriteLog(@"НАЧАЛО ЗАПОЛНЕНИЯ НЕРЕСТОВОГО БАССЕЙНА");
                                        }
                                        else
                                        {
                                            // Each warning is sent to WorkData and logged once
                                            // while it stays the same. MessageErrTemp0 is cleared
                                            // only by StartProcess, and MessageErr0 also by the
                                            // level-recovered branch below.
                                            if (MessageErrTemp0 != @"ТЕМПЕРАТУРА В ЁМКОСТИ НАГPЕВА ВОДЫ ПРОИЗВОДИТЕЛЯ НИЖЕ НОМИНАЛЬНОЙ ТЕМПЕРАТУРЫ")
                                            {
                                                MessageErrTemp0 = @"ТЕМПЕРАТУРА В ЁМКОСТИ НАГPЕВА ВОДЫ ПРОИЗВОДИТЕЛЯ НИЖЕ НОМИНАЛЬНОЙ ТЕМПЕРАТУРЫ";
                                                WorkData.ProcessSpawningMessageErr(ID, MessageErrTemp0);
                                                WriteLog(MessageErrTemp0);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (MessageErr0 != @"УРОВЕНЬ ЁМКОСТИ НАГPЕВА ВОДЫ ПРОИЗВОДИТЕЛЯ НИЖЕ НОМИНАЛЬНОГО УРОВНЯ(ЗАПОЛНЯЕМ ЁМКОСТЬ)")
                                        {
                                            MessageErr0 = @"УРОВЕНЬ ЁМКОСТИ НАГPЕВА ВОДЫ ПРОИЗВОДИТЕЛЯ НИЖЕ НОМИНАЛЬНОГО УРОВНЯ(ЗАПОЛНЯЕМ ЁМКОСТЬ)";
                                            WorkData.ProcessSpawningMessageErr(ID, MessageErr0);
                                            WriteLog(MessageErr0);
                                        }
                                    }
                                }
                                else
                                {
                                    // Once filling has begun, every tick clears the WorkData error
                                    // text.
                                    WorkData.ProcessSpawningMessageErr(ID, @"");
                                    if (UENP.Level >= UENP.LevelNormU)
                                    {
                                        // Logs once that the level has recovered after a low-level
                                        // warning, then clears MessageErr0 so a later drop can be
                                        // reported again.
                                        if(MessageErr0 == "УРОВЕНЬ ЁМКОСТИ НАГPЕВА ВОДЫ ПРОИЗВОДИТЕЛЯ НИЖЕ НОМИНАЛЬНОГО УРОВНЯ(ЗАПОЛНЯЕМ ЁМКОСТЬ)")
                                        {
                                            MessageErr0 = @"УРОВЕНЬ ЁМКОСТИ НАГPЕВА ВОДЫ ПРОИЗВОДИТЕЛЯ РАВЕН ИЛИ ВЫШЕ НОМИНАЛЬНОГО УРОВНЯ";
                                            WriteLog(MessageErr0);
                                            MessageErr0 = "";
                                        }
                                    }
                                    // Filling ends when the level has fallen by LenENP from the
                                    // reference. For example, with a reference of 900 and LenENP
                                    // 650, the tick that reads 250 or less records stage 0 as
                                    // done, moves to stage 1 and closes both valves.
                                    if(UENP.Level <= (startLenUENP - LenENP))
                                    {
                                        WriteLog(@"ЗАВЕРШЕНИЕ ЗАПОЛНЕНИЯ НЕРЕСТОВОГО БАССЕЙНА");
                                        WorkData.ProcessSpawningWorkCurrent(ID, 0, 1);
                                        intProcess = 1;
                                        StartCycleProcess = null;
                                        StopKN_ENT();
                                        StopKN_ENP();
                                    }
                                    else
                                    {
                                        // Otherwise KN_ENP is kept open. StartKN_ENP writes only
                                        // when the last read showed the valve closed.
                                        StartKN_ENP();
                                    }
                                }
                                // Time limit on filling, in minutes, unless filling has just ended.
                                if(StartCycleProcess != null && StartCycleProcess.Elapsed.TotalMinutes > TimeENP)
                                {
                                    WriteLog(@"ЗАВЕРШЕНИЕ ЗАПОЛНЕНИЯ НЕРЕСТОВОГО БАССЕЙНА(ПО ВРЕМЕНИ)");
                                    WorkData.ProcessSpawningWorkCurrent(ID, 0, 1);
                                    intProcess = 1;
                                    StartCycleProcess = null;
                                    StopKN_ENT();
                                    StopKN_ENP();
                                }
                                break;
                            // Stage 1 drives KN_ENP on the Cycle1 schedule and holds KN_ENT
                            // closed.
                            case 1:
                                if(StartCycleProcess == null) 
                                {
                                    // Start texts are logged only when no stored progress exists
                                    // for this stage, so a resumed stage does not log its start
                                    // again. The operator prompt is shown either way.
                                    if (CycleWork.workCycle1_Time == 0)
                                    {
                                        WriteLog(CycleWork.Cycle1_MessageStart);
                                        WriteLogMessageInfo(CycleWork.Cycle1_MessageStartInfo);
                                    }
                                    // Blocks this tick, with timerLock held, until the prompt is
                                    // cleared or its polls run out. The stopwatch is created only
                                    // afterwards, so the wait does not count toward the stage
                                    // time.
                                    ShowMessagesBoxWait(CycleWork.Cycle1_MessageStartWait, CycleWork.Cycle1_MessageStartWaitTime); //ПРОСМОТР СООБЩЕНИЯ


                                    StartCycleProcess = new Stopwatch();
                                    StartCycleProcess.Start();
                                    // Any earlier schedule is stopped before a new one is built
                                    // with this stage's wait and on values.
                                    StopTimerWaitOn();
                                    StartTimerWaitOn(CycleWork.Cycle1_Wait, CycleWork.Cycle1_NasosOn);
                                }
                                if(StartCycleProcess.IsRunning == false) StartCycleProcess.Start();
                                // Calls StartOfPause on a schedule the error branch left paused.
                                if(_WorksDeviceTimer.IsPause == true) _WorksDeviceTimer.StartOfPause(); 
                                 
                                // Utils.SetTimeProcess gets the stopwatch's elapsed minutes, the
                                // stage length and the stored progress. Its result is reported to
                                // WorkData on every tick and compared with the stage length.
                                int pTime = Utils.SetTimeProcess(StartCycleProcess.Elapsed.TotalMinutes, CycleWork.Cycle1_Time, CycleWork.workCycle1_Time);
                                WorkData.ProcessSpawningWorkCurrent(ID, 1, pTime);
                                // When the stage length is reached, the schedule and stopwatch are
                                // dropped and both valves are closed. intProcess moves to 2 before
                                // the end texts and prompt, so the tick after the prompt starts
                                // stage 2.
                                if(pTime >= CycleWork.Cycle1_Time)
                                {
                                    StopTimerWaitOn();
                                    intProcess = 2;
                                    StartCycleProcess.Stop();
                                    StartCycleProcess = null;
                                    StopKN_ENP();
                                    StopKN_ENT();
                                    if(CycleWork.Cycle1_MessageEnd != "") WriteLog(CycleWork.Cycle1_MessageEnd); //ЗАПИСЬ В ЛОГ
                                    if(CycleWork.Cycle1_MessageEndInfo != "") WriteLogMessageInfo(CycleWork.Cycle1_MessageEndInfo); //ЗАПИСЬ В ЛОГ
                                    ShowMessagesBoxWait(CycleWork.Cycle1_MessageEndWait, CycleWork.Cycle1_MessageEndWaitTime); //ПРОСМОТР СООБЩЕНИЯ
                                }
                                else
                                {
                                    // While the stage runs, KN_ENP follows the schedule's
                                    // WorkProcess_Sost and KN_ENT is held closed.
                                    if(_WorksDeviceTimer.WorkProcess_Sost == true) StartKN_ENP();
                                    else StopKN_ENP();
                                    StopKN_ENT();
                                }
                                break;
                            // Stages 2 to 4 repeat the steps of stage 1 with their own Cycle
                            // values, but drive KN_ENT and hold KN_ENP closed.
                            case 2:
                                if (StartCycleProcess == null)
                                {
                                    if (CycleWork.workCycle2_Time == 0)
                                    {
                                        WriteLog(CycleWork.Cycle2_MessageStart);
                                        WriteLogMessageInfo(CycleWork.Cycle2_MessageStartInfo);
                                    }
                                    ShowMessagesBoxWait(CycleWork.Cycle2_MessageStartWait, CycleWork.Cycle2_MessageStartWaitTime); //ПРОСМОТР СООБЩЕНИЯ

                                    StartCycleProcess = new Stopwatch();
                                    StartCycleProcess.Start();
                                    StopTimerWaitOn();
                                    StartTimerWaitOn(CycleWork.Cycle2_Wait, CycleWork.Cycle2_NasosOn);
                                }
                                if(StartCycleProcess.IsRunning == false) StartCycleProcess.Start();
                                if(_WorksDeviceTimer.IsPause == true) _WorksDeviceTimer.StartOfPause();

                                // Same derivation as in stage 1, from Cycle2_Time and
                                // workCycle2_Time.
                                int pTime1 = Utils.SetTimeProcess(StartCycleProcess.Elapsed.TotalMinutes, CycleWork.Cycle2_Time, CycleWork.workCycle2_Time);
                                WorkData.ProcessSpawningWorkCurrent(ID, 2, pTime1);
                                if(pTime1 >= CycleWork.Cycle2_Time)
                                {
                                    StopTimerWaitOn();
                                    StartCycleProcess.Stop();
                                    StartCycleProcess = null;
                                    intProcess = 3;
                                    StopKN_ENT();
                                    StopKN_ENP();
                                    // Unlike stage 1, the end texts here are not checked for
                                    // empty; WriteLog and WriteLogMessageInfo skip them anyway.
                                    WriteLog(CycleWork.Cycle2_MessageEnd); //ЗАПИСЬ В ЛОГ
                                    WriteLogMessageInfo(CycleWork.Cycle2_MessageEndInfo); //ЗАПИСЬ В ЛОГ
                                    ShowMessagesBoxWait(CycleWork.Cycle2_MessageEndWait, CycleWork.Cycle2_MessageEndWaitTime); //ПРОСМОТР СООБЩЕНИЯ
                                }
                                else
                                {
                                    // KN_ENT follows the schedule state; KN_ENP stays closed for
                                    // the whole stage.
                                    if(_WorksDeviceTimer.WorkProcess_Sost == true) StartKN_ENT();
                                    else StopKN_ENT();
                                    StopKN_ENP();
                                }
                                break;
                            // Stage 3 uses the Cycle3 values and moves on to stage 4.
                            case 3:
                                if (StartCycleProcess == null)
                                {
                                    if (CycleWork.workCycle3_Time == 0)
                                    {
                                        WriteLog(CycleWork.Cycle3_MessageStart);
                                        WriteLogMessageInfo(CycleWork.Cycle3_MessageStartInfo);
                                    }
                                    ShowMessagesBoxWait(CycleWork.Cycle3_MessageStartWait, CycleWork.Cycle3_MessageStartWaitTime); //ПРОСМОТР СООБЩЕНИЯ

                                    StartCycleProcess = new Stopwatch();
                                    StartCycleProcess.Start();
                                    StopTimerWaitOn();
                                    StartTimerWaitOn(CycleWork.Cycle3_Wait, CycleWork.Cycle3_NasosOn);
                                }
                                if(StartCycleProcess.IsRunning == false) StartCycleProcess.Start();
                                if(_WorksDeviceTimer.IsPause == true) _WorksDeviceTimer.StartOfPause();

                                // Progress for stage 3, reported to WorkData with stage number 3.
                                int pTime2 = Utils.SetTimeProcess(StartCycleProcess.Elapsed.TotalMinutes, CycleWork.Cycle3_Time, CycleWork.workCycle3_Time);
                                WorkData.ProcessSpawningWorkCurrent(ID, 3, pTime2);
                                if(pTime2 >= CycleWork.Cycle3_Time)
                                {
                                    intProcess = 4;
                                    StopTimerWaitOn();
                                    StartCycleProcess.Stop();
                                    StartCycleProcess = null;
                                    StopKN_ENT();
                                    StopKN_ENP();
                                    WriteLog(CycleWork.Cycle3_MessageEnd); //ЗАПИСЬ В ЛОГ
                                    WriteLogMessageInfo(CycleWork.Cycle3_MessageEndInfo); //ЗАПИСЬ В ЛОГ
                                    ShowMessagesBoxWait(CycleWork.Cycle3_MessageEndWait, CycleWork.Cycle3_MessageEndWaitTime); //ПРОСМОТР СООБЩЕНИЯ
                                }
                                else
                                {
                                    if(_WorksDeviceTimer.WorkProcess_Sost == true) StartKN_ENT();
                                    else StopKN_ENT();
                                    StopKN_ENP();
                                }
                                break;
                            // Stage 4 uses the Cycle4 values and is the last timed stage.
                            case 4:
                                if (StartCycleProcess == null)
                                {
                                    if (CycleWork.workCycle4_Time == 0)
                                    {
                                        WriteLog(CycleWork.Cycle4_MessageStart);
                                        WriteLogMessageInfo(CycleWork.Cycle4_MessageStartInfo);
                                    }
                                    ShowMessagesBoxWait(CycleWork.Cycle4_MessageStartWait, CycleWork.Cycle4_MessageStartWaitTime); //ПРОСМОТР СООБЩЕНИЯ

                                    StartCycleProcess = new Stopwatch();
                                    StartCycleProcess.Start();
                                    StopTimerWaitOn();
                                    StartTimerWaitOn(CycleWork.Cycle4_Wait, CycleWork.Cycle4_NasosOn);
                                }
                                if(StartCycleProcess.IsRunning == false) StartCycleProcess.Start();
                                if(_WorksDeviceTimer.IsPause == true) _WorksDeviceTimer.StartOfPause();

                                int pTime3 = Utils.SetTimeProcess(StartCycleProcess.Elapsed.TotalMinutes, CycleWork.Cycle4_Time, CycleWork.workCycle4_Time);
                                WorkData.ProcessSpawningWorkCurrent(ID, 4, pTime3);
                                if (pTime3 >= CycleWork.Cycle4_Time)
                                {
                                    // After stage 4, the next tick enters case 5.
                                    intProcess = 5;
                                    StopTimerWaitOn();
                                    StartCycleProcess.Stop();
                                    StartCycleProcess = null;
                                    StopKN_ENT();
                                    StopKN_ENP();
                                    WriteLog(CycleWork.Cycle4_MessageEnd); //ЗАПИСЬ В ЛОГ
                                    WriteLogMessageInfo(CycleWork.Cycle4_MessageEndInfo); //ЗАПИСЬ В ЛОГ
                                    ShowMessagesBoxWait(CycleWork.Cycle4_MessageEndWait, CycleWork.Cycle4_MessageEndWaitTime); //ПРОСМОТР СООБЩЕНИЯ
                                }
                                else
                                {
                                    if(_WorksDeviceTimer.WorkProcess_Sost == true) StartKN_ENT();
                                    else StopKN_ENT();
                                    StopKN_ENP();
                                }
                                break;
                            // Closes both valves and sets prStop. StopProcess then runs from the
                            // finally block while this thread still holds timerLock; WorkOff's own
                            // lock on it succeeds because a C# lock can be re-entered by the same
                            // thread.
                            case 5:
                                StopKN_ENT();
                                StopKN_ENP();
                                prStop = true;
                                break;
                        }
                    }
                    else
                    {
                        // Builds one message from each device's MsgError. It goes to the .err log
                        // only when it differs from the last one, held in ErrorLoadStr. A failed
                        // read with all readings still within limits is logged but does not pause
                        // the stage.
                        string Msg = "";
                        if (TENP.MsgError != "") Msg = Msg + "\r\nДАТЧИК ТЕМПЕРАТУРЫ[TENP] ёмкости нагрева воды производителя:" + TENP.MsgError + "; ";
                        if (TENT.MsgError != "") Msg = Msg + "\r\nДАТЧИК ТЕМПЕРАТУРЫ[TENT] ёмкости нагрева воды товарной рыбы:" + TENT.MsgError + "; ";
                        if (UENP.MsgError != "") Msg = Msg + "\r\nДАТЧИК УРОВЕНЯ[UENP] ёмкости нагрева воды производителя:" + UENP.MsgError + "; ";
                        if (UENT.MsgError != "") Msg = Msg + "\r\nДАТЧИК УРОВЕНЯ[UENT] ёмкости нагрева воды товарной рыбы:" + UENT.MsgError + "; ";
                        if (KN_ENP.MsgError != "") Msg = Msg + "\r\nКРАН С ЭЛЕКТРОПРИВОДОМ[KN_ENP] подачи вода из ёмкости нагрева воды производителя:" + KN_ENP.MsgError + "; ";
                        if (KN_ENT.MsgError != "") Msg = Msg + "\r\nКРАН С ЭЛЕКТРОПРИВОДОМ[KN_ENT] подачи вода из ёмкости нагрева воды товарной рыбы:" + KN_ENT.MsgError + "; ";
                        // The "ОШИБКА: " prefix is added only when at least one device reported
                        // text.
                        if (Msg != "") Msg = "ОШИБКА: " + Msg;
                        if (ErrorLoadStr != Msg)
                        {
                            ErrorLoadStr = Msg;
                            WriteLogErr(ErrorLoadStr);
                        }

                        // Each breach is logged once per occurrence through its own mess field,
                        // stops the stage stopwatch and pauses the valve schedule. intProcess is
                        // left unchanged and no valve is written here, so the valves keep their
                        // last commanded state.
                        if (TENT.Temperature < MinT_ENT)
                        {
                            WriteLogErr("Температура воды в ёмкости нагрева товарной рыбы ниже допустимого значения (" + MinT_ENT.ToString() + ")", ref messTENT);
                            if(StartCycleProcess != null)
                            {
                                if(StartCycleProcess.IsRunning == true)
                                StartCycleProcess.Stop();
                            }
                            if(_WorksDeviceTimer != null && _WorksDeviceTimer.IsPause == false) _WorksDeviceTimer.Pause();
                        }
                        // Same steps for the ENP tank's temperature.
                        if (TENP.Temperature < MinT_ENP)
                        {
                            WriteLogErr("Температура воды в ёмкости нагрева производителя ниже допустимого значения (" + MinT_ENP.ToString() + ")", ref messTENP);
                            if(StartCycleProcess != null)
                            {
                                if(StartCycleProcess.IsRunning == true) 
                                StartCycleProcess.Stop();
                            }
                            if(_WorksDeviceTimer != null && _WorksDeviceTimer.IsPause == false) _WorksDeviceTimer.Pause();
                        }
                        // Same steps for the ENT tank's level, with the sensor's LevelSU as the
                        // limit.
                        if(UENT.Level < UENT.LevelSU)
                        {
                            WriteLogErr("Уровень в ёмкости воды нагрева товарной рыбы ниже допустимого значения (" + UENT.LevelSU.ToString() + ")", ref messUENT);
                            if(StartCycleProcess != null) 
                            {
                                if(StartCycleProcess.IsRunning == true) 
                                StartCycleProcess.Stop();
                            }
                            if(_WorksDeviceTimer != null && _WorksDeviceTimer.IsPause == false) _WorksDeviceTimer.Pause();
                        }
                        // Same steps for the ENP tank's level.
                        if(UENP.Level < UENP.LevelSU)
                        {
                            WriteLogErr("Уровень в ёмкости воды нагрева производителя ниже допустимого значения (" + UENP.LevelSU.ToString() + ")", ref messUENP);
                            if(StartCycleProcess != null) 
                            {
                                if(StartCycleProcess.IsRunning == true)
                                StartCycleProcess.Stop();
                            }
                            if(_WorksDeviceTimer != null && _WorksDeviceTimer.IsPause == false) _WorksDeviceTimer.Pause();
                        }
                    }
                }
                finally
                {
                    // Restarts the timer unless stage 5 ran, even when the body threw, so one
                    // failed tick does not end the loop.
                    if (prStop == false) timer.Start();
                    else StopProcess();
                }
            }
        }

        /// <summary>
        /// Выводит сообщение из БД с ожиданием
        /// </summary>
        private void WriteLogMessageInfo(string mess)
        {
            // Frames non-empty text between two separator lines, which WriteLog writes as empty
            // lines. Upper-casing the text does not change WriteLog's repeat check, since that
            // check compares upper-cased forms.
            if(mess != "")
            {  
                WriteLog(@"----------");
                WriteLog(mess.ToUpper());
                WriteLog(@"----------");
            }
        }

        /// <summary>
        /// Выводит окно сообщения с установленной БД
        /// </summary>
        private void ShowMessagesBoxWait(string MessageWait, int MessageWaitTime)
        {
            // Empty prompt text skips both the WorkData call and the wait.
            if(MessageWait != "")
            {
                // Sends the message and its timeout to the database, where the operator sees it.
                // The loop then waits for the text to be cleared there, or for the process to be
                // switched off.
                WorkData.ProcessSpawningMessageWait(ID, MessageWaitTime, MessageWait);
                // A positive count bounds the loop at MessageWaitTime+1 one-second sleeps. For
                // example, 600 polls at most 601 times, and on the last pass the stored prompt is
                // replaced with empty text.
                if(MessageWaitTime > 0)
                {
                    for(int i = 0; i <= MessageWaitTime; i++)
                    {
                        if(WorkData.GetProcessSpawningMessageWait() == "" || !IsProcessStart) break;
                        Thread.Sleep(1000);
                        if(i >= MessageWaitTime) WorkData.ProcessSpawningMessageWait(ID, 600, ""); //Время просмотра сообщений ограничиваем
                        // Devices are still read and valve changes logged during the wait. The
                        // result is ignored, so a sensor fault does not end the wait.
                        ReadValueAndInfoLog();
                    }
                }
                else
                {
                    //Сообщение отображается до нажатия "ОК "
                    for(int i = 0; i <= 36000; i++)
                    {
                        if(WorkData.GetProcessSpawningMessageWait() == "" || !IsProcessStart) break;
                        Thread.Sleep(1000);
                        if(i >= 36000) WorkData.ProcessSpawningMessageWait(ID, 600, ""); //Время просмотра сообщений ограничиваем
                        ReadValueAndInfoLog();
                    }
                }
            }
        }


        /// <summary>
        /// Запуск крана 
        /// </summary>
        private void StartKN_ENT()
        {
            // Writes only when SostOnOff, refreshed by ReadValueAndInfoLog, shows the valve
            // closed, so an open valve is not commanded again on every tick.
            if(KN_ENT.SostOnOff == false) KN_ENT.WriteValue(true);
        }

        /// <summary>
        /// Остановка крана 
        /// </summary>
        private void StopKN_ENT()
        {
            // Writes only when the last read showed KN_ENT open.
            if(KN_ENT.SostOnOff == true) KN_ENT.WriteValue(false);
        }

        /// <summary>
        /// Запуск крана 
        /// </summary>
        private void StartKN_ENP()
        {
            // Same check as StartKN_ENT, for KN_ENP.
            if(KN_ENP.SostOnOff == false) KN_ENP.WriteValue(true);
        }

        /// <summary>
        /// Остановка крана 
        /// </summary>
        private void StopKN_ENP()
        {
            // Writes only when the last read showed KN_ENP open.
            if (KN_ENP.SostOnOff == true) KN_ENP.WriteValue(false);
           
        }

        /// <summary>
        /// Запуск временной программы включения оборудования
        /// </summary>
        public void StartTimerWaitOn(int _Wait, int _On)
        {
            try
            {
                // Replaces the schedule with a new one, setting its on and wait values before
                // StartTimer. If StartTimer throws, the field keeps the new object and the error
                // goes to WorkData's error log instead of the caller.
                _WorksDeviceTimer = new WorksDeviceSost_Wait_On();
                _WorksDeviceTimer.WorkProcess_On = _On;
                _WorksDeviceTimer.WorkProcess_Wait = _Wait;
                _WorksDeviceTimer.StartTimer();
            }
            catch (Exception e)
            {
                WorkData.AddLogError("ERROR:ProcessSpawning->StartTimerWaitOn\r\n" + e.Message);
            }
        }

        /// <summary>
        /// Остановка временной программы включения оборудования
        /// </summary>
        public void StopTimerWaitOn()
        {
            try
            {
                // Leaves the field null whether StopTimer succeeds or throws. The inner finally
                // clears it, and the outer catch swallows the exception, so callers may call this
                // when no schedule exists.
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
