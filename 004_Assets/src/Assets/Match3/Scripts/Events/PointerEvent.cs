/*
 * Unity event passing pointer data, tagged with a type string fixed at construction. The four
 * constants are the type values callers can use, though the constructor accepts any string.
 */
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Assets.Match3.Scripts.Events
{
	public class PointerEvent : UnityEvent<PointerEventData>
	{
		public const string POINT_DOWN = "PointDown";
		public const string POINT_UP = "PointUp";
		public const string POINT_MOVE = "PointMove";
		public const string POINT_CLICK = "PointClick";

		private string _type;

		public PointerEvent( string type )
		{
			_type = type;
		}

		public string type
		{
			get
			{
				return _type;
			}
		}
	}
}
