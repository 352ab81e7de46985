/*
 * Runs one match-3 board: the grid of cells, the drop table that supplies new items, the targets,
 * the collectables, and the step or time budget, lightning charge and coins. init builds the board
 * from LevelData, and start resets the counters, places collectables, fills empty cells and
 * settles the field. Play runs as a loop of Transition completion events. A move (swap,
 * activateCell, useShovel) calls nextStep and then updateField; updateField drops items,
 * stopFalling and checkMatch resolve matches, and control returns to updateField until nothing
 * moves, when autoUpdateAll or mixLevel and postProcessing end the turn. After success,
 * postProcessing spends the remaining steps or time on bombs before the completion handler fires.
 * Flags such as _moved, _complete, _pause and _inProgress coordinate these stages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Match3.Scripts;
using Assets.Match3.Scripts.Constants;
using Assets.Match3.Scripts.DataManagers;
using Assets.Match3.Scripts.Events;
using Assets.Match3.Scripts.Graphic;
using Assets.Match3.Scripts.StaticData;
using Assets.Match3.Scripts.Utilities;
using Math3Bridge;
using Math3Bridge.DataManagers;
using Math3Bridge.Utilities;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Match3.Scripts.Managers
{
  /// <summary>
  /// One instance per board; init can run again on the same instance because it calls clear first,
  /// which disposes the previous cells, targets, drops and collectables.
  /// </summary>
  public class Level
  {
    /// <summary>
    /// Seconds between a change of success and the matching update in the level UI.
    /// </summary>
    private const float SUCCESS_DELAY = 2f;
    /// <summary>
    /// Static, so it is shared by every Level. It is built once from the explosive list on the
    /// first init and is the pool getNewBomb draws from in the end phase.
    /// </summary>
    private static List<DropItem> _allBombs;
    public int time;
    /// <summary>
    /// Default only; init overwrites it with the level's step budget, and start copies it into
    /// stepsLeft when the level has no time limit.
    /// </summary>
    public int steps = 50;
    /// <summary>
    /// Multiplier applied to each bomb's lightning value in addLightning; a value of zero or less
    /// also hides the lightning cell's renderer.
    /// </summary>
    public double lightning = 1.0;
    private string _name;
    private int _backId = -1;
    private int _matchesCounter;
    private int _bombsCounter;
    private int _targetsCounter;
    private int _number = 1;
    private int _sizeX = 10;
    private int _sizeY = 10;
    /// <summary>
    /// Maps Cell.getName(x, y) to the cell. addCell fills it and getCell reads it, so a coordinate
    /// with no entry reads as no cell.
    /// </summary>
    private Dictionary<int, Cell> _index;
    private List<Cell> _cells;
    private List<TargetItem> _targets;
    private List<DropItem> _drop;
    private List<CollectableItem> _collectables;
    private int _coins;
    private int _startCoins;
    private UnityEvent _completeHandler;
    private UnityEvent _mixHandler;
    private UnityEvent _timeFallHandler;
    private UnityEvent _stepsFallHandler;
    private UnityEvent _startHandler;
    /// <summary>
    /// -1 means no countdown timer is registered; start registers one only in time mode.
    /// </summary>
    private int _timerID = -1;
    /// <summary>
    /// Stays true until the first start call has finished its initial fill and updateField. While
    /// it is true, postProcessing only signals the UI and returns. clear does not reset it.
    /// </summary>
    private bool _starting = true;
    private bool _hasShovel = true;
    private bool _complete;
    private bool _success;
    /// <summary>
    /// After success, the first postProcessing pass sets this and waits 1.3 s; later passes see it
    /// set and run the bomb end phase.
    /// </summary>
    private bool _successDelayed;
    private double _lastTime;
    private int _stepsLeft;
    /// <summary>
    /// Copy of stepsLeft taken whenever it changes before success, so the data getter exports the
    /// value reached when the level was won.
    /// </summary>
    private int _successStepsLeft;
    private double _timeLeft;
    /// <summary>
    /// Time counterpart of _successStepsLeft, in milliseconds.
    /// </summary>
    private double _successTimeLeft;
    /// <summary>
    /// addCompleteItem sets this to false when an expander item is collected; the next
    /// autoUpdateAll then skips expansion once and sets it back to true.
    /// </summary>
    private bool _autoExpantion = true;
    /// <summary>
    /// Whole-second threshold for the countdown warning sound; timeTickHandler sets it to -1 after
    /// the sound plays, so it plays once.
    /// </summary>
    private int _intTime = 5;
    private bool _useTime;
    /// <summary>
    /// Cells touched during the current settle pass. The moved property creates it on demand, and
    /// checkMatch nulls it to start a new batch.
    /// </summary>
    private List<Cell> _moved;
    private bool _disposed;
    private double _lightning;
    private Cell _lightningCell;
    /// <summary>
    /// Hint and idle timer ids; -1 means none is registered, which removeHintTimer and
    /// removeIdleTimer check.
    /// </summary>
    private int _hintTimer = -1;
    private int _idleTimer = -1;
    /// <summary>
    /// nextStep raises both update flags. autoUpdateAll consumes _itemsUpdate on its first call and
    /// _autoUpdate on the next, so each move runs item updates once and then board updates once.
    /// </summary>
    private bool _autoUpdate;
    private DisplayGrid _renderer;
    private DisplayLevelUI _levelUI;
    private bool _pause;
    /// <summary>
    /// In the end phase, true after a bomb has been placed, so that once steps or time reach zero
    /// one more settle pass runs before success is dispatched.
    /// </summary>
    private bool _placingInProgress;
    private bool _started;
    /// <summary>
    /// True from updateField until postProcessing hands control back to the player; the time tick
    /// skips checkSteps while a turn is resolving.
    /// </summary>
    private bool _inProgress;
    private bool _shovelInUse;
    /// <summary>
    /// Items waiting for a free cell; checkAddQueue places only the head, one per call.
    /// </summary>
    private List<GameItemData> _addBuffer = new List<GameItemData>();
    private DisplayObject _background;
    /// <summary>
    /// Whether availability was computed since the last updateField; getRefreshableCell recomputes
    /// it when false.
    /// </summary>
    private bool _marked;
    private bool _itemsUpdate;
    /// <summary>
    /// Largest result from the last checkAllMatches; the hint and idle effects do nothing while it
    /// is null.
    /// </summary>
    private CheckMatchResult _bestMatch;
    /// <summary>
    /// Comparator state for sortByAngle and angleSort; List.Sort cannot pass the center and start
    /// angle itself.
    /// </summary>
    private Point _startPoint;
    private Point _centerPoint;
    private float _startAngle;
    private bool _shovelInProcess;
    /// <summary>
    /// Bombs exploded in the current chain, collected by addBomb and turned into lightning by
    /// calcLightning.
    /// </summary>
    private List<CellItemData> _bombs;

    public Level()
    {
      // clear creates the empty lists, so the list properties are non-null before init runs.
      clear();
      _disposed = false;
    }

    /// <summary>
    /// Builds the board from data. Drop limits are pooled per drop group, so every item in a group
    /// gets the group's total max. Example: two drops in group 3 with max 2 and 5 both end with max
    /// 7, and selectItem then caps the whole group at 7 items on the board. initUI must come after
    /// the cells are built because it places the lightning cell's renderer.
    /// </summary>
    public void init(LevelData data)
    {
      GraphicCache.initLevel(data);

      // Runs only for the first Level of the session; later inits reuse the same bomb pool.
      if (_allBombs == null)
      {
        _allBombs = new List<DropItem>();
        foreach (DropItemData explosivaData in StaticSingleton.instance.explosive)
        {
          if (explosivaData != null)
          {
            var item = new DropItem(this, explosivaData);
            _allBombs.Add(item);
          }
        }
      }

      // Disposes anything from an earlier init and resets size to 10x10 before the data's sizes
      // are applied.
      clear();
      _coins = coins;
      _backId = data.backId;

      _hasShovel = data.shovel;
      // The size setters clamp each dimension to at least 3.
      sizeX = data.x;
      sizeY = data.y;
      lightning = data.lightning;
      time = data.time;
      steps = data.steps;
      number = data.number;
      name = data.name;
      // Time mode is chosen by a positive time limit; start derives it again from time.
      _useTime = time > 0;

      _renderer = Catalogue.stage.createDisplayObject<DisplayGrid>(Catalogue.stage);
      _renderer.level = this;

      var counter = new Dictionary<int, int>();
      foreach (var dropItemData in data.drop)
      {
        var group = dropItemData.staticObject.dropGroup;
        if (!counter.ContainsKey(group))
        {
          counter.Add(group, 0);
        }
        counter[group] += dropItemData.max;

        var dropItem = new DropItem(this, dropItemData);
        drop.Add(dropItem);
      }
      foreach (var dropItem in drop)
      {
        dropItem.max = counter[dropItem.staticObject.dropGroup];
      }
      foreach (var targetItemData in data.targets)
      {
        var targetItem = new TargetItem(this, targetItemData);
        targets.Add(targetItem);
      }
      // Cells are sorted before insertion, so _cells and every loop over it follow that order;
      // addCell throws on a repeated position.
      data.sortCells();
      foreach (var cellData in data.cells)
      {
        var cell = new Cell(this, cellData);
        addCell(cell);
      }
      foreach (var collectableData in data.collectables)
      {
        var collectableItem = new CollectableItem(this, null, collectableData);
        _collectables.Add(collectableItem);
      }

      _renderer.updateBackground();

      initUI();
    }

    public bool hasShovel
    {
      get { return _hasShovel; }
    }

    /// <summary>
    /// Negative values are stored as 0. The setter also pushes the value to the UI, so it needs
    /// _levelUI to exist; init assigns _coins directly before initUI has run.
    /// </summary>
    public int coins
    {
      get { return _coins; }
      set
      {
        if (value < 0)
        {
          value = 0;
        }
        _coins = value;
        _levelUI.coins = coins;
      }
    }

    /// <summary>
    /// Coins gained since start. Example: started with 100 and now holding 130 gives 30.
    /// </summary>
    public int coinsEarned
    {
      get { return _coins - _startCoins; }
    }

    #region UI

    private void initUI()
    {
      _levelUI = Catalogue.stage.createUI(this);
      _levelUI.placeLightning(lightningCell.renderer.gameObject);
    }

    public DisplayLevelUI UI
    {
      get { return _levelUI; }
    }

    public DisplayGrid renderer
    {
      get { return _renderer; }
    }

    #endregion

    #region Background

    /// <summary>
    /// Created on first use from the prefab at index _backId in the static background list, then
    /// cached until clear disposes it; _backId must be a valid index when this is read.
    /// </summary>
    private DisplayObject background
    {
      get
      {
        if (_background == null)
        {
          GameObject backGo = ResourceUtill.getResource<GameObject>(StaticSingleton.instance.backgrounds[_backId], "Background");
          _background = GameObject.Instantiate(backGo).GetComponent<DisplayObject>();
        }
        return _background;
      }
    }

    private void updateUIBack()
    {
      _levelUI.setBackground(background);
    }

    #endregion

    #region lifecycle

    /// <summary>
    /// Resets turn flags and counters, removes the countdown timer, and disposes the lightning cell
    /// and every target, drop, cell and collectable before replacing the lists with new empty ones.
    /// Hint timers, the renderer and the UI are left alone; dispose releases those.
    /// </summary>
    protected void clear()
    {
      _itemsUpdate = false;
      _autoUpdate = false;

      _complete = false;
      _autoExpantion = true;

      _moved = null;
      _lightning = 0;
      _stepsLeft = 0;
      _timeLeft = 0;

      if (_timerID >= 0)
      {
        Timers.remove(_timerID);
      }

      if (_lightningCell != null)
      {
        _lightningCell.dispose();
        _lightningCell = null;
      }

      if (_targets != null)
      {
        foreach (var targetItem in _targets)
        {
          if (targetItem != null)
          {
            targetItem.dispose();
          }
        }
      }
      if (_drop != null)
      {
        foreach (var dropItem in _drop)
        {
          if (dropItem != null)
          {
            dropItem.dispose();
          }
        }
      }
      if (_cells != null)
      {
        foreach (var cell in _cells)
        {
          if (cell != null)
          {
            cell.dispose();
          }
        }
      }
      if (_collectables != null)
      {
        foreach (var collectableItem in _collectables)
        {
          if (collectableItem != null)
          {
            collectableItem.dispose();
          }
        }
      }


      _targets = new List<TargetItem>();
      _drop = new List<DropItem>();
      _index = new Dictionary<int, Cell>();
      _cells = new List<Cell>();
      _collectables = new List<CollectableItem>();
      _sizeX = 10;
      _sizeY = 10;
      _backId = -1;

      if (_background != null)
      {
        _background.dispose();
        _background = null;
      }
    }

    public void dispose()
    {
      // Set first so pending Transition callbacks such as updateField, checkMatch and the swap
      // continuation return without touching disposed objects.
      _disposed = true;

      clear();
      removeHintTimer();
      if (renderer != null)
      {
        renderer.dispose();
      }
      _timeFallHandler = null;
      _stepsFallHandler = null;
      _completeHandler = null;

      _levelUI.dispose();
    }

    #endregion

    #region start level

    /// <summary>
    /// Stores the outcome handlers, optionally overrides the background, places collectables, and
    /// resets targets and coins, with the coin count recorded as the baseline for coinsEarned. It
    /// then sets up time or step mode and pauses play until the first resume. Finally fillLevel
    /// fills empty available cells, updateField settles the board, and _starting is cleared only
    /// after that call returns.
    /// </summary>
    public void start(int coins, UnityEvent completeHandler, UnityEvent timeFallHandler, UnityEvent stepsFallHandler, UnityEvent mixHandler, UnityEvent startHandler, int backId = -1)
    {
      _completeHandler = completeHandler;
      _timeFallHandler = timeFallHandler;
      _stepsFallHandler = stepsFallHandler;
      _mixHandler = mixHandler;
      _startHandler = startHandler;

      if (backId >= 0)
      {
        _backId = backId;
      }
      updateCollectables();
      updateUIBack();

      // Target progress restarts at 0 for every target, including residue targets, which
      // updateTargetItem and addCompleteItem resync later.
      foreach (TargetItem target in targets)
      {
        target.complete = 0;
      }
      this.coins = coins;
      _startCoins = coins;

      _shovelInUse = false;
      _placingInProgress = false;
      _complete = false;
      success = false;
      
      // time is in seconds and timeLeft in milliseconds. Example: time 60 gives 60000, and the
      // endless timer ticks every 0.1 s.
      if (time > 0)
      {
        _useTime = true;
        stepsLeft = 0;
        timeLeft = time * 1000;
        _lastTime = Time.realtimeSinceStartup * 1000;
        _timerID = Timers.addTimer(new EndlessTimer(0.1f, timeTickHandler), this);
      }
      else
      {
        _useTime = false;
        timeLeft = 0;
        stepsLeft = steps;
      }
      _started = false;
      // Play stays paused until nextStep calls resume on the first move, which is also when the
      // start handler fires.
      pause();

      fillLevel();
      updateField();

      updateHintTimer();

      _starting = false;
    }

    /// <summary>
    /// Places collectables on the grid. Fixed ones (autoPosition false, or any when random is
    /// false) go to their stored posX and posY. Auto-positioned ones are placed largest first by a
    /// backtracking search over shuffled coordinates. A free-cell grid holds 1 for a cell that
    /// accepts collectables and has none yet. If the total collectable area exceeds the accepting
    /// cells, or the search fails, the method runs again with random false, using stored positions;
    /// when random is already false and there is still too little room, it throws.
    /// </summary>
    public void updateCollectables(bool random=true)
    {
      int x,y;
      Cell cell;
      CalculationResult lCalculationResult = null;
      var counter = 0;

      // One loop up to the larger dimension fills both coordinate lists. Example: sizeX 8 and
      // sizeY 10 give randomX 0..7 and randomY 0..9.
      var randomX = new List<int>();
      var randomY = new List<int>();

      var length = Math.Max(sizeX, sizeY);
      for(x = 0; x < length; x++)
      {
        if(x < sizeX)
        {
          randomX.Add(x);
        }

        if (x < sizeY)
        {
          randomY.Add(x);
        }
      }

      // Marks the rectangle at (posX, posY) of the given size as taken (0) in the grid, indexed
      // [column][row].
      Func<int, int, Point, List<List<int>>, List<List<int>>> updateFreeCells =
        delegate (int posX, int posY, Point size, List<List<int>> cells)
        {
          for(var col = posX; col < posX+size.x; col++)
          {
            for (var row = posY; row < posY + size.y; row++)
            {
              cells[col][row] = 0;
            }
          }

          return cells;
        };

      // Copies each column, so a branch that fails never alters the grid its caller is still
      // using.
      Func<List<List<int>>, List<List<int>>> copyVectorInt = delegate(List<List<int>> vector)
        {
          var vectorCopy = new List<List<int>>();
          foreach (var col in vector)
          {
            vectorCopy.Add(col.ToList());
          }

          return vectorCopy;
        };

      // A rectangle fits only if it stays inside the board and every cell it covers is 1. Example:
      // a 2x2 item at x 7 on an 8-wide board fails because 7 + 2 > 8.
      Func<int, int, Point, List<List<int>>, bool> checkFit = delegate(int posX, int posY, Point size, List<List<int>> cells)
        {
          if (posX + size.x > sizeX || posY + size.y > sizeY)
          {
            return false;
          }

          for (var col = posX; col < posX + size.x; col++)
          {
            for (var row = posY; row < posY + size.y; row++)
            {
              if (cells[col][row] == 0)
              {
                return false;
              }
            }
          }

          return true;
        };

      // The randomize comparator ignores its arguments and answers +1 or -1 at random, so the
      // order in which positions are tried varies between calls.
      randomX.Sort(randomize);
      randomY.Sort(randomize);

      Func<List<CollectableItem>, List<List<int>>, CalculationResult> calculate = null;
      // Depth-first search. It takes the first item, tries each shuffled position where the item
      // fits, and recurses on a copied grid for the remaining items. Positions are written into
      // result.items while the recursion unwinds. counter is shared across the whole search, so
      // after 10000 calls every branch returns null.
      calculate = delegate(List<CollectableItem> items, List<List<int>> cells)
        { 
          counter++;
          var lItems = items.ToList();
        
          var item = lItems[0];
          lItems.RemoveAt(0);
          var size = item.staticObject.size;

          if (counter > 10000)
          {
            return null;
          }
          
          foreach (var posX in randomX)
          {
            foreach (var posY in randomY)
            {
              if (checkFit(posX, posY, size, cells))
              {
                var newCells = copyVectorInt(cells);
                updateFreeCells(posX, posY, size, newCells);

                CalculationResult result;
                if(lItems.Count > 0)
                {
                  result = calculate(lItems, newCells);
                }
                else
                {
                  result = new CalculationResult();
                  result.freeCells = newCells;
                }
                
                if (result != null)
                {
                  result.items[item] = new Point(posX, posY);
                  return result;
                }
              }
            }
          }

          return null;
        };
      
      clearCollectables();

      var freeCellsAmount = 0;
      var sortedCollectables = new List<CollectableItem>();
      foreach (var collectable in collectables)
      {
        // The area total includes fixed collectables as well as auto-positioned ones.
        freeCellsAmount += (int) collectable.staticObject.size.x*(int) collectable.staticObject.size.y;

        if(!collectable.autoPosition || !random)
        {
          cell = getCell(collectable.posX, collectable.posY);
          cell.collectableItem = collectable;
        }else
        {
          sortedCollectables.Add(collectable);
        }
      }

      // Placing the largest areas first leaves the smaller items to fill the remaining gaps.
      sortedCollectables.Sort(sortBySquare);

      var freeCells = new List<List<int>>();
      for (x = 0; x < sizeX; x++)
      {
        freeCells.Add(new List<int>());
        for (y = 0; y < sizeY; y++)
        {
          cell = getCell(x, y);

          if (cell == null)
          {
            freeCells[x].Add(0);
          }
          else
          {
            // Each accepting cell reduces the area deficit. Example: collectables of 2x2 and 1x3
            // need 7 cells, and 10 accepting cells give 7 - 10 = -3, so placement goes ahead.
            var ready = cell.collectablesReady;
            if (ready)
            {
              freeCellsAmount--;
            }
            int val;
            if (ready && cell.collectableItem == null)
            {
              val = 1;
            }
            else
            {
              val = 0;
            }
            freeCells[x].Add(val);
          }
        }
      }

      // A positive deficit means the areas cannot fit whatever the arrangement.
      if (freeCellsAmount > 0)
      {
        clearCollectables();

        if (!random)
        {
          throw new Exception("Impossible to place collectables: there are not enough free cells.");
        }

        updateCollectables(false);
        return;
      }

      if(sortedCollectables.Count>0)
      {
        lCalculationResult = calculate(sortedCollectables, freeCells);
      }

      if (lCalculationResult != null)
      {
        foreach (var collectable in sortedCollectables)
        {
          cell = getCell((int) lCalculationResult.items[collectable].x, (int) lCalculationResult.items[collectable].y);
          cell.collectableItem = collectable;
        }
      }
      else if (sortedCollectables.Count>0)
      {
        clearCollectables(false);
        updateCollectables(false);
      }
    }

    private void clearCollectables(bool all=true)
    {
      foreach (Cell cell in _cells)
      {
        if (cell != null)
        {
          var collectable = cell.collectableItem;
          // The non-short-circuit | binds tighter than &&, so the test reads collectable != null
          // && (autoPosition | all): with all false only auto-positioned items are detached. Both
          // links are cleared, cell to item and item to cell.
          if (collectable != null && collectable.autoPosition | all)
          {
            cell.collectableItem = null;
            collectable.cell = null;
          }
        }
      }
    }

    private int randomize(int a, int b)
    {
      if (UnityEngine.Random.Range(0f, 1f) > 0.5)
      {
        return 1;
      }
      return -1;
    }

    /// <summary>
    /// Orders by area, largest first, with ties broken by the wider item first. Example: 3x2 comes
    /// before 2x3, and both come before 2x2.
    /// </summary>
    private int sortBySquare(CollectableItem item1, CollectableItem item2)
    {
      var size1 = item1.staticObject.size;
      var size2 = item2.staticObject.size;

      var square1 = (int)size1.x*(int)size1.y;
      var square2 = (int)size2.x*(int)size2.y;

      if (square1>square2)
      {
        return -1;
      }
      if (square1<square2)
      {
        return 1;
      }

      if (size1.x > size2.x)
      {
        return -1;
      }
      if (size1.x < size2.x)
      {
        return 1;
      }

      return 0;
    }

    #endregion

    
    #region shovel

    public bool shovelInUse
    {
      // Also true while a shovel animation is running, so time failure and swaps wait for it; the
      // setter only affects the UI-selected part.
      get { return _shovelInUse || _shovelInProcess; }
      set { _shovelInUse = value; }
    }

    #endregion

    #region mix

    private void markAvailability()
    {
      clearAvailability();
      updateAvailability();
    }

    private void clearAvailability()
    {
      foreach (Cell cell in _cells)
      {
        cell.available = false;
      }
    }

    /// <summary>
    /// Scans rows from the top. If any cell's markAvailability reports a change, the whole board is
    /// scanned again, until a pass makes no change. Because of ||, once a cell reports a change,
    /// the rest of that pass skips markAvailability; the repeated pass reaches them.
    /// </summary>
    private void updateAvailability()
    {
      Cell tempCell;
      bool marked = false;
      for (int y = 0; y < sizeY; y++)
      {
        for (int x = 0; x < sizeX; x++)
        {
          tempCell = this.getCell(x, y);
          if (tempCell != null)
          {
            marked = marked || tempCell.markAvailability();
          }
        }
      }
      if (marked)
      {
        updateAvailability();
      }
      _marked = true;
    }

    #endregion

    #region refresh level

    /// <summary>
    /// Gives every non-wall, available, empty cell a ground item, placed instantly and flagged as
    /// spawned.
    /// </summary>
    private void fillLevel()
    {
      markAvailability();
      CellItem cellItem;

      foreach (Cell cell in _cells)
      {
        if (!cell.wall && cell.available && cell.childItem == null)
        {
          cellItem = getRefreshItem(cell);
          if (cellItem != null)
          {
            cellItem.spawned = true;
          }
        }
      }
    }

    #endregion

    #region time and steps

    /// <summary>
    /// Ignored in time mode. Values of zero or less are stored as 0, and raising it from 0 to a
    /// positive value clears _complete, so granted extra steps let play continue. Until success,
    /// every value is also copied to _successStepsLeft.
    /// </summary>
    public int stepsLeft
    {
      get { return _stepsLeft; }
      set
      {
        if (_useTime) return;
        if (value <= 0) value = 0;
        else if (_stepsLeft <= 0) _complete = false;
        if (!success)
        {
          _successStepsLeft = value;
        }
        _stepsLeft = value;
        _levelUI.stepsLeft = _stepsLeft;
      }
    }

    public int stepsNumber
    {
      // Steps used so far. Example: 50 steps with 38 left gives 12. In time mode stepsLeft stays
      // 0, so this equals steps.
      get { return steps - stepsLeft; }
    }

    /// <summary>
    /// Milliseconds left. It follows the same rules as stepsLeft, but only in time mode.
    /// </summary>
    public double timeLeft
    {
      get { return _timeLeft; }
      set
      {
        if (!_useTime) return;
        if (value <= 0) value = 0;
        else if (_timeLeft <= 0) _complete = false;
        if (!success)
        {
          _successTimeLeft = value;
        }
        _timeLeft = value;
        _levelUI.timeLeft = (float)_timeLeft;
      }
    }

    public void pause()
    {
      if (!_pause)
      {
        _pause = true;
      }
    }

    /// <summary>
    /// Only the first resume after start invokes the start handler; later resumes just clear the
    /// pause.
    /// </summary>
    public void resume()
    {
      if (_pause)
      {
        _pause = false;
        if (!_started)
        {
          _started = true;
          if (_startHandler != null)
          {
            _startHandler.Invoke();
          }
        }
      }
    }

    /// <summary>
    /// Called every 0.1 s. When paused, elapsed is 0 while _lastTime still moves forward, so paused
    /// time is never charged. While a Transition runs, the UI shows the projected time but
    /// _lastTime is not advanced, so the whole animation time is subtracted at the first tick after
    /// it ends.
    /// </summary>
    private void timeTickHandler(object sender)
    {
      var tickTime = Time.realtimeSinceStartup * 1000;
      double elapsed = 0;
      if (!_pause)
      {
        elapsed = tickTime - _lastTime;
      }
      double newTimeLeft = timeLeft - elapsed;
      if (!_complete)
      {
        _levelUI.timeLeft = (float)newTimeLeft;
      }

      if (Transition.running)
      {
        return;
      }

      _lastTime = tickTime;

      if (_complete) return;

      timeLeft = newTimeLeft;

      if (!_inProgress)
      {
        // The cast binds before the division, so this compares whole seconds. Example: 4999.7 ms
        // gives 4999 / 1000 = 4, and 5 >= 4 plays the sound once.
        if (_intTime >= (int)timeLeft / 1000)
        {
          _intTime = -1;
          EffectType.TIMER_TICK.playSound();
          Debug.Log("timeTick " + _intTime + " " + timeLeft/1000 );
        }
        // Failure is checked only between turns, so a running chain is never cut off.
        checkSteps();
      }
    }

    private void timeFail()
    {
      // The _complete guard makes each failure fire once, and complete sets that flag before the
      // handler runs.
      if (_complete) return;

      complete();
      if (_timeFallHandler != null)
      {
        _timeFallHandler.Invoke();
      }
    }

    private void stepsFail()
    {
      if (_complete) return;

      complete();
      if (_stepsFallHandler != null)
      {
        _stepsFallHandler.Invoke();
      }
    }

    #endregion

    #region Play

    /// <summary>
    /// One gravity pass. It snapshots the cells as possible targets (toStable) and sources
    /// (fromStable), drops items straight down, moves items through teleport cells, then tries
    /// straight and diagonal drops. If anything moved, stopFalling runs after the animation and
    /// leads back here through checkMatch. If nothing moved, a pending auto-update or an available
    /// match goes to autoUpdateAll; otherwise mixLevel checks whether a shuffle is needed and
    /// postProcessing ends the turn.
    /// </summary>
    private void updateField()
    {
      if (_disposed)
      {
        return;
      }
      _inProgress = true;
      setAllNextItems();
      // Availability is recomputed on demand after the field changes.
      _marked = false;
      Cell fromCell = null, toCell = null, oldToCell, oldFromtCell;
      bool stop = false;

      var toStable = _cells.ToList();
      var fromStable = _cells.ToList();
      // Nulls the slot instead of removing it, so toStable and fromStable keep the same indexes.
      Action<Cell> removeToIndex = delegate (Cell cell)
        {
          var index = toStable.IndexOf(cell);
          if (index >= 0)
          {
            toStable[index] = null;
          }
        };
      Action<Cell> removeFromIndex = delegate (Cell cell)
        {
          var index = fromStable.IndexOf(cell);
          if (index >= 0)
          {
            toStable[index] = null;
          }
        };
      Action<Cell, Cell> teleportCells = delegate (Cell from, Cell to)
        {
          if (from == null || to == null) return;

          var lFromCell = getCell((int)from.targetPos.x, (int)from.targetPos.y - 1);
          if (!toStable.Contains(lFromCell)) return;

          stop = from.teleportTo(to, false);
          if (stop)
          {
            addMoved(to);
            removeToIndex(to);
            removeFromIndex(lFromCell);
          }
        };
      // At most one successful move per call site, through the shared stop flag. Sources must
      // still be in toStable, and a cell that has just received an item is dropped from it, so an
      // item descends at most one row per pass.
      Action<Cell, Cell> moveCells = delegate (Cell from, Cell to)
        {
          if (stop || from == null || to == null) return;

          if (!toStable.Contains(from)) return;
          if (!fromStable.Contains(from)) return;

          stop = from.translateTo(to, false, false);
          if (stop)
          {
            addMoved(to);
            // The captured fromCell is cleared so the diagonal attempt later in this iteration
            // does not use the source that was just emptied.
            if (from == fromCell)
            {
              fromCell = null;
            }
            removeToIndex(to);
            removeFromIndex(from);
          }
        };
      Action teleportLoop = delegate
        {
          stop = false;
          // Runs from the bottom row up so lower cells are settled before the cells above them are
          // considered.
          for (int y = sizeY - 1; y >= 1; y--)
          {
            for (int x = 0; x < sizeX; x++)
            {
              fromCell = this.getCell(x, y - 1);
              if (fromCell != null && fromCell.teleport)
              {
                toCell = this.getCell(x, y);
                teleportCells(fromCell, toCell);
              }
            }
          }
        };
      Action<bool> repeat = delegate(bool first)
        {
          // getCell(x, -1) returns null for the top row, so moveCells returns at once there.
          for (int y = sizeY - 1; y >= 0; y--)
          {
            oldToCell = null;
            oldFromtCell = null;
            for (int x = 0; x < sizeX; x++)
            {
              stop = false;
              toCell = this.getCell(x, y);
              fromCell = this.getCell(x, y - 1);
              moveCells(fromCell, toCell);

              // On the second pass, items can also slide diagonally: from the previous column's
              // source into this column's target, and from this source into the previous column's
              // target, skipping targets whose item is already falling.
              if (!first)
              {
                if (toCell != null && toCell.fallItem != null)
                {
                  toCell = null;
                }

                if (oldToCell != null && oldToCell.fallItem != null)
                {
                  oldToCell = null;
                }

                moveCells(oldFromtCell, toCell);
                moveCells(fromCell, oldToCell);
                oldToCell = toCell;
                oldFromtCell = fromCell;
              }
            }
          }
        };

      // Straight drops, then teleports, then straight-plus-diagonal drops, so items fall
      // vertically before they slide sideways.
      repeat (true);
      teleportLoop();
      repeat (false);

      UnityEvent completeEvent = new UnityEvent();
      completeEvent.AddListener(stopFalling);
      if (moved.Count > 0)
      {
        // Hints are suppressed while pieces are falling; updateHintTimer restarts them when the
        // turn ends.
        removeHintTimer();
        Transition.execute(null, completeEvent);
      }
      else
      {
        if (_autoUpdate || checkAllMatches() != null)
        {
          calcLightning();
          autoUpdateAll();
        }
        else
        {
          calcLightning();
          mixLevel();
          postProcessing();
        }
      }
    }

    private List<Vector2> getMoved(int x, int y)
    {
      if (moved == null) return null;

      return moved.Select(delegate(Cell item)
        {
          return new Vector2(item.posX, item.posY);
        }).ToList();
    }

    /// <summary>
    /// Bounces landed cells that have stopped moving, then activates at most one pending activated
    /// cell per call, so chained specials resolve one per cycle. Lightning from collected bombs is
    /// added only once no activation is pending, that is, after the chain ends; checkMatch then
    /// continues the loop.
    /// </summary>
    private void stopFalling()
    {
      bool activated = false;
      foreach (Cell cell in moved)
      {
        if (!cell.moving)
        {
          cell.bounce();
        }
      }
      foreach (Cell cell in cells)
      {
        if (cell.activated)
        {
          activated = true;
          cell.activate(false);
          addMoved(cell);
          break;
        }
      }
      if (!activated)
      {
        calcLightning();
      }
      checkMatch();
    }

    public bool success
    {
      get { return _success; }
      // Acts only on a change. The UI is told after SUCCESS_DELAY through a one-shot timer that
      // captures the new value, so a false value is reported with the same delay.
      set
      {
        if (_success == value) return;
        _success = value;
        _successDelayed = false;
        Timers.OnTimerHandler handler= (sender) => { _levelUI.success= (value); };
        Timers.addTimer(new SimpleTimer(SUCCESS_DELAY, handler), this);
      }
    }

    /// <summary>
    /// Ends a settled field. In normal play it spends one unit of lightning to drop the lightning
    /// item and re-settle, or else returns control to the player and checks for failure. After
    /// success it first waits 1.3 s. It then fires remaining specials one at a time, lets a
    /// destroyer clear a random group, and converts leftover steps or time into bombs until the
    /// budget is 0, when the completion handler is dispatched.
    /// </summary>
    private void postProcessing()
    {
      bool destroyed = false;
      // The initial fill from start only notifies the UI; no turn logic runs.
      if (_starting)
      {
        _levelUI.stepStarted();
        return;
      }
      UnityEvent continueEvent = new UnityEvent(), finalEvent = new UnityEvent();
      finalEvent.AddListener(updateField);

      // After the transition, the destroyer explodes and finalEvent sends control back to
      // updateField.
      Action<Cell> startDestroy = delegate (Cell destroyer)
        {
          UnityAction destoyComplete =
            () =>
              {

                destroyer.explode(0, true, true);
                Transition.execute(null, finalEvent);

              };
          continueEvent.AddListener(destoyComplete);
          Transition.setSecondState(destroyer.childItem.icon.instance);
          Transition.execute(null, continueEvent);
        };

      // Places at most one buffered add-to-field item per settle.
      checkAddQueue();

      if (success)
      {
        if (!_successDelayed)
        {
          _successDelayed = true;
          Transition.delay(1.3f);
          Transition.execute(null, finalEvent);
        }
        else
        {
          if (!_placingInProgress)
          {
            Cell destroyerCell = null;
            List<Cell> destroyableCells = new List<Cell>();

            // Activates cells in order until one produces movement, so specials go off one per
            // pass.
            foreach (var cell in cells)
            {
              cell.activate(true);
              if (moved.Count > 0)
              {
                break;
              }
            }

            if (moved.Count == 0)
            {
              foreach (var cell in cells)
              {
                if (cell.refreshable)
                {
                  destroyableCells.Add(cell);
                }

                if (cell.destroyer)
                {
                  destroyerCell = cell;
                }
              }
            }

            // A destroyer targets the group of a refreshable cell picked at random.
            if (destroyerCell != null)
            {
              var index = UnityEngine.Random.Range(0, destroyableCells.Count);
              var cell2 = destroyableCells[index];
              if (cell2 != null)
              {
                destroyed = true;
                destroySame(cell2.childItem.data, destroyerCell, cell2);
                startDestroy(destroyerCell);
              }
            }
          }
          if (moved.Count > 0)
          {
            if (!destroyed)
            {
              Transition.execute(null, finalEvent);
            }
          }
          else
          {
            // && binds before ||, so this means the budget of the current mode is exhausted.
            if (!_useTime && stepsLeft == 0 || _useTime && timeLeft == 0)
            {
              // _placingInProgress alternates: the pass after the last bomb clears it and settles
              // once more, and the following pass dispatches success.
              if (_placingInProgress)
              {
                _placingInProgress = false;
                Transition.execute(null, finalEvent);
              }
              else
              {
                dispatchSuccess();
              }
            }
            else
            {
              _placingInProgress = true;
              if (_useTime)
              {
                // Each bomb costs 5 seconds. Example: 12000 ms gives bombs at 7000, 2000 and 0
                // (clamped from -3000), then the level finishes.
                timeLeft -= 5000;
              }
              else
              {
                stepsLeft--;
              }
              // In time mode stepsLeft stays 0, so a bomb is always placed. With 1000 or more
              // steps left, the steps are zeroed and one more pass runs without a bomb.
              if (stepsLeft < 1000)
              {
                var bombItem = getNewBomb();
                bombItem.cell.setNewItem(bombItem);
                bombItem.cell.activateLater(new List<CellItemData>());
                bombItem.appear(true, EffectType.APPEAR.init(bombItem.data));
                Transition.execute(null, finalEvent);
              }
              else
              {
                stepsLeft = 0;
                finalEvent.Invoke();
              }
            }
          }
        }
      }
      else
      {
        // Each full unit of lightning drops one lightning item and triggers another settle pass
        // before the player can move.
        if (!_complete && currentLightning >= 1)
        {
          addLightningToField();
          Transition.execute(null, finalEvent);
        }
        else
        {
          // The turn ends here; clearing _inProgress lets the time tick check for failure again.
          _inProgress = false;
          _levelUI.stepStarted();
        }
        checkSteps();
        updateHintTimer();
      }
    }

    /// <summary>
    /// In-place Fisher–Yates shuffle. The int overload of Random.Range excludes its upper bound, so
    /// k lies in 0..n-1 before n is decremented. Lists of 0 or 1 elements are unchanged.
    /// </summary>
    public void shuffle<T>(IList<T> list)
    {
      int n = list.Count;
      while (n > 1)
      {
        int k = UnityEngine.Random.Range(0, n);
        n--;
        T value = list[k];
        list[k] = list[n];
        list[n] = value;
      }
    }

    private void checkSteps()
    {
      if(!_useTime && stepsLeft<=0){
        stepsFail();
      }else if (_useTime && timeLeft <= 0 && !shovelInUse)
      {
        timeFail();
      }
    }

    public void setAllNextItems()
    {
      foreach (Cell cell in _cells)
      {
        cell.updateNext(true, false);
      }
    }

    /// <summary>
    /// Two-phase board update, driven by the flags nextStep raises. With _itemsUpdate set, each
    /// cell's autoUpdate runs, and the cells that changed are marked moved. Otherwise, with
    /// _autoUpdate set, transporter items shift, spawners push items and one expander may grow.
    /// When neither flag is set it goes straight to postProcessing. Both active phases end in
    /// stopFalling after the transition.
    /// </summary>
    public void autoUpdateAll()
    {
      Cell tempCell;
      List<Cell> tempCells;
      if (!_autoUpdate && !_itemsUpdate)
      {
        postProcessing();
        return;
      }
      if (_itemsUpdate)
      {
        _itemsUpdate = false;

        foreach (Cell cell in _cells)
        {
          if (cell.autoUpdate())
          {
            addMoved(cell);
          }
        }
        foreach (Cell cell in moved)
        {
          cell.updateNext(false, false);
        }
      }
      else
      {
        _autoUpdate = false;
        Cell cell1;
        Point dir;

        //TRANSPORTION
        for (int y = 0; y < this.sizeY; y++)
        {
          for (int x = 0; x < this.sizeX; x++)
          {
            tempCell = this.getCell(x, y);
            if (tempCell != null)
            {
              if (tempCell.transportItem)
              {
                dir = tempCell.childItem.staticObject.directionPoint;
                cell1 = this.getCell(tempCell.posX + (int)dir.x, tempCell.posY + (int)dir.y);
                if (this.swap(tempCell, cell1, true))
                {
                  addMoved(tempCell);
                  addMoved(cell1);
                }
              }
            }
          }
        }

        //SPAWN
        var spawnCells = new List<Cell>();
        foreach (var cell in cells)
        {
          if (cell.spawn && cell.actor.staticObject.direction!=DirectionType.NONE)
          {
            spawnCells.Add(cell);
          }
        }

        shuffle(spawnCells);

        foreach (Cell cell in spawnCells)
        {
          dir = cell.actor.staticObject.directionPoint;
          cell1 = this.getCell(cell.posX + (int)dir.x, cell.posY + (int)dir.y);
          if (cell1.refreshable)
          {
            // Catalogue.test is raised around translateTo; selectItem lowers it whenever it runs.
            Catalogue.test = true;
            if (cell.translateTo(cell1, false, true))
            {
              addMoved(cell1);
              Catalogue.test = false;
            };
          }
        }

        //EXPANTION
        var expanters = new List<Cell>();
        if (_autoExpantion)
        {
          foreach (var cell in cells)
          {
            if (cell.isSubtype(ItemSubtype.EXPANDER))
            {
              expanters.Add(cell);
            }
          }
          shuffle(expanters);
        }
        else
        {
          _autoExpantion = true;
        }

        tempCells = new List<Cell>();

        Action<int, int> checkCell = (posX, posY) =>
          {
            tempCell = getCell(posX, posY);
            if (tempCell != null && tempCell.expantionReady)
            {
              tempCells.Add(tempCell);
            }
          };

        Cell expanderCell = null;
        foreach (var cell in expanters)
        {
          checkCell(cell.posX - 1, cell.posY);
          checkCell(cell.posX + 1, cell.posY);
          checkCell(cell.posX, cell.posY + 1);
          checkCell(cell.posX, cell.posY - 1);

          if (tempCells.Count > 0)
          {
            shuffle(tempCells);
            expanderCell = tempCells[0];
            break;
          }
        }
        if (expanderCell != null)
        {
          // The new expander item is stacked on top: the cell's current item becomes its
          // childItem, and residue targets are resynced.
          var expanderItem = new CellItem(this, expanderCell, StaticSingleton.instance.expanderItemData);
          Transition.place(expanderItem.icon, 1f * expanderItem.posX, 1f * expanderItem.posY);
          expanderItem.appear(false);
          expanderItem.childItem = expanderCell.childItem;
          Transition.place(expanderItem.childItem.icon, 0, 0);
          expanderCell.childItem = expanderItem;
          updateTargetItem(expanderItem);
        }
      }
      UnityAction completeEventHandler =
        () =>
          {
            stopFalling();
          };
      
      UnityEvent completeEvent = new UnityEvent();
      completeEvent.AddListener(completeEventHandler);
      // Passes this move's combo counters to the effects helper before the board settles.
      Catalogue.effectsHelper.invokeBombExplosionEvent(_bombsCounter);
      Catalogue.effectsHelper.invokeMatchesTotalEvent(_matchesCounter);
      Transition.execute(null, completeEvent);
    }

    public void addMoved(Cell cell)
    {
      // Each cell appears once per batch whichever path adds it.
      if (!moved.Contains(cell))
      {
        moved.Add(cell);
      }
    }

    /// <summary>
    /// Runs when no match is available. It asks the owner to shuffle (through the mix handler) only
    /// if some cell is available or spawned and the drop table is not empty; otherwise it does
    /// nothing.
    /// </summary>
    public void mixLevel()
    {
      bool hasAvailableCell = false;
      markAvailability();
      foreach (Cell cell in _cells)
      {
        if (cell.available || cell.spawned)
        {
          hasAvailableCell = true;
          break;
        }
      }
      if (!hasAvailableCell || drop.Count == 0)
      {
        return;
      }
      if (_mixHandler != null)
      {
        _mixHandler.Invoke();
      }
    }

    /// <summary>
    /// Reshuffles every cell. The direction of each refreshed item depends on the cell's sector
    /// around the board center, with y scaled by sizeX/sizeY so non-square boards split into equal
    /// sectors. Adding π/4 to the angle and dividing by π/2 gives a sector value from 0 to 4.
    /// Example: angle 3π/4 becomes π, sector 2, so pos.x += 1 and gridPos.y += 1. If the result has
    /// no match, mixLevel is asked again.
    /// </summary>
    public void mix()
    {
      Cell tempCell1;
      var center = new Point(sizeX / 2f, sizeY / 2f);
      Point pos, gridPos;
      double angle, room;
      float factor = (float)sizeX / (float)sizeY;
      updateHintTimer();
      for (int y = sizeY - 1; y >= 0; y--)
      {
        for (int x = 0; x < sizeX; x++)
        {
          tempCell1 = this.getCell(x, y);
          if (tempCell1 != null)
          {
            gridPos = tempCell1.gridPosition.clone();
            gridPos.y = (gridPos.y - center.y) * factor + center.y;
            angle = center.getAngle(gridPos) + Math.PI / 4;
            if (angle > 2 * Math.PI)
            {
              angle = angle - 2 * Math.PI;
            }
            room = angle / (Math.PI / 2);
            room = Math.Round(room, 3);
            if (room > 4)
            {
              room = room - 4;
            }
            pos = new Point(0, 0);
            gridPos = new Point(0, 0);
            if (room <= 1)
            {
              pos.y += 1;
            }
            else if (room <= 2)
            {
              pos.x += 1;
            }
            else if (room <= 3)
            {
              pos.y -= 1;
            }
            else if (room <= 4)
            {
              pos.x -= 1;
            }

            // Sector exactly 4 becomes 0 for the gridPos offset, so boundary cells use the first
            // sector there, while the pos branch above already treated 4 as the last sector.
            if (room == 4)
            {
              room = 0;
            }
            if (room < 1)
            {
              gridPos.y -= 1;
            }
            else if (room < 2)
            {
              gridPos.x -= 1;
            }
            else if (room < 3)
            {
              gridPos.y += 1;
            }
            else if (room < 4)
            {
              gridPos.x += 1;
            }

            tempCell1.refreshItem(true, pos, gridPos);
          }
        }
      }
      Catalogue.effectsHelper.invokeReshuffleEvent();
      Transition.execute();
      if (checkAllMatches() == null)
      {
        mixLevel();
      }
    }

    #endregion


    #region checkMatch

    /// <summary>
    /// Scans from the bottom-right, collecting each cell's match test and keeping the longest as
    /// _bestMatch for hints. A result replaces it only if strictly longer, so among ties the first
    /// found stays. Returns null, not an empty list, when there is no match.
    /// </summary>
    private List<CheckMatchResult> checkAllMatches()
    {
      _bestMatch = null;
      var results = new List<CheckMatchResult>();
      {
        Cell lCell;
        for (int y = sizeY - 1; y >= 0; y--)
        {
          for (int x = sizeX - 1; x >= 0; x--)
          {
            lCell = getCell(x, y);
            if (lCell != null)
            {
              var result = lCell.checkAllMatches(true, true, false, false);
              if (result != null)
              {
                results.Add(result); 
                if(_bestMatch==null || _bestMatch.Count < result.Count)
                {
                  _bestMatch = result;
                }
              }
            }
          }
        }
      }

      return results.Count == 0 ? null : results;
    }

    private void checkMatch()
    {
    
      if (_disposed)
      {
        return;
      }

      // Nothing moved, so updateField decides whether the turn is over.
      if (moved.Count == 0)
      {
        updateField();
        return;
      }

      // Takes a copy and resets _moved, so moves caused by these matches form the next batch.
      var movedArray = moved.ToList();
      _moved = null;

      foreach (var cell in movedArray)
      {
        var list = cell.checkMatch(false, false);
        // Matches after completion still resolve but are not counted for combo effects.
        if (!_complete && list != null)
        {
          _matchesCounter++;
          Catalogue.effectsHelper.invokeMatchesEvent(_matchesCounter, cell.position);
        }
      }

      checkCollectables();

      var event1 = new UnityEvent();
      event1.AddListener(updateField);
      if (moved.Count > 0)
      {
        removeHintTimer();
      }
      Transition.execute(null, event1);
    }

    /// <summary>
    /// Iterates backwards because uncovered collectables are removed from the list. A collectable
    /// is uncovered when no cell in its rectangle, counted from its anchor cell, has an actor;
    /// those cells are cracked if destroyable, and the collectable is removed and cracked.
    /// </summary>
    private void checkCollectables()
    {
      for (int i = collectables.Count - 1; i >= 0; i--)
      {
        var item = collectables[i];
        var cell = item.cell;

        var x = cell.posX;
        var y = cell.posY;
        var empty = true;
        var cells = new List<Cell>();

        for (int i1 = 0; i1 < item.staticObject.size.x; i1++)
        {
          for (int i2 = 0; i2 < item.staticObject.size.y; i2++)
          {
            cell = getCell(x+i1, y+i2);
            if (cell.actor != null){
              empty = false;
              break;
            }
            cells.Add(cell);
          }

          if (!empty)
          {
            break;
          }
        }

        if (empty)
        {
          foreach (var cell1 in cells)
          {
            if (cell1.destroeble)
            {
              cell1.crack(0, false, false, true);
            }
          }

          collectables.Remove(item);
          item.cell.crackCollectable();
        }
      }
    }

    #endregion
    
    #region Swap & Destroy

    /// <summary>
    /// Rejects null cells and any border on cell1's side facing cell2; for example, cell2 directly
    /// left of cell1 is blocked by cell1.borderLeft. It also refuses while a shovel is selected or
    /// the level is complete. A running transition blocks only player swaps; oneSide swaps from
    /// transporters skip that check and get no continuation.
    /// </summary>
    public bool swap(Cell cell1, Cell cell2, bool oneSide = false)
    {
      if (cell1 == null || cell2 == null)
      {
        return false;
      }
      if (cell1.posX == cell2.posX + 1 && cell1.borderLeft)
      {
        return false;
      }
      if (cell1.posX == cell2.posX - 1 && cell1.borderRight)
      {
        return false;
      }
      if (cell1.posY == cell2.posY + 1 && cell1.borderTop)
      {
        return false;
      }
      if (cell1.posY == cell2.posY - 1 && cell1.borderBottom)
      {
        return false;
      }
      if (_shovelInUse || _complete || Transition.running && !oneSide) return false;

      if (cell1.move(cell2, oneSide))
      {
        cell1.moveAside(cell2, false);
        cell2.moveAside(cell1, !oneSide);
      }
      else
      {
        return false;
      }

      var event1 = new CellsSwapEvent(cell1, cell2);
      UnityAction continuation =
        () =>
          {
            if (_disposed)
              return;
            continueSwap(cell1, cell2);
          };
      if (!oneSide)
      {
        event1.AddListener(continuation);
        Transition.execute(null, event1);
      }


      return true;
    }

    /// <summary>
    /// Resolves a finished player swap. A destroyer involved means a destroy effect; two destroyers
    /// are joined and fire together; otherwise a plain swap is kept if it made a match or involved
    /// an explosive, and is reversed if not. Only kept swaps call nextStep and so cost a step.
    /// </summary>
    private void continueSwap(Cell cell1, Cell cell2)
    {
      CellItemData destroy = null;
      if (_disposed)
        return;
      var destroyCompleteEvent = new UnityEvent();
      destroyCompleteEvent.AddListener(updateField);
      var continueEvent = new UnityEvent();
      // FORCE partners clear the whole board through destroyAll; others remove every item of the
      // partner's group through destroySame.
      UnityAction destoyComplete =
        () =>
          {
            if (destroy.staticObject.isSubtype(ItemSubtype.FORCE))
            {
              destroyAll(cell1, cell2);
              Transition.execute(null, destroyCompleteEvent);
            }
            else
            {
              destroySame(destroy, cell1, cell2);
              Transition.execute(null, continueEvent);
            }
          };

      Action<Cell> destroyCell = delegate (Cell destroyer)
        {
          UnityAction destoyComplete1 =
            () =>
              {
                destroyer.explode(0, true, true);
                Transition.execute(null, destroyCompleteEvent);
              };
          continueEvent.AddListener(destoyComplete1);
          Transition.setSecondState(destroyer.childItem.icon.instance);
          destoyComplete();
        };

      // Non-null only when a destroyer is swapped with a destroyable item or with another
      // destroyer.
      destroy = checkDestroyer(cell1, cell2);

      if (destroy != null)
      {
        nextStep();

        if (cell2.destroyer)
        {
          if (cell1.destroyer)
          {
            //swap values
            if (cell1.posX > cell2.posX || cell1.posY > cell2.posY)
            {
              var cel = cell1;
              cell1 = cell2;
              cell2 = cel;
            }

            cell2.join(false, false);
            cell1.join(true, cell1.posX < cell2.posX);
            destoyComplete();
          }
          else
          {
            destroyCell(cell2);
          }
        }
        else
        {
          if (cell1.destroyer)
          {
            destroyCell(cell1);
          }
        }
      }
      else
      {
        //casual item
        var matches1 = cell1.checkMatch(true, true);
        // Test mode, so these calls only check for matches.
        var matches2 = cell2.checkMatch(true, true);

        var moved = matches1 != null || cell1.explosive ||
                    matches2 != null || cell2.explosive;
        if (matches1 == null)
          matches1 = new List<Cell>();
        if (matches2 == null)
          matches2 = new List<Cell>();

        Cell sourceCell;
        // The larger match picks the source cell, and ties go to cell2. Example: 3 cells against 5
        // makes cell2 the source, and since 5 > 3 the bomb creation effect plays.
        if (matches1.Count > matches2.Count)
        {
          sourceCell = cell1;
        }
        else
        {
          matches1 = matches2;
          sourceCell = cell2;
        }

        if (moved)
        {
          if (matches1.Count > 3)
          {
            Catalogue.effectsHelper.invokeBombCreationEvent(matches1.Count, sourceCell.position);
          }
          nextStep();
          // When cell1 is explosive, cell2 is activated first.
          if (cell1.explosive)
          {
            cell2.activate(true);
            cell1.activate(true);
          }
          else
          {
            cell1.activate(true);
            cell2.activate(true);
          }
          Transition.execute(null, destroyCompleteEvent);
        }
        else
        {

          // No match, so the items are swapped back and no step is spent.
          cell2.move(cell1, true);
          cell1.moveAside(cell2, false);
          cell2.moveAside(cell1, false);
          Transition.execute();
        }
      }
    }

    /// <summary>
    /// Collects every destroyable cell whose item matches the group and sorts them by angle around
    /// the midpoint of the two swapped cells. Each one is then hit from the destroyer with its
    /// index and the last index, which staggers the trails.
    /// </summary>
    private void destroySame(CellItemData item, Cell cell1, Cell cell2)
    {
      List<Cell> destroyCells = new List<Cell>();
      Cell destroyer;

      foreach (var cell in _cells)
      {
        if (cell != null && item!=null && cell.childItem != null && cell.destroeble && cell.matchGroup(item, true))
        {
          destroyCells.Add(cell);
        }
      }
      int counter = 0;
      var center = new Point((float)(cell1.posX + cell2.posX) / 2, (float)(cell1.posY + cell2.posY) / 2);
      destroyCells = sortByAngle(destroyCells, center);
      destroyer = cell1.destroyer ? cell1 : cell2;
      var total = destroyCells.Count - 1;
      foreach (var tCell in destroyCells)
      {
        explodeCellByDestroyer(destroyer, tCell, counter, total);
        counter++;
      }
    }


    /// <summary>
    /// Adds the target to moved at once. A trail line runs from the destroyer to the target, with
    /// an end marker, for a duration equal to the grid distance; when it completes, the trail is
    /// disposed and the target explodes. Grid rows grow downward while Unity y grows upward, hence
    /// the negated y.
    /// </summary>
    private void explodeCellByDestroyer(Cell fromCell, Cell toCell, int number, int amount)
    {
      DisplayObject trail = null, trailEnd;

      UnityAction markerComplete = delegate
        {
          trail.dispose();
          toCell.explode(5, false, false);
        };

      addMoved(toCell);
      var event1 = new UnityEvent();
      event1.AddListener(markerComplete);

      trail = Catalogue.effectsHelper.getEffect(EffectType.DESTROYER_EXPLOSION);
      trail = GameObject.Instantiate(trail.gameObject, renderer.cellsContainer.transform).GetComponent<DisplayObject>();
      trail.transform.localPosition = new Vector3(fromCell.posX * 1f, -fromCell.posY * 1f, -3);
      trail.transform.localScale = Vector3.one;

      trailEnd = Catalogue.effectsHelper.getEffect(EffectType.DESTROYER_EXPLOSION_END);
      trailEnd = GameObject.Instantiate(trailEnd.gameObject, renderer.cellsContainer.transform).GetComponent<DisplayObject>();
      trailEnd.transform.localPosition = new Vector3(toCell.posX * 1f, -toCell.posY * 1f, -3.1f);

      var duration = fromCell.gridPosition.distance(toCell.gridPosition);

      Transition.stratchLine(trail.gameObject.GetComponent<LineRenderer>(), trailEnd,  (-fromCell.posX + toCell.posX) * 1f, (-toCell.posY + fromCell.posY) * 1f, null, event1, null, number, amount, duration);
    }

    /// <summary>
    /// Cracks every other destroyer. All remaining cells, the two swapped cells included, are
    /// sorted by distance from their midpoint and exploded outward. changed is true whenever a cell
    /// lies beyond the moving threshold diff, which then grows by 0.5. Example: distances 0.5, 0.5,
    /// 1.5 all give true and raise diff from -1 to 0.5.
    /// </summary>
    private void destroyAll(Cell cell1, Cell cell2)
    {
      float diff = -1f;

      Catalogue.effectsHelper.invokeTwoSunsEvent(cell1.position.average(cell2.position));
      var cells = new List<Cell>();
      const float FORCE_INTERVAL = 0.5f;

      foreach (var cell in _cells)
      {
        if (cell.destroyer && cell != cell1 && cell != cell2)
        {
          cell.crackActor(5);
        }
        else
        {
          cells.Add(cell);
        }
      }

      var point= new Point((cell1.posX+cell2.posX)/2f, (cell1.posY+cell2.posY)/2f);
      cells = sortByDistance(cells, point);

      foreach (var cell in cells)
      {
        var pos = new Point(cell.posX, cell.posY);
        bool changed = point.distance(pos) > diff;
        if (changed)
        {
          diff += FORCE_INTERVAL;
        }
        cell.explode(8, false, changed);
      }
    }

    /// <summary>
    /// The reference angle comes from the vector between the first cell and the center. The list is
    /// sorted in place and returned.
    /// </summary>
    List<Cell> sortByAngle(List<Cell> cells, Point center)
    {
      _startPoint = center.substract(cells[0].gridPosition);
      _centerPoint = center;
      _startAngle = new Point(0, 0).getAngle(_startPoint);
      cells.Sort(angleSort);
      return cells;
    }

    /// <summary>
    /// Angles above the start angle are shifted down by 2π, so every angle lies at or below the
    /// start, and cells are ordered by ascending shifted angle.
    /// </summary>
    int angleSort(Cell cellOne, Cell cellTwo)
    {
      Point pointOne = cellOne.gridPosition;
      Point pointTwo = cellTwo.gridPosition;
      var angleOne = _centerPoint.getAngle(pointOne);
      var angleTwo = _centerPoint.getAngle(pointTwo);

      if (angleOne > _startAngle)
      {
        angleOne = angleOne - 2 * (float)Math.PI;
      }
      if (angleTwo > _startAngle)
      {
        angleTwo = angleTwo - 2 * (float)Math.PI;
      }

      if (angleOne > angleTwo)
      {
        return 1;
      }
      if (angleOne < angleTwo)
      {
        return -1;
      }
      return 0;
    }

    /// <summary>
    /// Sorts in place by ascending grid distance from center and returns the same list.
    /// </summary>
    List<Cell> sortByDistance(List<Cell> cells, Point center)
    {
      cells.Sort(
        delegate(Cell cellOne, Cell cellTwo)
        {
          Point pointOne = cellOne.gridPosition;
          Point pointTwo = cellTwo.gridPosition;
          var distOne = pointOne.distance(center);
          var distTwo = pointTwo.distance(center);

          if (distOne > distTwo)
          {
            return 1;
          }
          if (distOne < distTwo)
          {
            return -1;
          }
          return 0;
        });
      return cells;
    }

    /// <summary>
    /// Returns the partner's item data when exactly one cell is a destroyer and the partner is
    /// destroyable, or cell2's data when both are destroyers; otherwise null.
    /// </summary>
    private CellItemData checkDestroyer(Cell cell1, Cell cell2)
    {
      if (cell1.destroyer)
      {
        if (cell2.destroeble || cell2.destroyer)
        {
          return cell2.childItem.data;
        }
      }
      else if (cell2.destroyer)
      {
        if (cell1.destroeble || cell1.destroyer)
        {
          return cell1.childItem.data;
        }
      }
      return null;
    }

    /// <summary>
    /// Spends a step (ignored in time mode), unpauses (the first time this fires the start
    /// handler), arms both auto-update phases and resets the combo counters for the new move.
    /// </summary>
    public void nextStep()
    {
      stepsLeft--;

      resume();
      _autoUpdate = true;
      _itemsUpdate = true;
      _matchesCounter = 0;
      _bombsCounter = 0;
      _targetsCounter = 0;
    }

    #endregion

    #region Timers

    private void updateHintTimer()
    {
      // Removing first keeps at most one hint timer and one idle timer.
      removeHintTimer();
      _hintTimer = Timers.addTimer(new EndlessTimer(Catalogue.HINT_TIME, showHint), this);
      _idleTimer = Timers.addTimer(new EndlessTimer(Catalogue.IDLE_TIME, showIdleEffect), this);
    }

    private void removeHintTimer()
    {
      removeIdleTimer();
      if (_hintTimer < 0) return;
      Timers.remove(_hintTimer);
      _hintTimer = -1;
    }

    private void removeIdleTimer()
    {
      if (_idleTimer < 0) return;
      Timers.remove(_idleTimer);
      _idleTimer = -1;
    }

    private void showHint(object sender)
    {
      if (_disposed || _complete || _bestMatch == null || Transition.running) return;

      Transition.hint(_bestMatch);
    }

    /// <summary>
    /// The int overload gives 0..3. Three times in four a random animated cell shines on its own;
    /// otherwise, or when no such cell exists, the whole board shines in a diagonal wave.
    /// </summary>
    private void showIdleEffect(object sender)
    {
      if (_disposed || _complete || _bestMatch == null || Transition.running) return;

      Cell cell = null;

      float randomValue;
      randomValue = UnityEngine.Random.Range(0, 4);

      if (randomValue > 0)
      {
        var filteredCells= new List<Cell>();
        foreach (var c in _cells)
        {
          if (c!=null && c.randomAnimated)
          {
            filteredCells.Add(c);
          }
        }

        if(filteredCells.Count > 0)
        {
          randomValue = UnityEngine.Random.Range(0, filteredCells.Count);

          cell = filteredCells[(int) randomValue];
        }
      }

      shine(cell);
    }


    #endregion

    #region click

    /// <summary>
    /// Ignored after completion or during animation. With no shovel selected, tapping an item only
    /// plays its click sound; swaps are handled elsewhere.
    /// </summary>
    public void clickCell(Cell cell)
    {
      if (_complete)
      {
        return;
      }
      if (Transition.running) return;
      if (!_shovelInUse && cell != null && cell.childItem != null)
      {
        EffectType.CLICK.init(cell.childItem.data).playSound();
        return;
      }

      if (shovelInUse)
      {
        useShovel(cell);
      }
    }

    /// <summary>
    /// Untouchable cells only update the shovel UI. For a container, a temporary shovel item builds
    /// the icon and is disposed, the shovel is consumed, and the cell is destroyed when the
    /// transition completes, followed by updateField. _shovelInProcess keeps shovelInUse true until
    /// then.
    /// </summary>
    private void useShovel(Cell cell)
    {
      DisplayObject icon = null;
      _levelUI.useShovel();
      if (cell.untouchable)
      {
      }
      else if (cell.isContainer)
      {
        _shovelInProcess = true;
        var shovelIt = new CellItemData();
        shovelIt.id = Catalogue.SHOVEL_ID;
        shovelIt.level = 1;
        var cellItem = new CellItem(this, cell, shovelIt);
        icon = cellItem.getRenderer(cell.renderer);
        cellItem.dispose();
        Transition.place(icon, cell.posX*1f, cell.posY*1f);
        Match3GameSingleton.itemsController.useItem(shovelIt);
        _levelUI.updateShovel();
        addMoved(cell);
        var completeEvent = new UnityEvent();
        UnityAction completeEventHandler = delegate
          {
            cell.destroy(CrackType.CRACK);
            completeEvent = new UnityEvent();
            completeEvent.AddListener(updateField);
            Transition.execute(null, completeEvent);
            _shovelInProcess = false;
          };
        completeEvent.AddListener(completeEventHandler);
        UnityEvent secondEvent = new UnityEvent();
        var iconDestroy = icon;
        UnityAction destroyIcon = delegate
          {
            if (iconDestroy != null)
            {
              iconDestroy.dispose();
            }
          };
        secondEvent.AddListener(destroyIcon);
        Transition.useShovel(icon, secondEvent, null, EffectType.CRACK.init(shovelIt));
        Transition.execute(null, completeEvent);
      }
    }

    /// <summary>
    /// Tapping fires a cell that would match or is explosive, costing a step.
    /// </summary>
    public void activateCell(Cell cell)
    {
      if (Transition.running) return;
      if (cell == null) return;
      if (cell.checkMatch(true, false) != null || cell.explosive)
      {
        nextStep();
        cell.activate(false);
        var completeEventTemp = new UnityEvent();
        completeEventTemp.AddListener(updateField);
        Transition.execute(null, completeEventTemp);
      }
    }
    #endregion

    /// <summary>
    /// First makes up to items.Count weighted random picks, keeping the first that creates no
    /// match. It then tries each eligible drop in list order, and throws when every choice makes a
    /// match. Returns null for an empty list. Each attempt also places the item in the cell.
    /// </summary>
    private CellItem getItemFrom(List<DropItem> items, Cell cell, int subtype = -1, bool instant = false)
    {
      CellItem result;

      int limit = items.Count;
      if (limit == 0) return null;
      for (int i = 0; i < limit; i++)
      {
        result = selectItem(items, cell, subtype, instant);
        if (checkItem(cell, result)) return result;
      }

      foreach (var dropItem1 in items)
      {
        if (subtype < 0 || dropItem1.staticObject.isSubtype(subtype))
        {
          var data = new CellItemData();

          data.id= dropItem1.id;
          data.level= dropItem1.level;
          result = new CellItem(this, cell, data);
          if (instant)
          {
            cell.setNewItem(result);
          }
          else
          {
            cell.childItem = result;
          }

          if (checkItem(cell, result))
          {
            return result;
          }

          checkItem(cell, result);
        }
      }

      throw new Exception("Get new item error.");
    }

    /// <summary>
    /// Puts the candidate in as a test item for one match check; true means no match would form.
    /// </summary>
    private bool checkItem(Cell cell, CellItem newItem)
    {
      cell.testItem = newItem;
      var test = cell.checkMatch(true, true) == null;
      cell.testItem = null;
      return test;
    }

    /// <summary>
    /// Weighted random pick among eligible drops. A drop is eligible if it passes the subtype
    /// filter and its group's count on the board is below max (0 means no cap), with PROMO_BOMB
    /// counted as BOMB. Target drops stop once the board already holds what the target still needs.
    /// Example: weights 3, 1 and 6 and a roll of 5.2 pick the third drop. Returns null when nothing
    /// is eligible.
    /// </summary>
    private CellItem selectItem(List<DropItem> items, Cell cell, int subtype, bool instant = false)
    {
      CellItem cellItem;
      DropItem dropItem = null;

      if (Catalogue.test)
      {
        Catalogue.test = false;
      }

      var cleanList = new List<DropItem>();
      var itemCounts = allItems;

      TargetItem targetItem;
      int amount;
      double chance, chanceTemp;
      var weightSum = 0;

      int dropGroup;
      foreach (var drop in items)
      {
        dropItem = drop;

        if (subtype >= 0)
        {
          if (!drop.staticObject.isSubtype(subtype))
          {
            continue;
          }
        }

        amount = 0;

        dropGroup = drop.staticObject.dropGroup;

        if (dropGroup == ItemSubtype.PROMO_BOMB)
        {
          dropGroup = ItemSubtype.BOMB;
        }

        if (itemCounts.ContainsKey(dropGroup))
        {
          amount = itemCounts[dropGroup];
        }

        if (drop.max > 0 && amount >= drop.max)
        {
          dropItem = null;
          continue;
        }

        if (drop.staticObject.isSubtype(ItemSubtype.TARGET))
        {
          targetItem = getTarget(drop);
          // Example: target 10 with 7 done needs 3; with 3 already on the board this drop is
          // skipped.
          if (targetItem != null && targetItem.amount - targetItem.complete <= amount)
          {
            continue;
          }
        }

        cleanList.Add(drop);
        weightSum += drop.weight;
      }

      if (cleanList.Count == 0) return null;

      chance = UnityEngine.Random.Range(0f, weightSum);
      chanceTemp = 0;
      foreach (var drop in cleanList)
      {
        dropItem = drop;
        if (chance >= chanceTemp && chance < chanceTemp + drop.weight)
        {
          break;
        }
        chanceTemp += drop.weight;
      }

      var newData = new CellItemData();
      newData.id= dropItem.id;
      newData.level= dropItem.level;

      cellItem = new CellItem(this, cell, newData);
      cellItem.level = dropItem.level;

      if (instant)
      {
        cell.setNewItem(cellItem);
      }
      else
      {
        cell.childItem = cellItem;
      }

      return cellItem;
    }

    /// <summary>
    /// Places a random bomb from the shared pool into a refreshable cell; null when no cell is
    /// found.
    /// </summary>
    public CellItem getNewBomb()
    {
      var refreshCell = getRefreshableCell();
      if (refreshCell == null)
      {
        return null;
      }
      return getItemFrom(_allBombs, refreshCell, -1, true);
    }

    /// <summary>
    /// Restricts the drop table to items the actor's group accepts; there is no subtype filter and
    /// the item is not placed instantly.
    /// </summary>
    public CellItem spawnItem(Cell cell, CellActorData actorData)
    {
      var matchingDrops = new List<DropItem>();
      foreach (DropItem d in drop)
      {
        if (actorData.matchItemGroup(d.data))
        {
          matchingDrops.Add(d);
        }
      }
      return getItemFrom(matchingDrops, cell);
    }

    public CellItem getRandomItem(Cell cell)
    {
      return getItemFrom(drop, cell, ItemSubtype.GROUND);
    }

    /// <summary>
    /// Same as getRandomItem, but the item is set instantly instead of animating into the cell.
    /// </summary>
    public CellItem getRefreshItem(Cell cell)
    {
      return getItemFrom(drop, cell, ItemSubtype.GROUND, true);
    }

    #region cells
    public List<Cell> cells
    {
      get { return _cells; }
      // Adds the given cells to the existing ones through addCell; it does not replace the list.
      set
      {
        foreach (Cell cell in value)
        {
          addCell(cell);
        }
      }
    }

    #endregion

    #region lightning

    public double currentLightning
    {
      get { return _lightning; }
    }

    /// <summary>
    /// Negative values throw; the UI is updated only once it exists.
    /// </summary>
    private void setLightning(double value, bool immediate = true)
    {
      if (value < 0)
      {
        throw new Exception("Incorrect lightning value");
      }
      _lightning = value;

      if (_levelUI != null)
      {
        _levelUI.setLightning((float)_lightning, immediate);

      }
    }


    public void addBomb(CellItemData bomb, Point position)
    {
      if (_bombs == null)
      {
        _bombs = new List<CellItemData>();
      }
      _bombs.Add(bomb);
      // Counts every bomb in the chain; the combo effect fires only before completion.
      _bombsCounter++;
      if (!_complete)
      {
        Catalogue.effectsHelper.invokeBombsComboEvent(_bombsCounter, position);
      }
    }

    public void calcLightning()
    {
      if (_bombs != null)
      {
        addLightning(_bombs);
        _bombs = null;
      }
    }

    /// <summary>
    /// No charge is gained after success. More bombs in one chain give more per bomb: coefficient 1
    /// for one bomb, else count/10 + 1.2. Example: three bombs worth 0.2 at multiplier 1.0 give
    /// coefficient 1.5, adding 0.3 each for 0.9. Values are rounded to two decimals after each
    /// bomb.
    /// </summary>
    public void addLightning(List<CellItemData> bombs)
    {
      if (success)
      {
        return;
      }
      var coefficient = bombs.Count == 1 ? 1f: bombs.Count/10f + 1.2f;

      double newLightning = currentLightning;
      foreach (var bomb in bombs)
      {
        if (bomb.staticObject.lightning <= 0)
        {
          continue;
        }

        newLightning += bomb.staticObject.lightning*lightning*coefficient;
        newLightning = Math.Round(newLightning*100)/100f;
        setLightning(newLightning, false);
      }
    }

    public void animateLightning()
    {
      if (_levelUI != null)
      {
        _levelUI.animateLightning();
      }
    }

    public bool lightningReady
    {
      set
      {
        Debug.Log("lightningReady " + value + "  " + currentLightning);
        if (lightningCell != null && lightningCell.cell != null && lightningCell.cell.childItem != null && lightningCell.cell.childItem.icon != null)
        {
          lightningCell.cell.childItem.icon.moveToField(value);
        }
      }
    }

    /// <summary>
    /// Spends one unit, sends the lightning item from the UI cell onto the field while keeping its
    /// screen position so it flies from there, and refills the lightning cell with a new item. If a
    /// unit still remains, the new icon animates too.
    /// </summary>
    private void addLightningToField()
    {
      setLightning(currentLightning - 1);

      var lightigItem = lightningCell.childItem.icon;

      var p = lightigItem.transform.position;

      addToField(lightningCell, 0.7f, true);

      lightigItem.transform.position = p;

      var lightningItem = new CellItem(this, lightningCell, StaticSingleton.instance.lighningItemData);
      lightningCell.setNewItem(lightningItem);

      UnityAction completeHandler =
        () =>
          {
            animateLightning();
          };

      var secondEvent = new UnityEvent();
      secondEvent.AddListener(completeHandler);

      if (currentLightning >= 1)
      {
        lightningItem.icon.moveToField(true, secondEvent);
      }
    }

    #endregion

    #region add to cell
    public void addToField(GameItemData itemData)
    {
      var type = itemData.staticObject.type;
      // Only ADD_TO_FIELD items are queued; when the board is idle the head is placed at once.
      if (type == ItemType.ADD_TO_FIELD)
      {
        _addBuffer.Add(itemData);
        if (moved.Count == 0 && !Transition.running)
        {
          checkAddQueue();
        }
      }
    }

    public void checkAddQueue()
    {
      if(_addBuffer.Count>0 && !_levelUI.tutorial)
      {
        addToFieldQueue(_addBuffer[0]);
      }
    }

    /// <summary>
    /// The head leaves the queue only after a cell is found; otherwise it stays for a later
    /// checkAddQueue.
    /// </summary>
    private void addToFieldQueue(GameItemData itemData)
    {
      var event1 = new UnityEvent();
      event1.AddListener(updateField);
      var cell = getRefreshableCell();
      var item = new CellItemData(itemData);
      if (cell != null)
        _addBuffer.Remove(itemData);
      else
        return;
      CellItem cellItem = new CellItem(this, cell, item);
      cellItem.spawned = false;
      addToField(cellItem, true, false);
      cellItem.appear(true, EffectType.APPEAR.init(cellItem.data));
      addMoved(cell);
      if (!Transition.running)
        Transition.execute(null, event1);
    }

    /// <summary>
    /// Uses a random refreshable cell or the item's own cell; when there is none, the item is
    /// disposed. An item already in the cell is counted toward targets before it is replaced.
    /// savePos keeps the icon's world position across the reassignment so it visibly travels to the
    /// cell.
    /// </summary>
    public void addToField(CellItem item, bool instant = false, bool newCell = true, float speed = 1, bool savePos = false)
    {
      Cell newCellR;
      Vector3 pos = new Vector3();
      if (newCell)
      {
        newCellR = this.getRefreshableCell();
      }
      else
      {
        newCellR = item.cell;
      }
      if (newCellR == null)
      {
        item.dispose();
        return;
      }

      if (newCellR.none)
      {
        throw new Exception("Attempt to place item into NONE cell.");
      }

      newCellR.renderer.explode(EffectType.REMOVE);

      if (newCellR.childItem != null)
      {
        addCompleteItem(newCellR.childItem, false);
      }

      if (instant)
      {
        newCellR.setNewItem(item);
      }
      else
      {
        if (savePos)
        {
          pos = item.icon.transform.position;
        }

        newCellR.childItem = item;

        if (savePos)
        {
          item.icon.transform.position = pos;
        }

        newCellR.moveToField(speed);
      }

      addMoved(newCellR);
    }

    /// <summary>
    /// Moves the source cell's item onto the field, clearing spawned so later placements prefer
    /// other cells.
    /// </summary>
    public void addToField(Cell source, float speed = 1, bool savePos = false)
    {
      if (source.none)
        return;

      source.childItem.spawned = false;
      addToField(source.childItem, false, true, speed, savePos);
    }
    #endregion

    /// <summary>
    /// Picks a random container cell by priority: available cells holding a spawned item or
    /// nothing; then available cells with other refreshable items; then the same two groups among
    /// unavailable cells. With item given, cells matching its group are skipped. Returns null when
    /// no cell qualifies.
    /// </summary>
    private Cell getRefreshableCell(CellItem item = null)
    {
      Cell result= null;
      var list1= new List<Cell>();
      var list2= new List<Cell>();
      var list3= new List<Cell>();
      var list4= new List<Cell>();

      if(!_marked)
        markAvailability();

      foreach (Cell cell in _cells)
      {
        if (!cell.isContainer || (item != null && cell.matchGroup(item.data, false)))
        {
          continue;
        }

        if (cell.available)
        {
          if (cell.refreshable)
          {
            if (cell.childItem.spawned)
            {
              list1.Add(cell);
            }
            else
            {
              list2.Add(cell);
            }
          }
          else if (cell.childItem == null)
          {
            list1.Add(cell);
          }
        }
        else
        {
          if (cell.refreshable)
          {
            if (cell.childItem.spawned)
            {
              list3.Add(cell);
            }
            else
            {
              list4.Add(cell);
            }
          }
          else if (cell.childItem == null)
          {
            list3.Add(cell);
          }
        }
      }
      if (list1.Count != 0)
      {
        result = getRandomCellFrom(list1);
      }
      else if (list2.Count != 0)
      {
        result = getRandomCellFrom(list2);
      }
      else if (list3.Count != 0)
      {
        result = getRandomCellFrom(list3);
      }
      else if (list4.Count != 0)
      {
        result = getRandomCellFrom(list4);
      }
      return result;
    }

    private Cell getRandomCellFrom(List<Cell> cells)
    {
      // The int overload of Random.Range excludes Count, so the converted index is always in
      // range.
      float index = UnityEngine.Random.Range(0, cells.Count);
      return cells[Convert.ToInt32(index)];
    }

    /// <summary>
    /// An off-grid cell holding the lightning item for the UI; it is not in _cells or _index. It is
    /// created on first use and hidden when the multiplier is zero or less.
    /// </summary>
    public Cell lightningCell
    {
      get
      {
        if (_lightningCell == null)
        {
          _lightningCell = new Cell(this, StaticSingleton.instance.defaultCellData);
          var lightningItem = new CellItem(this, _lightningCell, StaticSingleton.instance.lighningItemData);
          _lightningCell.setNewItem(lightningItem);
          if (lightning <= 0)
          {
            _lightningCell.renderer.gameObject.SetActive(false);
          }
        }
        return _lightningCell;
      }
    }

    /// <summary>
    /// NONE cells are never stored, so getCell returns null for them; a repeated position throws.
    /// </summary>
    private void addCell(Cell cell)
    {
      if (cell.none)
      {
        return;
      }
      int name = cell.name;
      cell.posY = cell.posY;
      if (_index.ContainsKey(name))
      {
        throw new Exception("Cell Duplicate error.");
      }
      _cells.Add(cell);
      _index[name] = cell;
    }

    public int number
    {
      get { return _number; }
      set { _number = value; }
    }

    public string name
    {
      // When no name was set, the name is built from number on first read and cached.
      get { return _name ?? (_name = "Level" + number); }
      set { _name = value; }
    }

    /// <summary>
    /// Null for positions outside the board or cells that were never stored.
    /// </summary>
    public Cell getCell(int posX, int posY)
    {
      Cell result = null;
      if (posX >= sizeX || posY >= sizeY)
      {
        return null;
      }
      if (posX < 0 || posY < 0)
      {
        return null;
      }
      int key = Cell.getName(posX, posY);
      if (_index.ContainsKey(key))
      {
        result = _index[key];
      }
      return result;
    }

    public int sizeX
    {
      get { return _sizeX; }
      set
      {
        if (_sizeX == value) return;
        // Values below 3 become 3. Example: 2 becomes 3.
        if (value < 3)
        {
          value = 3;
        }
        _sizeX = value;
      }
    }

    public int sizeY
    {
      get { return _sizeY; }
      set
      {
        if (_sizeY == value) return;
        if (value < 3)
        {
          value = 3;
        }
        _sizeY = value;
      }
    }

    #region target

    /// <summary>
    /// Normal targets need complete &gt;= amount. Residue targets need complete &lt;= amount,
    /// meaning the board holds no more than amount. When all targets pass, the level completes as a
    /// success and any open shovel is closed. An empty target list wins at once.
    /// </summary>
    public bool checkTargets()
    {
      if (_complete) return true;

      foreach (TargetItem target in _targets)
      {
        if (target.residue)
        {
          if (target.amount < target.complete)
          {
            return false;
          }
        }
        else
        {
          if (target.amount > target.complete)
          {
            return false;
          }
        }
      }
      complete();
      success = true;

      if (_levelUI.shovelInUse)
      {
        _levelUI.useShovel();
      }

      return true;
    }

    private void complete()
    {
      if (!_complete)
      {
        _complete = true;
        EffectType.END_LEVEL.playSound();
      }
    }

    private void dispatchSuccess()
    {
      // The completion handler is invoked one second later, and only if one was given.
      Timers.OnTimerHandler endLevelHandler = (sender) => { _completeHandler.Invoke(); };
      if (_completeHandler != null)
      {
        Timers.addTimer(new SimpleTimer(1f, endLevelHandler), this);
      }
    }

    /// <summary>
    /// Residue targets track the current board count of their id rather than items collected.
    /// </summary>
    public void updateTargetItem(GameItem item)
    {
      var target = getTarget(item);
      if (target != null)
      {
        if (target.residue)
        {
          var allItemsTemp = this.allItems;
          if (allItemsTemp.ContainsKey(target.id))
          {
            target.complete = allItemsTemp[target.id];
          }
        }
      }
    }

    /// <summary>
    /// Check if this item complete target
    /// </summary>
    /// <param name="item"></param>
    /// <returns>true if it is place to be picked up or false when it just disappear</returns>
    public bool addCompleteItem(GameItem item, bool test = false)
    {
      bool result = false;

      // A finisher item reaching a receiver cell ends the level as a failure in either mode.
      if (!test && item.cell.finisherReceiver && item.staticObject.isSubtype(ItemSubtype.FINISHER))
      {
        if (_useTime)
        {
          timeFail();
        }
        else
        {
          stepsFail();
        }
        return true;
      }

      var target = getTarget(item);
      if (target != null)
      {
        // true while the target still needs this item: fewer than amount collected, or for residue
        // targets more than amount still on the board.
        if (!target.residue ? target.complete < target.amount : target.complete > target.amount) result = true;

        if (!test)
        {
          target.renderer.move(item);
          _targetsCounter++;
          if (!target.residue)
          {
            target.complete++;
          }
          else
          {
            var allItemsTemp = this.allItems;
            if (allItemsTemp.ContainsKey(target.id))
            {
              // Minus one because the item is leaving the board.
              target.complete = allItemsTemp[target.id] - 1;
            }
            else
            {
              target.complete = 0;
            }
          }
          checkTargets();
          Catalogue.effectsHelper.invokeCompleteTargetsEvent(_targetsCounter);
        }
      }

      if (item.staticObject.isSubtype(ItemSubtype.STEP))
      {
        _levelUI.moveToSteps(item);
      }

      if (item.staticObject.isSubtype(ItemSubtype.TIMER))
      {
        _levelUI.moveToSteps(item);
      }

      if (item.staticObject.isSubtype(ItemSubtype.COIN))
      {
        if (success)
        {
          _levelUI.moveToCoins(item);
        }
      }

      // Bonus steps and time are granted only for real collections, not test calls.
      if (item.staticObject.isSubtype(ItemSubtype.STEP) && !test)
      {
        stepsLeft += item.staticObject.amount;
      }

      if (item.staticObject.isSubtype(ItemSubtype.TIMER) && !test)
      {
        timeLeft += item.staticObject.amount;
      }

      if (item.staticObject.isSubtype(ItemSubtype.EXPANDER))
      {
        _autoExpantion = false;
      }

      return result;
    }

    /// <summary>
    /// Matches by item id or the item's targetId, and by level; the first matching target wins.
    /// </summary>
    public TargetItem getTarget(GameItem item)
    {
      foreach (var target in _targets)
      {
        if (target.id == item.id || target.id == item.staticObject.targetId)
        {
          if (target.level == item.level)
          {
            return target;
          }
        }
      }
      return null;
    }

    #endregion

    public List<DropItem> drop
    {
      get { return _drop; }
    }

    public List<TargetItem> targets
    {
      get { return _targets; }
    }

    public List<CollectableItem> collectables
    {
      get { return _collectables; }
    }

    /// <summary>
    /// Counts every item in each cell's stack by drop group. Example: a cell holding a group-2 item
    /// over a group-5 child adds 1 to each.
    /// </summary>
    private Dictionary<int, int> allItems
    {
      get
      {
        var counter = new Dictionary<int, int>();

        CellItem item;
        foreach (var cell in _cells)
        {
          item = cell.childItem;
          while (item != null)
          {
            int key = item.staticObject.dropGroup;
            if (!counter.ContainsKey(key))
            {
              counter[key] = 1;
            }
            else
            {
              counter[key]++;
            }
            item = item.childItem;
          }
        }

        return counter;
      }
    }

    /// <summary>
    /// With a cell, only that item shines. Otherwise a wave runs along diagonals x + y = i,
    /// starting from i = -1. The first cell that shines on each diagonal carries the callback that
    /// starts the next one, and diagonals with no shining cell advance at once. The wave stops when
    /// i reaches sizeX + sizeY.
    /// </summary>
    public void shine(Cell cell = null)
    {
      int i = 0;
      var completeHandler = new UnityEvent();
      UnityAction handler = delegate
        {
          i++;
          Cell tCell;

          var first = i < sizeX + sizeY;
          for (int y = 0; y <= sizeY; y++)
          {
            int x = i - y;
            int y1 = y;
            if (x >= 0 && x < sizeX)
            {
              tCell = getCell(x, y1);
              if (tCell != null && tCell.randomAnimated)
              {
                bool flag = first;
                first = false;
                tCell.childItem.shine(flag ? completeHandler : null);
              }
            }
          }
          if (first)
            completeHandler.Invoke();
        };
      completeHandler.AddListener(handler);
      if (cell != null)
      {
        if (cell.childItem != null)
        {
          cell.childItem.shine();
        }
      }
      else
      {
        i = -1;
        completeHandler.Invoke();
      }
      return;
    }

    private List<Cell> moved
    {
      get
      {
        if (_moved == null)
        {
          _moved = new List<Cell>();
        }
        return _moved;
      }
    }

    public bool useTime
    {
      get { return _useTime; }
    }

    /// <summary>
    /// Builds a fresh LevelData snapshot; time and steps come from the values recorded at success,
    /// with time floored to whole milliseconds.
    /// </summary>
    public LevelData data
    {
      get
      {
        LevelData data = new LevelData();
        foreach (TargetItem targetItem in _targets)
        {
          data.targets.Add(targetItem.data);
        }
        foreach (var item in _drop)
        {
          data.drop.Add(item.data);
        }
        foreach (var cell in _cells)
        {
          data.cells.Add(cell.data);
        }
        data.x = sizeX;
        data.y = sizeY;
        data.time = (int)Math.Floor(_successTimeLeft);
        data.steps = _successStepsLeft;
        data.lightning = lightning;
        data.number = number;
        data.name = name;
        return data;
      }
    }
  }
}
