/*
 * Read-only view of one scale stage, exposing its id, color and value bounds. Previous and Next
 * only read the internal link fields, while the fullness meter orders stages with its own node
 * list. Min and Max are the bounds the meter uses to find the current stage.
 */
using JaltaBex.Shared.StaticData;

namespace JaltaBex.Shared.Bl.Characters
{
    public class FullnessmeterStage
    {
        private readonly FullnesScaleStage _fullnesScaleStage;

        internal FullnessmeterStage _previous;
        internal FullnessmeterStage _next;

        public FullnessmeterStage(FullnesScaleStage fullnesScaleStage)
        {
            _fullnesScaleStage = fullnesScaleStage;
        }

        public string Id
        {
            get { return _fullnesScaleStage.Id; }
        }

        public string Color
        {
            get { return _fullnesScaleStage.Color; }
        }

        public double Min
        {
            get { return _fullnesScaleStage.MinValue; }
        }

        public double Max
        {
            get { return _fullnesScaleStage.MaxValue; }
        }

        internal FullnessmeterStage Previous
        {
            get { return _previous; }
        }
        internal FullnessmeterStage Next
        {
            get { return _next; }
        }
    }
}
