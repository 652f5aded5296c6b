/*
 * Holds settings for four cycles, each as a Time, Wait and NasosOn trio. Each cycle also has start
 * and end messages with Info and Wait variants and a per-message wait time that defaults to 600.
 * Unlike WorkCycleIncub, cycle 1 here is a single trio with no computed total. Worked times are
 * kept in five counters, workCycle0_Time through workCycle4_Time, for the four configured cycles.
 */
using System.ServiceProcess;

using System.Data.SqlClient;

namespace RybFermaProcessServer

{
    public class WorkCycleSpawning 
    {
        #region Свойства цикления техн.процесса цикл1
        /// <summary>
        /// A plain stored value that is not derived from Cycle1_Wait or Cycle1_NasosOn, so any
        /// relation among the three is left to the code that sets them.
        /// </summary>
        public int Cycle1_Time = 0; 
        public int Cycle1_Wait = 0; 
        public int Cycle1_NasosOn = 0;
        #endregion

        #region Свойства цикления техн.процесса цикл2
        public int Cycle2_Time = 0; 
        public int Cycle2_Wait = 0; 
        public int Cycle2_NasosOn = 0;
        #endregion

        #region Свойства цикления техн.процесса цикл3
        public int Cycle3_Time = 0; 
        public int Cycle3_Wait = 0; 
        public int Cycle3_NasosOn = 0;
        #endregion

        #region Свойства цикления техн.процесса цикл4
        public int Cycle4_Time = 0; 
        public int Cycle4_Wait = 0; 
        public int Cycle4_NasosOn = 0;
        #endregion

        #region Свойства сообщения владельцу о цикле1
        /// <summary>
        /// Messages follow one naming scheme, CycleN_Message plus Start or End and an optional Info
        /// or Wait suffix, for N from 1 to 4. All of them start as empty strings.
        /// </summary>
        public string Cycle1_MessageStart = "";
        public string Cycle2_MessageStart = "";
        public string Cycle3_MessageStart = "";
        public string Cycle4_MessageStart = "";
        public string Cycle1_MessageEnd = "";
        public string Cycle2_MessageEnd = "";
        public string Cycle3_MessageEnd = "";
        public string Cycle4_MessageEnd = "";
        public string Cycle1_MessageStartInfo = "";
        public string Cycle2_MessageStartInfo = "";
        public string Cycle3_MessageStartInfo = "";
        public string Cycle4_MessageStartInfo = "";
        public string Cycle1_MessageEndInfo = "";
        public string Cycle2_MessageEndInfo = "";
        public string Cycle3_MessageEndInfo = "";
        public string Cycle4_MessageEndInfo = "";
        public string Cycle1_MessageStartWait = "";
        public string Cycle2_MessageStartWait = "";
        public string Cycle3_MessageStartWait = "";
        public string Cycle4_MessageStartWait = "";
        public string Cycle1_MessageEndWait = "";
        public string Cycle2_MessageEndWait = "";
        public string Cycle3_MessageEndWait = "";
        public string Cycle4_MessageEndWait = "";

        /// <summary>
        /// Only the Wait messages have a matching wait time, and each one defaults to 600 instead
        /// of 0.
        /// </summary>
        public int Cycle1_MessageStartWaitTime = 600;
        public int Cycle2_MessageStartWaitTime = 600;
        public int Cycle3_MessageStartWaitTime = 600;
        public int Cycle4_MessageStartWaitTime = 600;
        public int Cycle1_MessageEndWaitTime = 600;
        public int Cycle2_MessageEndWaitTime = 600;
        public int Cycle3_MessageEndWaitTime = 600;
        public int Cycle4_MessageEndWaitTime = 600;
        #endregion

        #region Свойства работы цикления рабочие времена
        /// <summary>
        /// workCycle0_Time has no matching cycle fields in this class. workCycle1..4_Time line up
        /// with cycles 1 to 4.
        /// </summary>
        public int workCycle0_Time = 0;
        public int workCycle1_Time = 0;
        public int workCycle2_Time = 0;
        public int workCycle3_Time = 0;
        public int workCycle4_Time = 0;
        #endregion

    }
}
