/*
 * Loads one stage's map description, builds the game data from it, and loads the images the map
 * needs. RequestData finds the stage XML for the current battle in one of three places: the shared
 * text pool, a download, or a bundled TextAsset. ParseXML deserializes it into MapContainer, and
 * InitData turns its strings and item arrays into cells, roads and lists exposed through read-only
 * properties. LoadFileComplete then fetches five textures: background, line, title, header and
 * footer. On the remote path each texture callback raises a shared counter, and the caller's
 * callback runs once that counter reaches five.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;
using System.Globalization;

public class MapData
{
    /// <summary>
    /// A pair of endpoint cells; both IsSame overloads ignore direction, so a road from A to B
    /// equals one from B to A.
    /// </summary>
    public class Road
    {
        public Cell[] cells;

        public Road(Cell from, Cell to)
        {
            cells = new Cell[2];
            cells[0] = from;
            cells[1] = to;
        }

        /// <summary>
        /// Each string holds two comma-separated integers, passed to Cell in order, so "3,5" gives
        /// Cell(3, 5). Extra parts are ignored. A missing part throws IndexOutOfRangeException, and
        /// a non-integer part throws FormatException.
        /// </summary>
        public Road(string from, string to)
        {
            cells = new Cell[2];
            string[] posSplit = from.Split(',');
            cells[0] = new Cell(int.Parse(posSplit[0]), int.Parse(posSplit[1]));
            posSplit = to.Split(',');
            cells[1] = new Cell(int.Parse(posSplit[0]), int.Parse(posSplit[1]));
        }

        /// <summary>
        /// Compares each endpoint with Cell.IsSame in both orders, so a road stored as (1,2)-(1,3)
        /// matches a query from (1,3) to (1,2).
        /// </summary>
        public bool IsSame(Cell from, Cell to)
        {
            if ((cells[0].IsSame(from) && cells[1].IsSame(to))
                || (cells[0].IsSame(to) && cells[1].IsSame(from)))
                return true;

            return false;
        }

        /// <summary>
        /// Uses the same direction-free test against the other road's two endpoints; road must not
        /// be null.
        /// </summary>
        public bool IsSame(Road road)
        {
            if ((cells[0].IsSame(road.cells[0]) && cells[1].IsSame(road.cells[1]))
                || (cells[0].IsSame(road.cells[1]) && cells[1].IsSame(road.cells[0])))
                return true;

            return false;
        }
    }

    /// <summary>
    /// Keeps only the cell and count of a CountingFruit item; the item's ID attribute is not
    /// carried over.
    /// </summary>
    public struct CounttingFruit
    {
        public Cell cell;
        public int count;

        public CounttingFruit(int r, int c, int _count)
        {
            cell = new Cell(r, c);
            count = _count;
        }
    }

    /// <summary>
    /// A cell plus the integer read from the item's Contain attribute.
    /// </summary>
    public struct WrappingFruit
    {
        public Cell cell;
        public int cointain;

        public WrappingFruit(int r, int c, int _cointain)
        {
            cell = new Cell(r, c);
            cointain = _cointain;
        }
    }

    /// <summary>
    /// One NusuttoMame entry, with the action string, cell and turn copied unchanged from the XML
    /// attributes.
    /// </summary>
    public class NusuttoMameData
    {
        public string action;
        public Cell cell;
        public int turn;

        public NusuttoMameData(string act, int r, int c, int _turn)
        {
            action = act;
            cell = new Cell(r, c);
            turn = _turn;
        }
    }

    /// <summary>
    /// A road and a turn; the two point strings go through the Road string constructor, so a
    /// malformed point throws during InitData.
    /// </summary>
    public class MamezouData
    {
        public Road road;
        public int turn;

        public MamezouData(string p1, string p2, int _turn)
        {
            road = new Road(p1, p2);
            turn = _turn;
        }
    }

    /// <summary>
    /// Filled by CreateMapTextrure from Resources, the image pool or downloads; null before loading
    /// finishes and again after Dispose.
    /// </summary>
    public Texture2D backgroundImg;
    public Texture2D lineImg;
    public Texture2D tittleImg;
    public Texture2D headerImg;
    public Texture2D footerImg;

    #region PRIVATE_DATA
    /// <summary>
    /// Counts textures delivered on the remote path. LoadFileComplete resets it before each image
    /// load, and CheckFinished compares it with five.
    /// </summary>
    private int m_TextureDownload = 0;
    /// <summary>
    /// Static, so every instance shares these pools; RequestData and LoadImageFromServer look a URL
    /// up here before downloading.
    /// </summary>
    private static PoolTextManager m_PoolText;
    private static PoolManager<Texture2D> m_PoolImage;
    #endregion

    #region PROPERTIES
    public int level
    {
        get;
        private set;
    }

    public string backgroundUrl
    {
        get;
        private set;
    }

    public string lineImageUrl
    {
        get;
        private set;
    }

    public string tittleImageUrl
    {
        get;
        private set;
    }

    public string headerImageUrl
    {
        get;
        private set;
    }

    public string footerImageUrl
    {
        get;
        private set;
    }


    public float tittleOffset
    {
        get;
        private set;
    }

    /// <summary>
    /// Grid size copied from the Row and Column elements; the start, goal and item cells are not
    /// checked against it.
    /// </summary>
    public int iRowCount
    {
        get;
        private set;
    }

    public int iColumnCount
    {
        get;
        private set;
    }

    /// <summary>
    /// Parsed from a "row,column" string by InitData, like goal.
    /// </summary>
    public Cell start
    {
        get;
        private set;
    }

    public Cell goal
    {
        get;
        private set;
    }

    /// <summary>
    /// Two invariant-culture floats from the CellOffset element.
    /// </summary>
    public Vector2 cellOffset
    {
        get;
        private set;
    }

    /// <summary>
    /// Four invariant-culture floats from RectView, passed to MyRect in the order they appear.
    /// </summary>
    public MyRect rectView
    {
        get;
        private set;
    }

    public float cellSize
    {
        get;
        private set;
    }

    /// <summary>
    /// Keyed by the fruit's ID cast to FruitName; if two items share an ID, the later one
    /// overwrites the earlier.
    /// </summary>
    public Dictionary<FruitName, Cell> fruitPos
    {
        get;
        private set;
    }

    /// <summary>
    /// Like the next three lists, this is assigned only when its XML element is present, so it
    /// stays null on a fresh instance whose map lacks it.
    /// </summary>
    public List<WrappingFruit> wrappingFruit
    {
        get;
        private set;
    }

    public List<CounttingFruit> countingFruit
    {
        get;
        private set;
    }

    public List<Cell> mouseFruit
    {
        get;
        private set;
    }

    public List<Cell> invisibleFruit
    {
        get;
        private set;
    }

    /// <summary>
    /// Unlike the four fruit lists above, this and every list after it is created anew on each load
    /// and is empty when the XML has no items.
    /// </summary>
    public List<Cell> CookiePos
    {
        get;
        private set;
    }

    public List<Cell> PowerCookiePos
    {
        get;
        private set;
    }

    /// <summary>
    /// Each entry is a Road between two cells parsed from the item's From and To strings.
    /// </summary>
    public List<Road> blackChoco
    {
        get;
        private set;
    }

    public List<Cell> whiteChoco
    {
        get;
        private set;
    }

    public List<Cell> swapPoint
    {
        get;
        private set;
    }

    public List<MamezouData> mamezou
    {
        get;
        private set;
    }

    public List<NusuttoMameData> nusuttoMame
    {
        get;
        private set;
    }

    public List<Cell> hiddenPoint
    {
        get;
        private set;
    }

    public List<Road> hiddenRoad
    {
        get;
        private set;
    }

    #endregion

    #region PUBLIC_METHOD

    /// <summary>
    /// Creates each static pool only when it is missing, so later instances reuse the pools made by
    /// the first one.
    /// </summary>
    public MapData()
    {
        if (m_PoolText == null) {
            m_PoolText = new PoolTextManager();
        }

        if (m_PoolImage == null) {
            m_PoolImage = new PoolManager<Texture2D>();
        }
    }

    /// <summary>
    /// Disposing any instance also disposes and nulls the shared static pools for every instance;
    /// the next constructor or RequestData recreates them.
    /// </summary>
    public void Dispose()
    {
        if (m_PoolText != null) {
            m_PoolText.Dispose();			
            m_PoolText = null;
        }

        if (m_PoolImage != null) {
            m_PoolImage.Dispose();
            m_PoolImage = null;
        }

        // Clears and nulls every parsed collection; properties read after this return null until
        // RequestData runs again.
        if (fruitPos != null) {
            fruitPos.Clear();
            fruitPos = null;
        }

        if (wrappingFruit != null) {
            wrappingFruit.Clear();
            wrappingFruit = null;
        }

        if (countingFruit != null) {
            countingFruit.Clear();
            countingFruit = null;
        }

        if (mouseFruit != null) {
            mouseFruit.Clear();
            mouseFruit = null;
        }

        if (invisibleFruit != null) {
            invisibleFruit.Clear();
            invisibleFruit = null;
        }

        if (CookiePos != null) {
            CookiePos.Clear();
            CookiePos = null;
        }

        if (PowerCookiePos != null) {
            PowerCookiePos.Clear();
            PowerCookiePos = null;
        }

        if (blackChoco != null) {
            blackChoco.Clear();
            blackChoco = null;
        }

        if (whiteChoco != null) {
            whiteChoco.Clear();
            whiteChoco = null;
        }

        if (swapPoint != null) {
            swapPoint.Clear();
            swapPoint = null;
        }

        if (mamezou != null) {
            mamezou.Clear();
            mamezou = null;
        }

        if (nusuttoMame != null) {
            nusuttoMame.Clear();
            nusuttoMame = null;
        }

        if (hiddenPoint != null) {
            hiddenPoint.Clear();
            hiddenPoint = null;
        }

        if (hiddenRoad != null) {
            hiddenRoad.Clear();
            hiddenRoad = null;
        }

        // Only the references are dropped here; the textures themselves are not destroyed.
        backgroundImg = null;
        lineImg = null;
        tittleImg = null;
        headerImg = null;
        footerImg = null;
    }

    /// <summary>
    /// Loads the stage XML chosen by GameManager.currentBattlePlay, parses it, loads the five
    /// images, then calls finished. With a cached string and cached images, finished runs before
    /// this method returns.
    /// </summary>
    public void RequestData(System.Action finished)
    {
        // Another instance's Dispose may have released the shared pools since this one was made.
        m_PoolText = m_PoolText ?? new PoolTextManager();
        m_PoolImage = m_PoolImage ?? new PoolManager<Texture2D>();
        string url = GameManager.Instance.dataInfoManager.gameConfigData.GetStage(GameManager.Instance.currentBattlePlay).XMLFile;
        // loadXmlLocal chooses between the server and Resources for both the XML and, later, the
        // images.
        if (!GameManager.Instance.loadXmlLocal) {
            string result = m_PoolText.Get(url);
            // A null or empty pooled string counts as a miss, so the text is downloaded with the
            // config's version number.
            if (!string.IsNullOrEmpty(result)) {
                LoadFileComplete(result, finished);
            } else {
                WWWHelper.LoadText(url, GameManager.Instance.dataInfoManager.gameConfigData.GetVersionNum(),
                data => {
                    LoadFileComplete(data, finished);
                },
                null);
            }
        } else {
            string name = "Pacman/" + Utility.GetFileNameWithoutExtension(url);
            // If no TextAsset has this name, the cast gives null and reading text throws.
            TextAsset text = Resources.Load(name) as TextAsset;
            LoadFileComplete(text.text, finished);
        }
    }

    #endregion

    #region PRIVATE_METHOD

    /// <summary>
    /// Parsing must come first because image loading reads the URLs that InitData sets. The counter
    /// is reset next so that a second load on the same instance starts from zero; otherwise a
    /// leftover count of five would fire finished on the first image.
    /// </summary>
    private void LoadFileComplete(string data, System.Action finished)
    {
        ParseXML(data);
        m_TextureDownload = 0;
        CreateMapTextrure(() => {
            if (finished != null) {
                finished();
            }
        });
    }

    /// <summary>
    /// Empty input returns without calling InitData, so the properties keep their earlier values,
    /// yet LoadFileComplete still goes on to load images from those URLs.
    /// </summary>
    private void ParseXML(string s)
    {
        if (string.IsNullOrEmpty(s)) {
            return;
        }

        XmlSerializer serializer = new XmlSerializer(typeof(MapContainer));
        StringReader reader = new StringReader(s);
        XmlTextReader xmlReader = new XmlTextReader(reader);
        // With no resolver, external resources such as DTDs and external entities are not fetched
        // while reading.
        xmlReader.XmlResolver = null;
        // Only whitespace that is significant to the document is reported, so indentation between
        // elements is skipped.
        xmlReader.WhitespaceHandling = WhitespaceHandling.Significant;
        xmlReader.Normalization = true;

        MapContainer mapContainer = serializer.Deserialize(xmlReader) as MapContainer;
        reader.Close();

        serializer = null;
        reader = null;

        InitData(mapContainer);
    }

    /// <summary>
    /// Copies the scalar values, splits the composite strings, and rebuilds the collections from
    /// the item arrays.
    /// </summary>
    private void InitData(MapContainer mapContainer)
    {
        level = mapContainer.Level;
        backgroundUrl = mapContainer.BackgroundImage;
        lineImageUrl = mapContainer.LineImage;
        tittleImageUrl = mapContainer.Tittle;
        headerImageUrl = mapContainer.Header;
        footerImageUrl = mapContainer.Footer;

        tittleOffset = mapContainer.TittleOffset;

        iRowCount = mapContainer.Row;
        iColumnCount = mapContainer.Column;

        cellSize = mapContainer.CellSize;

        // For example, a Start of "0,4" becomes Cell(0, 4); a missing Start element leaves the
        // string null and Split throws.
        string[] posSplit = mapContainer.Start.Split(',');
        start = new Cell(int.Parse(posSplit[0]), int.Parse(posSplit[1]));
        posSplit = mapContainer.Goal.Split(',');
        goal = new Cell(int.Parse(posSplit[0]), int.Parse(posSplit[1]));
        posSplit = mapContainer.CellOffset.Split(',');
        // The numbers use a dot as the decimal separator, whatever the device's culture; a comma
        // cannot be one because commas split the parts.
        cellOffset = new Vector2(float.Parse(posSplit[0], CultureInfo.InvariantCulture), float.Parse(posSplit[1], CultureInfo.InvariantCulture));
        posSplit = mapContainer.RectView.Split(',');
        // RectView must have at least four parts: "0,0,640,960" gives MyRect(0, 0, 640, 960),
        // while fewer parts throw IndexOutOfRangeException.
        rectView = new MyRect(float.Parse(posSplit[0], CultureInfo.InvariantCulture), float.Parse(posSplit[1], CultureInfo.InvariantCulture), 
            float.Parse(posSplit[2], CultureInfo.InvariantCulture), float.Parse(posSplit[3], CultureInfo.InvariantCulture));

        fruitPos = new Dictionary<FruitName, Cell>();
        if (mapContainer.Fruits != null) {
            foreach (FruitContainer fc in mapContainer.Fruits) {
                // The cast does not check the range, so an ID that matches no named FruitName
                // still becomes a key.
                fruitPos[(FruitName)fc.ID] = new Cell(fc.Row, fc.Column);
            }
        }

        // When the element is absent the property is not reassigned, so it keeps whatever list a
        // previous load left.
        if (mapContainer.WrappingFruit != null) {
            wrappingFruit = new List<WrappingFruit>();
            foreach (WrappingFruitContainer wfc in mapContainer.WrappingFruit) {
                wrappingFruit.Add(new WrappingFruit(wfc.Row, wfc.Column, wfc.Contain));
            }
        }
        if (mapContainer.CountingFruit != null) {
            countingFruit = new List<CounttingFruit>();
            foreach (CounttingFruitContainer cfc in mapContainer.CountingFruit) {
                countingFruit.Add(new CounttingFruit(cfc.Row, cfc.Column, cfc.Count));
            }
        }

        if (mapContainer.MouseFruit != null) {
            mouseFruit = new List<Cell>();
            foreach (PointContainer pc in mapContainer.MouseFruit) {
                mouseFruit.Add(new Cell(pc.Row, pc.Column));
            }
        }

        if (mapContainer.InvisibleFruit != null) {
            invisibleFruit = new List<Cell>();
            foreach (PointContainer pc in mapContainer.InvisibleFruit) {
                invisibleFruit.Add(new Cell(pc.Row, pc.Column));
            }
        }

        // Created before the null check, so maps without cookies still expose an empty list.
        CookiePos = new List<Cell>();
        if (mapContainer.cookies != null) {
            foreach (PointContainer pc in mapContainer.cookies) {
                CookiePos.Add(new Cell(pc.Row, pc.Column));
            }
        }
        PowerCookiePos = new List<Cell>();
        if (mapContainer.powerCookies != null) {
            foreach (PointContainer pc in mapContainer.powerCookies) {
                PowerCookiePos.Add(new Cell(pc.Row, pc.Column));
            }
        }

        blackChoco = new List<Road>();
        if (mapContainer.blackChoco != null) {
            foreach (RoadContainer rc in mapContainer.blackChoco) {
                blackChoco.Add(new Road(rc.From, rc.To));
            }
        }

        whiteChoco = new List<Cell>();
        if (mapContainer.whiteChoco != null) {
            foreach (PointContainer pc in mapContainer.whiteChoco) {
                whiteChoco.Add(new Cell(pc.Row, pc.Column));
            }
        }

        swapPoint = new List<Cell>();
        if (mapContainer.swapPointContainer != null) {
            foreach (PointContainer pc in mapContainer.swapPointContainer) {
                swapPoint.Add(new Cell(pc.Row, pc.Column));
            }
        }

        mamezou = new List<MamezouData>();
        if (mapContainer.mamezou != null) {
            // Point1 and Point2 are parsed inside MamezouData; a bad point string aborts the rest
            // of InitData.
            foreach (MamezouContainer mc in mapContainer.mamezou) {
                mamezou.Add(new MamezouData(mc.Point1, mc.Point2, mc.Turn));
            }
        }

        nusuttoMame = new List<NusuttoMameData>();
        if (mapContainer.nusuttoMame != null) {
            foreach (NusuttoMameContainer nmc in mapContainer.nusuttoMame) {
                nusuttoMame.Add(new NusuttoMameData(nmc.Action, nmc.Row, nmc.Column, nmc.Turn));
            }
        }

        hiddenPoint = new List<Cell>();
        if (mapContainer.hiddenPoint != null) {
            foreach (PointContainer pc in mapContainer.hiddenPoint) {
                hiddenPoint.Add(new Cell(pc.Row, pc.Column));
            }
        }

        hiddenRoad = new List<Road>();
        if (mapContainer.hiddenRoad != null) {
            foreach (RoadContainer rc in mapContainer.hiddenRoad) {
                hiddenRoad.Add(new Road(rc.From, rc.To));
            }
        }
    }

    /// <summary>
    /// The local path loads all five textures synchronously and calls finished directly, without
    /// using the counter. A missing asset makes Resources.Load return null, and the texture simply
    /// stays null.
    /// </summary>
    private void CreateMapTextrure(System.Action finished)
    {
        if (!GameManager.Instance.loadXmlLocal) {
            LoadImageFromServer(finished);
        } else {
            string name = "Pacman/" + Utility.GetFileNameWithoutExtension(backgroundUrl);
            backgroundImg = Resources.Load(name) as Texture2D;

            name = "Pacman/" + Utility.GetFileNameWithoutExtension(lineImageUrl);
            lineImg = Resources.Load(name) as Texture2D;

            name = "Pacman/" + Utility.GetFileNameWithoutExtension(tittleImageUrl);
            tittleImg = Resources.Load(name) as Texture2D;

            name = "Pacman/" + Utility.GetFileNameWithoutExtension(headerImageUrl);
            headerImg = Resources.Load(name) as Texture2D;

            name = "Pacman/" + Utility.GetFileNameWithoutExtension(footerImageUrl);
            footerImg = Resources.Load(name) as Texture2D;

            if (finished != null) {
                finished();
            }
        }
    }

    /// <summary>
    /// Starts all five lookups one after another. Cached textures complete at once, while downloads
    /// complete later in any order. finished runs on whichever completion raises the counter to
    /// five, which can happen before this method returns if every texture was cached.
    /// </summary>
    private void LoadImageFromServer(System.Action finished)
    {
        int version = GameManager.Instance.dataInfoManager.gameConfigData.GetVersionNum();
        Texture2D result = m_PoolImage.Get(backgroundUrl);
        // A null from the pool counts as a miss and triggers a download with the config version
        // number.
        if (result != null) {
            LoadBackgroundFinished(result, finished);
        }
        else {
            WWWHelper.LoadTexture(backgroundUrl, version,
            texture => {
                LoadBackgroundFinished(texture, finished);
            },
            null);
        }

        result = m_PoolImage.Get(lineImageUrl);
        if (result != null) {
            LoadLineFinished(result, finished);
        } else {
            WWWHelper.LoadTexture(lineImageUrl, version,
            texture => {
                LoadLineFinished(texture, finished);
            },
            null);
        }

        result = m_PoolImage.Get(tittleImageUrl);
        if (result != null) {
            LoadTittleFinished(result, finished);
        } else {
            WWWHelper.LoadTexture(tittleImageUrl, version,
            texture => {
                LoadTittleFinished(texture, finished);
            },
            null);
        }

        result = m_PoolImage.Get(headerImageUrl);
        if (result != null) {
            LoadHeaderFinished(result, finished);
        } else {
            WWWHelper.LoadTexture(headerImageUrl, version,
            texture => {
                LoadHeaderFinished(texture, finished);
            },
            null);
        }

        result = m_PoolImage.Get(footerImageUrl);
        if (result != null) {
            LoadFooterFinished(result, finished);
        } else {
            WWWHelper.LoadTexture(footerImageUrl, version,
            texture => {
                LoadFooterFinished(texture, finished);
            },
            null);
        }
    }

    /// <summary>
    /// Like the four handlers after it, this stores one texture, counts it and checks for
    /// completion; downloaded textures are not added to the pool here.
    /// </summary>
    private void LoadBackgroundFinished(Texture2D tex, System.Action finished)
    {
        backgroundImg = tex;

        m_TextureDownload++;

        CheckFinished(finished);
    }

    private void LoadLineFinished(Texture2D tex, System.Action finished)
    {
        lineImg = tex;

        m_TextureDownload++;

        CheckFinished(finished);
    }

    private void LoadTittleFinished(Texture2D tex, System.Action finished)
    {
        tittleImg = tex;

        m_TextureDownload++;

        CheckFinished(finished);
    }

    private void LoadHeaderFinished(Texture2D tex, System.Action finished)
    {
        headerImg = tex;

        m_TextureDownload++;

        CheckFinished(finished);
    }

    private void LoadFooterFinished(Texture2D tex, System.Action finished)
    {
        footerImg = tex;

        m_TextureDownload++;

        CheckFinished(finished);
    }

    /// <summary>
    /// Fires finished on every call once the count is at or above five; with one call per texture
    /// and a reset before each load, that means once per load.
    /// </summary>
    private void CheckFinished(System.Action finished)
    {
        if (m_TextureDownload >= 5) {
            if (finished != null) {
                finished();
            }
        }
    }
    #endregion
}

/// <summary>
/// XmlSerializer schema for the stage file. Scalars are child elements, and each list is a wrapper
/// element holding Item children with attributes, for example &lt;Cookies&gt;&lt;Item Row="2"
/// Column="3"/&gt;&lt;/Cookies&gt;. A missing element leaves 0 or null, and a missing wrapper
/// leaves the array null. Floats are read in XML number format, whatever the device's culture.
/// </summary>
[XmlRoot("MapData")]
public class MapContainer
{
    [XmlElement("Level")]
    public int Level;

    [XmlElement("BackgroundImage")]
    public string BackgroundImage;

    [XmlElement("LineImage")]
    public string LineImage;

    [XmlElement("Tittle")]
    public string Tittle;

    [XmlElement("Header")]
    public string Header;

    [XmlElement("Footer")]
    public string Footer;

    [XmlElement("TittleOffset")]
    public float TittleOffset;

    [XmlElement("Row")]
    public int Row;

    [XmlElement("Column")]
    public int Column;

    [XmlElement("Start")]
    public string Start;

    [XmlElement("Goal")]
    public string Goal;

    [XmlElement("CellOffset")]
    public string CellOffset;

    [XmlElement("CellSize")]
    public float CellSize;

    [XmlElement("RectView")]
    public string RectView;

    [XmlArray("Fruits"), XmlArrayItem("Item")]
    public FruitContainer[] Fruits;

    [XmlArray("WrappingFruit"), XmlArrayItem("Item")]
    public WrappingFruitContainer[] WrappingFruit;

    [XmlArray("CountingFruit"), XmlArrayItem("Item")]
    public CounttingFruitContainer[] CountingFruit;

    [XmlArray("MouseFruit"), XmlArrayItem("Item")]
    public PointContainer[] MouseFruit;

    [XmlArray("InvisibleFruit"), XmlArrayItem("Item")]
    public PointContainer[] InvisibleFruit;

    [XmlArray("Cookies"), XmlArrayItem("Item")]
    public PointContainer[] cookies;

    [XmlArray("PowerCookies"), XmlArrayItem("Item")]
    public PointContainer[] powerCookies;

    /// <summary>
    /// The XML names B_Choco and W_Choco map to the black and white chocolate arrays.
    /// </summary>
    [XmlArray("B_Choco"), XmlArrayItem("Item")]
    public RoadContainer[] blackChoco;

    [XmlArray("W_Choco"), XmlArrayItem("Item")]
    public PointContainer[] whiteChoco;

    [XmlArray("SwapPoint"), XmlArrayItem("Item")]
    public PointContainer[] swapPointContainer;

    [XmlArray("HiddenPoint"), XmlArrayItem("Item")]
    public PointContainer[] hiddenPoint;

    [XmlArray("HiddenRoad"), XmlArrayItem("Item")]
    public RoadContainer[] hiddenRoad;

    [XmlArray("Mamezou"), XmlArrayItem("Item")]
    public MamezouContainer[] mamezou;

    [XmlArray("NusuttoMame"), XmlArrayItem("Item")]
    public NusuttoMameContainer[] nusuttoMame;
}

public class NusuttoMameContainer
{
    [XmlAttribute("Turn")]
    public int Turn;

    [XmlAttribute("Action")]
    public string Action;

    [XmlAttribute("Row")]
    public int Row;

    [XmlAttribute("Column")]
    public int Column;
}

/// <summary>
/// Point1 and Point2 are single "row,column" strings rather than separate row and column
/// attributes.
/// </summary>
public class MamezouContainer
{
    [XmlAttribute("Turn")]
    public int Turn;

    [XmlAttribute("Point1")]
    public string Point1;

    [XmlAttribute("Point2")]
    public string Point2;
}

/// <summary>
/// ID is cast to FruitName when InitData fills fruitPos.
/// </summary>
public class FruitContainer
{
    [XmlAttribute("ID")]
    public int ID;

    [XmlAttribute("Row")]
    public int Row;

    [XmlAttribute("Column")]
    public int Column;
}

/// <summary>
/// ID is read from the XML, but InitData does not use it.
/// </summary>
public class CounttingFruitContainer
{
    [XmlAttribute("ID")]
    public int ID;

    [XmlAttribute("Row")]
    public int Row;

    [XmlAttribute("Column")]
    public int Column;

    [XmlAttribute("Count")]
    public int Count;
}

public class PointContainer
{
    [XmlAttribute("Row")]
    public int Row;

    [XmlAttribute("Column")]
    public int Column;
}

public class WrappingFruitContainer
{
    [XmlAttribute("Row")]
    public int Row;

    [XmlAttribute("Column")]
    public int Column;

    [XmlAttribute("Contain")]
    public int Contain;
}

/// <summary>
/// From and To are "row,column" strings, parsed later by the Road string constructor.
/// </summary>
public class RoadContainer
{
    [XmlAttribute("From")]
    public string From;

    [XmlAttribute("To")]
    public string To;
}
