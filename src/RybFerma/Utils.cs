/*
 * Static helpers that append text to log and data files in code page 1251, keep numbered backup
 * copies beside a file, copy, move, delete and size files, and turn loosely typed values (which
 * may be DBNull) into numbers, booleans, strings and PLC setting enums with fallback defaults.
 * They also map serial-port parity and stop bits to and from text and integer codes, split a float
 * into 16-bit register halves and join them back, and cap a process time at a cycle length. The
 * class holds no fields, so its methods share no state and can be called in any order. The backup
 * methods share one naming scheme: the full path followed by "bak" and a number from 1 to 99,
 * probed the same way by NameBakFile, CreateBakFile, bCreateBakFile and DeleteBakFile. Most
 * methods catch every exception and return a fallback such as false, 0, an empty string, null or a
 * caller-given default, so a failure can look like an ordinary result.
 */
namespace RybFerma
{
   
    public class Utils
    {
        /// <summary>
        /// Функция записи файла логов
        /// </summary>
        /// <param name="FileLogs">Файл логов</param>
        /// <param name="log">Данные для записи в файл логов</param>
        public static void AddLogFile(string FileLogs, string log)
        {
            try
            {
                // The second argument true opens the file for appending and creates it if absent.
                // Any exception, such as a locked file or a bad path, is swallowed by the empty
                // catch, so a log line can be lost without notice.
                using (System.IO.StreamWriter file = new System.IO.StreamWriter(FileLogs, true, System.Text.Encoding.GetEncoding(1251)))
                {
                  
                        // An empty log writes only a line break with no timestamp. Any other text
                        // becomes date "yyyy-MM-dd", a space, time "HH:mm:ss", a tab, the text and
                        // CRLF; the clock is read separately for the date and for the time.
                        if (log == "") { file.Write("\r\n"); }
                        else { file.Write(System.DateTime.Now.ToString("yyyy-MM-dd") + " " + System.DateTime.Now.ToString("HH:mm:ss") + "\t" + log + "\r\n"); }
                    
                   
                    file.Flush();
                }
            }
            catch { }
        }

        /// <summary>
        /// Функция записи файла 
        /// </summary>
        /// <param name="FileLogs">Файл</param>
        /// <param name="log">Данные для записи в файл</param>
        public static void AddFile(string FileLogs, string log, bool newFile)
        {
            try
            {
                // newFile is passed as the StreamWriter append flag, so true appends to an
                // existing file and false replaces its contents.
                using (System.IO.StreamWriter file = new System.IO.StreamWriter(FileLogs, newFile, System.Text.Encoding.GetEncoding(1251)))
                {
                    // The text is written exactly as given, with no timestamp or line break added,
                    // unlike AddLogFile.
                    file.Write(log);

                    file.Flush();
                }
            }
            catch { }
        }
        /// <summary>
        /// Проверка на существования папки
        /// </summary>
        /// <param name="_path">Полный путь папки</param>
        public static bool VerifyPath(string _path)
        {
            try
            {
                // CreateDirectory also creates any missing parent folders. The result comes from a
                // second existence check, and any exception, such as an invalid path, gives false.
                if (!System.IO.Directory.Exists(_path)) System.IO.Directory.CreateDirectory(_path);
                return System.IO.Directory.Exists(_path);
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Проверка на существование файла 
        /// </summary>
        /// <param name="FName">Полный путь</param>
        public static bool ExistsFile(string FName)
        {
            // File.Exists checks files only, so a folder path gives false.
            try { return System.IO.File.Exists(FName); } catch { return false; }
        }
        /// <summary>
        /// Наименование файла запасного файла 
        /// </summary>
        /// <param name="FName">Полный путь до файла</param>
        public static string NameBakFile(string FName)
        {
            try
            {
                // Only an existing file gets a name. For "data.xml" with data.xmlbak1 already
                // present, the result is "data.xmlbak2"; the suffix is joined to the path with no
                // dot.
                if (System.IO.File.Exists(FName))
                {
                    // The do-while tests i < 100 after the increment, so numbers 1 through 99 are
                    // probed in order and the first free one wins.
                    int i = 1;
                    do
                    {
                        if (!System.IO.File.Exists(FName + "bak" + i.ToString())) return FName + "bak" + i.ToString();
                        i++;
                    }
                    while (i < 100);
                }
            }
            catch { }
            // An empty string means the source file is missing, all 99 names are taken, or a check
            // threw.
            return "";
        }
        /// <summary>
        /// Создание запасного файл
        /// </summary>
        /// <param name="FName">Полный путь до файла</param>
        public static void CreateBakFile(string FName)
        {
            try
            {
                // Uses the same probing as NameBakFile, copying into the first free numbered name.
                // Nothing happens, and nothing is reported, when the source is missing or all 99
                // slots exist.
                if (System.IO.File.Exists(FName))
                {
                    int i = 1;
                    do
                    {
                        if (!System.IO.File.Exists(FName + "bak" + i.ToString()))
                        {
                            System.IO.File.Copy(FName, FName + "bak" + i.ToString());
                            // The break stops after one copy, so each call adds at most one
                            // backup.
                            break;
                        }
                        i++;
                    }
                    while (i < 100);
                }
            }
            catch { }
        }
        /// <summary>
        /// Создание запасного файл
        /// </summary>
        /// <param name="FName">Полный путь до файла</param>
        public static bool bCreateBakFile(string FName)
        {
            try
            {
                // Same probing and copy as CreateBakFile, but reports the outcome. True means a
                // new backup was written; false covers a missing source, all 99 names taken, or a
                // failed copy.
                if (System.IO.File.Exists(FName))
                {
                    int i = 1;
                    do
                    {
                        if (!System.IO.File.Exists(FName + "bak" + i.ToString()))
                        {
                            System.IO.File.Copy(FName, FName + "bak" + i.ToString());
                            return true;
                        }
                        i++;
                    }
                    while (i < 100);
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Удаление резервных копий
        /// </summary>
        /// <param name="FName">Полный путь до файла</param>
        public static void DeleteBakFile(string FName)
        {
            try
            {
                // Backups are removed only while the original still exists, so backups of an
                // already deleted file stay on disk.
                if (System.IO.File.Exists(FName))
                {
                    int i = 1;
                    do
                    {
                        // Gaps do not end the loop; all 99 names are checked. An exception on one
                        // delete jumps to the empty catch and leaves the higher-numbered backups
                        // in place.
                        if (System.IO.File.Exists(FName + "bak" + i.ToString())) { System.IO.File.Delete(FName + "bak" + i.ToString()); };
                        i++;
                    }
                    while (i < 100);
                }
            }
            catch { }
        }
        /// <summary>
        /// Удаление файла
        /// </summary>
        /// <param name="FName">Полный путь до файла</param>
        public static bool DeleteFile(string FName)
        {
            try
            {
                // The existence check skips the delete once the file is gone, and the loop makes
                // up to 99 passes. An exception from File.Delete goes straight to the catch and
                // returns false without further tries.
                int i = 1;
                do
                {
                    if (System.IO.File.Exists(FName)) { System.IO.File.Delete(FName); };
                    i++;
                }
                while (i < 100);

                // The result is whether the file is absent afterwards, so a path that never
                // existed also returns true.
                return (!System.IO.File.Exists(FName));
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Скопировать файл
        /// </summary>
        /// <param name="FName">Полный путь до файла</param>
        /// <param name="FName2">Полный путь до нового файла</param>
        public static bool CopyFile(string FName, string FName2)
        {
            try
            {
                // The target is cleared first because two-argument File.Copy throws when the
                // target exists. DeleteFile's result is ignored here; if the target survives, Copy
                // throws and the method returns false.
                DeleteFile(FName2);
                System.IO.File.Copy(FName, FName2);
                // The 400 ms pause blocks the calling thread on every successful copy before the
                // target's existence is checked.
                System.Threading.Thread.Sleep(400);
                return System.IO.File.Exists(FName2);
            }
            catch
            {
                return false;
            }
        }
        public static bool MoveFile(string FName, string FName2)
        {
            try
            {
                // File.Delete does nothing for a missing target. Clearing it is needed because
                // File.Move throws when the destination exists.
                System.IO.File.Delete(FName2);
                System.IO.File.Move(FName, FName2);
                // After a normal move the source is gone, so this delete runs only when both paths
                // still exist. The unbraced nested if covers only the delete; the pause below
                // always runs.
                if (System.IO.File.Exists(FName2))
                    if (System.IO.File.Exists(FName)) System.IO.File.Delete(FName);
                System.Threading.Thread.Sleep(400);
                return System.IO.File.Exists(FName2);
            }
            catch
            {
                return false;
            }
        }
        public static bool CreateDir(string DName)
        {
            try
            {
                // CreateDirectory returns a DirectoryInfo even when the folder already exists, so
                // an existing folder also gives true. Exceptions give false.
                if (System.IO.Directory.CreateDirectory(DName) != null) return true;
            }
            catch
            {
                return false;
            }
            return false;
        }
        public static long SizeFile(string FName)
        {
            try
            {
                // Returns the length in bytes. A missing file, an empty file and an error all
                // return 0, so these cases cannot be told apart.
                if (ExistsFile(FName))
                {
                    System.IO.FileInfo file = new System.IO.FileInfo(FName);
                    if (file.Length > 0) return file.Length;
                }
            }
            catch { return 0; }
            return 0;
        }
        public static long SizeFileMB(string FName)
        {
            try
            {
                if (ExistsFile(FName))
                {
                    System.IO.FileInfo file = new System.IO.FileInfo(FName);
                    // Integer division truncates at each step: 5 767 168 bytes / 1024 = 5632, then
                    // / 1024 = 5. Any file under 1 MiB reports 0.
                    if (file.Length > 0) return file.Length / 1024 / 1024;
                }
            }
            catch { return 0; }
            return 0;
        }
        public static long SizeFileGB(string FName)
        {
            try
            {
                if (ExistsFile(FName))
                {
                    System.IO.FileInfo file = new System.IO.FileInfo(FName);
                    // Truncates three times: 1 610 612 736 bytes gives 1 572 864, then 1536, then
                    // 1. Any file under 1 GiB reports 0.
                    if (file.Length > 0) return file.Length / 1024 / 1024 / 1024;
                }
            }
            catch { return 0; }
            return 0;
        }
        public static System.DateTime? DateTimeFile(string FName)
        {
            try
            {
                // The result is in local time. For a missing file GetLastWriteTime returns a fixed
                // early time instead of throwing, so null appears only when the call throws, for
                // example on an invalid path.
                return System.IO.File.GetLastWriteTime(FName);
            }
            catch
            {
                return null;
            }
        }
        public static string GetTextFile(string FName)
        {
            try
            {
                // ReadAllText uses a byte order mark if present and otherwise UTF-8, not the 1251
                // code page used by AddFile and AddLogFile. Any error returns an empty string, the
                // same as an empty file.
                return System.IO.File.ReadAllText(FName);
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// Функция выполняет преобразование 4-х байтного массива чисел с плавающей запятой IEEE в два ushort числа
        ///      16-битные
        /// </summary>
        /// <param name="Val"></param>
        public static ushort FloatConvertToUShort2(float Val, int index)
        {
            // GetBytes yields four bytes in machine order, and index is the byte offset of the two
            // bytes read. For 1.0f (0x3F800000) on a little-endian machine the bytes are 00 00 80
            // 3F, so index 0 gives 0x0000 and index 2 gives 0x3F80. An index of 3 or more throws,
            // since there is no try here.
            return System.BitConverter.ToUInt16(System.BitConverter.GetBytes(Val), index);
        }
        /// <summary>
        /// Функция выполняет преобразование двух ushort регистра в один float регистр формата  IEEE 
        /// </summary>
        public static float UShort2ConvertToFloat(ushort Val1, ushort Val2)
        {
            // Val1 becomes the high 16 bits and Val2 the low 16. Val1 = 0x3F80 and Val2 = 0 form
            // 0x3F800000, which reads back as 1.0f on a little-endian machine. This reverses
            // FloatConvertToUShort2 when given the index 2 word first and the index 0 word second.
            return System.BitConverter.ToSingle(System.BitConverter.GetBytes((((System.UInt32)Val1) << 16) | ((System.UInt32)Val2)), 0);
        }
        /// <summary>
        /// Получение значения бита в ushort 16 
        /// </summary>
        public static byte GetBitUInt16(ushort argument, int nBit)
        {
            // nBit is 1-based: 1 selects bit 0 and 16 selects bit 15. Any value outside 1..16
            // returns 0 instead of failing, so an out-of-range bit number looks the same as a
            // clear bit.
            int i = nBit - 1;
            // Example: argument 5 (binary 101) with nBit 3 gives i = 2, and 5 >> 2 = 1, so the
            // result is 1; with nBit 2 the result is 0.
            if (i <= 15 && i >= 0) return ((argument >> i) & 1) != 0 ? (byte)1 : (byte)0; else return 0;
        }
        public static byte ObjToByte(object s)
        {
            return ObjToByte(s, 0);
        }
        public static byte ObjToByte(object s, byte def)
        {
            try
            {
                // DBNull, null and whitespace-only text all count as missing and return def.
                // Convert.ToByte rounds a double to the nearest even number, so 12.5 gives 12;
                // text like "300" or "abc" throws and also returns def.
                if (!System.DBNull.Value.Equals(s) && s != null && s.ToString().Trim() != "") return System.Convert.ToByte(s);

            }
            catch
            {
                return def;

            }
            return def;

        }
        public static bool ObjDbNull(object s)
        {
            // Only DBNull and null count here. An empty or blank string returns false, although
            // the ObjTo helpers treat blank text as missing.
            if (System.DBNull.Value.Equals(s) || s == null) return true;
            return false;
        }
        public static bool ObjToBoolean(object s)
        {
            return ObjToBoolean(s, false);
        }
        public static bool ObjToBoolean(object s, bool valuedefault)
        {
            try
            {
                // Convert.ToBoolean accepts bools, numbers (any non-zero value is true) and the
                // words "true" or "false" in any case. Text such as "1" or "yes" throws and
                // returns valuedefault.
                if (!System.DBNull.Value.Equals(s) && s != null && s.ToString().Trim() != "") return System.Convert.ToBoolean(s);

            }
            catch
            {
                return valuedefault;

            }
            return valuedefault;
        }
        public static string ObjToStr(object s)
        {
            return ObjToStr(s, "");
        }
        public static string ObjToStr(object s, string idefault)
        {
            try
            {
                // Trimming is used only for the emptiness test; a non-blank value is returned with
                // its surrounding spaces kept.
                if (!System.DBNull.Value.Equals(s) && s != null && s.ToString().Trim() != "") return s.ToString();
                return idefault;
            }
            catch
            {
                return idefault;
            }
        }
        public static int ObjToInt(object s)
        {
            // возвращает 0
            return ObjToInt(s, 0);
        }
        public static int ObjToInt(object s, int defaultValue)
        {
            // Convert.ToInt32 rounds a fractional number to the nearest even number, so 2.5 gives
            // 2 and 3.5 gives 4. Text must be integer text, so "2.5" throws and returns
            // defaultValue, as does anything outside the int range.
            try
            {
                // если не является DBNull то
                if (!System.DBNull.Value.Equals(s) && s != null && s.ToString().Trim() != "") return System.Convert.ToInt32(s);

            }
            catch
            {
                // возвращаем defaultValue

                return defaultValue;

            }

            // возвращаем defaultValue 

            return defaultValue;

        }

        public static ushort ObjToUInt16(object s)
        {
            // возвращает 0
            return ObjToUInt16(s, 0);
        }
        public static ushort ObjToUInt16(object s, ushort defaultVal)
        {
            // Values below 0 or above 65535, such as -1 or 70000, overflow in Convert.ToUInt16 and
            // return defaultVal.
            try
            {
                // если не является DBNull то
                if (!System.DBNull.Value.Equals(s) && s != null && s.ToString().Trim() != "") return System.Convert.ToUInt16(s);

            }
            catch
            {
                // возвращаем defaultValue

                return defaultVal;

            }

            // возвращаем defaultValue 

            return defaultVal;

        }
        public static double ObjToDouble(object s)
        {
            // возвращает 0
            return ObjToDouble(s, 0);
        }
        public static double ObjToDouble(object s, double def)
        {
            // Text is parsed with the current culture, so "1.5" may fail and return def on a
            // machine whose decimal separator is a comma.
            try
            {
                // если не является DBNull то
                if (!System.DBNull.Value.Equals(s) && s != null && s.ToString().Trim() != "") return System.Convert.ToDouble(s);

            }
            catch
            {
                // возвращаем defaultValue

                return def;

            }

            // возвращаем defaultValue 

            return def;

        }
        public static float ObjToFloat(object s)
        {
            // возвращает 0
            return ObjToFloat(s, 0);
        }
        public static float ObjToFloat(object s, float def)
        {
            // Parsed with the current culture, like ObjToDouble. The result keeps only float
            // precision, so a value that came from a double may change slightly.
            try
            {
                // если не является DBNull то
                if (!System.DBNull.Value.Equals(s) && s != null && s.ToString().Trim() != "") return System.Convert.ToSingle(s);

            }
            catch
            {
                // возвращаем defaultValue

                return def;

            }

            // возвращаем defaultValue 

            return def;

        }
        public static decimal ObjToDecimal(object s)
        {
            // возвращает 0
            return ObjToDecimal(s, 0);
        }
        public static decimal ObjToDecimal(object s, decimal def)
        {
            // Text is parsed with the current culture. Input Convert.ToDecimal cannot represent,
            // such as a double NaN, throws and returns def.
            try
            {
                // если не является DBNull то
                if (!System.DBNull.Value.Equals(s) && s != null && s.ToString().Trim() != "") return System.Convert.ToDecimal(s);

            }
            catch
            {
                // возвращаем defaultValue

                return def;

            }

            // возвращаем defaultValue 

            return def;

        }

       

        public static RybFermaTypes.TypeDataPLC ObjToTypeData(object val)
        {
            // The code goes through ObjToByte, so null, blank or unconvertible input becomes 0 and
            // then None. Codes 3 and 5 or higher also give None.
            switch (ObjToByte(val))
            {
                case 1:
                    {
                        return RybFermaTypes.TypeDataPLC.dt_ushort;
                    }
                case 2:
                    {
                        return RybFermaTypes.TypeDataPLC.dt_float_long;
                    }
                case 4:
                    {
                        return RybFermaTypes.TypeDataPLC.dt_word;
                    }
                default:
                    {
                        return RybFermaTypes.TypeDataPLC.None;
                    }
            }
        }
        public static RybFermaTypes.TypeWriteReadPLC ObjToTypeWriteRead(object val)
        {
            // Any code other than 1 or 2, including 0, null and bad input, falls to Read.
            switch (ObjToByte(val))
            {
                case 1:
                    {
                        return RybFermaTypes.TypeWriteReadPLC.ReadWrite;
                    }
                case 2:
                    {
                        return RybFermaTypes.TypeWriteReadPLC.Write;
                    }
                default:
                    {
                        return RybFermaTypes.TypeWriteReadPLC.Read;
                    }
            }
        }
        public static RybFermaTypes.TypeModbus ObjToTypeModbus(object s, RybFermaTypes.TypeModbus idefault)
        {
            try
            {
                // A null s throws on ToString, and the catch turns that into idefault. Text is
                // trimmed and upper-cased, so " ascii " gives ASCII, and "0" or "1" work the same
                // as "RTU" or "ASCII".
                if (s.ToString().Trim() != "")
                    switch (s.ToString().Trim().ToUpper())
                    {
                        case "0":
                            return RybFermaTypes.TypeModbus.RTU;
                        case "1":
                            return RybFermaTypes.TypeModbus.ASCII;
                        case "RTU":
                            return RybFermaTypes.TypeModbus.RTU;
                        case "ASCII":
                            return RybFermaTypes.TypeModbus.ASCII;
                    }
                return idefault;
            }
            catch
            {
                return idefault;
            }
        }
        public static System.IO.Ports.Parity ObjToParity(object s, System.IO.Ports.Parity idefault)
        {
            try
            {
                // Only the names are accepted, in any case and with spaces trimmed. A numeric code
                // such as "2" returns idefault; IntParityToParity handles numbers.
                if (s.ToString().Trim() != "")
                    switch (s.ToString().Trim().ToUpper())
                    {
                        case "NONE":
                            return System.IO.Ports.Parity.None;
                        case "ODD":
                            return System.IO.Ports.Parity.Odd;
                        case "EVEN":
                            return System.IO.Ports.Parity.Even;
                        case "MARK":
                            return System.IO.Ports.Parity.Mark;
                        case "SPACE":
                            return System.IO.Ports.Parity.Space;
                    }
                return idefault;
            }
            catch
            {
                return idefault;
            }
        }
        public static string ParityToStr(System.IO.Ports.Parity s)
        {
            try
            {
                // These names are exactly the ones ObjToParity reads, so converting a value to
                // text and back returns the same value. An undefined enum value gives "NONE".
                switch (s)
                {
                    case System.IO.Ports.Parity.None:
                        return "NONE";
                    case System.IO.Ports.Parity.Odd:
                        return "ODD";
                    case System.IO.Ports.Parity.Even:
                        return "EVEN";
                    case System.IO.Ports.Parity.Mark:
                        return "MARK";
                    case System.IO.Ports.Parity.Space:
                        return "SPACE";

                    default:
                        return "NONE";
                }
            }
            catch
            {
                return "NONE";
            }
        }
        public static System.IO.Ports.Parity IntParityToParity(int s)
        {
            try
            {
                
                // The codes 0 to 4 follow the order None, Odd, Even, Mark, Space, which matches
                // the Parity enum's own numbers. Any other code gives None.
                switch (s)
                {
                    case 0:
                        return System.IO.Ports.Parity.None;
                    case 1:
                        return System.IO.Ports.Parity.Odd;
                    case 2:
                        return System.IO.Ports.Parity.Even;
                    case 3:
                        return System.IO.Ports.Parity.Mark;
                    case 4:
                        return System.IO.Ports.Parity.Space;

                    default:
                        return System.IO.Ports.Parity.None;
                }
            }
            catch
            {
                return System.IO.Ports.Parity.None;
            }
        }
        public static int ParityToIntParity(System.IO.Ports.Parity s)
        {
            try
            {
                // This is the inverse of IntParityToParity, so a round trip through both returns
                // the same Parity.
                switch (s)
                {
                    case System.IO.Ports.Parity.None:
                        return 0;
                    case System.IO.Ports.Parity.Odd:
                        return 1;
                    case System.IO.Ports.Parity.Even:
                        return 2;
                    case System.IO.Ports.Parity.Mark:
                        return 3;
                    case System.IO.Ports.Parity.Space:
                        return 4;

                    default:
                        return 0;
                }
            }
            catch
            {
                return 0;
            }
        }
        public static System.IO.Ports.StopBits ObjToStopBits(object s, System.IO.Ports.StopBits idefault)
        {
            try
            {
                // "ONEPOINTFIVE" must be one word, matching StopBitsToStr. Numeric text returns
                // idefault.
                if (s.ToString().Trim() != "")
                    switch (s.ToString().Trim().ToUpper())
                    {
                        case "NONE":
                            return System.IO.Ports.StopBits.None;
                        case "ONE":
                            return System.IO.Ports.StopBits.One;
                        case "ONEPOINTFIVE":
                            return System.IO.Ports.StopBits.OnePointFive;
                        case "TWO":
                            return System.IO.Ports.StopBits.Two;
                    }
                return idefault;
            }
            catch
            {
                return idefault;
            }
        }
        public static string StopBitsToStr(System.IO.Ports.StopBits s)
        {
            try
            {
                switch (s)
                {
                    case System.IO.Ports.StopBits.None:
                        return "NONE";
                    case System.IO.Ports.StopBits.One:
                        return "ONE";
                    case System.IO.Ports.StopBits.OnePointFive:
                        return "ONEPOINTFIVE";
                    case System.IO.Ports.StopBits.Two:
                        return "TWO";

                    default:
                        return "NONE";
                }

            }
            catch
            {
                return "NONE";
            }
        }
        public static System.IO.Ports.StopBits IntStopBitsToStopBits(int s)
        {
            try
            {
                // This numbering puts OnePointFive at 2 and Two at 3, unlike the StopBits enum's
                // own numbers. A stored code must therefore go through this method rather than a
                // cast. Any code outside 0 to 3 gives None.
                switch (s)
                {
                    case 0:
                        return System.IO.Ports.StopBits.None;
                    case 1:
                        return System.IO.Ports.StopBits.One;
                    case 2:
                        return System.IO.Ports.StopBits.OnePointFive;
                    case 3:
                        return System.IO.Ports.StopBits.Two;

                    default:
                        return System.IO.Ports.StopBits.None;
                }
            }
            catch
            {
                return System.IO.Ports.StopBits.None;
            }
        }
        public static int StopBitsToIntStopBits(System.IO.Ports.StopBits s)
        {
            try
            {
                // This is the inverse of IntStopBitsToStopBits, so a round trip through both
                // returns the same StopBits.
                switch (s)
                {
                    case System.IO.Ports.StopBits.None:
                        return 0;
                    case System.IO.Ports.StopBits.One:
                        return 1;
                    case System.IO.Ports.StopBits.OnePointFive:
                        return 2;
                    case System.IO.Ports.StopBits.Two:
                        return 3;

                    default:
                        return 0;
                }
            }
            catch
            {
                return 0;
            }
        }
        public static int SetTimeProcess(double ProcessTimer, int Cycle_Time, int workCycle_Time)
        {
            try
            {
                // Math.Round with no mode rounds halves to the nearest even number, so 2.5 gives 2
                // and 3.5 gives 4. NaN or a value beyond the int range throws, and the method
                // returns -1.
                int time_write = System.Convert.ToInt32(System.Math.Round(ProcessTimer, 0));

                // The sum is capped at Cycle_Time. With ProcessTimer 12.6, workCycle_Time 30 and
                // Cycle_Time 60, the result is 13 + 30 = 43; with ProcessTimer 40 the sum 70 is
                // capped to 60.
                if ((time_write + workCycle_Time) < Cycle_Time) { return time_write + workCycle_Time; }
                else return Cycle_Time;
            }
            catch
            {
                return -1;
            }
        }
    }


}
