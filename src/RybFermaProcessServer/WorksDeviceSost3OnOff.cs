using System.Diagnostics;


namespace RybFermaProcessServer
{
    /// <summary>
    /// Mutable state holder: every field is exposed through a public setter, so any caller can
    /// replace the flags, interval or stopwatch at any time.
    /// </summary>
    public class WorksDeviceSost3OnOff
    {
        int worksProcessOn;    // мс. - время срабатывания таймера работы процесса

        public int WorksProcess_On { get => worksProcessOn; set => worksProcessOn = value; }

        /// <summary>
        /// Состояние "включен"
        /// </summary>
        bool sostOn1;
        bool sostOn2;
        bool sostOn3;

        public bool SostOn1 { get => sostOn1; set => sostOn1 = value; }
        public bool SostOn2 { get => sostOn2; set => sostOn2 = value; }
        public bool SostOn3 { get => sostOn3; set => sostOn3 = value; }

        System.Diagnostics.Stopwatch worksTimer;    // Объявление таймера (отслеживания последнего обращения)

        public System.Diagnostics.Stopwatch WorksTimer { get => worksTimer; set => worksTimer = value; }


        /// <summary>
        /// конструктор
        /// </summary>
        public WorksDeviceSost3OnOff()
        {
            // Interval is in milliseconds; nothing here rejects zero or negative values.
            WorksProcess_On = 20;   // мс. - время срабатывания таймера работы процесса

            SostOn1 = false;
            SostOn2 = false;
            SostOn3 = false;

            // Created stopped; elapsed time stays zero until a caller starts it. WorksTimer can
            // later be set to null, so callers should not assume it exists.
            WorksTimer = new Stopwatch();   // Объявление таймера (отслеживания последнего обращения)
        }

    }


}
