/*
 * Reads and writes the working state of several farm processes kept in a MySQL database, for a
 * server that drives those processes. Setup runs in order: AppDir is set, then LoadSetting reads
 * the connection string and timer settings from a config file under it, and only after that can
 * the database methods work. Each reader opens its own connection, selects one fixed row by id
 * from a per-process table and copies non-null columns into a settings object. Writes go through
 * RybFermaMySQL.MySQLProcedure as CALL statements, and any text it returns is logged. The process
 * list is the one shared collection and has its own lock.
 */
using System;
using System.Collections.Generic;
using System.Text;
using RybFerma;
using RybFermaSensors;
using MySql.Data.MySqlClient;

namespace RybFermaProcessServer
{
    /// <summary>
    /// All state is static, so every caller in the process shares one connection string, one app
    /// folder and one process list; only the list has a lock, and the other values are plain fields
    /// set during startup.
    /// </summary>
    public static class WorkData
    {
        /// <summary>
        /// Filled by LoadSetting from the config key Debug; it stays false if that call never runs
        /// or throws before reaching it.
        /// </summary>
        static private bool _Debug = false;
        /// <summary>
        /// Base folder for the config file and both log files. Paths are formed by appending
        /// backslash-prefixed relative parts to it, so while it is null each path starts with the
        /// backslash alone.
        /// </summary>
        static private String _AppDir;
        /// <summary>
        /// Filled from the config key TimerIntervalPROCESS. Nothing here checks its range, so a
        /// zero or negative value is stored as given.
        /// </summary>
        static private int _TimerInterval;
        /// <summary>
        /// Connection string used by every query and CALL. Each method creates and disposes its own
        /// connection from it, so a change affects only calls that start afterwards.
        /// </summary>
        static private String _ConnStrSQL;
        /// <summary>
        /// Stays null until the first ListProcess call creates it. After that, ListProcess clears
        /// and refills this same list object and never replaces it.
        /// </summary>
        static private List<WorkProcess> _ListWorkProcess = null;
        /// <summary>
        /// The monitor that ListProcess holds while it rebuilds the list. Other code that reads or
        /// changes the list needs to lock this same object, or it can see the list half filled.
        /// </summary>
        private static object _Lock_listWorkProcess = new object();

        /// <summary>
        /// Returns its argument unchanged. The message writers pass text through it before
        /// escaping, so it changes nothing in what they send.
        /// </summary>
        private static String StrToUtf8(String val)
        {
            return val;
        }

        /// <summary>
        /// Null is returned as null rather than passed to MySqlHelper.EscapeString. Other text has
        /// its quote and backslash characters escaped, so it can be placed between quotes inside a
        /// CALL string built by hand.
        /// </summary>
        private static String EscapeSql(String val)
        {
            if (val == null)
                return val;
            return MySqlHelper.EscapeString(val);
        }

        /// <summary>
        /// The target file is separate from the one AddLogError writes, so routine messages and
        /// failures land in different files.
        /// </summary>
        public static void AddLog(String log)
        {
            Utils.AddLogFile(AppDir + "\\DataLog\\RybFermaService.log", log);
        }

        /// <summary>
        /// Every database failure caught in this class, and every non-empty result from
        /// MySQLProcedure, is written here. The entry is usually the method name, stack trace,
        /// source and message, separated by line breaks.
        /// </summary>
        public static void AddLogError(String log)
        {
            Utils.AddLogFile(AppDir + "\\DataLog\\Error_RybFermaProcessServer.log", log);
        }






        public static Boolean Debug
        {
            get { return _Debug; }
            set { _Debug = value; }
        }
        public static String AppDir
        {
            get { return _AppDir; }
            set { _AppDir = value; }
        }
        public static int TimerInterval
        {
            get { return _TimerInterval; }
            set { _TimerInterval = value; }
        }
        public static String ConnStrSQL
        {
            get { return _ConnStrSQL; }
            set { _ConnStrSQL = value; }
        }
        /// <summary>
        /// Exposes the list object itself, not a copy, so callers can enumerate or change it. Do
        /// either under Lock_ListWorkProcess, because ListProcess clears and refills the list under
        /// that lock.
        /// </summary>
        public static List<WorkProcess> ListWorkProcess
        {
            get { return _ListWorkProcess; }
            set { _ListWorkProcess = value; }

        }

        /// <summary>
        /// This property has a setter, but swapping the lock object while a thread holds the old
        /// one lets two threads be inside their lock blocks at once. If it is set at all, set it
        /// before any thread uses the list.
        /// </summary>
        public static object Lock_ListWorkProcess
        {
            get { return _Lock_listWorkProcess; }
            set { _Lock_listWorkProcess = value; }
        }


        /// <summary>
        /// Returns true only when all three settings were read and converted without an exception.
        /// On false, settings assigned before the failure keep their new values and the rest keep
        /// their previous ones.
        /// </summary>
        public static Boolean LoadSetting()
        {
            bool b = false;
            try
            {
                // If no connectionString is configured, the built-in default is used. Every
                // database method reads ConnStrSQL, so LoadSetting must run before any of them.
                ConnStrSQL = Utils.ObjToStr(ConfigReadValue("connectionString"), "Server=localhost;port=3306;database=RybFerma;user id=root;password=PASSWORD_PLACEHOLDER;persistsecurityinfo=True;SslMode=none");
                // The second argument of each Utils conversion is the fallback: 1000 for the
                // interval and false for Debug. A read error in ConfigReadValue reaches these
                // calls as empty text.
                TimerInterval = Utils.ObjToInt(ConfigReadValue("TimerIntervalPROCESS"), 1000);
                Debug = Utils.ObjToBoolean(ConfigReadValue("Debug"), false);
                // Set last, so b stays false when any of the three conversions throws.
                b = true;
            }
            catch (Exception e)
            {
                // ConfigReadValue swallows its own exceptions, so anything caught here was thrown
                // by one of the Utils conversions. It is logged and false is returned; nothing is
                // rethrown.
                AddLogError("LoadSetting:\r\n" + e.StackTrace + "\r\n" + e.Source + "\r\n" + e.Message);
            }
            return b;
        }

        /// <summary>
        /// Wraps ConfigSettings.ReadSetting for the single config file RybFerma.config and turns
        /// any exception into a plain value.
        /// </summary>
        private static String ConfigReadValue(String NameParam)
        {
            try
            {
                // The file is looked up under AppDir, so AppDir must be set before LoadSetting is
                // called.
                return ConfigSettings.ReadSetting(AppDir + "\\RybFerma.config", NameParam);
            }
            catch
            {
                // Any failure, such as a missing or unreadable file, becomes empty text, so the
                // caller cannot tell a failed read from a stored empty value.
                return "";
            }
        }
        /// <summary>
        /// Rebuilds the shared list from every row of workprocess and holds Lock_ListWorkProcess
        /// the whole time. Unlike the other readers it has no catch, so a database error propagates
        /// to the caller.
        /// </summary>
        public static void ListProcess()
        {
            lock (Lock_ListWorkProcess)
            {
                // The list is created on first use only. Later calls reuse the same object, so
                // references that callers already hold stay valid.
                if (ListWorkProcess == null)
                {
                    ListWorkProcess = new List<WorkProcess>();
                }
                // The list is cleared before the connection opens. If opening or reading throws,
                // the list is left empty or holds only the rows added before the failure.
                ListWorkProcess.Clear();
                // The connection is opened, queried and closed inside the lock, so a slow database
                // keeps other threads waiting on Lock_ListWorkProcess for the whole query.
                using (MySqlConnection con = new MySqlConnection(ConnStrSQL))
                {
                    con.Open();
                    using (MySqlCommand cmd = new MySqlCommand("SELECT id, SostProcess FROM workprocess", con))
                    {
                        using (MySqlDataReader rdr = cmd.ExecuteReader())
                        {
                            while (rdr.Read())
                            {
                                WorkProcess workProcess = new WorkProcess();
                                // Column 0 is id and column 1 is SostProcess, matching the select
                                // order. A NULL in either leaves that property at the value a new
                                // WorkProcess starts with, and the row is still added.
                                if (!Utils.ObjDbNull(rdr.GetValue(0))) workProcess.Id = rdr.GetInt32(0);
                                if (!Utils.ObjDbNull(rdr.GetValue(1))) workProcess.SostProcess = rdr.GetInt32(1);
                                ListWorkProcess.Add(workProcess);
                            }
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Maps DBNull to a null DateTime?. Any other value is unboxed with a cast, which throws
        /// InvalidCastException unless the boxed value is a DateTime.
        /// </summary>
        private static DateTime? CheckDateTimeDBNull(object dateTime)
        {
            if (dateTime == DBNull.Value)
                return null;
            return (DateTime)dateTime;
        }

        /// <summary>
        /// Returns SostProcess for one process id, or -1 when the id has no row, the column is NULL
        /// or the query fails. A stored -1 therefore looks the same as any of those cases.
        /// </summary>
        public static int GetProcess(int id)
        {
            int ret = -1;
            try
            {
                using (MySqlConnection con = new MySqlConnection(ConnStrSQL))
                {
                    con.Open();
                    String sql = String.Format("SELECT SostProcess FROM workprocess WHERE id={0}",id);
                    using (MySqlCommand cmd = new MySqlCommand(sql, con))
                    {
                        using (MySqlDataReader rdr = cmd.ExecuteReader())
                        {
                            // If several rows share the id, each one overwrites ret, so the last
                            // row read wins.
                            while (rdr.Read())
                            {
                                if (!Utils.ObjDbNull(rdr.GetValue(0))) ret = rdr.GetInt32(0);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // After logging, this returns the -1 default, or a value read before the failure.
                // The return here and the one after the try give the same result.
                AddLogError("GetProcess:\r\n" + e.StackTrace + "\r\n" + e.Source + "\r\n" + e.Message);
                return ret;
            }
            return ret;
        }



        /// <summary>
        /// Nothing here catches exceptions, so any that MySQLProcedure lets out reach the caller.
        /// </summary>
        public static void ProcessStart(int id)
        {
            String rett = RybFermaMySQL.MySQLProcedure(ConnStrSQL,"CALL ProcessStart("+id.ToString()+");");
            // The helper reports a problem as returned text. Empty text means there is nothing to
            // log; any other text goes to the error log unchanged, without the method name.
            if (rett != "")
            {
                AddLogError(rett);
            }
        }
        /// <summary>
        /// Same pattern as ProcessStart, with the stored procedure ProcessStop.
        /// </summary>
        public static void ProcessStop(int id)
        {
            String rett = RybFermaMySQL.MySQLProcedure(ConnStrSQL, "CALL ProcessStop(" + id.ToString() + ");");
            if (rett != "")
            {
                AddLogError(rett);
            }
        }
        /// <summary>
        /// Same pattern, calling ProcessCurrent with only the id.
        /// </summary>
        public static void ProcessCurrent(int id)
        {
            String rett = RybFermaMySQL.MySQLProcedure(ConnStrSQL, "CALL ProcessCurrent(" + id.ToString() + ");");
            if (rett != "")
            {
                AddLogError(rett);
            }
        }








        /*
        Процесс Инкубации === Начало ===
        */

        //Получить настройки работы процесса Инкубация
        public static WorkCycleIncub GetProcessIncubWork()
        {
            // The object is built before the query so the reader loop can fill it field by field.
            // Fields whose columns are NULL keep the values a new WorkCycleIncub starts with.
            WorkCycleIncub workCycleIncub = new WorkCycleIncub();

            // Tracks whether a row with id 4 was found; without it, a missing row would return an
            // all-default object instead of null.
            Boolean Read = false;
            try
            {
                using (MySqlConnection con = new MySqlConnection(ConnStrSQL))
                {
                    con.Open();
                    // Reads the single incubation settings row with id 4. The 18 columns are read
                    // by ordinal below, so inserting or reordering a column here shifts every
                    // field after it.
                    using (MySqlCommand cmd = new MySqlCommand("SELECT Cycle1_Time1,Cycle1_Time2,Cycle1_Time3,Cycle2_Time,Cycle2_Wait,Cycle2_NasosOn,Cycle3_Time,Cycle3_Wait,Cycle3_NasosOn,Cycle4_Time,Cycle4_Wait,Cycle4_NasosOn,workCycle1_Time1,workCycle1_Time2,workCycle1_Time3,workCycle2_Time,workCycle3_Time,workCycle4_Time FROM processincub WHERE id=4", con))
                    {
                        using (MySqlDataReader rdr = cmd.ExecuteReader())
                        {
                            // One row is expected. If more come back, each overwrites the fields
                            // and the last one wins.
                            while (rdr.Read())
                            {
                                if (!Utils.ObjDbNull(rdr.GetValue(0))) workCycleIncub.Cycle1_Time1 = rdr.GetInt32(0);
                                if (!Utils.ObjDbNull(rdr.GetValue(1))) workCycleIncub.Cycle1_Time2 = rdr.GetInt32(1);
                                if (!Utils.ObjDbNull(rdr.GetValue(2))) workCycleIncub.Cycle1_Time3 = rdr.GetInt32(2);
                                if (!Utils.ObjDbNull(rdr.GetValue(3))) workCycleIncub.Cycle2_Time = rdr.GetInt32(3);
                                if (!Utils.ObjDbNull(rdr.GetValue(4))) workCycleIncub.Cycle2_Wait = rdr.GetInt32(4);
                                if (!Utils.ObjDbNull(rdr.GetValue(5))) workCycleIncub.Cycle2_NasosOn = rdr.GetInt32(5);
                                if (!Utils.ObjDbNull(rdr.GetValue(6))) workCycleIncub.Cycle3_Time = rdr.GetInt32(6);
                                if (!Utils.ObjDbNull(rdr.GetValue(7))) workCycleIncub.Cycle3_Wait = rdr.GetInt32(7);
                                if (!Utils.ObjDbNull(rdr.GetValue(8))) workCycleIncub.Cycle3_NasosOn = rdr.GetInt32(8);
                                if (!Utils.ObjDbNull(rdr.GetValue(9))) workCycleIncub.Cycle4_Time = rdr.GetInt32(9);
                                if (!Utils.ObjDbNull(rdr.GetValue(10))) workCycleIncub.Cycle4_Wait = rdr.GetInt32(10);
                                if (!Utils.ObjDbNull(rdr.GetValue(11))) workCycleIncub.Cycle4_NasosOn = rdr.GetInt32(11);
                                if (!Utils.ObjDbNull(rdr.GetValue(12))) workCycleIncub.workCycle1_Time1 = rdr.GetInt32(12);
                                if (!Utils.ObjDbNull(rdr.GetValue(13))) workCycleIncub.workCycle1_Time2 = rdr.GetInt32(13);
                                if (!Utils.ObjDbNull(rdr.GetValue(14))) workCycleIncub.workCycle1_Time3 = rdr.GetInt32(14);
                                if (!Utils.ObjDbNull(rdr.GetValue(15))) workCycleIncub.workCycle2_Time = rdr.GetInt32(15);
                                if (!Utils.ObjDbNull(rdr.GetValue(16))) workCycleIncub.workCycle3_Time = rdr.GetInt32(16);
                                if (!Utils.ObjDbNull(rdr.GetValue(17))) workCycleIncub.workCycle4_Time = rdr.GetInt32(17);
                                // Set once per row, so Read becomes true after the first row even
                                // if every column in it was NULL.
                                Read = true;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                AddLogError("GetProcessIncubWork:\r\n" + e.StackTrace + "\r\n" + e.Source + "\r\n" + e.Message);
                // A failure returns null, the same as a missing row, and any partly filled object
                // is dropped. Callers have to null-check the result before using it.
                return null;
            }
            if (Read)
                return workCycleIncub;
            else
                return null;
        }


        //Запуск работы процесса Инкубация
        public static void ProcessIncubWorkStart(int id, WorkCycleIncub CycleWork)
        {
            // Sends id plus the 18 settings to ProcessIncubStart in the same order as the select
            // in GetProcessIncubWork. The placeholders run from {0} to {18}, so the format string
            // and the argument list must grow together, or String.Format throws FormatException. A
            // null CycleWork throws NullReferenceException before any call is made.
            String rett = RybFermaMySQL.MySQLProcedure(ConnStrSQL,
                String.Format("CALL ProcessIncubStart({0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11},{12},{13},{14},{15},{16},{17},{18});",
                      id,
                CycleWork.Cycle1_Time1,
                CycleWork.Cycle1_Time2,
                CycleWork.Cycle1_Time3,
                CycleWork.Cycle2_Time,
                CycleWork.Cycle2_Wait,
                CycleWork.Cycle2_NasosOn,
                CycleWork.Cycle3_Time,
                CycleWork.Cycle3_Wait,
                CycleWork.Cycle3_NasosOn,
                CycleWork.Cycle4_Time,
                CycleWork.Cycle4_Wait,
                CycleWork.Cycle4_NasosOn,
                CycleWork.workCycle1_Time1,
                CycleWork.workCycle1_Time2,
                CycleWork.workCycle1_Time3,
                CycleWork.workCycle2_Time,
                CycleWork.workCycle3_Time,
                CycleWork.workCycle4_Time
                )
                );
            if (rett != "")
            {
                AddLogError(rett);
            }
        }

        //Остановка процесса Инкубация
        public static void ProcessIncubWorkStop(int id)
        {
            String rett = RybFermaMySQL.MySQLProcedure(ConnStrSQL,
                String.Format("CALL ProcessIncubStop({0});", id));
            if (rett != "")
            {
                AddLogError(rett);
            }
        }

        //Обновить время процесса Инкубация
        public static void ProcessIncubWorkCurrent(int id,int mType, int CycleTime)
        {
            // A CycleTime below zero skips the call entirely, so -1 means no update; zero is still
            // sent. Example: (1, 2, 0) sends CALL ProcessIncubCurrent(1,2,0), while (1, 2, -1)
            // sends nothing. mType goes through with no check.
            if (CycleTime > -1)
            {
                String rett = RybFermaMySQL.MySQLProcedure(ConnStrSQL,
                    String.Format("CALL ProcessIncubCurrent({0},{1},{2});",
                    id, mType, CycleTime));
                if (rett != "")
                {
                    AddLogError(rett);
                }
            }
        }

        //Обновить сообщение об ошибке при ошибки процесса Инкубация
        public static void ProcessIncubMessageErr(int id, string CycleWorkMess)
        {
            // Only empty text is filtered out here. A null message passes the check; EscapeSql
            // returns null and String.Format prints null as nothing, so the procedure receives an
            // empty string. ProcessSpawningMessageErr differs: it skips null and sends empty text.
            if (CycleWorkMess != "")
            {
                // The message sits between double quotes in the CALL text. Escaping it after
                // StrToUtf8 keeps a quote inside the message from ending that literal early.
                String rett = RybFermaMySQL.MySQLProcedure(ConnStrSQL,
                    String.Format("CALL ProcessIncubMessErr({0},\"{1}\");",
                    id, EscapeSql(StrToUtf8(CycleWorkMess))));
                if (rett != "")
                {
                    AddLogError(rett);
                }

            }
        }

        //Обновить сообщение ожидания для процесса Инкубация
        public static void ProcessIncubMessageWait(int id, int timeWait, string CycleWorkMess)
        {
            // An empty string is sent too: it clears the message on the operator's screen. null
            // sends nothing. timeWait is sent as given, with no range check here.
            if (CycleWorkMess != null)
            {
                // Uses the same quoting as ProcessIncubMessageErr: double quotes around text
                // escaped by EscapeSql, with id and timeWait inserted as plain integers.
                String rett = RybFermaMySQL.MySQLProcedure(ConnStrSQL,
                    String.Format("CALL ProcessIncubMessWait({0},{1},\"{2}\");",
                    id, timeWait, EscapeSql(StrToUtf8(CycleWorkMess))));
                if (rett != "")
                {
                    AddLogError(rett);
                }
                
            }

        }

        //Получить сообщение ожидания влючения насоса для процесса Инкубация
        public static string GetProcessIncubMessageWait()
        {
            // Starts as empty text and is returned unchanged when no row with id 4 exists, when
            // Cycle_MessageWait is NULL, or on an error. Callers see no difference among these
            // cases.
            string rett = "";
            try
            {
                using (MySqlConnection con = new MySqlConnection(ConnStrSQL))
                {
                    con.Open();
                    using (MySqlCommand cmd = new MySqlCommand("SELECT Cycle_MessageWait FROM processincub WHERE id=4", con))
                    {
                        using (MySqlDataReader rdr = cmd.ExecuteReader())
                        {
                            while (rdr.Read())
                            {
                                if (!Utils.ObjDbNull(rdr.GetValue(0))) rett = rdr.GetString(0);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                AddLogError("GetProcessIncubMessageWait:\r\n" + e.StackTrace + "\r\n" + e.Source + "\r\n" + e.Message);
                return "";
            }
            return rett;

        }
        






        /*
        Процесс Инкубация === Конец ===
        */


        /*
        Процесс Нерест === Начало ===
        */

        //Получить настройки работы процесса Нерест
        public static WorkCycleSpawning GetProcessSpawningWork()
        {
            // The spawning counterpart of GetProcessIncubWork, reading row id 5 of
            // processspawning. It returns null on a failure or a missing row, and NULL columns
            // leave the WorkCycleSpawning defaults.
            WorkCycleSpawning workCycleSpawning = new WorkCycleSpawning();

            Boolean Read = false;
            try
            {
                using (MySqlConnection con = new MySqlConnection(ConnStrSQL))
                {
                    con.Open();
                    // Reads 17 columns at ordinals 0 to 16. The mapping differs from incubation:
                    // every cycle here has Time, Wait and NasosOn, and workCycle0_Time sits at
                    // ordinal 12.
                    using (MySqlCommand cmd = new MySqlCommand("SELECT Cycle1_Time,Cycle1_Wait,Cycle1_NasosOn,Cycle2_Time,Cycle2_Wait,Cycle2_NasosOn,Cycle3_Time,Cycle3_Wait,Cycle3_NasosOn,Cycle4_Time,Cycle4_Wait,Cycle4_NasosOn,workCycle0_Time,workCycle1_Time,workCycle2_Time,workCycle3_Time,workCycle4_Time FROM processspawning WHERE id=5", con))
                    {
                        using (MySqlDataReader rdr = cmd.ExecuteReader())
                        {
                            while (rdr.Read())
                            {
                                if (!Utils.ObjDbNull(rdr.GetValue(0))) workCycleSpawning.Cycle1_Time = rdr.GetInt32(0);
                                if (!Utils.ObjDbNull(rdr.GetValue(1))) workCycleSpawning.Cycle1_Wait = rdr.GetInt32(1);
                                if (!Utils.ObjDbNull(rdr.GetValue(2))) workCycleSpawning.Cycle1_NasosOn = rdr.GetInt32(2);
                                if (!Utils.ObjDbNull(rdr.GetValue(3))) workCycleSpawning.Cycle2_Time = rdr.GetInt32(3);
                                if (!Utils.ObjDbNull(rdr.GetValue(4))) workCycleSpawning.Cycle2_Wait = rdr.GetInt32(4);
                                if (!Utils.ObjDbNull(rdr.GetValue(5))) workCycleSpawning.Cycle2_NasosOn = rdr.GetInt32(5);
                                if (!Utils.ObjDbNull(rdr.GetValue(6))) workCycleSpawning.Cycle3_Time = rdr.GetInt32(6);
                                if (!Utils.ObjDbNull(rdr.GetValue(7))) workCycleSpawning.Cycle3_Wait = rdr.GetInt32(7);
                                if (!Utils.ObjDbNull(rdr.GetValue(8))) workCycleSpawning.Cycle3_NasosOn = rdr.GetInt32(8);
                                if (!Utils.ObjDbNull(rdr.GetValue(9))) workCycleSpawning.Cycle4_Time = rdr.GetInt32(9);
                                if (!Utils.ObjDbNull(rdr.GetValue(10))) workCycleSpawning.Cycle4_Wait = rdr.GetInt32(10);
                                if (!Utils.ObjDbNull(rdr.GetValue(11))) workCycleSpawning.Cycle4_NasosOn = rdr.GetInt32(11);
                                if (!Utils.ObjDbNull(rdr.GetValue(12))) workCycleSpawning.workCycle0_Time = rdr.GetInt32(12);
                                if (!Utils.ObjDbNull(rdr.GetValue(13))) workCycleSpawning.workCycle1_Time = rdr.GetInt32(13);
                                if (!Utils.ObjDbNull(rdr.GetValue(14))) workCycleSpawning.workCycle2_Time = rdr.GetInt32(14);
                                if (!Utils.ObjDbNull(rdr.GetValue(15))) workCycleSpawning.workCycle3_Time = rdr.GetInt32(15);
                                if (!Utils.ObjDbNull(rdr.GetValue(16))) workCycleSpawning.workCycle4_Time = rdr.GetInt32(16);
                                
                                Read = true;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Returns null, as a missing row does, so a partly filled object is never handed
                // out.
                AddLogError("GetProcessSpawningWork:\r\n" + e.StackTrace + "\r\n" + e.Source + "\r\n" + e.Message);
                return null;
            }

            if (Read)
                return workCycleSpawning;
            else
                return null;
        }


        //Запуск работы процесса Нерест 
        public static void ProcessSpawningWorkStart(int id, WorkCycleSpawning CycleWork)
        {
            // Eighteen placeholders: id at {0}, then the 17 settings in the select order of
            // GetProcessSpawningWork. The argument list and the placeholders must stay in step.
            String rett = RybFermaMySQL.MySQLProcedure(ConnStrSQL,
                String.Format("CALL ProcessSpawningStart({0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11},{12},{13},{14},{15},{16},{17});",
                    id,
                CycleWork.Cycle1_Time,
                CycleWork.Cycle1_Wait,
                CycleWork.Cycle1_NasosOn,
                CycleWork.Cycle2_Time,
                CycleWork.Cycle2_Wait,
                CycleWork.Cycle2_NasosOn,
                CycleWork.Cycle3_Time,
                CycleWork.Cycle3_Wait,
                CycleWork.Cycle3_NasosOn,
                CycleWork.Cycle4_Time,
                CycleWork.Cycle4_Wait,
                CycleWork.Cycle4_NasosOn,
                CycleWork.workCycle0_Time,
                CycleWork.workCycle1_Time,
                CycleWork.workCycle2_Time,
                CycleWork.workCycle3_Time,
                CycleWork.workCycle4_Time
                )
                );
            if (rett != "")
            {
                AddLogError(rett);
            }
        }

        //Обновить время процесса Нерест
        public static void ProcessSpawningWorkCurrent(int id, int mType, int CycleTime)
        {
            // Same rule as the incubation version: a negative CycleTime sends nothing, and zero or
            // more is sent along with id and mType.
            if (CycleTime > -1)
            {
                String rett = RybFermaMySQL.MySQLProcedure(ConnStrSQL,
                    String.Format("CALL ProcessSpawningCurrent({0},{1},{2});",id,mType, CycleTime));
                if (rett != "")
                {
                    AddLogError(rett);
                }

            }
        }


        //Остановка процесса Нерест
        public static void ProcessSpawningWorkStop(int id)
        {
            String rett = RybFermaMySQL.MySQLProcedure(ConnStrSQL,
                String.Format("CALL ProcessSpawningStop({0});", id));
            if (rett != "")
            {
                AddLogError(rett);
            }
        }



        //Обновить сообщение об ошибке при ошибки процесса Нерест
        public static void ProcessSpawningMessageErr(int id, string CycleWorkMess)
        {
            // Unlike ProcessIncubMessageErr, this checks for null rather than empty text. An empty
            // message is sent and reaches the procedure as "", while null sends nothing.
            if (CycleWorkMess != null)
            {
                String rett = RybFermaMySQL.MySQLProcedure(ConnStrSQL,
                    String.Format("CALL ProcessSpawningMessErr({0},\"{1}\");",id, EscapeSql(StrToUtf8(CycleWorkMess))));
                if (rett != "")
                {
                    AddLogError(rett);
                }
            }
        }

        //Обновить сообщение ожидания для процесса Нерест
        public static void ProcessSpawningMessageWait(int id, int timeWait, string CycleWorkMess)
        {
            // Same check as ProcessIncubMessageWait: null skips the call and empty text is sent.
            if (CycleWorkMess != null)
            {
                String rett = RybFermaMySQL.MySQLProcedure(ConnStrSQL,
                    String.Format("CALL ProcessSpawningMessWait({0},{1},\"{2}\");",id,timeWait, EscapeSql(StrToUtf8(CycleWorkMess))));
                if (rett != "")
                {
                    AddLogError(rett);
                }
            }

        }

        //Получить сообщение ожидания влючения насоса для процесса Нерест
        public static string GetProcessSpawningMessageWait()
        {
            // Reads Cycle_MessageWait from spawning row id 5. Empty text stands for a missing row,
            // a NULL value and a failure alike.
            string rett = "";
            try
            {
                using (MySqlConnection con = new MySqlConnection(ConnStrSQL))
                {
                    con.Open();
                    using (MySqlCommand cmd = new MySqlCommand("SELECT Cycle_MessageWait FROM processspawning WHERE id=5", con))
                    {
                        using (MySqlDataReader rdr = cmd.ExecuteReader())
                        {
                            while (rdr.Read())
                            {
                                if (!Utils.ObjDbNull(rdr.GetValue(0))) rett = rdr.GetString(0);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                AddLogError("GetProcessSpawningMessageWait:\r\n" + e.StackTrace + "\r\n" + e.Source + "\r\n" + e.Message);
                return "";
            }
            return rett;

        }


        /*
        Процесс Нерест === Конец ===
        */


        /*
        Процесс Контент === Начало ===
        */

        //Получить настройки работы процесса Контент
        public static WorkContent GetProcessContentWork()
        {
            // Unlike the incubation and spawning readers, this never returns null. A missing row
            // id 7 or a failure returns a WorkContent holding only the defaults plus whatever was
            // read before the error.
            WorkContent workContent = new WorkContent();

            try
            {
                using (MySqlConnection con = new MySqlConnection(ConnStrSQL))
                {
                    con.Open();
                    // Reads 27 columns at ordinals 0 to 26. ColKormSutki and AllColKorm are read
                    // as decimals and every other column as Int32, so changing a column's type in
                    // the table needs the matching Get call changed here.
                    String sql = "SELECT Time_NG3,Time_NGV_BFP,RybMassa,NormKormProc,KratKorm,ColKormSutki,AllColKorm,TimeKorm1,TimeKorm2,TimeKorm3,TimeKorm4,PerionOnKran,TimeOnKran1,TimeOnKran2,TimeOnKran3,TimeOnKran4,TimeOnKran5,TimeOnNasosWater,TimeOnNasosKran,TimeOnNasos1,TimeOnNasos2,TimeOnNasos3,TimeOnNasos4,TimeOnNasos5,ColWaterSutki,ColWaterOnePeriod,UrovWaterSliv FROM processcontent WHERE id=7";
                    using (MySqlCommand cmd = new MySqlCommand(sql, con))
                    {
                        using (MySqlDataReader rdr = cmd.ExecuteReader())
                        {
                            while (rdr.Read())
                            {
                                if (!Utils.ObjDbNull(rdr.GetValue(0))) workContent.Time_NG3 = rdr.GetInt32(0);
                                if (!Utils.ObjDbNull(rdr.GetValue(1))) workContent.Time_NGV_BFP = rdr.GetInt32(1);
                                if (!Utils.ObjDbNull(rdr.GetValue(2))) workContent.RybMassa = rdr.GetInt32(2);
                                if (!Utils.ObjDbNull(rdr.GetValue(3))) workContent.NormKormProc = rdr.GetInt32(3);
                                if (!Utils.ObjDbNull(rdr.GetValue(4))) workContent.KratKorm = rdr.GetInt32(4);
                                // If one of these Get calls throws partway through the row, the
                                // fields before it are already set and the rest keep their
                                // defaults. That mixed object is what the catch returns.
                                if (!Utils.ObjDbNull(rdr.GetValue(5))) workContent.ColKormSutki = rdr.GetDecimal(5);
                                if (!Utils.ObjDbNull(rdr.GetValue(6))) workContent.AllColKorm = rdr.GetDecimal(6);
                                if (!Utils.ObjDbNull(rdr.GetValue(7))) workContent.TimeKorm1 = rdr.GetInt32(7);
                                if (!Utils.ObjDbNull(rdr.GetValue(8))) workContent.TimeKorm2 = rdr.GetInt32(8);
                                if (!Utils.ObjDbNull(rdr.GetValue(9))) workContent.TimeKorm3 = rdr.GetInt32(9);
                                if (!Utils.ObjDbNull(rdr.GetValue(10))) workContent.TimeKorm4 = rdr.GetInt32(10);
                                if (!Utils.ObjDbNull(rdr.GetValue(11))) workContent.PerionOnKran = rdr.GetInt32(11);
                                if (!Utils.ObjDbNull(rdr.GetValue(12))) workContent.TimeOnKran1 = rdr.GetInt32(12);
                                if (!Utils.ObjDbNull(rdr.GetValue(13))) workContent.TimeOnKran2 = rdr.GetInt32(13);
                                if (!Utils.ObjDbNull(rdr.GetValue(14))) workContent.TimeOnKran3 = rdr.GetInt32(14);
                                if (!Utils.ObjDbNull(rdr.GetValue(15))) workContent.TimeOnKran4 = rdr.GetInt32(15);
                                if (!Utils.ObjDbNull(rdr.GetValue(16))) workContent.TimeOnKran5 = rdr.GetInt32(16);
                                if (!Utils.ObjDbNull(rdr.GetValue(17))) workContent.TimeOnNasosWater = rdr.GetInt32(17);
                                if (!Utils.ObjDbNull(rdr.GetValue(18))) workContent.TimeOnNasosKran = rdr.GetInt32(18);
                                if (!Utils.ObjDbNull(rdr.GetValue(19))) workContent.TimeOnNasos1 = rdr.GetInt32(19);
                                if (!Utils.ObjDbNull(rdr.GetValue(20))) workContent.TimeOnNasos2 = rdr.GetInt32(20);
                                if (!Utils.ObjDbNull(rdr.GetValue(21))) workContent.TimeOnNasos3 = rdr.GetInt32(21);
                                if (!Utils.ObjDbNull(rdr.GetValue(22))) workContent.TimeOnNasos4 = rdr.GetInt32(22);
                                if (!Utils.ObjDbNull(rdr.GetValue(23))) workContent.TimeOnNasos5 = rdr.GetInt32(23);
                                if (!Utils.ObjDbNull(rdr.GetValue(24))) workContent.ColWaterSutki = rdr.GetInt32(24);
                                if (!Utils.ObjDbNull(rdr.GetValue(25))) workContent.ColWaterOnePeriod = rdr.GetInt32(25);
                                if (!Utils.ObjDbNull(rdr.GetValue(26))) workContent.UrovWaterSliv = rdr.GetInt32(26);

                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                AddLogError("GetProcessContentWork:\r\n" + e.StackTrace + "\r\n" + e.Source + "\r\n" + e.Message);
                // Logs and returns the same object the normal path returns; the two returns differ
                // only in that the error was logged.
                return workContent;
            }
            return workContent;
        }

        //Получить только настройки таймеров для процесса Контент
        public static WorkContentProcess GetProcessContentWorkProcess()
        {
            // Never returns null: a missing row or an error gives back defaults plus any fields
            // read before the failure.
            WorkContentProcess workContentProcess = new WorkContentProcess();

            try
            {
                using (MySqlConnection con = new MySqlConnection(ConnStrSQL))
                {
                    con.Open();
                    // Reads 13 timer and level columns of the same row id 7 into the smaller
                    // WorkContentProcess. Ordinals count only within this select, so TimeOnKran1
                    // is ordinal 2 here and 12 in GetProcessContentWork.
                    String sql = "SELECT Time_NG3,Time_NGV_BFP,TimeOnKran1,TimeOnKran2,TimeOnKran3,TimeOnKran4,TimeOnKran5,TimeOnNasos1,TimeOnNasos2,TimeOnNasos3,TimeOnNasos4,TimeOnNasos5,UrovWaterSliv FROM processcontent WHERE id=7";
                    using (MySqlCommand cmd = new MySqlCommand(sql, con))
                    {
                        using (MySqlDataReader rdr = cmd.ExecuteReader())
                        {
                            while (rdr.Read())
                            {
                                if (!Utils.ObjDbNull(rdr.GetValue(0))) workContentProcess.Time_NG3 = rdr.GetInt32(0);
                                if (!Utils.ObjDbNull(rdr.GetValue(1))) workContentProcess.Time_NGV_BFP = rdr.GetInt32(1);
                                if (!Utils.ObjDbNull(rdr.GetValue(2))) workContentProcess.TimeOnKran1 = rdr.GetInt32(2);
                                if (!Utils.ObjDbNull(rdr.GetValue(3))) workContentProcess.TimeOnKran2 = rdr.GetInt32(3);
                                if (!Utils.ObjDbNull(rdr.GetValue(4))) workContentProcess.TimeOnKran3 = rdr.GetInt32(4);
                                if (!Utils.ObjDbNull(rdr.GetValue(5))) workContentProcess.TimeOnKran4 = rdr.GetInt32(5);
                                if (!Utils.ObjDbNull(rdr.GetValue(6))) workContentProcess.TimeOnKran5 = rdr.GetInt32(6);
                                if (!Utils.ObjDbNull(rdr.GetValue(7))) workContentProcess.TimeOnNasos1 = rdr.GetInt32(7);
                                if (!Utils.ObjDbNull(rdr.GetValue(8))) workContentProcess.TimeOnNasos2 = rdr.GetInt32(8);
                                if (!Utils.ObjDbNull(rdr.GetValue(9))) workContentProcess.TimeOnNasos3 = rdr.GetInt32(9);
                                if (!Utils.ObjDbNull(rdr.GetValue(10))) workContentProcess.TimeOnNasos4 = rdr.GetInt32(10);
                                if (!Utils.ObjDbNull(rdr.GetValue(11))) workContentProcess.TimeOnNasos5 = rdr.GetInt32(11);
                                if (!Utils.ObjDbNull(rdr.GetValue(12))) workContentProcess.UrovWaterSliv = rdr.GetInt32(12);

                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                AddLogError("GetProcessContentWorkProcess:\r\n" + e.StackTrace + "\r\n" + e.Source + "\r\n" + e.Message);
                return workContentProcess;
            }
            return workContentProcess;
        }


        //Остановка процесса Контент
        public static void ProcessContentStop(int id)
        {
            String rett = RybFermaMySQL.MySQLProcedure(ConnStrSQL, "CALL ProcessContentStop(" + id.ToString() + ");");
            if (rett != "")
            {
                AddLogError(rett);
            }
        }


        /*
Процесс Контент === Окончание ===
*/

        /*
        Процесс Продукция === Начало ===
        */

        /*
        Общие Настройки процесса Продукция === Начало ===
        */

        //Записать настройки Общие Настройки
        public static void ProcessProductSetting(int id, String NameField, int val)
        {
            // NameField goes in single quotes after EscapeSql, while id and val are inserted as
            // integers. A null NameField becomes '' through string concatenation.
            String rett = RybFermaMySQL.MySQLProcedure(ConnStrSQL,
                "CALL ProcessProductSetting(" +id.ToString() + ", '" + EscapeSql(NameField) + "', " + val.ToString() + ");");
            if (rett != "")
            {
                AddLogError(rett);
            }
        }

        //Получить настройки Общие Настройки
        public static int ProcessProductGetting(int id, string NameField)
        {
            // rett is assigned only as the last step inside the try, so any failure returns 0,
            // which cannot be told apart from a stored zero.
            int rett = 0;
            try
            {
                using (MySqlConnection Conn = new MySqlConnection(ConnStrSQL))
                {
                    Conn.Open();
                    // The stored procedure is named with its schema prefix and
                    // CommandType.StoredProcedure. The connector binds @mID and @mName as inputs
                    // and fills @mValue, which is read back after ExecuteNonQuery.
                    MySqlCommand rybferma = new MySqlCommand("rybferma.ProcessProductGetting", Conn);
                    rybferma.CommandType = System.Data.CommandType.StoredProcedure;
                    rybferma.Parameters.AddWithValue("@mID", id);
                    rybferma.Parameters["@mID"].Direction = System.Data.ParameterDirection.Input;
                    rybferma.Parameters.AddWithValue("@mName", NameField);
                    rybferma.Parameters["@mName"].Direction = System.Data.ParameterDirection.Input;
                    rybferma.Parameters.AddWithValue("@mValue", MySqlDbType.Int32);
                    rybferma.Parameters["@mValue"].Direction = System.Data.ParameterDirection.Output;
                    rybferma.ExecuteNonQuery();
                    // The output value is read from the parameter after execution and converted
                    // with Utils.ObjToInt.
                    rett = Utils.ObjToInt(rybferma.Parameters["@mValue"].Value);
                }
            }
            catch (Exception e)
            {
                AddLogError("ProcessProductGetting:\r\n" + e.StackTrace + "\r\n" + e.Source + "\r\n" + e.Message);
            }
            return rett;
        }

        /*
        Общие Настройки процесса Продукция === Конец ===
        */

        /*
        Настройки работы процесса Продукция === Начало ===
        */


        //Получить настройки работы процесса Продукция
        public static WorkProduct GetProcessProductWork()
        {
            // Reads the full production settings row id 8, 83 columns at ordinals 0 to 82. It
            // never returns null: a missing row or a failure gives defaults plus anything read
            // before the error.
            WorkProduct workProduct = new WorkProduct();

            try
            {
                using (MySqlConnection con = new MySqlConnection(ConnStrSQL))
                {
                    con.Open();
                    // Each piece of the SQL ends with "\r\n". The break after Liter24 is the only
                    // whitespace before FROM; dropping it would join the two into one token and
                    // break the query.
                    String sql = "SELECT Time_NG1,Time_NG2,Time_NG4,Time_NG5,Time_NGV_PE_EPV,NGV_PE_EPV_Type,Time_NGV_EPV,Button_NGV_PE_EPV,Button_NG5,RybMassa1,RybMassa2,RybMassa3,RybMassa4,RybMassa5,RybCount1,RybCount2,RybCount3,RybCount4,RybCount5,\r\n"+
                                 "NormKorm1,NormKorm2,NormKorm3,NormKorm4,NormKorm5,KratKorm1,KratKorm2,KratKorm3,KratKorm4,KratKorm5,KormStart,KormEnd,ColSlivSutki,ZadergOn,KratnOnNoch,DopWater,\r\n"+
                                 "time1,time2,time3,time4,time5,time6,time7,time8,time9,time10,time11,time12,time13,time14,time15,time16,time17,time18,time19,time20,time21,time22,time23,time24,\r\n"+
                                 "Liter1,Liter2,Liter3,Liter4,Liter5,Liter6,Liter7,Liter8,Liter9,Liter10,Liter11,Liter12,Liter13,Liter14,Liter15,Liter16,Liter17,Liter18,Liter19,Liter20,Liter21,Liter22,Liter23,Liter24\r\n" +
                                 "FROM processproduct \r\n" +
                                 "WHERE id=8";
                    using (MySqlCommand cmd = new MySqlCommand(sql, con))
                    {
                        using (MySqlDataReader rdr = cmd.ExecuteReader())
                        {
                            while (rdr.Read())
                            {
                                if (!Utils.ObjDbNull(rdr.GetValue(0))) workProduct.Time_NG1 = rdr.GetInt32(0);
                                if (!Utils.ObjDbNull(rdr.GetValue(1))) workProduct.Time_NG2 = rdr.GetInt32(1);
                                if (!Utils.ObjDbNull(rdr.GetValue(2))) workProduct.Time_NG4 = rdr.GetInt32(2);
                                if (!Utils.ObjDbNull(rdr.GetValue(3))) workProduct.Time_NG5 = rdr.GetInt32(3);
                                if (!Utils.ObjDbNull(rdr.GetValue(4))) workProduct.Time_NGV_PE_EPV = rdr.GetInt32(4);
                                if (!Utils.ObjDbNull(rdr.GetValue(5))) workProduct.NGV_PE_EPV_Type = rdr.GetInt32(5);
                                if (!Utils.ObjDbNull(rdr.GetValue(6))) workProduct.Time_NGV_EPV = rdr.GetInt32(6);
                                if (!Utils.ObjDbNull(rdr.GetValue(7))) workProduct.Button_NGV_PE_EPV = rdr.GetInt32(7);
                                if (!Utils.ObjDbNull(rdr.GetValue(8))) workProduct.Button_NG5 = rdr.GetInt32(8);
                                // RybMassa, NormKorm, DopWater and the 24 Liter values are read as
                                // decimals. The rest, including the 24 time values, are read as
                                // Int32.
                                if (!Utils.ObjDbNull(rdr.GetValue(9))) workProduct.RybMassa1 = rdr.GetDecimal(9);
                                if (!Utils.ObjDbNull(rdr.GetValue(10))) workProduct.RybMassa2 = rdr.GetDecimal(10);
                                if (!Utils.ObjDbNull(rdr.GetValue(11))) workProduct.RybMassa3 = rdr.GetDecimal(11);
                                if (!Utils.ObjDbNull(rdr.GetValue(12))) workProduct.RybMassa4 = rdr.GetDecimal(12);
                                if (!Utils.ObjDbNull(rdr.GetValue(13))) workProduct.RybMassa5 = rdr.GetDecimal(13);
                                if (!Utils.ObjDbNull(rdr.GetValue(14))) workProduct.RybCount1 = rdr.GetInt32(14);
                                if (!Utils.ObjDbNull(rdr.GetValue(15))) workProduct.RybCount2 = rdr.GetInt32(15);
                                if (!Utils.ObjDbNull(rdr.GetValue(16))) workProduct.RybCount3 = rdr.GetInt32(16);
                                if (!Utils.ObjDbNull(rdr.GetValue(17))) workProduct.RybCount4 = rdr.GetInt32(17);
                                if (!Utils.ObjDbNull(rdr.GetValue(18))) workProduct.RybCount5 = rdr.GetInt32(18);
                                if (!Utils.ObjDbNull(rdr.GetValue(19))) workProduct.NormKorm1 = rdr.GetDecimal(19);
                                if (!Utils.ObjDbNull(rdr.GetValue(20))) workProduct.NormKorm2 = rdr.GetDecimal(20);
                                if (!Utils.ObjDbNull(rdr.GetValue(21))) workProduct.NormKorm3 = rdr.GetDecimal(21);
                                if (!Utils.ObjDbNull(rdr.GetValue(22))) workProduct.NormKorm4 = rdr.GetDecimal(22);
                                if (!Utils.ObjDbNull(rdr.GetValue(23))) workProduct.NormKorm5 = rdr.GetDecimal(23);
                                if (!Utils.ObjDbNull(rdr.GetValue(24))) workProduct.KratKorm1 = rdr.GetInt32(24);
                                if (!Utils.ObjDbNull(rdr.GetValue(25))) workProduct.KratKorm2 = rdr.GetInt32(25);
                                if (!Utils.ObjDbNull(rdr.GetValue(26))) workProduct.KratKorm3 = rdr.GetInt32(26);
                                if (!Utils.ObjDbNull(rdr.GetValue(27))) workProduct.KratKorm4 = rdr.GetInt32(27);
                                if (!Utils.ObjDbNull(rdr.GetValue(28))) workProduct.KratKorm5 = rdr.GetInt32(28);
                                if (!Utils.ObjDbNull(rdr.GetValue(29))) workProduct.KormStart = rdr.GetInt32(29);
                                if (!Utils.ObjDbNull(rdr.GetValue(30))) workProduct.KormEnd = rdr.GetInt32(30);
                                if (!Utils.ObjDbNull(rdr.GetValue(31))) workProduct.ColSlivSutki = rdr.GetInt32(31);
                                // ZadergOn is ordinal 32 and KratnOnNoch 33 here, the reverse of
                                // their order in GetProcessProductWorkProcess. Each method's
                                // ordinals follow its own select list.
                                if (!Utils.ObjDbNull(rdr.GetValue(32))) workProduct.ZadergOn = rdr.GetInt32(32);
                                if (!Utils.ObjDbNull(rdr.GetValue(33))) workProduct.KratnOnNoch = rdr.GetInt32(33);
                                if (!Utils.ObjDbNull(rdr.GetValue(34))) workProduct.DopWater = rdr.GetDecimal(34);
                                if (!Utils.ObjDbNull(rdr.GetValue(35))) workProduct.time1 = rdr.GetInt32(35);
                                if (!Utils.ObjDbNull(rdr.GetValue(36))) workProduct.time2 = rdr.GetInt32(36);
                                if (!Utils.ObjDbNull(rdr.GetValue(37))) workProduct.time3 = rdr.GetInt32(37);
                                if (!Utils.ObjDbNull(rdr.GetValue(38))) workProduct.time4 = rdr.GetInt32(38);
                                if (!Utils.ObjDbNull(rdr.GetValue(39))) workProduct.time5 = rdr.GetInt32(39);
                                if (!Utils.ObjDbNull(rdr.GetValue(40))) workProduct.time6 = rdr.GetInt32(40);
                                if (!Utils.ObjDbNull(rdr.GetValue(41))) workProduct.time7 = rdr.GetInt32(41);
                                if (!Utils.ObjDbNull(rdr.GetValue(42))) workProduct.time8 = rdr.GetInt32(42);
                                if (!Utils.ObjDbNull(rdr.GetValue(43))) workProduct.time9 = rdr.GetInt32(43);
                                if (!Utils.ObjDbNull(rdr.GetValue(44))) workProduct.time10 = rdr.GetInt32(44);
                                if (!Utils.ObjDbNull(rdr.GetValue(45))) workProduct.time11 = rdr.GetInt32(45);
                                if (!Utils.ObjDbNull(rdr.GetValue(46))) workProduct.time12 = rdr.GetInt32(46);
                                if (!Utils.ObjDbNull(rdr.GetValue(47))) workProduct.time13 = rdr.GetInt32(47);
                                if (!Utils.ObjDbNull(rdr.GetValue(48))) workProduct.time14 = rdr.GetInt32(48);
                                if (!Utils.ObjDbNull(rdr.GetValue(49))) workProduct.time15 = rdr.GetInt32(49);
                                if (!Utils.ObjDbNull(rdr.GetValue(50))) workProduct.time16 = rdr.GetInt32(50);
                                if (!Utils.ObjDbNull(rdr.GetValue(51))) workProduct.time17 = rdr.GetInt32(51);
                                if (!Utils.ObjDbNull(rdr.GetValue(52))) workProduct.time18 = rdr.GetInt32(52);
                                if (!Utils.ObjDbNull(rdr.GetValue(53))) workProduct.time19 = rdr.GetInt32(53);
                                if (!Utils.ObjDbNull(rdr.GetValue(54))) workProduct.time20 = rdr.GetInt32(54);
                                if (!Utils.ObjDbNull(rdr.GetValue(55))) workProduct.time21 = rdr.GetInt32(55);
                                if (!Utils.ObjDbNull(rdr.GetValue(56))) workProduct.time22 = rdr.GetInt32(56);
                                if (!Utils.ObjDbNull(rdr.GetValue(57))) workProduct.time23 = rdr.GetInt32(57);
                                if (!Utils.ObjDbNull(rdr.GetValue(58))) workProduct.time24 = rdr.GetInt32(58);
                                if (!Utils.ObjDbNull(rdr.GetValue(59))) workProduct.Liter1 = rdr.GetDecimal(59);
                                if (!Utils.ObjDbNull(rdr.GetValue(60))) workProduct.Liter2 = rdr.GetDecimal(60);
                                if (!Utils.ObjDbNull(rdr.GetValue(61))) workProduct.Liter3 = rdr.GetDecimal(61);
                                if (!Utils.ObjDbNull(rdr.GetValue(62))) workProduct.Liter4 = rdr.GetDecimal(62);
                                if (!Utils.ObjDbNull(rdr.GetValue(63))) workProduct.Liter5 = rdr.GetDecimal(63);
                                if (!Utils.ObjDbNull(rdr.GetValue(64))) workProduct.Liter6 = rdr.GetDecimal(64);
                                if (!Utils.ObjDbNull(rdr.GetValue(65))) workProduct.Liter7 = rdr.GetDecimal(65);
                                if (!Utils.ObjDbNull(rdr.GetValue(66))) workProduct.Liter8 = rdr.GetDecimal(66);
                                if (!Utils.ObjDbNull(rdr.GetValue(67))) workProduct.Liter9 = rdr.GetDecimal(67);
                                if (!Utils.ObjDbNull(rdr.GetValue(68))) workProduct.Liter10 = rdr.GetDecimal(68);
                                if (!Utils.ObjDbNull(rdr.GetValue(69))) workProduct.Liter11 = rdr.GetDecimal(69);
                                if (!Utils.ObjDbNull(rdr.GetValue(70))) workProduct.Liter12 = rdr.GetDecimal(70);
                                if (!Utils.ObjDbNull(rdr.GetValue(71))) workProduct.Liter13 = rdr.GetDecimal(71);
                                if (!Utils.ObjDbNull(rdr.GetValue(72))) workProduct.Liter14 = rdr.GetDecimal(72);
                                if (!Utils.ObjDbNull(rdr.GetValue(73))) workProduct.Liter15 = rdr.GetDecimal(73);
                                if (!Utils.ObjDbNull(rdr.GetValue(74))) workProduct.Liter16 = rdr.GetDecimal(74);
                                if (!Utils.ObjDbNull(rdr.GetValue(75))) workProduct.Liter17 = rdr.GetDecimal(75);
                                if (!Utils.ObjDbNull(rdr.GetValue(76))) workProduct.Liter18 = rdr.GetDecimal(76);
                                if (!Utils.ObjDbNull(rdr.GetValue(77))) workProduct.Liter19 = rdr.GetDecimal(77);
                                if (!Utils.ObjDbNull(rdr.GetValue(78))) workProduct.Liter20 = rdr.GetDecimal(78);
                                if (!Utils.ObjDbNull(rdr.GetValue(79))) workProduct.Liter21 = rdr.GetDecimal(79);
                                if (!Utils.ObjDbNull(rdr.GetValue(80))) workProduct.Liter22 = rdr.GetDecimal(80);
                                if (!Utils.ObjDbNull(rdr.GetValue(81))) workProduct.Liter23 = rdr.GetDecimal(81);
                                if (!Utils.ObjDbNull(rdr.GetValue(82))) workProduct.Liter24 = rdr.GetDecimal(82);

                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // This catch has no return. Execution falls through to the final return, which
                // gives the same result as the sibling readers that return inside their catch.
                AddLogError("GetProcessProductWork:\r\n" + e.StackTrace + "\r\n" + e.Source + "\r\n" + e.Message);
            }
            return workProduct;
        }

        //Получить только настройки таймеров для процесса Продукция
        public static WorkProductProcess GetProcessProductWorkProcess()
        {
            // Fills WorkProductProcess from row id 8 with 60 columns at ordinals 0 to 59: timers,
            // buttons, drain, night and delay values, and the 24 time and Liter pairs. It never
            // returns null, like GetProcessProductWork.
            WorkProductProcess workProduct = new WorkProductProcess();

            try
            {
                using (MySqlConnection con = new MySqlConnection(ConnStrSQL))
                {
                    con.Open();
                    String sql = "SELECT Time_NG1,Time_NG2,Time_NG4,Time_NG5,Time_NGV_PE_EPV,NGV_PE_EPV_Type,Time_NGV_EPV,Button_NGV_PE_EPV,Button_NG5,ColSlivSutki,KratnOnNoch,ZadergOn,\r\n" +
                                 "time1,time2,time3,time4,time5,time6,time7,time8,time9,time10,time11,time12,time13,time14,time15,time16,time17,time18,time19,time20,time21,time22,time23,time24,\r\n" +
                                 "Liter1,Liter2,Liter3,Liter4,Liter5,Liter6,Liter7,Liter8,Liter9,Liter10,Liter11,Liter12,Liter13,Liter14,Liter15,Liter16,Liter17,Liter18,Liter19,Liter20,Liter21,Liter22,Liter23,Liter24\r\n" +
                                 "FROM processproduct \r\n" +
                                 "WHERE id=8";
                    using (MySqlCommand cmd = new MySqlCommand(sql, con))
                    {
                        using (MySqlDataReader rdr = cmd.ExecuteReader())
                        {
                            while (rdr.Read())
                            {
                                if (!Utils.ObjDbNull(rdr.GetValue(0))) workProduct.Time_NG1 = rdr.GetInt32(0);
                                if (!Utils.ObjDbNull(rdr.GetValue(1))) workProduct.Time_NG2 = rdr.GetInt32(1);
                                if (!Utils.ObjDbNull(rdr.GetValue(2))) workProduct.Time_NG4 = rdr.GetInt32(2);
                                if (!Utils.ObjDbNull(rdr.GetValue(3))) workProduct.Time_NG5 = rdr.GetInt32(3);
                                if (!Utils.ObjDbNull(rdr.GetValue(4))) workProduct.Time_NGV_PE_EPV = rdr.GetInt32(4);
                                if (!Utils.ObjDbNull(rdr.GetValue(5))) workProduct.NGV_PE_EPV_Type = rdr.GetInt32(5);
                                if (!Utils.ObjDbNull(rdr.GetValue(6))) workProduct.Time_NGV_EPV = rdr.GetInt32(6);
                                if (!Utils.ObjDbNull(rdr.GetValue(7))) workProduct.Button_NGV_PE_EPV = rdr.GetInt32(7);
                                if (!Utils.ObjDbNull(rdr.GetValue(8))) workProduct.Button_NG5 = rdr.GetInt32(8);
                                if (!Utils.ObjDbNull(rdr.GetValue(9))) workProduct.ColSlivSutki = rdr.GetInt32(9);
                                if (!Utils.ObjDbNull(rdr.GetValue(10))) workProduct.KratnOnNoch = rdr.GetInt32(10);
                                if (!Utils.ObjDbNull(rdr.GetValue(11))) workProduct.ZadergOn = rdr.GetInt32(11);
                                // time1 starts at ordinal 12 and Liter1 at 36 here, against 35 and
                                // 59 in GetProcessProductWork, because the feeding columns are
                                // left out of this select.
                                if (!Utils.ObjDbNull(rdr.GetValue(12))) workProduct.time1 = rdr.GetInt32(12);
                                if (!Utils.ObjDbNull(rdr.GetValue(13))) workProduct.time2 = rdr.GetInt32(13);
                                if (!Utils.ObjDbNull(rdr.GetValue(14))) workProduct.time3 = rdr.GetInt32(14);
                                if (!Utils.ObjDbNull(rdr.GetValue(15))) workProduct.time4 = rdr.GetInt32(15);
                                if (!Utils.ObjDbNull(rdr.GetValue(16))) workProduct.time5 = rdr.GetInt32(16);
                                if (!Utils.ObjDbNull(rdr.GetValue(17))) workProduct.time6 = rdr.GetInt32(17);
                                if (!Utils.ObjDbNull(rdr.GetValue(18))) workProduct.time7 = rdr.GetInt32(18);
                                if (!Utils.ObjDbNull(rdr.GetValue(19))) workProduct.time8 = rdr.GetInt32(19);
                                if (!Utils.ObjDbNull(rdr.GetValue(20))) workProduct.time9 = rdr.GetInt32(20);
                                if (!Utils.ObjDbNull(rdr.GetValue(21))) workProduct.time10 = rdr.GetInt32(21);
                                if (!Utils.ObjDbNull(rdr.GetValue(22))) workProduct.time11 = rdr.GetInt32(22);
                                if (!Utils.ObjDbNull(rdr.GetValue(23))) workProduct.time12 = rdr.GetInt32(23);
                                if (!Utils.ObjDbNull(rdr.GetValue(24))) workProduct.time13 = rdr.GetInt32(24);
                                if (!Utils.ObjDbNull(rdr.GetValue(25))) workProduct.time14 = rdr.GetInt32(25);
                                if (!Utils.ObjDbNull(rdr.GetValue(26))) workProduct.time15 = rdr.GetInt32(26);
                                if (!Utils.ObjDbNull(rdr.GetValue(27))) workProduct.time16 = rdr.GetInt32(27);
                                if (!Utils.ObjDbNull(rdr.GetValue(28))) workProduct.time17 = rdr.GetInt32(28);
                                if (!Utils.ObjDbNull(rdr.GetValue(29))) workProduct.time18 = rdr.GetInt32(29);
                                if (!Utils.ObjDbNull(rdr.GetValue(30))) workProduct.time19 = rdr.GetInt32(30);
                                if (!Utils.ObjDbNull(rdr.GetValue(31))) workProduct.time20 = rdr.GetInt32(31);
                                if (!Utils.ObjDbNull(rdr.GetValue(32))) workProduct.time21 = rdr.GetInt32(32);
                                if (!Utils.ObjDbNull(rdr.GetValue(33))) workProduct.time22 = rdr.GetInt32(33);
                                if (!Utils.ObjDbNull(rdr.GetValue(34))) workProduct.time23 = rdr.GetInt32(34);
                                if (!Utils.ObjDbNull(rdr.GetValue(35))) workProduct.time24 = rdr.GetInt32(35);
                                if (!Utils.ObjDbNull(rdr.GetValue(36))) workProduct.Liter1 = rdr.GetDecimal(36);
                                if (!Utils.ObjDbNull(rdr.GetValue(37))) workProduct.Liter2 = rdr.GetDecimal(37);
                                if (!Utils.ObjDbNull(rdr.GetValue(38))) workProduct.Liter3 = rdr.GetDecimal(38);
                                if (!Utils.ObjDbNull(rdr.GetValue(39))) workProduct.Liter4 = rdr.GetDecimal(39);
                                if (!Utils.ObjDbNull(rdr.GetValue(40))) workProduct.Liter5 = rdr.GetDecimal(40);
                                if (!Utils.ObjDbNull(rdr.GetValue(41))) workProduct.Liter6 = rdr.GetDecimal(41);
                                if (!Utils.ObjDbNull(rdr.GetValue(42))) workProduct.Liter7 = rdr.GetDecimal(42);
                                if (!Utils.ObjDbNull(rdr.GetValue(43))) workProduct.Liter8 = rdr.GetDecimal(43);
                                if (!Utils.ObjDbNull(rdr.GetValue(44))) workProduct.Liter9 = rdr.GetDecimal(44);
                                if (!Utils.ObjDbNull(rdr.GetValue(45))) workProduct.Liter10 = rdr.GetDecimal(45);
                                if (!Utils.ObjDbNull(rdr.GetValue(46))) workProduct.Liter11 = rdr.GetDecimal(46);
                                if (!Utils.ObjDbNull(rdr.GetValue(47))) workProduct.Liter12 = rdr.GetDecimal(47);
                                if (!Utils.ObjDbNull(rdr.GetValue(48))) workProduct.Liter13 = rdr.GetDecimal(48);
                                if (!Utils.ObjDbNull(rdr.GetValue(49))) workProduct.Liter14 = rdr.GetDecimal(49);
                                if (!Utils.ObjDbNull(rdr.GetValue(50))) workProduct.Liter15 = rdr.GetDecimal(50);
                                if (!Utils.ObjDbNull(rdr.GetValue(51))) workProduct.Liter16 = rdr.GetDecimal(51);
                                if (!Utils.ObjDbNull(rdr.GetValue(52))) workProduct.Liter17 = rdr.GetDecimal(52);
                                if (!Utils.ObjDbNull(rdr.GetValue(53))) workProduct.Liter18 = rdr.GetDecimal(53);
                                if (!Utils.ObjDbNull(rdr.GetValue(54))) workProduct.Liter19 = rdr.GetDecimal(54);
                                if (!Utils.ObjDbNull(rdr.GetValue(55))) workProduct.Liter20 = rdr.GetDecimal(55);
                                if (!Utils.ObjDbNull(rdr.GetValue(56))) workProduct.Liter21 = rdr.GetDecimal(56);
                                if (!Utils.ObjDbNull(rdr.GetValue(57))) workProduct.Liter22 = rdr.GetDecimal(57);
                                if (!Utils.ObjDbNull(rdr.GetValue(58))) workProduct.Liter23 = rdr.GetDecimal(58);
                                if (!Utils.ObjDbNull(rdr.GetValue(59))) workProduct.Liter24 = rdr.GetDecimal(59);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                AddLogError("GetProcessProductWorkProcess:\r\n" + e.StackTrace + "\r\n" + e.Source + "\r\n" + e.Message);
                return workProduct;
            }
            return workProduct;
        }

        //Получить только настройки таймеров для процесса Продукция
        public static WorkProductProcessTimers GetProcessProductWorkProcessTimers()
        {
            // Reads only the first nine columns of row id 8, the timer and button values, at the
            // same ordinals 0 to 8 as the two fuller product readers. It returns defaults on a
            // missing row or an error.
            WorkProductProcessTimers workProduct = new WorkProductProcessTimers();

            try
            {
                using (MySqlConnection con = new MySqlConnection(ConnStrSQL))
                {
                    con.Open();
                    String sql = "SELECT Time_NG1,Time_NG2,Time_NG4,Time_NG5,Time_NGV_PE_EPV,NGV_PE_EPV_Type,Time_NGV_EPV,Button_NGV_PE_EPV,Button_NG5 FROM processproduct WHERE id=8";
                    using (MySqlCommand cmd = new MySqlCommand(sql, con))
                    {
                        using (MySqlDataReader rdr = cmd.ExecuteReader())
                        {
                            while (rdr.Read())
                            {
                                if (!Utils.ObjDbNull(rdr.GetValue(0))) workProduct.Time_NG1 = rdr.GetInt32(0);
                                if (!Utils.ObjDbNull(rdr.GetValue(1))) workProduct.Time_NG2 = rdr.GetInt32(1);
                                if (!Utils.ObjDbNull(rdr.GetValue(2))) workProduct.Time_NG4 = rdr.GetInt32(2);
                                if (!Utils.ObjDbNull(rdr.GetValue(3))) workProduct.Time_NG5 = rdr.GetInt32(3);
                                if (!Utils.ObjDbNull(rdr.GetValue(4))) workProduct.Time_NGV_PE_EPV = rdr.GetInt32(4);
                                if (!Utils.ObjDbNull(rdr.GetValue(5))) workProduct.NGV_PE_EPV_Type = rdr.GetInt32(5);
                                if (!Utils.ObjDbNull(rdr.GetValue(6))) workProduct.Time_NGV_EPV = rdr.GetInt32(6);
                                if (!Utils.ObjDbNull(rdr.GetValue(7))) workProduct.Button_NGV_PE_EPV = rdr.GetInt32(7);
                                if (!Utils.ObjDbNull(rdr.GetValue(8))) workProduct.Button_NG5 = rdr.GetInt32(8);

                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                AddLogError("GetProcessProductWorkProcessTimers:\r\n" + e.StackTrace + "\r\n" + e.Source + "\r\n" + e.Message);
                return workProduct;
            }
            return workProduct;
        }



        //Остановка процесса Продукция
        public static void ProcessProductStop(int id)
        {
            String rett = RybFermaMySQL.MySQLProcedure(ConnStrSQL, "CALL ProcessProductStop(" + id.ToString() + ");");
            if (rett != "")
            {
                AddLogError(rett);
            }
        }

        //Включение процесса Продукция
        public static void ProcessProductStart(int id, WorkCycleIncub CycleWork)
        {
            // Production start reuses the WorkCycleIncub type and adds one derived argument: the
            // fifth value sent is Cycle1_Time1 + Cycle1_Time2 + Cycle1_Time3. Twenty values go to
            // ProcessProductStart: id, the three parts, their sum and the 15 remaining settings.
            // Example: 10, 20 and 30 send 60 after the three parts.
            String rett = RybFermaMySQL.MySQLProcedure(ConnStrSQL,
                "CALL ProcessProductStart(" + 
                id.ToString() + "," +
                CycleWork.Cycle1_Time1.ToString() + "," + 
                CycleWork.Cycle1_Time2.ToString() + "," +
                CycleWork.Cycle1_Time3.ToString() + "," +
                (CycleWork.Cycle1_Time1 + CycleWork.Cycle1_Time2 + CycleWork.Cycle1_Time3).ToString() + "," +
                CycleWork.Cycle2_Time.ToString() + "," +
                CycleWork.Cycle2_Wait.ToString() + "," + 
                CycleWork.Cycle2_NasosOn.ToString() + "," +
                CycleWork.Cycle3_Time.ToString() + "," + 
                CycleWork.Cycle3_Wait.ToString() + "," + 
                CycleWork.Cycle3_NasosOn.ToString() + "," +
                CycleWork.Cycle4_Time.ToString() + "," + 
                CycleWork.Cycle4_Wait.ToString() + "," + 
                CycleWork.Cycle4_NasosOn.ToString() + "," +
                CycleWork.workCycle1_Time1.ToString() + "," + 
                CycleWork.workCycle1_Time2.ToString() + "," + 
                CycleWork.workCycle1_Time3.ToString() + "," +
                CycleWork.workCycle2_Time.ToString() + "," + 
                CycleWork.workCycle3_Time.ToString() + "," + 
                CycleWork.workCycle4_Time.ToString() +
                ");");
            if (rett != "")
            {
                AddLogError(rett);
            }
        }

        //Записать настройки Обеспечение Кислородом для процесса Продукция
        public static void ProcessOxygenSetting(int id, String NameField, int val)
        {
            // Same shape as ProcessProductSetting but calls ProcessOxygenSetting: the field name
            // is escaped and single-quoted, and id and val go in as integers.
            String rett = RybFermaMySQL.MySQLProcedure(ConnStrSQL,
                "CALL ProcessOxygenSetting(" + id.ToString() + ", '" + EscapeSql(NameField) + "', " + val.ToString() + ");");
            if (rett != "")
            {
                AddLogError(rett);
            }
        }

        //Получить настройки Обеспечение Кислородом для процесса Продукция
        public static int ProcessOxygenGetting(int id, string NameField)
        {
            // Mirrors ProcessProductGetting against the ProcessOxygenGetting procedure, and
            // returns 0 on any failure.
            int rett = 0;
            try
            {
                using (MySqlConnection Conn = new MySqlConnection(ConnStrSQL))
                {
                    Conn.Open();
                    MySqlCommand rybferma = new MySqlCommand("rybferma.ProcessOxygenGetting", Conn);
                    rybferma.CommandType = System.Data.CommandType.StoredProcedure;
                    rybferma.Parameters.AddWithValue("@mID", id);
                    rybferma.Parameters["@mID"].Direction = System.Data.ParameterDirection.Input;
                    rybferma.Parameters.AddWithValue("@mName", NameField);
                    rybferma.Parameters["@mName"].Direction = System.Data.ParameterDirection.Input;
                    rybferma.Parameters.AddWithValue("@mValue", MySqlDbType.Int32);
                    rybferma.Parameters["@mValue"].Direction = System.Data.ParameterDirection.Output;
                    rybferma.ExecuteNonQuery();
                    rett = Utils.ObjToInt(rybferma.Parameters["@mValue"].Value);
                }
            }
            catch (Exception e)
            {
                // This log entry separates stack trace, source and message with "->" instead of
                // the line breaks the other entries use.
                AddLogError("ProcessOxygenGetting:\r\n" + e.StackTrace + "->" + e.Source + "->" + e.Message);
            }
            return rett;
        }


        //Получить настройки работы Обеспечение Кислородом для процесса Продукция
        public static WorkOxygenProcess GetProcessOxygenWork()
        {
            // Reads two columns of row id 9 from processoxygen. It never returns null and gives
            // defaults on a missing row or an error.
            WorkOxygenProcess workOxygen = new WorkOxygenProcess();

            try
            {
                using (MySqlConnection con = new MySqlConnection(ConnStrSQL))
                {
                    con.Open();
                    String sql = "SELECT Time_NG6,Time_NGV_PE_EPV FROM processoxygen WHERE id=9";
                    using (MySqlCommand cmd = new MySqlCommand(sql, con))
                    {
                        using (MySqlDataReader rdr = cmd.ExecuteReader())
                        {
                            while (rdr.Read())
                            {
                                if (!Utils.ObjDbNull(rdr.GetValue(0))) workOxygen.Time_NG6 = rdr.GetInt32(0);
                                // The column selected as Time_NGV_PE_EPV is stored in the property
                                // Time_NGKV_EPV; ordinal 1 is the only link between them.
                                if (!Utils.ObjDbNull(rdr.GetValue(1))) workOxygen.Time_NGKV_EPV = rdr.GetInt32(1);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The log tag reads GetProcessOxygenWorkProcess rather than the method name, so
                // search the log for that text.
                AddLogError("GetProcessOxygenWorkProcess:\r\n" + e.StackTrace + "\r\n" + e.Source + "\r\n" + e.Message);
                return workOxygen;
            }
            return workOxygen;
        }




        /*
        Процесс Продукция === Конец ===
        */

        //ВСПОМОГАТЕЛЬНАЯ ПРОЦЕДУРА ДЛЯ ПОЛУЧЕНИЯ ДАННЫХ ПО ОБОРУДОВАНИЮ
        //Для получение Времени работы для Насоса Предпродажка

        public static double WorkTimeProcessPreSale(int id)
        {
            // Stays 0.0 on any failure, which is the same as a stored zero.
            double rett = 0.0;
            try
            {
                using (MySqlConnection Conn = new MySqlConnection(ConnStrSQL))
                {
                    Conn.Open();
                    // The stored procedure GetProcessWorkTimeProcedure takes the id as input @mID
                    // and returns the work time in output @mValue.
                    MySqlCommand cmd = new MySqlCommand("rybferma.GetProcessWorkTimeProcedure", Conn);
                    cmd.CommandType = System.Data.CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@mID", id);
                    cmd.Parameters["@mID"].Direction = System.Data.ParameterDirection.Input;
                    // Declared by type only, since it carries no input value; the connector fills
                    // it during ExecuteNonQuery.
                    cmd.Parameters.Add("@mValue", MySqlDbType.Double);
                    cmd.Parameters["@mValue"].Direction = System.Data.ParameterDirection.Output;
                    cmd.ExecuteNonQuery();
                    // Utils.ObjToDouble converts the boxed output value.
                    rett = Utils.ObjToDouble(cmd.Parameters["@mValue"].Value);
                }
            }
            catch (Exception e)
            {
                // rett is assigned only after the procedure runs, so every failure path returns
                // 0.0.
                AddLogError("WorkTimeProcessPreSale:\r\n" + e.StackTrace + "\r\n" + e.Source + "\r\n" + e.Message);
            }
            return rett;
        }

    }


}
