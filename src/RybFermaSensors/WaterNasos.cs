/*
 * Drives a group of three pumps, each a WaterNasos with its own state, write, flow and error
 * registers. ReadValue polls all three and copies each pump's on state and flow state, with its
 * messages, into the group's fields. StartTimer switches on a first set of pumps and starts a 500
 * ms thread-pool timer. Once TimeOnNasos minutes have passed, a tick rotates which pumps run. It
 * decides from the Sost flags, which only ReadValue refreshes, so the rotation follows the states
 * from the last ReadValue. StopTimer ends the rotation and switches all three off, and each
 * WaterNasos trips its own pump after repeated on-without-flow reads.
 */
using System.Threading;

using MySql;
using MySql.Data;
using MySql.Data.Common;
using MySql.Data.Types;
using MySql.Data.MySqlClient;

using RybFerma;

using System.Diagnostics;

namespace RybFermaSensors
{
    public class WaterGrNasos3
    {
        /// <summary>
        /// Error texts for each pump from the last ReadValue. They are empty when that pump read
        /// without error.
        /// </summary>
        public string MsgError1 = "";
        public string MsgError2 = "";
        public string MsgError3 = "";
        /// <summary>
        /// Flow sensor messages for each pump from the last ReadValue, set when that pump tripped
        /// on missing flow.
        /// </summary>
        public string MsgErrorP1 = "";
        public string MsgErrorP2 = "";
        public string MsgErrorP3 = "";
        /// <summary>
        /// Rotation period in minutes. Its setter also keeps WorksProcess_On in milliseconds.
        /// </summary>
        private int _TimeOnNasos = 20;

        //Состояние насоса и исполнительные механизмы регистров
        private WaterNasos N1 = new WaterNasos(); 
        private WaterNasos N2 = new WaterNasos(); 
        private WaterNasos N3 = new WaterNasos();

        /// <summary>
        /// Measures the time since the last switch. It is null while stopped, and ticks check for
        /// that.
        /// </summary>
        private Stopwatch WorksTimer;
        private System.Threading.Timer _timerWorks = null;
        // Held by a tick and by StopTimer, so a stop waits for a tick that is still switching.
        private readonly object timerLock = new object();
        /// <summary>
        /// Rotation period in milliseconds. For example, 20 minutes gives 20 * 60 * 1000 =
        /// 1,200,000.
        /// </summary>
        private int WorksProcess_On = 0;
        /// <summary>
        /// Set by StartTimer and cleared by StopTimer. IsStarted also needs a pump that was
        /// reported on.
        /// </summary>
        private bool _IsStarted = false;

        public string connSQLString
        {
            get
            {
                return _connSQLString;
            }
            set
            {
                // The same string is handed to all three pumps. WriteValue refuses to switch
                // anything while it is empty.
                _connSQLString = value;
                N1.connSQLString = _connSQLString;
                N2.connSQLString = _connSQLString;
                N3.connSQLString = _connSQLString;
            }
        }

        public bool ReadValue()
        {
            // The flags start as off with flow OK, then each is overwritten from its pump whether
            // or not that pump's read succeeded.
            bool rv = true;
            Sost1 = false;
            Sost2 = false;
            Sost3 = false;
            SostP1 = true;
            SostP2 = true;
            SostP3 = true;


            MsgError1 = "";
            MsgError2 = "";
            MsgError3 = "";

            MsgErrorP1 = "";
            MsgErrorP2 = "";
            MsgErrorP3 = "";

            // All three pumps are polled even after a failure. The result is false if any one of
            // them failed.
            if (N1.ReadValue() == true)
            {
                Sost1 = N1.SostOnOff;
                SostP1 = N1.DSost;
            }
            else
            {
                Sost1 = N1.SostOnOff;
                SostP1 = N1.DSost;
                MsgError1 = N1.MsgError;
                MsgErrorP1 = N1.MsgErrorP;
                rv = false;
            }

            if (N2.ReadValue() == true)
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
                rv = false;
            }

            if (N3.ReadValue() == true)
            {
                Sost3 = N3.SostOnOff;
                SostP3 = N3.DSost;
            }
            else { 
                Sost3 = N3.SostOnOff;
                SostP3 = N3.DSost;
                MsgError3 = N3.MsgError;
                MsgErrorP3 = N3.MsgErrorP;
                rv = false;
            }

            return rv;
        }
        /// <summary>
        /// Запиь в регистр
        /// </summary>
        /// <param name="i">индекс насоса</param>
        /// <param name="OnOff">ВКЛ / ВЫКЛ</param>
        /// <returns></returns>
        public bool WriteValue(int i, bool OnOff)
        {
            // An empty connection string, or an index outside 1..3, returns false without writing.
            if (connSQLString != "")
            {
                switch (i)
                {
                    case 1: return N1.WriteValue(OnOff);
                    case 2: return N2.WriteValue(OnOff);
                    case 3: return N3.WriteValue(OnOff);
                }
            }

            return false;
        }

        //Основной контроллер группы насосов
        public int TimeOnNasos
        {
            get
            {
                return _TimeOnNasos;
            }
            set
            {
                _TimeOnNasos = value;

                // Minutes to milliseconds. For example, 20 gives 1,200,000.
                WorksProcess_On = _TimeOnNasos * 60 * 1000;
            }
            
        }
        
        public int ID = -1; 
        private string _connSQLString = "";
        public ushort TypeOnNasos = 0;
        public bool Sost1 = false; 
        public bool Sost2 = false;
        public bool Sost3 = false;
        /// <summary>
        /// These carry each pump's DSost flow state and start as true.
        /// </summary>
        public bool SostP1 = true; 
        public bool SostP2 = true;
        public bool SostP3 = true;
        /// <summary>
        /// Loaded by LoadFileIni from WorksSostP1..3. They are forced to false for a pump with no
        /// flow ID configured.
        /// </summary>
        public bool WorksSostP1 = false;
        public bool WorksSostP2 = false;
        public bool WorksSostP3 = false;

        public WaterGrNasos3()
        {
            ID = -1; TimeOnNasos = 20;
            TypeOnNasos = 0;
            N1 = new WaterNasos(); N2 = new WaterNasos(); N3 = new WaterNasos();

            Sost1 = false; Sost2 = false; Sost3 = false;
            SostP1 = true; SostP2 = true; SostP3 = true;
            MsgError1 = "";  MsgError2 = "";  MsgError3 = "";
            MsgErrorP1 = ""; MsgErrorP2 = ""; MsgErrorP3 = "";
        }

        public bool IsStarted
        {
            get
            {
                // True only while started and while the last ReadValue reported at least one pump
                // on.
                return _IsStarted && ((Sost1 == true || Sost2 == true) || Sost3 == true);
            }
        }

        public void StartTimer()
        {
            // A fresh Stopwatch is created on each call, so a restart begins a full period.
            WorksTimer = new Stopwatch();
            WorksProcess_On = TimeOnNasos * 60 * 1000;  

            //Старт
            if (TypeOnNasos > 0)
            {
                // A mode above 0 starts with pump 1 alone, and mode 0 starts pumps 1 and 2
                // together.
                WriteValue(1, true);
                WriteValue(2, false);
                WriteValue(3, false);
            }
            else
            {
                WriteValue(1, true);
                WriteValue(2, true);
                WriteValue(3, false);
            }

            WorksTimer.Start();
            // Callbacks run on thread-pool threads, starting immediately. The group itself is
            // passed as the state object. A start while started replaces the running timer
            // rather than adding a second one.
            if (_timerWorks != null) _timerWorks.Dispose();
            _timerWorks = new System.Threading.Timer(TimeCount, this, 0, 500);

            _IsStarted = true; 
        }

        /// <summary>
        /// Tick body, which receives the group as obj. Most ticks only compare elapsed time. Once
        /// per period the Stopwatch is restarted before the writes, so the next period is measured
        /// from the switch.
        /// </summary>
        private void TimeCount(object obj)
        {
            if (obj != null)
            {
                lock (((WaterGrNasos3)obj).timerLock)
                if (((WaterGrNasos3)obj).WorksTimer != null)
                {
                    if (((WaterGrNasos3)obj).TypeOnNasos > 0)
                    {
                        if (((WaterGrNasos3)obj).WorksTimer.ElapsedMilliseconds >= ((WaterGrNasos3)obj).WorksProcess_On)
                        {
                            ((WaterGrNasos3)obj).WorksTimer.Restart();

                            // Cycles 1 → 2 → 3 → 1, based on the first pump reported on. With none
                            // reported on, pump 1 is started.
                            if (((WaterGrNasos3)obj).Sost1 == true)
                            {
                                ((WaterGrNasos3)obj).WriteValue(1, false);
                                ((WaterGrNasos3)obj).WriteValue(2, true);
                                ((WaterGrNasos3)obj).WriteValue(3, false);
                            }
                            else if (((WaterGrNasos3)obj).Sost2 == true)
                            {
                                ((WaterGrNasos3)obj).WriteValue(1, false);
                                ((WaterGrNasos3)obj).WriteValue(2, false);
                                ((WaterGrNasos3)obj).WriteValue(3, true);
                            }
                            else 
                            {
                                ((WaterGrNasos3)obj).WriteValue(1, true);
                                ((WaterGrNasos3)obj).WriteValue(2, false);
                                ((WaterGrNasos3)obj).WriteValue(3, false);
                            }
                        }
                    }
                    else
                    {
                        if (((WaterGrNasos3)obj).WorksTimer.ElapsedMilliseconds >= ((WaterGrNasos3)obj).WorksProcess_On)
                        {
                            ((WaterGrNasos3)obj).WorksTimer.Restart();

                            // Pairs cycle (1,2) → (2,3) → (1,3) → (1,2). Any state that matches
                            // neither of the first two cases, including no pumps on, gets pumps 1
                            // and 2.
                            if(((WaterGrNasos3)obj).Sost1 == true && ((WaterGrNasos3)obj).Sost2 == true)
                            {
                                ((WaterGrNasos3)obj).WriteValue(1, false);
                                ((WaterGrNasos3)obj).WriteValue(2, true);
                                ((WaterGrNasos3)obj).WriteValue(3, true);
                            }
                            else if (((WaterGrNasos3)obj).Sost2 == true && ((WaterGrNasos3)obj).Sost3 == true)
                            {
                                ((WaterGrNasos3)obj).WriteValue(1, true);
                                ((WaterGrNasos3)obj).WriteValue(2, false);
                                ((WaterGrNasos3)obj).WriteValue(3, true);
                            }
                            else {
                                ((WaterGrNasos3)obj).WriteValue(1, true);
                                ((WaterGrNasos3)obj).WriteValue(2, true);
                                ((WaterGrNasos3)obj).WriteValue(3, false);
                            }                        
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The started flag is cleared and the timer disposed before the off commands, once a tick
        /// still running has finished, so a pending tick has no timer to restart rotation. All
        /// three pumps end switched off.
        /// </summary>
        public void StopTimer()
        {
            lock (timerLock)
            {
                _IsStarted = false;
                if (WorksTimer != null) WorksTimer.Stop();
                WorksTimer = null;

                if (_timerWorks != null) _timerWorks.Dispose();
                _timerWorks = null;
            }

            WriteValue(1, false);
            WriteValue(2, false);
            WriteValue(3, false);
        }

        public void LoadFileIni(string FileIni)
        {
            LoadFileIni(FileIni, "NASOS");
        }
        public void LoadFileIni(string FileIni, string IniGroup)
        {
            IniFiles.IniFile Ini = new IniFiles.IniFile(FileIni);
            if (Ini != null)
            {
                ID = Utils.ObjToInt(Ini.ReadINI(IniGroup, "ID"), -1); //Идентификатор настройки

                // Goes through the TimeOnNasos setter, so the millisecond period follows the
                // loaded value.
                TimeOnNasos = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "TimeOnNasos"), 20); //Время включения насосов, через которое включается следующий насос
                TypeOnNasos = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "TypeOnNasos"), 0); //Тип работы насосов, 0 - одновременно кол-во разрешенных, 1 - поочередно одного

                // Keys carry the pump number 1..3, so each pump reads its own set, for example
                // IdRead2 and Register2 for the second pump.
                N1.IDRead = Utils.ObjToInt(Ini.ReadINI(IniGroup, "IdRead1"), -1);
                N1.SlaveId = Utils.ObjToByte(Ini.ReadINI(IniGroup, "SlaveId1")); //Адрес первого устройства состояния
                N1.Register = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "Register1")); //Регистр устройства состояния

                N1.IDWrite = Utils.ObjToInt(Ini.ReadINI(IniGroup, "IDWrite1"), -1); 
                N1.SlaveIdWrite = Utils.ObjToByte(Ini.ReadINI(IniGroup, "SlaveIdWrite1")); 
                N1.RegisterWrite = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "RegisterWrite1")); 
                 
                N1.IDDSost = Utils.ObjToInt(Ini.ReadINI(IniGroup, "IDPotok1"), -1);
                N1.SlaveIdDSost = Utils.ObjToByte(Ini.ReadINI(IniGroup, "SlaveIdPotok1")); //Адрес устройства проверки потока
                N1.RegisterDSost = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "RegisterPotok1")); //Регистр устройства проверки потока

                N1.IDError = Utils.ObjToInt(Ini.ReadINI(IniGroup, "IdError1"), -1);
                N1.SlaveIdError = Utils.ObjToByte(Ini.ReadINI(IniGroup, "SlaveIdError1")); //Адрес устройства проверки ошибки
                N1.RegisterError = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "RegisterError1")); //Регистр устройства проверки ошибки  
                  
                N1.Bit = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "Bit1"), 0); //Бит состояния
                N1.BitWrite = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "BitWrite1"), 0); //Бит записи
                N1.BitDSost = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "BitPotok1"), 0); //Бит потока
                N1.ValueOn = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "valueOn1"), 1); //Включить
                N1.ValueOff = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "valueOff1"), 0); //Выключить

                if(N1.IDDSost > -1) WorksSostP1 = Utils.ObjToBoolean(Ini.ReadINI(IniGroup, "WorksSostP1"), true); //Контроллер, работающий по дискретному состоянию
                else WorksSostP1 = false;

                N2.IDRead = Utils.ObjToInt(Ini.ReadINI(IniGroup, "IdRead2"), -1);
                N2.SlaveId = Utils.ObjToByte(Ini.ReadINI(IniGroup, "SlaveId2")); //Адрес второго устройства состояния
                N2.Register = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "Register2")); //Регистр устройства состояния
                
                N2.IDWrite = Utils.ObjToInt(Ini.ReadINI(IniGroup, "IDWrite2"), -1); 
                N2.SlaveIdWrite = Utils.ObjToByte(Ini.ReadINI(IniGroup, "SlaveIdWrite2")); 
                N2.RegisterWrite = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "RegisterWrite2")); 
                
                N2.IDDSost = Utils.ObjToInt(Ini.ReadINI(IniGroup, "IDPotok2"), -1);
                N2.SlaveIdDSost = Utils.ObjToByte(Ini.ReadINI(IniGroup, "SlaveIdPotok2")); //Адрес устройства проверки потока
                N2.RegisterDSost = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "RegisterPotok2")); //Регистр устройства проверки потока

                N2.IDError = Utils.ObjToInt(Ini.ReadINI(IniGroup, "IdError2"), -1);
                N2.SlaveIdError = Utils.ObjToByte(Ini.ReadINI(IniGroup, "SlaveIdError2")); //Адрес устройства проверки ошибки
                N2.RegisterError = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "RegisterError2")); //Регистр устройства проверки ошибки 
                  
                N2.Bit = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "Bit2"), 0); //Бит состояния
                N2.BitWrite = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "BitWrite2"), 0); //Бит записи
                N2.BitDSost = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "BitPotok2"), 0); //Бит потока
                N2.ValueOn = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "valueOn2"), 1); //Включить
                N2.ValueOff = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "valueOff2"), 0); //Выключить

                if(N2.IDDSost > -1) WorksSostP2 = Utils.ObjToBoolean(Ini.ReadINI(IniGroup, "WorksSostP2"), true); //Контроллер, работающий по дискретному состоянию
                else WorksSostP2 = false;

                N3.IDRead = Utils.ObjToInt(Ini.ReadINI(IniGroup, "IdRead3"), -1);
                N3.SlaveId = Utils.ObjToByte(Ini.ReadINI(IniGroup, "SlaveId3")); //Адрес третьего устройства состояния
                N3.Register = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "Register3")); //Регистр устройства состояния

                N3.IDWrite = Utils.ObjToInt(Ini.ReadINI(IniGroup, "IDWrite3"), -1);
                N3.SlaveIdWrite = Utils.ObjToByte(Ini.ReadINI(IniGroup, "SlaveIdWrite3"));
                N3.RegisterWrite = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "RegisterWrite3"));
                
                N3.IDDSost = Utils.ObjToInt(Ini.ReadINI(IniGroup, "IDPotok3"), -1);
                N3.SlaveIdDSost = Utils.ObjToByte(Ini.ReadINI(IniGroup, "SlaveIdPotok3")); //Адрес устройства проверки потока
                N3.RegisterDSost = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "RegisterPotok3")); //Регистр устройства проверки потока

                N3.IDError = Utils.ObjToInt(Ini.ReadINI(IniGroup, "IdError3"), -1);
                N3.SlaveIdError = Utils.ObjToByte(Ini.ReadINI(IniGroup, "SlaveIdError3")); //Адрес устройства проверки ошибки
                N3.RegisterError = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "RegisterError3")); //Регистр устройства проверки ошибки    
                
                N3.Bit = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "Bit3"), 0); //Бит состояния
                N3.BitWrite = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "BitWrite3"), 0); //Бит записи
                N3.BitDSost = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "BitPotok3"), 0); //Бит потока
                N3.ValueOn = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "valueOn3"), 1); //Включить
                N3.ValueOff = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "valueOff3"), 0); //Выключить
                
                if(N3.IDDSost > -1) WorksSostP3 = Utils.ObjToBoolean(Ini.ReadINI(IniGroup, "WorksSostP3"), true); //Контроллер, работающий по дискретному состоянию
                else WorksSostP3 = false;
            }
        }

    }

    /// <summary>
    /// A single pump on the base sensor registers. Its ReadValue adds a trip that switches the pump
    /// off when it reports on but shows no flow.
    /// </summary>
    public class WaterNasos : SensorBaseClass
    {
        public string MsgErrorP = "";
        /// <summary>
        /// Number of consecutive reads that showed the pump on with no flow.
        /// </summary>
        private int CountErrPotok1 = 0; //Счётчик неудачных записей о работе 

        public bool ReadValue()
        {
            MsgErrorP = "";
            // A failed base read returns false and leaves the counter unchanged. Reads with the
            // pump off also leave it unchanged.
            if(ReadValues() == true)
            {
                if(SostOnOff == true)
                {
                    if(DSost == false)
                    {
                        // Trips on the read where the count already exceeds Constants.PotokCount.
                        // For example, with PotokCount 3, no-flow reads 1 to 4 raise the count to
                        // 4, and the fifth read trips.
                        if(CountErrPotok1 > Constants.PotokCount)
                        {
                            CountErrPotok1 = 0;
                            // Cleared locally before the off write, so the group copies an off
                            // state from this read.
                            SostOnOff = false;
                            WriteValue(false);
                            MsgErrorP = string.Format("Ошибка датчика потока для устройства [{0}]", IDRead);
                            return false;
                        }
                        else CountErrPotok1++;
                    }
                    // Flow is seen, so only no-flow reads in a row count towards a trip.
                    else CountErrPotok1 = 0;
                }
            }
            else return false;
            return true;
        }
        /// <summary>
        /// Запись состояния
        /// </summary>
        /// <param name="OnOff">Включить / выключить</param>
        /// <returns></returns>
        public bool WriteValue(bool OnOff)
        {
            return WriteValues(OnOff);
        }

        public void LoadFileIni(string FileIni)
        {
            LoadFileIni(FileIni, "NASOS");
        }
        public void LoadFileIni(string FileIni, string IniGroup)
        {
            IniFiles.IniFile Ini = new IniFiles.IniFile(FileIni);
            if(Ini != null)
            {
                ID = Utils.ObjToInt(Ini.ReadINI(IniGroup, "ID"), -1); //Идентификатор настройки
                IDRead = Utils.ObjToInt(Ini.ReadINI(IniGroup, "IdRead"), -1); //Идентификатор настройки чтения значения
                SlaveId = Utils.ObjToByte(Ini.ReadINI(IniGroup, "SlaveId")); //Адрес устройства чтения
                Register = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "Register")); //Регистр устройства чтения

                IDWrite = Utils.ObjToInt(Ini.ReadINI(IniGroup, "IDWrite"), -1); //Идентификатор настройки записи
                SlaveIdWrite = Utils.ObjToByte(Ini.ReadINI(IniGroup, "SlaveIdWrite")); //Адрес устройства записи
                RegisterWrite = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "RegisterWrite")); //Регистр устройства записи
                
                IDDSost = Utils.ObjToInt(Ini.ReadINI(IniGroup, "IDPotok"), -1);
                SlaveIdDSost = Utils.ObjToByte(Ini.ReadINI(IniGroup, "SlaveIdPotok")); //Адрес устройства проверки потока
                RegisterDSost = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "RegisterPotok")); //Регистр устройства проверки потока

                IDError = Utils.ObjToInt(Ini.ReadINI(IniGroup, "IdError"), -1);
                SlaveIdError = Utils.ObjToByte(Ini.ReadINI(IniGroup, "SlaveIdError")); //Адрес устройства проверки ошибки
                RegisterError = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "RegisterError")); //Регистр устройства проверки ошибки

                // Unlike the group loader, these keys have no pump number suffix, because this
                // overload reads one pump from its own section.
                Bit = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "Bit")); //Бит состояния
                BitWrite = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "BitWrite")); //Бит записи
                BitDSost = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "BitPotok")); //Бит потока
                ValueOn = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "valueOn"), 1); //Включить
                ValueOff = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "valueOff")); //Выключить
            }
        }
    }
}
