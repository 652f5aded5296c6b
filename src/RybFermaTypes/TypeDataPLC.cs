/*
 * Tags the data type of a PLC value. The byte values 1, 4 and 2 match USHORT, WORD and LONG in
 * TypeValuesModbus, and None adds 0.
 */
namespace RybFermaTypes
{
    public enum TypeDataPLC : byte
    {
        None = 0,
        dt_ushort = 1,
        dt_word = 4,
        dt_float_long = 2
    }
}
