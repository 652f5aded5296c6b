/*
 * The values start at 1, so a default zero of this enum matches neither named member.
 */
namespace RybFermaTypes
{
    public enum TypeWorksNasos : byte
    {
        One = 1,
        Two = 2
    }
}
