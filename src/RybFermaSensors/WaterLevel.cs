/*
 * Converts a raw level reading into meters and keeps the alarm thresholds, which are given in
 * meters, also in the reading's own units. The reading plus Delta is mapped linearly from the span
 * LevelProcentMin..LevelProcentMax onto 0..MeterMinMax. The reverse mapping runs eagerly: the
 * setters of the span, of MeterMinMax and of NormU, SU and NU recompute the affected cached
 * thresholds. Because both sides recompute, the thresholds end up converted whichever of them
 * LoadFileIni sets first. A threshold of 0 is never converted and leaves its cached value as it
 * was.
 */
using MySql;
using MySql.Data;
using MySql.Data.Common;
using MySql.Data.Types;
using MySql.Data.MySqlClient;

using RybFerma;


namespace RybFermaSensors
{
    public class WaterLevel : SensorBaseClass
    {
        /// <summary>
        /// Signed correction added to the raw Value before any mapping, so it may be negative.
        /// </summary>
        private int _Delta;
        /// <summary>
        /// Full measuring range in meters, the level that LevelProcentMax maps to. A value of 0
        /// turns off both Level and the threshold conversion.
        /// </summary>
        private ushort _MeterMinMax = 0;
        /// <summary>
        /// Raw reading that maps to 0 meters. Readings at or below it give a Level of 0.
        /// </summary>
        private ushort _LevelProcentMin = 0;
        private ushort _LevelProcentMax = 0;

        /// <summary>
        /// Thresholds in meters, as loaded from the ini keys VU, NormU, SU and NU.
        /// </summary>
        private ushort _LevelVU = 0;
        private ushort _LevelNormU = 0;
        private ushort _LevelSU = 0;
        private ushort _LevelNU = 0;


        /// <summary>
        /// Thresholds converted into raw reading units. They start at 0 and keep their last value
        /// whenever the conversion conditions fail.
        /// </summary>
        private ushort _LevelProcentNormU = 0;
        private ushort _LevelProcentSU = 0;
        private ushort _LevelProcentNU = 0;

        public bool ReadValue()
        {
            return ReadValues();
        }
        
        public ushort MeterMinMax
        {
            get
            {
                return _MeterMinMax;
            }
            set
            {
                _MeterMinMax = value;
                // Changing the range changes every converted threshold, so all three are
                // recomputed.
                ReloadProcentAll();
            }
        }
        public ushort LevelProcentMin
        {
            get
            {
                return _LevelProcentMin;
            }
            set
            {
                _LevelProcentMin = value;
                ReloadProcentAll();
            }
        }
        public ushort LevelProcentMax
        {
            get
            {
                return _LevelProcentMax;
            }
            set
            {
                _LevelProcentMax = value;
                ReloadProcentAll();
            }
        }
        /// <summary>
        /// Уровень в процентах
        /// </summary>
        public ushort LevelProcent
        {
            get
            {
                // Level reads this rather than Value, so the Delta correction also reaches the
                // level in meters.
                return (ushort)(Value + Delta);
            }
        }
        public ushort LevelProcentNormU
        {
            get
            {
                return _LevelProcentNormU;
            }
        }
        public ushort LevelProcentSU
        {
            get
            {
                return _LevelProcentSU;
            }
        }
        public ushort LevelProcentNU
        {
            get
            {
                return _LevelProcentNU;
            }
        }

        public int Delta { get => _Delta; set => _Delta = value; }

        public ushort Level
        {
            get
            {
                try
                {
                    // With no range, a span of zero or less, or a corrected reading at or below
                    // LevelProcentMin, the result is 0.
                    if (_MeterMinMax > 0)
                    {
                        int Procent = _LevelProcentMax - _LevelProcentMin;
                        if (Procent > 0)
                        {
                            int pCorrect = LevelProcent - _LevelProcentMin;
                            // Integer math truncates. For example, Min 0, Max 9000, MeterMinMax 5
                            // and a corrected reading of 3600 give 5 * 3600 / 9000 = 2.
                            if (pCorrect > 0)
                                return (ushort)(_MeterMinMax * pCorrect / Procent);
                        }
                    }
                    return 0;
                }
                catch
                {
                    // Any exception raised while computing, such as one from reading the value,
                    // yields 0 instead of propagating.
                    return 0;
                }
            }
        }

        public ushort LevelVU
        {
            get => _LevelVU;
            // This threshold has no raw-unit counterpart, so setting it recomputes nothing.
            set => _LevelVU = value;
        }

        public ushort LevelNormU
        {
            get
            {
                return _LevelNormU;
            }
            set
            {
                _LevelNormU = value;
                ReloadProcentNormU();
            }
        }

        public ushort LevelSU
        {
            get
            {
                return _LevelSU;
            }
            set
            {
                _LevelSU = value;
                ReloadProcentSU();
            }
        }

        public ushort LevelNU
        {
            get
            {
                return _LevelNU;
            }
            set
            {
                _LevelNU = value;
                ReloadProcentNU();
            }
        }

        //Получаем процентное значение уровней из приближения метров
        private void ReloadProcentAll()
        {
            // The three conversions are independent of one another, so their order does not
            // matter.
            ReloadProcentNormU();
            ReloadProcentSU();
            ReloadProcentNU();
        }
        //Получаем процентное значение уровней из приближения метров
        private void ReloadProcentNormU()
        {
            // This is the inverse of Level: meters to raw units, offset by LevelProcentMin. For
            // example, Min 0, Max 9000, MeterMinMax 5 and NormU 3 give 9000 * 3 / 5 + 0 = 5400.
            if (_LevelProcentMax - _LevelProcentMin > 0 && _LevelNormU > 0 && MeterMinMax > 0)
            {
                // The span is known to be positive here, so the cast keeps it, and the
                // multiplication then runs in int.
                ushort ClData = (ushort)(_LevelProcentMax - _LevelProcentMin);
                _LevelProcentNormU = (ushort)((ClData * _LevelNormU) / (MeterMinMax) + _LevelProcentMin);
            }
        }
        //Получаем процентное значение уровней из приближения метров
        private void ReloadProcentSU()
        {
            // Same mapping as ReloadProcentNormU, applied to the SU threshold.
            if (_LevelProcentMax - _LevelProcentMin > 0 && _LevelSU > 0 && MeterMinMax > 0)
            {
                ushort ClData = (ushort)(_LevelProcentMax - _LevelProcentMin);
                _LevelProcentSU = (ushort)((ClData * _LevelSU) / (MeterMinMax) + _LevelProcentMin);
            }
        }

        //Получаем процентное значение уровней из приближения метров
        private void ReloadProcentNU()
        {
            // Same mapping as ReloadProcentNormU, applied to the NU threshold.
            if (_LevelProcentMax - _LevelProcentMin > 0 && _LevelNU > 0 && MeterMinMax > 0)
            {
                ushort ClData = (ushort)(_LevelProcentMax - _LevelProcentMin);
                _LevelProcentNU = (ushort)((ClData * _LevelNU) / (MeterMinMax) + _LevelProcentMin);
            }
        }

        public WaterLevel()
        {
            // These go through the setters, which recompute with everything at zero and so leave
            // the cached thresholds at 0.
            LevelProcentMin = 0;
            LevelProcentMax = 0;
            MeterMinMax = 0;
            Delta = 0;

            _LevelVU = 0;
            _LevelNormU = 0;
            _LevelSU = 0;
            _LevelNU = 0;
        }

        public void LoadFileIni(string FileIni)
        {
            LoadFileIni(FileIni, "LEVEL");
        }
        public void LoadFileIni(string FileIni, string IniGroup)
        {
            IniFiles.IniFile Ini = new IniFiles.IniFile(FileIni);
            if (Ini != null)
            {
                ID = Utils.ObjToInt(Ini.ReadINI(IniGroup, "ID"), -1); //Идентификатор настройки
                IDRead = Utils.ObjToInt(Ini.ReadINI(IniGroup, "IDRead"), -1); //Идентификатор настройки чтения значения
                SlaveId = Utils.ObjToByte(Ini.ReadINI(IniGroup, "SlaveId")); //Адрес устройства чтения
                Register = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "Register")); //Регистр устройства чтения

                IDError = Utils.ObjToInt(Ini.ReadINI(IniGroup, "IdError"), -1); //Идентификатор настройки чтения ошибки
                SlaveIdError = Utils.ObjToByte(Ini.ReadINI(IniGroup, "SlaveIdError")); //Адрес устройства чтения ошибки
                RegisterError = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "RegisterError")); //Регистр устройства чтения ошибки

                // Each of these setters triggers a recompute, so the thresholds below are
                // converted against whatever range is in place at each step.
                LevelProcentMax = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "LevelProcentMax"), 9000); //% 100% уровня воды
                LevelProcentMin = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "LevelProcentMin"), 0); //% 0% уровня воды
                MeterMinMax = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "MeterMinMax")); //Диапазон измерений в метрах
                Delta = Utils.ObjToInt(Ini.ReadINI(IniGroup, "Delta")); //Величина поправки измерения

                // Stored only in meters, and never converted.
                LevelVU = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "VU")); //Верхний уровень
                LevelNormU = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "NormU")); //Номинальный уровень
                LevelSU = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "SU")); //Среднее значение
                LevelNU = Utils.ObjToUInt16(Ini.ReadINI(IniGroup, "NU")); //Минимальный уровень
                
            }
        }
    }
}
