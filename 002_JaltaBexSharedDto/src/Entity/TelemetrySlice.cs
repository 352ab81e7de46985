/*
 * A metrics-only copy of a TelemetryData snapshot that drops the machine name, status, version
 * strings and StartTime.
 */
using System;

namespace JaltaBex.Shared.Dto.Entity
{
    [Serializable]
    public class TelemetrySlice
    {
        public DateTime SnapTime;
        public byte CpuAveragePercent;
        public int RamAveragePercent;
        public int RequestsCount;
        public int RequestsFrequency;
        public int ErrorCount;
        public int ErrorFrequency;
        public RequestDuration[] RequestsAverageDurations;

        /// <summary>
        /// Requires a non-null telemetryData, since the first field read otherwise throws
        /// NullReferenceException; there is no parameterless constructor.
        /// </summary>
        public TelemetrySlice(TelemetryData telemetryData)
        {
            SnapTime = telemetryData.SnapTime;
            CpuAveragePercent = telemetryData.CpuAveragePercent;
            RamAveragePercent = telemetryData.RamAveragePercent;
            RequestsCount = telemetryData.RequestsCount;
            RequestsFrequency = telemetryData.RequestsFrequency;
            ErrorCount = telemetryData.ErrorCount;
            ErrorFrequency = telemetryData.ErrorFrequency;
            // Copies the array reference, so the slice and its source share one RequestDuration
            // array and the same elements.
            RequestsAverageDurations = telemetryData.RequestsAverageDurations;
        }
    }
}
