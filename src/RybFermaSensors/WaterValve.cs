/*
 * Drives a solenoid water valve through the shared sensor base and switches it off when its flow
 * sensor keeps reporting no flow. LoadFileIni fills the read, write and error addresses from one
 * INI group. ReadValue refreshes state through the base ReadValues and counts no-flow reads while
 * the valve is on, and WriteValue passes the on/off command to the base WriteValues.
 */
using System;

namespace RybFermaSensors
{
    public class WaterValve : SensorBaseClass
    {
        /// <summary>
        /// Counts no-flow reads in a row while the valve is on. It is reset when flow is seen or
        /// when the valve trips.
        /// </summary>
        private Int32 CountErrPotok1 = 0;   // Количество ошибочных чтений датчиков потока
        // Конструктор
        public WaterValve() { }

        #region ReadingSensors

        /// <summary>
        /// Чтение состояния датчика 
        /// </summary>
        /// <returns></returns>
        public Boolean ReadValue()
        {
            // A failed base read returns false, with MsgError from the base read.
            if(ReadValues())
            {
                // Counting happens only while SostOnOff is true. While it is false, the counter
                // keeps its value.
                if(this.SostOnOff)
                {
                    if(!this.DSost)
                    {
                        // The check runs before the increment. With PotokCount 3, counts 0 to 3
                        // pass the check, and the fifth no-flow read in a row, at count 4, trips
                        // the valve: it is written off, SostOnOff is cleared and MsgError is set.
                        // ReadValue still returns true, so callers see the trip only through
                        // SostOnOff and MsgError.
                        if (this.CountErrPotok1 > RybFerma.Constants.PotokCount)
                        {
                            this.CountErrPotok1 = 0;
                            this.SostOnOff = false;
                            WriteValue(false);
                            this.MsgError = string.Format("Ошибка датчика потока для устройства [{0}]", this.ID);
                        }

                        // Also runs right after a trip, so the count starts again at 1.
                        this.CountErrPotok1++;
                    }
                    // Flow is seen, so only no-flow reads in a row count towards a trip.
                    else this.CountErrPotok1 = 0;
                }                
            }
            else return false;
            return true;
        }
        /// <summary>
        /// Записать значение ON/OFF
        /// </summary>
        /// <param name="OnOff"></param>
        /// <returns></returns>
        public Boolean WriteValue(Boolean OnOff)
        {
            return WriteValues(OnOff);
        }
        /// <summary>
        /// Загрузка Параметров из файла INI
        /// </summary>
        /// <param name="FileIni"></param>
        public void LoadFileIni(String FileIni)
        {
            // Reads the SOLENOID section. The two-argument overload lets one INI file hold several
            // valves under different group names.
            LoadFileIni(FileIni, "SOLENOID");
        }
        /// <summary>
        /// Загрузка Параметров из файла INI
        /// </summary>
        /// <param name="FileIni"></param>
        /// <param name="IniGroup"></param>
        public void LoadFileIni(String FileIni, String IniGroup)
        {
            // Each Utils conversion is given a fallback as its second argument: -1 for the device
            // IDs, 0 for slave IDs, registers and bits, and 1 and 0 for ValueOn and ValueOff.
            IniFiles.IniFile iniValves = new IniFiles.IniFile(FileIni);
            if (iniValves != null)
            {
                this.ID = RybFerma.Utils.ObjToInt(iniValves.ReadINI(IniGroup, "ID"), -1);
                this.IDRead = RybFerma.Utils.ObjToInt(iniValves.ReadINI(IniGroup, "IdRead"), -1);
                this.SlaveId = RybFerma.Utils.ObjToByte(iniValves.ReadINI(IniGroup, "SlaveId"), 0);
                this.Register = RybFerma.Utils.ObjToUInt16(iniValves.ReadINI(IniGroup, "Register"), 0);
                
                // Write and error flags each have their own ID, slave and register, separate from
                // the read address above.
                this.IDWrite = RybFerma.Utils.ObjToInt(iniValves.ReadINI(IniGroup, "IDWrite"), -1);
                this.SlaveIdWrite = RybFerma.Utils.ObjToByte(iniValves.ReadINI(IniGroup, "SlaveIdWrite"), 0);
                this.RegisterWrite = RybFerma.Utils.ObjToUInt16(iniValves.ReadINI(IniGroup, "RegisterWrite"), 0);

                this.IDError = RybFerma.Utils.ObjToInt(iniValves.ReadINI(IniGroup, "IdError"), -1);
                this.SlaveIdError = RybFerma.Utils.ObjToByte(iniValves.ReadINI(IniGroup, "SlaveIdError"), 0);
                this.RegisterError = RybFerma.Utils.ObjToUInt16(iniValves.ReadINI(IniGroup, "RegisterError"), 0);
                this.Bit = RybFerma.Utils.ObjToUInt16(iniValves.ReadINI(IniGroup, "Bit"), 0);
                this.BitWrite = RybFerma.Utils.ObjToUInt16(iniValves.ReadINI(IniGroup, "BitWrite"), 0);

                this.ValueOn = RybFerma.Utils.ObjToUInt16(iniValves.ReadINI(IniGroup, "valueOn"), 1);
                this.ValueOff = RybFerma.Utils.ObjToUInt16(iniValves.ReadINI(IniGroup, "valueOff"), 0);
            }
        }
        #endregion
    }
}
