/*
 * Selects the Modbus framing: RTU is 0, so an unassigned field of this type means RTU, and ASCII
 * is 1.
 */
namespace RybFermaTypes
{
    public enum TypeModbus : byte
    {
        RTU = 0,
        ASCII = 1
    }
}
