/*
 * Holds the result of a match check: the source cell, an optional target cell and the list of
 * matched cells, where Count reads 0 when there is no list.
 */
namespace Assets.Match3.Scripts.Managers
{
    public class CheckMatchResult
    {
        public Cell from;
        public Cell to;
        public System.Collections.Generic.List<Cell> matches;

        public CheckMatchResult(Cell from, Cell to = null, System.Collections.Generic.List<Cell> matches = null)
        {
            this.from = from;
            this.to = to;
            this.matches = matches;
        }

        public int Count
        {
            get
            {
                int result = 0;
                if (matches != null)
                {
                    result = matches.Count;
                }
                return result;
            }
        }
    }
}
