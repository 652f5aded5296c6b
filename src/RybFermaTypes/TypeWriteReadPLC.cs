/*
 * Read is 0 and so the default. ReadWrite is its own value 2, not Read and Write combined as
 * flags.
 */
namespace RybFermaTypes
{
    public enum TypeWriteReadPLC : byte
    {
        Read = 0,
        Write = 1,
        ReadWrite = 2
    }
}
