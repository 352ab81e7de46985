/*
 * Base for board items: holds the static id and level, the grid position, the containing cell, the
 * parent link and an optional DisplayItem renderer. Both constructors share init, but only the
 * public one creates a renderer, and only when data is present. Setting id resolves the
 * StaticObject and must come before level, which is clamped to that object's maximum. Setting cell
 * copies its coordinates and clears the cached points, and setting parentItem moves the item into
 * the parent's cell and reparents its icon.
 */
using UnityEngine;
using Assets.Match3.Scripts.Utilities;
using Math3Bridge.Utilities;
using UnityEngine.Events;
using Math3Bridge.DataManagers;
using Assets.Match3.Scripts.StaticData;

namespace Assets.Match3.Scripts.Managers
{
	public class GameItem
	{	
		/// <summary>
		/// -1 marks an id or position that is not set yet; level starts at 1.
		/// </summary>
		private int _level = 1;
		private int _id = -1;
		private int _posX = -1;
		private int _posY = -1;
		
		public StaticObject staticObject;

		private Cell _cell;
		private Point _position;
        private Point _gridPosition;

		public virtual int posX
		{
			get
			{
				return _posX;
			}
			set
			{
				// A position change clears the cached world point and grid point.
				_position = null;
				_gridPosition = null;
				_posX = value;
			}
		}
		public virtual int posY
		{
			get
			{
				return _posY;
			}
			set
			{
				_position = null;
				_gridPosition = null;
				_posY = value;
			}
		}
		
		/// <summary>
		/// Recomputed from the icon's world transform on every read, so it needs an icon; the
		/// cached field is only overwritten here.
		/// </summary>
		public Point position
		{
			get
			{
				_position = new Point(icon.transform.position.x, icon.transform.position.y);
				return _position;
			}
		}

        /// <summary>
        /// Built lazily from the virtual posX/posY, so subclass overrides apply, and kept until
        /// either coordinate is set.
        /// </summary>
        public Point gridPosition
        {
            get
            {
                if (_gridPosition == null)
                {
                    _gridPosition = new Point(posX, posY);
                }

                return _gridPosition;
            }
        }

        private DisplayItem _renderer;
        private CellItem _parentItem;
        private Level _gameLevel;

        public GameItem(Level level, Cell cell, GameItemData data)
        {
            // init runs before the renderer exists, so the id and level setters skip the renderer
            // update; the renderer is then created and pointed back at this item.
            init(level, cell, data);

            if (data != null)
            {
               _renderer = Catalogue.stage.createDisplayObject<DisplayItem>();
                _renderer.name = "GameItemIcon";
                _renderer.item = this;
            }
        }

        /// <summary>
        /// The bool only selects this overload; its value is never read, and no renderer is
        /// created.
        /// </summary>
        protected GameItem(Level level, Cell cell, GameItemData data, bool norenderer)
        {
            init(level, cell, data);
        }

        private void init(Level level, Cell cell, GameItemData data)
        {
            clear();
            _level = 1;
            _gameLevel = level;
            // Copies the cell's coordinates; a null cell equals the empty field, so the setter
            // returns before reading it.
            this.cell = cell;
            // Without data or with a negative id, no staticObject is resolved and level stays 1.
            if (data == null || data.id < 0)
            {
                return;
            }
            // id goes first because the level setter clamps against staticObject.level.
            id = data.id;
            this.level = data.level;
        }

        public Level gameLevel
        {
            get
            {
                return _gameLevel;
            }
        }

        public virtual CellItem parentItem
        {
            get
            {
                return _parentItem;
            }
            set
            {
                if (_parentItem == value)
                {
                    return;
                }
                _parentItem = value;

                // Joining a parent puts the item in the parent's cell and its icon under the
                // parent's icon.
                cell = _parentItem.cell;

                parentItem.icon.addChild(icon);
            }
        }
		
		public virtual DisplayItem icon {
            get {
				return _renderer;
			}
		}

        public GameItemData data
        {
            get
            {
                // A fresh snapshot of id and level on every read.
                return new GameItemData() { id = staticObject.id, level = level};
            }
        }

        public virtual int id
		{
			get
			{
				return _id;
			}
			set
			{
				_id = value;
				// An id with no static object throws, so id must come from the static data.
				staticObject = StaticSingleton.instance.getObject(value);
				
				if (staticObject == null)
				{
					throw new System.Exception("Static object not found.");
				}
					
				if (_renderer != null)
				{
					_renderer.update();
				}
			}
		}
	
		public virtual Cell cell
		{
			get
			{
				return _cell;
			}
			set
			{
				if (_cell == value)
				{
					return;
				}
				_cell = value;
				this.posX = _cell.posX;
				this.posY = _cell.posY;				
			}
		}
	
		/// <summary>
		/// Creates a new renderer instance for the current level under the icon's parent and places
		/// it at the grid position; it throws when the prefab or its DisplayObject is missing.
		/// </summary>
		public DisplayObject getIconCopy()
		{
            DisplayObject dispayObject;
			var go = staticObject.getRenderer(level, icon.parent);
            if (go == null)
            {
                throw new System.Exception("Prefab ERROR. ID:" + this.id + ", level:" + this.level);
            }
			dispayObject = go.GetComponent<DisplayObject>();
            if (dispayObject == null)
            {
                throw new System.Exception("DisplayObject ERROR ID: " + this.id + ", level: " + this.level);
            }
            Transition.place(dispayObject, posX, posY);            
			return dispayObject;
		}

		/// <summary>
		/// Adds a DisplayObject when the target icon lacks one, and renames the object to
		/// TargetIcon.
		/// </summary>
		protected DisplayObject getTargetIcon(DisplayObject parent)
		{
			DisplayObject result;
			var go = staticObject.getTargetIcon(parent.gameObject);
			try
			{
				result = go.GetComponent<DisplayObject>();
				
			}
			catch (System.Exception e)
			{
				throw e;
			}
			if (result == null)
			{
				result = go.AddComponent(typeof(DisplayObject)) as DisplayObject;
			}
            go.name = "TargetIcon";
			return result;
		}

		public virtual DisplayObject getRenderer(DisplayObject parent)
		{
            if (parent == null)
            {
                throw new System.Exception("Parent must be not null.");
            }

			GameObject parentO = parent != null ? parent.gameObject : null;
			
			GameObject rendererPrefab;
			
			
			try
			{
				rendererPrefab = staticObject.getRenderer(level, parentO);
			}
			catch (System.Exception e)
			{
				throw e;
			}

			DisplayObject result = rendererPrefab.GetComponent<DisplayObject>();
			if (result == null)
			{
                throw new System.Exception("DisplayObject component not found.");
            }
			return result;
		}

		public UnityEngine.Sprite getIcon(DisplayObject parent)
		{
			return staticObject.getIcon(level, parent);
		}

		public void shine(UnityEvent completeHandler = null)
		{
			Transition.shine(icon.instance, null, completeHandler, null, false);
		}

		/// <summary>
		/// The setter clamps to the range 1 to staticObject.level: with a maximum of 3, setting 5
		/// stores 3 and setting 0 stores 1. An unchanged value skips the renderer refresh.
		/// </summary>
		public virtual int level
		{
			get
			{
				return _level;
			}
			set
			{
				if (value > staticObject.level)
				{
					value = staticObject.level;
				}
				if (value < 1)
				{
					value = 1;
				}
				if (_level == value)
				{
					return;
				}
				_level = value;
				if (_renderer != null)
				{
					_renderer.update();
				}
			}
		}
		

		private void clear()
		{
			if (_renderer != null)
			{
				_renderer.dispose();
				_renderer = null;
			}
		}

		/// <summary>
		/// Drops the renderer and links without telling the parent or the cell; posX and posY keep
		/// their values.
		/// </summary>
		public virtual void dispose()
		{
			clear();
			_parentItem = null;
			_cell = null;
			_level = 1;
		}
	}
}
