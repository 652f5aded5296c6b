/*
 * Carries a subset of the fields in WorkContent under the same names: Time_NG3, Time_NGV_BFP, five
 * TimeOnKran, five TimeOnNasos and UrovWaterSliv, all zero by default. The two classes share no
 * base type, so values move between them only by assigning each field explicitly.
 */
using System.ServiceProcess;

using System.Data.SqlClient;

namespace RybFermaProcessServer

{
    public class WorkContentProcess
    {
        #region Расчётные тайминги технологического процесса лотка.
        public int Time_NG3 = 0;
        public int Time_NGV_BFP = 0;
        #endregion

        #region Расчётные тайминги рыбоводства.
        public int TimeOnKran1 = 0;
        public int TimeOnKran2 = 0;
        public int TimeOnKran3 = 0;
        public int TimeOnKran4 = 0;
        public int TimeOnKran5 = 0;
        public int TimeOnNasos1 = 0;
        public int TimeOnNasos2 = 0;
        public int TimeOnNasos3 = 0;
        public int TimeOnNasos4 = 0;
        public int TimeOnNasos5 = 0;
        #endregion

        #region Расчётные тайминги техн.процесса.
        /// <summary>
        /// Уровень слива грязной воды.
        /// </summary>
        public int UrovWaterSliv = 0;
        #endregion

    }
}
