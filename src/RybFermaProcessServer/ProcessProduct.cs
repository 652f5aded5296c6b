using IniFiles;
using MySql.Data.MySqlClient;
using RybFerma;
using RybFermaSensors;
using System;
using System.Timers;

namespace RybFermaProcessServer
{
    public class ProcessProduct
    {
        //Признак готовности процесса
        private bool isInit;

        //Признак запуска модуля
        private bool isProcessStart;
        private string appDir;

        //Идентификатор процесса в БД
        public int ID
        {
            get { return (8); }
        }

        //Наименование процесса
        private string NameProcess
        {
            get { return ("ProcessProduct"); }
        }

        //Признак инициализации
        private bool IsInit
        {
            get
            {
                return isInit;
            }
            set
            {
                isInit = value;
            }
        }

        //Признак запуска модуля
        public bool IsProcessStart
        {
            get
            {
                return isProcessStart;
            }
            set
            {
                isProcessStart = value;
            }
        }

        //Текущий каталог
        public string AppDir
        {
            get
            {
                return appDir;
            }
            set
            {
                appDir = value;
            }
        }

        //Полный путь к файлу протоколирования
        private string DirNameProcessMess
        {
            get
            {
                return (AppDir + @"\DataLog\" + NameProcess + ".msg");
            }
        }

        //Полный путь к файлу протоколирования ошибок
        private string DirNameProcessErr
        {
            get
            {
                return (AppDir + @"\DataLog\" + NameProcess + ".err");
            }
        }

        /// <summary>
        /// Загрузка ini файла
        /// </summary>
        /// <param name="FileIni"></param>
        private void LoadFileIni(string FileIni)
        {
            IniFile Ini = new IniFile(FileIni);
            if (Ini != null)
            {
                // 100 ms is passed as the fallback polling interval when the key is missing or
                // unreadable.
                TimerInterval = Utils.ObjToInt(Ini.ReadINI("MAIN", "TimerInterval"), 100);
            }
        }

        #region Протоколирование

        /// <summary>
        /// Запись лога
        /// </summary>
        /// <param name="str"></param>
        private void WriteLog(string str)
        {
            if (str.Trim() != "")
            {
                // Пустые не пишутся
                if (str.IndexOf("-----") == -1)
                {
                    // Повторяющиеся сообщения не пишутся
                    if (MessageWriteLog != str.ToUpper())
                    {
                        // Separators do not update this value, so the same message right after a
                        // separator is still suppressed.
                        MessageWriteLog = str.ToUpper();
                        Utils.AddLogFile(DirNameProcessMess, str);
                    }
                }
                else
                {
                    // Разделители принудительно пишутся
                    Utils.AddLogFile(DirNameProcessMess, "");
                }
            }
        }

        /// <summary>
        /// Запись лога
        /// </summary>
        /// <param name="str"></param>
        private void WriteLog(string str, ref string strLog, bool EmptyMess)
        {
            if (str.Trim() != "")
            {
                if (EmptyMess)
                {
                    // Повторяющиеся сообщения не пишутся
                    if (strLog.ToUpper() == str.ToUpper()) return;
                }
                else
                  if ((strLog.ToUpper() == str.ToUpper()) || (strLog.Trim() == "")) return;

                strLog = str.ToUpper();
                Utils.AddLogFile(DirNameProcessMess, str);
            }
        }

        /// <summary>
        /// Запись ошибок
        /// </summary>
        /// <param name="str"></param>
        private void WriteLogErr(string str)
        {
            if (str.Trim() != "")
            {
                // Пустые не пишутся
                if (str.IndexOf("-----") == -1)
                {
                    // Повторяющиеся сообщения не пишутся
                    if (MessageWriteLogErr != str.ToUpper())
                    {
                        MessageWriteLogErr = str.ToUpper();
                        Utils.AddLogFile(DirNameProcessErr, str);
                    }
                }
                else
                {
                    // Разделители принудительно пишутся
                    Utils.AddLogFile(DirNameProcessErr, "");
                }
            }
        }
        #endregion

        #region Объявление датчиков процесса
        //Датчик уровня UPE
        WaterLevel _UPE = new WaterLevel();

        //Датчик уровня UEPV
        WaterLevel _UEPV = new WaterLevel();

        //Насос подачи воды в бассейны
        WaterGrNasos2 _NG1 = new WaterGrNasos2();

        //Насос подачи воды в биофильтр
        WaterGrNasos2 _NG2 = new WaterGrNasos2();

        //Слив грязной воды (таймер + расходомер)
        WaterGrNasos2 _NG4 = new WaterGrNasos2();

        //Насос для дополнительной подачи воды в бассейны
        WaterGrNasos2 _NG5 = new WaterGrNasos2();

        //Воздуходувка биофильтра
        WaterGrNasos2 _NGV_EPV = new WaterGrNasos2();

        //Воздуходувка аэрации
        WaterGrNasos3 _NGV_PE_EPV = new WaterGrNasos3();

        //Датчики ошибок на насосах и воздуходувках
        WaterMeter _WM_BFP = new WaterMeter();
        #endregion
         
        private int TimerInterval = 100;            //Периодичность опроса УСО

        System.Timers.Timer timer = null;           //Таймер просмотра ручных команд
        // Held by a tick and by WorkOff, so a stop waits for a tick that is still running.
        private readonly object timerLock = new object();

        /// <summary>
        /// The last error report written; used to log the combined report only when it changes.
        /// </summary>
        private string ErrorLoadStr = "";           //Строка видаваемая в лог при ошибке загрузки параметров
        private string MessageWriteLog = "";        //Сохраняемое сообщение от ошибки
        private string MessageWriteLogErr = "";     //Сохраняемое сообщение для ошибки
        private string NG1MessageLog = "";          //Лог работы
        private string NG2MessageLog = "";          //Лог работы
        private string NG4MessageLog = "";          //Лог работы
        private string NG5MessageLog = "";          //Лог работы
        private string NGV_EPVMessageLog = "";      //Лог работы
        private string NGV_PE_EPVMessageLog = "";   //Лог работы

        /// <summary>
        /// Holds the drain schedule and the per-slot meter baselines that verifyTime updates
        /// between ticks.
        /// </summary>
        private WorkProductProcess dataProduct = new WorkProductProcess();

        /// <summary>
        /// Set when any device read fails in the current tick; it sends OnTimer into the all-off
        /// fault branch.
        /// </summary>
        private bool ErrorLoadID = false;

        public int Time_NG1 = 20; //Время   работы насоса В НАЛИЧИИ В ПРОЕКТЕ
        public int Time_NG2 = 20; //Беззатворный фильтр
        public int Time_NG4 = 20; //Слив грязной воды
        public int Time_NG5 = 20; //Насос подачи воды В НАЛИЧИИ В ПРОЕКТЕ
        public int Time_NGV_PE_EPV = 20; //Время включения компрессора биофильтра
        public int Time_NGV_EPV = 20;    //Время включения кислородной установки

        public int NGV_PE_EPV_Type = 0;  //Тип воздуходувки 0-одна воздуходувка,1-две воздуходувки 2-три воздуходувки

        public int Button_NGV_PE_EPV = 0;  //1 - включение компрессора биофильтра по кнопке
        public int Button_NG5 = 0;         //1 - подача воды в бассейны ВСЕГДА ВКЛЮЧЕНО

        /// <summary>
        /// Meter reading in litres taken when NG4 last started; the drained-volume log line
        /// measures from this value.
        /// </summary>
        private int CountWater = 0;  //Количество накопленной воды счетчиком

        public ProcessProduct()
        {
            IsInit = false;
            IsProcessStart = false;
            TimerInterval = 100;
            ErrorLoadID = false;
            timer = null;
        }

        /// <summary>
        /// Загрузка начальных параметров
        /// </summary>
        public void Init()
        {
            IsInit = false;
            IsProcessStart = false;

            _UPE = new WaterLevel();
            _UEPV = new WaterLevel();
            _NG1 = new WaterGrNasos2();
            _NG2 = new WaterGrNasos2();
            _NG4 = new WaterGrNasos2();
            _NG5 = new WaterGrNasos2();
            _NGV_EPV = new WaterGrNasos2();
            _NGV_PE_EPV = new WaterGrNasos3();
            _WM_BFP = new WaterMeter();

            Time_NG1 = 20; //Время   работы насоса
            Time_NG2 = 20; //Беззатворный фильтр
            Time_NG4 = 20; //Слив грязной воды
            Time_NG5 = 20; //Насос подачи воды
            Time_NGV_PE_EPV = 20; //Время включения компрессора биофильтра
            Time_NGV_EPV = 20;    //Время включения кислородной установки

            NGV_PE_EPV_Type = 0;  //Тип воздуходувки 0-одна воздуходувка,1-две воздуходувки 2-три воздуходувки

            Button_NGV_PE_EPV = 0;  //1 - включение компрессора биофильтра по кнопке
            Button_NG5 = 0;         //1 - подача воды в бассейны ВСЕГДА ВКЛЮЧЕНО

            try
            {
                // The device ini files are loaded only when this main ini exists.
                if (Utils.ExistsFile(AppDir + @"\Data\ProcessProduct.ini"))
                {
                    //Чтение из файла ini файла загрузки
                    LoadFileIni(AppDir + @"\Data\ProcessProduct.ini");

                    //Загружаем файлы оборудования
                    _UPE.LoadFileIni(AppDir + @"\Data\UPE.ini");
                    _UEPV.LoadFileIni(AppDir + @"\Data\UEPV.ini");
                    _NG1.LoadFileIni(AppDir + @"\Data\NG1.ini");
                    _NG2.LoadFileIni(AppDir + @"\Data\NG2.ini");
                    _NG4.LoadFileIni(AppDir + @"\Data\NG4.ini");
                    _NG5.LoadFileIni(AppDir + @"\Data\NG5.ini");
                    _NGV_EPV.LoadFileIni(AppDir + @"\Data\NGV_EPV.ini");
                    _NGV_PE_EPV.LoadFileIni(AppDir + @"\Data\NGV_PE_EPV.ini");
                    _WM_BFP.LoadFileIni(AppDir + @"\Data\WM_BFP.ini");

                    // The connection string is copied to each device after its ini is loaded.
                    _UPE.connSQLString = WorkData.ConnStrSQL;
                    _UEPV.connSQLString = WorkData.ConnStrSQL;
                    _NG1.connSQLString = WorkData.ConnStrSQL;
                    _NG2.connSQLString = WorkData.ConnStrSQL;
                    _NG4.connSQLString = WorkData.ConnStrSQL;
                    _NG5.connSQLString = WorkData.ConnStrSQL;
                    _NGV_EPV.connSQLString = WorkData.ConnStrSQL;
                    _NGV_PE_EPV.connSQLString = WorkData.ConnStrSQL;
                    _WM_BFP.connSQLString = WorkData.ConnStrSQL;        
                }

                IsInit = true;
            }
            catch
            {
                IsInit = false;
            }
        }

        /// <summary>
        /// Order matters. Init is done first if needed. The timer is created but not started until
        /// the database run state and the user parameters are loaded, so the first tick already
        /// sees them. Any exception leaves IsProcessStart false and writes one error line.
        /// </summary>
        public void StartProcess()
        {
            try
            {
                if (IsInit == false)
                    Init();

                if (IsInit == true)
                {
                    //Создание таймера считывающего данные с оборудования
                    timer = null;
                    timer = new System.Timers.Timer();
                    timer.Interval = TimerInterval;
                    timer.Elapsed += new ElapsedEventHandler(OnTimer);

                    WriteLog("-----------------------------------------");
                    WriteLog("ЗАПУСК РЕЖИМА [ВЫРАЩИВАНИЕ ТОВАРНОЙ РЫБЫ]");

                    timer.AutoReset = true;

                    //Регистрация запуска процесса в БД
                    WorkData.ProcessStart(ID);

                    //Загрузка начальных параметров для работы пользователя
                    dataProduct = WorkData.GetProcessProductWorkProcess();

                    //Загрузка параметров работы таймеров
                    if (Time_NG1 != dataProduct.Time_NG1)
                    {
                        Time_NG1 = dataProduct.Time_NG1;
                        _NG1.TimeOnNasos = Time_NG1; //Время работы первого насоса
                    }
                    if (Time_NG2 != dataProduct.Time_NG2)
                    {
                        Time_NG2 = dataProduct.Time_NG2;
                        _NG2.TimeOnNasos = Time_NG2; //Беззатворный фильтр
                    }
                    if (Time_NG4 != dataProduct.Time_NG4)
                    {
                        Time_NG4 = dataProduct.Time_NG4;
                        _NG4.TimeOnNasos = Time_NG4; //Слив грязной воды
                    }
                    if (Time_NG5 != dataProduct.Time_NG5)
                    {
                        Time_NG5 = dataProduct.Time_NG5;
                        _NG5.TimeOnNasos = Time_NG5; //Насос подачи воды
                    }
                    if (Time_NGV_PE_EPV != dataProduct.Time_NGV_PE_EPV)
                    {
                        Time_NGV_PE_EPV = dataProduct.Time_NGV_PE_EPV;
                        _NGV_PE_EPV.TimeOnNasos = Time_NGV_PE_EPV; //Время включения компрессора биофильтра
                    }
                    if (Time_NGV_EPV != dataProduct.Time_NGV_EPV)
                    {
                        Time_NGV_EPV = dataProduct.Time_NGV_EPV;
                        _NGV_EPV.TimeOnNasos = Time_NGV_EPV;
                    }
                    if (NGV_PE_EPV_Type != dataProduct.NGV_PE_EPV_Type)
                    {
                        NGV_PE_EPV_Type = dataProduct.NGV_PE_EPV_Type;
                        // The database value is cast to UInt16. The field comment lists 0, 1 and 2
                        // as the blower types.
                        _NGV_PE_EPV.TypeOnNasos = (UInt16)NGV_PE_EPV_Type;
                    }
                    if (Button_NGV_PE_EPV != dataProduct.Button_NGV_PE_EPV)
                    {
                        Button_NGV_PE_EPV = dataProduct.Button_NGV_PE_EPV;
                    }
                    if (Button_NG5 != dataProduct.Button_NG5)
                    {
                        Button_NG5 = dataProduct.Button_NG5;
                    }

                    //Запускаем таймер
                    timer.Start();
                    IsProcessStart = true;
                }
            }
            catch
            {
                IsProcessStart = false;
                WriteLogErr("ОШИБКА ЗАПУСКА РЕЖИМА [ВЫРАЩИВАНИЕ ТОВАРНОЙ РЫБЫ]");
            }

        }

        /// <summary>
        /// Устанавливает автомат в начальное состояние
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

            // Each group is stopped whatever its pumps last read, since the last tick may have just
            // started it.
            _NG1.StopTimer();
            _NG2.StopTimer();
            _NG4.StopTimer();
            _NG5.StopTimer();
            _NGV_EPV.StopTimer();
            _NGV_PE_EPV.StopTimer();

            timer = null;
        }

        /// <summary>
        /// The finally block always clears the running flag and the timer and writes the end line,
        /// even when a database call throws. The exception itself still reaches the caller.
        /// </summary>
        public void StopProcess()
        {
            try
            {
                // The process is stopped in the database only when WorkData reports it as
                // registered.
                if (WorkData.GetProcess(ID) != 0) WorkData.ProcessStop(ID);
                WorkData.ProcessProductStop(ID);

                WorkOff();
            }
            finally
            {
                IsProcessStart = false;
                timer = null;
                WriteLog("ЗАВЕРШЕНИЕ РЕЖИМА [ВЫРАЩИВАНИЕ ТОВАРНОЙ РЫБЫ]");
            }
        }
         
        /// <summary>
        /// Реакция на наступление события по таймеру
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        protected void OnTimer(object sender, ElapsedEventArgs args)
        {
            lock (timerLock)
            if (timer != null)
            {
                // The timer is stopped for the whole tick so a slow database or device read cannot
                // start a second overlapping OnTimer; the finally block restarts it.
                timer.Stop();

                try
                {
                    // Minutes since local midnight, compared against the schedule slots in
                    // verifyTime; 14:35 gives 14*60+35 = 875.
                    DateTime curDateTime = DateTime.Now;
                    int minutes = (curDateTime.Hour * 60) + curDateTime.Minute;

                    //Загрузка начальных параметров для работы пользователя
                    WorkProductProcessTimers worktimer = WorkData.GetProcessProductWorkProcessTimers();

                    //Загрузка параметров работы таймеров
                    if (Time_NG1 != worktimer.Time_NG1)
                    {
                        Time_NG1 = worktimer.Time_NG1;
                        _NG1.TimeOnNasos = Time_NG1; //Время работы первого насоса
                    }
                    if (Time_NG2 != worktimer.Time_NG2)
                    {
                        Time_NG2 = worktimer.Time_NG2;
                        _NG2.TimeOnNasos = Time_NG2; //Беззатворный фильтр
                    }
                    if (Time_NG4 != worktimer.Time_NG4)
                    {
                        Time_NG4 = worktimer.Time_NG4;
                        _NG4.TimeOnNasos = Time_NG4; //Слив грязной воды
                    }
                    if (Time_NG5 != worktimer.Time_NG5)
                    {
                        Time_NG5 = worktimer.Time_NG5;
                        _NG5.TimeOnNasos = Time_NG5; //Насос подачи воды
                    }
                    if (Time_NGV_PE_EPV != worktimer.Time_NGV_PE_EPV)
                    {
                        Time_NGV_PE_EPV = worktimer.Time_NGV_PE_EPV;
                        _NGV_PE_EPV.TimeOnNasos = Time_NGV_PE_EPV; //Время включения компрессора биофильтра
                    }
                    if (Time_NGV_EPV != worktimer.Time_NGV_EPV)
                    {
                        Time_NGV_EPV = worktimer.Time_NGV_EPV;
                        _NGV_EPV.TimeOnNasos = Time_NGV_EPV;
                    }
                    if (NGV_PE_EPV_Type != worktimer.NGV_PE_EPV_Type)
                    {
                        NGV_PE_EPV_Type = worktimer.NGV_PE_EPV_Type;
                        _NGV_PE_EPV.TypeOnNasos = (UInt16)NGV_PE_EPV_Type;
                    }
                    if (Button_NGV_PE_EPV != worktimer.Button_NGV_PE_EPV)
                    {
                        Button_NGV_PE_EPV = worktimer.Button_NGV_PE_EPV;
                    }
                    if (Button_NG5 != worktimer.Button_NG5)
                    {
                        Button_NG5 = worktimer.Button_NG5;
                    }

                    // Reset every tick, so one good read of all devices is enough to leave the
                    // fault branch.
                    ErrorLoadID = false;

                    // Every device is read even after one fails, so each one refreshes its own
                    // error text for the fault report below.
                    if (_UPE.ReadValue() == false) ErrorLoadID = true;
                    if (_UEPV.ReadValue() == false) ErrorLoadID = true;
                    if (_NG1.ReadValue() == false) ErrorLoadID = true;
                    if (_NG2.ReadValue() == false) ErrorLoadID = true;
                    if (_NG4.ReadValue() == false) ErrorLoadID = true;
                    if (_NG5.ReadValue() == false) ErrorLoadID = true;
                    if (_NGV_EPV.ReadValue() == false) ErrorLoadID = true;
                    if (_NGV_PE_EPV.ReadValue() == false) ErrorLoadID = true;
                    if (_WM_BFP.ReadValue() == false) ErrorLoadID = true;

                    //Если процесс не запущен
                    if (IsProcessStart == false)
                    {
                        NG1Stop();
                        NG2Stop();
                        NG4Stop();
                        NG5Stop();
                        NGV_EPVStop();
                        NGV_PE_EPVStop();
                    }
                    else
                    {
                        if (ErrorLoadID == false)
                        {
                            // State lines are logged only on change. On-messages use EmptyMess
                            // true, so the first on is logged. Off-messages use false, so an off
                            // is skipped while nothing has been logged for that device yet; a
                            // device that was never on leaves no off line.
                            if (_NG1.IsStarted == true) WriteLog(Constants.constNG1_On, ref NG1MessageLog, true);
                            else WriteLog(Constants.constNG1_Off, ref NG1MessageLog, false);

                            if (_NG2.IsStarted == true) WriteLog(Constants.constNG2_On, ref NG2MessageLog, true);
                            else WriteLog(Constants.constNG2_Off, ref NG2MessageLog, false);

                            if (_NG4.IsStarted == true) WriteLog(Constants.constNG4_On, ref NG4MessageLog, true);
                            else
                            {
                                // CountWater is the meter value taken when NG4 last started, so
                                // this is the volume drained since then. With 1500 at start and
                                // 1650 now it logs 150 litres. WriteLog drops the line when it is
                                // the same as the last one, so it is not repeated every tick. Nothing
                                // is logged before NG4 has been seen on.
                                if (NG4MessageLog != "" && _WM_BFP.ValueDayLiters != 0 && _WM_BFP.ValueDayLiters > CountWater)
                                    WriteLog("СЛИВ ГРЯЗНОЙ ВОДЫ - " + (_WM_BFP.ValueDayLiters - CountWater).ToString() + " литр.");

                                WriteLog(Constants.constNG4_Off, ref NG4MessageLog, false);
                            }

                            if (_NG5.IsStarted == true) WriteLog(Constants.constNG5_On, ref NG5MessageLog, true);
                            else WriteLog(Constants.constNG5_Off, ref NG5MessageLog, false);

                            if (_NGV_EPV.IsStarted == true) WriteLog(Constants.constNGV_EPV_On, ref NGV_EPVMessageLog, true);
                            else WriteLog(Constants.constNGV_EPV_Off, ref NGV_EPVMessageLog, false);

                            if (_NGV_PE_EPV.IsStarted == true) WriteLog(Constants.constNGV_PE_EPV_On, ref NGV_PE_EPVMessageLog, true);
                            else WriteLog(Constants.constNGV_PE_EPV_Off, ref NGV_PE_EPVMessageLog, false);

                            // ------ Эффиктивный центробежный воздуходувщик (кнопка на панели) -------
                            if (Button_NGV_PE_EPV == 1)
                            {
                                if (_UPE.Level >= _UPE.LevelSU && _UEPV.Level >= _UEPV.LevelSU)
                                {   //ВКЛюЧАЕМ Эффективный центробежный воздуходувщик, если осталась непродшитая вода в биофильтре и емкости откуда подается вода
                                    NGV_PE_EPVStart();
                                }
                                else
                                {
                                    NGV_PE_EPVStop();             //ВЫКЛюЧАЕМ Эффективный центробежный воздуходувщик, если осталась непродшитая вода в биофильтре и емкости откуда подается вода
                                }
                            }
                            else
                                NGV_PE_EPVStop();

                            // ------ Кислородная установка -------
                            if (_UEPV.Level >= _UEPV.LevelSU)
                            {
                                NGV_EPVStart();             //ВКЛюЧАЕМ Кислородная установка, если нужно подавать воздух для окисления воды, требуемых концентраций растворенного кислорода
                            }
                            else
                            {
                                NGV_EPVStop();             //ВЫКЛюЧАЕМ Кислородная установка, если вода больше не подается в Кислородная установка
                            }


                            // ------ Беззатворная фильтрация -------
                            if (_UPE.Level >= _UPE.LevelNormU)
                            {    //ВКЛюЧАЕМ насос распределени воды из приемной или резервной емкости в резервную емкость фильтра
                                NG2Start();
                            }
                            else
                            {
                                NG2Stop();      //ВЫКЛюЧАЕМ насос распределени воды из приемной или резервной емкости в резервную емкость фильтра
                            }

                            // ------ БИОФИЛЬТР -------
                            if (_UEPV.Level >= _UEPV.LevelNormU)
                            {      //ВКЛюЧАЕМ насос БИОФИЛЬТРА, подачи воды из резервной емкости в бассейны
                                NG1Start();
                                if (Button_NG5 == 1)
                                    NG5Start();   //ВКЛюЧАЕМ насос дополнительной подачи воды из резервной емкости в бассейны
                                else
                                    NG5Stop();   //ВЫКЛюЧАЕМ насос дополнительной подачи воды из резервной емкости в бассейны
                            }
                            else
                            {
                                NG1Stop();      //ВЫКЛюЧАЕМ насос подачи воды из резервной емкости в бассейны
                                NG5Stop();      //ВЫКЛюЧАЕМ насос дополнительной подачи воды из резервной емкости в бассейны
                            }

                            // ------ Слив грязной воды -------
                            if (verifyTime(ref dataProduct, minutes, _WM_BFP))
                            {    //Если слив грязной воды подаем подачу воды
                                NG4Start();
                            }
                            else
                            {
                                NG4Stop();      //Если не слив грязной воды то выключим подачу воды
                            }
                        }
                        else
                        {
                            //При ошибке связи все устройства могут быть выключены
                            NG1Stop();
                            NG2Stop();
                            NG4Stop();
                            NG5Stop();
                            NGV_EPVStop();
                            NGV_PE_EPVStop();

                            // Вывод информации об ошибках насосов, датчиков потока, датчиков уровня
                            string ErrorLoad = "";

                            if (_NG1.MsgError1 != "")
                            {
                                ErrorLoad += "\r\nНАСОС[NG1] №1 подачи воды в бассейны:" + _NG1.MsgError1;
                            }
                            if (_NG1.MsgError2 != "")
                            {
                                ErrorLoad += "\r\nНАСОС[NG1] №2 подачи воды в бассейны:" + _NG1.MsgError2;
                            }
                            if (_NG1.MsgErrorP1 != "")
                            {
                                ErrorLoad += "\r\nДАТЧИК ПОТОКА[NG1] насоса №1 подачи воды в бассейны:" + _NG1.MsgErrorP1;
                            }
                            if (_NG1.MsgErrorP2 != "")
                            {
                                ErrorLoad += "\r\nДАТЧИК ПОТОКА[NG1] насоса №2 подачи воды в бассейны:" + _NG1.MsgErrorP2;
                            }

                            if (_NG2.MsgError1 != "")
                            {
                                ErrorLoad += "\r\nНАСОС[NG2] №1: подачи воды в биофильтр" + _NG2.MsgError1;
                            }
                            if (_NG2.MsgError2 != "")
                            {
                                ErrorLoad += "\r\nНАСОС[NG2] №2: подачи воды в биофильтр" + _NG2.MsgError2;
                            }
                            if (_NG2.MsgErrorP1 != "")
                            {
                                ErrorLoad += "\r\nДАТЧИК ПОТОКА[NG2] насоса №1 подачи воды в биофильтр:" + _NG2.MsgErrorP1;
                            }
                            if (_NG2.MsgErrorP2 != "")
                            {
                                ErrorLoad += "\r\nДАТЧИК ПОТОКА[NG2] насоса №2 подачи воды в биофильтр:" + _NG2.MsgErrorP2;
                            }

                            if (_NG4.MsgError1 != "")
                            {
                                ErrorLoad += "\r\nНАСОС[NG4] №1 для слива грязной воды в канализацию:" + _NG4.MsgError1;
                            }
                            if (_NG4.MsgError2 != "")
                            {
                                ErrorLoad += "\r\nНАСОС[NG4] №2 для слива грязной воды в канализацию:" + _NG4.MsgError2;
                            }
                            if (_NG4.MsgErrorP1 != "")
                            {
                                ErrorLoad += "\r\nДАТЧИК ПОТОКА[NG4] насоса №1 для слива грязной воды в канализацию:" + _NG4.MsgErrorP1;
                            }
                            if (_NG4.MsgErrorP2 != "")
                            {
                                ErrorLoad += "\r\nДАТЧИК ПОТОКА[NG4] насоса №2 для слива грязной воды в канализацию:" + _NG4.MsgErrorP2;
                            }

                            if (_NG5.MsgError1 != "")
                            {
                                ErrorLoad += "\r\nНАСОС[NG5] №1 дополнительной подачи воды в бассейны:" + _NG5.MsgError1;
                            }
                            if (_NG5.MsgError2 != "")
                            {
                                ErrorLoad += "\r\nНАСОС[NG5] №2 дополнительной подачи воды в бассейны:" + _NG5.MsgError2;
                            }
                            if (_NG5.MsgErrorP1 != "")
                            {
                                ErrorLoad += "\r\nДАТЧИК ПОТОКА[NG5] насоса №1 для дополнительной подачи воды в бассейны:" + _NG5.MsgErrorP1;
                            }
                            if (_NG5.MsgErrorP2 != "")
                            {
                                ErrorLoad += "\r\nДАТЧИК ПОТОКА[NG5] насоса №2 для дополнительной подачи воды в бассейны:" + _NG5.MsgErrorP2;
                            }

                            if (_NGV_EPV.MsgError1 != "")
                            {
                                ErrorLoad += "\r\nНАСОС[NGV_EPV] №1 воздуходувки аэрации:" + _NGV_EPV.MsgError1;
                            }
                            if (_NGV_EPV.MsgError2 != "")
                            {
                                ErrorLoad += "\r\nНАСОС[NGV_EPV] №2 воздуходувки аэрации:" + _NGV_EPV.MsgError2;
                            }
                            if (_NGV_EPV.MsgErrorP1 != "")
                            {
                                ErrorLoad += "\r\nДАТЧИК ПОТОКА[NGV_EPV] насоса №1 для воздуходувки аэрации:" + _NGV_EPV.MsgErrorP1;
                            }
                            if (_NGV_EPV.MsgErrorP2 != "")
                            {
                                ErrorLoad += "\r\nДАТЧИК ПОТОКА[NGV_EPV] насоса №2 для воздуходувки аэрации:" + _NGV_EPV.MsgErrorP2;
                            }

                            if (_NGV_PE_EPV.MsgError1 != "")
                            {
                                ErrorLoad += "\r\nНАСОС[NGV_PE_EPV] №1 воздуходувки биофильтра:" + _NGV_PE_EPV.MsgError1;
                            }
                            if (_NGV_PE_EPV.MsgError2 != "")
                            {
                                ErrorLoad += "\r\nНАСОС[NGV_PE_EPV] №2 воздуходувки биофильтра:" + _NGV_PE_EPV.MsgError2;
                            }
                            if (_NGV_PE_EPV.MsgError3 != "")
                            {
                                ErrorLoad += "\r\nНАСОС[NGV_PE_EPV] №3 воздуходувки биофильтра:" + _NGV_PE_EPV.MsgError3;
                            }
                            if (_NGV_PE_EPV.MsgErrorP1 != "")
                            {
                                ErrorLoad += "\r\nДАТЧИК ПОТОКА[NGV_PE_EPV] насоса №1 для воздуходувки биофильтра:" + _NGV_PE_EPV.MsgErrorP1;
                            }
                            if (_NGV_PE_EPV.MsgErrorP2 != "")
                            {
                                ErrorLoad += "\r\nДАТЧИК ПОТОКА[NGV_PE_EPV] насоса №2 для воздуходувки биофильтра:" + _NGV_PE_EPV.MsgErrorP2;
                            }
                            if (_NGV_PE_EPV.MsgErrorP3 != "")
                            {
                                ErrorLoad += "\r\nДАТЧИК ПОТОКА[NGV_PE_EPV] насоса №3 для воздуходувки биофильтра:" + _NGV_PE_EPV.MsgErrorP3;
                            }

                            if (_UPE.MsgError != "")
                            {
                                ErrorLoad += "\r\nДАТЧИК УРОВНЯ[UPE] приемной ёмкости биофильтра:" + _UPE.MsgError;
                            }
                            if (_UEPV.MsgError != "")
                            {
                                ErrorLoad += "\r\nДАТЧИК УРОВНЯ[UEPV] ёмкости подачи воды из биофильтра в бассейны:" + _UEPV.MsgError;
                            }

                            if (_WM_BFP.MsgError != "")
                            {
                                ErrorLoad += "\r\nСЧЕТЧИК ВОДЫ[WM_BFP] слива грязной воды в канализацию:" + _WM_BFP.MsgError;
                            }

                            // ErrorLoad stays empty when no device reports text, and WriteLogErr
                            // ignores empty strings.
                            if (ErrorLoad != "")
                                ErrorLoad = "ОШИБКА: " + ErrorLoad;

                            // The combined report goes to the error log only when its text
                            // changes, so a lasting fault is written once, not every tick.
                            if (ErrorLoadStr != ErrorLoad)
                            {
                                ErrorLoadStr = ErrorLoad;
                                WriteLogErr(ErrorLoadStr);
                            }
                        }
                    }
                }
                finally
                {
                    // Restarts only while timer is set; WorkOff and StopProcess set it to null, so
                    // the tick after a stop does not re-arm it.
                    if (timer != null) timer.Start();
                }
            }
        }

        /// <summary>
        /// A set slot holds minutes from its start to its end; where the end is before the start
        /// (the day's last slot ends at the next day's first), it runs on through midnight.
        /// </summary>
        private static bool isInSlot(int time, int timeOff, int minutes)
        {
            if (time == -1) return false;
            if (timeOff < time) return minutes >= time || minutes <= timeOff;
            return minutes >= time && minutes <= timeOff;
        }

        /// <summary>
        /// Проверка выполнения задания в таблице WorkProduct
        /// </summary>
        /// <param name="rDataProduct">данные из таблицы WorkProduct</param>
        /// <param name="minutes"></param>
        /// <param name="WM"></param>
        /// <returns></returns>
        private bool verifyTime(ref WorkProductProcess rDataProduct, int minutes, WaterMeter WM)
        {
            try
            {
                bool rItem = false;

                // Slots are not exclusive. Overlapping windows each keep their own baseline, and
                // rItem is only ever set to true, never back to false.
                if (isInSlot(rDataProduct.time1, rDataProduct.timeOff1, minutes))
                {
                    if (rDataProduct.CountMeterWater01 == -1) //Запоминаем начальное количество воды (для начала отсчета)
                    {
                        // Returning true on the baseline tick starts the drain before any volume
                        // is checked.
                        rDataProduct.CountMeterWater01 = (int)WM.ValueDayLiters;
                        rItem = true;
                    }
                    else //Проверяем достижения выполнения по количеству воды
                    {
                        // The comparison is <=, so the drain can run one more tick at exactly
                        // LiterN and stops only once the volume goes past it.
                        if (WM.ValueDayLiters - rDataProduct.CountMeterWater01 <= (float)rDataProduct.Liter1) rItem = true;
                    }
                }
                else rDataProduct.CountMeterWater01 = -1;

                if (isInSlot(rDataProduct.time2, rDataProduct.timeOff2, minutes))
                {
                    if (rDataProduct.CountMeterWater02 == -1) //Запоминаем начальное количество воды (для начала отсчета)
                    {
                        rDataProduct.CountMeterWater02 = (int)WM.ValueDayLiters;
                        rItem = true;
                    }
                    else //Проверяем достижения выполнения по количеству воды
                    {
                        if (WM.ValueDayLiters - rDataProduct.CountMeterWater02 <= (float)rDataProduct.Liter2) rItem = true;
                    }
                }
                else rDataProduct.CountMeterWater02 = -1;

                if (isInSlot(rDataProduct.time3, rDataProduct.timeOff3, minutes))
                {
                    if (rDataProduct.CountMeterWater03 == -1) //Запоминаем начальное количество воды (для начала отсчета)
                    {
                        rDataProduct.CountMeterWater03 = (int)WM.ValueDayLiters;
                        rItem = true;
                    }
                    else //Проверяем достижения выполнения по количеству воды
                    {
                        if (WM.ValueDayLiters - rDataProduct.CountMeterWater03 <= (float)rDataProduct.Liter3) rItem = true;
                    }
                }
                else rDataProduct.CountMeterWater03 = -1;

                if (isInSlot(rDataProduct.time4, rDataProduct.timeOff4, minutes))
                {
                    if (rDataProduct.CountMeterWater04 == -1) //Запоминаем начальное количество воды (для начала отсчета)
                    {
                        rDataProduct.CountMeterWater04 = (int)WM.ValueDayLiters;
                        rItem = true;
                    }
                    else //Проверяем достижения выполнения по количеству воды
                    {
                        if (WM.ValueDayLiters - rDataProduct.CountMeterWater04 <= (float)rDataProduct.Liter4) rItem = true;
                    }
                }
                else rDataProduct.CountMeterWater04 = -1;

                if (isInSlot(rDataProduct.time5, rDataProduct.timeOff5, minutes))
                {
                    if (rDataProduct.CountMeterWater05 == -1) //Запоминаем начальное количество воды (для начала отсчета)
                    {
                        rDataProduct.CountMeterWater05 = (int)WM.ValueDayLiters;
                        rItem = true;
                    }
                    else //Проверяем достижения выполнения по количеству воды
                    {
                        if (WM.ValueDayLiters - rDataProduct.CountMeterWater05 <= (float)rDataProduct.Liter5) rItem = true;
                    }
                }
                else rDataProduct.CountMeterWater05 = -1;

                if (isInSlot(rDataProduct.time6, rDataProduct.timeOff6, minutes))
                {
                    if (rDataProduct.CountMeterWater06 == -1) //Запоминаем начальное количество воды (для начала отсчета)
                    {
                        rDataProduct.CountMeterWater06 = (int)WM.ValueDayLiters;
                        rItem = true;
                    }
                    else //Проверяем достижения выполнения по количеству воды
                    {
                        if (WM.ValueDayLiters - rDataProduct.CountMeterWater06 <= (float)rDataProduct.Liter6) rItem = true;
                    }
                }
                else rDataProduct.CountMeterWater06 = -1;

                if (isInSlot(rDataProduct.time7, rDataProduct.timeOff7, minutes))
                {
                    if (rDataProduct.CountMeterWater07 == -1) //Запоминаем начальное количество воды (для начала отсчета)
                    {
                        rDataProduct.CountMeterWater07 = (int)WM.ValueDayLiters;
                        rItem = true;
                    }
                    else //Проверяем достижения выполнения по количеству воды
                    {
                        if (WM.ValueDayLiters - rDataProduct.CountMeterWater07 <= (float)rDataProduct.Liter7) rItem = true;
                    }
                }
                else rDataProduct.CountMeterWater07 = -1;

                if (isInSlot(rDataProduct.time8, rDataProduct.timeOff8, minutes))
                {
                    if (rDataProduct.CountMeterWater08 == -1) //Запоминаем начальное количество воды (для начала отсчета)
                    {
                        rDataProduct.CountMeterWater08 = (int)WM.ValueDayLiters;
                        rItem = true;
                    }
                    else //Проверяем достижения выполнения по количеству воды
                    {
                        if (WM.ValueDayLiters - rDataProduct.CountMeterWater08 <= (float)rDataProduct.Liter8) rItem = true;
                    }
                }
                else rDataProduct.CountMeterWater08 = -1;

                if (isInSlot(rDataProduct.time9, rDataProduct.timeOff9, minutes))
                {
                    if (rDataProduct.CountMeterWater09 == -1) //Запоминаем начальное количество воды (для начала отсчета)
                    {
                        rDataProduct.CountMeterWater09 = (int)WM.ValueDayLiters;
                        rItem = true;
                    }
                    else //Проверяем достижения выполнения по количеству воды
                    {
                        if (WM.ValueDayLiters - rDataProduct.CountMeterWater09 <= (float)rDataProduct.Liter9) rItem = true;
                    }
                }
                else rDataProduct.CountMeterWater09 = -1;

                if (isInSlot(rDataProduct.time10, rDataProduct.timeOff10, minutes))
                {
                    if (rDataProduct.CountMeterWater10 == -1) //Запоминаем начальное количество воды (для начала отсчета)
                    {
                        rDataProduct.CountMeterWater10 = (int)WM.ValueDayLiters;
                        rItem = true;
                    }
                    else //Проверяем достижения выполнения по количеству воды
                    {
                        if (WM.ValueDayLiters - rDataProduct.CountMeterWater10 <= (float)rDataProduct.Liter10) rItem = true;
                    }
                }
                else rDataProduct.CountMeterWater10 = -1;

                if (isInSlot(rDataProduct.time11, rDataProduct.timeOff11, minutes))
                {
                    if (rDataProduct.CountMeterWater11 == -1) //Запоминаем начальное количество воды (для начала отсчета)
                    {
                        rDataProduct.CountMeterWater11 = (int)WM.ValueDayLiters;
                        rItem = true;
                    }
                    else //Проверяем достижения выполнения по количеству воды
                    {
                        if (WM.ValueDayLiters - rDataProduct.CountMeterWater11 <= (float)rDataProduct.Liter11) rItem = true;
                    }
                }
                else rDataProduct.CountMeterWater11 = -1;

                if (isInSlot(rDataProduct.time12, rDataProduct.timeOff12, minutes))
                {
                    if (rDataProduct.CountMeterWater12 == -1) //Запоминаем начальное количество воды (для начала отсчета)
                    {
                        rDataProduct.CountMeterWater12 = (int)WM.ValueDayLiters;
                        rItem = true;
                    }
                    else //Проверяем достижения выполнения по количеству воды
                    {
                        if (WM.ValueDayLiters - rDataProduct.CountMeterWater12 <= (float)rDataProduct.Liter12) rItem = true;
                    }
                }
                else rDataProduct.CountMeterWater12 = -1;

                if (isInSlot(rDataProduct.time13, rDataProduct.timeOff13, minutes))
                {
                    if (rDataProduct.CountMeterWater13 == -1) //Запоминаем начальное количество воды (для начала отсчета)
                    {
                        rDataProduct.CountMeterWater13 = (int)WM.ValueDayLiters;
                        rItem = true;
                    }
                    else //Проверяем достижения выполнения по количеству воды
                    {
                        if (WM.ValueDayLiters - rDataProduct.CountMeterWater13 <= (float)rDataProduct.Liter13) rItem = true;
                    }
                }
                else rDataProduct.CountMeterWater13 = -1;

                if (isInSlot(rDataProduct.time14, rDataProduct.timeOff14, minutes))
                {
                    if (rDataProduct.CountMeterWater14 == -1) //Запоминаем начальное количество воды (для начала отсчета)
                    {
                        rDataProduct.CountMeterWater14 = (int)WM.ValueDayLiters;
                        rItem = true;
                    }
                    else //Проверяем достижения выполнения по количеству воды
                    {
                        if (WM.ValueDayLiters - rDataProduct.CountMeterWater14 <= (float)rDataProduct.Liter14) rItem = true;
                    }
                }
                else rDataProduct.CountMeterWater14 = -1;

                if (isInSlot(rDataProduct.time15, rDataProduct.timeOff15, minutes))
                {
                    if (rDataProduct.CountMeterWater15 == -1) //Запоминаем начальное количество воды (для начала отсчета)
                    {
                        rDataProduct.CountMeterWater15 = (int)WM.ValueDayLiters;
                        rItem = true;
                    }
                    else //Проверяем достижения выполнения по количеству воды
                    {
                        if (WM.ValueDayLiters - rDataProduct.CountMeterWater15 <= (float)rDataProduct.Liter15) rItem = true;
                    }
                }
                else rDataProduct.CountMeterWater15 = -1;

                if (isInSlot(rDataProduct.time16, rDataProduct.timeOff16, minutes))
                {
                    if (rDataProduct.CountMeterWater16 == -1) //Запоминаем начальное количество воды (для начала отсчета)
                    {
                        rDataProduct.CountMeterWater16 = (int)WM.ValueDayLiters;
                        rItem = true;
                    }
                    else //Проверяем достижения выполнения по количеству воды
                    {
                        if (WM.ValueDayLiters - rDataProduct.CountMeterWater16 <= (float)rDataProduct.Liter16) rItem = true;
                    }
                }
                else rDataProduct.CountMeterWater16 = -1;

                if (isInSlot(rDataProduct.time17, rDataProduct.timeOff17, minutes))
                {
                    if (rDataProduct.CountMeterWater17 == -1) //Запоминаем начальное количество воды (для начала отсчета)
                    {
                        rDataProduct.CountMeterWater17 = (int)WM.ValueDayLiters;
                        rItem = true;
                    }
                    else //Проверяем достижения выполнения по количеству воды
                    {
                        if (WM.ValueDayLiters - rDataProduct.CountMeterWater17 <= (float)rDataProduct.Liter17) rItem = true;
                    }
                }
                else rDataProduct.CountMeterWater17 = -1;

                if (isInSlot(rDataProduct.time18, rDataProduct.timeOff18, minutes))
                {
                    if (rDataProduct.CountMeterWater18 == -1) //Запоминаем начальное количество воды (для начала отсчета)
                    {
                        rDataProduct.CountMeterWater18 = (int)WM.ValueDayLiters;
                        rItem = true;
                    }
                    else //Проверяем достижения выполнения по количеству воды
                    {
                        if (WM.ValueDayLiters - rDataProduct.CountMeterWater18 <= (float)rDataProduct.Liter18) rItem = true;
                    }
                }
                else rDataProduct.CountMeterWater18 = -1;

                if (isInSlot(rDataProduct.time19, rDataProduct.timeOff19, minutes))
                {
                    if (rDataProduct.CountMeterWater19 == -1) //Запоминаем начальное количество воды (для начала отсчета)
                    {
                        rDataProduct.CountMeterWater19 = (int)WM.ValueDayLiters;
                        rItem = true;
                    }
                    else //Проверяем достижения выполнения по количеству воды
                    {
                        if (WM.ValueDayLiters - rDataProduct.CountMeterWater19 <= (float)rDataProduct.Liter19) rItem = true;
                    }
                }
                else rDataProduct.CountMeterWater19 = -1;

                if (isInSlot(rDataProduct.time20, rDataProduct.timeOff20, minutes))
                {
                    if (rDataProduct.CountMeterWater20 == -1) //Запоминаем начальное количество воды (для начала отсчета)
                    {
                        rDataProduct.CountMeterWater20 = (int)WM.ValueDayLiters;
                        rItem = true;
                    }
                    else //Проверяем достижения выполнения по количеству воды
                    {
                        if (WM.ValueDayLiters - rDataProduct.CountMeterWater20 <= (float)rDataProduct.Liter20) rItem = true;
                    }
                }
                else rDataProduct.CountMeterWater20 = -1;

                if (isInSlot(rDataProduct.time21, rDataProduct.timeOff21, minutes))
                {
                    if (rDataProduct.CountMeterWater21 == -1) //Запоминаем начальное количество воды (для начала отсчета)
                    {
                        rDataProduct.CountMeterWater21 = (int)WM.ValueDayLiters;
                        rItem = true;
                    }
                    else //Проверяем достижения выполнения по количеству воды
                    {
                        if (WM.ValueDayLiters - rDataProduct.CountMeterWater21 <= (float)rDataProduct.Liter21) rItem = true;
                    }
                }
                else rDataProduct.CountMeterWater21 = -1;

                if (isInSlot(rDataProduct.time22, rDataProduct.timeOff22, minutes))
                {
                    if (rDataProduct.CountMeterWater22 == -1) //Запоминаем начальное количество воды (для начала отсчета)
                    {
                        rDataProduct.CountMeterWater22 = (int)WM.ValueDayLiters;
                        rItem = true;
                    }
                    else //Проверяем достижения выполнения по количеству воды
                    {
                        if (WM.ValueDayLiters - rDataProduct.CountMeterWater22 <= (float)rDataProduct.Liter22) rItem = true;
                    }
                }
                else rDataProduct.CountMeterWater22 = -1;

                if (isInSlot(rDataProduct.time23, rDataProduct.timeOff23, minutes))
                {
                    if (rDataProduct.CountMeterWater23 == -1) //Запоминаем начальное количество воды (для начала отсчета)
                    {
                        rDataProduct.CountMeterWater23 = (int)WM.ValueDayLiters;
                        rItem = true;
                    }
                    else //Проверяем достижения выполнения по количеству воды
                    {
                        if (WM.ValueDayLiters - rDataProduct.CountMeterWater23 <= (float)rDataProduct.Liter23) rItem = true;
                    }
                }
                else rDataProduct.CountMeterWater23 = -1;

                if (isInSlot(rDataProduct.time24, rDataProduct.timeOff24, minutes))
                {
                    if (rDataProduct.CountMeterWater24 == -1) //Запоминаем начальное количество воды (для начала отсчета)
                    {
                        rDataProduct.CountMeterWater24 = (int)WM.ValueDayLiters;
                        rItem = true;
                    }
                    else //Проверяем достижения выполнения по количеству воды
                    {
                        if (WM.ValueDayLiters - rDataProduct.CountMeterWater24 <= (float)rDataProduct.Liter24) rItem = true;
                    }
                }
                else rDataProduct.CountMeterWater24 = -1;

                return rItem;
            }
            catch (Exception ex)
            {
                // The exception is written through WorkData, not to this class's .err file.
                WorkData.AddLogError("ProcessProduct -> verifyTime:" + "\r\n" + ex.StackTrace + "\r\n" + ex.Source + "\r\n" + ex.Message);

                return false;
            }
        }

        /// <summary>
        /// Проверка 2 стуйного насоса
        /// </summary>
        /// <param name="NG"></param>
        /// <returns></returns>
        private bool verifyNG2(WaterGrNasos2 NG)
        {
            if ((NG.SostP1) && (NG.SostP2)) return true;
            else return false;
        }

        /// <summary>
        /// Проверка 3 стуйного насоса
        /// </summary>
        /// <param name="NG"></param>
        /// <returns></returns>
        private bool verifyNG3(WaterGrNasos3 NG)
        {
            if ((NG.SostP1) && (NG.SostP2) && (NG.SostP3)) return true;
            else return false;
        }

        #region Команды управения

        /// <summary>
        /// Включение насоса NG1
        /// </summary>
        private void NG1Start()
        {
            if (_NG1.IsStarted == false) _NG1.StartTimer();
        }

        /// <summary>
        /// Включение насоса NG2
        /// </summary>
        private void NG2Start()
        {
            if (_NG2.IsStarted == false) _NG2.StartTimer();
        }

        /// <summary>
        /// Включение насоса NG4
        /// </summary>
        private void NG4Start()
        {
            // The meter baseline is taken only when the pump goes from off to on, because this is
            // called every tick while draining. It is what the drained-volume log line subtracts.
            if (_NG4.IsStarted == false)
            {
                _NG4.StartTimer();
                CountWater = (int)_WM_BFP.ValueDayLiters;
            }
        }

        /// <summary>
        /// Включение насоса NG5
        /// </summary>
        private void NG5Start()
        {
            if (_NG5.IsStarted == false) _NG5.StartTimer();
        }

        /// <summary>
        /// Включение насоса NGV_EPV
        /// </summary>
        private void NGV_EPVStart()
        {
            if (_NGV_EPV.IsStarted == false) _NGV_EPV.StartTimer();
        }

        /// <summary>
        /// Включение насоса NGV_PE_EPV
        /// </summary>
        private void NGV_PE_EPVStart()
        {
            if (_NGV_PE_EPV.IsStarted == false) _NGV_PE_EPV.StartTimer();
        }

        /// <summary>
        /// Выключение насоса NG1
        /// </summary>
        private void NG1Stop()
        {
            if (_NG1.IsStarted == true) _NG1.StopTimer();
        }

        /// <summary>
        /// Выключение насоса NG2
        /// </summary>
        private void NG2Stop()
        {
            if (_NG2.IsStarted == true) _NG2.StopTimer();
        }

        /// <summary>
        /// Выключение насоса NG4
        /// </summary>
        private void NG4Stop()
        {
            if (_NG4.IsStarted == true) _NG4.StopTimer();
        }

        /// <summary>
        /// Выключение насоса NG5
        /// </summary>
        private void NG5Stop()
        {
            if (_NG5.IsStarted == true) _NG5.StopTimer();
        }

        /// <summary>
        /// Выключение насоса NGV_EPV
        /// </summary>
        private void NGV_EPVStop()
        {
            if (_NGV_EPV.IsStarted == true) _NGV_EPV.StopTimer();
        }

        /// <summary>
        /// Выключение насоса NGV_PE_EPV
        /// </summary>
        private void NGV_PE_EPVStop()
        {
            if (_NGV_PE_EPV.IsStarted == true) _NGV_PE_EPV.StopTimer();
        }
        #endregion
    }
}
