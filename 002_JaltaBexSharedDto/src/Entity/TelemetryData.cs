/*
 * Server health snapshot sent as ResponseData. It carries the machine name, status and version
 * strings, averages for CPU and RAM, counts and frequencies for requests and errors, average
 * durations per method and a start time.
 */
using System;

namespace JaltaBex.Shared.Dto.Entity
{
    [Serializable]
    public class TelemetryData : ResponseData
    {
        public DateTime SnapTime;
        public string MachineName;
        /// <summary>
        /// Stored as a byte, so it can only hold values from 0 to 255.
        /// </summary>
        public byte CpuAveragePercent;
        public int RamAveragePercent;
        public int Status;
        public string StaticVersion;
        public string ServerVersion;
        public string MinimalClientVersion;
        public int RequestsCount;
        public int RequestsFrequency;
        public int ErrorCount;
        public int ErrorFrequency;
        public RequestDuration[] RequestsAverageDurations;
        public DateTime StartTime;
    }
}
