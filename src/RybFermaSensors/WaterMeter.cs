/*
 * Counts water drawn today from a pulse counter whose raw Value is a running tick count. After
 * each successful read, the day's starting count for this meter's ID is fetched through
 * RybFermaMySQL together with the current count. The difference times TikLiters gives liters, and
 * cubic meters, since that baseline. LoadFileIni sets the read, write and error addresses and the
 * liters per tick.
 */
using MySql;
using MySql.Data;
using MySql.Data.Common;
using MySql.Data.Types;
using MySql.Data.MySqlClient;

using RybFerma;

namespace RybFermaSensors
{
    public class WaterMeter : SensorBaseClass
    {
        /// <summary>
        /// Tick count at the start of the day, replaced on each successful ReadValue. It is 0 until
        /// then, so ValueDayLiters counts all ticks.
        /// </summary>
        public ushort CountTiksDay = 0;
        public float TikLiters = 1;

        public bool ReadValue()
        {
            // On a failed read, CountTiksDay keeps its previous value.
            bool rv = ReadValues();
            if(rv == true)
            {
                CountTiksDay = RybFermaMySQL.MySQLCounterMeters(connSQLString, CountTiks, ID);
                return true;
            }
            return false;
        }
        public ushort CountTiks
        {
            get
            {
                return Value;
            }
        }

        public float ValueDayKub
        {
            get
            {
                return ValueDayLiters / 1000f;
            }
        }
        
        public float ValueDayLiters
        {
            get
            {
                // The ushort operands are promoted to int, so a count below the baseline gives a
                // negative result. For example, 1250 ticks, a baseline of 1000 and 10 liters per
                // tick give 2500 liters, or 2.5 cubic meters.
                return (CountTiks - CountTiksDay) * TikLiters;
            }
        }

        public WaterMeter()
        {
            CountTiksDay = 0;
            TikLiters = 1;
        }
        
        public void LoadFileIni(string FileIni)
        {
            LoadFileIni(FileIni, "METER");
        }
        public void LoadFileIni(string FileIni, string IniGroup)
        {
            IniFiles.IniFile Ini = new IniFiles.IniFile(FileIni);
            if(Ini != null)
            {
                ID = Utils.ObjToInt(Ini.ReadINI(IniGroup, "ID"), -1); //Идентификатор настройки
                IDRead = Utils.ObjToInt(Ini.ReadINI(IniGroup, "IdRead"), -1); //Идентификатор настройки чтения значения
                SlaveId = Utils.ObjToByte(Ini.ReadINI(IniGroup, "SlaveId"), 0); //Адрес устройства чтения
                Register = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "Register"), 0); //Регистр устройства чтения
                
                IDWrite = Utils.ObjToInt(Ini.ReadINI(IniGroup, "IdWrite"), -1); //Идентификатор настройки записи
                SlaveIdWrite = Utils.ObjToByte(Ini.ReadINI(IniGroup, "SlaveIdWrite"), 0); //Адрес устройства записи
                RegisterWrite = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "RegisterWrite"), 0); //Регистр устройства записи
                
                IDError = Utils.ObjToInt(Ini.ReadINI(IniGroup, "IdError"), -1); //Идентификатор настройки чтения ошибки
                SlaveIdError = Utils.ObjToByte(Ini.ReadINI(IniGroup, "SlaveIdError"), 0); //Адрес устройства чтения ошибки
                RegisterError = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "RegisterError"), 0); //Регистр устройства чтения ошибки
                
                // Read as a whole number and stored as float, so only whole liters per tick can be
                // configured here.
                TikLiters = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "TikLiters"), 1); //Литров на 1 тик датчика
                if(TikLiters == 0) TikLiters = 1; //Безопаснее
            }
        }
    }
}
