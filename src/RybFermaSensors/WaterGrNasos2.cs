/*
 * Drives a pair of pumps that take turns. StartTimer switches pump 1 on and pump 2 off, and a
 * background timer swaps them each time TimeOnNasos minutes have run, until StopTimer switches
 * both off. ReadValue refreshes Sost1, Sost2, SostP1, SostP2 and the error texts from the two pump
 * objects. The swap picks the next pump from Sost1, so it follows the last ReadValue. The
 * connSQLString setter passes the connection to both pumps, and LoadFileIni fills their addresses
 * from one INI section with keys suffixed 1 and 2; set both before StartTimer.
 */
using IniFiles;
using RybFerma;
using System.Diagnostics;

namespace RybFermaSensors
{
    //класс насосов
    public class WaterGrNasos2
    {
        //специальные члены класса -----------------------------
        private Stopwatch WorksTimer;

        //состояния связи с насосов
        public string MsgError1 = "";
        public string MsgError2 = "";
        public string MsgErrorP1 = "";
        public string MsgErrorP2 = "";

        //строка подключения к базе данных (позволяет сразу же установить данные элементов, после установки строк подключения)
        private string _connSQLString = "";
        /// <summary>
        /// Setting this pushes the value into N1 and N2. Set it after construction, because the
        /// constructor replaces both pump objects made by the field initializers.
        /// </summary>
        public string connSQLString
        {
            set
            {
                _connSQLString = value;
                N1.connSQLString = _connSQLString;
                N2.connSQLString = _connSQLString;
            }
            get
            {
                return _connSQLString;
            }
        }

        //Чтение состояния подключения датчика
        public bool ReadValue()
        {
            bool ret = true;

            // Flags and texts are reset at the start of each read; the run flags default to false
            // and the flow flags to true.
            Sost1 = false;
            Sost2 = false;
            SostP1 = true;
            SostP2 = true;
            MsgError1 = "";
            MsgError2 = "";
            MsgErrorP1 = "";
            MsgErrorP2 = "";

            if (N1.ReadValue())
            {
                Sost1 = N1.SostOnOff;
                SostP1 = N1.DSost;
            }
            else
            {
                // On a failed read the pump's current SostOnOff and DSost are still copied, so
                // Sost1 and SostP1 show what N1 holds, not the reset values.
                Sost1 = N1.SostOnOff;
                SostP1 = N1.DSost;
                MsgError1 = N1.MsgError;
                MsgErrorP1 = N1.MsgErrorP;
                ret = false;
            }

            // Pump 2 is read even when pump 1 failed, so both error texts can be filled in one
            // call.
            if (N2.ReadValue())
            {
                Sost2 = N2.SostOnOff;
                SostP2 = N2.DSost;
            }
            else
            {
                Sost2 = N2.SostOnOff;
                SostP2 = N2.DSost;
                MsgError2 = N2.MsgError;
                MsgErrorP2 = N2.MsgErrorP;
                ret = false;
            }

            // True only when both pump reads succeeded.
            return ret;
        }

        //Запись состояния подключения
        public bool WriteValue(int i, bool OnOff)
        {
            // Any number other than 1 or 2 writes nothing and returns false.
            switch (i)
            {
                case 1:
                    return N1.WriteValue(OnOff);

                case 2:      
                    return N2.WriteValue(OnOff);
            }
            return false;
        }

        //время использования работы каждого насоса
        public int _TimeOnNasos = 20;
        /// <summary>
        /// Minutes are stored and converted to milliseconds for the switch check: 20 gives 20 * 60
        /// * 1000 = 1,200,000. Writing _TimeOnNasos directly skips this step, though StartTimer
        /// recomputes the figure.
        /// </summary>
        public int TimeOnNasos
        {
            get { return _TimeOnNasos; }
            set
            {
                _TimeOnNasos = value;
                WorksProcess_On = TimeOnNasos * 60 * 1000;
            }
        }

        //параметры устройства
        public int ID = -1;	 //id устройства		
        
        //данные измерений - насосы ----------------------------
        private WaterNasos N1 = new WaterNasos();
        private WaterNasos N2 = new WaterNasos();
        
        /// <summary>
        /// Last-read run state of each pump, refreshed only by ReadValue.
        /// </summary>
        public bool Sost1 = false;
        public bool Sost2 = false;
        /// <summary>
        /// Flow confirmation of each pump, taken from the pump's DSost.
        /// </summary>
        public bool SostP1 = true;
        public bool SostP2 = true;

        public bool WorksSostP1 = false;    //считывать ли состояние датчика потока №1 в работе    (true/false)
        public bool WorksSostP2 = false;    //считывать ли состояние датчика потока №2 в работе    (true/false)

        //конструктор
        public WaterGrNasos2()
        {
            ID = -1;
            // Goes through the property, so WorksProcess_On is set to 1,200,000 ms as well.
            TimeOnNasos = 20; //минут

            N1 = new WaterNasos();
            N2 = new WaterNasos();

            Sost1 = false;
            Sost2 = false;
            SostP1 = true;
            SostP2 = true;
            MsgError1 = "";
            MsgError2 = "";
            MsgErrorP1 = "";
            MsgErrorP2 = "";
        }

        //Загрузка переменных из файла
        public void LoadFileIni(string FileIni)
        {
            // Reads the pump settings from section NASOS.
            LoadFileIni(FileIni, "NASOS");
        }

        //Загрузка переменных из файла
        public void LoadFileIni(string FileIni, string IniGroup)
        {
            IniFile ini = new IniFile(FileIni);
            if (ini != null)
            {
                ID = Utils.ObjToInt(ini.ReadINI(IniGroup, "ID"), -1);
                // Read as an unsigned 16-bit number with a default of 20 minutes, and passed
                // through the property so the shift length in milliseconds follows.
                TimeOnNasos = Utils.ObjToUInt16(ini.ReadINI(IniGroup, "TimeOnNasos"), 20);

                //--------------------------------------------------------------
                //устанавливаем значения для обработки Насос 1
                N1.IDRead = Utils.ObjToInt(ini.ReadINI(IniGroup, "IdRead1"), -1);
                N1.SlaveId = Utils.ObjToByte(ini.ReadINI(IniGroup, "SlaveId1"));
                N1.Register = Utils.ObjToUInt16(ini.ReadINI(IniGroup, "Register1"));

                N1.IDWrite = Utils.ObjToInt(ini.ReadINI(IniGroup, "IDWrite1"), -1);
                N1.SlaveIdWrite = Utils.ObjToByte(ini.ReadINI(IniGroup, "SlaveIdWrite1"));
                N1.RegisterWrite = Utils.ObjToUInt16(ini.ReadINI(IniGroup, "RegisterWrite1"));

                // The Potok keys feed the flow-confirmation fields IDDSost, SlaveIdDSost,
                // RegisterDSost and BitDSost.
                N1.IDDSost = Utils.ObjToInt(ini.ReadINI(IniGroup, "IDPotok1"), -1);
                N1.SlaveIdDSost = Utils.ObjToByte(ini.ReadINI(IniGroup, "SlaveIdPotok1"));
                N1.RegisterDSost = Utils.ObjToUInt16(ini.ReadINI(IniGroup, "RegisterPotok1"));

                N1.IDError = Utils.ObjToInt(ini.ReadINI(IniGroup, "IdError1"), -1);
                N1.SlaveIdError = Utils.ObjToByte(ini.ReadINI(IniGroup, "SlaveIdError1"));
                N1.RegisterError = Utils.ObjToUInt16(ini.ReadINI(IniGroup, "RegisterError1"));

                N1.Bit = Utils.ObjToUInt16(ini.ReadINI(IniGroup, "Bit1"));
                N1.BitWrite = Utils.ObjToUInt16(ini.ReadINI(IniGroup, "BitWrite1"));
                N1.BitDSost = Utils.ObjToUInt16(ini.ReadINI(IniGroup, "BitPotok1"));

                // If valueOn1 and valueOff1 are missing, they fall back to 1 and 0.
                N1.ValueOn = Utils.ObjToUInt16(ini.ReadINI(IniGroup, "valueOn1"), 1);
                N1.ValueOff = Utils.ObjToUInt16(ini.ReadINI(IniGroup, "valueOff1"), 0);
                
                // Without a flow row (IDPotok1 missing or -1), WorksSostP1 is forced false; with
                // one, a missing WorksSostP1 key means true.
                if (N1.IDDSost > -1)
                    WorksSostP1 = Utils.ObjToBoolean(ini.ReadINI(IniGroup, "WorksSostP1"), true);
                else
                    WorksSostP1 = false;
                //--------------------------------------------------------------
                                
                //--------------------------------------------------------------
                //устанавливаем значения для обработки Насос 2
                N2.IDRead = Utils.ObjToInt(ini.ReadINI(IniGroup, "IdRead2"), -1);
                N2.SlaveId = Utils.ObjToByte(ini.ReadINI(IniGroup, "SlaveId2"));
                N2.Register = Utils.ObjToUInt16(ini.ReadINI(IniGroup, "Register2"));
                
                N2.IDWrite = Utils.ObjToInt(ini.ReadINI(IniGroup, "IDWrite2"), -1);
                N2.SlaveIdWrite = Utils.ObjToByte(ini.ReadINI(IniGroup, "SlaveIdWrite2"));
                N2.RegisterWrite = Utils.ObjToUInt16(ini.ReadINI(IniGroup, "RegisterWrite2"));

                N2.IDDSost = Utils.ObjToInt(ini.ReadINI(IniGroup, "IDPotok2"),-1);
                N2.SlaveIdDSost = Utils.ObjToByte(ini.ReadINI(IniGroup, "SlaveIdPotok2"));
                N2.RegisterDSost = Utils.ObjToUInt16(ini.ReadINI(IniGroup, "RegisterPotok2"));

                N2.IDError = Utils.ObjToInt(ini.ReadINI(IniGroup, "IdError2"), -1);
                N2.SlaveIdError = Utils.ObjToByte(ini.ReadINI(IniGroup, "SlaveIdError2"));
                N2.RegisterError = Utils.ObjToUInt16(ini.ReadINI(IniGroup, "RegisterError2"));

                N2.Bit = Utils.ObjToUInt16(ini.ReadINI(IniGroup, "Bit2"));
                N2.BitWrite = Utils.ObjToUInt16(ini.ReadINI(IniGroup, "BitWrite2"));
                N2.BitDSost = Utils.ObjToUInt16(ini.ReadINI(IniGroup, "BitPotok2"));
                
                N2.ValueOn = Utils.ObjToUInt16(ini.ReadINI(IniGroup, "valueOn2"), 1);
                N2.ValueOff = Utils.ObjToUInt16(ini.ReadINI(IniGroup, "valueOff2"), 0);

                if (N2.IDDSost > -1)
                    WorksSostP2 = Utils.ObjToBoolean(ini.ReadINI(IniGroup, "WorksSostP2"), true);
                else
                    WorksSostP2 = false;
                //--------------------------------------------------------------
            }
        }

        //---------------------------------------------------------------------------
        //Работа с таймером Переключения двух насосов       
        //признак запуска процесса
        private bool _IsStarted = false;
        public bool IsStarted
        {
            get
            {
                // True only while switching is started and the last ReadValue saw at least one
                // pump on; if neither pump reads on, it turns false even though the timer keeps
                // running.
                return _IsStarted && (Sost1 || Sost2);
            }
        }

        //таймер работы
        private System.Threading.Timer _timerWorks = null;
        // Held by a tick and by StopTimer, so a stop waits for a tick that is still switching.
        private readonly object timerLock = new object();
        /// <summary>
        /// Shift length in milliseconds, compared against WorksTimer on each tick.
        /// </summary>
        private int WorksProcess_On = 0;

        //запуск таймера
        public void StartTimer()
        {
            // A new stopwatch on each start means the first shift is counted from zero.
            WorksTimer = new System.Diagnostics.Stopwatch();
            WorksProcess_On = TimeOnNasos * 60 * 1000;

            WorksTimer.Start();
            // Pump 1 always takes the first shift; the write results are not checked here.
            WriteValue(1, true);   //первичный запуск Насоса 1
            WriteValue(2, false);   

            // Checks every 500 ms, so a shift may overrun its time by up to half a second. A start
            // while started replaces the running timer rather than adding a second one.
            if (_timerWorks != null) _timerWorks.Dispose();
            // A due time of 0 runs the first check at once, and this instance is passed as the
            // state that TimeCount casts back.
            _timerWorks = new System.Threading.Timer(TimeCount, this, 0, 500);
            _IsStarted = true;
        }

        //таймер
        private void TimeCount(object obj)
        {
            if (obj != null)
            {
                // System.Threading.Timer can start a callback while the previous one is still
                // running, so ticks are serialised on the same lock that StopTimer uses.
                lock (((WaterGrNasos2)obj).timerLock)
                if (((WaterGrNasos2)obj).WorksTimer != null)
                {
                    // Example with 20 minutes: ticks come every 500 ms, and the first tick at or
                    // after 1,200,000 ms restarts the stopwatch and swaps the pumps.
                    if (((WaterGrNasos2)obj).WorksTimer.ElapsedMilliseconds >= ((WaterGrNasos2)obj).WorksProcess_On)
                    {
                        ((WaterGrNasos2)obj).WorksTimer.Restart();

                        // The next pump is chosen from Sost1 as last set by ReadValue, not from
                        // the writes made here; if pump 1 read on, pump 2 takes over, otherwise
                        // pump 1 does.
                        if (((WaterGrNasos2)obj).Sost1)
                        {
                            ((WaterGrNasos2)obj).WriteValue(1, false);
                            ((WaterGrNasos2)obj).WriteValue(2, true);
                        }
                        else
                        {
                            ((WaterGrNasos2)obj).WriteValue(1, true);
                            ((WaterGrNasos2)obj).WriteValue(2, false);
                        }

                    }
                }
                
            }
        }
  
        //остановка таймера
        public void StopTimer()
        {
            // Stopwatch and timer are cleared before the pumps are switched off, once a tick still
            // running has finished, so a late tick finds WorksTimer null and does nothing.
            lock (timerLock)
            {
                if (WorksTimer != null) WorksTimer.Stop();
                WorksTimer = null;

                if (_timerWorks != null) _timerWorks.Dispose();
                _timerWorks = null;
            }

            // Both pumps are commanded off after the timer is gone and outside the lock, whatever
            // state they were last read in.
            WriteValue(1, false);   
            WriteValue(2, false);

            // Cleared last, so IsStarted reads false from here on.
            _IsStarted = false;
        }
        //---------------------------------------------------------------------------

    }
}
