// Stand-in for the Unity in-app purchasing plug-in's purchase event data.
namespace UnityEngine.Purchasing
{
    public class PurchaseEventArgs
    {
    }
}

namespace UnityEngine.Purchasing.Security
{
    // Stand-in for the receipt validation namespace, which the client only imports.
    internal static class ReceiptValidation
    {
    }
}
