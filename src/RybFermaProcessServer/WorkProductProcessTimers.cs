/*
 * Holds only the timer start values and button flags that also appear in WorkProduct and
 * WorkProductProcess, with the same names and zero defaults but no schedule or water data.
 */
using System.ServiceProcess;

using System.Data.SqlClient;

namespace RybFermaProcessServer

{
    public class WorkProductProcessTimers 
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

    }
}
