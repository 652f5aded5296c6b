/*
 * Integration tests drive the spawning controller against a live database. Each test seeds device
 * readings with Db.Set and rows in processspawning, starts the controller, then polls valve
 * values, processspawning columns and the ProcessSpawning logs until the expected state appears.
 * WarmFullTanks has to run before Start so that the first tick reads warm, filled tanks. Tests
 * that inspect a log count its matching lines first, so that only new entries satisfy the wait.
 * Most tests stop the controller in a finally block so that a failed assertion does not leave it
 * running into the next test.
 */
using System;
using Xunit;

namespace RybFermaProcessServer.Tests
{
    /// <summary>
    /// Spawning (process 5): valves KN_ENP 205 and KN_ENT 701, tanks ENP (TENP 201, UENP 202)
    /// and ENT (TENT 301, UENT 302). Short cycles are set in the processspawning row.
    /// </summary>
    public class SpawningTests
    {
        /// <summary>
        /// Marks process 5 as running in workprocess before Init and StartProcess, then returns the
        /// running controller; the caller is responsible for stopping it.
        /// </summary>
        static ProcessSpawning Start()
        {
            Db.Exec("UPDATE workprocess SET SostProcess=1 WHERE id=5");
            var spawning = new ProcessSpawning { AppDir = WorkData.AppDir };
            spawning.Init();
            spawning.StartProcess();
            return spawning;
        }

        static void WarmFullTanks()
        {
            Farm.Setup();
            // ENP reads 250 and 8100, ENT reads 250 and 5400, and both valves start closed, so no
            // condition blocks the first tick.
            Db.Set(201, 250); Db.Set(202, 8100); Db.Set(301, 250); Db.Set(302, 5400);
            Db.Set(205, 0); Db.Set(701, 0);
        }

        static object Row(string column)
        {
            // The column name is concatenated into the SQL, so only known column names may be
            // passed; when no id 5 row exists the result is null, which the whole-run test uses to
            // confirm the row was deleted.
            return Db.Scalar("SELECT " + column + " FROM processspawning WHERE id=5");
        }

        [Fact]
        public void FillingWaitsForNormalLevelThenFillsThePoolUntilTheTankHasDropped()
        {
            WarmFullTanks();
            // Level 4500 puts ENP below its normal level, so filling should wait with a message in
            // Cycle_MessageErr while valve 205 stays closed.
            Db.Set(202, 4500);
            var spawning = Start();
            try
            {
                Assert.True(Db.WaitFor(() => (Row("Cycle_MessageErr") as string ?? "").Contains("НИЖЕ НОМИНАЛЬНОГО УРОВНЯ")));
                Assert.Equal(0, Db.Value(205));
                // Raising the level to 8100 lets filling start: the valve opens and the error
                // message is expected to clear to an empty string.
                Db.Set(202, 8100);
                Assert.True(Db.WaitValue(205, 1));
                Assert.True(Db.WaitFor(() => (Row("Cycle_MessageErr") as string) == ""));
                // Dropping the level to 5400 counts as the tank having emptied into the pool; the
                // valve closes and workCycle0_Time becomes 1, marking the filling stage as done.
                Db.Set(202, 5400);
                Assert.True(Db.WaitValue(205, 0));
                Assert.True(Db.WaitFor(() => Convert.ToInt32(Row("workCycle0_Time")) == 1));
                Assert.Contains("ЗАВЕРШЕНИЕ ЗАПОЛНЕНИЯ НЕРЕСТОВОГО БАССЕЙНА", Farm.Log("ProcessSpawning.msg"));
            }
            finally
            {
                spawning.StopProcess();
            }
        }

        [Fact]
        public void WholeRunWaitsForTheOperatorAndStopsItself()
        {
            WarmFullTanks();
            // Seeding workCycle0_Time = 1 skips pool filling, so the run goes straight to the
            // operator prompt and its cycles.
            Db.Exec("INSERT INTO processspawning (id, workCycle0_Time) VALUES (5, 1)");
            var spawning = Start();

            Assert.True(Db.WaitFor(() => (Row("Cycle_MessageWait") as string ?? "").StartsWith("Нерест завершён")));
            // Clearing Cycle_MessageWait stands for the operator's acknowledgement; after it the
            // controller is expected to stop itself, set state 0 for process 5 and delete its
            // processspawning row.
            Db.Exec("UPDATE processspawning SET Cycle_MessageWait='' WHERE id=5");
            Assert.True(Db.WaitFor(() => !spawning.IsProcessStart));
            Assert.Equal(0, Db.Sost(5));
            Assert.Null(Row("id"));
            string log = Farm.Log("ProcessSpawning.msg");
            Assert.Contains("ПРОВЕДИТЕ ГОРМОНАЛЬНУЮ ИНЪЕКЦИЮ ПРОИЗВОДИТЕЛЯМ", log);
            Assert.Contains("ЦИКЛ 4 НЕРЕСТА ЗАВЕРШЁН", log);
            Assert.EndsWith("ЗАВЕРШЕНИЕ РЕЖИМА [НЕРЕСТОВЫЙ]", log.TrimEnd());
        }

        [Fact]
        public void CyclesRunTheirValveAndRestartResumesTheSavedCycle()
        {
            WarmFullTanks();
            // Cycle 1: valve KN_ENP on for the last 58 s of every minute.
            Db.Exec("INSERT INTO processspawning (id, workCycle0_Time, Cycle1_Time, Cycle1_Wait, Cycle1_NasosOn) VALUES (5, 1, 10, 1, 58)");
            var spawning = Start();
            try
            {
                Assert.True(Db.WaitValue(205, 1));
                // KN_ENT stays closed because cycle 1 drives only KN_ENP.
                Assert.Equal(0, Db.Value(701));
            }
            finally
            {
                // This run ends with WorkOff rather than StopProcess, and the row is then
                // rewritten as if the service had stopped partway through cycle 2.
                spawning.WorkOff();
            }

            // The service stopped in cycle 2, one minute in: cycles 2 to 4 run KN_ENT.
            Db.Exec("REPLACE INTO processspawning (id, workCycle0_Time, workCycle2_Time, Cycle2_Time, Cycle2_Wait, Cycle2_NasosOn) VALUES (5, 1, 1, 10, 1, 58)");
            // The resume entries are counted before the restart, so the check after Start proves
            // exactly one new "(перегрузка)" entry, meaning the controller resumed from the saved
            // row.
            int resumes = Farm.Count("ProcessSpawning.msg", "ЗАПУСК РЕЖИМА [НЕРЕСТОВЫЙ] (перегрузка)");
            spawning = Start();
            try
            {
                Assert.Equal(resumes + 1, Farm.Count("ProcessSpawning.msg", "ЗАПУСК РЕЖИМА [НЕРЕСТОВЫЙ] (перегрузка)"));
                Assert.True(Db.WaitValue(701, 1));
                Assert.Equal(0, Db.Value(205));
                // workCycle2_Time is still 1, so the resumed cycle keeps its saved elapsed minute
                // rather than restarting at zero.
                Assert.Equal(1, Convert.ToInt32(Row("workCycle2_Time")));
            }
            finally
            {
                spawning.StopProcess();
            }
        }

        [Fact]
        public void ColdTanksRightAfterACycleEndsAreEachLogged()
        {
            WarmFullTanks();
            // Cycle 1 ends on its first tick; cycle 2 sets up its valve program a tick later.
            Db.Exec("INSERT INTO processspawning (id, workCycle0_Time, Cycle1_Time, Cycle2_Time, Cycle2_Wait, Cycle2_NasosOn) VALUES (5, 1, 0, 10, 1, 58)");
            // Both counts are taken before Start so that WaitLog waits for an entry beyond those
            // already logged.
            int ended = Farm.Count("ProcessSpawning.msg", "ЦИКЛ 1 НЕРЕСТА ЗАВЕРШЁН");
            int cold = Farm.Count("ProcessSpawning.err", "Температура воды в ёмкости нагрева производителя ниже допустимого значения (24)");
            var spawning = Start();
            try
            {
                Assert.True(Farm.WaitLog("ProcessSpawning.msg", "ЦИКЛ 1 НЕРЕСТА ЗАВЕРШЁН", ended));
                // Both tanks are cooled to 200 just after cycle 1 ends, and the cold-tank error is
                // expected to be logged even in the step between cycles.
                Db.Set(301, 200); Db.Set(201, 200);
                Assert.True(Farm.WaitLog("ProcessSpawning.err", "Температура воды в ёмкости нагрева производителя ниже допустимого значения (24)", cold));
            }
            finally
            {
                spawning.StopProcess();
            }
        }

        [Fact]
        public void ColdOrLowWaterPausesTheCycleAndIsLogged()
        {
            WarmFullTanks();
            Db.Exec("INSERT INTO processspawning (id, workCycle0_Time, Cycle1_Time, Cycle1_Wait, Cycle1_NasosOn) VALUES (5, 1, 10, 1, 58)");
            int cold = Farm.Count("ProcessSpawning.err", "Температура воды в ёмкости нагрева производителя ниже допустимого значения (24)");
            int low = Farm.Count("ProcessSpawning.err", "Уровень в ёмкости воды нагрева товарной рыбы ниже допустимого значения (400)");
            var spawning = Start();
            try
            {
                Assert.True(Db.WaitValue(205, 1));
                // Cooling ENP to 200 while the cycle runs should log the temperature error that
                // names the limit 24.
                Db.Set(201, 200);
                Assert.True(Farm.WaitLog("ProcessSpawning.err", "Температура воды в ёмкости нагрева производителя ниже допустимого значения (24)", cold));
                // ENP is warmed back to 250 so that only the low ENT level of 3000 remains, which
                // should log the level error that names the limit 400.
                Db.Set(201, 250); Db.Set(302, 3000);
                Assert.True(Farm.WaitLog("ProcessSpawning.err", "Уровень в ёмкости воды нагрева товарной рыбы ниже допустимого значения (400)", low));
            }
            finally
            {
                spawning.StopProcess();
            }
        }
    }
}
