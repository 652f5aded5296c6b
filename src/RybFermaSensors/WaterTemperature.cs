/*
 * Reads a temperature sensor through the base class and scales its integer Value by DecimalPoint.
 * LoadFileIni sets the read and error addresses and the scale.
 */
using MySql;
using MySql.Data;
using MySql.Data.Common;
using MySql.Data.Types;
using MySql.Data.MySqlClient;

using RybFerma;

namespace RybFermaSensors
{
    public class WaterTemperature : SensorBaseClass
    {
        public bool ReadValue()
        {
            return ReadValues();
        }

        public double Temperature
        {
            get
            {
                // DecimalPoint is a divisor, not a count of digits. For example, Value 235 with 10
                // gives 23.5, and a divisor of 0 returns Value unscaled.
                return DecimalPoint > 0 ? (double) Value / DecimalPoint : Value;
            }
        }

        public void LoadFileIni(string FileIni)
        {
            LoadFileIni(FileIni, "TEMPERATURE");
        }
        public void LoadFileIni(string FileIni, string IniGroup)
        {
            IniFiles.IniFile Ini = new IniFiles.IniFile(FileIni);
            if (Ini != null)
            {
                ID = Utils.ObjToInt(Ini.ReadINI(IniGroup, "ID"), -1); //Идентификатор настройки
                IDRead = Utils.ObjToInt(Ini.ReadINI(IniGroup, "IdRead"), -1); //Идентификатор настройки чтения значения
                SlaveId = Utils.ObjToByte(Ini.ReadINI(IniGroup, "SlaveId"), 0); //Адрес устройства чтения
                Register = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "Register"), 0); //Регистр устройства чтения

                IDError = Utils.ObjToInt(Ini.ReadINI(IniGroup, "IdError"), -1); //Идентификатор настройки чтения ошибки
                SlaveIdError = Utils.ObjToByte(Ini.ReadINI(IniGroup, "SlaveIdError"), 0); //Адрес устройства чтения ошибки
                RegisterError = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "RegisterError"), 0); //Регистр устройства чтения ошибки

                // Divisor used by Temperature: 10 gives one decimal place and 100 gives two.
                DecimalPoint = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "DecimalPoint"), 1); //Точность записи
            }
        }
    }
}
