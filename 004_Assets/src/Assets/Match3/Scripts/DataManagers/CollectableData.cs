/*
 * Game item data with a grid position and an auto flag. Copying from another CollectableData
 * carries x, y and auto, while building from plain item data leaves them at 0, 0 and true.
 */
using Math3Bridge.DataManagers;

namespace Assets.Match3.Scripts.DataManagers
{
	public class CollectableData : GameItemData
	{
		public int x = 0;
		public int y = 0;
		public bool auto = true;

		public CollectableData(){}
		
		public CollectableData( GameItemData data ) : base( data )
		{
			
		}
		
		public CollectableData( CollectableData data ) : base( data )
		{
			x = data.x;
			y = data.y;
			auto = data.auto;
		}
	}
}
