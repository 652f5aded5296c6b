using System.ServiceProcess;

using System.Data.SqlClient;

namespace RybFermaProcessServer

{
    /// <summary>
    /// Preheating cycle settings: total time, run time, and separate wait and on times for the mud
    /// pump and the raw-water valve.
    /// </summary>
    public class WorkCyclePreSale 
    {
        #region Свойства цикления преднагрева техн.процесса
		/// <summary>
        /// Общее время цикла преднагрева
        /// </summary>
        public int Cycle_TimeAll = 0;
        /// <summary>
        /// Время работы циклов
        /// </summary>
        public int Cycle_Time = 0;
        /// <summary>
        /// Время ожидания включения грязевого насоса
        /// </summary>
        public int Cycle_NasosWait = 0;
        /// <summary>
        /// Время включения грязевого насоса
        /// </summary>
        public int Cycle_NasosOn = 0;

        /// <summary>
        /// Время ожидания открытия клапана неочищенной воды включения грязевого насоса
        /// </summary>
        public int Cycle_ValveWait = 0;
        /// <summary>
        /// Время открытия клапана неочищенной воды включения грязевого насоса
        /// </summary>
        public int Cycle_ValveOn = 0;
        #endregion

        #region Свойства сообщения владельцу о цикле
        /// <summary>
        /// The single owner message for this cycle. It defaults to an empty string.
        /// </summary>
        public string Cycle_MessageStart="";
        #endregion

    }
}
