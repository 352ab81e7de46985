/*
 * Name and number of a level, starting as an empty name and number -1.
 */
namespace Assets.Match3.Scripts.DataManagers
{
	public class LevelHeader
	{
		public string name = "";
		public int number = -1;
	}
}
