/*
 * Object id (default -1), grid position and level (default 1).
 */
namespace Assets.Match3.Scripts.StaticData
{
    public class StaticItem
    {
        public int id = -1;
        public int posX;
        public int posY;
        public int level = 1;
    }
}
