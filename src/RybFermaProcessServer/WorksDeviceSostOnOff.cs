/*
 * Two plain state holders, each shared between a controller and its timer callback.
 * WorksDeviceSostOnOff backs WorksDeviceSost_Wait_On with a wait period, an on period, an on flag
 * and a pause flag. WorksDeviceSost2OnOff backs WorksDeviceSost2 with one period and two flags.
 * Each holder owns a Stopwatch that is created stopped.
 */
namespace RybFermaProcessServer
{
    /// <summary>
    /// Потоки для устройств - состояние вкл/выкл на указанный промежуток
    /// </summary>
    public class WorksDeviceSostOnOff
    {
        public int WorksProcess_Wait { get; set; }
        public int WorksProcess_On { get; set; }
        public bool SostOn { get; set; }
        public bool IsPause { get; set; }
        public System.Diagnostics.Stopwatch WorksTimer { get; set; }

        public WorksDeviceSostOnOff()
        {
            WorksProcess_Wait = 0;
            WorksProcess_On = 0;
            SostOn = false;
            // IsPause is not set here, so it keeps the bool default of false.
            WorksTimer = new System.Diagnostics.Stopwatch();
        }
    }


    public class WorksDeviceSost2OnOff
    {
        public int WorksProcess_On { get; set; }
        public bool SostOn1 { get; set; }
        public bool SostOn2 { get; set; }
        public System.Diagnostics.Stopwatch WorksTimer { get; set; }
        public WorksDeviceSost2OnOff()
        {
            // This 20 is overwritten by StartTimer, which sets Time minutes in milliseconds before
            // the timer first reads it.
            WorksProcess_On = 20;
            SostOn1 = false;
            SostOn2 = false;
            WorksTimer = new System.Diagnostics.Stopwatch();
        }
    }
}
