/*
 * Average duration recorded for one named request method.
 */
using System;

namespace JaltaBex.Shared.Dto.Entity
{
    [Serializable]
    public class RequestDuration
    {
        public string MethodName;
        public double Duration;
    }
}
