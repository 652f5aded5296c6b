/*
 * Runs the fish-broodstock tank cycle on a System.Timers.Timer. StartProcess calls Init if needed,
 * which loads the tick interval and the configs for the level sensor, drain valve and two pump
 * groups. It then copies the drain schedule from WorkData and starts the timer. On each tick
 * OnTimer reads all four devices, logs state changes and decides whether to drain dirty water
 * through the valve or run the pumps, keeping drain targets across ticks. If any read fails,
 * everything is stopped and a combined error is logged. WorkOff and StopProcess stop the timer
 * under the shared lock, stop both pump groups and close the valve.
 */
using System;
using System.Timers;
using System.Threading;

using RybFermaSensors;

namespace RybFermaProcessServer
{
    /// <summary>
    /// Процесс содержания производителей рыбы
    /// </summary>
    public class ProcessContent
    {

        /// <summary>
        /// Identifier passed to WorkData.ProcessStart, ProcessStop and ProcessContentStop.
        /// </summary>
        public readonly int ID = 7;
        private readonly string NameProcess = "ProcessContent";
        /// <summary>
        /// Message and error log paths, built from AppDir on every access, so AppDir must be set
        /// before logging or Init.
        /// </summary>
        private string DirNameProcessMess { get { return AppDir + "\\DataLog\\" + NameProcess + ".msg"; } }
        private string DirNameProcessErr { get { return AppDir + "\\DataLog\\" + NameProcess + ".err"; } }

        /// <summary>
        /// Set only by a successful Init; StartProcess does nothing more while it stays false.
        /// </summary>
        private bool IsInit = false;
        public bool IsProcessStart = false;
        public string AppDir = "";

        /// <summary>
        ///  ёмкость биофильтра производителей рыбы - (UBFP - измеритель уровня воды в ёмкости биофильтра №1 производителя)
        /// </summary>
        private RybFermaSensors.WaterLevel UBFP = new RybFermaSensors.WaterLevel();

        /// <summary>
        /// Кран с электроприводом слива воды в канализацию из ёмкости биофильтра производителя - 
        /// (KS3 - Кран с электроподводом и электрическим включением в БФП)
        /// </summary>
        private RybFermaSensors.WaterValve KS_BFP = new RybFermaSensors.WaterValve();

        /// <summary>
        /// насос N3 подачи воды в баcсейны - (NG3 - № 1,2 подачи воды в баcсейны)
        /// </summary>
        private RybFermaSensors.WaterGrNasos2 NG3 = new RybFermaSensors.WaterGrNasos2();

        /// <summary>
        /// компрессорный насос производителей N_BFP - (NG2 - № 1,2 подачи воздуха в ёмкость биофильтра производителя)
        /// </summary>
        private RybFermaSensors.WaterGrNasos2 NGV_BFP = new RybFermaSensors.WaterGrNasos2();
        


        /// <summary>
        /// Tick period in milliseconds; Init may replace the default of 100 with the
        /// MAIN/TimerInterval setting.
        /// </summary>
        private int TimerInterval = 100;
        private System.Timers.Timer timer = null;
        // Held by a tick and by WorkOff, so a stop waits for a tick that is still running.
        private readonly object timerLock = new object();

        /// <summary>
        /// Last pump run times pushed to NG3 and NGV_BFP; kept so TimeOnNasos is assigned only when
        /// WorkData reports a new value.
        /// </summary>
        private int Time_NG3 = 0;
        private int Time_NGV_BFP = 0;
        /// <summary>
        /// Drain schedule in minutes since midnight: window i runs from TimeOnKran_i to
        /// TimeOnNasos_i. These and UrovWaterSliv are copied only in StartProcess, so a changed
        /// schedule takes effect after a restart.
        /// </summary>
        private int TimeOnKran1 = 0;
        private int TimeOnKran2 = 0;
        private int TimeOnKran3 = 0;
        private int TimeOnKran4 = 0;
        private int TimeOnKran5 = 0;
        private int TimeOnNasos1 = 0;
        private int TimeOnNasos2 = 0;
        private int TimeOnNasos3 = 0;
        private int TimeOnNasos4 = 0;
        private int TimeOnNasos5 = 0;
        /// <summary>
        /// Amount of water to drain in each window, in the sensor's level units; zero or less makes
        /// OnTimer stop all equipment.
        /// </summary>
        private int UrovWaterSliv = 0;

        /// <summary>
        /// True when any of the four device reads failed on the current tick.
        /// </summary>
        private bool ErrorLoadID = false;
        private string ErrorLoadStr = "";

        /// <summary>
        /// Upper-cased last lines written by the one-argument WriteLog and WriteLogErr, used to
        /// suppress repeats.
        /// </summary>
        private string MessageWriteLog = "";
        private string MessageWriteLogErr = "";

        /// <summary>
        /// Last upper-cased state message logged per device, passed by ref to the three-argument
        /// WriteLog.
        /// </summary>
        private string messKS_BFP = "";
        private string messNG3 = "";
        private string messNGV_BFP = "";

        /// <summary>
        /// Per-window level at which draining stops. Zero means no target for that window; it is
        /// filled on the first tick inside the window and cleared once the window ends.
        /// </summary>
        private UInt16 UrovLevelEnd1 = 0;
        private UInt16 UrovLevelEnd2 = 0;
        private UInt16 UrovLevelEnd3 = 0;
        private UInt16 UrovLevelEnd4 = 0;
        private UInt16 UrovLevelEnd5 = 0;
        /// <summary>
        /// Last level warning written, so each warning is logged once until the level becomes
        /// normal again.
        /// </summary>
        private string InfoUrovLevelError = "";

        private void LoadFileIni(string FileIni)
        {
            IniFiles.IniFile ini = new IniFiles.IniFile(FileIni);
            if (ini != null)
            {
                // Reads MAIN/TimerInterval from the process ini, with 100 as the fallback
                // argument.
                TimerInterval = RybFerma.Utils.ObjToInt(ini.ReadINI("MAIN", "TimerInterval"), 100);
            }
        }

        /// <summary>
        /// Resets the flags and creates fresh device objects; no configuration is loaded until
        /// Init.
        /// </summary>
        public ProcessContent()
        {
            IsInit = false;
            IsProcessStart = false;
            TimerInterval = 100;

            UBFP = new RybFermaSensors.WaterLevel();
            KS_BFP = new RybFermaSensors.WaterValve();
            NG3 = new RybFermaSensors.WaterGrNasos2();
            NGV_BFP = new RybFermaSensors.WaterGrNasos2();
        }

        /// <summary>
        /// Appends a line to the .msg log, ignoring blank input.
        /// </summary>
        private void WriteLog(string str)
        {
            if (str.Trim() != "")
            {
                // A string containing "-----" is written as an empty line; it does not update
                // MessageWriteLog.
                if (str.IndexOf("-----") == -1)
                {
                    // Comparison is case-insensitive because the stored copy is upper-cased; for
                    // example, "Pump on" after "PUMP ON" is skipped.
                    if (MessageWriteLog != str.ToUpper())
                    {
                        MessageWriteLog = str.ToUpper();
                        RybFerma.Utils.AddLogFile(DirNameProcessMess, str);
                    }
                }
                else
                {
                    RybFerma.Utils.AddLogFile(DirNameProcessMess, "");
                }
            }
        }

        /// <summary>
        /// Logs a device state only when it changes, using strLog as that device's memory.
        /// </summary>
        private void WriteLog(string str, ref string strLog, bool EmptyMess)
        {
            if (str.Trim() != "")
            {
                // With EmptyMess true (the "on" messages), only an exact repeat is skipped.
                if (EmptyMess)
                {
                    if (strLog.ToUpper() == str.ToUpper())
                        return;
                }
                else
                {
                    // With EmptyMess false (the "off" messages), an empty strLog also skips. An
                    // off state seen before any message for that device, such as right after
                    // start, is therefore not logged.
                    if ((strLog.ToUpper() == str.ToUpper()) || (strLog.Trim() == ""))
                        return;
                }

                // The upper-cased copy is stored and the original text is written.
                strLog = str.ToUpper();
                RybFerma.Utils.AddLogFile(DirNameProcessMess, str);
            }
        }

        /// <summary>
        /// Same repeat suppression and separator handling as WriteLog, but for the .err log with
        /// its own memory.
        /// </summary>
        private void WriteLogErr(string str)
        {
            if (str.Trim() != "")
            {
                if (str.IndexOf("-----") == -1)
                {
                    if (MessageWriteLogErr != str.ToUpper())
                    {
                        MessageWriteLogErr = str.ToUpper();
                        RybFerma.Utils.AddLogFile(DirNameProcessErr, str);
                    }
                }
                else
                {
                    RybFerma.Utils.AddLogFile(DirNameProcessErr, "");
                }
            }
        }

        /// <summary>
        /// Загрузка параметров 
        /// </summary>
        public void Init()
        {
            // Both flags are cleared first, so a failed or skipped load leaves the process not
            // initialized and not started.
            IsInit = false;
            IsProcessStart = false;
            try
            {
                // Without Data\ProcessContent.ini nothing is loaded and IsInit stays false.
                if (RybFerma.Utils.ExistsFile(AppDir + "\\Data\\ProcessContent.ini"))
                {
                    LoadFileIni(AppDir + "\\Data\\ProcessContent.ini");

                    // Devices are recreated before loading, so settings from an earlier Init are
                    // discarded.
                    UBFP = new RybFermaSensors.WaterLevel();
                    KS_BFP = new RybFermaSensors.WaterValve();
                    NG3 = new RybFermaSensors.WaterGrNasos2();
                    NGV_BFP = new RybFermaSensors.WaterGrNasos2();

                    UBFP.LoadFileIni(AppDir + "\\Data\\UBFP.ini");
                    KS_BFP.LoadFileIni(AppDir + "\\Data\\KS_BFP.ini");
                    NG3.LoadFileIni(AppDir + "\\Data\\NG3.ini");
                    NGV_BFP.LoadFileIni(AppDir + "\\Data\\NGV_BFP.ini");

                    // Every device gets the shared SQL connection string from WorkData.
                    UBFP.connSQLString = WorkData.ConnStrSQL;
                    KS_BFP.connSQLString = WorkData.ConnStrSQL;
                    NG3.connSQLString = WorkData.ConnStrSQL;
                    NGV_BFP.connSQLString = WorkData.ConnStrSQL;

                    // Reached only if all loads above completed without throwing.
                    IsInit = true;
                }
            }
            catch
            {
                // Any exception from the loads leaves the process uninitialized.
                IsInit = false;
            }
        }

        /// <summary>
        /// Программный запуск процесса
        /// </summary>
        public void StartProcess()
        {
            try
            {
                // Init runs only once; later starts reuse the loaded configuration.
                if (!IsInit)
                {
                    Init();
                }

                if (IsInit)
                {
                    // A new timer is created on every start and bound to OnTimer. AutoReset is
                    // set, but OnTimer stops and restarts the timer itself.
                    timer = null;
                    timer = new System.Timers.Timer();
                    timer.Interval = TimerInterval;
                    timer.Elapsed += new System.Timers.ElapsedEventHandler(OnTimer);
                    timer.AutoReset = true;

                    // Registers this process as running in WorkData before the first tick can
                    // fire.
                    WorkData.ProcessStart(ID);

                    WriteLog("-----------------------------------------");
                    WriteLog("ЗАПУСК РЕЖИМА [CОДЕРЖАНИЕ ПРОИЗВОДИТЕЛЕЙ]");                    

                    // The first tick fires after TimerInterval ms. Drain targets are then cleared
                    // so each window computes a new target from the current level.
                    timer.Start();
                    IsProcessStart = true;
                    UrovLevelEnd1 = 0;
                    UrovLevelEnd2 = 0;
                    UrovLevelEnd3 = 0;
                    UrovLevelEnd4 = 0;
                    UrovLevelEnd5 = 0;

                    // Copies the schedule. Pump run times are forwarded to the devices only when
                    // they differ from the stored values.
                    WorkContentProcess cp = WorkData.GetProcessContentWorkProcess();                   

                    if (Time_NG3 != cp.Time_NG3)
                    {
                        Time_NG3 = cp.Time_NG3;
                        NG3.TimeOnNasos = Time_NG3;
                    }

                    if (Time_NGV_BFP != cp.Time_NGV_BFP)
                    {
                        Time_NGV_BFP = cp.Time_NGV_BFP;
                        NGV_BFP.TimeOnNasos = Time_NGV_BFP;
                    }

                    // The window bounds and the drain amount are taken from WorkData only at this
                    // point.
                    if (TimeOnKran1 != cp.TimeOnKran1) 
                        TimeOnKran1 = cp.TimeOnKran1;

                    if (TimeOnKran2 != cp.TimeOnKran2) 
                        TimeOnKran2 = cp.TimeOnKran2;
                    
                    if (TimeOnKran3 != cp.TimeOnKran3) 
                        TimeOnKran3 = cp.TimeOnKran3;
                    
                    if (TimeOnKran4 != cp.TimeOnKran4)
                        TimeOnKran4 = cp.TimeOnKran4;

                    if (TimeOnKran5 != cp.TimeOnKran5)
                        TimeOnKran5 = cp.TimeOnKran5;

                    if (TimeOnNasos1 != cp.TimeOnNasos1) 
                        TimeOnNasos1 = cp.TimeOnNasos1;

                    if (TimeOnNasos2 != cp.TimeOnNasos2) 
                        TimeOnNasos2 = cp.TimeOnNasos2;
                    
                    if (TimeOnNasos3 != cp.TimeOnNasos3) 
                        TimeOnNasos3 = cp.TimeOnNasos3;
                    
                    if (TimeOnNasos4 != cp.TimeOnNasos4) 
                        TimeOnNasos4 = cp.TimeOnNasos4;

                    if (TimeOnNasos5 != cp.TimeOnNasos5)
                        TimeOnNasos5 = cp.TimeOnNasos5;

                    if (UrovWaterSliv != cp.UrovWaterSliv) 
                        UrovWaterSliv = cp.UrovWaterSliv;
                    
                }
            }
            catch
            {
                IsProcessStart = false;
            }
        }

        /// <summary>
        /// Выключение работы
        /// </summary>
        public void WorkOff()
        {
            // Holding timerLock waits for a running tick to finish. Nulling the timer stops that
            // tick's finally block from restarting it.
            lock (timerLock)
            if (timer != null)
            {
                timer.Stop(); timer.Close();
                timer = null;
            }

            // Pump groups are stopped and the valve closed whatever their current state.
            NG3.StopTimer();
            NGV_BFP.StopTimer();
            
            KS_BFP.WriteValue(false);
        }

        /// <summary>
        /// Программное выключение процесса
        /// </summary>
        public void StopProcess()
        {
            // Tells WorkData the process stopped, then shuts the equipment down.
            try
            {
                WorkData.ProcessStop(ID);
                WorkData.ProcessContentStop(ID);
                WorkOff();
            }
            finally
            {
                // Runs even if a step above throws, so the process is always marked stopped and
                // the end is logged.
                IsProcessStart = false;
                timer = null;
                WriteLog("ЗАВЕРШЕНИЕ РЕЖИМА [CОДЕРЖАНИЕ ПРОИЗВОДИТЕЛЕЙ]"); 
            }
        }

        //событие на срабатывания таймера
        private void OnTimer(object sender, ElapsedEventArgs args)
        {
            // The whole tick runs under timerLock, so it never overlaps WorkOff.
            lock (timerLock)
            try
            {
                // Stopping first keeps ticks from stacking up when the body takes longer than the
                // interval.
                timer.Stop();
                WorkContentProcess cp = WorkData.GetProcessContentWorkProcess();

                // Pump run times are the only settings refreshed on every tick.
                if (Time_NG3 != cp.Time_NG3)
                {
                    Time_NG3 = cp.Time_NG3;
                    NG3.TimeOnNasos = Time_NG3;
                }

                if (Time_NGV_BFP != cp.Time_NGV_BFP)
                {
                    Time_NGV_BFP = cp.Time_NGV_BFP;
                    NGV_BFP.TimeOnNasos = Time_NGV_BFP;
                }

                // All four devices are read every tick, even after an earlier read fails.
                ErrorLoadID = false;
                
                if (!UBFP.ReadValue()) 
                    ErrorLoadID = true;

                if (!KS_BFP.ReadValue()) 
                    ErrorLoadID = true;                

                if (!NGV_BFP.ReadValue())
                    ErrorLoadID = true;

                if (!NG3.ReadValue())
                    ErrorLoadID = true;

               
                // Control runs only on a fully successful read. Otherwise the else branch shuts
                // everything down.
                if (!ErrorLoadID)
                {
                    //выводим в журнал статус (если изменился)

                    if (KS_BFP.SostOnOff)
                        WriteLog(RybFerma.Constants.constKS_BFP_On, ref messKS_BFP, true);
                    else
                        WriteLog(RybFerma.Constants.constKS_BFP_Off, ref messKS_BFP, false);


                    // Each device state goes through its own memory string, so a line appears only
                    // when that state changes.
                    if (NG3.IsStarted) 
                        WriteLog(RybFerma.Constants.constNG3_On, ref messNG3, true);
                    else
                        WriteLog(RybFerma.Constants.constNG3_Off, ref messNG3, false);

                    if (NGV_BFP.IsStarted) 
                        WriteLog(RybFerma.Constants.constNGV_BFP_On, ref messNGV_BFP, true);
                    else
                        WriteLog(RybFerma.Constants.constNGV_BFP_Off, ref messNGV_BFP, false);


                    DateTime dt = DateTime.Now;
                    // Minutes since midnight, from 0 to 1439; for example, 14:30 gives 870.
                    Int32 dd = dt.Hour * 60 + dt.Minute;                  
                    

                    //ограничение времени работы крана слива грязной воды
                    if (UrovWaterSliv > 0)
                    {
                        // A window is active when its start is before its end and now lies between
                        // them inclusive. Windows that cross midnight never match. Example:
                        // Kran1=480, Nasos1=540 and 08:15 (dd=495) is inside.
                        if ((TimeOnKran1 < TimeOnNasos1) && (TimeOnKran1 <= dd) && (TimeOnNasos1 >= dd))
                        {                            
                            // The target is set once per window. With Level=1200 and
                            // UrovWaterSliv=200, UrovLevelEnd1 becomes 1000 and stays there while
                            // later ticks fall in the window.
                            if (UrovLevelEnd1 == 0)
                                UrovLevelEnd1 = (UInt16)(UBFP.Level - UrovWaterSliv);                                                        
                        }
                        else
                            UrovLevelEnd1 = 0;


                        if ((TimeOnKran2 < TimeOnNasos2) && (TimeOnKran2 <= dd) && (TimeOnNasos2 >= dd))
                        {
                            if (UrovLevelEnd2 == 0)
                                UrovLevelEnd2 = (UInt16)(UBFP.Level - UrovWaterSliv);                            
                        }
                        else
                            UrovLevelEnd2 = 0;

                        
                        if ((TimeOnKran3 < TimeOnNasos3) && (TimeOnKran3 <= dd) && (TimeOnNasos3 >= dd))
                        {
                            if (UrovLevelEnd3 == 0)
                                UrovLevelEnd3 = (UInt16)(UBFP.Level - UrovWaterSliv);                            
                        }
                        else
                            UrovLevelEnd3 = 0;


                        if ((TimeOnKran4 < TimeOnNasos4) && (TimeOnKran4 <= dd) && (TimeOnNasos4 >= dd))
                        {
                            if (UrovLevelEnd4 == 0)
                                UrovLevelEnd4 = (UInt16)(UBFP.Level - UrovWaterSliv);                            
                        }
                        else
                            UrovLevelEnd4 = 0;


                        if ((TimeOnKran5 < TimeOnNasos5) && (TimeOnKran5 <= dd) && (TimeOnNasos5 >= dd))
                        {
                            if (UrovLevelEnd5 == 0)
                                UrovLevelEnd5 = (UInt16)(UBFP.Level - UrovWaterSliv);                            
                        }
                        else
                            UrovLevelEnd5 = 0;


                        // Any nonzero target means some window is active, or already drained and
                        // marked.
                        if ((UrovLevelEnd1 != 0) || (UrovLevelEnd2 != 0) || (UrovLevelEnd3 != 0) || (UrovLevelEnd4 != 0) || (UrovLevelEnd5 != 0))
                        {                          
                            // When several windows are active, the highest-numbered nonzero target
                            // wins.
                            int d = 0;
                            if (UrovLevelEnd1 != 0) d = UrovLevelEnd1;
                            if (UrovLevelEnd2 != 0) d = UrovLevelEnd2;
                            if (UrovLevelEnd3 != 0) d = UrovLevelEnd3;
                            if (UrovLevelEnd4 != 0) d = UrovLevelEnd4;
                            if (UrovLevelEnd5 != 0) d = UrovLevelEnd5;

                            // While the level is above the target, the pumps stop and the valve
                            // opens. Once the level reaches the target, the valve closes and
                            // active targets are raised to LevelVU + 1000. This keeps the drain
                            // from restarting in the same window while readings stay at or below
                            // that value.
                            if ((d != 0) && (UBFP.Level > d))
                            {
                                //отключение 
                                StopNG3();
                                StopNGV_BFP();
                                //через кран слива воды воды выводим грязную воду
                                StartKS_BFP();
                            }
                            else
                            {
                                //закрываем кран
                                StopKS_BFP();

                                //нужно установить так, чтоб не сработал алгоритм снова слить воду
                                //присвоим значение >  установленного значения
                                if (UrovLevelEnd1 != 0) UrovLevelEnd1 = (UInt16)(UBFP.LevelVU + 1000);
                                if (UrovLevelEnd2 != 0) UrovLevelEnd2 = (UInt16)(UBFP.LevelVU + 1000);
                                if (UrovLevelEnd3 != 0) UrovLevelEnd3 = (UInt16)(UBFP.LevelVU + 1000);
                                if (UrovLevelEnd4 != 0) UrovLevelEnd4 = (UInt16)(UBFP.LevelVU + 1000);
                                if (UrovLevelEnd5 != 0) UrovLevelEnd5 = (UInt16)(UBFP.LevelVU + 1000);

                                // After draining, the pumps run only when the level is at least
                                // LevelNormU. The low-level warning here is written to the .msg
                                // log.
                                if (UBFP.Level >= UBFP.LevelNormU)
                                {
                                    //включение при выполнении необходимого условия
                                    StartNG3();
                                    StartNGV_BFP();
                                    InfoUrovLevelError = "";
                                }
                                else
                                {
                                    StopNG3();
                                    StopNGV_BFP();

                                    // Logged once, until a normal level clears InfoUrovLevelError.
                                    if (InfoUrovLevelError != "ВНИМАНИЕ! Уровень воды в ёмкости биофильтра, ниже нормального значения")
                                    {
                                        InfoUrovLevelError = "ВНИМАНИЕ! Уровень воды в ёмкости биофильтра, ниже нормального значения";
                                        WriteLog(InfoUrovLevelError);
                                    }
                                }
                            }
                        }
                        else
                        {
                            //закрываем кран
                            if (KS_BFP.SostOnOff)
                                KS_BFP.WriteValue(false);

                            // No active window: the valve is closed and the pumps follow the same
                            // LevelNormU rule. The low-level warning in this branch is written to
                            // the .err log.
                            if (UBFP.Level >= UBFP.LevelNormU)
                            {
                                //включение при выполнении необходимого условия
                                StartNG3();
                                StartNGV_BFP();
                                InfoUrovLevelError = "";
                            }
                            else
                            {
                                StopNG3();
                                StopNGV_BFP();

                                if (InfoUrovLevelError != "ВНИМАНИЕ! Уровень воды в ёмкости биофильтра, ниже нормального значения")
                                {
                                    InfoUrovLevelError = "ВНИМАНИЕ! Уровень воды в ёмкости биофильтра, ниже нормального значения";
                                    WriteLogErr(InfoUrovLevelError);
                                }
                            }
                        }
                    }
                    else
                    {
                        // A drain amount of zero or less stops all equipment and logs a one-time
                        // warning.
                        StopNG3();
                        StopNGV_BFP();

                        //закрываем кран
                        StopKS_BFP();

                        if (InfoUrovLevelError != "ВНИМАНИЕ! Нет данных о количестве слива грязной воды")
                        {
                            InfoUrovLevelError = "ВНИМАНИЕ! Нет данных о количестве слива грязной воды";
                            WriteLogErr(InfoUrovLevelError);
                        }
                    }
                }
                else
                {
                    // A failed read shuts everything down before the device errors are collected.
                    StopNG3();
                    StopNGV_BFP();
                    StopKS_BFP();

                    // Joins each non-empty error field from the devices, one per line and labelled
                    // by device.
                    string msgErr = "";

                    if (NGV_BFP.MsgError1 != "")
                    {
                        msgErr = msgErr + "\r\nНАСОС[NGV_BFP] №-1 подачи воздуха в ёмкость биофильтра производителя:" + NGV_BFP.MsgError1;
                    }

                    if (NGV_BFP.MsgError2 != "")
                    {
                        msgErr = msgErr + "\r\nНАСОС[NGV_BFP] №-2 подачи воздуха в ёмкость биофильтра производителя:" + NGV_BFP.MsgError2;
                    }

                    if (NGV_BFP.MsgErrorP1 != "")
                    {
                        msgErr = msgErr + "\r\nДАТЧИК ПОТОКА[NGV_BFP] насоса №-1 подачи воздуха в ёмкость биофильтра производителя:" + NGV_BFP.MsgErrorP1;
                    }

                    if (NGV_BFP.MsgErrorP2 != "")
                    {
                        msgErr = msgErr + "\r\nДАТЧИК ПОТОКА[NGV_BFP] насоса №-2 подачи воздуха в ёмкость биофильтра производителя:" + NGV_BFP.MsgErrorP2;
                    }

                    if (NG3.MsgError1 != "")
                    {
                        msgErr = msgErr + "\r\nНАСОСЫ[NG3] №-1 подачи воды в баcсейны:" + NG3.MsgError1;
                    }

                    if (NG3.MsgError2 != "")
                    {
                        msgErr = msgErr + "\r\nНАСОСЫ[NG3] №-2 подачи воды в баcсейны:" + NG3.MsgError2;
                    }

                    if (NG3.MsgErrorP1 != "")
                    {
                        msgErr = msgErr + "\r\nДАТЧИК ПОТОКА[NG3] насоса №-1 подачи воды в баcсейны:" + NG3.MsgErrorP1;
                    }

                    if (NG3.MsgErrorP2 != "")
                    {
                        msgErr = msgErr + "\r\nДАТЧИК ПОТОКА[NG3] насоса №-2 подачи воды в баcсейны:" + NG3.MsgErrorP2;
                    }

                    if (KS_BFP.MsgError != "")
                    {
                        msgErr = msgErr + "\r\nКРАН С ЭЛЕКТРОПРИВОДОМ[KS_BFP] слива воды в канализацию из ёмкости биофильтра производителя:" + KS_BFP.MsgError;
                    }           

                    if (UBFP.MsgError != "")
                    {
                        msgErr = msgErr + "\r\nДАТЧИК УРОВНЯ[UBFP] ёмкости биофильтра производителя:" + UBFP.MsgError;
                    }

                    // The prefix is added only when at least one error was found.
                    if (msgErr != "")
                        msgErr = "ОШИБКА: " + msgErr;

                    // The combined text is logged only when it differs from the last one. An empty
                    // result is stored but not written, because WriteLogErr ignores blank input.
                    if (ErrorLoadStr != msgErr)
                    {
                        ErrorLoadStr = msgErr;
                        WriteLogErr(ErrorLoadStr);
                    }
                }
            }
            finally
            {
                // The timer restarts unless WorkOff or StopProcess has cleared it.
                if (timer != null)
                    timer.Start();
            }
        }

        /// <summary>
        /// These helpers send a command only when the device is not already in the requested state.
        /// </summary>
        private void StartKS_BFP()
        {
            if (!KS_BFP.SostOnOff)
                KS_BFP.WriteValue(true);
        }
        
        private void StopKS_BFP()
        {
            if (KS_BFP.SostOnOff)            
                KS_BFP.WriteValue(false);
        }

        /// <summary>
        /// Pump groups are switched through their own StartTimer and StopTimer, guarded by
        /// IsStarted.
        /// </summary>
        private void StartNG3()
        {
            if (!NG3.IsStarted)           
                NG3.StartTimer();
        }
        
        private void StopNG3()
        {
            if (NG3.IsStarted)           
                NG3.StopTimer();
        }

        private void StartNGV_BFP()
        {
            if (!NGV_BFP.IsStarted)
                NGV_BFP.StartTimer();
        }

        private void StopNGV_BFP()
        {
            if (NGV_BFP.IsStarted)
                NGV_BFP.StopTimer();
        }

       
    }

}
