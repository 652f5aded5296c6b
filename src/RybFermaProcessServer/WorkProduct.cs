/*
 * Holds the configured production parameters for the fish farm. These are timer start values and
 * button flags, mass and count for five numbered groups, five feeding norms and multiplicities, a
 * feeding window, drain and night-run settings, a first-start water top-up, and 24 time slots with
 * 24 matching water volumes. Every field is public and starts at zero. WorkProductProcess uses the
 * same slot names but defaults them to -1 and treats -1 as an empty slot, so a zero copied from
 * here counts as a real time there.
 */
using System.ServiceProcess;

using System.Data.SqlClient;

namespace RybFermaProcessServer

{
    public class WorkProduct 
    {
        #region Варианты запуска таймера
        public int Time_NG1 = 0;
        public int Time_NG2 = 0;
        public int Time_NG4 = 0;
        public int Time_NG5 = 0;
        public int Time_NGV_PE_EPV = 0;
        public int NGV_PE_EPV_Type = 0;
        public int Time_NGV_EPV = 0;
        public int Button_NGV_PE_EPV = 0;
        public int Button_NG5 = 0;
        #endregion

        #region Свойство рыбы в течении суток
        /// <summary>
        /// Masses are decimal while the matching RybCount fields are int. Index n in RybMassa,
        /// RybCount, NormKorm and KratKorm ties them together by naming only.
        /// </summary>
        public decimal RybMassa1 = 0; 
        public decimal RybMassa2 = 0; 
        public decimal RybMassa3 = 0; 
        public decimal RybMassa4 = 0; 
        public decimal RybMassa5 = 0; 

        public int RybCount1 = 0; 
        public int RybCount2 = 0; 
        public int RybCount3 = 0; 
        public int RybCount4 = 0; 
        public int RybCount5 = 0;
        #endregion

        #region Свойства кормления
        /// <summary>
        /// Feeding norms are decimal, so they can hold fractions. The KratKorm multiplicities below
        /// are whole numbers.
        /// </summary>
        public decimal NormKorm1 = 0;
        public decimal NormKorm2 = 0;
        public decimal NormKorm3 = 0;
        public decimal NormKorm4 = 0;
        public decimal NormKorm5 = 0;

        public int KratKorm1 = 0;
        public int KratKorm2 = 0;
        public int KratKorm3 = 0;
        public int KratKorm4 = 0;
        public int KratKorm5 = 0;

        /// <summary>
        /// KormStart and KormEnd are plain ints, and nothing in this class relates them to each
        /// other or to the time slots.
        /// </summary>
        public int KormStart = 0;
        public int KormEnd = 0;
        #endregion

        #region Работа технологии - продуктивная
        /// <summary>
        /// Кратность сливов в сутки
        /// </summary>
		public int ColSlivSutki = 0;
        /// <summary>
        /// Задержка перед включением осн. техн.процесса спустя определённое время.
        /// </summary>
		public int ZadergOn = 0; 

        /// <summary>
        /// Кратность работы тех процесса за ночь (между вечерней и утренней комплексной кормежкой)
        /// </summary>
		public int KratnOnNoch = 0;
        #endregion

        #region Добор воды на первое включение ТП (особый вид работы)
        /// <summary>
        /// Добор воды на первое включение ТП (особый вид работы)
        /// </summary>
        public decimal DopWater = 0;
        #endregion

        #region Список таймов 
        /// <summary>
        /// timeN pairs by number with LiterN below: slot n's time is in timeN and its water volume
        /// in LiterN. Both lists default to 0 here, not to the -1 empty marker used in
        /// WorkProductProcess.
        /// </summary>
        public int time1 = 0; 
        public int time2 = 0;
        public int time3 = 0;
        public int time4 = 0;
        public int time5 = 0;
        public int time6 = 0;
        public int time7 = 0;
        public int time8 = 0;
        public int time9 = 0;
        public int time10 = 0; 
        public int time11 = 0;
        public int time12 = 0;
        public int time13 = 0;
        public int time14 = 0;
        public int time15 = 0;
        public int time16 = 0; 
        public int time17 = 0;
        public int time18 = 0;
        public int time19 = 0;
        public int time20 = 0;
        public int time21 = 0;
        public int time22 = 0;
        public int time23 = 0; 
        public int time24 = 0;
        #endregion

        #region Список Расходов воды в технологии 
        public decimal Liter1 = 0; 
        public decimal Liter2 = 0;
        public decimal Liter3 = 0;
        public decimal Liter4 = 0;
        public decimal Liter5 = 0;
        public decimal Liter6 = 0;
        public decimal Liter7 = 0;
        public decimal Liter8 = 0;
        public decimal Liter9 = 0;
        public decimal Liter10 = 0;
        public decimal Liter11 = 0;
        public decimal Liter12 = 0;
        public decimal Liter13 = 0;
        public decimal Liter14 = 0;
        public decimal Liter15 = 0;
        public decimal Liter16 = 0;
        public decimal Liter17 = 0;
        public decimal Liter18 = 0;
        public decimal Liter19 = 0;
        public decimal Liter20 = 0;
        public decimal Liter21 = 0;
        public decimal Liter22 = 0;
        public decimal Liter23 = 0;
        public decimal Liter24 = 0;
        #endregion

        /// <summary>
        /// Adds nothing to the field initialisers, so a new instance has every numeric value at
        /// zero.
        /// </summary>
        public WorkProduct()
        {

        }
    }
}
