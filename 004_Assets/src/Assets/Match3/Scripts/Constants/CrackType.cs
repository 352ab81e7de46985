/*
 * Constant integer codes 0 through 8, one per named crack kind, kept on one class so callers
 * compare crack kinds as plain ints.
 */
namespace Assets.Match3.Scripts.Constants
{
	public class CrackType
	{
		public const int CRACK = 0;
		public const int EXPLODE = 1;
		public const int COLLECT_LINE = 2;
		public const int CREATE_BOMB = 3;
		public const int BOMB_EXPLOSION = 4;
		public const int DESTROYER_EXPLOSION = 5;
		public const int POP_COIN = 6;
		public const int MOVE_TO_TARGET = 7;
		public const int DESTROY_ALL = 8;
	}
}
