/*
 * Moves sensor and valve data between the program and a MySQL database, opening a new connection
 * on every call. Rows of the readdata table come back as ReadDataForID objects. Outgoing commands
 * are queued by inserting rows into the writedata table, whose columns match the fields of
 * WriteDataForID. The write helpers return an empty string on success and error text on failure,
 * while the read helpers catch failures and return defaults. No state is shared between calls, and
 * each method takes the connection string as its first argument.
 */
using System;
namespace RybFermaSensors
{
    /// <summary>
    /// Holds one readdata row: the id and four 16-bit values. A new instance has id -1 and zeros,
    /// and the read method returns exactly that when no row is found or the query fails.
    /// </summary>
    public class ReadDataForID
    {
        private int _id;
        private ushort _value;
        private ushort _value2;
        private ushort _value3;
        private ushort _value4;

        public int id { get => _id; set => _id = value; }
        public ushort value { get => _value; set => _value = value; }
        public ushort value2 { get => _value2; set => _value2 = value; }
        public ushort value3 { get => _value3; set => _value3 = value; }
        public ushort value4 { get => _value4; set => _value4 = value; }

        public ReadDataForID()
        {
            id = -1;
            value = 0;
            value2 = 0;
            value3 = 0;
            value4 = 0;
        }
    }

    /// <summary>
    /// Has one property for each column of the writedata insert statements below, including
    /// TypeData and the BitSeting, NumBit and ValueBit single-bit fields. The defaults are id -1,
    /// zeros, no bit and TypeData None.
    /// </summary>
    public class WriteDataForID
    {
        private int _id;
        private byte _SlaveId;
        private ushort _Register;
        private RybFermaTypes.TypeDataPLC _TypeData;
        private ushort _value;
        private ushort _value2;
        private ushort _value3;
        private ushort _value4;
        private bool _BitSeting;
        private ushort _NumBit;
        private bool _ValueBit;

        public int id { get => _id; set => _id = value; }
        public byte SlaveId { get => _SlaveId; set => _SlaveId = value; }
        public ushort Register { get => _Register; set => _Register = value; }
        public RybFermaTypes.TypeDataPLC TypeData { get => _TypeData; set => _TypeData = value; }
        public ushort value { get => _value; set => _value = value; }
        public ushort value2 { get => _value2; set => _value2 = value; }
        public ushort value3 { get => _value3; set => _value3 = value; }
        public ushort value4 { get => _value4; set => _value4 = value; }
        public bool BitSeting { get => _BitSeting; set => _BitSeting = value; }
        public ushort NumBit { get => _NumBit; set => _NumBit = value; }
        public bool ValueBit { get => _ValueBit; set => _ValueBit = value; }

        public WriteDataForID()
        {
            id = -1;
            SlaveId = 0;
            Register = 0;
            value = 0;
            value2 = 0;
            value3 = 0;
            value4 = 0;
            BitSeting = false;
            NumBit = 0;
            ValueBit = false;
            TypeData = RybFermaTypes.TypeDataPLC.None;
        }
    }

    //=============================================================================
    public class RybFermaMySQL
    {
        /// <summary>
        /// Runs any non-query SQL text on a new connection. It returns an empty string on success,
        /// and on any exception it returns text holding the SQL, stack trace, source and message.
        /// Nothing is thrown, so callers must check the returned string.
        /// </summary>
        public static string MySQLProcedure(string ConnStrSQL, string sqls)
        {
            try
            {
                using (MySql.Data.MySqlClient.MySqlConnection myConn = new MySql.Data.MySqlClient.MySqlConnection(ConnStrSQL))
                {
                    myConn.Open();
                    MySql.Data.MySqlClient.MySqlCommand myCmd = new MySql.Data.MySqlClient.MySqlCommand(sqls, myConn);
                    myCmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                return "MySQLProcedure:SQL=" + sqls + "\r\n" + sqls + "\r\n" + ex.StackTrace + "\r\n" + ex.Source + "\r\n" + ex.Message;
            }
            return "";
        }
        //=========================================================
        public static ReadDataForID MySQLReadDB_ReadData(string ConnStrSQL, int id)
        {
            ReadDataForID readData = new ReadDataForID();
            using (MySql.Data.MySqlClient.MySqlConnection myConn = new MySql.Data.MySqlClient.MySqlConnection(ConnStrSQL))
            {
                try
                {
                    myConn.Open();
                    MySql.Data.MySqlClient.MySqlCommand cmd = new MySql.Data.MySqlClient.MySqlCommand(string.Format("SELECT Id, Value,Value2,Value3,Value4 FROM readdata WHERE Id={0}", id), myConn);
                    using (MySql.Data.MySqlClient.MySqlDataReader reader = cmd.ExecuteReader())
                    {
                        // Only the first matching row is used. With no row or any failure the
                        // default comes back with id -1.
                        while (reader.Read())
                        {
                            readData.id = reader.GetInt32(0);
                            // A NULL in any of these columns makes the typed getter throw. The
                            // catch then drops any values already read and returns a new default
                            // with id -1.
                            readData.value = reader.GetUInt16(1);
                            readData.value2 = reader.GetUInt16(2);
                            readData.value3 = reader.GetUInt16(3);
                            readData.value4 = reader.GetUInt16(4);
                            return readData;
                        }
                    }
                }
                catch
                {
                    return new ReadDataForID();
                }
            }
            // Reached only when the query returned no rows, so this is still the untouched default
            // with id -1.
            return readData;
        }
        //=========================================================
        public static ushort MySQLCounterMeters(string ConnStrSQL, ushort curCounts,int id)
        {
            ushort counterDay = 0;
            try
            {
                using (MySql.Data.MySqlClient.MySqlConnection myConn = new MySql.Data.MySqlClient.MySqlConnection(ConnStrSQL))
                {
                    myConn.Open();
                    MySql.Data.MySqlClient.MySqlCommand cmd = new MySql.Data.MySqlClient.MySqlCommand("rybferma.GetCounterDayProcedure", myConn);
                    cmd.CommandType = System.Data.CommandType.StoredProcedure;

                    cmd.Parameters.AddWithValue("@mID", id);
                    cmd.Parameters["@mID"].Direction = System.Data.ParameterDirection.Input;

                    cmd.Parameters.AddWithValue("@mCounter", curCounts);
                    cmd.Parameters["@mCounter"].Direction = System.Data.ParameterDirection.Input;

                    // Direction must be set to Output before ExecuteNonQuery so that the
                    // procedure's result is copied back into Value, which is read after execution.
                    cmd.Parameters.AddWithValue("@mValue", MySql.Data.MySqlClient.MySqlDbType.UInt16);
                    cmd.Parameters["@mValue"].Direction = System.Data.ParameterDirection.Output;

                    cmd.ExecuteNonQuery();
                    counterDay = RybFerma.Utils.ObjToUInt16(cmd.Parameters["@mValue"].Value);
                }
            }
            catch 
            {
                return counterDay;
            }
            return counterDay;
        }
        //=========================================================
        public static string WriteToSQL_Valve(string ConnStrSQL, WaterValve valve, ushort value)
        {
            string command = "";
            string idWrite = "";
            string SlaveId = "";
            string RegisterWrite = "";
            string BitSeting = "0";
            string NumBit = "0";
            string ValueBit = "0";
            if (valve.IDWrite != -1)
            {
                idWrite = valve.IDWrite.ToString();
                SlaveId = valve.SlaveId.ToString();
                RegisterWrite = valve.RegisterWrite.ToString();
                if (valve.BitWrite>0)
                {
                    BitSeting = "1";
                    NumBit = valve.BitWrite.ToString();
                    ValueBit = (value==1?"1":"0");
                }
                
            }
            else if (valve.IDRead != -1)
            {
                idWrite = valve.IDRead.ToString();
                SlaveId = valve.SlaveId.ToString();
                RegisterWrite = valve.Register.ToString();
                if (valve.Bit > 0)
                {
                    BitSeting = "1";
                    NumBit = valve.Bit.ToString();
                    ValueBit = (value == 1 ? "1" : "0");
                }
            }
            // If neither id is set, nothing is queued and a configuration error is returned, as is
            // an insert failure; an empty string means the command row was inserted.
            if (idWrite != "")
            {
                // TypeData is always inserted as 1 and Value2 to Value4 as 0, so one 16-bit value
                // is sent. The Value column gets the full value even in bit mode.
                command = string.Format("INSERT INTO writedata (id,slaveId,Register,TypeData,Value,Value2,Value3,Value4,BitSeting,NumBit,ValueBit) VALUES ({0},{1},{2}, 1,{3}, 0, 0, 0, {4}, {5}, {6})",
                    idWrite, SlaveId, RegisterWrite, value, BitSeting, NumBit, ValueBit);
                try
            {
                using (MySql.Data.MySqlClient.MySqlConnection myConn = new MySql.Data.MySqlClient.MySqlConnection(ConnStrSQL))
                {
                    myConn.Open();
                    MySql.Data.MySqlClient.MySqlCommand myCmd = new MySql.Data.MySqlClient.MySqlCommand(command, myConn);
                    myCmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                return "Ошибка записи MySQL(WriteToSQL_Valve) :" + ex.Message;
            }
            }
            else
                return "Ошибка настройки устройства [" + valve.ID.ToString() + "]";
            return "";
        }
        //=========================================================
        public static string WriteToSQL_WriteData(string ConnStrSQL, SensorBaseClass sensor, ushort value)
        {
            string command = "";
            string idWrite = "";
            // The slave id is filled in before any id check, so it is the same whichever id ends
            // up chosen.
            string SlaveId = sensor.SlaveId.ToString();
            string RegisterWrite = "";
            string BitSeting = "0";
            string NumBit = "0";
            string ValueBit = "0";

            if (sensor.IDRead>=0)
            {
                idWrite = sensor.IDRead.ToString();
                RegisterWrite = sensor.Register.ToString();
                if (sensor.Bit != 0)
                {
                    BitSeting = "1";
                    NumBit = sensor.Bit.ToString();
                    ValueBit = ((value > 0) ? "1" : "0");
                }
            }
            // This block runs after the read block, so when both ids are set the write id, register
            // and write bit replace the read ones; with BitWrite 0 the whole value is written.
            if (sensor.IDWrite >= 0)
            {
                idWrite = sensor.IDWrite.ToString();
                RegisterWrite = sensor.RegisterWrite.ToString();
                if (sensor.BitWrite != 0)
                {
                    BitSeting = "1";
                    NumBit = sensor.BitWrite.ToString();
                    ValueBit = ((value > 0) ? "1" : "0");
                }
                else
                {
                    BitSeting = "0";
                    NumBit = "0";
                    ValueBit = "0";
                }
            }
            if (idWrite!= "")
            {
                // The spacing differs from the valve insert, but the columns and constants are the
                // same: TypeData 1 and zeros in Value2 to Value4.
                command = string.Format("INSERT INTO writedata (id,slaveId,Register,TypeData,Value,Value2,Value3,Value4,BitSeting,NumBit,ValueBit) VALUES ({0}, {1}, {2}, 1, {3}, 0, 0, 0, {4}, {5}, {6})",
                    idWrite, SlaveId, RegisterWrite, value, BitSeting, NumBit, ValueBit);
                try
                {
                    using (MySql.Data.MySqlClient.MySqlConnection myConn = new MySql.Data.MySqlClient.MySqlConnection(ConnStrSQL))
                    {
                        myConn.Open();
                        MySql.Data.MySqlClient.MySqlCommand myCmd = new MySql.Data.MySqlClient.MySqlCommand(command, myConn);
                        myCmd.ExecuteNonQuery();
                    }
                }
                catch (Exception ex)
                {
                    return "Ошибка записи MySQL(WriteToSQL_WriteData) :"+ex.Message;
                }
            }
            else
                return "Ошибка настройки устройства [" + sensor.ID.ToString() + "]";
            // An empty string tells the caller that the row was inserted.
            return "";
        }
        //=========================================================
    }
}
