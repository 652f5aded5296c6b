/*
 * Holds timing settings for four technological-process cycles, plus the owner-message texts and
 * message wait times for each cycle's start and end. Cycle 1 is split into three sub-stages whose
 * durations Cycle1_Time adds together, while cycles 2 to 4 each keep a single Time, Wait and
 * NasosOn trio. Message strings start empty and every message wait time starts at 600. All members
 * are public fields set from outside, so no order of assignment is enforced here.
 */
using System.ServiceProcess;

using System.Data.SqlClient;

namespace RybFermaProcessServer

{
    public class WorkCycleIncub 
    {
        #region Свойства цикления техн.процесса цикл1
        /// <summary>
        /// Computed on every read instead of stored, so it always reflects the current sub-stage
        /// fields: 120 + 300 + 60 gives 420. It has no setter, so callers change the total through
        /// Cycle1_Time1..3. The addition is unchecked int arithmetic.
        /// </summary>
        public int Cycle1_Time { get { return (this.Cycle1_Time1 + this.Cycle1_Time2 + this.Cycle1_Time3); } }
        public int Cycle1_Time1 = 0;
        public int Cycle1_Time2 = 0;
        public int Cycle1_Time3 = 0;
        /// <summary>
        /// Время работы в рабочих циклах
        /// </summary>
        public int workCycle1_Time1 = 0;
        /// <summary>
        /// Время работы в рабочих циклах
        /// </summary>
        public int workCycle1_Time2 = 0;
        /// <summary>
        /// Время работы в рабочих циклах
        /// </summary>
        public int workCycle1_Time3 = 0;
        #endregion

        #region Свойства цикления техн.процесса цикл2
        /// <summary>
        /// Unlike cycle 1, Cycle2_Time is a plain stored field and not a sum, so changing
        /// Cycle2_Wait or Cycle2_NasosOn leaves it unchanged.
        /// </summary>
        public int Cycle2_Time = 0;
        public int Cycle2_Wait = 0;
        public int Cycle2_NasosOn = 0;
        /// <summary>
        /// Время работы в рабочих циклах
        /// </summary>
        public int workCycle2_Time = 0;
        #endregion

        #region Свойства цикления техн.процесса цикл3
        public int Cycle3_Time = 0; 
        public int Cycle3_Wait = 0; 
        public int Cycle3_NasosOn = 0;
        /// <summary>
        /// Время работы в рабочих циклах
        /// </summary>
        public int workCycle3_Time = 0;
        #endregion

        #region Свойства цикления техн.процесса цикл4
        public int Cycle4_Time = 0; 
        public int Cycle4_Wait = 0; 
        public int Cycle4_NasosOn = 0;
        /// <summary>
        /// Время работы в рабочих циклах
        /// </summary>
        public int workCycle4_Time = 0;
        #endregion

        #region Свойства сообщения владельцу о цикле1
        /// <summary>
        /// Cycle 1 has a general Start/End message pair, numbered 1..3 variants for its three
        /// sub-stages, and an Info companion for each. Cycles 2 to 4 only get the general variants
        /// declared below.
        /// </summary>
        public string Cycle1_MessageStart="";
        public string Cycle1_MessageEnd="";
        public string Cycle1_Message1Start="";
        public string Cycle1_Message2Start="";
        public string Cycle1_Message3Start="";
        public string Cycle1_Message1End="";
        public string Cycle1_Message2End="";
        public string Cycle1_Message3End="";
        public string Cycle1_MessageStartInfo="";
        public string Cycle1_Message1StartInfo="";
        public string Cycle1_Message2StartInfo="";
        public string Cycle1_Message3StartInfo="";
        public string Cycle1_MessageEndInfo="";
        public string Cycle1_Message1EndInfo="";
        public string Cycle1_Message2EndInfo="";
        public string Cycle1_Message3EndInfo="";



        public string Cycle2_MessageStart="";
        public string Cycle3_MessageStart="";
        public string Cycle4_MessageStart="";

        public string Cycle2_MessageEnd="";
        public string Cycle3_MessageEnd="";
        public string Cycle4_MessageEnd="";

        public string Cycle2_MessageStartInfo="";
        public string Cycle3_MessageStartInfo="";
        public string Cycle4_MessageStartInfo="";

        public string Cycle2_MessageEndInfo="";
        public string Cycle3_MessageEndInfo="";
        public string Cycle4_MessageEndInfo="";

        /// <summary>
        /// Each Wait message text pairs with the ...WaitTime field of the same stem further down,
        /// and it does so only by name.
        /// </summary>
        public string Cycle1_MessageStartWait="";
        public string Cycle1_Message1StartWait="";
        public string Cycle1_Message2StartWait="";
        public string Cycle1_Message3StartWait="";
        public string Cycle2_MessageStartWait="";
        public string Cycle3_MessageStartWait="";
        public string Cycle4_MessageStartWait="";

        public string Cycle1_MessageEndWait="";
        public string Cycle1_Message1EndWait="";
        public string Cycle1_Message2EndWait="";
        public string Cycle1_Message3EndWait="";
        public string Cycle2_MessageEndWait="";
        public string Cycle3_MessageEndWait="";
        public string Cycle4_MessageEndWait="";

        /// <summary>
        /// Every message wait time defaults to 600, while every cycle timing above defaults to 0. A
        /// fresh instance therefore has non-zero waits but zero-length cycles, and Cycle1_Time
        /// reads 0.
        /// </summary>
        public int Cycle1_MessageStartWaitTime = 600;
        public int Cycle1_Message1StartWaitTime = 600;
        public int Cycle1_Message2StartWaitTime = 600;
        public int Cycle1_Message3StartWaitTime = 600;
        public int Cycle2_MessageStartWaitTime = 600;
        public int Cycle3_MessageStartWaitTime = 600;
        public int Cycle4_MessageStartWaitTime = 600;
        public int Cycle1_MessageEndWaitTime = 600;
        public int Cycle1_Message1EndWaitTime = 600;
        public int Cycle1_Message2EndWaitTime = 600;
        public int Cycle1_Message3EndWaitTime = 600;
        public int Cycle2_MessageEndWaitTime = 600;
        public int Cycle3_MessageEndWaitTime = 600;
        public int Cycle4_MessageEndWaitTime = 600;
        #endregion

    }
}
