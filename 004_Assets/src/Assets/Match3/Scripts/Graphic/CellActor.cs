/*
 * Game item that also stores a target grid point. Its data property builds a fresh snapshot with a
 * copied point, and clone builds a new actor from that snapshot on the same level and cell.
 */
using Assets.Match3.Scripts.Managers;
using Math3Bridge;
using Math3Bridge.DataManagers;
using Math3Bridge.Utilities;

namespace Assets.Match3.Scripts.Graphic
{
	public class CellActor : GameItem
	{
		public Point targetPos;
		
		public CellActor( Level level, Cell cell, CellActorData data ) : base( level, cell, data )
		{
			// With null data, only the base constructor runs and targetPos keeps its default.
			if( data == null )
			{
				return;
			}
			targetPos = new Point( data.targetPos.x, data.targetPos.y );
		}

		public new CellActorData data
		{
			get
			{
				return new CellActorData
				{
					id = id,
					level = level,
					targetPos = new Point(targetPos.x, targetPos.y)
				};
			}
		}
		
		public CellActor clone()
		{
			return new CellActor( gameLevel, cell, data )
			{
				level = level,
				targetPos = targetPos.clone()
			};
		}
	}
}
