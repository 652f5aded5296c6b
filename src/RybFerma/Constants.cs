/*
 * Holds one shared number, PotokCount, and pairs of On/Off message texts, one pair per valve,
 * pump, pump group or blower group, all as public static fields that can be changed. Each field
 * starts with a built-in Russian text. LoadINI overwrites every field from the MAIN section of an
 * INI file, passing the same built-in text again as the second argument of the Utils conversion.
 * Code that reads these fields sees the built-in texts until LoadINI has run and the INI values
 * after it, so LoadINI must run before the texts are used if configured texts are wanted.
 */
namespace RybFerma
{
    /// <summary>
    /// Static and internal, so one copy of every text is shared by all callers in this assembly. No
    /// field is readonly or const, which is what lets LoadINI replace the values at run time.
    /// </summary>
    internal static class Constants
    {

        /// <summary>
        /// Starts at 10. LoadINI fills it from the key PotokCountError, not from a key named
        /// PotokCount, and passes 10 again as the second argument.
        /// </summary>
        static public int PotokCount = 10;

        /// <summary>
        /// Each pair holds the On and Off text for one device, and the bracketed part is the same
        /// in both texts of a pair. The first five pairs describe valves (КРАН) and use the short
        /// forms ВКЛЮЧЕН/ВЫКЛЮЧЕН.
        /// </summary>
        static public string constKS_BFP_On = "ВКЛЮЧЕН КРАН [СЛИВ В КАНАЛИЗАЦИЮ ГРЯЗНОЙ ВОДЫ ИЗ БИОФИЛЬТРА]";
        static public string constKS_BFP_Off = "ВЫКЛЮЧЕН КРАН [СЛИВ В КАНАЛИЗАЦИЮ ГРЯЗНОЙ ВОДЫ ИЗ БИОФИЛЬТРА]";

        static public string constKNE_On = "ВКЛЮЧЕН КРАН [ПОДАЧИ СВЕЖЕЙ ВОДЫ]";
        static public string constKNE_Off = "ВЫКЛЮЧЕН КРАН [ПОДАЧИ СВЕЖЕЙ ВОДЫ]";

        static public string constKE_PPP_On = "ВКЛЮЧЕН КРАН [ПОДАЧА ВОДЫ ИЗ ПРИЕМНОЙ ЁМКОСТИ БИОФИЛЬТРА]";
        static public string constKE_PPP_Off = "ВЫКЛЮЧЕН КРАН [ПОДАЧА ВОДЫ ИЗ ПРИЕМНОЙ ЁМКОСТИ БИОФИЛЬТРА]";

        static public string constKN_ENT_On = "ВКЛЮЧЕН КРАН [ПОДАЧА ВОДЫ ИЗ ЁМКОСТИ НАГРЕВА ДЛЯ ТОВАРНОЙ РЫБЫ]";
        static public string constKN_ENT_Off = "ВЫКЛЮЧЕН КРАН [ПОДАЧА ВОДЫ ИЗ ЁМКОСТИ НАГРЕВА ДЛЯ ТОВАРНОЙ РЫБЫ]";

        static public string constKN_ENP_On = "ВКЛЮЧЕН КРАН [ПОДАЧА ВОДЫ ИЗ ЁМКОСТИ НАГРЕВА ДЛЯ ПРОИЗВОДИТЕЛЯ]";
        static public string constKN_ENP_Off = "ВЫКЛЮЧЕН КРАН [ПОДАЧА ВОДЫ ИЗ ЁМКОСТИ НАГРЕВА ДЛЯ ПРОИЗВОДИТЕЛЯ]";

        /// <summary>
        /// The On texts of the NPPP and NI pairs name single pumps (НАСОС) rather than valves.
        /// </summary>
        static public string constNPPP_On = "ВКЛЮЧЕН НАСОС [ПОДАЧА ХОЛОДНОЙ ВОДЫ ИЗ НАКОПИТЕЛЬНОЙ ЁМКОСТИ, В БАССЕЙН ПРЕДПРОДАЖНОЙ ПОДГОТОВКИ]";
        static public string constNPPP_Off = "ВЫКЛЮЧЕН КРАН [ПОДАЧА ХОЛОДНОЙ ВОДЫ ИЗ НАКОПИТЕЛЬНОЙ ЁМКОСТИ, В БАССЕЙН ПРЕДПРОДАЖНОЙ ПОДГОТОВКИ]";

        static public string constNI_On = "ВКЛЮЧЕН НАСОС [ПОДАЧА ВОДЫ В ИНКУБАЦИОННЫЙ ЛОТОК]";
        static public string constNI_Off = "ВЫКЛЮЧЕН НАСОС [ПОДАЧА ВОДЫ В ИНКУБАЦИОННЫЙ ЛОТОК]";

        /// <summary>
        /// From here on the texts use the noun forms ВКЛЮЧЕНИЕ/ВЫКЛЮЧЕНИЕ and describe groups of
        /// devices. NG1 to NG6 are pump groups, each named in brackets by where the water goes.
        /// </summary>
        static public string constNG1_On = "ВКЛЮЧЕНИЕ ГРУППЫ НАСОСОВ [ПОДАЧА ВОДЫ В БАССЕЙНЫ СОДЕРЖАНИЯ ТОВАРНОЙ РЫБЫ]";
        static public string constNG1_Off = "ВЫКЛЮЧЕНИЕ ГРУППЫ НАСОСОВ [ПОДАЧА ВОДЫ В БАССЕЙНЫ СОДЕРЖАНИЯ ТОВАРНОЙ РЫБЫ]";

        static public string constNG2_On = "ВКЛЮЧЕНИЕ ГРУППЫ НАСОСОВ [ПОДАЧА ВОДЫ В БИОФИЛЬТР]";
        static public string constNG2_Off = "ВЫКЛЮЧЕНИЕ ГРУППЫ НАСОСОВ [ПОДАЧА ВОДЫ В БИОФИЛЬТР]";

        static public string constNG3_On = "ВКЛЮЧЕНИЕ ГРУППЫ НАСОСОВ [ПОДАЧА ВОДЫ В БАССЕЙНЫ СОДЕРЖАНИЯ ПРОИЗВОДИТЕЛЯ]";
        static public string constNG3_Off = "ВЫКЛЮЧЕНИЕ ГРУППЫ НАСОСОВ [ПОДАЧА ВОДЫ В БАССЕЙНЫ СОДЕРЖАНИЯ ПРОИЗВОДИТЕЛЯ]";

        static public string constNG4_On = "ВКЛЮЧЕНИЕ ГРУППЫ НАСОСОВ [СЛИВ ГРЯЗНОЙ ВОДЫ В КАНАЛИЗАЦИЮ]";
        static public string constNG4_Off = "ВЫКЛЮЧЕНИЕ ГРУППЫ НАСОСОВ [СЛИВ ГРЯЗНОЙ ВОДЫ В КАНАЛИЗАЦИЮ]";

        static public string constNG5_On = "ВКЛЮЧЕНИЕ ГРУППЫ НАСОСОВ [ДОПОЛНИТЕЛЬНАЯ ПОДАЧА ВОДЫ В БАССЕЙНЫ СОДЕРЖАНИЯ ТОВАРНОЙ РЫБЫ]";
        static public string constNG5_Off = "ВЫКЛЮЧЕНИЕ ГРУППЫ НАСОСОВ [ДОПОЛНИТЕЛЬНАЯ ПОДАЧА ВОДЫ В БАССЕЙНЫ СОДЕРЖАНИЯ ТОВАРНОЙ РЫБЫ]";

        static public string constNG6_On = "ВКЛЮЧЕНИЕ ГРУППЫ НАСОСОВ [ПОДАЧА ВОДЫ В ЭЖЕКТОР НАСЫЩЕНИЯ КИСЛОРОДОМ]";
        static public string constNG6_Off = "ВЫКЛЮЧЕНИЕ ГРУППЫ НАСОСОВ [ПОДАЧА ВОДЫ В ЭЖЕКТОР НАСЫЩЕНИЯ КИСЛОРОДОМ]";

        /// <summary>
        /// Also worded as a pump group, with the oxygen concentrators named in brackets.
        /// </summary>
        static public string constNGKV_EPV_On = "ВКЛЮЧЕНИЕ ГРУППЫ НАСОСОВ [КОНЦЕНТРАТОРОВ КИСЛОРОДА]";
        static public string constNGKV_EPV_Off = "ВЫКЛЮЧЕНИЕ ГРУППЫ НАСОСОВ [КОНЦЕНТРАТОРОВ КИСЛОРОДА]";

        /// <summary>
        /// The last three pairs are blower groups: aeration, the market-fish biofilter and the
        /// broodstock biofilter.
        /// </summary>
        static public string constNGV_EPV_On = "ВКЛЮЧЕНИЕ ГРУППЫ ВОЗДУХОДУВОК [ВОЗДУХОДУВКА АЭРАЦИИ]";
        static public string constNGV_EPV_Off = "ВЫКЛЮЧЕНИЕ ГРУППЫ ВОЗДУХОДУВОК [ВОЗДУХОДУВКА АЭРАЦИИ]";

        static public string constNGV_PE_EPV_On = "ВКЛЮЧЕНИЕ ГРУППЫ ВОЗДУХОДУВОК [ВОЗДУХОДУВКА БИОФИЛЬТРА СОДЕРЖАНИЯ ТОВАРНОЙ РЫБЫ]";
        static public string constNGV_PE_EPV_Off = "ВЫКЛЮЧЕНИЕ ГРУППЫ ВОЗДУХОДУВОК [ВОЗДУХОДУВКА БИОФИЛЬТРА СОДЕРЖАНИЯ ТОВАРНОЙ РЫБЫ]";

        static public string constNGV_BFP_On = "ВКЛЮЧЕНИЕ ГРУППЫ ВОЗДУХОДУВОК [ВОЗДУХОДУВКА БИОФИЛЬТРА ПРОИЗВОДИТЕЛЯ]";
        static public string constNGV_BFP_Off = "ВЫКЛЮЧЕНИЕ ГРУППЫ ВОЗДУХОДУВОК [ВОЗДУХОДУВКА БИОФИЛЬТРА ПРОИЗВОДИТЕЛЯ]";


        /// <summary>
        /// Reads every field from section MAIN of FileIni. Each string field uses a key equal to
        /// its own name, and PotokCount is the only exception. Fields are set one at a time in
        /// declaration order. If a read throws part-way, the fields before it already hold INI
        /// values and the rest keep what they had.
        /// </summary>
        static public void LoadINI(string FileIni)
        {
            IniFiles.IniFile ini = new IniFiles.IniFile(FileIni);
            if (ini != null)
            {
                // PotokCount is the only number read. The key PotokCountError feeds it, and 10 is
                // passed to ObjToInt as the second argument, matching the field initializer.
                PotokCount = Utils.ObjToInt(ini.ReadINI("MAIN", "PotokCountError"), 10);

                // Every string field gets its value through Utils.ObjToStr, with the built-in text
                // repeated as the second argument. A changed default text must therefore be edited
                // both here and in the field declaration to stay in step.
                constKS_BFP_On = Utils.ObjToStr(ini.ReadINI("MAIN", "constKS_BFP_On"), "ВКЛЮЧЕН КРАН [СЛИВ В КАНАЛИЗАЦИЮ ГРЯЗНОЙ ВОДЫ ИЗ БИОФИЛЬТРА]");
                constKS_BFP_Off = Utils.ObjToStr(ini.ReadINI("MAIN", "constKS_BFP_Off"), "ВЫКЛЮЧЕН КРАН [СЛИВ В КАНАЛИЗАЦИЮ ГРЯЗНОЙ ВОДЫ ИЗ БИОФИЛЬТРА]");

                constKNE_On = Utils.ObjToStr(ini.ReadINI("MAIN", "constKNE_On"), "ВКЛЮЧЕН КРАН [ПОДАЧИ СВЕЖЕЙ ВОДЫ]");
                constKNE_Off = Utils.ObjToStr(ini.ReadINI("MAIN", "constKNE_Off"), "ВЫКЛЮЧЕН КРАН [ПОДАЧИ СВЕЖЕЙ ВОДЫ]");

                constKE_PPP_On = Utils.ObjToStr(ini.ReadINI("MAIN", "constKE_PPP_On"), "ВКЛЮЧЕН КРАН [ПОДАЧА ВОДЫ ИЗ ПРИЕМНОЙ ЁМКОСТИ БИОФИЛЬТРА]");
                constKE_PPP_Off = Utils.ObjToStr(ini.ReadINI("MAIN", "constKE_PPP_Off"), "ВЫКЛЮЧЕН КРАН [ПОДАЧА ВОДЫ ИЗ ПРИЕМНОЙ ЁМКОСТИ БИОФИЛЬТРА]");

                constKN_ENT_On = Utils.ObjToStr(ini.ReadINI("MAIN", "constKN_ENT_On"), "ВКЛЮЧЕН КРАН [ПОДАЧА ВОДЫ ИЗ ЁМКОСТИ НАГРЕВА ДЛЯ ТОВАРНОЙ РЫБЫ]");
                constKN_ENT_Off = Utils.ObjToStr(ini.ReadINI("MAIN", "constKN_ENT_Off"), "ВЫКЛЮЧЕН КРАН [ПОДАЧА ВОДЫ ИЗ ЁМКОСТИ НАГРЕВА ДЛЯ ТОВАРНОЙ РЫБЫ]");

                constKN_ENP_On = Utils.ObjToStr(ini.ReadINI("MAIN", "constKN_ENP_On"), "ВКЛЮЧЕН КРАН [ПОДАЧА ВОДЫ ИЗ ЁМКОСТИ НАГРЕВА ДЛЯ ПРОИЗВОДИТЕЛЯ]");
                constKN_ENP_Off = Utils.ObjToStr(ini.ReadINI("MAIN", "constKN_ENP_Off"), "ВЫКЛЮЧЕН КРАН [ПОДАЧА ВОДЫ ИЗ ЁМКОСТИ НАГРЕВА ДЛЯ ПРОИЗВОДИТЕЛЯ]");

                constNPPP_On = Utils.ObjToStr(ini.ReadINI("MAIN", "constNPPP_On"), "ВКЛЮЧЕН НАСОС [ПОДАЧА ХОЛОДНОЙ ВОДЫ ИЗ НАКОПИТЕЛЬНОЙ ЁМКОСТИ, В БАССЕЙН ПРЕДПРОДАЖНОЙ ПОДГОТОВКИ]");
                constNPPP_Off = Utils.ObjToStr(ini.ReadINI("MAIN", "constNPPP_Off"), "ВЫКЛЮЧЕН КРАН [ПОДАЧА ХОЛОДНОЙ ВОДЫ ИЗ НАКОПИТЕЛЬНОЙ ЁМКОСТИ, В БАССЕЙН ПРЕДПРОДАЖНОЙ ПОДГОТОВКИ]");

                constNI_On = Utils.ObjToStr(ini.ReadINI("MAIN", "constNI_On"), "ВКЛЮЧЕН НАСОС [ПОДАЧА ВОДЫ В ИНКУБАЦИОННЫЙ ЛОТОК]");
                constNI_Off = Utils.ObjToStr(ini.ReadINI("MAIN", "constNI_Off"), "ВЫКЛЮЧЕН НАСОС [ПОДАЧА ВОДЫ В ИНКУБАЦИОННЫЙ ЛОТОК]");

                // The group texts are read the same way, one ReadINI call per field and all from
                // section MAIN.
                constNG1_On = Utils.ObjToStr(ini.ReadINI("MAIN", "constNG1_On"), "ВКЛЮЧЕНИЕ ГРУППЫ НАСОСОВ [ПОДАЧА ВОДЫ В БАССЕЙНЫ СОДЕРЖАНИЯ ТОВАРНОЙ РЫБЫ]");
                constNG1_Off = Utils.ObjToStr(ini.ReadINI("MAIN", "constNG1_Off"), "ВЫКЛЮЧЕНИЕ ГРУППЫ НАСОСОВ [ПОДАЧА ВОДЫ В БАССЕЙНЫ СОДЕРЖАНИЯ ТОВАРНОЙ РЫБЫ]");

                constNG2_On = Utils.ObjToStr(ini.ReadINI("MAIN", "constNG2_On"), "ВКЛЮЧЕНИЕ ГРУППЫ НАСОСОВ [ПОДАЧА ВОДЫ В БИОФИЛЬТР]");
                constNG2_Off = Utils.ObjToStr(ini.ReadINI("MAIN", "constNG2_Off"), "ВЫКЛЮЧЕНИЕ ГРУППЫ НАСОСОВ [ПОДАЧА ВОДЫ В БИОФИЛЬТР]");

                constNG3_On = Utils.ObjToStr(ini.ReadINI("MAIN", "constNG3_On"), "ВКЛЮЧЕНИЕ ГРУППЫ НАСОСОВ [ПОДАЧА ВОДЫ В БАССЕЙНЫ СОДЕРЖАНИЯ ПРОИЗВОДИТЕЛЯ]");
                constNG3_Off = Utils.ObjToStr(ini.ReadINI("MAIN", "constNG3_Off"), "ВЫКЛЮЧЕНИЕ ГРУППЫ НАСОСОВ [ПОДАЧА ВОДЫ В БАССЕЙНЫ СОДЕРЖАНИЯ ПРОИЗВОДИТЕЛЯ]");

                constNG4_On = Utils.ObjToStr(ini.ReadINI("MAIN", "constNG4_On"), "ВКЛЮЧЕНИЕ ГРУППЫ НАСОСОВ [СЛИВ ГРЯЗНОЙ ВОДЫ В КАНАЛИЗАЦИЮ]");
                constNG4_Off = Utils.ObjToStr(ini.ReadINI("MAIN", "constNG4_Off"), "ВЫКЛЮЧЕНИЕ ГРУППЫ НАСОСОВ [СЛИВ ГРЯЗНОЙ ВОДЫ В КАНАЛИЗАЦИЮ]");

                constNG5_On = Utils.ObjToStr(ini.ReadINI("MAIN", "constNG5_On"), "ВКЛЮЧЕНИЕ ГРУППЫ НАСОСОВ [ДОПОЛНИТЕЛЬНАЯ ПОДАЧА ВОДЫ В БАССЕЙНЫ СОДЕРЖАНИЯ ТОВАРНОЙ РЫБЫ]");
                constNG5_Off = Utils.ObjToStr(ini.ReadINI("MAIN", "constNG5_Off"), "ВЫКЛЮЧЕНИЕ ГРУППЫ НАСОСОВ [ДОПОЛНИТЕЛЬНАЯ ПОДАЧА ВОДЫ В БАССЕЙНЫ СОДЕРЖАНИЯ ТОВАРНОЙ РЫБЫ]");

                constNG6_On = Utils.ObjToStr(ini.ReadINI("MAIN", "constNG6_On"), "ВКЛЮЧЕНИЕ ГРУППЫ НАСОСОВ [ПОДАЧА ВОДЫ В ЭЖЕКТОР НАСЫЩЕНИЯ КИСЛОРОДОМ]");
                constNG6_Off = Utils.ObjToStr(ini.ReadINI("MAIN", "constNG6_Off"), "ВЫКЛЮЧЕНИЕ ГРУППЫ НАСОСОВ [ПОДАЧА ВОДЫ В ЭЖЕКТОР НАСЫЩЕНИЯ КИСЛОРОДОМ]");

                constNGKV_EPV_On = Utils.ObjToStr(ini.ReadINI("MAIN", "constNGKV_EPV_On"), "ВКЛЮЧЕНИЕ ГРУППЫ НАСОСОВ [КОНЦЕНТРАТОРОВ КИСЛОРОДА]");
                constNGKV_EPV_Off = Utils.ObjToStr(ini.ReadINI("MAIN", "constNGKV_EPV_Off"), "ВЫКЛЮЧЕНИЕ ГРУППЫ НАСОСОВ [КОНЦЕНТРАТОРОВ КИСЛОРОДА]");

                constNGV_EPV_On = Utils.ObjToStr(ini.ReadINI("MAIN", "constNGV_EPV_On"), "ВКЛЮЧЕНИЕ ГРУППЫ ВОЗДУХОДУВОК [ВОЗДУХОДУВКА АЭРАЦИИ]");
                constNGV_EPV_Off = Utils.ObjToStr(ini.ReadINI("MAIN", "constNGV_EPV_Off"), "ВЫКЛЮЧЕНИЕ ГРУППЫ ВОЗДУХОДУВОК [ВОЗДУХОДУВКА АЭРАЦИИ]");

                constNGV_PE_EPV_On = Utils.ObjToStr(ini.ReadINI("MAIN", "constNGV_PE_EPV_On"), "ВКЛЮЧЕНИЕ ГРУППЫ ВОЗДУХОДУВОК [ВОЗДУХОДУВКА БИОФИЛЬТРА СОДЕРЖАНИЯ ТОВАРНОЙ РЫБЫ]");
                constNGV_PE_EPV_Off = Utils.ObjToStr(ini.ReadINI("MAIN", "constNGV_PE_EPV_Off"), "ВЫКЛЮЧЕНИЕ ГРУППЫ ВОЗДУХОДУВОК [ВОЗДУХОДУВКА БИОФИЛЬТРА СОДЕРЖАНИЯ ТОВАРНОЙ РЫБЫ]");

                constNGV_BFP_On = Utils.ObjToStr(ini.ReadINI("MAIN", "constNGV_BFP_On"), "ВКЛЮЧЕНИЕ ГРУППЫ ВОЗДУХОДУВОК [ВОЗДУХОДУВКА БИОФИЛЬТРА ПРОИЗВОДИТЕЛЯ]");
                // This is the last read. Nothing runs after the reads, so no step here checks
                // whether any key was present in the file.
                constNGV_BFP_Off = Utils.ObjToStr(ini.ReadINI("MAIN", "constNGV_BFP_Off"), "ВЫКЛЮЧЕНИЕ ГРУППЫ ВОЗДУХОДУВОК [ВОЗДУХОДУВКА БИОФИЛЬТРА ПРОИЗВОДИТЕЛЯ]");

            }
        }

    }
}
