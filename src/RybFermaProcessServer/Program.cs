/*
 * Entry point of the Windows service. It first removes leftover .old and .update copies of its own
 * executable, then hands a ServiceProcess instance to ServiceBase.Run, which blocks until the
 * service stops.
 */
using System;
using System.ServiceProcess;
using System.IO;

namespace RybFermaProcessServer
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            DeleteOldUpdateFile(AppDomain.CurrentDomain.BaseDirectory + @"\" + AppDomain.CurrentDomain.FriendlyName);

            ServiceProcess serviceProcess = new ServiceProcess();
            ServiceBase[] ServicesToRun;
            
            ServicesToRun = new ServiceBase[] { new ServiceProcess() };

            ServiceBase.Run(ServicesToRun);
        }
        private static void DeleteOldUpdateFile(String FileName)
        {
            DeleteFile(FileName + ".old");
            DeleteFile(FileName + ".update");
            // Numbered copies are removed as well, with suffixes 0 to 19, from name.old0 and
            // name.update0 through name.old19 and name.update19.
            for (Int32 i = 0; i < 20; i++)
            {
                DeleteFile(FileName + ".old" + i.ToString());
                DeleteFile(FileName + ".update" + i.ToString());
            }
        }
        private static void DeleteFile(String FileName)
        {
            try
            {
                // Any failure, such as a file that is still locked, is swallowed, so startup
                // always goes on to ServiceBase.Run.
                if (File.Exists(FileName)) File.Delete(FileName);
            }
            catch { }
        }
    }
}
