/*
 * Contract for types that expose a readable and writable Name string.
 */
namespace JaltaBex.Shared.Dto
{
    public interface INameBind
    {
        string Name { get; set; }
    }
}
