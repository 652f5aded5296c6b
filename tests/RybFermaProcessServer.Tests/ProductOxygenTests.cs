/*
 * Drives the grow-out and oxygen controllers directly against the shared database. Each test
 * resets the database and writes levels, the water meter or oxygen readings into readdata. It then
 * starts a controller with Init and StartProcess, changes a reading, and waits for the group units
 * to switch. Drain slots go into the processproduct row as minutes of the day around now. They are
 * put back in finally, because Db.Reset leaves that table alone.
 */
using System;
using Xunit;

namespace RybFermaProcessServer.Tests
{
    /// <summary>
    /// Grow-out (process 8: levels UPE 1001 and UEPV 501; groups NG1 1002, NG2 1004, NG4 1006,
    /// NG5 1008, NGV_EPV 1010, NGV_PE_EPV 1012; meter WM_BFP 1015), oxygen (process 9: groups
    /// NG6 1101 and NGKV_EPV 1103, oxygen DO 1105 with its thermometer 1106) and the start of
    /// production (process 10). A group's first unit is the one it starts.
    /// </summary>
    public class ProductOxygenTests
    {
        // 50.0 and 80.0 as the high word of a float (the low word is 0).
        const int Oxygen50 = 0x4248, Oxygen80 = 0x42A0;

        /// <summary>
        /// Unlike StartOxygen, this does not call Farm.Setup. Each product test calls it first, so
        /// that the processproduct row can be written before the controller starts.
        /// </summary>
        static ProcessProduct StartProduct()
        {
            var product = new ProcessProduct { AppDir = WorkData.AppDir };
            product.Init();
            product.StartProcess();
            return product;
        }

        static ProcessOxygen StartOxygen()
        {
            Farm.Setup();
            Db.Set(501, 5400); Db.Set(1105, Oxygen50); Db.Set(1106, 250);
            Db.Set(1101, 0); Db.Set(1103, 0);
            var oxygen = new ProcessOxygen { AppDir = WorkData.AppDir };
            oxygen.Init();
            oxygen.StartProcess();
            return oxygen;
        }

        [Fact]
        public void ProductRunsGroupsByLevelsAndDrainsItsSlotVolume()
        {
            Farm.Setup();
            Db.Set(1001, 5400); Db.Set(501, 5400); Db.Set(1015, 100);
            // All six unit outputs start at 0 so that each switch-on can be seen.
            foreach (int unit in new[] { 1002, 1004, 1006, 1008, 1010, 1012 }) Db.Set(unit, 0);
            int minute = DateTime.Now.Hour * 60 + DateTime.Now.Minute;
            // With both button columns at 1, the test expects all six units to run. time1 and
            // time2 frame a slot around now, clamped to 0 to 1439, and Liter1 is that slot's drain
            // volume.
            Db.Exec("UPDATE processproduct SET Button_NG5=1, Button_NGV_PE_EPV=1, time1=@p0, time2=@p1, Liter1=50 WHERE id=8",
                Math.Max(0, minute - 1), Math.Min(1439, minute + 5));
            var product = StartProduct();
            try
            {
                foreach (int unit in new[] { 1002, 1004, 1006, 1008, 1010, 1012 }) Assert.True(Db.WaitValue(unit, 1));
                int drained = Farm.Count("ProcessProduct.msg", "СЛИВ ГРЯЗНОЙ ВОДЫ - 60 литр.");
                // The meter moves from 100 to 160. That is 60 above its reading at the start and
                // over Liter1's 50, so NG4 (1006) is expected to stop and 60 litres to be logged.
                Db.Set(1015, 160);
                Assert.True(Db.WaitValue(1006, 0));
                Assert.True(Farm.WaitLog("ProcessProduct.msg", "СЛИВ ГРЯЗНОЙ ВОДЫ - 60 литр.", drained));
                // UPE dropping from 5400 to 4500 is expected to stop NG2 (1004).
                Db.Set(1001, 4500);
                Assert.True(Db.WaitValue(1004, 0));
            }
            finally
            {
                product.StopProcess();
                // Db.Reset does not reset processproduct, so the buttons and the slot are cleared
                // here.
                Db.Exec("UPDATE processproduct SET Button_NG5=0, Button_NGV_PE_EPV=0, time1=NULL, time2=NULL, Liter1=NULL WHERE id=8");
            }
            // Once stopped, the controller is expected to leave NG1 off.
            Assert.Equal(0, Db.Value(1002));
        }

        [Fact]
        public void ProductDrainsTheDaysLastSlotUntilTheNextDaysFirst()
        {
            Farm.Setup();
            Db.Set(1001, 5400); Db.Set(501, 5400); Db.Set(1015, 100); Db.Set(1006, 0);
            // Before 00:30 the first slot time clamps to 0, and at 00:00 both slot times are 0.
            int minute = DateTime.Now.Hour * 60 + DateTime.Now.Minute;
            // Slot 2 is the current and last one: it ends at time1 of the next day.
            Db.Exec("UPDATE processproduct SET time1=@p0, time2=@p1, Liter2=100 WHERE id=8", Math.Max(0, minute - 30), Math.Max(0, minute - 1));
            var product = StartProduct();
            try
            {
                Assert.True(Db.WaitValue(1006, 1));
                int drained = Farm.Count("ProcessProduct.msg", "СЛИВ ГРЯЗНОЙ ВОДЫ - 101 литр.");
                // 201 is 101 above the starting reading of 100, which is over Liter2's 100. The
                // drain should end and 101 litres should be logged.
                Db.Set(1015, 201);
                Assert.True(Db.WaitValue(1006, 0));
                Assert.True(Farm.WaitLog("ProcessProduct.msg", "СЛИВ ГРЯЗНОЙ ВОДЫ - 101 литр.", drained));
            }
            finally
            {
                product.StopProcess();
                Db.Exec("UPDATE processproduct SET time1=NULL, time2=NULL, Liter2=NULL WHERE id=8");
            }
        }

        [Fact]
        public void ProductPumpErrorStopsTheGroupsAndIsLogged()
        {
            Farm.Setup();
            Db.Set(1001, 5400); Db.Set(501, 5400); Db.Set(1015, 0); Db.Set(1002, 0); Db.Set(1004, 0);
            var product = StartProduct();
            int errors = Farm.Count("ProcessProduct.err", "ОШИБКА:");
            try
            {
                Assert.True(Db.WaitValue(1002, 1));
                // The test treats 1 on 6002 as an error on NG1's pump. Both NG1 and NG2 are
                // expected to stop.
                Db.Set(6002, 1);
                Assert.True(Db.WaitValue(1002, 0));
                Assert.True(Db.WaitValue(1004, 0));
                Assert.True(Farm.WaitLog("ProcessProduct.err", "ОШИБКА:", errors));
            }
            finally
            {
                product.StopProcess();
            }
        }

        [Fact]
        public void OxygenRunsBelowVmaxByTheMeasuredTemperatureAndStopsAbove()
        {
            // 50 reads 5.8 mg/l at the measured 25.0 C, 8.7 at the default 18 C; VMAX is 8.
            var oxygen = StartOxygen();
            try
            {
                Assert.True(Db.WaitValue(1101, 1));
                Assert.True(Db.WaitValue(1103, 1));
                // 80.0 is expected to read above VMAX at 25.0 C, so both groups should stop.
                Db.Set(1105, Oxygen80);
                Assert.True(Db.WaitValue(1101, 0));
                Assert.True(Db.WaitValue(1103, 0));
            }
            finally
            {
                oxygen.StopProcess();
            }
        }

        [Fact]
        public void OxygenSensorErrorStopsTheGroupsAndIsLogged()
        {
            var oxygen = StartOxygen();
            int errors = Farm.Count("ProcessOxygen.err", "ДАТЧИК СОДЕРЖАНИЯ КИСЛОРОДА[DO]");
            try
            {
                Assert.True(Db.WaitValue(1101, 1));
                // The test treats 1 on 6105 as the oxygen sensor's error.
                Db.Set(6105, 1);
                Assert.True(Db.WaitValue(1101, 0));
                Assert.True(Farm.WaitLog("ProcessOxygen.err", "ДАТЧИК СОДЕРЖАНИЯ КИСЛОРОДА[DO]", errors));
            }
            finally
            {
                oxygen.StopProcess();
            }
        }
    }
}
