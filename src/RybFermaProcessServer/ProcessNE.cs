using RybFerma;
using RybFermaSensors;
using System;
using System.Timers;
using IniFiles;

namespace RybFermaProcessServer
{
    /// <summary>
    /// Drives the storage tank fill valve KNE from level sensor UNE and meter WM_NE, and logs each
    /// change of state once, not on every tick.
    /// </summary>
    public class ProcessNE
    {
        public readonly int ID = 1;
        public readonly string NameProcess = "ProcessNE";

        public bool IsInit = false;
        public bool IsProcessStart = false;
        public string AppDir = "";

        /// <summary>
        /// Log paths are built from AppDir on each use, so AppDir must be set before Init or
        /// StartProcess or logs land in "\DataLog" off the current drive root.
        /// </summary>
        private string DirNameProcessMess { get { return AppDir + "\\DataLog\\" + NameProcess + ".msg"; } }
        private string DirNameProcessErr { get { return AppDir + "\\DataLog\\" + NameProcess + ".err"; } }

        private System.Timers.Timer timer = null;
        // Held by a tick and by WorkOff, so a stop waits for a tick that is still running.
        private readonly object timerLock = new object();

        /// <summary>
        /// Day-meter reading taken when the valve was opened; the top-up amount logged later is the
        /// current day total minus this.
        /// </summary>
        private float CountWater = 0;

        //данные по состоянию загрузки -------------------------------------------
        private string ErrorLoadStr = "";

        private string MessageWriteLog = "";
        private string MessageWriteLogErr = "";

        //наобходимые элементы для управления процессом --------------------------- 
        //выполняем работу с датчиком на ХВ - налив свежей воды НАКОПИТЕЛЬНАЯ ЕМКОСТЬ (НЕ)
        private WaterLevel _UNE = new WaterLevel();
        private WaterValve _KNE = new WaterValve();
        private WaterMeter _WM_NE = new WaterMeter();

        //данные для управления таймером ------------------------------------------
        //интервал проверки состояния датчика
        private int TimerInterval = 100;
        //состояние ошибок
        private bool ErrorLoadID = false;
        //сообщение в лог
        private string messKNE = "";

        //инициируем переменные ---------------------------------------------------------
        public ProcessNE()
        {
            IsInit = false;
            IsProcessStart = false;
            TimerInterval = 100;
            ErrorLoadID = false;
            timer = null;
        }

        //Инициализация режима работы процесса
        public void Init()
        {
            IsInit = false;
            IsProcessStart = false;
            _KNE = new WaterValve();
            _UNE = new WaterLevel();
            _WM_NE = new WaterMeter();

            // Without ProcessNE.ini, IsInit stays false and no sensor is configured.
            if (Utils.ExistsFile(AppDir + "\\Data\\ProcessNE.ini"))
            {
                try
                {
                    // The process ini is read first so TimerInterval is known before StartProcess;
                    // the sensor ini files must exist too or IsInit stays false.
                    LoadFileIni(AppDir + "\\Data\\ProcessNE.ini");
                    _KNE.connSQLString = WorkData.ConnStrSQL;
                    _UNE.connSQLString = WorkData.ConnStrSQL;
                    _WM_NE.connSQLString = WorkData.ConnStrSQL;
                    _UNE.LoadFileIni(AppDir + "\\Data\\UNE.ini");
                    _KNE.LoadFileIni(AppDir + "\\Data\\KNE.ini");
                    _WM_NE.LoadFileIni(AppDir + "\\Data\\WM_NE.ini");

                    IsInit = true;
                }
                catch
                {
                    IsInit = false;
                }
            }
        }

        //Запись сообщения в лог -------------------------------------------------------
        private void WriteLog(string str)
        {
            // A line holding "-----" writes an empty separator line and does not update
            // MessageWriteLog, so the next real message is never suppressed by it.
            if (str.Trim() != "")
            {
                if (str.IndexOf("-----") == -1)
                {
                    // Repeats are compared case-insensitively against the last written message
                    // only, so A, B, A still writes all three.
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
        /// strLog is the caller's own last-message slot. With EmptyMess false, nothing is written
        /// while the slot is empty, so an "off" message is only logged after some other message was
        /// stored there first.
        /// </summary>
        private void WriteLog(string str, ref string strLog, bool EmptyMess)
        {
            if (str.Trim() != "")
            {
                if (EmptyMess)
                {
                    if (strLog.ToUpper() == str.ToUpper()) return;
                }
                else
                {
                    if ((strLog.ToUpper() == str.ToUpper())||(strLog.Trim() == "")) return;
                }
                strLog = str.ToUpper();
                Utils.AddLogFile(DirNameProcessMess, str);
            }
        }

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

        //Запуск режима работы процесса
        public void StartProcess()
        {
            try
            {
                // A new timer is created on each start; calling this twice without WorkOff leaves
                // the first timer running.
                timer = new System.Timers.Timer();
                timer.Interval = TimerInterval;
                timer.Elapsed += OnTimer;
                timer.AutoReset = true;
                // Start is reported to the database before the timer runs; an exception here
                // leaves IsProcessStart false.
                WorkData.ProcessStart(ID);

                //записываем в общий лог текст --------------------
                WriteLog("-------------------------------------------");
                WriteLog("ЗАПУСК РЕЖИМА [ЗАПОЛНЕНИЕ СВЕЖЕЙ ВОДОЙ НАКОПИТЕЛЬНОЙ ЁМКОСТИ]");
                //-------------------------------------------------
                timer.Start();

                IsProcessStart = true;
            }
            catch
            {
                IsProcessStart = false;

                //записываем лог об ошибки ------------------------
                WriteLogErr("ОШИБКА ЗАПУСКА РЕЖИМА [ЗАПОЛНЕНИЕ СВЕЖЕЙ ВОДОЙ НАКОПИТЕЛЬНОЙ ЁМКОСТИ]");
                //-------------------------------------------------
            }
        }

        //Временная остановка работы процесса
        public void WorkOff()
        {
            lock (timerLock)
            if (timer != null)
            {
                timer.Stop();
                timer.Close();
                timer = null;
            }

            //выключаем устройство KNE
            // Commanded closed whatever the last read showed, since the last tick may have just
            // opened it.
            _KNE.WriteValue(false);
        }

        //Остановка работы процесса
        public void StopProcess()
        {
            try
            {
                // ProcessStop logs a database failure and does not throw, so WorkOff always runs.
                WorkData.ProcessStop(ID);
                WorkOff();
            }
            finally
            {
                IsInit = false;
                IsProcessStart = false;

                //записываем в общий лог текст --------------------
                WriteLog("ЗАВЕРШЕНИЕ РЕЖИМА [ЗАПОЛНЕНИЕ СВЕЖЕЙ ВОДОЙ НАКОПИТЕЛЬНОЙ ЁМКОСТИ]");
                //-------------------------------------------------
            }
        }

        //обработчки сигнала таймера --------------------------------------------
        protected void OnTimer(object sender, ElapsedEventArgs args)
        {
            string msgError = "";
            bool fl;

            lock (timerLock)
            try
            {
                // The timer is stopped while handling so slow database reads cannot overlap ticks;
                // the finally restarts it unless WorkOff has nulled it.
                timer.Stop();

                // LevelVU (top) must be above 0 and greater than LevelNormU (normal), else the
                // setup is treated as broken and the valve kept closed.
                fl = (_UNE.LevelVU > 0) && (_UNE.LevelVU > _UNE.LevelNormU);
                if (fl)
                {
                    //выполняем чтение данных
                    ErrorLoadID = false;

                    // All three sensors are read even after one fails, so every MsgError is fresh
                    // for the error text below.
                    fl = !_KNE.ReadValue();
                    if (fl) ErrorLoadID = true;

                    fl = !_UNE.ReadValue();
                    if (fl) ErrorLoadID = true;

                    fl = !_WM_NE.ReadValue();
                    if (fl) ErrorLoadID = true;

                    fl = !ErrorLoadID;
                    if (fl)
                    {
                        fl = _KNE.SostOnOff;
                        if (fl)
                        {
                            WriteLog(Constants.constKNE_On, ref messKNE, true); 
                        }
                        else
                        {
                            // Example: opened at 1200 l, now 1350 l, logs 150 l. A zero total, as
                            // after a day reset, skips the line, and so does a valve not yet opened
                            // by this process.
                            fl = ((messKNE != "") && (_WM_NE.ValueDayLiters != 0) && (_WM_NE.ValueDayLiters > CountWater));
                            if (fl) WriteLog("ДОЛИВ СВЕЖЕЙ ВОДЫ - " + (_WM_NE.ValueDayLiters-CountWater).ToString() + "литр."); //долили 
                            WriteLog(Constants.constKNE_Off, ref messKNE, false);
                        }

                        //выше верхнего уровня
                        fl = (_UNE.Level >= _UNE.LevelVU);
                        if (fl) StopKNE(); else
                        {
                            //ниже нормального уровня
                            fl = (_UNE.Level <= _UNE.LevelNormU);
                            if (fl) StartKNE();
                        }
                    }
                    else
                    {
                        // Any read error closes the valve before logging.
                        StopKNE();

                        //записываем данные об ошибках ---------------------------------------------
                        msgError = "";

                        fl = (_KNE.MsgError != "");
                        if (fl) { msgError = msgError + "КРАН С ЭЛЕКТРОПРИВОДОМ[KNE] подачи холодной воды в накопительную ёмкость:" + _KNE.MsgError + ";"; }

                        fl = (_UNE.MsgError != "");
                        if (fl) { msgError = msgError + "ДАТЧИК УРОВНЯ[UNE] накопительной ёмкости:" + _UNE.MsgError + ";"; }

                        fl = (_WM_NE.MsgError != "");
                        if (fl) { msgError = msgError + "СЧЕТЧИК ВОДЫ[WM_NE] подачи холодной воды в накопительную ёмкость:" + _WM_NE.MsgError + ";"; }

                        fl = (msgError != "");
                        if (fl) msgError = "ОШИБКА: " + msgError;

                        // Only a changed error text is logged, so a persistent fault writes once.
                        fl = (ErrorLoadStr != msgError);
                        if (fl)
                        {
                            ErrorLoadStr = msgError;
                            WriteLogErr(ErrorLoadStr);
                        }
                        //--------------------------------------------------------------------------
                    }
                }
                else //иначе - выключаем подачу воды
                {
                    StopKNE();

                    //записываем лог об ошибки ------------------------
                    WriteLogErr("ОШИБКА НАСТРОЙКИ УРОВНЕМЕРА UNE");
                    //-------------------------------------------------
                }

            }
            finally
            {
                fl = (timer != null);
                if (fl) timer.Start();
            }
        }

        //включение клапана на подачу холодной воды в накопительную емкость
        private void StartKNE()
        {
            if (!_KNE.SostOnOff)
            {
                // The meter reading is stored only on a real off-to-on change, so repeated
                // StartKNE calls do not move the baseline.
                CountWater = _WM_NE.ValueDayLiters;
                _KNE.WriteValue(true);
            }
        }

        //выключение клапана на подачу холодной воды в накопительную емкость
        private void StopKNE()
        {
            if (_KNE.SostOnOff)
            {
                _KNE.WriteValue(false);
            }
        }

        //Загрузка переменных из файла
        private void LoadFileIni(string FileIni)
        {
            IniFile ini = new IniFile(FileIni);
            if (ini != null)
            {
                // A missing or bad value falls back to 100 ms.
                TimerInterval = Utils.ObjToInt(ini.ReadINI("MAIN", "TimerInterval"), 100);
            }
        }
    }
}
