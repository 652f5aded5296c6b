/*
 * Runs a timer-driven control loop that switches the _NasosDOLIV pump on or off. Each decision
 * uses the levels from _LevelDOLIV and _LevelENAG, the temperature from _DTemperature and the
 * state of the _KS_BFP valve. Init loads this process's INI settings and one INI file per sensor,
 * and gives each sensor WorkData.ConnStrSQL. StartProcess runs Init when needed, registers ID with
 * WorkData and starts the timer whose ticks call OnTimer. StopProcess unregisters the ID and calls
 * WorkOff, which clears the timer under timerLock before it switches the pump off. WriteLog and
 * WriteLogErr add deduplicated lines to files under AppDir\DataLog.
 */
using System;
using RybFerma;
using IniFiles;
using System.Net.Sockets;
using System.Threading;
using System.Timers;
using Timers = System.Timers;


namespace RybFermaProcessServer
{
    public class ProcessHotDoliv_P
    {
        // код процесса обработки
        public readonly int ID = 21;
        // имя режима
        private readonly string NameProcess = "ProcessHotDoliv_P";
        // инициализация параметров процесса обработки
        private bool IsInit = false;
        // процесс запущен на обработку
        public bool IsProcessStart = false;
        //--
        public string AppDir = "";
        // датчики
        private RybFermaSensors.WaterTemperature _DTemperature = new RybFermaSensors.WaterTemperature();
        /// <summary>
        /// Init replaces all five sensor objects, so these instances are used only until Init runs.
        /// </summary>
        private RybFermaSensors.WaterLevel _LevelENAG = new RybFermaSensors.WaterLevel();
        private RybFermaSensors.WaterLevel _LevelDOLIV = new RybFermaSensors.WaterLevel();
        private RybFermaSensors.WaterNasos _NasosDOLIV = new RybFermaSensors.WaterNasos();
        private RybFermaSensors.WaterValve _KS_BFP = new RybFermaSensors.WaterValve();
        //--
        private System.Timers.Timer timer = null;
        // Held by a tick and by WorkOff, so a stop waits for a tick that is still running.
        private readonly object timerLock = new object();
        //--
        int TimerInterval = 20;
        /// <summary>
        /// Temperature threshold in whatever units _DTemperature.Temperature reports. Below it the
        /// pump is switched off; at or above it the pump may be switched on. The MAIN section of
        /// the INI file overwrites it.
        /// </summary>
        UInt16 MinTemperature = 20;
        /// <summary>
        /// Set during a tick when any ReadValue call returns false, and reset before the reads of
        /// each evaluated tick.
        /// </summary>
        bool ErrorLoadID = false;
        /// <summary>
        /// Last error text built by OnTimer. A text is passed to WriteLogErr only when it differs
        /// from this one, so a lasting fault is written once.
        /// </summary>
        String ErrorLoadStr = "";
        //========
        // служебные функции
        //========
        //--
        public ProcessHotDoliv_P()
        {
            IsInit = false;
            IsProcessStart = false;
            MinTemperature = 20;
            // The constructor's 100 ms replaces the field initializer's 20, and LoadFileIni may
            // replace it again.
            TimerInterval = 100;
            ErrorLoadID = false;
            timer = null;
        }
        //--
        private string MessageWriteLog = "";
        /// <summary>
        /// Writes to the .msg file and skips blank input. Any string containing five dashes is
        /// written as an empty separator line every time. Any other string is written only when its
        /// upper-cased form differs from the last one written, so a message repeated in any letter
        /// case produces one line.
        /// </summary>
        private void WriteLog(String str)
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
        //--
        private string MessageWriteLogErr = "";
        /// <summary>
        /// Same filtering as WriteLog, with its own last-message memory, writing to the .err file.
        /// An empty error text is never written.
        /// </summary>
        private void WriteLogErr(String str)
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
        //--
        private string DirNameProcessMess
        {
            get
            {
                // AppDir is used as given, so an empty AppDir yields
                // \DataLog\ProcessHotDoliv_P.msg.
                return AppDir + "\\DataLog\\" + NameProcess + ".msg";
            }
        }
        //--
        private string DirNameProcessErr
        {
            get
            {
                return AppDir + "\\DataLog\\" + NameProcess + ".err";
            }
        }
        //
        private void LoadFileIni(String FileIni)
        {
            IniFile Ini = new IniFile(FileIni);
            if (Ini != null)
            {
                // Both keys come from section MAIN. The 100 and 20 passed alongside match the
                // constructor's defaults.
                TimerInterval = Utils.ObjToInt(Ini.ReadINI("MAIN", "TimerInterval"), 100);
                MinTemperature = Utils.ObjToUInt16(Ini.ReadINI("MAIN", "MinTemperature"), 20);
            }
        }
        //инициализация записи параметров обработки
        public void Init()
        {
            // Both flags drop and every sensor is recreated before loading. A failed or skipped
            // load therefore leaves fresh sensors and IsInit false. If ProcessHotDoliv_P.ini is
            // absent, nothing is loaded and StartProcess does nothing.
            IsInit = false;
            IsProcessStart = false;
            _DTemperature = new RybFermaSensors.WaterTemperature();
            _LevelENAG = new RybFermaSensors.WaterLevel();
            _LevelDOLIV = new RybFermaSensors.WaterLevel();
            _NasosDOLIV = new RybFermaSensors.WaterNasos();
            _KS_BFP = new RybFermaSensors.WaterValve();
            //--
            if (Utils.ExistsFile(AppDir + "\\Data\\ProcessHotDoliv_P.ini"))
            {
                try
                {
                    // The process settings load first, then each sensor's own file. An exception
                    // from any of these steps lands in the catch with IsInit false, so
                    // StartProcess never starts a partly configured set.
                    LoadFileIni(AppDir + "\\Data\\ProcessHotDoliv_P.ini");
                    _DTemperature.LoadFileIni(AppDir + "\\Data\\TENP.ini");
                    _DTemperature.connSQLString = WorkData.ConnStrSQL;
                    _LevelENAG.LoadFileIni(AppDir + "\\Data\\UENP.ini");
                    _LevelENAG.connSQLString = WorkData.ConnStrSQL;
                    _LevelDOLIV.LoadFileIni(AppDir + "\\Data\\UBFP.ini");
                    _LevelDOLIV.connSQLString = WorkData.ConnStrSQL;
                    _NasosDOLIV.LoadFileIni(AppDir + "\\Data\\NSP.ini");
                    _NasosDOLIV.connSQLString = WorkData.ConnStrSQL;
                    _KS_BFP.connSQLString = WorkData.ConnStrSQL;
                    _KS_BFP.LoadFileIni(AppDir + "\\Data\\KS_BFP.ini");
                    //--
                    IsInit = true;
                    IsProcessStart = false;
                }
                catch
                {
                    IsInit = false;
                    IsProcessStart = false;
                }
            }
        }
        //запуск процесса обработки
        public void StartProcess()
        {
            // Cleared first so that a start which fails, or finds Init unsuccessful, reports not
            // started.
            IsProcessStart = false;
            if (!IsInit)
                Init();
            //--
            if (IsInit)
            {
                try
                {
                    // ID is registered before the timer is built. If either step throws, the catch
                    // leaves IsProcessStart false and logs the failure text.
                    WorkData.ProcessStart(ID);
                    //--
                    timer = new System.Timers.Timer();
                    timer.Interval = TimerInterval; //100
                    timer.Elapsed += new ElapsedEventHandler(OnTimer);
                    // AutoReset stays true, but OnTimer stops the timer on entry and restarts it
                    // in finally, so ticks never overlap. Each gap is measured from the end of the
                    // previous tick: with 100 ms and a tick taking 30 ms, ticks start about 130 ms
                    // apart.
                    timer.AutoReset = true;
                    timer.Start();
                    //--
                    IsProcessStart = true;
                    // WriteLog turns this dash string into a blank separator line ahead of the
                    // start message.
                    WriteLog("-----------------------------------------------");
                    WriteLog("ЗАПУСК РЕЖИМА [НАГРЕВА ВОДЫ ДЛЯ ПРОИЗВОДИТЕЛЕЙ]");
                }
                catch
                {
                    IsProcessStart = false;
                    WriteLog("ОШИБКА ЗАПУСКА РЕЖИМА [НАГРЕВА ВОДЫ ДЛЯ ПРОИЗВОДИТЕЛЕЙ]");
                }
            }
        }
        //останов режима
        public void WorkOff()
        {
            // 1 - останавливаем таймер
            lock (timerLock)
            if (timer != null)
            {
                // This runs under timerLock, so it waits for a tick in progress. Once timer is
                // null, a tick that takes the lock afterwards does nothing and does not restart
                // the timer.
                timer.Stop();
                timer.Close();
                timer = null;
            }
            //----
            if (_NasosDOLIV != null)
            {
                // The pump is switched off only after the timer is cleared, so no tick of that
                // timer can switch it back on.
                _NasosDOLIV.WriteValue(false);
            }
        }
        // останов процесса обработки
        public void StopProcess()
        {
            try
            {
                // ProcessStop is called only when WorkData reports a non-zero value for the ID.
                if (WorkData.GetProcess(ID) != 0)
                    WorkData.ProcessStop(ID);
                //---
                WorkOff();
            }
            finally
            {
                // The finally clears the state and logs the end message even when WorkData or
                // WorkOff throws; the exception still propagates.
                IsProcessStart = false;
                timer = null;
                WriteLog("ЗАВЕРШЕНИЕ РЕЖИМА [НАГРЕВА ВОДЫ ДЛЯ ПРОИЗВОДИТЕЛЕЙ]");
            }
        }
        //
        protected void OnTimer(Object sender, ElapsedEventArgs args)
        {
            // The whole tick holds timerLock, shared with WorkOff. The null check drops ticks
            // raised after WorkOff cleared timer, which System.Timers.Timer can raise on a pool
            // thread even after Stop.
            lock (timerLock)
            if (timer != null)
            {
                timer.Stop();
                try
                {
                    // This compares configured thresholds, not readings, before any ReadValue in
                    // the tick. The tick acts only if _LevelENAG's LevelVU exceeds its LevelNormU,
                    // or _LevelDOLIV's LevelVU exceeds its LevelNU. Otherwise the pump is left as
                    // it is and nothing is logged.
                    if ((_LevelENAG.LevelVU > _LevelENAG.LevelNormU) || (_LevelDOLIV.LevelVU > _LevelDOLIV.LevelNU))
                    {
                        // значения днных уровней верны и есть повод начать работу

                        ErrorLoadID = false;
                        // All five reads run even after one fails, and any failure sends the tick
                        // to the error branch.
                        if (!_NasosDOLIV.ReadValue()) ErrorLoadID = true;
                        if (!_LevelENAG.ReadValue()) ErrorLoadID = true;
                        if (!_LevelDOLIV.ReadValue()) ErrorLoadID = true;
                        if (!_DTemperature.ReadValue()) ErrorLoadID = true;
                        if (!_KS_BFP.ReadValue()) ErrorLoadID = true;
                        //--
                        if (!ErrorLoadID)
                        {
                            // нет ошибок, можно работать со значениями, сравниваем
                            if (_LevelDOLIV.Level <= _LevelDOLIV.LevelNormU)
                            {
                                // цистерна долива не готова
                                if (!(_KS_BFP.SostOnOff))
                                {
                                    // Reached when _LevelDOLIV is at or below its LevelNormU and
                                    // _KS_BFP reports off. The pump runs only while _LevelENAG is
                                    // at or above its LevelNormU and the temperature is at least
                                    // MinTemperature. Every other path under this low _LevelDOLIV
                                    // reading switches it off. Writes happen only when SostOnOff
                                    // differs, so a steady state sends no command.
                                    if (_LevelENAG.Level >= _LevelENAG.LevelNormU)
                                    {
                                        // в ёмкости нагрева воды есть уровень
                                        if (_DTemperature.Temperature >= MinTemperature)
                                        {
                                            // температура в допустимом диапазоне
                                            if (!(_NasosDOLIV.SostOnOff))
                                                _NasosDOLIV.WriteValue(true);
                                        }
                                        else
                                        {
                                            // температура ниже диапазона
                                            if (_NasosDOLIV.SostOnOff)
                                                _NasosDOLIV.WriteValue(false); ;
                                        }
                                    }
                                    else
                                    {
                                        // нет уровня в ёмкости нагрева воды
                                        if (_NasosDOLIV.SostOnOff)
                                            _NasosDOLIV.WriteValue(false);
                                    }
                                }
                                else
                                {
                                    // но открыт кран слива воды в канализацию
                                    if (_NasosDOLIV.SostOnOff)
                                        _NasosDOLIV.WriteValue(false);
                                }
                            }
                            else
                            {
                                // цистерна долива готова
                                if (_LevelDOLIV.Level >= _LevelDOLIV.LevelVU)
                                {
                                    // готова полностью
                                    if (_NasosDOLIV.SostOnOff)
                                        _NasosDOLIV.WriteValue(false);
                                }
                                else
                                {
                                    // готова в любой момент 
                                    if (_DTemperature.Temperature < MinTemperature)
                                    {
                                        // Above LevelNormU but below LevelVU the pump can only be
                                        // switched off, on low temperature, so a running pump
                                        // keeps filling until LevelVU. Take LevelNormU 40 and
                                        // LevelVU 80: a reading of 30 can start the pump, 60
                                        // leaves it as it is, and 80 stops it.
                                        if (_NasosDOLIV.SostOnOff)
                                            _NasosDOLIV.WriteValue(false);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // ошибка - выключить насос
                            if (_NasosDOLIV.SostOnOff)
                                _NasosDOLIV.WriteValue(false);
                            //---
                            // составим сообщение об ошибке
                            String Res = "";
                            // Only sensors with a non-empty MsgError add a line. Each line starts
                            // with CR LF, so the logged text continues on new lines after the
                            // prefix.
                            if (_DTemperature.MsgError != "")
                            {
                                Res += "\r\nДАТЧИК ТЕМПЕРАТУРЫ ёмкости нагрева воды:" + _DTemperature.MsgError + ";";
                            }
                            if (_LevelENAG.MsgError != "")
                            {
                                Res += "\r\nДАТЧИК УРОВНЯ ёмкости нагрева воды:" + _LevelENAG.MsgError + ";";
                            }
                            if (_LevelDOLIV.MsgError != "")
                            {
                                Res += "\r\nДАТЧИК УРОВНЯ ёмкости долива воды:" + _LevelDOLIV.MsgError + ";";
                            }
                            if (_NasosDOLIV.MsgError != "")
                            {
                                Res += "\r\nНАСОС в ёмкость долива воды:" + _NasosDOLIV.MsgError + ";";
                            }
                            if (_KS_BFP.MsgError != "")
                            {
                                Res += "\r\nКРАН С ЭЛЕКТРОПРИВОДОМ слива воды в канализацию:" + _KS_BFP.MsgError + ";";
                            }
                            if (!_KS_BFP.ReadValue()) ErrorLoadID = true;
                            // With no sensor message, Res stays empty and no prefix is added.
                            if (Res != "") Res = "ОШИБКА: " + Res;
                            //---
                            if (ErrorLoadStr != Res)
                            {
                                // Healthy ticks reset neither this field nor WriteLogErr's memory.
                                // A fault that clears and later recurs with the same text is
                                // therefore not logged again, and an empty Res is stored but never
                                // written.
                                ErrorLoadStr = Res;
                                WriteLogErr(ErrorLoadStr);
                            }
                        }
                    }
                    //---
                }
                finally
                {
                    // Restarts the timer stopped on entry, also when the tick logic throws.
                    if (timer != null) timer.Start();
                }
            }
        }
    }
}
