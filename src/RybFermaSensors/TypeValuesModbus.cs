namespace RybFermaSensors
{
    /// <summary>
    /// Stored as a byte. The values are not in order and match TypeDataPLC numerically: 1, 4, 2.
    /// </summary>
    public enum TypeValuesModbus : byte
    {
        /// <summary>
        /// Беззнаковый целочисленный тип
        /// </summary>
        USHORT = 1,
        /// <summary>
        /// Equal to TypeDataPLC.dt_word, so a cast between the two enums keeps the meaning.
        /// </summary>
        WORD = 4,
        LONG = 2
    }
}
