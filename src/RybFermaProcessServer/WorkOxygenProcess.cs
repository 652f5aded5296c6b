using System.ServiceProcess;

using System.Data.SqlClient;

namespace RybFermaProcessServer
{
   /// <summary>
   /// Stopwatch counters for the oxygen cycle. Both start at 0.
   /// </summary>
   public class WorkOxygenProcess
    {
       #region Варианты запуска таймеров
       /// <summary>
       /// Время по секундомеру подсчета ожидания после включения НГ6
       /// </summary>
       public int Time_NG6 = 0;
       
       /// <summary>
       /// Время по секундомеру подсчета ожидания после отключения Клапана кислорода
       /// </summary>
       public int Time_NGKV_EPV = 0; 
       #endregion
    }
}
