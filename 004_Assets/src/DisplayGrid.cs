/*
 * Builds and lays out the board for one Level: a scaled cells container holding item renderers and
 * the lightning container, plus a background whose border is painted pixel by pixel into a
 * texture. Setting level fixes the layout width and runs updateSize, which Awake also registers as
 * a stage resize listener. updateBackground draws tiles and border and must run after level is
 * set. getCellPos and getCellCoords convert through the cells container's transform.
 */
using System.Collections.Generic;
using Assets.Match3.Scripts;
using Assets.Match3.Scripts.Managers;
using Assets.Match3.Scripts.Utilities;
using Math3Bridge.Utilities;
using UnityEngine;

public class DisplayGrid : DisplayObject
{
    /// <summary>
    /// The stroke texture gets RESOLUTION pixels per cell, and its sprite uses RESOLUTION pixels
    /// per unit, so one cell spans one local unit before the container's scale.
    /// </summary>
    public const int RESOLUTION = 100;
    private Dictionary<Texture2D, GameObject> _parentsIndex = new Dictionary<Texture2D, GameObject>();
    private Level _level;
    private DisplayObject _cellsContainer;
    private DisplayObject _lightningContainer;
    private DisplayObject _fieldBack;
    private Texture2D _fieldStroke;

    public override void Awake()
    {
        name = "DisplayGrid";

        Catalogue.stage.addResizeListener(updateSize);
    }


    public bool useShovel
    {
        set
        {
        }
    }

    public DisplayObject lightningContainer
    {
        get
        {
            if (_lightningContainer == null)
            {
                _lightningContainer = Catalogue.stage.createDisplayObject<DisplayObject>(cellsContainer);
                _lightningContainer.transform.position = new Vector3(0, 0, -7);
                _lightningContainer.name = "lightningContainer";
            }

            return _lightningContainer;
        }
    }

    public DisplayObject cellsContainer
    {
        get
        {
            if (_cellsContainer == null)
            {
                _cellsContainer =
                    Catalogue.stage.createDisplayObject<DisplayObject>(this);
                _cellsContainer.name = "cellsContainer";
            }

            return _cellsContainer;
        }
    }

    /// <summary>
    /// Reads the backing field, so cellsContainer must already exist before this, getCellPos or
    /// getCellCoords is used. The level setter creates it.
    /// </summary>
    public Vector3 scale
    {
        get
        {
            return _cellsContainer.transform.lossyScale;
        }
    }

    private DisplayObject fieldBack
    {
        get
        {
            if (_fieldBack == null)
            {
                _fieldBack = Catalogue.stage.createDisplayObject<DisplayObject>(this);
                _fieldBack.name = "FieldBack";
            }

            return _fieldBack;
        }
    }

    private Texture2D fieldStroke
    {
        get
        {
            if (_fieldStroke == null)
            {
                // Two extra cells per axis leave a one-cell margin on every side, matching the
                // -1..size loop in updateBackground.
                _fieldStroke = createTecture(fieldBack,
                    new Vector3(-1, 0.5f, 0),
                    new Vector2((level.sizeX + 2) * RESOLUTION, (level.sizeY + 2) * RESOLUTION), "FieldStroke", false,
                    true);
            }

            return _fieldStroke;
        }
    }

    /// <summary>
    /// Adds a child object whose SpriteRenderer shows a new, fully transparent texture and returns
    /// that texture. Pixels written later only appear once the caller calls Apply.
    /// </summary>
    private Texture2D createTecture(DisplayObject parent, Vector3 position, Vector2 size, string name, bool flipY,
        bool smooth)
    {
        var sizeX = (int) size.x;
        var sizeY = (int) size.y;

        var texturesObj = Catalogue.stage.createDisplayObject<DisplayObject>(parent);
        texturesObj.transform.localPosition = position;
        texturesObj.name = name;
        var texturesSpriteRenderer = texturesObj.gameObject.AddComponent<SpriteRenderer>();

        var fieldTexture = new Texture2D(sizeX, sizeY);
        _parentsIndex[fieldTexture] = texturesObj.gameObject;
        // Point filtering stops neighbouring pixels from blending when the texture is scaled.
        if (!smooth)
        {
            fieldTexture.wrapMode = TextureWrapMode.Clamp;
            fieldTexture.filterMode = FilterMode.Point;
        }

        fieldTexture.name = name + "Texture";

        var pixels = new Color32[sizeX * sizeY];
        var transparentPixel = new Color32(255, 255, 255, 0);
        for (var i = 0; i < pixels.Length; i++)
        {
            pixels[i] = transparentPixel;
        }

        fieldTexture.SetPixels32(pixels);


        // The pivot is the top-left corner (bottom-left with flipY), so the texture hangs down
        // from its parent's position.
        var texturesSprite = Sprite.Create(fieldTexture,
            new Rect(0, 0, fieldTexture.width, fieldTexture.height),
            new Vector2(0, flipY ? 0 : 1), RESOLUTION);
        texturesSprite.name = name + "Sprite";
        texturesSpriteRenderer.sprite = texturesSprite;
        texturesSpriteRenderer.sortingOrder = -1;
        if (flipY)
        {
            texturesSpriteRenderer.flipY = true;
        }

        return fieldTexture;
    }

    public Level level
    {
        get
        {
            return _level;
        }
        set
        {
            // Only the first level is accepted. clear resets _level so another one can be
            // assigned.
            if (_level != null)
            {
                return;
            }

            cellsContainer.removeAllChildren();
            _level = value;

            // A narrower level still lays out as 8 cells wide, so a 5-wide board gets the same
            // cell size as an 8-wide one.
            if (_level.sizeX < 8)
            {
                Catalogue.FIELD_SIZE_X = 8;
            }
            else
            {
                Catalogue.FIELD_SIZE_X = _level.sizeX;
            }

            //Защита от ультра квадрата разделяемого на 2 экрана
            if (_level.sizeY > 12)
            {
                // MAX_FIELD_SIZE_X minus the smaller of the spare width and spare height never
                // drops below the width just set. If sizeY exceeds MAX_FIELD_SIZE_Y, missingY is
                // negative and the width ends above MAX_FIELD_SIZE_X.
                int availableExtraX = (Catalogue.MAX_FIELD_SIZE_X - Catalogue.FIELD_SIZE_X);
                int missingY = (Catalogue.MAX_FIELD_SIZE_Y - _level.sizeY);
                int moveBorder = System.Math.Min(availableExtraX, missingY);
                Catalogue.FIELD_SIZE_X = Catalogue.MAX_FIELD_SIZE_X - moveBorder;
            }

            lightningContainer.addChild(_level.lightningCell.renderer);


            updateSize();
        }
    }

    /// <summary>
    /// wPixScreen is one twentieth of the screen height. The cell scale is the screen width over
    /// FIELD_SIZE_X such units plus half a pixel. E.g. 1920x1080 with FIELD_SIZE_X 8: wPixScreen
    /// 54, xWindowSize 432.5, nDefaultCell about 4.44.
    /// </summary>
    private void updateSize()
    {
        float width = Screen.width;
        float height = Screen.height;
        float wPixScreen = height / 20;
        float xWindowSize = Catalogue.FIELD_SIZE_X * wPixScreen + 0.5f;

        float yWindowSize;
        float nDefaultCell = width / xWindowSize;
        float ratio = Catalogue.DEFAULT_RATIO;
        float requestHeight = height * ratio;
        float borderHeight = 0.2f;
        float nCell = width / requestHeight;

        // Offsetting by half these extents centres the board: horizontally on the span of cell
        // centres (sizeX - 1 cells) and vertically on sizeY cells. Rows run down from the top, as
        // getCellPos's negated y shows.
        xWindowSize = (level.sizeX - 1) * nDefaultCell;
        yWindowSize = level.sizeY * nDefaultCell;
        transform.localPosition = new Vector3(0, 0, transform.localPosition.z);
        var cellsContainerPosition = new Vector3(-xWindowSize / 2, yWindowSize / 2,
            cellsContainer.transform.localPosition.z);
        Vector3 cellContainerScale = new Vector3(nDefaultCell, nDefaultCell, 1.0f);
        cellsContainer.transform.localPosition = cellsContainerPosition;
        cellsContainer.transform.localScale = cellContainerScale;


        // The background sits 4 lower in z and starts half a cell up and left of the first cell
        // position.
        cellsContainerPosition.z -= 4;
        cellsContainerPosition.x -= 0.5f * nDefaultCell;
        cellsContainerPosition.y += 0.5f * nDefaultCell;

        fieldBack.transform.localPosition = cellsContainerPosition;
        fieldBack.transform.localScale = cellContainerScale;

        //lightning
        lightningContainer.transform.position = new Vector3(1.06f * nCell - Screen.width / 2f / wPixScreen,
            1.2f * (nCell - borderHeight) - Screen.height / 2f / wPixScreen,
            lightningContainer.transform.localPosition.z);
        lightningContainer.transform.localScale = new Vector3(1.3f, 1.3f, 1);
    }


    //Рисует рамку и фон для поля которое определяется в этот момент уровнем
    public void updateBackground()
    {
        var tileBackSprite0 = Catalogue.resourceHelper.tileFieldBack_0;
        var tileBackSprite1 = Catalogue.resourceHelper.tileFieldBack_1;

        // Without a second back tile, the first is used for both checkerboard colours.
        if (tileBackSprite1 == null)
        {
            tileBackSprite1 = tileBackSprite0;
        }

        // Removing the old children first keeps repeated calls from stacking copies.
        fieldBack.removeAllChildren();
        // The stroke's sprite went with the children, so its texture is made again.
        if (_fieldStroke != null)
        {
            Destroy(_fieldStroke);
            _fieldStroke = null;
        }

        //Проверяет, есть ли плитки фона на позиции с заданными координатами
        System.Func<Cell, bool> checkCell = cell =>
        {
            // A position counts as field when a cell exists there and it is a transport or not a
            // wall.
            if (cell == null)
            {
                return false;
            }

            if (cell.transport)
            {
                return true;
            }

            if (cell.wall)
            {
                return false;
            }

            return true;
        };


        System.Func<Cell, bool> checkNone = cell =>
        {
            if (cell == null || cell.teleportIn || cell.teleport || cell.none || cell.spawn)
                return true;

            return false;
        };

        System.Func<int, int, bool> checkNext = (posX, posY) =>
        {
            var cell = level.getCell(posX, posY);
            return checkCell(cell);
        };

        System.Action<Sprite, double, double> draw = (sprite, posX, posY) =>
        {
            if (sprite == null)
            {
                return;
            }

            // Shifts past the one-cell margin that surrounds the level in the stroke texture.
            posX += 1;
            posY += 1;

            var spritePixels = sprite.texture.GetPixels(
                (int) sprite.textureRect.x,
                (int) sprite.textureRect.y,
                (int) sprite.textureRect.width,
                (int) sprite.textureRect.height);


            // E.g. position (-1,-1) shifts to (0,0), giving x = 50 and y = RESOLUTION * (sizeY +
            // 1), the top band. posY equal to sizeY gives y = 0, because texture rows count
            // upward.
            fieldStroke.SetPixels((int) (RESOLUTION * (posX + 0.5f)),
                (int) (RESOLUTION * (level.sizeY - posY + 1)),
                (int) sprite.textureRect.width,
                (int) sprite.textureRect.height,
                spritePixels);
            return;
        };

        System.Action<bool, int, int> drawStrokePiece = (checking, posX, posY) =>
        {
            // The piece is picked from four flags: this position and its neighbours to the right,
            // diagonally right and down, and down.
            var strokePiece = Catalogue.resourceHelper.getFieldStrokePiece(
                checking,
                checkNext(posX + 1, posY),
                checkNext(posX + 1, posY + 1),
                checkNext(posX, posY + 1));

            draw(strokePiece, posX, posY);
            return;
        };

        System.Action<Cell> drawBorders = cell =>
        {
            var posX = cell.posX;
            // Odd coordinate sums get tileBackSprite0 and even sums get tileBackSprite1. The
            // second setBack argument is true for tileBackSprite0, and always true when both
            // sprites are the same.
            var tileBackSprite = ((cell.posY + posX) % 2 > 0 ? tileBackSprite0 : tileBackSprite1);

            cell.setBack(true, tileBackSprite == tileBackSprite0);
        };


        //Проходит по всем позициям в объекте уровня
        for (var posX = -1; posX <= level.sizeX; posX++)
        {
            for (var posY = -1; posY <= level.sizeY; posY++)
            {
                var cell = level.getCell(posX, posY);

                checkNone(cell);
                bool checking = checkCell(cell);
                if (checking)
                {
                    drawBorders(cell);
                }

                // Runs for every position, field or not, including the outer ring, so the border
                // also closes around the level's edges.
                drawStrokePiece(checking, posX, posY);
            }
        }

        fieldStroke.Apply();
    }

    /// <summary>
    /// Scales the grid point by item size and negates y, then moves it into world space through the
    /// cells container. z is replaced by the caller's value.
    /// </summary>
    public Vector3 getCellPos(Point position, float z)
    {
        var cellPosition = new Vector3(position.x * Catalogue.ITEM_SIZE_X, -position.y * Catalogue.ITEM_SIZE_Y, 0);
        cellPosition = _cellsContainer.transform.TransformPoint(cellPosition);
        cellPosition.z = z;

        return cellPosition;
    }

    public Point getCellCoords(Vector3 position)
    {
        // Inverse of getCellPos: the position goes back into container space and is divided by
        // item size with y negated, then passed through round().
        position = _cellsContainer.transform.InverseTransformPoint(position);
        return new Point(position.x / Catalogue.ITEM_SIZE_X, -position.y / Catalogue.ITEM_SIZE_Y).round();
    }


    /// <summary>
    /// Undoes Awake's resize subscription and resets _level so the setter accepts a new level.
    /// dispose runs this before the base cleanup.
    /// </summary>
    void clear()
    {
        Catalogue.stage.removeResizeListener(updateSize);

        _level = null;

        _cellsContainer.removeAllChildren();

        if (_fieldStroke != null)
        {
            Destroy(_fieldStroke);
        }
    }

    public override void dispose()
    {
        clear();

        base.dispose();
    }
}
