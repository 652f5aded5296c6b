/*
 * Reads a dissolved-oxygen sensor and its companion water temperature sensor from the database,
 * and turns the raw oxygen reading into a temperature-corrected value. ReadValue refreshes wt
 * first and then the oxygen registers through the base class. ValueOxygen rebuilds the raw float
 * and scales it by the ratio of two piecewise curves, GetO2 and GetR, chosen by temperature band.
 * LoadFileIni fills both sensors from two INI sections, and it must run, with connSQLString set,
 * before the first read.
 */
using RybFerma;
using System.IO.Ports;
using IniFiles;

namespace RybFermaSensors
{
    //Датчик кислорода в воде
    //Модификация работы с Температурный датчи за счет добавления элемента Temperature

    public class OxygenInWater : SensorBaseClass
    {
        //специальные члены класса -----------------------------
        public WaterTemperature wt = new WaterTemperature();
        
        //параметры устройств
        private double DefTemperature = 18;  //температура воды по умолчанию

        //конструктор
        public OxygenInWater()
        {
            wt = new WaterTemperature();
            DefTemperature = 18;
        }

        //Чтение состояния температуры и значения кислорода
        public bool ReadValue()
        {
            // The temperature sensor gets the oxygen sensor's connection string on every read, so
            // setting connSQLString on this object is enough.
            wt.connSQLString = connSQLString;
            wt.ReadValue();
            // The result depends only on the oxygen read; whether the temperature read succeeded
            // does not change it.
            return ReadValues();
        }

        //текущее значение кислорода в воде
        public double ValueOxygen
        {
            get
            {
                double ret = 0;
                try
                {
                    // Rebuilds the raw reading from the two registers, with Value as the low word
                    // and Value2 as the high word.
                    ret = Utils.UShort2ConvertToFloat(Value, Value2);

                    //ищем значение температуры
                    double dTemperature = wt.Temperature;

                    //если температура = 0 -> берем по умолчанию
                    if (dTemperature == 0) dTemperature = DefTemperature;

                    // Example at the default 18: 18 falls in the (15, 18] band, so O2 = -0.211*18
                    // + 13.19 = 9.392 and R = 2.391*18 + 10.67 = 53.708, a factor of about 0.1749,
                    // so a raw 50 becomes about 8.74. A temperature of exactly 0 is replaced by
                    // DefTemperature, but a negative one is not.
                    double O2 = GetO2(dTemperature);
                    // Outside (0, 50] both curves give 0, R is 0 and the result is 0.
                    double R = GetR(dTemperature);

                    //производим расчет
                    if (R != 0) ret = (O2 / R) * ret; else ret = 0;
                }
                catch
                {
                    // Any exception returns ret as it stood at that point, so a failed conversion
                    // yields 0.
                    return ret;
                }
                return ret;
            }
        }
        
        protected bool RangeTemperature(double t, int minI, int maxI)
        {
            // Bands are open below and closed above, so 3.0 falls in (0, 3] and 3.01 in (3, 6];
            // the bands do not overlap, so at most one assignment runs.
            if ((t > minI) && (t <= maxI)) return true; else return false;
        }

        protected double GetO2(double t)
        {
            double ret = 0;
            //СРАВНИВАЕМ ЗНАЧЕНИЯ ----------------------------
            if (RangeTemperature(t, 0, 3)) ret = -0.386 * t + 14.63;
            if (RangeTemperature(t, 3, 6)) ret = -0.343 * t + 14.51;
            if (RangeTemperature(t, 6, 9)) ret = -0.302 * t + 14.26;
            if (RangeTemperature(t, 9, 12)) ret = -0.267 * t + 13.94;
            if (RangeTemperature(t, 12, 15)) ret = -0.237 * t + 13.58;
            if (RangeTemperature(t, 15, 18)) ret = -0.211 * t + 13.19;
            if (RangeTemperature(t, 18, 21)) ret = -0.186 * t + 12.74;
            if (RangeTemperature(t, 21, 24)) ret = -0.168 * t + 12.38;
            if (RangeTemperature(t, 24, 27)) ret = -0.153 * t + 12.01;
            if (RangeTemperature(t, 27, 31)) ret = -0.143 * t + 11.74;
            if (RangeTemperature(t, 31, 50)) ret = -0.00008 * t * t * t + 0.008 * t * t - 0.41 * t + 14.65;
            //------------------------------------------------
            return ret;
        }

        protected double GetR(double t)
        {
            double ret = 0;
            //СРАВНИВАЕМ ЗНАЧЕНИЯ ----------------------------
            if (RangeTemperature(t, 0, 3)) ret = 1.464 * t + 19.06;
            if (RangeTemperature(t, 3, 6)) ret = 1.659 * t + 18.48;
            if (RangeTemperature(t, 6, 9)) ret = 1.691 * t + 18.28;
            if (RangeTemperature(t, 9, 12)) ret = 1.844 * t + 16.77;
            if (RangeTemperature(t, 12, 15)) ret = 2.447 * t + 9.822;
            if (RangeTemperature(t, 15, 18)) ret = 2.391 * t + 10.67;
            if (RangeTemperature(t, 18, 21)) ret = 2.38 * t + 10.83;
            if (RangeTemperature(t, 21, 24)) ret = 2.358 * t + 11.26;
            if (RangeTemperature(t, 24, 27)) ret = 2.421 * t + 9.724;
            if (RangeTemperature(t, 27, 31)) ret = 2.536 * t + 6.626;
            // Above 31 and up to 50 a quadratic replaces the straight lines, as a cubic does in
            // GetO2.
            if (RangeTemperature(t, 31, 50)) ret = 0.018 * t * t + 1.628 * t + 17.93;
            //------------------------------------------------
            return ret;
        }

        //Загрузка переменных из файла
        public void LoadFileIni(string FileIni)
        {
            LoadFileIni(FileIni, "OXYGEN", "TEMPERATURE");
        }

        //Загрузка переменных из файла
        public void LoadFileIni(string FileIni, string IniGroup, string IniGroupT)
        {
            IniFile ini = new IniFile(FileIni);
            if (ini != null)
            {
                //параметры для O2 в воде
                ID = Utils.ObjToInt(ini.ReadINI(IniGroup, "ID"), -1);
                // A missing IdRead leaves -1, which makes the base ReadValues fail with a message
                // instead of querying.
                IDRead = Utils.ObjToInt(ini.ReadINI(IniGroup, "IdRead"), -1);
                SlaveId = Utils.ObjToByte(ini.ReadINI(IniGroup, "SlaveId"), 0);
                Register = Utils.ObjToUInt16(ini.ReadINI(IniGroup, "Register"), 0);
                IDError = Utils.ObjToInt(ini.ReadINI(IniGroup, "IdError"), -1);
                SlaveIdError = Utils.ObjToByte(ini.ReadINI(IniGroup, "SlaveIdError"), 0);
                RegisterError = Utils.ObjToUInt16(ini.ReadINI(IniGroup, "RegisterError"), 0);
                IDDecimalPoint = Utils.ObjToInt(ini.ReadINI(IniGroup, "IdDecimalPoint"), -1);
                SlaveIdDecimalPoint = Utils.ObjToByte(ini.ReadINI(IniGroup, "SlaveIdDecimalPoint"), 0);
                RegisterDecimalPoint = Utils.ObjToUInt16(ini.ReadINI(IniGroup, "RegisterDecimalPoint"), 0);
                // Used only when the temperature sensor reads exactly 0; the default matches the
                // constructor's 18.
                DefTemperature = Utils.ObjToDouble(ini.ReadINI(IniGroup, "DefTemperature"), 18);

                //параметры для датчика температура в воде с учетом его работы
                wt.ID = Utils.ObjToInt(ini.ReadINI(IniGroupT, "ID"), -1);
                wt.IDRead = Utils.ObjToInt(ini.ReadINI(IniGroupT, "IdRead"), -1);
                wt.SlaveId = Utils.ObjToByte(ini.ReadINI(IniGroupT, "SlaveId"), 0);
                wt.Register = Utils.ObjToUInt16(ini.ReadINI(IniGroupT, "Register"), 0);
                wt.IDError = Utils.ObjToInt(ini.ReadINI(IniGroupT, "IdError"), -1);
                wt.SlaveIdError = Utils.ObjToByte(ini.ReadINI(IniGroupT, "SlaveIdError"), 0);
                wt.RegisterError = Utils.ObjToUInt16(ini.ReadINI(IniGroupT, "RegisterError"), 0);
                // Unlike the oxygen part, the temperature sensor takes DecimalPoint straight from
                // the file, default 1, rather than from register settings.
                wt.DecimalPoint = Utils.ObjToUInt16(ini.ReadINI(IniGroupT, "DecimalPoint"), 1);
            }
        }

    }
}
