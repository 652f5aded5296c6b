/*
 * Integration tests for the water supply and heating controllers. Each test seeds readdata values,
 * calls Init and then StartProcess on a controller, and polls the write values of pumps and valves
 * while it moves readings across thresholds. Error and message logs are counted before the action,
 * so WaitLog waits only for new lines. Two tests check stopping: one holds a table lock so that a
 * tick is blocked mid-read during StopProcess, and the other checks that no tick runs after the
 * stop returns. The last test calls a sensor's WriteValue directly, without a controller.
 */
using System.Threading;
using MySql.Data.MySqlClient;
using RybFerma;
using Xunit;

namespace RybFermaProcessServer.Tests
{
    /// <summary>
    /// Water supply and heating controllers with the shipped Data/ files. Device ids are those
    /// files' IdRead; levels read 1000 over 9000 (VU 900, NormU 600, SU 400, NU 200), temperatures in tenths.
    /// </summary>
    public class WaterTests
    {
        /// <summary>NE with its tank low (level 300) and valve KNE closed.</summary>
        static ProcessNE StartNe(int meter)
        {
            Farm.Setup();
            // The meter argument seeds device 103; the NE fill test derives the litres it logs
            // from how far this value moves.
            Db.Set(101, 2700); Db.Set(102, 0); Db.Set(103, meter);
            var ne = new ProcessNE { AppDir = WorkData.AppDir };
            ne.Init();
            ne.StartProcess();
            return ne;
        }

        /// <summary>Hot_P with NE full enough, ENP below norm and cold, its pumps and valve off.</summary>
        static ProcessHot_P StartHotP()
        {
            Farm.Setup();
            // ENP level 3000 and temperature 200 leave top-up pump 203 and heater 204 both due to
            // switch on.
            Db.Set(101, 5400); Db.Set(202, 3000); Db.Set(201, 200);
            Db.Set(203, 0); Db.Set(204, 0); Db.Set(205, 0);
            var hot = new ProcessHot_P { AppDir = WorkData.AppDir };
            hot.Init();
            hot.StartProcess();
            return hot;
        }

        [Fact]
        public void NeFillsStorageTankAndLogsLitresAdded()
        {
            var ne = StartNe(100);
            int added = Farm.Count("ProcessNE.msg", "ДОЛИВ СВЕЖЕЙ ВОДЫ - 50");
            try
            {
                Assert.True(Db.WaitValue(102, 1));
                // The meter moves from 100 to 150 before the level reaches 8100, so when the valve
                // closes the logged amount is 150 − 100 = 50.
                Db.Set(103, 150);
                Db.Set(101, 8100);
                Assert.True(Db.WaitValue(102, 0));
                Assert.True(Farm.WaitLog("ProcessNE.msg", "ДОЛИВ СВЕЖЕЙ ВОДЫ - 50", added));
            }
            finally
            {
                ne.StopProcess();
            }
        }

        [Fact]
        public void HotPTopsUpUnlessValveOpenAndHeatsWhileLevelAllows()
        {
            var hot = StartHotP();
            try
            {
                Assert.True(Db.WaitValue(203, 1));
                Assert.True(Db.WaitValue(204, 1));
                // Opening the spawning valve 205 is expected to stop top-up pump 203, since both
                // feed the same tank.
                Db.Set(205, 1);
                Assert.True(Db.WaitValue(203, 0));
                // Level 900 is low enough that heater 204 must switch off, so heating depends on
                // level as well as temperature.
                Db.Set(202, 900);
                Assert.True(Db.WaitValue(204, 0));
            }
            finally
            {
                hot.StopProcess();
            }
        }

        [Fact]
        public void HotTStopsTopUpAtTopLevelAndHeatingAtMaxTemperature()
        {
            Farm.Setup();
            Db.Set(101, 5400); Db.Set(302, 3000); Db.Set(301, 200);
            Db.Set(303, 0); Db.Set(304, 0);
            var hot = new ProcessHot_T { AppDir = WorkData.AppDir };
            hot.Init();
            hot.StartProcess();
            try
            {
                Assert.True(Db.WaitValue(303, 1));
                Assert.True(Db.WaitValue(304, 1));
                // Level 8100 counts as the top level for ENT and stops top-up pump 303.
                Db.Set(302, 8100);
                Assert.True(Db.WaitValue(303, 0));
                // Temperature 280 reaches the heating maximum and stops heater 304.
                Db.Set(301, 280);
                Assert.True(Db.WaitValue(304, 0));
            }
            finally
            {
                hot.StopProcess();
            }
        }

        [Fact]
        public void HotDolivPFillsBiofilterOnlyWhileDrainValveClosed()
        {
            Farm.Setup();
            // Biofilter level 3000 with pump 402 off and drain valve 403 closed, fed from an ENP
            // tank that is full and warm.
            Db.Set(401, 3000); Db.Set(402, 0); Db.Set(403, 0);
            Db.Set(202, 5400); Db.Set(201, 250);
            var doliv = new ProcessHotDoliv_P { AppDir = WorkData.AppDir };
            doliv.Init();
            doliv.StartProcess();
            try
            {
                Assert.True(Db.WaitValue(402, 1));
                // Opening drain valve 403 must stop filling even though the biofilter level is
                // still low.
                Db.Set(403, 1);
                Assert.True(Db.WaitValue(402, 0));
            }
            finally
            {
                doliv.StopProcess();
            }
        }

        [Fact]
        public void NeStopClosesTheValveAfterATickStillReadingItsSensors()
        {
            Farm.Setup();
            Db.Set(101, 2700); Db.Set(102, 0); Db.Set(103, 0);
            var ne = new ProcessNE { AppDir = WorkData.AppDir };
            ne.Init();
            using (var con = new MySqlConnection(Db.Conn))
            {
                // Slow reads: the first tick waits on readdata until the stop has begun.
                con.Open();
                // The write lock makes the first tick block on readdata. StopProcess then starts
                // on another thread while that tick is blocked, and after the unlock the stop must
                // finish within 10 seconds.
                new MySqlCommand("LOCK TABLES readdata WRITE", con).ExecuteNonQuery();
                ne.StartProcess();
                Thread.Sleep(500);
                var stop = new Thread(ne.StopProcess);
                stop.Start();
                Thread.Sleep(1000);
                new MySqlCommand("UNLOCK TABLES", con).ExecuteNonQuery();
                Assert.True(stop.Join(10000));
            }
            Thread.Sleep(500);
            // The blocked tick read a low tank that would open valve 102, yet after the stop the
            // valve is expected to be closed.
            Assert.Equal(0, Db.Value(102));
        }

        [Fact]
        public void HotDolivTFillsWhileWarmAndItsStopSwitchesThePumpOffForGood()
        {
            Farm.Setup();
            Db.Set(501, 3000); Db.Set(502, 0);
            Db.Set(302, 5400); Db.Set(301, 250);
            // Process 31 is marked as running so the test can see StopProcess reset SostProcess to
            // 0.
            Db.Exec("UPDATE workprocess SET SostProcess=1 WHERE id=31");
            int ends = Farm.Count("ProcessHotDoliv_T.msg", "ЗАВЕРШЕНИЕ РЕЖИМА");
            var doliv = new ProcessHotDoliv_T { AppDir = WorkData.AppDir };
            doliv.Init();
            doliv.StartProcess();
            Assert.True(Db.WaitValue(502, 1));
            doliv.StopProcess();

            // StopProcess is expected to switch pump 502 off before it returns, log one end entry
            // and clear the process state.
            Assert.Equal(0, Db.Value(502));
            Assert.Equal(ends + 1, Farm.Count("ProcessHotDoliv_T.msg", "ЗАВЕРШЕНИЕ РЕЖИМА"));
            Assert.Equal(0, System.Convert.ToInt32(Db.Scalar("SELECT SostProcess FROM workprocess WHERE id=31")));
            // No tick after the stop: a cold tank would switch the pump off again.
            Db.Set(502, 1); Db.Set(301, 200);
            System.Threading.Thread.Sleep(1000);
            Assert.Equal(1, Db.Value(502));
        }

        [Fact]
        public void PumpErrorSwitchesPumpsOffAndIsLogged()
        {
            var hot = StartHotP();
            int errors = Farm.Count("ProcessHot_P.err", "ОШИБКА:");
            try
            {
                Assert.True(Db.WaitValue(203, 1));
                Assert.True(Db.WaitValue(204, 1));
                // Setting 5204 raises a pump error, which must switch off both pumps and log an
                // error.
                Db.Set(5204, 1);
                Assert.True(Db.WaitValue(203, 0));
                Assert.True(Db.WaitValue(204, 0));
                Assert.True(Farm.WaitLog("ProcessHot_P.err", "ОШИБКА:", errors));
            }
            finally
            {
                hot.StopProcess();
            }
        }

        [Fact]
        public void ValveErrorClosesTheValveAndIsLogged()
        {
            var ne = StartNe(0);
            int errors = Farm.Count("ProcessNE.err", "ОШИБКА: КРАН");
            try
            {
                Assert.True(Db.WaitValue(102, 1));
                // Setting 5102 raises a valve error, which must close valve 102 and log an error
                // naming the valve.
                Db.Set(5102, 1);
                Assert.True(Db.WaitValue(102, 0));
                Assert.True(Farm.WaitLog("ProcessNE.err", "ОШИБКА: КРАН", errors));
            }
            finally
            {
                ne.StopProcess();
            }
        }

        [Fact]
        public void NeTakesADeviceWithNoReadingForAReadError()
        {
            Farm.Setup();
            Db.Set(101, 2700); Db.Set(103, 0);
            // With no reading for 102, NE must log a read error and never write to that device.
            Db.Exec("DELETE FROM readdata WHERE Id=102");
            int errors = Farm.Count("ProcessNE.err", "Ошибка чтения устройства [102]");
            var ne = new ProcessNE { AppDir = WorkData.AppDir };
            ne.Init();
            ne.StartProcess();
            try
            {
                Assert.True(Farm.WaitLog("ProcessNE.err", "Ошибка чтения устройства [102]", errors));
                Assert.Equal(0, System.Convert.ToInt32(Db.Scalar("SELECT COUNT(*) FROM writedata WHERE id=102")));
            }
            finally
            {
                ne.StopProcess();
                // Restores the reading for 102 deleted above so that later tests find the device.
                Db.Set(102, 0);
            }
        }

        [Fact]
        public void ValveReadThroughABitIsWrittenWholeToAWriteRegisterWithNoBit()
        {
            Farm.Setup();
            // The valve reads through bit 3 of 9001 but has no bit on write register 9002, so the
            // write is expected to store the whole value with BitSeting 0.
            var valve = new RybFermaSensors.WaterValve { IDRead = 9001, Bit = 3, IDWrite = 9002, connSQLString = WorkData.ConnStrSQL };
            Assert.True(valve.WriteValue(true));
            Assert.Equal(0, System.Convert.ToInt32(Db.Scalar("SELECT BitSeting FROM writedata WHERE id=9002")));
        }
    }
}
