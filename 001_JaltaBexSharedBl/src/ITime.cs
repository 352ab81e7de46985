/*
 * Read access to a current time, a settable variant of it, and a delegate type that returns a
 * double.
 */
using System;

namespace JaltaBex.Shared.Bl
{
    public delegate double UpTimeFunc();
    public interface ITimeReader
    {
        DateTime Time { get; }
    }

    public interface ITimeController : ITimeReader
    {
        void Set(DateTime time);
    }
}
