/*
 * Holds a flat set of public, mutable fields for calculated timings and quantities, each starting
 * at zero. Nothing in the class computes, checks or links these values, so whatever code fills
 * them keeps them consistent with one another.
 */
using System.ServiceProcess;

using System.Data.SqlClient;

namespace RybFermaProcessServer

{
    public class WorkContent 
    {
        #region Расчётные тайминги технологического процесса.
        public int Time_NG3 = 0;
        public int Time_NGV_BFP = 0;
        public int RybMassa = 0;
        public int NormKormProc = 0;
        public int KratKorm = 0;
        /// <summary>
        /// ColKormSutki and AllColKorm are decimal while their neighbours are int, so fractional
        /// amounts survive here. Moving them into an int field needs an explicit cast, which
        /// truncates toward zero: 12.7 becomes 12.
        /// </summary>
        public decimal ColKormSutki = 0;
        public decimal AllColKorm = 0;
        public int TimeKorm1 = 0;
        public int TimeKorm2 = 0;
        public int TimeKorm3 = 0;
        public int TimeKorm4 = 0;
        #endregion

        #region Расчётные тайминги рыбоводства.
        public int PerionOnKran = 0;
        public int TimeOnKran1 = 0;
        public int TimeOnKran2 = 0;
        public int TimeOnKran3 = 0;
        public int TimeOnKran4 = 0;
        public int TimeOnKran5 = 0;
        public int TimeOnNasosWater = 0;
        public int TimeOnNasosKran = 0;
        public int TimeOnNasos1 = 0;
        public int TimeOnNasos2 = 0;
        public int TimeOnNasos3 = 0;
        public int TimeOnNasos4 = 0;
        public int TimeOnNasos5 = 0;
        #endregion

        #region Расчётные тайминги техн.процесса.
        /// <summary>
        /// Общее дневное кол-во воды л
        /// </summary>
        public int ColWaterSutki = 0;
        /// <summary>
        /// Кол-во воды за 1 период л
        /// </summary>
        public int ColWaterOnePeriod = 0;
        /// <summary>
        /// Уровень слива грязной воды.
        /// </summary>
        public int UrovWaterSliv = 0;
        #endregion

    }
}
