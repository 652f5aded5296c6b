/*
 * Runs as a Windows service that polls a process list on a timer and switches twelve farm process
 * objects on or off to match it. The constructor prepares the Data and DataLog folders and loads
 * Constants.ini. OnStart loads settings, builds the process objects in ProcessInit and starts a
 * repeating timer. Each OnTimer pass reloads the list through WorkData and, for each entry, keeps
 * a running process current, starts a stopped one along with the processes it needs, or stops it.
 * OnStop shuts the timer down under the same lock a pass holds, then switches every process off,
 * with the static WorkData shared by all of these for settings, the process list and logging.
 */
using System;
using System.ComponentModel;
using System.ServiceProcess;
using System.Timers;
using System.Threading;
using System.IO;
using RybFerma;

namespace RybFermaProcessServer
{
    /// <summary>
    /// The process fields stay null until OnStart loads settings and ProcessInit runs, and every
    /// method that reaches them runs after that or checks for null.
    /// </summary>
    public class ServiceProcess : ServiceBase
    {
        /// <summary>
        /// Null before OnStart, after a failed settings load and after OnStop. OnTimer does nothing
        /// when it finds it null, so an Elapsed event that arrives after a stop is ignored.
        /// </summary>
        System.Timers.Timer timer;
        // Held by a polling pass and by OnStop, so a stop waits for a pass that is still running.
        private readonly object timerLock = new object();
        /// <summary>
        /// Backing fields for the twelve process objects. ProcessInit fills them, and the rest of
        /// the class reaches them only through the private properties below.
        /// </summary>
        private ProcessNE wProcessNE1;                           // Объект работы с ПИ для НЕ             
        private ProcessHot_P wProcessHot_P1;                     // Объект работы с ПИ для горячей воды поддержание
        private ProcessHot_T wProcessHot_T1;                     // Объект работы с ПИ для горячей воды поддержание
        private ProcessHotDoliv_P wProcessHotDoliv_P1;           // Объект работы с ПИ для горячей воды доливка
        private ProcessHotDoliv_T wProcessHotDoliv_T1;           // Объект работы с ПИ для горячей воды доливка
        private ProcessIncub wProcessIncub1;                     // Объект работы с ПИ для инкубации
        private ProcessSpawning wProcessSpawning1;               // Объект работы с ПИ для нереста
        private ProcessPreSale wProcessPreSale1;                 // Объект работы с ПИ для предреализа
        private ProcessContent wProcessContent1;                 // Объект работы с ПИ для выдержки
        private ProcessProduct wProcessProduct1;                 // Объект работы с ПИ для продукта
        private ProcessOxygen wProcessOxygen1;                   // Объект работы с ПИ для Кислорода
        private ProcessStartWork wProcessStartW1;                // Объект работы с ПИ для запуска

        /// <summary>
        /// Created empty in InitializeComponent and disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Runs when the service object is created, before OnStart, so Constants are already loaded
        /// when settings are read and the process objects are built.
        /// </summary>
        public ServiceProcess()
        {
            InitializeComponent();

            // The log folder, the data folder, Constants.ini and the AppDir handed to each process
            // object in ProcessInit are all derived from this static value.
            WorkData.AppDir = AppDomain.CurrentDomain.BaseDirectory;                    // Получаем рабочую директорию

            // Создаём директорию для логов
            if (!Directory.Exists(WorkData.AppDir + @"\DataLog"))                        // Создаём директорию для логов
                Directory.CreateDirectory(WorkData.AppDir + @"\DataLog");
            // Создаём директорию для данных используемых в программе
            if (!Directory.Exists(WorkData.AppDir + @"\Data"))                           // Создаём директорию для профилей
                Directory.CreateDirectory(WorkData.AppDir + @"\Data");

            // The Data folder is created just above, so this path always sits in an existing
            // directory.
            Constants.LoadINI(WorkData.AppDir + @"\Data\Constants.ini");
        }

        /// <summary>
        /// Each property reads or writes its backing field directly. All uses in this class go
        /// through these properties, never through the fields.
        /// </summary>
        private ProcessNE wProcessNE { get => wProcessNE1; set => wProcessNE1 = value; }
        private ProcessHot_P wProcessHot_P { get => wProcessHot_P1; set => wProcessHot_P1 = value; }
        private ProcessHot_T wProcessHot_T { get => wProcessHot_T1; set => wProcessHot_T1 = value; }
        private ProcessHotDoliv_P wProcessHotDoliv_P { get => wProcessHotDoliv_P1; set => wProcessHotDoliv_P1 = value; }
        private ProcessHotDoliv_T wProcessHotDoliv_T { get => wProcessHotDoliv_T1; set => wProcessHotDoliv_T1 = value; }
        private ProcessIncub wProcessIncub { get => wProcessIncub1; set => wProcessIncub1 = value; }
        private ProcessSpawning wProcessSpawning { get => wProcessSpawning1; set => wProcessSpawning1 = value; }
        private ProcessPreSale wProcessPreSale { get => wProcessPreSale1; set => wProcessPreSale1 = value; }
        private ProcessContent wProcessContent { get => wProcessContent1; set => wProcessContent1 = value; }
        private ProcessProduct wProcessProduct { get => wProcessProduct1; set => wProcessProduct1 = value; }
        private ProcessOxygen wProcessOxygen { get => wProcessOxygen1; set => wProcessOxygen1 = value; }
        private ProcessStartWork wProcessStartW { get => wProcessStartW1; set => wProcessStartW1 = value; }

        /// <summary>
        /// Standard dispose pattern: the container is disposed only on an explicit Dispose, and the
        /// ServiceBase cleanup always runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// With AutoLog false, ServiceBase writes no start or stop entries to the Windows event
        /// log, so those events are recorded only by the WorkData log lines in the handlers below.
        /// CanPauseAndContinue lets the service control manager send pause and continue, which
        /// OnPause and OnContinue handle.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ServiceName = "RybFermaProcessServer";
            this.AutoLog = false;
            this.CanPauseAndContinue = true;
        }
        /// <summary>
        /// Обработка события запуска системы
        /// </summary>
        /// <param name="args"></param>
        protected override void OnStart(string[] args)
        {
            // Any exception is logged and swallowed, so the service control manager still sees a
            // successful start while no polling runs. This includes the ArgumentException that
            // System.Timers.Timer throws for a zero or negative Interval.
            try
            {
                // When LoadSetting returns false, nothing is logged here, ProcessInit is skipped
                // and no timer is created, so the service stays running but idle.
                if (WorkData.LoadSetting())
                {
                    WorkData.AddLog("Start server RybFermaProcessServer [OnStart]");
                    // The process objects are built before the timer starts. ProcessInit catches
                    // and logs its own errors, so the timer is started even if some objects were
                    // left null.
                    ProcessInit();
                    timer = null;
                    timer = new System.Timers.Timer();
                    // Interval is in milliseconds. AutoReset keeps the timer firing, but each pass
                    // stops it on entry and restarts it when done, so the next pass starts one
                    // full interval after the previous one ends. For example, a TimerInterval of
                    // 5000 with a 2-second pass gives passes about 7 seconds apart.
                    timer.Interval = WorkData.TimerInterval;
                    timer.Elapsed += OnTimer;
                    timer.AutoReset = true;
                    timer.Start();
                }
            }
            catch (Exception e)
            {
                WorkData.AddLogError("Ошибка запуска сервиса RybFermaProcessServer:" + e.Message);
            }
        }
        /// <summary>
        /// Обработка прерывания по таймеру
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        protected void OnTimer(Object sender, ElapsedEventArgs args)
        {
            // Runs on a thread-pool thread each time the timer elapses. The outer catch sits
            // outside the loop, so an exception in one entry skips the rest of the list for that
            // pass. The inner finally still restarts the timer before the error is logged.
            try
            {
                // The lock keeps a pass and OnStop from overlapping. After OnStop has cleared the
                // timer, a queued event takes the lock, finds null and returns without touching
                // any process.
                lock (timerLock)
                if (timer != null)
                {
                    // Stopping first keeps the next Elapsed event from starting a second pass
                    // while this one is still working.
                    this.timer.Stop();          // Запрет таймера
                    try
                    {
                        // The list is loaded again on every pass, so changes to it take effect on
                        // the next tick.
                        WorkData.ListProcess();         // Загружаем список процессов
                        // Each entry is matched to one process object by its Id, and Ids with no
                        // case are ignored. SostProcess equal to 1 means the process should run;
                        // any other value means it is stopped if it is running.
                        foreach (WorkProcess iWorkP in WorkData.ListWorkProcess)
                        {
                            // Each case follows one pattern when its entry is on. Any process it
                            // needs that is not running is passed by ID to WorkData.ProcessStart,
                            // not started on its object. A process that is already running gets
                            // WorkData.ProcessCurrent with its ID on every pass, while one that is
                            // not running gets Init and then StartProcess. For example, Id 4 on
                            // with NE, Hot_T and Incub all stopped gives ProcessStart(NE.ID),
                            // ProcessStart(Hot_T.ID), Incub.Init() and Incub.StartProcess(). On
                            // the next pass, with Incub running, only ProcessCurrent(Incub.ID) is
                            // called.
                            switch (iWorkP.Id)
                            {
                                case 1:   // НЕ описывается в любом случае
                                    // NE needs nothing else. Every other case passes NE's ID to
                                    // WorkData.ProcessStart whenever NE is not running.
                                    if (iWorkP.SostProcess == 1)
                                    {
                                        if (wProcessNE.IsProcessStart)
                                        {
                                            WorkData.ProcessCurrent(wProcessNE.ID);
                                        }
                                        else
                                        {
                                            wProcessNE.Init();
                                            wProcessNE.StartProcess();
                                        }
                                    }
                                    else
                                    {
                                        if (wProcessNE != null)
                                        {
                                            if (wProcessNE.IsProcessStart) wProcessNE.StopProcess();
                                        }
                                    }
                                    break;
                                case 2:    // Горячая вода поддержание
                                    // Hot-water holding needs only NE.
                                    if (iWorkP.SostProcess == 1)
                                    {
                                        if (!wProcessNE.IsProcessStart) WorkData.ProcessStart(wProcessNE.ID);

                                        if (wProcessHot_P.IsProcessStart)
                                        {
                                            WorkData.ProcessCurrent(wProcessHot_P.ID);
                                        }
                                        else
                                        {
                                            wProcessHot_P.Init();
                                            wProcessHot_P.StartProcess();
                                        }
                                    }
                                    else
                                    {
                                        if (wProcessHot_P.IsProcessStart) wProcessHot_P.StopProcess();
                                    }
                                    break;
                                case 21:    // Горячая вода доливка поддержание запускаем вместе с поддержанием
                                    // The Hot_P top-up needs NE and Hot_P. Hot_P is checked again
                                    // after the top-up starts and, if it is still not running, its
                                    // ID is passed to WorkData.ProcessStart once more.
                                    if (iWorkP.SostProcess == 1)
                                    {
                                        if (!wProcessNE.IsProcessStart) WorkData.ProcessStart(wProcessNE.ID);
                                        if (!wProcessHot_P.IsProcessStart) WorkData.ProcessStart(wProcessHot_P.ID);

                                        if (wProcessHotDoliv_P.IsProcessStart)
                                        {
                                            WorkData.ProcessCurrent(wProcessHotDoliv_P.ID);
                                        }
                                        else
                                        {
                                            wProcessHotDoliv_P.Init();
                                            wProcessHotDoliv_P.StartProcess();
                                        }

                                        // Обеспечиваем долив горячей воды
                                        if (!wProcessHot_P.IsProcessStart)
                                        {
                                            WorkData.ProcessStart(wProcessHot_P.ID);
                                        }
                                    }
                                    else
                                    {
                                        if (wProcessHotDoliv_P.IsProcessStart) wProcessHotDoliv_P.StopProcess();
                                    }
                                    break;
                                case 3:     // Горячая вода температура
                                    // Hot-water temperature needs only NE.
                                    if (iWorkP.SostProcess == 1)
                                    {
                                        if (!wProcessNE.IsProcessStart) WorkData.ProcessStart(wProcessNE.ID);

                                        if (wProcessHot_T.IsProcessStart)
                                        {
                                            WorkData.ProcessCurrent(wProcessHot_T.ID);
                                        }
                                        else
                                        {
                                            wProcessHot_T.Init();
                                            wProcessHot_T.StartProcess();
                                        }
                                    }
                                    else
                                    {
                                        if (wProcessHot_T.IsProcessStart) wProcessHot_T.StopProcess();
                                    }
                                    break;
                                case 31:    // Горячая вода доливка температура запускаем вместе с температурой
                                    // The Hot_T top-up needs NE and the Hot_T temperature process.
                                    if (iWorkP.SostProcess == 1)
                                    {
                                        if (!wProcessNE.IsProcessStart) WorkData.ProcessStart(wProcessNE.ID);
                                        if (!wProcessHot_T.IsProcessStart) WorkData.ProcessStart(wProcessHot_T.ID);

                                        if (wProcessHotDoliv_T.IsProcessStart)
                                        {
                                            WorkData.ProcessCurrent(wProcessHotDoliv_T.ID);
                                        }
                                        else
                                        {
                                            wProcessHotDoliv_T.Init();
                                            wProcessHotDoliv_T.StartProcess();
                                        }
                                    }
                                    else
                                    {
                                        if (wProcessHotDoliv_T.IsProcessStart) wProcessHotDoliv_T.StopProcess();
                                    }
                                    break;
                                case 4:     // Инкубация
                                    // Incubation needs NE and the Hot_T temperature process, but
                                    // not a top-up.
                                    if (iWorkP.SostProcess == 1)
                                    {
                                        if (!wProcessNE.IsProcessStart) WorkData.ProcessStart(wProcessNE.ID);
                                        if (!wProcessHot_T.IsProcessStart) WorkData.ProcessStart(wProcessHot_T.ID);

                                        if (wProcessIncub.IsProcessStart)
                                        {
                                            WorkData.ProcessCurrent(wProcessIncub.ID);
                                        }
                                        else
                                        {
                                            wProcessIncub.Init();
                                            wProcessIncub.StartProcess();
                                        }
                                    }
                                    else
                                    {
                                        if (wProcessIncub.IsProcessStart) wProcessIncub.StopProcess();
                                    }
                                    break;
                                case 5:     // Нерест
                                    // Spawning is the only stage that needs NE and both hot-water
                                    // processes, Hot_P and Hot_T.
                                    if (iWorkP.SostProcess == 1)
                                    {
                                        if (!wProcessNE.IsProcessStart) WorkData.ProcessStart(wProcessNE.ID);
                                        if (!wProcessHot_P.IsProcessStart) WorkData.ProcessStart(wProcessHot_P.ID);
                                        if (!wProcessHot_T.IsProcessStart) WorkData.ProcessStart(wProcessHot_T.ID);

                                        if (wProcessSpawning.IsProcessStart)
                                        {
                                            WorkData.ProcessCurrent(wProcessSpawning.ID);
                                        }
                                        else
                                        {
                                            wProcessSpawning.Init();
                                            wProcessSpawning.StartProcess();
                                        }
                                    }
                                    else
                                    {
                                        if (wProcessSpawning.IsProcessStart) wProcessSpawning.StopProcess();
                                    }
                                    break;
                                case 6:     // Предреализационная выдержка
                                    // Pre-sale holding needs NE, Hot_T and the Hot_T top-up.
                                    if (iWorkP.SostProcess == 1)
                                    {
                                        if (!wProcessNE.IsProcessStart) WorkData.ProcessStart(wProcessNE.ID);
                                        if (!wProcessHot_T.IsProcessStart) WorkData.ProcessStart(wProcessHot_T.ID);
                                        if (!wProcessHotDoliv_T.IsProcessStart) WorkData.ProcessStart(wProcessHotDoliv_T.ID);

                                        if (wProcessPreSale.IsProcessStart)
                                        {
                                            WorkData.ProcessCurrent(wProcessPreSale.ID);
                                        }
                                        else
                                        {
                                            wProcessPreSale.Init();
                                            wProcessPreSale.StartProcess();
                                        }
                                    }
                                    else
                                    {
                                        if (wProcessPreSale.IsProcessStart) wProcessPreSale.StopProcess();
                                    }
                                    break;
                                case 7:     // Выдержка личинок
                                    // Larva holding needs NE and the Hot_P top-up, and does not
                                    // name Hot_P itself.
                                    if (iWorkP.SostProcess == 1)
                                    {
                                        if (!wProcessNE.IsProcessStart) WorkData.ProcessStart(wProcessNE.ID);
                                        if (!wProcessHotDoliv_P.IsProcessStart) WorkData.ProcessStart(wProcessHotDoliv_P.ID);

                                        if (wProcessContent.IsProcessStart)
                                        {
                                            WorkData.ProcessCurrent(wProcessContent.ID);
                                        }
                                        else
                                        {
                                            wProcessContent.Init();
                                            wProcessContent.StartProcess();
                                        }
                                    }
                                    else
                                    {
                                        if (wProcessContent.IsProcessStart) wProcessContent.StopProcess();
                                    }
                                    break;
                                case 8:     // Выдержка продукта
                                    // Product holding needs NE and the Hot_T top-up, the same as
                                    // oxygen in case 9.
                                    if (iWorkP.SostProcess == 1)
                                    {
                                        if (!wProcessNE.IsProcessStart) WorkData.ProcessStart(wProcessNE.ID);
                                        if (!wProcessHotDoliv_T.IsProcessStart) WorkData.ProcessStart(wProcessHotDoliv_T.ID);

                                        if (wProcessProduct.IsProcessStart)
                                        {
                                            WorkData.ProcessCurrent(wProcessProduct.ID);
                                        }
                                        else
                                        {
                                            wProcessProduct.Init();
                                            wProcessProduct.StartProcess();
                                        }
                                    }
                                    else
                                    {
                                        if (wProcessProduct.IsProcessStart) wProcessProduct.StopProcess();
                                    }
                                    break;
                                case 9:     // Кислород
                                    // Oxygen needs NE and the Hot_T top-up.
                                    if (iWorkP.SostProcess == 1)
                                    {
                                        if (!wProcessNE.IsProcessStart) WorkData.ProcessStart(wProcessNE.ID);
                                        if (!wProcessHotDoliv_T.IsProcessStart) WorkData.ProcessStart(wProcessHotDoliv_T.ID);

                                        if (wProcessOxygen.IsProcessStart)
                                        {
                                            WorkData.ProcessCurrent(wProcessOxygen.ID);
                                        }
                                        else
                                        {
                                            wProcessOxygen.Init();
                                            wProcessOxygen.StartProcess();
                                        }
                                    }
                                    else
                                    {
                                        if (wProcessOxygen.IsProcessStart) wProcessOxygen.StopProcess();
                                    }
                                    break;
                                case 10:       // Запуск производства
                                    // Start-up asks for NE and both hot-water processes. It then
                                    // stops each of the eight other objects that is running, both
                                    // top-ups and all six stage processes, on every pass while its
                                    // entry is on. A stage switched on by an entry later in the
                                    // same list is started again after these stops.
                                    if (iWorkP.SostProcess == 1)
                                    {
                                        if (!wProcessNE.IsProcessStart) WorkData.ProcessStart(wProcessNE.ID);
                                        if (!wProcessHot_P.IsProcessStart) WorkData.ProcessStart(wProcessHot_P.ID);
                                        if (!wProcessHot_T.IsProcessStart) WorkData.ProcessStart(wProcessHot_T.ID);

                                        // Выключаем все процессы нам они не нужны
                                        if (wProcessHotDoliv_P.IsProcessStart) wProcessHotDoliv_P.StopProcess();
                                        if (wProcessHotDoliv_T.IsProcessStart) wProcessHotDoliv_T.StopProcess();
                                        if (wProcessIncub.IsProcessStart) wProcessIncub.StopProcess();
                                        if (wProcessSpawning.IsProcessStart) wProcessSpawning.StopProcess();
                                        if (wProcessPreSale.IsProcessStart) wProcessPreSale.StopProcess();
                                        if (wProcessContent.IsProcessStart) wProcessContent.StopProcess();
                                        if (wProcessProduct.IsProcessStart) wProcessProduct.StopProcess();
                                        if (wProcessOxygen.IsProcessStart) wProcessOxygen.StopProcess();

                                        if (wProcessStartW.IsProcessStart)
                                        {
                                            WorkData.ProcessCurrent(wProcessStartW.ID);
                                        }
                                        else
                                        {
                                            wProcessStartW.Init();
                                            wProcessStartW.StartProcess();
                                        }
                                    }
                                    else
                                    {
                                        if (wProcessStartW.IsProcessStart) wProcessStartW.StopProcess();
                                    }
                                    break;
                            }
                        }
                    }
                    finally
                    {
                        // Runs even when a process call throws, so one failing pass does not end
                        // polling. The lock is still held here, so OnStop cannot have cleared the
                        // timer.
                        this.timer.Start();         // Разрешение таймера
                    }
                }
            }
            catch(Exception e)
            {
                // Only e.Message is logged, and the entries after the failing one are retried on
                // the next tick.
                WorkData.AddLogError("Ошибка работы таймера сервиса RybFermaProcessServer:" + e.Message);
            }
        }
        /// <summary>
        /// Инициализируем все процессы
        /// </summary>
        private void ProcessInit()
        {
            // Each object is created and then given WorkData.AppDir. An exception partway through
            // leaves the later fields null. It is logged here and not rethrown, so OnStart goes on
            // to start the timer. Every call from OnStart replaces all twelve objects with new
            // ones.
            try
            {
                wProcessNE = new ProcessNE();
                wProcessHot_P = new ProcessHot_P();
                wProcessHot_T = new ProcessHot_T();
                wProcessHotDoliv_P = new ProcessHotDoliv_P();
                wProcessHotDoliv_T = new ProcessHotDoliv_T();
                wProcessIncub = new ProcessIncub();
                wProcessSpawning = new ProcessSpawning();
                wProcessPreSale = new ProcessPreSale();
                wProcessContent = new ProcessContent();
                wProcessProduct = new ProcessProduct();
                wProcessOxygen = new ProcessOxygen();
                wProcessStartW = new ProcessStartWork();

                // AppDir is assigned only after all twelve objects have been constructed.
                wProcessNE.AppDir = WorkData.AppDir;
                wProcessHot_P.AppDir = WorkData.AppDir;
                wProcessHot_T.AppDir = WorkData.AppDir;
                wProcessHotDoliv_T.AppDir = WorkData.AppDir;
                wProcessHotDoliv_P.AppDir = WorkData.AppDir;
                wProcessIncub.AppDir = WorkData.AppDir;
                wProcessSpawning.AppDir = WorkData.AppDir;
                wProcessPreSale.AppDir = WorkData.AppDir;
                wProcessContent.AppDir = WorkData.AppDir;
                wProcessProduct.AppDir = WorkData.AppDir;
                wProcessOxygen.AppDir = WorkData.AppDir;
                wProcessStartW.AppDir = WorkData.AppDir;
            }
            catch(Exception e)
            {
                WorkData.AddLogError("Ошибка инициализации сервиса RybFermaProcessServer:" + e.Message);
            }
        }
        /// <summary>
        /// Обработка события остановки сервиса
        /// </summary>
        protected override void OnStop()
        {
            // Steps run in order: stop and discard the timer, then switch the processes off, then
            // log. The outer finally writes the stop entry even when a WorkOff call throws.
            try
            {
                try
                {
                    // Выключаем таймер
                    lock (timerLock)
                    if (timer != null)
                    {
                        // Taking the lock first makes OnStop wait for a running pass, so no pass
                        // can start a process after the WorkOff calls below.
                        timer.Stop();
                        // Close releases the timer. Elapsed events already queued then find the
                        // field null and return.
                        timer.Close();
                        timer = null;
                    }

                    // Запускаем на выключение все объекты
                    // Dependent stages are switched off first, then top-ups, hot water and NE
                    // last, the reverse of their dependency order.
                    if (wProcessStartW != null) wProcessStartW.WorkOff();
                    // Each call is guarded for null because OnStop can run when OnStart never
                    // created the objects, for example after LoadSetting returned false. A WorkOff
                    // that throws skips the ones after it, and the error is logged.
                    if (wProcessIncub != null) wProcessIncub.WorkOff();
                    if (wProcessSpawning != null) wProcessSpawning.WorkOff();
                    if (wProcessPreSale != null) wProcessPreSale.WorkOff();
                    if (wProcessContent != null) wProcessContent.WorkOff();
                    if (wProcessProduct != null) wProcessProduct.WorkOff();
                    if (wProcessOxygen != null) wProcessOxygen.WorkOff();
                    if (wProcessHotDoliv_P != null) wProcessHotDoliv_P.WorkOff();
                    if (wProcessHotDoliv_T != null) wProcessHotDoliv_T.WorkOff();
                    if (wProcessHot_P != null) wProcessHot_P.WorkOff();
                    if (wProcessHot_T != null) wProcessHot_T.WorkOff();
                    if (wProcessNE != null) wProcessNE.WorkOff();
                }
                catch (Exception e)
                {
                    WorkData.AddLogError("Ошибка остановки сервиса RybFermaProcessServer:" + e.Message);
                }
            }
            finally
            {
                WorkData.AddLog("Stop server RybFermaProcessServer [onStop]");
                // Cleared again outside the lock, so the field ends up null even if Stop or Close
                // threw.
                timer = null;
            }
        }
        /// <summary>
        /// Обработка события паузы сервиса
        /// </summary>
        protected override void OnPause()
        {
            // Only logs. The timer keeps running and the processes stay as they are, so polling
            // continues while the service is paused.
            WorkData.AddLog("Pause server RybFermaProcessServer [OnPause]");
        }
        /// <summary>
        /// Обработка события продолжения работы сервиса
        /// </summary>
        protected override void OnContinue()
        {
            // Only logs, since OnPause halted nothing.
            WorkData.AddLog("Continue server RybFermaProcessServer [OnContinue]");
        }
    }
}
