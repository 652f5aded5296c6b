/*
 * Drives the pre-sale and broodstock-holding controllers directly against the shared database.
 * StartPreSale and StartContent reset the database through Farm.Setup, write the device readings a
 * test needs, and call Init and StartProcess on a new controller. The tests then change readdata
 * or the processcontent row. They wait for devices 801, 802, 403 and the group units to follow,
 * and for error lines above the count taken beforehand.
 */
using System;
using Xunit;

namespace RybFermaProcessServer.Tests
{
    /// <summary>
    /// Pre-sale (process 6: pump NPPP 801 from tank NE, UNE 101; valve KE_PPP 802 from EPV,
    /// UEPV 501) and broodstock holding (process 7: groups NG3 901/902 and NGV_BFP 903/904,
    /// drain valve KS_BFP 403, biofilter level UBFP 401).
    /// </summary>
    public class PreSaleContentTests
    {
        static ProcessPreSale StartPreSale()
        {
            Farm.Setup();
            // Both levels are set to 5400 and both outputs to 0, so the controller's first
            // switch-on can be waited for.
            Db.Set(101, 5400); Db.Set(501, 5400); Db.Set(801, 0); Db.Set(802, 0);
            var preSale = new ProcessPreSale { AppDir = WorkData.AppDir };
            preSale.Init();
            preSale.StartProcess();
            return preSale;
        }

        static ProcessContent StartContent(int level)
        {
            Farm.Setup();
            // Devices 403 and 901 to 904 start at 0. The level comes from the caller: 5400 for a
            // normal run, 8100 to start above the drain level.
            Db.Set(401, level); Db.Set(403, 0);
            Db.Set(901, 0); Db.Set(902, 0); Db.Set(903, 0); Db.Set(904, 0);
            var content = new ProcessContent { AppDir = WorkData.AppDir };
            content.Init();
            content.StartProcess();
            return content;
        }

        [Fact]
        public void PreSaleRunsThePumpInItsWindowAndStopsItselfAfterTheWholeTime()
        {
            var preSale = StartPreSale();
            try
            {
                // Minute 0 of the cycle: the pump's window (from minute 0), not yet the valve's (38).
                Assert.True(Db.WaitValue(801, 1));
                Assert.Equal(0, Db.Value(802));
                int ends = Farm.Count("ProcessPreSale.msg", "ЗАВЕРШЕНИЕ РЕЖИМА [ПРЕДПРОДАЖНОЙ ПОДГОТОВКИ]");
                System.Threading.Thread.Sleep(1500);   // a tick reads the pump on
                // Dates process 6's start back far enough that the test expects its whole time to
                // have passed, so the controller should stop itself on its next tick.
                Db.Exec("UPDATE workprocess SET TimeStart = NOW() - INTERVAL 50401 SECOND WHERE id=6");
                Assert.True(Db.WaitFor(() => !preSale.IsProcessStart));
                Assert.Equal(0, Db.Sost(6));
                Assert.Equal(0, Db.Value(801));
                Assert.Equal(ends + 1, Farm.Count("ProcessPreSale.msg", "ЗАВЕРШЕНИЕ РЕЖИМА [ПРЕДПРОДАЖНОЙ ПОДГОТОВКИ]"));
            }
            finally
            {
                // The passing path expects the controller to have stopped on its own, so it is
                // stopped here only if it is still running.
                if (preSale.IsProcessStart) preSale.StopProcess();
            }
        }

        [Fact]
        public void PreSalePumpErrorStopsItsDevicesAndIsLogged()
        {
            var preSale = StartPreSale();
            int errors = Farm.Count("ProcessPreSale.err", "ОШИБКА:");
            try
            {
                Assert.True(Db.WaitValue(801, 1));
                // The test treats 1 on 5801 as the pump's error signal.
                Db.Set(5801, 1);
                Assert.True(Db.WaitValue(801, 0));
                Assert.True(Farm.WaitLog("ProcessPreSale.err", "ОШИБКА:", errors));
            }
            finally
            {
                preSale.StopProcess();
            }
        }

        [Fact]
        public void ContentRunsGroupsAtNormalLevelAndDrainsInItsWindow()
        {
            var content = StartContent(5400);
            try
            {
                Assert.True(Db.WaitValue(901, 1));
                Assert.True(Db.WaitValue(903, 1));

                // A drain window around now: drain 200 from 900, down to 700.
                int minute = DateTime.Now.Hour * 60 + DateTime.Now.Minute;
                Db.Set(401, 8100);
                // The window is given in minutes of the day. At 14:30 the minute is 870, so the
                // window runs from 869 to 875. The clamps keep both ends between 0 and 1439 near
                // midnight.
                Db.Exec("UPDATE processcontent SET TimeOnKran1=@p0, TimeOnNasos1=@p1, UrovWaterSliv=200 WHERE id=7",
                    Math.Max(0, minute - 1), Math.Min(1439, minute + 5));
                // A new controller is started after the row changes. StartContent's Farm.Setup
                // zeroes readdata but leaves processcontent, so the window written above survives
                // while the level is set again.
                content.StopProcess();
                content = StartContent(8100);
                Assert.True(Db.WaitValue(403, 1));
                Assert.Equal(0, Db.Value(901));
                Assert.Equal(0, Db.Value(903));
                // 6300 is the level at which the test expects the drain to end and the groups to
                // return.
                Db.Set(401, 6300);
                Assert.True(Db.WaitValue(403, 0));
                Assert.True(Db.WaitValue(901, 1));
                Assert.True(Db.WaitValue(903, 1));
            }
            finally
            {
                content.StopProcess();
                // Db.Reset does not touch processcontent, so the window and the drain amount are
                // put back here for later tests.
                Db.Exec("UPDATE processcontent SET TimeOnKran1=0, TimeOnNasos1=0, UrovWaterSliv=100 WHERE id=7");
            }
            // After StopProcess, the group units are expected to be off.
            Assert.Equal(0, Db.Value(901));
            Assert.Equal(0, Db.Value(903));
        }

        [Fact]
        public void ContentLowLevelOrPumpErrorStopsTheGroups()
        {
            var content = StartContent(5400);
            int warnings = Farm.Count("ProcessContent.err", "ВНИМАНИЕ! Уровень воды в ёмкости биофильтра, ниже нормального значения");
            int errors = Farm.Count("ProcessContent.err", "ОШИБКА:");
            try
            {
                Assert.True(Db.WaitValue(901, 1));
                // At 4500 the test expects the groups to stop and a warning to be logged. Going
                // back to 5400 brings them back.
                Db.Set(401, 4500);
                Assert.True(Db.WaitValue(901, 0));
                Assert.True(Farm.WaitLog("ProcessContent.err", "ВНИМАНИЕ! Уровень воды в ёмкости биофильтра, ниже нормального значения", warnings));
                Db.Set(401, 5400);
                Assert.True(Db.WaitValue(901, 1));
                // The test treats 1 on 5901 as an error on the group pump.
                Db.Set(5901, 1);
                Assert.True(Db.WaitValue(901, 0));
                Assert.True(Farm.WaitLog("ProcessContent.err", "ОШИБКА:", errors));
            }
            finally
            {
                content.StopProcess();
            }
        }
    }
}
