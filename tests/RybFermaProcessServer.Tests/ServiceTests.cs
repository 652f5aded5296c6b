/*
 * Runs the service class in-process through a subclass that exposes OnStart and OnStop. Two tests
 * instead run it as an outside process under mono-service or installutil. The in-process tests
 * reset the database, start the service, and switch processes on or off through
 * workprocess.SostProcess. They then wait for the polling timer to act, reading a non-null
 * TimeCurrent as the sign that a controller ran. The last tests call Program's private cleanup
 * through reflection and load Constants from a temporary INI file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using RybFerma;
using Xunit;

namespace RybFermaProcessServer.Tests
{
    /// <summary>
    /// The service as mono-service runs it: OnStart, the polling timer, OnStop.
    /// </summary>
    public class ServiceTests
    {
        /// <summary>
        /// OnStart and OnStop are protected, so this subclass makes them callable from the tests.
        /// </summary>
        class Service : ServiceProcess
        {
            public void StartService() { OnStart(new string[0]); }
            public void StopService() { OnStop(); }
        }

        [Fact]
        public void StartReadsSettingsAndLogsStartAndStop()
        {
            Db.Reset();
            var service = new Service();
            Assert.True(Directory.Exists(Path.Combine(WorkData.AppDir, "DataLog")));
            Assert.True(Directory.Exists(Path.Combine(WorkData.AppDir, "Data")));
            int starts = Farm.Count("RybFermaService.log", "Start server RybFermaProcessServer [OnStart]");
            int stops = Farm.Count("RybFermaService.log", "Stop server RybFermaProcessServer [onStop]");
            service.StartService();
            try
            {
                // Settings are expected to be read at start: a 1000 ms timer and the rybferma
                // connection string.
                Assert.Equal(1000, WorkData.TimerInterval);
                Assert.Contains("database=rybferma", WorkData.ConnStrSQL);
                Assert.Equal(starts + 1, Farm.Count("RybFermaService.log", "Start server RybFermaProcessServer [OnStart]"));
            }
            finally
            {
                service.StopService();
            }
            // OnStop writes the stop line, so it is counted after the finally block.
            Assert.Equal(stops + 1, Farm.Count("RybFermaService.log", "Stop server RybFermaProcessServer [onStop]"));
        }

        [Fact]
        public void PollStartsRequestedDependencyAndStopsItAtZero()
        {
            Db.Reset();
            var service = new Service();
            service.StartService();
            try
            {
                Db.Exec("UPDATE workprocess SET SostProcess=1 WHERE id=2");
                // Hot water needs NE: it is requested, then started and reported as current.
                Assert.True(Db.WaitFor(() => Db.Sost(1) == 1));
                // Db.Reset sets TimeCurrent to NULL, so a value here shows that a poll has run
                // process 1.
                Assert.True(Db.WaitFor(() => Db.Scalar("SELECT TimeCurrent FROM workprocess WHERE id=1") != DBNull.Value));

                int ends = Farm.Count("ProcessNE.msg", "ЗАВЕРШЕНИЕ РЕЖИМА");
                // Both processes are switched off. The test expects NE to end exactly once when
                // neither process is requested.
                Db.Exec("UPDATE workprocess SET SostProcess=0 WHERE id IN (1, 2)");
                Assert.True(Db.WaitFor(() => Farm.Count("ProcessNE.msg", "ЗАВЕРШЕНИЕ РЕЖИМА") == ends + 1));
                Assert.Equal(0, Db.Sost(1));
            }
            finally
            {
                service.StopService();
            }
        }

        [Fact]
        public void StartOfProductionKeepsWaterSupplyStopsOtherStagesAndStopsAtZero()
        {
            Db.Reset();
            var service = new Service();
            service.StartService();
            try
            {
                // Processes 4 and 31 are brought up first, so that starting production can be seen
                // to stop them.
                Db.Exec("UPDATE workprocess SET SostProcess=1 WHERE id IN (4, 31)");
                Assert.True(Db.WaitFor(() => Db.Scalar("SELECT TimeCurrent FROM workprocess WHERE id=4") != DBNull.Value));
                Assert.True(Db.WaitFor(() => Db.Scalar("SELECT TimeCurrent FROM workprocess WHERE id=31") != DBNull.Value));
                int starts = Farm.Count("ProcessStartWork.msg", "ЗАПУСК РЕЖИМА [ПЕРВОНАЧАЛЬНОЕ НАПОЛНЕНИЕ ЁМКОСТЕЙ]");
                // The test reads process 31's start and end lines from ProcessHotDoliv_T.msg.
                int toppingStarts = Farm.Count("ProcessHotDoliv_T.msg", "ЗАПУСК РЕЖИМА");
                int toppingEnds = Farm.Count("ProcessHotDoliv_T.msg", "ЗАВЕРШЕНИЕ РЕЖИМА");
                Db.Exec("UPDATE workprocess SET SostProcess=1 WHERE id=10");
                Assert.True(Farm.WaitLog("ProcessStartWork.msg", "ЗАПУСК РЕЖИМА [ПЕРВОНАЧАЛЬНОЕ НАПОЛНЕНИЕ ЁМКОСТЕЙ]", starts));
                Assert.True(Db.WaitFor(() => Db.Sost(4) == 0));
                // The top-up stays off: later polls do not start it again.
                System.Threading.Thread.Sleep(3000);
                // The 3 s sleep spans about three ticks at the 1000 ms interval. That is enough
                // for a later poll to restart 31 if it were going to.
                Assert.Equal(0, Db.Sost(31));
                Assert.Equal(toppingStarts, Farm.Count("ProcessHotDoliv_T.msg", "ЗАПУСК РЕЖИМА"));
                // Exactly one new end line for 31 is expected, from the stop caused by the
                // production start.
                Assert.Equal(toppingEnds + 1, Farm.Count("ProcessHotDoliv_T.msg", "ЗАВЕРШЕНИЕ РЕЖИМА"));
                // Starting production is expected to bring up processes 1, 2 and 3.
                Assert.True(Db.WaitFor(() => Db.Sost(1) == 1 && Db.Sost(2) == 1 && Db.Sost(3) == 1));
                Assert.True(Db.WaitFor(() => Db.Scalar("SELECT TimeCurrent FROM workprocess WHERE id=10") != DBNull.Value));

                int ends = Farm.Count("ProcessStartWork.msg", "ЗАВЕРШЕНИЕ РЕЖИМА [ПЕРВОНАЧАЛЬНОЕ НАПОЛНЕНИЕ ЁМКОСТЕЙ]");
                Db.Exec("UPDATE workprocess SET SostProcess=0 WHERE id=10");
                Assert.True(Farm.WaitLog("ProcessStartWork.msg", "ЗАВЕРШЕНИЕ РЕЖИМА [ПЕРВОНАЧАЛЬНОЕ НАПОЛНЕНИЕ ЁМКОСТЕЙ]", ends));
            }
            finally
            {
                service.StopService();
            }
        }

        [Fact]
        public void StopSwitchesControllersOffAndLeavesTheirRowsOn()
        {
            Db.Reset();
            var service = new Service();
            service.StartService();
            Db.Exec("UPDATE workprocess SET SostProcess=1 WHERE id=1");
            Assert.True(Db.WaitFor(() => Db.Scalar("SELECT TimeCurrent FROM workprocess WHERE id=1") != DBNull.Value));
            // There is no try/finally because the stop itself is under test. The row left on is
            // cleared by the next test's Db.Reset.
            service.StopService();

            // No poll after the stop; a service stop is no process stop.
            object seen = Db.Scalar("SELECT TimeCurrent FROM workprocess WHERE id=1");
            // 2.5 s covers two timer intervals, so an unchanged TimeCurrent shows the timer is no
            // longer polling.
            System.Threading.Thread.Sleep(2500);
            Assert.Equal(seen, Db.Scalar("SELECT TimeCurrent FROM workprocess WHERE id=1"));
            Assert.Equal(1, Db.Sost(1));
        }

        [Fact]
        public void DatabaseErrorIsLoggedEachTickAndPollingGoesOn()
        {
            Db.Reset();
            var service = new Service();
            service.StartService();
            try
            {
                int errors = Farm.Count("Error_RybFermaProcessServer.log", "Ошибка работы таймера сервиса");
                string good = WorkData.ConnStrSQL;
                // Port 1 makes every connection fail, so each tick should log one timer error. Two
                // new lines show that polling went on after the first failure.
                WorkData.ConnStrSQL = good.Replace("port=3306", "port=1");
                Assert.True(Db.WaitFor(() => Farm.Count("Error_RybFermaProcessServer.log", "Ошибка работы таймера сервиса") >= errors + 2));
                // With the good string back, a process switched on afterwards is expected to run.
                WorkData.ConnStrSQL = good;

                Db.Exec("UPDATE workprocess SET SostProcess=1 WHERE id=1");
                Assert.True(Db.WaitFor(() => Db.Scalar("SELECT TimeCurrent FROM workprocess WHERE id=1") != DBNull.Value));
            }
            finally
            {
                service.StopService();
            }
        }

        static void Signal(string signal, string pid)
        {
            // Sends the named signal through kill. Waiting for kill to exit ensures the signal has
            // been sent before the next assertion.
            Process.Start("kill", "-" + signal + " " + pid).WaitForExit();
        }

        [Fact]
        public void MonoServicePausesAndContinuesOnSignals()
        {
            Farm.Setup();
            // A fresh lock path for each run. mono-service writes the pid there, and the signals
            // need it.
            string lockFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".lock");
            int starts = Farm.Count("RybFermaService.log", "Start server RybFermaProcessServer [OnStart]");
            int pauses = Farm.Count("RybFermaService.log", "Pause server RybFermaProcessServer [OnPause]");
            int continues = Farm.Count("RybFermaService.log", "Continue server RybFermaProcessServer [OnContinue]");
            var start = new ProcessStartInfo("mono-service", "--no-daemon -l:" + lockFile + " RybFermaProcessServer.exe")
            {
                WorkingDirectory = WorkData.AppDir,
                UseShellExecute = false,
            };
            using (var service = Process.Start(start))
            {
                // The pid is read only after the start line appears, by which point the lock file
                // is expected to hold it.
                Assert.True(Farm.WaitLog("RybFermaService.log", "Start server RybFermaProcessServer [OnStart]", starts));
                string pid = File.ReadAllText(lockFile).Trim();
                try
                {
                    // The test expects USR1 to log a pause and USR2 to log a continue.
                    Signal("USR1", pid);
                    Assert.True(Farm.WaitLog("RybFermaService.log", "Pause server RybFermaProcessServer [OnPause]", pauses));
                    Signal("USR2", pid);
                    Assert.True(Farm.WaitLog("RybFermaService.log", "Continue server RybFermaProcessServer [OnContinue]", continues));
                }
                finally
                {
                    // TERM ends the service. The test waits up to 10 s for it to exit before
                    // removing the lock file.
                    Signal("TERM", pid);
                    service.WaitForExit(10000);
                    File.Delete(lockFile);
                }
            }
        }

        [Fact]
        public void InstallUtilRunsProjectInstaller()
        {
            string exe = typeof(ServiceProcess).Assembly.Location;
            // installutil takes a leading '/' for an option: name the exe from its own folder.
            var start = new ProcessStartInfo("mono", "/usr/lib/mono/4.5/installutil.exe " + Path.GetFileName(exe))
            {
                WorkingDirectory = Path.GetDirectoryName(exe),
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            using (var process = Process.Start(start))
            {
                // Both streams are read before WaitForExit. The test expects the installer's
                // OnAfterInstall to appear in the combined output.
                string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
                Assert.Contains("OnAfterInstall", output);
            }
        }

        [Fact]
        public void MainRemovesSelfUpdateLeftovers()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            string exe = Path.Combine(dir, "RybFermaProcessServer.exe");
            // Plain .old and .update and numbered suffixes up to 19 are expected to be removed.
            // .old20 is expected to stay.
            string[] leftovers = { ".old", ".update", ".old0", ".update19" };
            foreach (string suffix in leftovers) File.WriteAllText(exe + suffix, "");
            File.WriteAllText(exe + ".old20", "");

            // DeleteOldUpdateFile is private and static on Program, so it is reached through
            // reflection, with the exe path as its only argument.
            typeof(ServiceProcess).Assembly.GetType("RybFermaProcessServer.Program")
                .GetMethod("DeleteOldUpdateFile", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { exe });

            foreach (string suffix in leftovers) Assert.False(File.Exists(exe + suffix));
            Assert.True(File.Exists(exe + ".old20"));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ConstantsReadFromIniInCodePage1251WithoutRegardToCase()
        {
            string ini = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ini");
            // Written in 1251 with a comment line, mixed-case keys and a padded value, to check
            // how keys are matched and values trimmed.
            File.WriteAllText(ini, "; settings\r\n[main]\r\npotokcounterror = 7\r\n CONSTKNE_ON =  ОТКРЫТ КРАН  \r\n[OTHER]\r\nconstKNE_Off=x\r\n", Encoding.GetEncoding(1251));
            try
            {
                Constants.LoadINI(ini);
                // The test expects the lower-case key potokcounterror in [main] to set PotokCount.
                Assert.Equal(7, Constants.PotokCount);
                Assert.Equal("ОТКРЫТ КРАН", Constants.constKNE_On);
                // Another section's key is not this one's: the default stays.
                Assert.Equal("ВЫКЛЮЧЕН КРАН [ПОДАЧИ СВЕЖЕЙ ВОДЫ]", Constants.constKNE_Off);
            }
            finally
            {
                // Loading a missing file is expected to restore the defaults, as the check for
                // PotokCount at 10 after the block shows. This leaves later tests on the default
                // values.
                Constants.LoadINI(ini + ".missing");
                File.Delete(ini);
            }
            Assert.Equal(10, Constants.PotokCount);
        }
    }
}
