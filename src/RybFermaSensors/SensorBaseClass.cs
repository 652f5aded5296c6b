/*
 * Holds one device's settings and last readings. Each signal (state, run confirmation, decimal
 * point, error, write target) is addressed by a database row id plus a slave id and register, and
 * an id of -1 means not configured. ReadValues looks up the state row, copies its four words into
 * Value to Value4, derives SostOnOff and, when configured, DSost, then checks the error row.
 * WriteValues hands the whole object and ValueOn or ValueOff to the database writer. Both report
 * failure through MsgError and a false result rather than throwing, and both need connSQLString
 * set first.
 */
using System;
using RybFerma;
using System.IO.Ports;
using IniFiles;

namespace RybFermaSensors
{
    public class SensorBaseClass
    {
        //параметры устройства
        public int ID = -1;	 		//id устройства
        /// <summary>
        /// ReadValues and WriteValues both refuse to run while this is empty.
        /// </summary>
        public string connSQLString = "";	 //строка подключения к БД

        public int IDRead = -1;	    //id состояния	 (из параметра SlaveId)
        public byte SlaveId = 0;	//slaveid - состояния
        public ushort Register = 0; //Регистр - состояния

        /// <summary>
        /// When greater than 0, SostOnOff comes from that bit of Value; at 0 it is true for any
        /// nonzero Value.
        /// </summary>
        public ushort Bit = 0;							//Байт выбранного разряда - состояния
        public bool SostOnOff = false;					//Состояние вкл/выкл

        public int IDWrite = -1;		    //id записи	 (из параметра SlaveIdWrite)
        public byte SlaveIdWrite = 0;	//slaveid - записи
        public ushort RegisterWrite = 0;//Регистр - записи

        public ushort BitWrite = 0;		//Байт выбранного разряда - записи
 
        public int IDDSost = -1;		// id состояния работы	 (из параметра SlaveIdDSost)
        public byte SlaveIdDSost = 0;	//slaveid - состояния работы
        public ushort RegisterDSost = 0;//Регистр - состояния работы

        public ushort BitDSost = 0;						//Байт выбранного разряда - состояния подтверждения работы
        /// <summary>
        /// Starts true and keeps its last value whenever IDDSost is -1, since ReadValues then never
        /// touches it.
        /// </summary>
        public bool DSost = true;						//Состояние вкл/выкл

        public int IDDecimalPoint = -1;		//id состояния	 (из параметра SlaveIdDecimalPoint)
        public byte SlaveIdDecimalPoint = 0;	//slaveid - состояния
        public ushort RegisterDecimalPoint = 0; //Регистр - состояния

        public int IDError = -1;			//id ошибки	 (из параметра SlaveIdError)
        public byte SlaveIdError = 0;		//slaveid - ошибки
        public ushort RegisterError = 0;	//Регистр - ошибки
        public string MsgError = "";		//Значение ошибки

        public TypeValuesModbus TypeValue = TypeValuesModbus.USHORT;	//Тип считываемых данных с устройства

        /// <summary>
        /// ReadValues copies all four words from the row without looking at TypeValue.
        /// </summary>
        public ushort Value = 0;				//Значение устройства					(FLOAT - младшее значение Float)
        public ushort Value2 = 0;				//Значение 2 устройства 				(FLOAT - старшее значение Float)
        public ushort Value3 = 0;				//Значение 3 устройства 				(DOUBLE - значение Double)
        public ushort Value4 = 0;				//Значение 4 устройства 				(DOUBLE - значение Double)
        public ushort DecimalPoint = 1;			//кол-во знаков после после точки

        /// <summary>
        /// WriteValues sends ValueOn for true and ValueOff for false, so an inverted output can be
        /// configured by swapping them.
        /// </summary>
        public ushort ValueOn = 1;
        public ushort ValueOff = 0;

        //конструктор
        public SensorBaseClass()
        {
            ID = -1;
            IDRead = -1;
            SlaveId = 0;
            Register = 0;
            Bit = 0;

            IDWrite = -1;
            SlaveIdWrite = 0;
            RegisterWrite = 0;
            BitWrite = 0;

            IDDSost = -1;
            SlaveIdDSost = 0;
            RegisterDSost = 0;
            BitDSost = 0;

            IDDecimalPoint = -1;
            SlaveIdDecimalPoint = 0;
            RegisterDecimalPoint = 0;

            IDError = -1;
            SlaveIdError = 0;
            RegisterError = 0;
            MsgError = "";

            Value = 0;
            Value2 = 0;
            Value3 = 0;
            Value4 = 0;
            DecimalPoint = 1;
            DSost = true;

            ValueOn = 1;
            ValueOff = 0;
        }

        public bool ReadValues()
        {
            try
            {
                // Cleared first, so a message from an earlier call never survives a successful
                // read.
                MsgError = "";
                
                if (connSQLString != "")
                {
                    if (IDRead != -1)
                    {
                        ReadDataForID RD;
                        ReadDataForID RDSost;
                        ReadDataForID RDError;
                        
                        RD = RybFermaMySQL.MySQLReadDB_ReadData(connSQLString, IDRead);
                        // An id of -1 in the returned record means the row was not found; the
                        // previous Value words are then kept.
                        if (RD.id == -1)
                        {
                            MsgError = String.Format("Ошибка чтения устройства [{0}]", IDRead);
                            return false;
                        }
                        Value = RD.value;
                        Value2 = RD.value2;
                        Value3 = RD.value3;
                        Value4 = RD.value4;

                        if (Bit > 0)
                        {
                            SostOnOff = Utils.GetBitUInt16(Value, Bit) > 0;
                        }
                        else
                        {
                            SostOnOff = RD.value > 0;
                        }

                        // Checked only after the state read has succeeded; the run-confirmation
                        // row uses the same bit rule as the state.
                        if (IDDSost != -1)
                        {
                            RDSost = RybFermaMySQL.MySQLReadDB_ReadData(connSQLString, IDDSost);
                            if (BitDSost > 0) DSost = Utils.GetBitUInt16(RDSost.value, BitDSost) > 0; else DSost = (RDSost.value > 0);
                        }

                        if (IDError != -1)
                        {
                            RDError = RybFermaMySQL.MySQLReadDB_ReadData(connSQLString, IDError);
                            // A nonzero error word fails the read even though Value and SostOnOff
                            // were already updated above, and the message names the device by
                            // IDRead.
                            if ((RDError.id != -1)&&(RDError.value > 0))
                            {
                                MsgError = String.Format("Ошибка устройства [{0}]", IDRead);
                                return false;
                            }
                        }
                    }
                    else
                    {
                        MsgError = String.Format("Ошибка не определен параметр IDRead для устройства [{0}]", IDRead);
                        return false;
                    }
                }
                else
                {
                    MsgError = String.Format("Ошибка не определен параметр connSQLString для устройства [{0}]", IDRead);
                    return false;
                }
            }
            catch (Exception e)
            {
                // Any exception from a lookup becomes a message and a false result, so callers
                // never see it thrown.
                MsgError = String.Format("Ошибка чтения устройства [{0}]: {1}", IDRead, e.Message);
                return false;
            }

            return true;
        }

        public bool WriteValues(bool OnOff)
        {
            try
            {
                MsgError = "";

                // The writer receives this object, so it has the write settings, and it returns an
                // error text that is empty on success.
                if (connSQLString != "")
                    MsgError = RybFermaMySQL.WriteToSQL_WriteData(connSQLString, this, OnOff ? ValueOn : ValueOff);
                else
                    MsgError = "Ошибка не определен параметр connSQLString для устройства [" + ID.ToString() + "]";
                   
            }
            catch (Exception e)
            {
                MsgError = String.Format("Ошибка записи устройства [{0}]: {1}", ID, e.Message);
                return false;
            }
            // True only when the writer returned an empty string.
            return MsgError == "";
        }
       
    }
}
