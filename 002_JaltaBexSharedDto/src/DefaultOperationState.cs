/*
 * Enum with one member, Default, whose value is -1 rather than zero.
 */
namespace JaltaBex.Shared.Dto
{
    public enum DefaultOperationState
    {
        Default = -1
    }
}
