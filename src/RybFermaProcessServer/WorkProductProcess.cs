/*
 * Holds the working production schedule: 24 time slots, 24 water volumes and 24 water-meter
 * readings, all defaulting to -1, plus timer fields and the ZadergOn offset. For each slot n, the
 * timeOffN properties take the time of the next slot and shift it back by ZadergOn. When that next
 * slot is -1, they fall back to time1, so the schedule wraps to the first slot. An empty slot in
 * the middle makes the slot before it wrap to time1 even if later slots are set. Reading a timeOff
 * property never changes any field.
 */
using System.ServiceProcess;

using System.Data.SqlClient;

namespace RybFermaProcessServer

{
    public class WorkProductProcess 
    {
        #region Спорные свойства
        /// <summary>
        /// With time1 = 360, time2 = 720 and ZadergOn = 30, timeOff1 is 690. If time2 is still -1,
        /// it is 330, taken from time1. ZadergOn is always subtracted, so a ZadergOn larger than
        /// the chosen time gives a negative result.
        /// </summary>
        public int timeOff1 
        {

            get 
            {
                // Only -1 counts as empty. Zero and any other negative value pass through and are
                // used as a real time.
                if (time2 != -1)
                {
                    return time2 - this.ZadergOn;
                }

                // The fallback to time1 is taken even when time1 is itself -1. This yields -1 -
                // ZadergOn, for example -31 when ZadergOn is 30, which is no longer equal to -1.
                return time1 - this.ZadergOn;
            }
        }

        /// <summary>
        /// timeOff2 through timeOff23 all repeat the timeOff1 rule shifted by one slot. timeOffN
        /// reads time(N+1) when it is not -1, and otherwise it reads time1, minus ZadergOn either
        /// way.
        /// </summary>
        public int timeOff2
        {
            get
            {
                if (time3 != -1)
                {
                    return time3 - this.ZadergOn;
                }

                return time1 - this.ZadergOn;
            }
        }

        public int timeOff3
        {
            get
            {
                if (time4 != -1)
                {
                    return time4 - this.ZadergOn;
                }

                return time1 - this.ZadergOn;
            }
        }

        public int timeOff4
        {
            get
            {
                if (time5 != -1)
                {
                    return time5 - this.ZadergOn;
                }

                return time1 - this.ZadergOn;
            }
        }

        public int timeOff5
        {
            get
            {
                if (time6 != -1)
                {
                    return time6 - this.ZadergOn;
                }

                return time1 - this.ZadergOn;
            }
        }

        public int timeOff6
        {
            get
            {

                if (time7 != -1)
                {
                    return time7 - this.ZadergOn;
                }

                return time1 - this.ZadergOn;
            }
        }

        public int timeOff7
        {
            get
            {
                if (time8 != -1)
                {
                    return time8 - this.ZadergOn;
                }

                return time1 - this.ZadergOn;
            }
        }

        public int timeOff8
        {
            get
            {
                if (time9 != -1)
                {
                    return time9 - this.ZadergOn;
                }

                return time1 - this.ZadergOn;
            }
        }

        public int timeOff9
        {
            get
            {

                if (time10 != -1)
                {
                    return time10 - this.ZadergOn;
                }

                return time1 - this.ZadergOn;
            }
        }

        public int timeOff10
        {
            get
            {
                if (time11 != -1)
                {
                    return time11 - this.ZadergOn;
                }

                return time1 - this.ZadergOn;
            }
        }

        public int timeOff11
        {
            get
            {
                if (time12 != -1)
                {
                    return time12 - this.ZadergOn;
                }

                return time1 - this.ZadergOn;
            }
        }

        public int timeOff12
        {
            get
            {

                if (time13 != -1)
                {
                    return time13 - this.ZadergOn;
                }

                return time1 - this.ZadergOn;
            }
        }

        public int timeOff13
        {
            get
            {
                if (time14 != -1)
                {
                    return time14 - this.ZadergOn;
                }

                return time1 - this.ZadergOn;
            }
        }

        public int timeOff14
        {
            get
            {
                if (time15 != -1)
                {
                    return time15 - this.ZadergOn;
                }

                return time1 - this.ZadergOn;
            }
        }

        public int timeOff15
        {
            get
            {

                if (time16 != -1)
                {
                    return time16 - this.ZadergOn;
                }

                return time1 - this.ZadergOn;
            }
        }

        public int timeOff16
        {
            get
            {
                if (time17 != -1)
                {
                    return time17 - this.ZadergOn;
                }

                return time1 - this.ZadergOn;
            }
        }

        public int timeOff17
        {
            get
            {
                if (time18 != -1)
                {
                    return time18 - this.ZadergOn;
                }

                return time1 - this.ZadergOn;
            }
        }

        public int timeOff18
        {
            get
            {

                if (time19 != -1)
                {
                    return time19 - this.ZadergOn;
                }

                return time1 - this.ZadergOn;
            }
        }

        public int timeOff19
        {
            get
            {
                if (time20 != -1)
                {
                    return time20 - this.ZadergOn;
                }

                return time1 - this.ZadergOn;
            }
        }

        public int timeOff20
        {
            get
            {
                if (time21 != -1)
                {
                    return time21 - this.ZadergOn;
                }

                return time1 - this.ZadergOn;
            }
        }

        public int timeOff21
        {
            get
            {

                if (time22 != -1)
                {
                    return time22 - this.ZadergOn;
                }

                return time1 - this.ZadergOn;
            }
        }

        public int timeOff22
        {
            get
            {
                if (time23 != -1)
                {
                    return time23 - this.ZadergOn;
                }

                return time1 - this.ZadergOn;
            }
        }

        /// <summary>
        /// The last of the shifted getters, it reads time24, the final slot. When all 24 slots are
        /// filled, timeOff23 and timeOff24 are the only getters whose successor is read without a
        /// fallback to time1.
        /// </summary>
        public int timeOff23
        {
            get
            {
                if (time24 != -1)
                {
                    return time24 - this.ZadergOn;
                }

                return time1 - this.ZadergOn;
            }
        }

        /// <summary>
        /// The wrap-around slot, which differs from the others: its successor is time1 itself. If
        /// time1 is -1, it returns exactly -1 instead of -1 - ZadergOn, so a schedule whose first
        /// slot is empty still reports the empty marker here.
        /// </summary>
        public int timeOff24
        {
            get
            {

                if (time1 != -1)
                {
                    return time1 - this.ZadergOn;
                }

                return -1;
            }
        }
        #endregion

        #region Варианты запуска таймера
        /// <summary>
        /// These carry the same timer and button names as WorkProduct and WorkProductProcessTimers
        /// and default to 0. Unlike the slot lists below, no getter here compares them with -1.
        /// </summary>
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

        #region Свойства производительности почасовой процесса
        /// <summary>
        /// Кратность сливов в сутки
        /// </summary>
		public int ColSlivSutki = 0;

        /// <summary>
        /// Кратность работы тех процесса за ночь (между вечерней и утренней комплексной кормежкой)
        /// </summary>
		public int KratnOnNoch = 0;

        /// <summary>
        /// Задержка перед включением осн. техн.процесса спустя определённое время.
        /// </summary>
		public int ZadergOn = 0; 
        #endregion

        #region Список таймов 
        /// <summary>
        /// -1 is the empty marker that the timeOff getters test for. Slot n is read by
        /// timeOff(n-1), and time1 is also read by timeOff24 and by every fallback.
        /// </summary>
        public int time1 = -1; 
        public int time2 = -1;
        public int time3 = -1;
        public int time4 = -1;
        public int time5 = -1;
        public int time6 = -1;
        public int time7 = -1;
        public int time8 = -1;
        public int time9 = -1;
        public int time10 = -1; 
        public int time11 = -1;
        public int time12 = -1;
        public int time13 = -1;
        public int time14 = -1;
        public int time15 = -1;
        public int time16 = -1; 
        public int time17 = -1;
        public int time18 = -1;
        public int time19 = -1;
        public int time20 = -1;
        public int time21 = -1;
        public int time22 = -1;
        public int time23 = -1; 
        public int time24 = -1;
        #endregion

        #region Список Расходов воды в технологии 
        /// <summary>
        /// LiterN pairs with slot timeN by number. The volumes are decimal and share the -1
        /// default, but no getter in this class reads them.
        /// </summary>
        public decimal Liter1 = -1; 
        public decimal Liter2 = -1;
        public decimal Liter3 = -1;
        public decimal Liter4 = -1;
        public decimal Liter5 = -1;
        public decimal Liter6 = -1;
        public decimal Liter7 = -1;
        public decimal Liter8 = -1;
        public decimal Liter9 = -1;
        public decimal Liter10 = -1;
        public decimal Liter11 = -1;
        public decimal Liter12 = -1;
        public decimal Liter13 = -1;
        public decimal Liter14 = -1;
        public decimal Liter15 = -1;
        public decimal Liter16 = -1;
        public decimal Liter17 = -1;
        public decimal Liter18 = -1;
        public decimal Liter19 = -1;
        public decimal Liter20 = -1;
        public decimal Liter21 = -1;
        public decimal Liter22 = -1;
        public decimal Liter23 = -1;
        public decimal Liter24 = -1;
        #endregion

        #region Список Хоз учёта воды кол-во воды в технологии 
        /// <summary>
        /// Meter readings use two-digit suffixes 01 to 24, unlike timeN and LiterN. They are int
        /// and start at -1 like the slots.
        /// </summary>
        public int CountMeterWater01 = -1;
        public int CountMeterWater02 = -1;
        public int CountMeterWater03 = -1;
        public int CountMeterWater04 = -1;
        public int CountMeterWater05 = -1;
        public int CountMeterWater06 = -1;
        public int CountMeterWater07 = -1;
        public int CountMeterWater08 = -1;
        public int CountMeterWater09 = -1;
        public int CountMeterWater10 = -1;
        public int CountMeterWater11 = -1;
        public int CountMeterWater12 = -1;
        public int CountMeterWater13 = -1;
        public int CountMeterWater14 = -1;
        public int CountMeterWater15 = -1;
        public int CountMeterWater16 = -1;
        public int CountMeterWater17 = -1;
        public int CountMeterWater18 = -1;
        public int CountMeterWater19 = -1;
        public int CountMeterWater20 = -1;
        public int CountMeterWater21 = -1;
        public int CountMeterWater22 = -1;
        public int CountMeterWater23 = -1;
        public int CountMeterWater24 = -1;
        #endregion



    }
}
