using System;

namespace JaltaBex.Shared.Bl
{
    /// <summary>
    /// A current value out of a maximum; every change raises OnProgressChanged.
    /// </summary>
    public class Progress
    {
        private int _max;
        private int _current;

        public event EventHandler OnProgressChanged;

        public int Max
        {
            get { return _max; }
            set
            {
                _max = value;
                OnProgressChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public int Current
        {
            get { return _current; }
            set
            {
                _current = value;
                OnProgressChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// From 0 to 100; 0 while Max is 0.
        /// </summary>
        public float CompletePercent => Max == 0 ? 0 : Current * 100f / Max;
    }
}
