/*
 * Drives the incubation controller directly, without the service timer, against the shared
 * database and the DataLog files. Each test first calls WarmFullTank, which resets the database
 * through Farm.Setup and writes passing tank readings. It then calls Start, which switches process
 * 4 on in workprocess before Init and StartProcess. The tests change readdata or the processincub
 * row and poll with Db.WaitFor until pump 601, the row or a log line follows. Log lines are
 * counted before an action and waited for above that count, because the logs keep lines from
 * earlier runs.
 */
using System;
using System.IO;
using System.Text;
using Xunit;

namespace RybFermaProcessServer.Tests
{
    /// <summary>
    /// Incubation (process 4): pump NI 601, water of tank ENT from TENT 301 and UENT 302.
    /// Short stages are set in the processincub row, as the operator's screen does.
    /// </summary>
    public class IncubTests
    {
        /// <summary>
        /// Returns the running controller. AppDir chooses the folder whose Data and DataLog it
        /// uses, so a test can point it at a copy of the shipped files.
        /// </summary>
        static ProcessIncub Start(string appDir)
        {
            Db.Exec("UPDATE workprocess SET SostProcess=1 WHERE id=4");
            var incub = new ProcessIncub { AppDir = appDir };
            incub.Init();
            incub.StartProcess();
            return incub;
        }

        static void WarmFullTank()
        {
            Farm.Setup();
            // The pump starts with 250 on 301 and 5400 on 302, so the tests treat these readings
            // as acceptable. 601 starts at 0 so that a switch-on can be seen.
            Db.Set(301, 250); Db.Set(302, 5400); Db.Set(601, 0);
        }

        static object Row(string column)
        {
            // Db.Scalar gives null when row 4 is missing. The whole-run test relies on this after
            // the controller has deleted the row.
            return Db.Scalar("SELECT " + column + " FROM processincub WHERE id=4");
        }

        [Fact]
        public void WholeRunWaitsForTheOperatorAndStopsItself()
        {
            WarmFullTank();
            // A row with only its id, so every other column takes the table's default.
            Db.Exec("INSERT INTO processincub (id) VALUES (4)");
            var incub = Start(WorkData.AppDir);

            // The as string ?? "" turns both a missing row (null) and a NULL column (DBNull) into
            // "" before StartsWith is called.
            Assert.True(Db.WaitFor(() => (Row("Cycle_MessageWait") as string ?? "").StartsWith("Инкубация завершена")));
            // Clearing the wait message stands in for the operator answering it. Only after this
            // is the run expected to stop and delete its row.
            Db.Exec("UPDATE processincub SET Cycle_MessageWait='' WHERE id=4");
            Assert.True(Db.WaitFor(() => !incub.IsProcessStart));
            Assert.Equal(0, Db.Sost(4));
            Assert.Null(Row("id"));
            string log = Farm.Log("ProcessIncub.msg");
            Assert.Contains("ЭТАП 1.3 ЗАВЕРШЁН", log);
            Assert.Contains("УДАЛИТЕ ИЗ ЛОТКА ПОГИБШУЮ ИКРУ", log);
            Assert.Contains("ЦИКЛ 4 ИНКУБАЦИИ ЗАВЕРШЁН", log);
            Assert.EndsWith("ЗАВЕРШЕНИЕ РЕЖИМА [ИНКУБАТОРА]", log.TrimEnd());
        }

        [Fact]
        public void FreshRunStoresItsSettingsAndRestartResumesTheSavedStage()
        {
            WarmFullTank();
            var incub = Start(WorkData.AppDir);
            Assert.True(Db.WaitValue(601, 1));
            // Farm.Setup deleted any processincub row, so the test expects the start itself to
            // write one holding the stage settings, such as Cycle1_Time1.
            Assert.Equal(1440, Convert.ToInt32(Row("Cycle1_Time1")));
            System.Threading.Thread.Sleep(1500);   // a tick reads the pump on
            // WorkOff is expected to switch the pump off and keep the row, so the stored stage
            // times are there for the next start.
            incub.WorkOff();
            Assert.Equal(0, Db.Value(601));

            // Stage 1.2 had run 5 minutes when the service stopped.
            Db.Exec("UPDATE processincub SET workCycle1_Time2=5 WHERE id=4");
            int resumes = Farm.Count("ProcessIncub.msg", "ЗАПУСК РЕЖИМА [ИНКУБАТОРА] (перегрузка)");
            incub = Start(WorkData.AppDir);
            try
            {
                // Counted right after Start returns, with no wait, so the resume line is expected
                // to be written during Init or StartProcess.
                Assert.Equal(resumes + 1, Farm.Count("ProcessIncub.msg", "ЗАПУСК РЕЖИМА [ИНКУБАТОРА] (перегрузка)"));
                Assert.True(Db.WaitValue(601, 1));
                // The saved 5 minutes of stage 1.2 are expected to carry on, and stage 1.3 is
                // expected not to have begun.
                Assert.Equal(5, Convert.ToInt32(Row("workCycle1_Time2")));
                Assert.Equal(0, Convert.ToInt32(Row("workCycle1_Time3")));
            }
            finally
            {
                incub.StopProcess();
            }

            // The service switches the same controller on again: a fresh start, not a resume.
            int stage11 = Farm.Count("ProcessIncub.msg", "ЭТАП 1.1 НАЧАТ");
            // This time the same object is reused after StopProcess. The test expects no further
            // resume line, a fresh stage 1.1, and workCycle1_Time2 back at 0.
            Db.Exec("UPDATE workprocess SET SostProcess=1 WHERE id=4");
            incub.Init();
            incub.StartProcess();
            try
            {
                Assert.Equal(resumes + 1, Farm.Count("ProcessIncub.msg", "ЗАПУСК РЕЖИМА [ИНКУБАТОРА] (перегрузка)"));
                Assert.True(Farm.WaitLog("ProcessIncub.msg", "ЭТАП 1.1 НАЧАТ", stage11));
                Assert.Equal(0, Convert.ToInt32(Row("workCycle1_Time2")));
            }
            finally
            {
                incub.StopProcess();
            }
        }

        [Fact]
        public void ColdOrLowWaterStopsThePumpUntilItIsRight()
        {
            WarmFullTank();
            int cold = Farm.Count("ProcessIncub.err", "Температура воды в ёмкости нагрева товарной рыбы ниже допустимого значения (24)");
            int low = Farm.Count("ProcessIncub.err", "Уровень в ёмкости нагрева товарной рыбы ниже допустимого значения (400)");
            var incub = Start(WorkData.AppDir);
            try
            {
                Assert.True(Db.WaitValue(601, 1));
                // Dropping 301 from 250 to 200 is expected to stop the pump and log the
                // temperature error. Restoring 250 lets the pump run again.
                Db.Set(301, 200);
                Assert.True(Db.WaitValue(601, 0));
                Assert.True(Farm.WaitLog("ProcessIncub.err", "Температура воды в ёмкости нагрева товарной рыбы ниже допустимого значения (24)", cold));
                Db.Set(301, 250);
                Assert.True(Db.WaitValue(601, 1));
                // Dropping 302 from 5400 to 3000 is expected to stop the pump for low level.
                Db.Set(302, 3000);
                Assert.True(Db.WaitValue(601, 0));
                Assert.True(Farm.WaitLog("ProcessIncub.err", "Уровень в ёмкости нагрева товарной рыбы ниже допустимого значения (400)", low));
            }
            finally
            {
                incub.StopProcess();
            }
        }

        [Fact]
        public void LaterStagesRunThePumpAtTheEndOfEachWait()
        {
            WarmFullTank();
            // Stage 2: 10 minutes, pump on for the last 50 s of every minute.
            Db.Exec("INSERT INTO processincub (id, Cycle2_Time, Cycle2_Wait, Cycle2_NasosOn) VALUES (4, 10, 1, 50)");
            int starts = Farm.Count("ProcessIncub.msg", "ЦИКЛ 2 ИНКУБАЦИИ: ПЕРИОДИЧЕСКАЯ ПОДАЧА ВОДЫ В ЛОТОК");
            var incub = Start(WorkData.AppDir);
            try
            {
                Assert.True(Farm.WaitLog("ProcessIncub.msg", "ЦИКЛ 2 ИНКУБАЦИИ: ПЕРИОДИЧЕСКАЯ ПОДАЧА ВОДЫ В ЛОТОК", starts));
                // The pump is on for the last 50 s of each minute, so the first 10 s of a wait are
                // off. Three seconds after stage 2 starts, the pump should still read 0.
                System.Threading.Thread.Sleep(3000);
                Assert.Equal(0, Db.Value(601));
                // The 20 s limit covers the rest of that 10 s off part plus the polling slack.
                Assert.True(Db.WaitValue(601, 1, 20));
            }
            finally
            {
                incub.StopProcess();
            }
        }

        [Fact]
        public void TimedOutWaitMessageIsClearedFromTheScreen()
        {
            WarmFullTank();
            // The shipped settings with a wait message of 2 s at the start of stage 2.
            string appDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(Path.Combine(appDir, "DataLog"));
            Directory.CreateDirectory(Path.Combine(appDir, "Data"));
            foreach (string file in Directory.GetFiles(Path.Combine(WorkData.AppDir, "Data")))
                File.Copy(file, Path.Combine(appDir, "Data", Path.GetFileName(file)));
            // The appended keys fall into whatever section the shipped file ends with, because
            // IniFile keeps the last header it has seen. They are written in 1251, the code page
            // IniFile reads.
            File.AppendAllText(Path.Combine(appDir, "Data", "ProcessIncub.ini"),
                "Cycle2_MessageStartWait=Проверьте лоток\r\nCycle2_MessageStartWaitTime=2\r\n", Encoding.GetEncoding(1251));
            Db.Exec("INSERT INTO processincub (id, Cycle2_Time) VALUES (4, 10)");

            var incub = Start(appDir);
            try
            {
                Assert.True(Db.WaitFor(() => (Row("Cycle_MessageWait") as string) == "Проверьте лоток"));
                // The message is expected to be gone within 6 s, which covers its 2 s timeout plus
                // a few ticks.
                Assert.True(Db.WaitFor(() => (Row("Cycle_MessageWait") as string) == "", 6));
            }
            finally
            {
                incub.StopProcess();
                // The temporary copy is removed even when an assertion fails.
                Directory.Delete(appDir, true);
            }
        }
    }
}
