/*
 * Payload formats Xml, Json and Binary, numbered 0 to 2.
 */
namespace JaltaBex.Shared.Dto.Request
{
    public enum DataFormat
    {
        Xml,
        Json,
        Binary
    }
}
