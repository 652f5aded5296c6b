/*
 * Runs a timer-driven control loop that switches one pump on or off using one temperature reading
 * and two level readings, and logs start, stop and sensor errors to per-process files. Init builds
 * the four sensor objects, loads this process's settings and each sensor's ini file from
 * AppDir\Data, and hands each sensor the shared SQL connection string. StartProcess calls Init if
 * needed, registers ID with WorkData and starts the timer, whose ticks read the sensors and set
 * the pump. StopProcess unregisters the process, tears down the timer under timerLock and forces
 * the pump off.
 */
using System;
using System.Timers;
using IniFiles;
using RybFerma;

namespace RybFermaProcessServer
{
    public class ProcessHotDoliv_T
    {
        /// <summary>
        /// Log paths are built from AppDir, so AppDir must be set before the first log write.
        /// </summary>
        private string DirNameProcessMess
        {
            get
            {
                return (AppDir + "\\DataLog\\" + NameProcess + ".msg");
            }
        }
        private string DirNameProcessErr
        {
            get
            {
                return (AppDir + "\\DataLog\\" + NameProcess + ".err");
            }
        }

        /// <summary>
        /// Identifies this process to WorkData when registering, querying and stopping it.
        /// </summary>
        public readonly int ID = 31;
        private readonly string NameProcess = "ProcessHotDoliv_T";
        private bool IsInit = false;
        public bool IsProcessStart = false;
        /// <summary>
        /// Base folder for the Data ini files and the DataLog files; the caller must set it before
        /// Init.
        /// </summary>
        public string AppDir = "";

        private System.Timers.Timer timer = null;
        // Held by a tick and by WorkOff, so a stop waits for a tick that is still running.
        private readonly object timerLock = new object();
        //---
        private RybFermaSensors.WaterTemperature _DTemperature = new RybFermaSensors.WaterTemperature();
        private RybFermaSensors.WaterLevel _LevelENAG = new RybFermaSensors.WaterLevel();
        private RybFermaSensors.WaterLevel _LevelDOLIV = new RybFermaSensors.WaterLevel();
        private RybFermaSensors.WaterNasos _NasosDOLIV = new RybFermaSensors.WaterNasos();
        //---
        private int TimerInterval = 20;
        private ushort MinTemperature = 20;

        /// <summary>
        /// Set when any sensor read in the current tick fails.
        /// </summary>
        private bool ErrorLoadID = false;
        /// <summary>
        /// Last combined error text, kept so an unchanged set of errors is written to the .err file
        /// only once.
        /// </summary>
        private string ErrorLoadStr = "";
        //---
        private string MessageWriteLog = "";
        private string MessageWriteLogErr = "";

        public ProcessHotDoliv_T()
        {
            //---
            IsInit = false;
            IsProcessStart = false;
            // --- Параметры ПО умолчанию
            MinTemperature = 20;
            // --- Параметры ПО умолчанию
            TimerInterval = 100;
            // ---
            ErrorLoadID = false;
            timer = null;
            // ---
        }

        /// <summary>
        /// Skips blank text and any message equal, ignoring case, to the previous one. Text
        /// containing "-----" writes an empty separator line instead and leaves the repeat check as
        /// it was. For example, two "ЗАПУСК..." messages in a row are written once, but start,
        /// stop, start writes all three.
        /// </summary>
        private void WriteLog(string str)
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
        /// Same filtering as WriteLog, but writes to the .err file and keeps its own last message.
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
                        Utils.AddLogFile(DirNameProcessErr, str);
                    }

                }
                else Utils.AddLogFile(DirNameProcessErr, "");
            }
        }

        /// <summary>
        /// Passes 100 and 20 as the fallbacks, matching the constructor defaults.
        /// </summary>
        private void LoadFileIni(string FileIni)
        {
            IniFile ini = new IniFile(FileIni);
            if (ini != null)
            {
                TimerInterval = Utils.ObjToInt(ini.ReadINI("MAIN", "TimerInterval"), 100);
                MinTemperature = Utils.ObjToUInt16(ini.ReadINI("MAIN", "MinTemperature"), 20);
            }
        }

        /// <summary>
        /// Rebuilds all four sensors, so earlier settings are dropped. If ProcessHotDoliv_T.ini is
        /// missing or any load throws, IsInit stays false and StartProcess does nothing.
        /// </summary>
        public void Init()
        {
            IsInit = false;
            IsProcessStart = false;
            _DTemperature = new RybFermaSensors.WaterTemperature();
            _LevelENAG = new RybFermaSensors.WaterLevel();
            _LevelDOLIV = new RybFermaSensors.WaterLevel();
            _NasosDOLIV = new RybFermaSensors.WaterNasos();
            // ---
            if (Utils.ExistsFile(AppDir + "\\Data\\ProcessHotDoliv_T.ini"))
            {
                try
                {
                    //---
                    LoadFileIni(AppDir + "\\Data\\ProcessHotDoliv_T.ini");
                    _DTemperature.LoadFileIni(AppDir + "\\Data\\TENT.ini");
                    _LevelENAG.LoadFileIni(AppDir + "\\Data\\UENT.ini");
                    _LevelDOLIV.LoadFileIni(AppDir + "\\Data\\UEPV.ini");
                    _NasosDOLIV.LoadFileIni(AppDir + "\\Data\\NST.ini");
                    //---
                    _DTemperature.connSQLString = WorkData.ConnStrSQL;
                    _LevelENAG.connSQLString = WorkData.ConnStrSQL;
                    _LevelDOLIV.connSQLString = WorkData.ConnStrSQL;
                    _NasosDOLIV.connSQLString = WorkData.ConnStrSQL;
                    // ---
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

        public void StartProcess()
        {
            if (!IsInit) Init();
            if (IsInit)
            {
                try
                {
                    WorkData.ProcessStart(ID);
                    //---
                    timer = new System.Timers.Timer();
                    timer.Interval = TimerInterval;
                    timer.Elapsed += new ElapsedEventHandler(OnTimer);
                    timer.AutoReset = true;
                    timer.Start();
                    //---
                    IsProcessStart = true;
                    // The dashed text makes WriteLog emit an empty separator line before the start
                    // message.
                    WriteLog("----------------------------------------------");
                    WriteLog("ЗАПУСК РЕЖИМА [НАГРЕВА ВОДЫ ДЛЯ ТОВАРНОЙ РЫБЫ]");
                }
                catch
                {
                    IsProcessStart = false;
                    WriteLog("ОШИБКА ЗАПУСКА РЕЖИМА [НАГРЕВА ВОДЫ ДЛЯ ТОВАРНОЙ РЫБЫ]");
                }
            }
        }

        /// <summary>
        /// The lock covers only the timer teardown. A tick already running finishes first, and a
        /// tick waiting for the lock then finds timer null and does nothing. The pump is switched
        /// off afterwards, outside the lock, so it ends up off even if the last tick turned it on.
        /// </summary>
        public void WorkOff()
        {
            lock (timerLock)
            if (timer != null)
            {
                timer.Stop();
                timer.Close();
                timer = null;
            }
            if (_NasosDOLIV != null)
            {
                _NasosDOLIV.WriteValue( false );
            }
        }

        /// <summary>
        /// The finally clears the flags and logs the stop even when WorkData or WorkOff throws; the
        /// exception still propagates afterwards.
        /// </summary>
        public void StopProcess()
        {
            try
            {
                if (WorkData.GetProcess(ID) != 0) WorkData.ProcessStop(ID);
                WorkOff();
            }
            finally
            {
                IsProcessStart = false;
                timer = null;
                WriteLog("ЗАВЕРШЕНИЕ РЕЖИМА [НАГРЕВА ВОДЫ ДЛЯ ТОВАРНОЙ РЫБЫ]");
            }
        }

        /// <summary>
        /// Elapsed is raised on a thread-pool thread, and the null check under timerLock turns a
        /// tick that arrives after WorkOff into a no-op.
        /// </summary>
        protected void OnTimer(object sender, ElapsedEventArgs args)
        {
            string s;
            lock (timerLock)
            if (timer != null)
            {
                timer.Stop();
                try
                {
                    // The tick does nothing unless the heated tank's LevelVU is above its
                    // LevelNormU or the top-up tank's LevelVU is above its LevelNU. These values
                    // are checked before this tick's ReadValue calls.
                    if ((!(_LevelENAG.LevelVU <= _LevelENAG.LevelNormU && !(_LevelDOLIV.LevelVU > _LevelDOLIV.LevelNU))))
                    {
                        // All four reads run even after one fails, so every sensor's MsgError is
                        // refreshed for the error text below.
                        ErrorLoadID = false;
                        if (!_NasosDOLIV.ReadValue()) ErrorLoadID = true;
                        if (!_LevelENAG.ReadValue()) ErrorLoadID = true;
                        if (!_LevelDOLIV.ReadValue()) ErrorLoadID = true;
                        if (!_DTemperature.ReadValue()) ErrorLoadID = true;
                        // ---
                        if (!ErrorLoadID)
                        {
                            //если уровень в ёмкости долива воды не выше нормы, то выполнить долив и нагрев
                            if (!(_LevelDOLIV.Level > _LevelDOLIV.LevelNormU))  //уровень не выше нормы
                            {
                                // When the heated tank is at or above LevelNormU, the pump follows
                                // temperature. With MinTemperature 20, a reading of 20 turns it on
                                // and 19 turns it off. Writes happen only when SostOnOff differs,
                                // so a steady state sends nothing.
                                if (!(_LevelENAG.Level < _LevelENAG.LevelNormU))//уровень выше минимального
                                {
                                    if (_DTemperature.Temperature >= MinTemperature) //достигнуто минимальное значение
                                    {
                                        if (!_NasosDOLIV.SostOnOff) _NasosDOLIV.WriteValue( true );
                                    }
                                    else
                                    {
                                        if (_NasosDOLIV.SostOnOff) _NasosDOLIV.WriteValue( false );
                                    }
                                }
                                else
                                {
                                    if (_NasosDOLIV.SostOnOff) _NasosDOLIV.WriteValue( false );
                                }
                            }
                            else
                            {
                                // When the top-up tank is above LevelNormU, the pump goes off only
                                // once Level reaches LevelVU. For example, with LevelNormU 50 and
                                // LevelVU 80, a level of 60 keeps the current state and 80 turns
                                // the pump off.
                                if (!(_LevelDOLIV.Level < _LevelDOLIV.LevelVU))
                                {
                                    if (_NasosDOLIV.SostOnOff) _NasosDOLIV.WriteValue( false );
                                }
                            }
                        }
                        else
                        {
                            // Any failed read forces the pump off before the error is reported.
                            if (_NasosDOLIV.SostOnOff) _NasosDOLIV.WriteValue( false );
                            // Error
                            s = "";
                            if (_DTemperature.MsgError != "")
                            {
                                s += "\r\nДАТЧИК ТЕМПЕРАТУРЫ ёмкости нагрева воды:" + _DTemperature.MsgError + ";";
                            }
                            if (_LevelENAG.MsgError != "")
                            {
                                s += "\r\nДАТЧИК УРОВНЯ ёмкости нагрева воды:" + _LevelENAG.MsgError + ";";
                            }
                            if (_LevelDOLIV.MsgError != "")
                            {
                                s += "\r\nДАТЧИК УРОВНЯ ёмкости долива воды:" + _LevelDOLIV.MsgError + ";";
                            }
                            if (_NasosDOLIV.MsgError != "")
                            {
                                s += "\r\nНАСОС в ёмкость долива воды:" + _NasosDOLIV.MsgError + ";";
                            }
                            // The prefix is added only when some sensor supplied a message. If
                            // none did, the empty s is stored and WriteLogErr ignores it.
                            if (s != "") s = "ОШИБКА: " + s;
                            // ErrorLoadStr changes only on failed ticks, so the same errors
                            // recurring after good ticks are not logged again.
                            if (ErrorLoadStr != s)
                            {
                                ErrorLoadStr = s;
                                WriteLogErr(ErrorLoadStr);
                            }
                        }
                    }
                }


                finally
                {
                    // The timer restarts even if a sensor call threw, unless WorkOff has nulled
                    // the timer; in that case the exception still leaves the handler.
                    if (timer != null) timer.Start();
                }

            }
        }

    }
}
