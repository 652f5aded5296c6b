/*
 * Runs a timer-driven control loop for two pumps that act on the level read by _LevelENAG.
 * _NasosENE tops that level up, and _NasosHOT runs until the temperature reaches MaxTemperature.
 * Init loads ProcessHot_P.ini and one INI per sensor and gives each sensor WorkData.ConnStrSQL.
 * StartProcess runs Init if needed, registers ID with WorkData and starts the timer that drives
 * OnTimer. StopProcess unregisters the ID and calls WorkOff, which clears the timer under
 * timerLock and then switches both pumps off. Messages and errors go to deduplicating log files
 * under AppDir\DataLog.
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
    public class ProcessHot_P
    {
        //
        public readonly int ID = 2;
        private readonly string NameProcess = "ProcessHot_P";
        /// <summary>
        /// Public, so callers can see whether the last Init succeeded. StartProcess retries Init
        /// while it is false.
        /// </summary>
        public bool IsInit = false;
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
        /// Loads UNE.ini, the same file ProcessHot_T uses for its own _LevelENE.
        /// </summary>
        private RybFermaSensors.WaterLevel _LevelENE = new RybFermaSensors.WaterLevel();
        private RybFermaSensors.WaterLevel _LevelENAG = new RybFermaSensors.WaterLevel();
        private RybFermaSensors.WaterNasos _NasosENE = new RybFermaSensors.WaterNasos();
        private RybFermaSensors.WaterNasos _NasosHOT = new RybFermaSensors.WaterNasos();
        /// <summary>
        /// Created once here; Init loads its settings into this same instance rather than making a
        /// new one. While its SostOnOff is true, the top-up pump stays off.
        /// </summary>
        private RybFermaSensors.WaterValve _KN_ENP = new RybFermaSensors.WaterValve();
        private bool ErrorLoadID = false;
        //
        public UInt16 MaxTemperature = 20;
        private Int32 TimerInterval = 100;
        /// <summary>
        /// Last error text handed to WriteLogErr; an identical text on later failing ticks is not
        /// passed again.
        /// </summary>
        private String ErrorLoadStr = "";
        //========
        // служебные функции
        //========
        //--
        public ProcessHot_P()
        {
            IsInit = false;
            IsProcessStart = false;
            MaxTemperature = 20;
            TimerInterval = 100;
            ErrorLoadID = false;
            timer = null;
        }
        //--
        private string MessageWriteLog = "";
        /// <summary>
        /// Skips blank text and writes any string containing five dashes as an empty line. Other
        /// text is written only when its upper-cased form differs from the previous one.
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
        /// Same rules as WriteLog, with a separate memory and the .err file.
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
                // Read from section MAIN. The 100 and 20 passed alongside are the constructor's
                // defaults.
                TimerInterval = Utils.ObjToInt(Ini.ReadINI("MAIN", "TimerInterval"), 100);
                MaxTemperature = Utils.ObjToUInt16(Ini.ReadINI("MAIN", "MaxTemperature"), 20);
            }
        }
        //инициализация записи параметров обработки
        public void Init()
        {
            // The flags drop first, so IsInit becomes true only after every load below finishes
            // without an exception. With ProcessHot_P.ini absent, IsInit stays false and
            // StartProcess does nothing.
            IsInit = false;
            IsProcessStart = false;
            //--
            _DTemperature = new RybFermaSensors.WaterTemperature();
            _LevelENE = new RybFermaSensors.WaterLevel();
            _LevelENAG = new RybFermaSensors.WaterLevel();
            _NasosENE = new RybFermaSensors.WaterNasos();
            _NasosHOT = new RybFermaSensors.WaterNasos();
            //--
            if (Utils.ExistsFile(AppDir + "\\Data\\ProcessHot_P.ini"))
            {
                try
                {
                    LoadFileIni(AppDir + "\\Data\\ProcessHot_P.ini");
                    _DTemperature.LoadFileIni(AppDir + "\\Data\\TENP.ini");
                    _LevelENE.LoadFileIni(AppDir + "\\Data\\UNE.ini");
                    _LevelENAG.LoadFileIni(AppDir + "\\Data\\UENP.ini");
                    _NasosENE.LoadFileIni(AppDir + "\\Data\\NNE_ENP.ini");
                    _NasosHOT.LoadFileIni(AppDir + "\\Data\\NN_ENP.ini");
                    //--
                    _DTemperature.connSQLString = WorkData.ConnStrSQL;
                    _LevelENE.connSQLString = WorkData.ConnStrSQL;
                    _LevelENAG.connSQLString = WorkData.ConnStrSQL;
                    _NasosENE.connSQLString = WorkData.ConnStrSQL;
                    _NasosHOT.connSQLString = WorkData.ConnStrSQL;
                    //--
                    _KN_ENP.LoadFileIni(AppDir + "\\Data\\KN_ENP.ini");
                    _KN_ENP.connSQLString = WorkData.ConnStrSQL;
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
            // Init runs only while IsInit is false. A successful Init is reused on later starts,
            // and the INI files are not read again.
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
                    // OnTimer stops the timer on entry and restarts it at the end, so the next
                    // tick comes TimerInterval ms after the previous one ends.
                    timer.Interval = TimerInterval; //100
                    timer.Elapsed += new ElapsedEventHandler(OnTimer);
                    timer.AutoReset = true;
                    timer.Start();
                    //--
                    IsProcessStart = true;
                    WriteLog("------------------------------------------");
                    WriteLog("ЗАПУСК РЕЖИМА [НАГРЕВА ВОДЫ В ЁМКОСТИ ПРОИЗВОДИТЕЛЯ]");
                }
                catch
                {
                    IsProcessStart = false;
                    WriteLog("ОШИБКА ЗАПУСКА РЕЖИМА [НАГРЕВА ВОДЫ В ЁМКОСТИ ПРОИЗВОДИТЕЛЯ]");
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
                // Under timerLock this waits for a running tick. A tick that takes the lock
                // afterwards finds timer null and does nothing.
                timer.Stop();
                timer.Close();
                timer = null;
            }
            //--
            if (_NasosHOT != null)
                _NasosHOT.WriteValue(false);
            // The pumps are switched off only after the timer is cleared, so no tick of it can
            // switch them on again.
            if (_NasosENE != null)
                _NasosENE.WriteValue(false);
        }
        // останов процесса обработки
        public void StopProcess()
        {
            try
            {
                // ProcessStop is called only when WorkData reports a non-zero value for the ID.
                if (WorkData.GetProcess(ID) != 0)
                    WorkData.ProcessStop(ID);
                //--
                WorkOff();
            }
            finally
            {
                //--
                IsProcessStart = false;
                // The finally clears the state and logs the end message even when WorkData or
                // WorkOff throws.
                timer = null;
                WriteLog("ЗАВЕРШЕНИЕ РЕЖИМА [НАГРЕВА ВОДЫ В ЁМКОСТИ ПРОИЗВОДИТЕЛЯ]");
            }
        }
        //
        protected void OnTimer(Object sender, ElapsedEventArgs args)
        {
            // Holding timerLock for the whole tick lets WorkOff wait for it. The null check drops
            // ticks raised after WorkOff cleared timer.
            lock (timerLock)
            if (timer != null)
            {
                timer.Stop();
                try
                {
                    // All six reads run every tick. A single failure sends the tick to the error
                    // branch, which switches both pumps off.
                    ErrorLoadID = false;
                    if (!_NasosHOT.ReadValue()) ErrorLoadID = true;
                    if (!_NasosENE.ReadValue()) ErrorLoadID = true;
                    if (!_LevelENE.ReadValue()) ErrorLoadID = true;
                    if (!_LevelENAG.ReadValue()) ErrorLoadID = true;
                    if (!_DTemperature.ReadValue()) ErrorLoadID = true;
                    if (!_KN_ENP.ReadValue()) ErrorLoadID = true;
                    if (!ErrorLoadID)
                    {
                        // When _LevelENAG is at or below its LevelNormU, _NasosENE runs only if
                        // _LevelENE is at or above its own LevelNormU and _KN_ENP reports off.
                        // Otherwise it is switched off.
                        if (_LevelENAG.Level <= _LevelENAG.LevelNormU)
                        {
                            if (_LevelENE.Level >= _LevelENE.LevelNormU)
                            {
                                if (!(_KN_ENP.SostOnOff))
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
                            else
                            {
                                if (_NasosENE.SostOnOff)
                                    _NasosENE.WriteValue(false);
                            }
                        }
                        // This is a separate check, not an else. _NasosENE stops at LevelVU and
                        // keeps its state between LevelNormU and LevelVU. With LevelNormU 40 and
                        // LevelVU 80, a reading of 35 starts it, 60 leaves it running and 80 stops
                        // it. If LevelNormU is at or above LevelVU, this check runs after the
                        // start check on the same tick and wins.
                        if (_LevelENAG.Level >= _LevelENAG.LevelVU)
                        {
                            if (_NasosENE.SostOnOff)
                                _NasosENE.WriteValue(false);
                        }
                        // Below LevelNU, _NasosHOT is switched off. At or above it, the on and off
                        // points coincide: with MaxTemperature 20, a reading of 19 switches the
                        // pump on and 20 switches it off.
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
                        // Any read failure switches both pumps off, whatever the last readings
                        // were.
                        if (_NasosHOT.SostOnOff)
                            _NasosHOT.WriteValue(false);
                        if (_NasosENE.SostOnOff)
                            _NasosENE.WriteValue(false);
                        //--
                        String Res = "";
                        // Only the two pumps' MsgError values go into the text. Level, temperature
                        // and valve failures still stop the pumps but add no line, so Res can stay
                        // empty and nothing is written.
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
                            // Each change of text is logged once. Healthy ticks do not reset
                            // ErrorLoadStr, so the same text recurring later is not logged again.
                            ErrorLoadStr = Res;
                            WriteLogErr(ErrorLoadStr);
                        }
                    }
                }
                finally
                {
                    // Restarts the timer stopped on entry, also after an exception in the tick.
                    if (timer != null) timer.Start();
                }
            }
        }
    }
}
