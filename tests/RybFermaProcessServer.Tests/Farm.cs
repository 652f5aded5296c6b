using System;
using System.IO;
using System.Linq;
using System.Text;

namespace RybFermaProcessServer.Tests
{
    /// <summary>
    /// The program folder of the tests: RybFerma.config and the shipped Data/ files, DataLog/ logs.
    /// </summary>
    static class Farm
    {
        public static void Setup()
        {
            Db.Reset();
            WorkData.AppDir = AppDomain.CurrentDomain.BaseDirectory;
            Directory.CreateDirectory(Path.Combine(WorkData.AppDir, "DataLog"));
            WorkData.LoadSetting();
        }

        public static string Log(string name)
        {
            string path = Path.Combine(WorkData.AppDir, "DataLog", name);
            return File.Exists(path) ? File.ReadAllText(path, Encoding.GetEncoding(1251)) : "";
        }

        public static int Count(string name, string part)
        {
            return Log(name).Split('\n').Count(l => l.Contains(part));
        }

        /// <summary>Waits until the log has more lines with this text than it had before.</summary>
        public static bool WaitLog(string name, string part, int before, int seconds = 10)
        {
            return Db.WaitFor(() => Count(name, part) > before, seconds);
        }
    }
}
