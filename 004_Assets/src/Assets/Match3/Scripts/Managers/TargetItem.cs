using Assets.Match3.Scripts.Graphic;
using Math3Bridge.DataManagers;

namespace Assets.Match3.Scripts.Managers
{
    /// <summary>
    /// A target of the level: how many of an item to collect, or with residue how few to leave,
    /// and how far it has got. Its renderer shows each change.
    /// </summary>
    public class TargetItem : GameItem
    {
        private DisplayTarget _renderer;
        private int _complete;

        public readonly int amount;
        public readonly bool residue;

        public TargetItem(Level level, TargetItemData data) : base(level, null, data)
        {
            amount = data.amount;
            residue = data.residue;
        }

        public int complete
        {
            get { return _complete; }
            set
            {
                _complete = value;
                if (_renderer != null)
                    _renderer.updateItem();
            }
        }

        public new TargetItemData data => new TargetItemData(base.data) { amount = amount, residue = residue, complete = complete };

        public DisplayTarget renderer
        {
            get { return _renderer; }
            set
            {
                _renderer = value;
                _renderer.item = this;
                _renderer.updateItem();
            }
        }
    }
}
