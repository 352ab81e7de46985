/*
 * Adds an As<T> extension that casts any object with a plain cast, so a mismatched type throws.
 */
namespace JaltaBex.Shared.Bl.Extensions
{
    public static class ObjectExtension
    {

        public static T As<T>(this object source)
        {
            return (T)source;
        }
    }
}
