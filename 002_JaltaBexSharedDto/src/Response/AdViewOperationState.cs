/*
 * Ad view results: Done (0) or NotAvailableYet (1).
 */
using System;

namespace JaltaBex.Shared.Dto.Response
{
    [Serializable]
    public enum AdViewOperationState
    {
        Done = 0,
        NotAvailableYet
    }
}
