/*
 * Runs a timer-driven control loop for two pumps that act on the level read by _LevelENAG.
 * _NasosENE tops that level up from the _LevelENE side, and _NasosHOT runs until the temperature
 * reaches MaxTemperature. Settings come from ProcessHot_T.ini and the TENT, UNE, UENT, NNE_ENT and
 * NN_ENT INI files. StartProcess calls Init when needed, registers ID with WorkData and starts a
 * timer whose ticks run OnTimer under timerLock. StopProcess unregisters the ID and calls WorkOff,
 * which clears the timer under the same lock before switching both pumps off. Log lines go to
 * deduplicating .msg and .err files under AppDir\DataLog.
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
    public class ProcessHot_T
    {
        //
        public readonly int ID = 3;
        private readonly string NameProcess = "ProcessHot_T";
        private bool IsInit = false;
        public bool IsProcessStart = false;
        //--
        public string AppDir = "";
        //
        private string DirNameProcessMess
        {
            get
            {
                return AppDir + "\\DataLog\\" + NameProcess + ".msg";
            }
        }
        //
        private string DirNameProcessErr
        {
            get
            {
                return AppDir + "\\DataLog\\" + NameProcess + ".err";
            }
        }
        //
        private System.Timers.Timer timer = null;
        // Held by a tick and by WorkOff, so a stop waits for a tick that is still running.
        private readonly object timerLock = new object();
        //--
        private RybFermaSensors.WaterTemperature _DTemperature = new RybFermaSensors.WaterTemperature();
        /// <summary>
        /// Loads UNE.ini, the same file ProcessHot_P uses for its _LevelENE, while the other
        /// sensors here use their own files.
        /// </summary>
        private RybFermaSensors.WaterLevel _LevelENE = new RybFermaSensors.WaterLevel();
        private RybFermaSensors.WaterLevel _LevelENAG = new RybFermaSensors.WaterLevel();
        private RybFermaSensors.WaterNasos _NasosENE = new RybFermaSensors.WaterNasos();
        private RybFermaSensors.WaterNasos _NasosHOT = new RybFermaSensors.WaterNasos();
        /// <summary>
        /// Set when any of the five reads fails during a tick; cleared before the reads of each
        /// tick.
        /// </summary>
        private bool ErrorLoadID = false;
        //
        private UInt16 MaxTemperature = 20;
        private Int32 TimerInterval = 100;
        /// <summary>
        /// Holds the last error text handed to WriteLogErr, so an unchanged error is not passed
        /// again.
        /// </summary>
        private String ErrorLoadStr = "";
        //========
        // служебные функции
        //========
        //--
        public ProcessHot_T()
        {
            IsInit = false;
            IsProcessStart = false;
            MaxTemperature = 20;
            // Repeats the field defaults; LoadFileIni replaces them when Init runs.
            TimerInterval = 100;
            ErrorLoadID = false;
            timer = null;
        }
        //--
        private string MessageWriteLog = "";
        /// <summary>
        /// Skips blank text and writes a five-dash string as an empty line. Anything else is
        /// written only if its upper-cased form differs from the last line.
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
        /// Same filtering as WriteLog, with separate memory and the .err file.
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
        private void LoadFileIni(String FileIni)
        {
            IniFile Ini = new IniFile(FileIni);
            if (Ini != null)
            {
                // The 100 and 20 passed with the MAIN keys match the constructor's defaults.
                TimerInterval = Utils.ObjToInt(Ini.ReadINI("MAIN", "TimerInterval"), 100);
                MaxTemperature = Utils.ObjToUInt16(Ini.ReadINI("MAIN", "MaxTemperature"), 20);
            }
        }
        //инициализация записи параметров обработки
        public void Init()
        {
            // Recreates every sensor and loads nothing unless ProcessHot_T.ini exists. IsInit
            // becomes true only after all loads finish without an exception.
            IsInit = false;
            IsProcessStart = false;
            //--
            _DTemperature = new RybFermaSensors.WaterTemperature();
            _LevelENE = new RybFermaSensors.WaterLevel();
            _LevelENAG = new RybFermaSensors.WaterLevel();
            _NasosENE = new RybFermaSensors.WaterNasos();
            _NasosHOT = new RybFermaSensors.WaterNasos();
            //--
            if (Utils.ExistsFile(AppDir + "\\Data\\ProcessHot_T.ini"))
            {
                try
                {
                    LoadFileIni(AppDir + "\\Data\\ProcessHot_T.ini");
                    _DTemperature.LoadFileIni(AppDir + "\\Data\\TENT.ini");
                    _LevelENE.LoadFileIni(AppDir + "\\Data\\UNE.ini");
                    _LevelENAG.LoadFileIni(AppDir + "\\Data\\UENT.ini");
                    _NasosENE.LoadFileIni(AppDir + "\\Data\\NNE_ENT.ini");
                    _NasosHOT.LoadFileIni(AppDir + "\\Data\\NN_ENT.ini");
                    //--
                    _DTemperature.connSQLString = WorkData.ConnStrSQL;
                    _LevelENE.connSQLString = WorkData.ConnStrSQL;
                    _LevelENAG.connSQLString = WorkData.ConnStrSQL;
                    _NasosENE.connSQLString = WorkData.ConnStrSQL;
                    _NasosHOT.connSQLString = WorkData.ConnStrSQL;
                    //--
                    IsInit = true;
                }
                catch
                {
                    IsInit = false;
                }
            }
        }
        //запуск процесса обработки
        public void StartProcess()
        {
            // A successful Init is kept, so later starts skip it and do not re-read the INI files.
            if (!IsInit)
                Init();
            //--
            if (IsInit)
            {
                try
                {
                    WorkData.ProcessStart(ID);
                    //--
                    timer = new System.Timers.Timer();
                    // Ticks stop and restart the timer around their work, so with 100 ms the next
                    // tick follows about 100 ms after the previous one ends.
                    timer.Interval = TimerInterval; //100
                    timer.Elapsed += new ElapsedEventHandler(OnTimer);
                    timer.AutoReset = true;
                    timer.Start();
                    //--
                    IsProcessStart = true;
                    WriteLog("------------------------------------------");
                    WriteLog("ЗАПУСК РЕЖИМА [НАГРЕВА ВОДЫ В ЁМКОСТИ ТОВАРНОЙ РЫБЫ]");
                }
                catch
                {
                    IsProcessStart = false;
                    WriteLog("ОШИБКА ЗАПУСКА РЕЖИМА [НАГРЕВА ВОДЫ В ЁМКОСТИ ТОВАРНОЙ РЫБЫ]");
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
                // Waits under timerLock for a running tick. After timer is null, queued ticks
                // return without acting or restarting it.
                timer.Stop();
                timer.Close();
                timer = null;
            }
            //--
            if (_NasosHOT != null)
                _NasosHOT.WriteValue(false);
            // Both pumps are switched off after the timer is gone, so no tick of it can switch
            // them back on.
            if (_NasosENE != null)
                _NasosENE.WriteValue(false);
        }
        // останов процесса обработки
        public void StopProcess()
        {
            try
            {
                // ProcessStop runs only when WorkData reports a non-zero value for the ID.
                if (WorkData.GetProcess(ID) != 0)
                    WorkData.ProcessStop(ID);
                //--
                WorkOff();
            }
            finally
            {
                //--
                IsProcessStart = false;
                // Runs even if WorkData or WorkOff throws, so the flag is cleared and the end
                // message is logged.
                timer = null;
                WriteLog("ЗАВЕРШЕНИЕ РЕЖИМА [НАГРЕВА ВОДЫ В ЁМКОСТИ ТОВАРНОЙ РЫБЫ]");
            }
        }
        //
        protected void OnTimer(Object sender, ElapsedEventArgs args)
        {
            // The tick holds timerLock throughout and ignores calls that arrive after WorkOff has
            // cleared timer.
            lock (timerLock)
            if (timer != null)
            {
                timer.Stop();
                try
                {
                    // Five reads with no valve. Any failed read sends the tick to the error
                    // branch.
                    ErrorLoadID = false;
                    if (!_NasosHOT.ReadValue()) ErrorLoadID = true;
                    if (!_NasosENE.ReadValue()) ErrorLoadID = true;
                    if (!_LevelENE.ReadValue()) ErrorLoadID = true;
                    if (!_LevelENAG.ReadValue()) ErrorLoadID = true;
                    if (!_DTemperature.ReadValue()) ErrorLoadID = true;
                    if (!ErrorLoadID)
                    {
                        // There is no valve condition: with _LevelENAG at or below its LevelNormU,
                        // _NasosENE follows the _LevelENE reading alone, on at or above its
                        // LevelNormU and off below it.
                        if (_LevelENAG.Level <= _LevelENAG.LevelNormU)
                        {
                            if (_LevelENE.Level >= _LevelENE.LevelNormU)
                            {
                                if (!(_NasosENE.SostOnOff))
                                    _NasosENE.WriteValue(true);
                            }
                            else
                            {
                                if (_NasosENE.SostOnOff)
                                    _NasosENE.WriteValue(false);
                            }
                        }
                        // Because this is a separate check, _NasosENE keeps its state between
                        // LevelNormU and LevelVU. With 40 and 80, a reading of 35 starts it, 60
                        // leaves it running and 80 stops it.
                        if (_LevelENAG.Level >= _LevelENAG.LevelVU)
                        {
                            if (_NasosENE.SostOnOff)
                                _NasosENE.WriteValue(false);
                        }
                        // Below LevelNU, _NasosHOT is off. Above it, the pump switches at
                        // MaxTemperature alone: with 20, a reading of 19 turns it on and 20 turns
                        // it off.
                        if (_LevelENAG.Level >= _LevelENAG.LevelNU)
                        {
                            if (_DTemperature.Temperature >= MaxTemperature)
                            {
                                if (_NasosHOT.SostOnOff)
                                    _NasosHOT.WriteValue(false);
                            }
                            else
                            {
                                if (!(_NasosHOT.SostOnOff))
                                    _NasosHOT.WriteValue(true);
                            }
                        }
                        else
                        {
                            if (_NasosHOT.SostOnOff)
                                _NasosHOT.WriteValue(false);
                        }
                    }
                    else
                    {
                        // Any read failure stops both pumps regardless of the readings.
                        if (_NasosHOT.SostOnOff)
                            _NasosHOT.WriteValue(false);
                        if (_NasosENE.SostOnOff)
                            _NasosENE.WriteValue(false);
                        //--
                        String Res = "";
                        // Only the pumps' MsgError values are reported. Level or temperature
                        // failures stop the pumps but can leave Res empty, and an empty text is
                        // never written.
                        if (_NasosHOT.MsgError != "")
                        {
                            Res += "\r\nЦИРКУЛЯЦИОННЫЙ НАСОС[ГОРЯЦЕЙ ВОДЫ] ёмкости нагрева воды:" + _NasosHOT.MsgError + ";";
                        }
                        //--
                        if (_NasosENE.MsgError != "")
                        {
                            Res += "\r\nНАСОС[ХОЛОДНОЙ ВОДЫ] для пополнения ёмкости нагрева воды:" + _NasosENE.MsgError + ";";
                        }
                        //--
                        if (Res != "") Res = "ОШИБКА: " + Res;
                        //--
                        if (ErrorLoadStr != Res)
                        {
                            // Healthy ticks do not reset ErrorLoadStr, so a recurring identical
                            // error is not logged twice.
                            ErrorLoadStr = Res;
                            WriteLogErr(ErrorLoadStr);
                        }
                    }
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
