/*
 * Overlay that presents one tutorial step over a match-3 level: a darkened background, a text
 * bubble, an arrow, a movable area mask, and masks over cells and targets. setTutorialStep loads a
 * step. update computes positions from the step's relative coordinates, and show applies them
 * through applyTransform and tweens the elements in. A background click ends the step when no
 * active cell mask exists, hiding the window and calling the finish handler. In recording mode,
 * clicks and the public edit calls change the masks. Turning recording off writes the on-screen
 * layout back into the step and saves the tutorials.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using Assets.Match3.Scripts.Managers;
using UnityEngine.EventSystems;
using Assets.Match3.Scripts.StaticData;
using Math3Bridge.Utilities;

namespace Assets.Match3.Scripts.Utilities.Tutorial
{
    public class TutorialWindowMatch3 : DisplayObject
    {
        /// <summary>
        /// Finish callback; it receives the step that was showing when the background click closed
        /// it.
        /// </summary>
        public delegate void TutorialStepHandler(TutorialStepMatch3 step);
        /// <summary>
        /// Prefab cloned once for each masked cell by addMask.
        /// </summary>
        [SerializeField] private TutorialCellMask _cellMask;
        [SerializeField] private DisplayObject _arrow;
        [SerializeField] private DisplayObject _bubble;
        [SerializeField] private GameObject _maskContainer;
        [SerializeField] private DisplayObject _background;
        [SerializeField] private GameObject _screenBorder;
        /// <summary>
        /// Prefab cloned once for each highlighted target by addTargetMask.
        /// </summary>
        [SerializeField] private GameObject _targetMask;
        /// <summary>
        /// Area highlight whose position can snap to a UI anchor or to a board cell.
        /// </summary>
        [SerializeField] private DisplayObject _areaMask;     
        [SerializeField] private LocaleController _textField;
        /// <summary>
        /// Layout values computed by update from the step and applied later by applyTransform and
        /// show.
        /// </summary>
        private Vector3 _bubblePos;
        private Vector3 _arrowPos;
        private Vector3 _arrowRot;
        private Vector3 _areaScale;
        private Vector3 _areaPos;
        /// <summary>
        /// _showPlaying blocks background clicks until show has run; _hidePlaying makes show wait
        /// for hide's deactivation timer.
        /// </summary>
        private bool _showPlaying = false;
        private bool _hidePlaying = false;
        private TutorialStepHandler _finisHandler;
        private TutorialStepMatch3 _tutorialStep;
        /// <summary>
        /// Cell and target masks on screen, keyed by what they cover. clear empties both.
        /// </summary>
        private Dictionary<Cell, TutorialCellMask> _cells = new Dictionary<Cell, TutorialCellMask>();
        private Dictionary<TargetItem, GameObject> _targets = new Dictionary<TargetItem, GameObject>();
        private SceneBounds _bounds;       
        private string _newTextReference = "";               
        /// <summary>
        /// Anchor name for the area mask; ANCHOR_CELL places it from the step's mask cell instead
        /// of a UI anchor.
        /// </summary>
        private string _maskAanchor = "ANCHOR_CELL";
        private Level _level;
        private bool _recording;
        /// <summary>
        /// _area tells whether the area mask is in use. The saved mask cell is null when it is not.
        /// </summary>
        private bool _area;
        /// <summary>
        /// Used as the active flag for cell masks added by clicks while recording.
        /// </summary>
        private bool _shift;

        /// <summary>
        /// Must run before setTutorialStep, since update and the recording setter use _bounds.
        /// Background and border fill the bounds. The bubble, arrow and area mask start at zero
        /// scale and the background fully transparent, so nothing shows until show tweens them in.
        /// </summary>
        public void init(SceneBounds bounds)
        {
            _bounds = bounds;
            _bounds.setRelativePos(_background.gameObject, 0f, 0f);
            _bounds.setRelativePos(_screenBorder, 0f, 0f);
            _background.GetComponent<SpriteRenderer>().size = new Vector2(_bounds.size.x, _bounds.size.y);
            _screenBorder.GetComponent<SpriteRenderer>().size = new Vector2(_bounds.size.x, _bounds.size.y);
            _bounds.setRelativePos(_bubble.gameObject, 0.5f, 0.75f, false, true);
            _background.addEventListener(POINT_CLICK, backgroundClickHandler);
            _bubble.dragEnabled = false;
            _arrow.dragEnabled = false;
            _areaMask.dragEnabled = false;
            _bubble.transform.localScale = Vector3.zero;
            _arrow.transform.localScale = Vector3.zero;
            _areaMask.transform.localScale = Vector3.zero;
            _background.gameObject.GetComponent<SpriteRenderer>().material.DOFade(0f, 0f);                      
        }

        public bool shift
        {
            set
            {
                _shift = value;
            }
        }

        /// <summary>
        /// Acts like a background click without pointer data. Even while recording, it therefore
        /// takes the finishing branch instead of toggling a cell.
        /// </summary>
        public void click()
        {
            backgroundClickHandler("", null, null);
        }
        

        /// <summary>
        /// Turns a screen point into board cell coordinates. It takes the offset from the cells
        /// container, removes the container's world scale and the item size, and rounds to the
        /// nearest cell, negating y because rows count downward. With scale 1 and item size s, an
        /// offset of (2.4s, -1.6s) gives x = floor(2.9) = 2 and y = -floor(-1.1) = 2.
        /// </summary>
        private Vector2 getCellCoords(Vector2 position)
        {
            var mouse = Camera.main.ScreenToWorldPoint(position);
            position = _level.renderer.cellsContainer.transform.position;
            var scale = _level.renderer.cellsContainer.transform.lossyScale;

            Vector2 result = new Vector3(mouse.x - position.x, mouse.y - position.y);
            result.x /= scale.x;
            result.y /= scale.y;

            result.x /= Catalogue.ITEM_SIZE_X;
            result.y /= Catalogue.ITEM_SIZE_Y;

            result.x = Mathf.Floor(result.x + 0.5f);
            result.y = -Mathf.Floor(result.y + 0.5f);

            return result;
        }

        /// <summary>
        /// Ignored during a transition. While recording, a real pointer click toggles the mask of
        /// the cell under it. Otherwise the click is ignored while show is pending, and it closes
        /// the step only when no active cell mask exists, so an active mask makes the player act on
        /// that cell.
        /// </summary>
        private void backgroundClickHandler(string type, DisplayObject target, PointerEventData data)
        {
            if (Transition.running) return;
            if (_recording && data != null)
            {
                var position = getCellCoords(data.position);
                addMask((int)position.x, (int)position.y, _shift, true);
            }
            else
            {                               
                if (_showPlaying) return;
                bool showCell = false;
                foreach (var pair in _cells)
                {
                    if (pair.Value.active)
                    {
                        showCell = true;
                        break;
                    }
                }

                if (!showCell)
                {
                    if (!_showPlaying) hide();
                    if (_finisHandler != null) _finisHandler(_tutorialStep);
                }
            }
        }        

        /// <summary>
        /// Recording only: toggles the mask over the target at that index in the level's target
        /// list.
        /// </summary>
        public void highlightTarget(int number)
        {
            if (!_recording) return;
            addTargetMask(number, true);
        }

        /// <summary>
        /// Recording only: turns the area mask on or off and makes it draggable while it is on.
        /// </summary>
        public void editMask()
        {
            if (_recording)
            {
                _area = !_area;
                _areaMask.gameObject.SetActive(_area);
                _areaMask.dragEnabled = _area;
            }
        }
        
        /// <summary>
        /// Grows the mask by 10 percent per call. contractMask divides by the same factor, so one
        /// call of each restores the scale up to rounding.
        /// </summary>
        public void expandMask()
        {
            if (_recording && _area)
            {
                var scale = _areaMask.transform.localScale;
                _areaMask.transform.localScale = new Vector3(scale.x * 1.1f, scale.y * 1.1f, scale.z);
            }
        }

        public void contractMask()
        {
            if (_recording && _area)
            {
                var scale = _areaMask.transform.localScale;
                _areaMask.transform.localScale = new Vector3(scale.x / 1.1f, scale.y / 1.1f, scale.z);
            }
        }

        /// <summary>
        /// Recording only; the z angle is saved as arrowRotation when recording ends.
        /// </summary>
        public void rotateArrow(float angle)
        {
            if (_recording)
            {
                _arrow.transform.Rotate(0f, 0f, angle);
            }
        }        

        public string reference
        {
            set
            {
                _textField.setReference(value);
            }
        }

        /// <summary>
        /// True once setTutorialStep gets a step, until it is called with null.
        /// </summary>
        public bool inProgress
        {
            get
            {
                return _tutorialStep != null;
            }
        }

        /// <summary>
        /// DOKill(false) stops tweens without jumping to their end, so the next scale tween starts
        /// from the current scale.
        /// </summary>
        private void killTweens()
        {
            _arrow.gameObject.transform.DOKill(false);
            _bubble.gameObject.transform.DOKill(false);
            _areaMask.gameObject.transform.DOKill(false);
        }

        /// <summary>
        /// Places every element from the cached values computed in update. The area position
        /// prefers a UI anchor, then the cell from maskPos for the cell anchor, then the stored
        /// default. The cell branch reads _tutorialStep.maskPos, so a step with no mask position
        /// takes the stored default.
        /// </summary>
        private void applyTransform()
        {
            _arrow.gameObject.transform.position = _arrowPos;
            _arrow.gameObject.transform.localEulerAngles = _arrowRot;
            _bubble.gameObject.transform.position = _bubblePos;
            
            // A null result falls through to the cell branch and then the default branch.
            var position = _level.UI.getPositionByAnchor (_maskAanchor, _areaMask.gameObject.transform.position.z);
            if(position != null)
            {
                _areaMask.gameObject.transform.position = (Vector3)position;
            }
            else if (_maskAanchor == "ANCHOR_CELL" && _tutorialStep.maskPos != null)
            {
                _areaMask.gameObject.transform.position = _level.renderer.getCellPos(_tutorialStep.maskPos, _areaMask.transform.position.z);              
            }
            else
            {
                _areaMask.gameObject.transform.position = _areaPos;
            }
            reference = _newTextReference;
            // Masks are recreated with remove false, so masks already present are kept rather than
            // toggled off. Each cell passes its recorded id so addMask can follow a moved item.
            foreach (var target in _tutorialStep.targets)
            {
                addTargetMask(target, false);
            }
            foreach (var item in _tutorialStep.cells)
            {
                addMask(item.x, item.y, item.active, false, item.id);
            }  
            _areaMask.gameObject.SetActive(_area);
        }

        /// <summary>
        /// If hide is still running, this waits 0.6 s. Hide's own 0.5 s timer deactivates the
        /// window, and running after it keeps that timer from hiding a window that was just shown.
        /// </summary>
        private void show()
        {
            Timers.OnTimerHandler showHanlder = delegate (object sender)
            {
                _showPlaying = false;
                
                applyTransform();
                                        
                killTweens();
                _bubble.transform.DOScale(Vector3.one, 0.5f);
                _arrow.transform.DOScale(Vector3.one, 0.5f);
                _areaMask.transform.DOScale(_areaScale, 0.5f);              
                _background.gameObject.GetComponent<SpriteRenderer>().material.DOFade(1f, 0.5f);
                gameObject.SetActive(true);
            };
            // Set before the handler runs so background clicks are ignored until then.
            _showPlaying = true;
            if (_hidePlaying)
            {               
                Timers.addTimer(new SimpleTimer(0.6f, showHanlder), this);
            }
            else
            {
                showHanlder(null);
            }
        }

        /// <summary>
        /// Removes all masks at once, then scales the elements out and fades the background over
        /// 0.5 s. A timer deactivates the window once the tweens end.
        /// </summary>
        public void hide()
        {
            Timers.OnTimerHandler hideHandler = delegate (object sender)
            {
                _hidePlaying = false;
                gameObject.SetActive(false);
            };
            clear();
            killTweens();
            _bubble.transform.DOScale(Vector3.zero, 0.5f);
            _arrow.transform.DOScale(Vector3.zero, 0.5f);
            _areaMask.transform.DOScale(Vector3.zero, 0.5f);
            _background.gameObject.GetComponent<SpriteRenderer>().material.DOFade(0f, 0.5f);
            _hidePlaying = true;
            Timers.addTimer(new SimpleTimer(0.5f, hideHandler), this);
        }
       
        /// <summary>
        /// Setting the current value does nothing. Turning recording off writes the layout into
        /// _tutorialStep, so that field must still hold the step being edited.
        /// </summary>
        public bool recording
        {
            set
            {
                if (_recording == value) return;
                _recording = value;
                _screenBorder.SetActive(_recording);
                _bubble.dragEnabled = _recording;
                _arrow.dragEnabled = _recording;
                _areaMask.dragEnabled = _recording;
                // Masks switch their expandTarget and recording state with the mode.
                updateMasks();
                if (_recording)
                {
                    // Lets the area mask snap to a UI anchor when it is dropped.
                    _areaMask.addEventListener(POINT_UP, areaMouseUpHandler);
                }
                else
                {
                    _areaMask.removeEventListener(POINT_UP, areaMouseUpHandler);
                    _tutorialStep.cells = new List<TutorialItem>();
                    _tutorialStep.targets = new List<int>();
                    foreach (var cell in _cells)
                    {
                        // Each mask stores its cell, the id of the cell's last child (or -1 when
                        // the cell has no child item) and its active flag.
                        _tutorialStep.cells.Add(new TutorialItem(cell.Key.posX, cell.Key.posY,
                            cell.Key.childItem == null ? -1 : cell.Key.lastChild.id, cell.Value.active));
                    }
                    foreach (var target in _targets)
                    {
                        // Targets are saved as indexes into the level's target list.
                        _tutorialStep.targets.Add(_level.targets.IndexOf(target.Key));
                    }
                    _tutorialStep.step = _level.stepsNumber;
                    _tutorialStep.reference = _textField.getReference();
                    _tutorialStep.popupPosition = _bounds.getRelativePos(_bubble.transform.position, false);
                    _tutorialStep.arrowPosition = _bounds.getRelativePos(_arrow.transform.position, false);
                    // Null when the area mask is unused, which update reads back as no area.
                    _tutorialStep.maskPos = _area ? _level.renderer.getCellCoords(_areaMask.transform.position) : null;
                    // Only the x scale is kept; update applies it to both x and y.
                    _tutorialStep.maskScale = _areaMask.transform.localScale.x;
                    // The rotation is truncated to whole degrees.
                    _tutorialStep.arrowRotation = (int)_arrow.transform.localEulerAngles.z;
                    _tutorialStep.maskAnchor = _maskAanchor;
                    StaticSingleton.saveTutorial();
                }
            }
            get
            {
                return _recording;
            }
        }

        /// <summary>
        /// On release, the area mask takes the anchor found at its position, even a null one. When
        /// that anchor gives a position, the mask snaps onto it.
        /// </summary>
        private void areaMouseUpHandler(string type, DisplayObject target, PointerEventData data)
        {
            var pos = target.gameObject.transform.position;
            var anchor = _level.UI.getAnchorByPosition(pos);
            _maskAanchor = anchor;
            if (anchor != null)
            {
                var position = _level.UI.getPositionByAnchor(anchor, _areaMask.gameObject.transform.position.z);
                if (position != null)
                {
                    target.transform.position = new Vector3(((Vector3)position).x, ((Vector3)position).y, ((Vector3)position).z);
                }
            }
            Debug.Log("MouseUp: " + anchor + "  " + pos + _level.renderer.getCellCoords(pos));
        }

        /// <summary>
        /// Passing null removes only the masks; the window, the recording state and the finish
        /// handler stay as they were.
        /// </summary>
        public void setTutorialStep(Level level, TutorialStepMatch3 step, bool recording, TutorialStepHandler finishHandler)
        {
            // Set before the step changes, so leaving recording saves the previous step data, and
            // before update and show, so masks are created with the right recording flag.
            if (step != null) this.recording = recording;
            _tutorialStep = step;
            _level = level;
            if (_tutorialStep != null)
            {
                _finisHandler = finishHandler;
                // update computes the layout before show applies it.
                update();
                show();
            }
            else
            {
                clear();
            }
        }     

        public void Start()
        {
            applyTransform();
        }

        /// <summary>
        /// Runs every frame so each target mask follows its target's renderer.
        /// </summary>
        public void Update()
        {
            foreach (var pair in _targets)
            {
                var target = pair.Key;
                var gameObject = pair.Value;
                gameObject.transform.position = target.renderer.transform.position;
            }
        }

        /// <summary>
        /// Clears old masks, then computes the layout from the step: arrow and bubble from relative
        /// screen positions, and the arrow's z rotation. The area mask comes from its saved cell
        /// and scale, or, when there is none, sits at relative (0.5, 0.2) with unit scale. The mask
        /// container takes the board renderer's scale so cell masks match the cells.
        /// </summary>
        private void update()
        {
            clear();
            _newTextReference = _tutorialStep.reference;
            _arrowPos = _bounds.setRelativePos(_arrow.gameObject, _tutorialStep.arrowPosition.x, _tutorialStep.arrowPosition.y, true, true);
            _bubblePos = _bounds.setRelativePos(_bubble.gameObject, _tutorialStep.popupPosition.x, _tutorialStep.popupPosition.y, true, true);
            _maskContainer.transform.localScale = _level.renderer.scale;
            // Keeps the current x and y angles and replaces only z.
            var angle = _arrow.transform.localEulerAngles;
            angle.z = _tutorialStep.arrowRotation;
            _arrowRot = angle;
            _area = _tutorialStep.maskPos != null;
            _maskAanchor = _tutorialStep.maskAnchor;
            if (_area)
            {
                _areaPos = _level.renderer.getCellPos(_tutorialStep.maskPos, _areaMask.gameObject.transform.position.z);
                _areaScale = new Vector3(_tutorialStep.maskScale, _tutorialStep.maskScale, 1f);
            }
            else
            {
                _areaPos = _bounds.setRelativePos(_areaMask.gameObject, 0.5f, 0.2f, true, true);
                _areaScale = Vector3.one;
            }
        }

        /// <summary>
        /// Indexes outside the target list are ignored. An existing mask is destroyed only when
        /// remove is true and otherwise kept, and a missing one is always created. With remove true
        /// the call is a toggle: two calls with index 2 add that mask and then remove it.
        /// </summary>
        private void addTargetMask(int number, bool remove = false)
        {
            if (_level.targets.Count <= number) return;
            if (number < 0) return;
            TargetItem target = _level.targets[number];
            if (_targets.ContainsKey(target))
            {
                if (!remove) return;
                Destroy(_targets[target]);
                _targets.Remove(target);
            }
            else
            {
                var gameObject = Instantiate(_targetMask, _maskContainer.transform);
                target = _level.targets[number];
                gameObject.transform.position = target.renderer.transform.position;
                _targets.Add(target, gameObject);
            }
        }        

        /// <summary>
        /// Reapplies addMask's expandTarget rule after the recording flag changes: an active mask
        /// outside recording passes its z, and anything else passes 0.
        /// </summary>
        private void updateMasks()
        {
            foreach (var pair in _cells)
            {
                pair.Key.renderer.expandTarget = !_recording && pair.Value.active ? pair.Value.transform.position.z : 0;
                pair.Value.recording = _recording;
            }
        }
        
        /// <summary>
        /// Follows the same toggle rule as addTargetMask, and coordinates off the board are
        /// ignored. A new mask sits over the cell, half a unit below the mask container in z.
        /// </summary>
        private void addMask(int x, int y, bool active, bool remove = false, int? id = null)
        {
            var cell = _level.getCell(x, y);
            if (cell == null) return;
            if (_cells.ContainsKey(cell))
            {
                if (!remove) return;
                cell.renderer.expandTarget = 0;
                Destroy(_cells[cell].gameObject);
                _cells.Remove(cell);                
            }
            else            
            {
                var position = new Vector3(cell.renderer.worldPosition.x, cell.renderer.worldPosition.y, _maskContainer.transform.position.z - .5f);
                // With a cell anchor and a recorded id, the mask moves to the cell whose last
                // child has that id when the recorded cell holds a different item. The arrow and
                // area mask shift by the offset between the two cells. If no such cell is found,
                // the mask stays on the recorded cell.
                if (_tutorialStep.maskAnchor == "ANCHOR_CELL" && id != null)
                {
                    if (cell.lastChild.id != id)
                    {
                        foreach (var _cell in _level.cells)
                        {
                            if (!_cells.ContainsKey(cell))
                            {
                                if (_cell.lastChild.id == id)
                                {
                                    cell = _cell;
                                    var difference = new Point(cell.renderer.worldPosition.x, cell.renderer.worldPosition.y).substract(new Point(position.x, position.y));
                                    position = new Vector3(cell.renderer.worldPosition.x, cell.renderer.worldPosition.y, _maskContainer.transform.position.z - .5f);
                                    // The arrow is placed at its recorded relative position before
                                    // the offset is added.
                                    _bounds.setRelativePos(_arrow.gameObject, _tutorialStep.arrowPosition.x, _tutorialStep.arrowPosition.y, false, true);
                                    _arrow.transform.position = new Vector3(_arrow.transform.position.x + difference.x, _arrow.transform.position.y + difference.y, _arrow.gameObject.transform.position.z);
                                    // A step without a mask position leaves the area mask where it
                                    // is.
                                    if (_tutorialStep.maskPos == null) break;
                                    _areaMask.transform.position = new Vector3(_areaMask.transform.position.x + difference.x, _areaMask.transform.position.y + difference.y, _areaMask.gameObject.transform.position.z);
                                    break;
                                }
                            }
                        }
                    }
                }                
                // The cell found may already carry a mask, in which case no mask is added.
                if (!_cells.ContainsKey(cell))
                {
                    var _mask = Instantiate(_cellMask, position, new Quaternion(0, 0, 0, 0), _maskContainer.transform).GetComponent<TutorialCellMask>();
                    _mask.active = active;
                    _mask.recording = _recording;
                    _cells.Add(cell, _mask);
                    cell.renderer.expandTarget = !_recording && active ? _mask.transform.position.z : 0;
                }                
            }
        }
        
        /// <summary>
        /// Resets each masked cell's expandTarget and destroys every mask. It then swaps in new
        /// dictionaries instead of removing entries during the loops.
        /// </summary>
        private void clear()
        {
            foreach (var pair in _cells)
            {
                pair.Key.renderer.expandTarget = 0;
                Destroy(pair.Value.gameObject);
            }
            foreach (var target in _targets)
            {
                Destroy(target.Value.gameObject);
            }
            _cells = new Dictionary<Cell, TutorialCellMask>();
            _targets = new Dictionary<TargetItem, GameObject>();
        }
    }    
}
