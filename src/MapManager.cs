/*
 * Builds a grid maze board from loaded MapData and answers movement and fruit questions about it.
 * Init asks MapData for its data; when that calls back, it creates the board sprites and collider,
 * then a table of per-cell world positions, then spawns fruits, cookies, chocolate blockers and
 * swap points under one root transform. Every cell-to-world conversion adds how far that root has
 * moved since creation, so positions stay correct when the board is moved. The queries combine
 * MapData's static lists with the live state of spawned objects, such as active flags, barrier
 * flags and a dictionary of barrier jelly. Most members need Init's callback to have run and
 * Dispose not to have run.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class MapManager : MonoBehaviour
{
    public enum PanType
    {
        None, X, Y
    }

    /// <summary>
    /// World position of the line sprite, which has a top-left pivot, so this is the top-left
    /// corner of the grid image and the origin that CreateMapData builds cell positions from.
    /// </summary>
    public Vector2 LineRootPos
    {
        get
        {
            return m_SpriteLine.transform.position;
        }
    }

    public int rowCount
    {
        get
        {
            return m_MapData.iRowCount;
        }
    }

    public int colCount
    {
        get
        {
            return m_MapData.iColumnCount;
        }
    }

    /// <summary>
    /// Transform of the "Map" object; spawned board objects are parented to it, and GetDeltaPos
    /// measures how far it has moved.
    /// </summary>
    public Transform root
    {
        get
        {
            return m_SpriteBackground.transform;
        }
    }

    /// <summary>
    /// Board size in world units: the line texture's pixel size divided by 100, which matches
    /// Sprite.Create's default of 100 pixels per unit. For example, an 800x600 texture gives (8,
    /// 6).
    /// </summary>
    public Vector2 size
    {
        get
        {
            return new Vector2(m_SpriteLine.sprite.texture.width / 100.0f, m_SpriteLine.sprite.texture.height / 100.0f);
        }
    }

    /// <summary>
    /// Allocated in CreateMapData at rows by columns, holding all zeros; this file never writes to
    /// it.
    /// </summary>
    public int[,] mapValue;
    /// <summary>
    /// Maps a cell to the GameObject of the normal, counting (melon) or invisible (banana) fruit
    /// there; wrapping and mouse fruits are not stored here. An inactive object here means the
    /// fruit is gone.
    /// </summary>
    public Dictionary<Cell, GameObject> fruitObjects;
    /// <summary>
    /// Set when a mouse fruit finishes loading; if the map has several, the last one loaded is
    /// kept.
    /// </summary>
    public ActorMouseFruit actorMouseFruit;

    /// <summary>
    /// World positions of each cell taken when the map was built; GetPosByCell adds GetDeltaPos to
    /// them, so they must not be read directly once the root can move.
    /// </summary>
    private Vector3[,] m_PosData;
    private MapData m_MapData;
    private SpriteRenderer m_SpriteBackground;
    private SpriteRenderer m_SpriteLine;
    private BoxCollider2D m_BoxCollider;
    private Vector3 m_InitRootPos;
    /// <summary>
    /// Lazily built, ordered cache behind GetCellOfFruit; only Dispose resets it.
    /// </summary>
    private List<Cell> m_CellOfFruitsCanCalculator;
    /// <summary>
    /// Cells that have a barrier jelly, mapped to the jelly object; a jelly fastened to the mouse
    /// fruit is tracked by its hasBarrier flag instead.
    /// </summary>
    private Dictionary<Cell, GameObject> m_BarrierJellyItemCreated;
    /// <summary>
    /// Holds regular cookies only, so DeleteCookie can find them by cell; power cookies are not
    /// kept.
    /// </summary>
    private Dictionary<Cell, ActorFruit> m_Cookies;

    /// <summary>
    /// The steps inside the callback must run in this order: CreateMap makes the line sprite that
    /// LineRootPos reads, CreateMapData fills the position table, and every later spawn step places
    /// objects through GetPosByCell. If any step throws, finished is never invoked; instead one
    /// heart is given back and the battle is exited.
    /// </summary>
    public void Init(Action finished)
    {
        m_BarrierJellyItemCreated = new Dictionary<Cell, GameObject>();
        fruitObjects = new Dictionary<Cell, GameObject>();
        m_Cookies = new Dictionary<Cell, ActorFruit>();
        m_MapData = new MapData();
        m_MapData.RequestData(() =>
        {
            try
            {
                CreateMap();
                CreateMapData();
                CreateFruits();
                CreateImperfectFruit();
                CreateCookies();
                CreateChoco();
                CreateSwapPoint();
                finished.Invoke();
            }
            catch
            {
                Debug.Log("[***] Error CreateMap");
                GameManager.Instance.dataInfoManager.playerData.AddHeart(1);
                GameManager.Instance.ExitBattle();
            }

        });
    }
    /// <summary>
    /// Editor-only view: a small sphere at each cell centre, larger spheres at the collider's
    /// corners, cubes on hidden points, and a line along each hidden road. It returns early before
    /// the map is built or after Dispose.
    /// </summary>
    void OnDrawGizmos()
    {
        if (m_PosData == null)
        {
            return;
        }
        for (int r = 0; r < m_MapData.iRowCount; r++)
        {
            for (int c = 0; c < m_MapData.iColumnCount; c++)
            {
                Gizmos.DrawSphere(GetPosByCell(r, c), 0.1f);
            }
        }

        if (m_BoxCollider != null)
        {
            Vector3 min = m_BoxCollider.bounds.min;
            Vector3 max = m_BoxCollider.bounds.max;
            Gizmos.DrawSphere(min, 0.2f);
            Gizmos.DrawSphere(max, 0.2f);
        }

        for (int i = 0; i < m_MapData.hiddenPoint.Count; i++)
        {
            Gizmos.DrawCube(GetPosByCell(m_MapData.hiddenPoint[i]), Vector3.one * 0.3f);
        }

        for (int i = 0; i < m_MapData.hiddenRoad.Count; i++)
        {
            Gizmos.DrawLine(GetPosByCell(m_MapData.hiddenRoad[i].cells[0]), GetPosByCell(m_MapData.hiddenRoad[i].cells[1]));
        }
    }

    /// <summary>
    /// Drops references and clears the lookup collections but does not destroy any spawned
    /// GameObject. It calls m_MapData.Dispose without a null check, so Init must have run first.
    /// Once m_PosData is null, GetPosByCell(Cell) returns Vector3.zero.
    /// </summary>
    public void Dispose()
    {
        mapValue = null;
        m_PosData = null;
        m_MapData.Dispose();
        m_MapData = null;
        m_PosData = null;
        m_SpriteBackground = null;
        m_SpriteLine = null;
        m_BoxCollider = null;
        if (fruitObjects != null)
        {
            fruitObjects.Clear();
            fruitObjects = null;
        }
        if (m_CellOfFruitsCanCalculator != null)
        {
            m_CellOfFruitsCanCalculator.Clear();
            m_CellOfFruitsCanCalculator = null;
        }
        if (m_BarrierJellyItemCreated != null)
        {
            m_BarrierJellyItemCreated.Clear();
            m_BarrierJellyItemCreated = null;
        }
        if (m_Cookies != null)
        {
            m_Cookies.Clear();
            m_Cookies = null;
        }
    }

    /// <summary>
    /// Rows run downward, so y is negated. Example with cellSize 0.5: cell (r=2, c=3) sits at (1.5,
    /// -1.0) plus LineRootPos plus cellOffset.
    /// </summary>
    private void CreateMapData()
    {
        m_PosData = new Vector3[m_MapData.iRowCount, m_MapData.iColumnCount];
        mapValue = new int[m_MapData.iRowCount, m_MapData.iColumnCount];
        for (int r = 0; r < m_MapData.iRowCount; r++)
        {
            for (int c = 0; c < m_MapData.iColumnCount; c++)
            {
                Vector2 pos = new Vector2(c * m_MapData.cellSize, -r * m_MapData.cellSize) + LineRootPos + m_MapData.cellOffset;
                m_PosData[r, c] = pos;
            }
        }
    }

    /// <summary>
    /// Makes three objects: a "Map" object with a trigger collider on layer 8 that serves as the
    /// root, a "Line" grid sprite pinned at its top-left to the root's origin, and, only when
    /// IsFixed is false, a centred "Background" sprite under the line.
    /// </summary>
    private void CreateMap()
    {

        GameObject goMap = new GameObject("Map");
        m_SpriteBackground = goMap.AddComponent<SpriteRenderer>();
        m_SpriteBackground.sortingOrder = 0;
        m_SpriteBackground.transform.position = new Vector3(0, 0, 1);
        m_BoxCollider = goMap.AddComponent<BoxCollider2D>();
        m_BoxCollider.isTrigger = true;
        m_SpriteBackground.gameObject.layer = 8;

        goMap = new GameObject("Line");
        m_SpriteLine = goMap.AddComponent<SpriteRenderer>();
        // Pivot (0,1) puts the texture's top-left corner at the line's transform, so the image
        // spreads right and downward, matching the cell layout.
        m_SpriteLine.sprite = Sprite.Create(m_MapData.lineImg, new Rect(0, 0, m_MapData.lineImg.width, m_MapData.lineImg.height), new Vector2(0, 1));
        m_SpriteLine.transform.SetParent(m_SpriteBackground.transform, false);
        m_SpriteLine.transform.localPosition = Vector3.zero;
        m_SpriteLine.sortingOrder = 1;


        if (!IsFixed())
        {
            goMap = new GameObject("Background");
            SpriteRenderer spriteBackground = goMap.AddComponent<SpriteRenderer>();
            spriteBackground.sprite = Sprite.Create(m_MapData.backgroundImg, new Rect(0, 0, m_MapData.backgroundImg.width, m_MapData.backgroundImg.height), new Vector2(0.5f, 0.5f));
            spriteBackground.transform.SetParent(m_SpriteLine.transform, false);
            spriteBackground.sortingOrder = 0;

            // Because the background is centred on its own pivot, moving it half the board right
            // and half down centres it on the line image.
            spriteBackground.transform.localPosition = new Vector3(size.x / 2, -size.y / 2, 0);
        }

        // The collider is 10% larger than the line image. The offset moves its centre right and
        // down to cover the top-left-pivot image with a margin on every side. Example: a 1000x800
        // px image gives a size of (11, 8.8) and an offset of about (5.24, -4.19). That covers x
        // from -0.26 to 10.74 and y from 0.21 to -8.59, around an image spanning 0..10 and 0..-8.
        Vector2 boxSize = new Vector2(m_MapData.lineImg.width, m_MapData.lineImg.height) * 1.1f / 100;
        m_BoxCollider.size = boxSize;
        Vector2 boxOffset = boxSize / 2.1f;
        boxOffset.y *= -1;
        m_BoxCollider.offset = boxOffset;


        // This is the reference that GetDeltaPos subtracts; it must be taken after the root is
        // placed and before any cell position is used.
        m_InitRootPos = m_SpriteBackground.transform.position;
    }

    private void CreateFruits()
    {
        foreach (var each in m_MapData.fruitPos)
        {
            CreateFruit(each.Key, each.Value, null);
        }
    }
    /// <summary>
    /// Picks a prefab path from the fruit name, spawns it under the root at the cell, and tags it
    /// as a normal fruit. The object is stored in fruitObjects, replacing any earlier entry for
    /// that cell. Once set up, the actor is passed to complete.
    /// </summary>
    public void CreateFruit(FruitName fruitName, Cell pos, Action<ActorFruit> complete = null)
    {
        string fruitPath = "";
        switch (fruitName)
        {
            case FruitName.Strawberry:
                fruitPath = "Prefabs/Fruits/Strawberry";
                break;
            case FruitName.Banana:
                fruitPath = "Prefabs/Fruits/Banana";
                break;
            case FruitName.Melon:
                fruitPath = "Prefabs/Fruits/Melon";
                break;
            case FruitName.Cherry:
                fruitPath = "Prefabs/Fruits/Cherry";
                break;
            case FruitName.Gift:
                fruitPath = "Prefabs/Fruits/Gift";
                break;
            case FruitName.Mouse:
                fruitPath = "Prefabs/Fruits/Mouse";
                break;
            case FruitName.Orange:
                fruitPath = "Prefabs/Fruits/Orange";
                break;
        }
        LoaderHelper.CreateObject(fruitPath, (go) =>
        {
            go.transform.SetParent(root, false);
            go.transform.position = GetPosByCell(pos);
            go.tag = "Fruits";
            ActorFruit actor = go.AddComponent<ActorFruit>();
            actor.fruitSpecial = FruitSpecial.Normal;
            actor.fruitName = fruitName;
            fruitObjects[pos] = go;
            if (complete != null)
            {
                complete.Invoke(actor);
            }
        });
    }

    /// <summary>
    /// Spawns regular cookies, recorded in m_Cookies, and power cookies, which are not recorded.
    /// Then it places the goal marker at the goal cell.
    /// </summary>
    private void CreateCookies()
    {
        foreach (var item in m_MapData.CookiePos)
        {
            LoaderHelper.CreateObject("Prefabs/Fruits/Cookie", (go) =>
            {
                go.transform.SetParent(root, false);
                go.transform.position = GetPosByCell(item);
                go.tag = "Fruits";
                ActorFruit actor = go.AddComponent<ActorFruit>();
                actor.fruitName = FruitName.Cookie;
                actor.cell = item;
                m_Cookies[item] = actor;
            });
        }

        foreach (var item in m_MapData.PowerCookiePos)
        {
            LoaderHelper.CreateObject("Prefabs/Fruits/PowerCookie", (go) =>
            {
                go.transform.SetParent(root, false);
                go.transform.position = GetPosByCell(item);
                go.tag = "Fruits";
                ActorFruit actor = go.AddComponent<ActorFruit>();
                actor.fruitName = FruitName.PowerCookie;
                actor.cell = item;
            });
        }

        LoaderHelper.CreateObject("Prefabs/Goal", (result) =>
        {
            result.transform.SetParent(root, false);
            result.transform.position = GetGoalWorldPos();
        });
    }

    /// <summary>
    /// White chocolate sits on a cell, while black chocolate sits on a road between two cells.
    /// </summary>
    private void CreateChoco()
    {
        for (int i = 0; i < m_MapData.whiteChoco.Count; i++)
        {
            // The cell is copied into a variable scoped to each iteration, so each load callback
            // sees its own cell. Reading whiteChoco[i] inside the lambda would use the loop
            // counter's final value.
            Cell cell = m_MapData.whiteChoco[i];
            LoaderHelper.CreateObject("Prefabs/W_Choco", (go) =>
            {
                go.transform.SetParent(root, false);
                go.GetComponent<WhiteChoco>().SetPos(cell, GetPosByCell(cell));
            }
            );
        }

        for (int i = 0; i < m_MapData.blackChoco.Count; i++)
        {
            CreateBlackChoCo(m_MapData.blackChoco[i]);
        }
    }

    private void CreateSwapPoint()
    {
        foreach (var item in m_MapData.swapPoint)
        {
            LoaderHelper.CreateObject("Prefabs/SwapPoint", (go) =>
            {
                go.transform.SetParent(root, false);
                go.transform.position = GetPosByCell(item);
            });
        }
    }

    /// <summary>
    /// Each special-fruit list is optional and skipped when null. Melon and banana go into
    /// fruitObjects. Wrapping gifts do not, and later code finds them with FindObjectsOfType. The
    /// mouse fruit is reachable only through actorMouseFruit.
    /// </summary>
    private void CreateImperfectFruit()
    {
        if (m_MapData.wrappingFruit != null)
            foreach (var item in m_MapData.wrappingFruit)
            {
                CreateWrappingFruit(item);
            }

        if (m_MapData.countingFruit != null)
            foreach (var item in m_MapData.countingFruit)
            {
                CreateCounttingFruit(item.cell, item.count);
            }

        if (m_MapData.mouseFruit != null)
            foreach (var item in m_MapData.mouseFruit)
            {
                CreateMouseFruit(item);
            }

        if (m_MapData.invisibleFruit != null)
            foreach (var item in m_MapData.invisibleFruit)
            {
                CreateInvisibleFruit(item);
            }
    }

    private void CreateWrappingFruit(MapData.WrappingFruit wrappingFruit)
    {
        string fruitPath = "Prefabs/Fruits/Gift";
        LoaderHelper.CreateObject(fruitPath, (go) =>
        {
            go.transform.SetParent(root, false);
            go.transform.position = GetPosByCell(wrappingFruit.cell);
            go.tag = "Fruits";
            ActorWrappingFruit actor = go.AddComponent<ActorWrappingFruit>();
            actor.fruitSpecial = FruitSpecial.Wrapping;
            actor.fruitName = FruitName.Gift;
            actor.SetContainID(wrappingFruit.cointain);
            actor.cell = wrappingFruit.cell;
        });
    }

    private void CreateCounttingFruit(Cell pos, int count)
    {
        string fruitPath = "Prefabs/Fruits/Melon";
        LoaderHelper.CreateObject(fruitPath, (go) =>
        {
            go.transform.SetParent(root, false);
            go.transform.position = GetPosByCell(pos);
            go.tag = "Fruits";
            ActorCounttingFruit actor = go.AddComponent<ActorCounttingFruit>();
            actor.fruitSpecial = FruitSpecial.Countting;
            actor.SetCount(count);
            actor.fruitName = FruitName.Melon;
            fruitObjects[pos] = go;
            actor.cell = pos;
        });
    }

    /// <summary>
    /// The mouse fruit is driven by an EntityMouseFruit that starts at the cell and travels from
    /// there. The entity and actor are linked both ways so later code can read the entity's
    /// lastCell through actorMouseFruit.
    /// </summary>
    private void CreateMouseFruit(Cell pos)
    {
        string fruitPath = "Prefabs/Fruits/Mouse";
        LoaderHelper.CreateObject(fruitPath, (go) =>
        {
            go.transform.SetParent(root, false);
            go.tag = "MouseFruit";

            EntityMouseFruit entity = new EntityMouseFruit(CharacterType.MouseFruit);
            entity.GameObject = go;
            entity.SetPos(GetPosByCell(pos));
            entity.Travel(pos);
            ActorMouseFruit actor = go.AddComponent<ActorMouseFruit>();
            actor.SetEntity(entity);
            actor.fruitName = FruitName.Mouse;
            entity.actor = actor;
            entity.Transform = go.transform;
            actorMouseFruit = actor;
        });
    }

    private void CreateInvisibleFruit(Cell pos)
    {
        string fruitPath = "Prefabs/Fruits/Banana";
        LoaderHelper.CreateObject(fruitPath, (go) =>
        {
            go.transform.SetParent(root, false);
            go.transform.position = GetPosByCell(pos);
            go.tag = "Fruits";
            ActorInvisibleFruit actor = go.AddComponent<ActorInvisibleFruit>();
            actor.fruitSpecial = FruitSpecial.Invisible;
            actor.fruitName = FruitName.Banana;
            fruitObjects[pos] = go;
            actor.cell = pos;
        });
    }

    private void CreateBlackChoCo(MapData.Road road)
    {
        LoaderHelper.CreateObject("Prefabs/B_Choco", (go) =>
        {
            go.transform.SetParent(root, false);
            go.GetComponent<BlackChoco>().SetPos(road, GetWorldPosBlackChoCo(road));
        });
    }

    /// <summary>
    /// The road is added to the map data first, so IsCellCanMove blocks it at once, even before the
    /// prefab finishes loading.
    /// </summary>
    public void CreateDynamicBlackChoco(MapData.Road road)
    {
        m_MapData.blackChoco.Add(road);
        CreateBlackChoCo(road);

    }

    /// <summary>
    /// The result is measured from the board's top-left at the origin, with y going downward. Root
    /// position and GetDeltaPos are not added. It stays just inside the edges: 0.01 on x and 0.1 on
    /// y.
    /// </summary>
    public Vector3 GetRandomPosInMap()
    {
        Vector3 pos = Vector3.zero;
        pos.x = UnityEngine.Random.Range(0.01f, size.x - 0.01f);
        pos.y = UnityEngine.Random.Range(-size.y + 0.1f, -0.1f);
        return pos;
    }

    /// <summary>
    /// Checks the four neighbours in order up, down, left, right. It returns a road for each one
    /// that is inside the grid and passes IsCellCanMove, and an empty list when none do.
    /// </summary>
    public List<MapData.Road> GetRoadMamezouCanMove(Cell cell)
    {
        List<MapData.Road> roads = new List<MapData.Road>();
        Cell nextCell = new Cell(cell.r - 1, cell.c);
        if (IsInMap(nextCell.r, nextCell.c) && IsCellCanMove(cell, nextCell))
        {
            roads.Add(new MapData.Road(cell, nextCell));
        }

        nextCell = new Cell(cell.r + 1, cell.c);
        if (IsInMap(nextCell.r, nextCell.c) && IsCellCanMove(cell, nextCell))
        {
            roads.Add(new MapData.Road(cell, nextCell));
        }

        nextCell = new Cell(cell.r, cell.c - 1);
        if (IsInMap(nextCell.r, nextCell.c) && IsCellCanMove(cell, nextCell))
        {
            roads.Add(new MapData.Road(cell, nextCell));
        }

        nextCell = new Cell(cell.r, cell.c + 1);
        if (IsInMap(nextCell.r, nextCell.c) && IsCellCanMove(cell, nextCell))
        {
            roads.Add(new MapData.Road(cell, nextCell));
        }
        return roads;
    }

    public Vector3 GetWorldPosTopLeft()
    {
        return GetPosByCell(new Cell(0, 0));
    }

    public Vector3 GetWorldPosTopRight()
    {
        return GetPosByCell(new Cell(0, colCount - 1));
    }

    public Vector3 GetWorldPosBottomRight()
    {
        return GetPosByCell(new Cell(rowCount - 1, colCount - 1));
    }

    public Vector3 GetWorldPosBottomLeft()
    {
        return GetPosByCell(new Cell(rowCount - 1, 0));
    }

    /// <summary>
    /// Unlike IsCellCanMove, this checks only the grid bounds, hidden points and hidden roads;
    /// chocolate blockers do not count.
    /// </summary>
    public bool HasRoad(Cell from, Cell to)
    {
        if (!IsInMap(to.r, to.c))
        {
            return false;
        }

        foreach (var item in m_MapData.hiddenPoint)
        {
            if (item.IsSame(to))
            {
                return false;
            }
        }

        foreach (var item in m_MapData.hiddenRoad)
        {
            if (item.IsSame(from, to))
            {
                return false;
            }
        }

        return true;
    }

    public MapData GetMapData()
    {
        return m_MapData;
    }

    public List<MapData.MamezouData> GetMamezou()
    {
        return m_MapData.mamezou;
    }

    public List<MapData.NusuttoMameData> GetNusuttoMame()
    {
        return m_MapData.nusuttoMame;
    }

    /// <summary>
    /// A board is fixed when both the right and the top of rectView are negative; for such a board,
    /// CreateMap adds no background sprite.
    /// </summary>
    public bool IsFixed()
    {
        if (m_MapData.rectView.right < 0 && m_MapData.rectView.top < 0)
        {
            return true;
        }
        return false;
    }

    public MyRect GetRectView()
    {
        return m_MapData.rectView;
    }

    public Cell GetPacmanPos()
    {
        return m_MapData.start;
    }

    public Texture2D GetBackgroundImage()
    {
        return m_MapData.backgroundImg;
    }

    /// <summary>
    /// Each fruitPos entry counts once. Each special-fruit list adds exactly one when it is
    /// non-null, whatever its length, even when it is empty.
    /// </summary>
    public int GetAllFruit()
    {
        int count = 0;
        if (m_MapData.fruitPos != null)
            count += m_MapData.fruitPos.Count;
        if (m_MapData.countingFruit != null)
            count += 1; // duy nhất 1 quả melon
        if (m_MapData.invisibleFruit != null)
            count += 1; // duy nhất 1 quả banana
        if (m_MapData.mouseFruit != null)
            count += 1; // duy nhất 1 quả mouse
        if (m_MapData.wrappingFruit != null)
            count += 1; // duy nhất 1 quả gift

        return count;
    }

    /// <summary>
    /// Keyed by fruit name, so when two fruits share a name the later one overwrites the earlier
    /// cell. A fruit whose object is inactive is skipped. A fruit with no object yet still counts,
    /// because TryGetValue leaves go null.
    /// </summary>
    public Dictionary<FruitName, Cell> GetFruits()
    {
        Dictionary<FruitName, Cell> lstFruits = new Dictionary<FruitName, Cell>();
        if (m_MapData.fruitPos != null)
        {
            foreach (KeyValuePair<FruitName, Cell> item in m_MapData.fruitPos)
            {
                GameObject go;
                fruitObjects.TryGetValue(item.Value, out go);
                if (go != null && !go.activeInHierarchy)
                    continue;
                lstFruits[item.Key] = item.Value;
            }
        }

        if (m_MapData.countingFruit != null)
        {
            foreach (var item in m_MapData.countingFruit)
            {

                GameObject goFruit;
                fruitObjects.TryGetValue(item.cell, out goFruit);

                if (goFruit != null && !goFruit.activeInHierarchy)
                    continue;
                lstFruits[FruitName.Melon] = item.cell;
            }
        }

        if (m_MapData.invisibleFruit != null)
        {
            foreach (var item in m_MapData.invisibleFruit)
            {
                GameObject goFruit;
                fruitObjects.TryGetValue(item, out goFruit);

                if (goFruit != null && !goFruit.activeInHierarchy)
                    continue;
                lstFruits[FruitName.Banana] = item;
            }
        }

        // The mouse counts at the entity's current cell, unless a barrier jelly covers it.
        if ((actorMouseFruit != null && !actorMouseFruit.hasBarrier))
            lstFruits[FruitName.Mouse] = actorMouseFruit.GetEntity().lastCell;

        // Wrapping fruits are listed without any active or barrier check. A contained ID of -1
        // reports the cell as GiftGhost; any other value reports it as GiftFruit.
        if (m_MapData.wrappingFruit != null)
            foreach (var item in m_MapData.wrappingFruit)
            {
                if (item.cointain != -1)
                    lstFruits[FruitName.GiftFruit] = item.cell;
                else
                    lstFruits[FruitName.GiftGhost] = item.cell;

            }

        return lstFruits;
    }

    /// <summary>
    /// Returns the cells of fruits still on the board and not under a barrier jelly. The normal,
    /// melon and banana lists use the same active check as GetFruits, plus
    /// IsCellContantBarrierJelly.
    /// </summary>
    public List<Cell> GetFruitsNoBarrierJellyItem()
    {
        List<Cell> lstFruits = new List<Cell>();

        if (m_MapData.fruitPos != null)
        {
            foreach (KeyValuePair<FruitName, Cell> item in m_MapData.fruitPos)
            {
                if (IsCellContantBarrierJelly(item.Value))
                    continue;

                GameObject go;
                fruitObjects.TryGetValue(item.Value, out go);
                if (go != null && !go.activeInHierarchy)
                    continue;



                lstFruits.Add(item.Value);
            }
        }

        if (m_MapData.countingFruit != null)
        {
            foreach (var item in m_MapData.countingFruit)
            {
                if (IsCellContantBarrierJelly(item.cell))
                    continue;
                GameObject goFruit;
                fruitObjects.TryGetValue(item.cell, out goFruit);

                if (goFruit != null && !goFruit.activeInHierarchy)
                    continue;
                lstFruits.Add(item.cell);
            }
        }

        if (m_MapData.invisibleFruit != null)
        {
            foreach (var item in m_MapData.invisibleFruit)
            {

                if (IsCellContantBarrierJelly(item))
                    continue;
                GameObject goFruit;
                fruitObjects.TryGetValue(item, out goFruit);

                if (goFruit != null && !goFruit.activeInHierarchy)
                    continue;
                lstFruits.Add(item);
            }
        }

        if ((actorMouseFruit != null && !actorMouseFruit.hasBarrier))
            lstFruits.Add(actorMouseFruit.GetEntity().lastCell);


        // FindObjectsOfType returns only active objects, so wrapping fruits that were removed by
        // deactivation are left out as well.
        ActorWrappingFruit[] objs = FindObjectsOfType<ActorWrappingFruit>();
        if (objs != null && objs.Length > 0)
            for (int i = 0; i < objs.Length; i++)
            {
                if (!objs[i].hasBarrier)
                    lstFruits.Add(objs[i].cell);
            }

        return lstFruits;
    }

    /// <summary>
    /// Midpoint of the road's two cells. With cellSize 0.5, the road (0,0)-(0,1) sits 0.25 to the
    /// right of cell (0,0).
    /// </summary>
    public Vector3 GetWorldPosBlackChoCo(MapData.Road blackChoco)
    {
        Vector3 first = GetPosByCell(blackChoco.cells[0]);
        Vector3 second = GetPosByCell(blackChoco.cells[1]);
        return (first + second) / 2;
    }

    public Vector2 GetStartWorldPos()
    {
        return GetPosByCell(m_MapData.start);
    }

    public Vector2 GetGoalWorldPos()
    {
        return GetPosByCell(m_MapData.goal);
    }

    /// <summary>
    /// Returns Vector3.zero before CreateMapData or after Dispose. The int overload below has no
    /// such guard and needs m_PosData to exist.
    /// </summary>
    public Vector3 GetPosByCell(Cell cell)
    {
        if (m_PosData == null)
        {
            return Vector3.zero;
        }
        return m_PosData[cell.r, cell.c] + GetDeltaPos();
    }

    public Vector3 GetPosByCell(int r, int c)
    {
        return m_PosData[r, c] + GetDeltaPos();
    }

    /// <summary>
    /// Compares the point with every cell, so the cost is rows times columns. The strict less-than
    /// keeps the first cell in row-major order on ties, and the result stays (0,0) when the grid is
    /// empty.
    /// </summary>
    public Cell GetCellNearest(Vector2 worldPos)
    {
        Cell result = new Cell(0, 0);
        float minDistance = float.MaxValue;
        for (int r = 0; r < m_MapData.iRowCount; r++)
        {
            for (int c = 0; c < m_MapData.iColumnCount; c++)
            {
                float distance = Vector2.Distance(worldPos, GetPosByCell(r, c));
                if (distance < minDistance)
                {
                    minDistance = distance;
                    result = new Cell(r, c);
                }
            }
        }
        return result;
    }

    public Cell GetStart()
    {
        return m_MapData.start;
    }

    public Cell GetGoal()
    {
        return m_MapData.goal;
    }

    /// <summary>
    /// The list is built on the first call in this order: fruitPos, counting fruit, mouse fruit
    /// cells, invisible fruit; wrapping fruits are left out. It is not rebuilt later, so changes to
    /// the map data after the first call are not seen. An index past the end throws.
    /// </summary>
    public Cell GetCellOfFruit(int index)
    {
        if (m_CellOfFruitsCanCalculator == null)
        {
            m_CellOfFruitsCanCalculator = new List<Cell>();
            foreach (var item in m_MapData.fruitPos)
            {
                m_CellOfFruitsCanCalculator.Add(item.Value);
            }
            if (m_MapData.countingFruit != null)
                foreach (var item in m_MapData.countingFruit)
                {
                    m_CellOfFruitsCanCalculator.Add(item.cell);
                }
            if (m_MapData.mouseFruit != null)
                m_CellOfFruitsCanCalculator.AddRange(m_MapData.mouseFruit);
            if (m_MapData.invisibleFruit != null)
                m_CellOfFruitsCanCalculator.AddRange(m_MapData.invisibleFruit);
        }
        return m_CellOfFruitsCanCalculator[index];
    }

    /// <summary>
    /// How far the root has moved since CreateMap. Adding it to the stored cell positions keeps
    /// them in line with a moved board.
    /// </summary>
    public Vector3 GetDeltaPos()
    {
        return root.position - m_InitRootPos;
    }

    /// <summary>
    /// A ghost may step only into a cell that no active ghost occupies and no barrier jelly covers,
    /// along a road IsCellCanMove allows.
    /// </summary>
    public bool IsCellGhostCanMove(Cell fromCell, Cell nextCell)
    {
        if (IsCellContantGhost(nextCell) || !IsCellCanMove(fromCell, nextCell) || IsCellContantBarrierJelly(nextCell))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Reads swapPoint entries 0 and 1 as one linked pair. Standing on either end sets nextCell to
    /// the other end and returns true; with no swap points it returns false at once.
    /// </summary>
    public bool IsTeleportCell(Cell cell, ref Cell nextCell)
    {
        if (m_MapData.swapPoint.Count == 0)
            return false;
        if (m_MapData.swapPoint[0].IsSame(cell))
        {
            nextCell = m_MapData.swapPoint[1];
            return true;
        }
        if (m_MapData.swapPoint[1].IsSame(cell))
        {
            nextCell = m_MapData.swapPoint[0];
            return true;
        }
        return false;
    }

    /// <summary>
    /// White chocolate and hidden points block entering a cell. Black chocolate and hidden roads
    /// block the specific road between the two cells. Grid bounds are not checked here; callers
    /// such as GetRoadMamezouCanMove check IsInMap first.
    /// </summary>
    public bool IsCellCanMove(Cell cellFrom, Cell cellTo)
    {
        foreach (var item in m_MapData.whiteChoco)
        {
            if (item.IsSame(cellTo))
            {
                return false;
            }
        }

        foreach (var item in m_MapData.blackChoco)
        {

            if (item.IsSame(cellFrom, cellTo))
            {
                return false;
            }
        }

        foreach (var item in m_MapData.hiddenPoint)
        {
            if (item.IsSame(cellTo))
            {
                return false;
            }
        }

        foreach (var item in m_MapData.hiddenRoad)
        {
            if (item.IsSame(cellFrom, cellTo))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Only ghosts whose object is active count. IsGoalHasGhost below leaves out that activity
    /// check.
    /// </summary>
    public bool IsCellContantGhost(Cell cell)
    {
        foreach (EntityGhost item in GameManager.Instance.battleManager.enemyManager.ghosts)
        {
            if (item.lastCell.IsSame(cell) && item.actor.gameObject.activeInHierarchy)
            {
                return true;
            }
        }
        return false;
    }

    public bool IsGoalHasGhost()
    {
        foreach (EntityGhost item in GameManager.Instance.battleManager.enemyManager.ghosts)
        {
            if (item.lastCell.IsSame(GetGoal()))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Scans by IsSame rather than a key lookup. An entry counts only while its object is non-null,
    /// and Unity's overloaded null check makes a destroyed jelly stop counting.
    /// </summary>
    public bool IsCellContantBarrierJelly(Cell cell)
    {
        foreach (var each in m_BarrierJellyItemCreated)
        {
            if (cell.IsSame(each.Key) && each.Value != null)
                return true;
        }

        return false;
    }

    /// <summary>
    /// True as soon as one fruit is still collectable: an active object in fruitObjects not under
    /// jelly, the active mouse fruit without a barrier, or any wrapping fruit without a barrier.
    /// </summary>
    public bool HasFruitNoBarrierJelly()
    {
        foreach (var each in fruitObjects)
        {
            if (each.Value.activeInHierarchy && !IsCellContantBarrierJelly(each.Key))
                return true;
        }

        if (actorMouseFruit != null && !actorMouseFruit.hasBarrier && actorMouseFruit.gameObject.activeInHierarchy)
            return true;


        ActorWrappingFruit[] objs = FindObjectsOfType<ActorWrappingFruit>();
        if (objs != null && objs.Length > 0)
            for (int i = 0; i < objs.Length; i++)
            {
                if (!objs[i].hasBarrier)
                    return true;
            }

        return false;

    }

    /// <summary>
    /// An inactive fruit object at the cell returns false first, overriding the map data lists.
    /// Otherwise map data entries count whether or not their object has loaded. Wrapping fruits
    /// count even when they have a barrier.
    /// </summary>
    public bool IsCellContantFruit(Cell cell)
    {
        foreach (var each in fruitObjects)
        {
            if (cell.IsSame(each.Key) && !each.Value.activeInHierarchy)
                return false;
        }
        foreach (var item in m_MapData.fruitPos)
        {
            if (item.Value.IsSame(cell))
            {
                return true;
            }
        }
        if (m_MapData.countingFruit != null)
            foreach (var item in m_MapData.countingFruit)
            {
                if (item.cell.IsSame(cell))
                {
                    return true;
                }
            }
        if (m_MapData.invisibleFruit != null)
            foreach (var item in m_MapData.invisibleFruit)
            {
                if (item.IsSame(cell))
                {
                    return true;
                }
            }
        if ((actorMouseFruit != null && !actorMouseFruit.hasBarrier && actorMouseFruit.gameObject.activeInHierarchy
            && actorMouseFruit.GetEntity().lastCell.IsSame(cell)))

            return true;


        ActorWrappingFruit[] objs = FindObjectsOfType<ActorWrappingFruit>();
        if (objs != null && objs.Length > 0)
            for (int i = 0; i < objs.Length; i++)
            {
                if (objs[i].cell.IsSame(cell))
                    return true;
            }

        return false;
    }

    public bool IsCellContantPacman(Cell cell)
    {
        if (GameManager.Instance.playerManager.pacman.lastCell.IsSame(cell))
        {
            return true;
        }
        return false;
    }

    public bool IsInMap(int r, int c)
    {
        if (r >= 0 && c >= 0 && r < m_MapData.iRowCount && c < m_MapData.iColumnCount)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only BarrierJelly is handled; any other item returns false.
    /// </summary>
    public bool CreateItem(BattleItem item, Cell cell)
    {
        switch (item)
        {
            case BattleItem.BarrierJelly:
                return CreateBarrierJelly(cell);
        }
        return false;
    }

    /// <summary>
    /// Refuses a cell that has no fruit, and also a cell that already has an entry, even one whose
    /// jelly object was destroyed. It returns true straight away, before the prefab callback has
    /// set any barrier state.
    /// </summary>
    bool CreateBarrierJelly(Cell cell)
    {
        if (!IsCellContantFruit(cell))
            return false;

        foreach (var each in m_BarrierJellyItemCreated)
        {
            if (each.Key.IsSame(cell))
                return false;
        }
        string path = "Prefabs/Items/Item_BarrierJelly";
        LoaderHelper.CreateObject(path, (go) =>
        {
            go.transform.SetParent(this.root, false);
            go.tag = "Item";
            go.transform.position = GetPosByCell(cell);
            go.AddComponent<ActorItemBarrierJelly>();
            bool barrierMouseFruit = false;
            // On the mouse fruit's cell, the jelly is parented to the mouse so it moves with it,
            // and the barrier is tracked by hasBarrier instead of the dictionary.
            if (actorMouseFruit != null && actorMouseFruit.gameObject.activeInHierarchy && !actorMouseFruit.hasBarrier
                && actorMouseFruit.GetEntity().lastCell.IsSame(cell))
            {
                go.transform.SetParent(actorMouseFruit.transform, false);
                go.transform.localPosition = Vector3.zero;
                actorMouseFruit.hasBarrier = true;
                barrierMouseFruit = true;
            }

            // Every wrapping fruit on this cell gets the barrier flag.
            ActorWrappingFruit[] objs = FindObjectsOfType<ActorWrappingFruit>();
            if (objs != null && objs.Length > 0)
                for (int i = 0; i < objs.Length; i++)
                {
                    if (objs[i].cell.IsSame(cell))
                    {
                        objs[i].hasBarrier = true;
                    }
                }

            if (!barrierMouseFruit)
                m_BarrierJellyItemCreated[cell] = go;
        });
        return true;
    }

    /// <summary>
    /// Deactivates the first active cookie found at the cell and returns its actor, or null when
    /// there is none. The entry stays in m_Cookies.
    /// </summary>
    public ActorFruit DeleteCookie(Cell cell)
    {
        foreach (var item in m_Cookies)
        {
            if (item.Key.IsSame(cell) && item.Value.gameObject.activeInHierarchy)
            {
                item.Value.gameObject.SetActive(false);
                return item.Value;
            }
        }

        return null;
    }

    /// <summary>
    /// Spawns a regular cookie at the cell and replaces any m_Cookies entry under that key, so
    /// DeleteCookie finds the new cookie. Unlike CreateCookies, it does not set actor.cell.
    /// </summary>
    public void CreateCookie(Cell cell)
    {
        LoaderHelper.CreateObject("Prefabs/Fruits/Cookie", (go) =>
        {
            go.transform.SetParent(root, false);
            go.transform.position = GetPosByCell(cell);
            go.tag = "Fruits";
            ActorFruit actor = go.AddComponent<ActorFruit>();
            actor.fruitName = FruitName.Cookie;
            m_Cookies[cell] = actor;
        });
    }

}
