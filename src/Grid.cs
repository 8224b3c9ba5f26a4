/*
 * Runs a match-three tile board: it builds a Columns by Rows array of tile objects, reads mouse
 * presses, drags and clicks to swap neighbouring tiles, and clears runs of three or more with the
 * same background. Each Update first resolves finished swaps, then destroys dead tiles, drops the
 * survivors and refills the gaps, and only then scans for new runs. Fours and fives earn special
 * tiles that are placed in a later refill, and a hint arrow appears after the board has been idle
 * for a while. Start must run before SetGridMode and Activate, and nothing updates until Activate
 * has set initialized. Crushing mode skips matching and turns each clicked tile into a one-tile
 * Match instead.
 */
using System.Collections.Generic;
using UnityEngine;

public class Grid : MonoBehaviour
{
    public int Rows;
    public int Columns;
    /// <summary>
    /// Copied into the static sMinDropHeight in Start, so that value is readable without a Grid
    /// reference.
    /// </summary>
    public int MinDropHeight;
    public GameObject baseTile;
    public GameObject matchedParticleEffect;
    /// <summary>
    /// Number of background kinds; Random.Range(0, TileTypes) yields backgrounds 0 to TileTypes -
    /// 1, so 5 gives 0 to 4.
    /// </summary>
    public int TileTypes;
    public GameObject MyScene;
    public GameObject hint;

    /// <summary>
    /// Static, so every Grid shares these two values, and whichever Grid ran Start last sets them.
    /// </summary>
    public static int sMinDropHeight = 0;
    public static int sTileTypes = 5;

    /// <summary>
    /// Count of special tiles owed by four- and five-tile runs; GetMatches raises them and
    /// GetNewTiles uses them up when it places MatchedFour and MatchedFive tiles.
    /// </summary>
    private int fourInARows;
    private int fiveInARows;
    private SceneMatch MySceneCode;
    private GridMode MyGridMode;

    /// <summary>
    /// Filled by GetMatches and by Crushing clicks; this class only ever appends to it and never
    /// clears it.
    /// </summary>
    public List<Match> Matches;

    /// <summary>
    /// Tile under the current press; it is the first tile of any swap.
    /// </summary>
    private IntPair selectedTile = new IntPair();
    /// <summary>
    /// Swap partner, set by a drag or by a second click; it keeps its old value between gestures.
    /// </summary>
    private IntPair targetTile = new IntPair();
    /// <summary>
    /// Tile chosen by the first click in click-to-swap mode, marked by ClickedIndicator.
    /// </summary>
    private IntPair clickedTile = new IntPair();

    private int questions;

    private bool somethingsBeenSelected;
    private Vector3 mouseClickedPosition;
    /// <summary>
    /// Set when the whole board is wiped for having no moves; GetNewTiles reads and clears it to
    /// reshuffle the fresh board.
    /// </summary>
    private bool allTilesRemoved;
    private bool allIsStill;

    /// <summary>
    /// Marker for the clicked tile; it is parked at (1000, 1000), far off the board, to hide it.
    /// </summary>
    private Transform ClickedIndicator;
    private bool clickModeActivated;
    private bool initialized;
    /// <summary>
    /// Becomes true on the first frame with no Dropping tile after Activate and is never checked
    /// again.
    /// </summary>
    private bool firstTilesHaveLanded;
    /// <summary>
    /// Set by Kill; it stops all Update work for good.
    /// </summary>
    private bool killed;

    public bool PlayerCanControl { get; set; }
    public bool NoMatchesLeft { get; set; }
    public bool AllIsStill { get { return allIsStill; } }
    public bool FirstTilesHaveLanded { get { return firstTilesHaveLanded; } }
    public enum GridMode { Matching, Crushing, WordSearch }

    /// <summary>
    /// Swaps in progress; each entry holds the two grid cells, which stay fixed while the tiles
    /// slide there and back.
    /// </summary>
    private List<SwitchingTiles> switchingTiles = new List<SwitchingTiles>();

    /// <summary>
    /// Offsets that centre the grid on the world origin, one unit per tile; GetPosition uses them.
    /// </summary>
    private float baseRowPos;
    private float baseColumnPos;
    /// <summary>
    /// Indexed [column, row], that is [x, y], with row 0 at the top.
    /// </summary>
    private TileScript[,] tiles;
    private AudioClip audioClip;

    //used to calculate hints
    private List<HintBase> possibleHints;
    /// <summary>
    /// Hint arrows now on screen; Update destroys them once their HintCode reports Dead.
    /// </summary>
    private List<GameObject> hints;
    private float hintTimer;
    private float timeBeforeHint = 3.0f;
    private bool hintsActive;
    /// <summary>
    /// ShowHints trims the candidate moves down to this many arrows.
    /// </summary>
    private int maxHints = 1;


    // Awake is called when the script instance is being loaded
    private void Awake()
    {
        // Needs a child named "Red Burst", otherwise Find returns null and the next line throws.
        ClickedIndicator = transform.Find("Red Burst");
        ClickedIndicator.position = new Vector2(1000, 1000);
        // The scene component decides in GetNewTiles whether special tiles get a target
        // background.
        MySceneCode = MyScene.GetComponent<SceneMatch>();
    }

    // Start is called before the first frame update
    void Start()
    {
        possibleHints = new List<HintBase>();
        hints = new List<GameObject>();

        sTileTypes = TileTypes;
        sMinDropHeight = MinDropHeight;

        // The first index is the column and the second is the row, matching tiles[x, y] everywhere
        // below.
        tiles = new TileScript[Columns, Rows];

        // With 8 rows and 8 columns, baseRowPos is 3.5 and baseColumnPos is -3.5, so cell (0,0)
        // sits at (-3.5, 3.5) and cell (7,7) at (3.5, -3.5).
        baseRowPos = Rows / 2.0f - 0.5f;
        baseColumnPos = Columns / 2.0f - 0.5f;
        baseColumnPos *= -1;

        PlayerCanControl = true;

        Matches = new List<Match>();
    }

    /// <summary>
    /// Call before Activate, because Activate and BuildHintList read the mode to decide whether to
    /// remove starting matches and build hints.
    /// </summary>
    public void SetGridMode(GridMode modeIn)
    {
        MyGridMode = modeIn;
    }

    /// <summary>
    /// Fills every cell with a new tile of random background. It relies on Start having made the
    /// tiles array and the hint lists.
    /// </summary>
    public void Activate()
    {
        for (int i = 0; i < Columns; i++)
        {
            for (int j = 0; j < Rows; j++)
            {
                Destroy(tiles[i, j]);
                
                tiles[i, j] = Instantiate(baseTile).GetComponent<TileScript>();
                tiles[i, j].SetDetails(Random.Range(0, sTileTypes), GetPosition(i, j), i, j, TileScript.TileType.None);
            }
        }

        // Crushing boards are left as rolled. The other modes first lose any ready-made runs and
        // are then rerolled until at least one move exists.
        if (MyGridMode != GridMode.Crushing)
        {
            NoMatchesAtStart();
            BuildHintList();
            // Each pass changes every tile's background and removes runs again, so the loop ends
            // only once BuildHintList finds a move.
            while (possibleHints.Count == 0)
            {
                for (int i = 0; i < Columns; i++)
                {
                    for (int j = 0; j < Rows; j++)
                    {
                        tiles[i, j].ChangeBackground();
                    }
                }

                NoMatchesAtStart();
                BuildHintList();
            }
        }

        // Update does nothing until this point, so every tiles slot is filled before it is read.
        initialized = true;
    }

    private void Update()
    {
        if (initialized && !killed)
        {
            // Landing is checked only until the first frame with no tile in Dropping mode.
            if (!firstTilesHaveLanded)
            {
                bool isClear = true;

                for (int j = 0; j < Rows; j++)
                {
                    for (int i = 0; i < Columns; i++)
                    {
                        if (tiles[i, j].MyMode == TileScript.TileMode.Dropping)
                        {
                            isClear = false;
                        }
                    }
                }

                firstTilesHaveLanded = isClear;
            }

            if (PlayerCanControl)
            {
                switch (MyGridMode)
                {
                    case GridMode.Matching:
                        // With no possible moves, input is ignored; the wipe later in Update
                        // handles that board.
                        if (possibleHints.Count == 0) { break; }
                        // Walks backwards so that RemoveAt does not skip the next hint.
                        for (int i = hints.Count - 1; i >= 0; i--)
                        {
                            if (hints[i].GetComponentInChildren<HintCode>().Dead)
                            {
                                Destroy(hints[i]);
                                hints.RemoveAt(i);
                            }
                        }

                        // On press, records which tile is under the cursor; the swap itself is
                        // decided on release.
                        if (Input.GetMouseButtonDown(0))
                        {
                            Vector3 vec = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                            vec.z = 0.0f;

                            // Tiles are one unit apart and MouseOverTile accepts 0.4 each way, so
                            // at most one tile can match a point; break only leaves the inner
                            // loop.
                            for (int j = 0; j < Columns; j++)
                            {
                                for (int k = 0; k < Rows; k++)
                                {
                                    if (MouseOverTile(tiles[j, k].transform.position, vec))
                                    {
                                        somethingsBeenSelected = true;
                                        mouseClickedPosition = vec;
                                        selectedTile = new IntPair(j, k);
                                        break;
                                    }
                                }
                            }
                        }
                        else if (Input.GetMouseButtonUp(0) && somethingsBeenSelected)
                        {
                            // Release handling: a release over the pressed tile counts as a click,
                            // anywhere else as a drag.
                            bool newTilesHasBeenSwitched = false;

                            somethingsBeenSelected = false;

                            Vector3 vec = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                            vec.z = 0.0f;
                            // First click marks a tile, a click on an adjacent tile swaps the two,
                            // and a click on any other tile moves the mark there.
                            if (MouseOverTile(tiles[selectedTile.x, selectedTile.y].transform.position, vec))
                            {
                                if (!clickModeActivated)
                                {
                                    clickModeActivated = true;
                                    clickedTile = selectedTile.Clone();
                                    ClickedIndicator.position = GetPosition(clickedTile.x, clickedTile.y);
                                }
                                else if(OneAwayAndOnGrid(selectedTile, clickedTile))
                                {
                                    // The earlier clicked tile becomes the target and the newly
                                    // clicked tile is the one that moves.
                                    newTilesHasBeenSwitched = true;
                                    targetTile = clickedTile.Clone();
                                }
                                else
                                {
                                    // Not adjacent, so the new tile becomes the marked one and no
                                    // swap happens.
                                    clickedTile = selectedTile.Clone();
                                    ClickedIndicator.position = GetPosition(clickedTile.x, clickedTile.y);
                                }
                            }
                            else
                            {
                                // A drag cancels click mode. Its direction comes from the line
                                // between the press and release points.
                                clickModeActivated = false;
                                ClickedIndicator.position = new Vector2(1000, 1000);
                                // A purely vertical drag divides by zero and gives infinity, which
                                // lands in the vertical branch below.
                                float slope = Mathf.Abs((mouseClickedPosition.y - vec.y) / (mouseClickedPosition.x - vec.x));
                                // Slopes under 0.4 count as horizontal and over 2.5 as vertical;
                                // anything between is ignored as a diagonal. Either way the drag
                                // must be longer than 0.6 units.
                                if (slope < 0.4f)
                                {
                                    if (Mathf.Abs(mouseClickedPosition.x - vec.x) > 0.6f)
                                    {
                                        // Release left of the press means the target is the column
                                        // to the left.
                                        if (mouseClickedPosition.x > vec.x)
                                        {
                                            targetTile.x = selectedTile.x - 1;
                                            targetTile.y = selectedTile.y;
                                            newTilesHasBeenSwitched = true;
                                        }
                                        else
                                        {
                                            targetTile.x = selectedTile.x + 1;
                                            targetTile.y = selectedTile.y;
                                            newTilesHasBeenSwitched = true;
                                        }
                                    }
                                }
                                else if (slope > 2.5f)
                                {
                                    if (Mathf.Abs(mouseClickedPosition.y - vec.y) > 0.6f)
                                    {
                                        // Row numbers grow downward on screen (GetPosition
                                        // subtracts y), so dragging down, with the release lower
                                        // than the press, targets row y + 1.
                                        if (mouseClickedPosition.y > vec.y)
                                        {
                                            targetTile.x = selectedTile.x;
                                            targetTile.y = selectedTile.y + 1;
                                            newTilesHasBeenSwitched = true;
                                        }
                                        else
                                        {
                                            targetTile.x = selectedTile.x;
                                            targetTile.y = selectedTile.y - 1;
                                            newTilesHasBeenSwitched = true;
                                        }
                                    }
                                }
                            }

                            // Cancels the swap if the target is off the board or not adjacent, or
                            // if either tile is not Idle, for example still sliding or dropping.
                            if (!OneAwayAndOnGrid(selectedTile, targetTile) || (newTilesHasBeenSwitched && (tiles[selectedTile.x, selectedTile.y].MyMode != TileScript.TileMode.Idle || tiles[targetTile.x, targetTile.y].MyMode != TileScript.TileMode.Idle)))
                            {
                                newTilesHasBeenSwitched = false;
                            }

                            if (newTilesHasBeenSwitched)
                            {
                                clickModeActivated = false;
                                ClickedIndicator.position = new Vector2(1000, 1000);
                                // The swap is recorded so that the resolution loop below can check
                                // for a match once both tiles stop.
                                switchingTiles.Add(new SwitchingTiles(selectedTile.x, selectedTile.y, targetTile.x, targetTile.y));
                                SwitchTile(selectedTile, targetTile, TileScript.TileMode.SwitchingTo);
                            }
                        }
                        break;

                    case GridMode.Crushing:
                        if (Input.GetMouseButtonDown(0))
                        {
                            Vector3 vec = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                            vec.z = 0.0f;

                            for (int j = 0; j < Columns; j++)
                            {
                                for (int k = 0; k < Rows; k++)
                                {
                                    if (MouseOverTile(tiles[j, k].transform.position, vec))
                                    {
                                        tiles[j, k].Die(false, false);
                                        Match newMatch = new Match();
                                        newMatch.Count = 1;
                                        newMatch.Start = new IntPair(j, k);
                                        newMatch.End = new IntPair(j, k);
                                        newMatch.BackgroundID = tiles[j, k].MyBackground;
                                        if (tiles[j, k].MyType != TileScript.TileType.None)
                                        {
                                            newMatch.TileTypes.Add(tiles[j, k].MyType);
                                        }
                                        Matches.Add(newMatch);
                                        break;
                                    }
                                }
                            }
                        }
                        break;
                }
            }

            bool refillEmptyGrids = false;
            bool findMatches = false;
            if (MyGridMode == GridMode.Matching)
            {
                // Resolves swaps once both tiles have zero velocity. A swap that makes a match is
                // kept. One that does not is slid back, and on a later frame it shows as
                // SwitchingBack and is finished by the else branch.
                for (int i = switchingTiles.Count - 1; i >= 0; i--)
                {
                    if (tiles[switchingTiles[i].x1, switchingTiles[i].y1].GetComponent<Rigidbody2D>().velocity == Vector2.zero &&
                        tiles[switchingTiles[i].x2, switchingTiles[i].y2].GetComponent<Rigidbody2D>().velocity == Vector2.zero)
                    {
                        // SwitchingTo means the forward slide has just ended; any other mode here
                        // means the return slide has ended.
                        if (tiles[switchingTiles[i].x1, switchingTiles[i].y1].MyMode == TileScript.TileMode.SwitchingTo)
                        {
                            //if the switched tiles make a match
                            if (CheckSwitchedMatches(i))
                            {
                                // Kept swaps are handed to GetMatches this frame.
                                // CheckSwitchedMatches may have set a tile to Locked, and that
                                // tile keeps its mode.
                                findMatches = true;
                                if (tiles[switchingTiles[i].x1, switchingTiles[i].y1].MyMode != TileScript.TileMode.Locked)
                                {
                                    tiles[switchingTiles[i].x1, switchingTiles[i].y1].SetMode(TileScript.TileMode.Idle);
                                }

                                if (tiles[switchingTiles[i].x2, switchingTiles[i].y2].MyMode != TileScript.TileMode.Locked)
                                {
                                    tiles[switchingTiles[i].x2, switchingTiles[i].y2].SetMode(TileScript.TileMode.Idle);
                                }

                                switchingTiles.RemoveAt(i);
                            }
                            else
                            {
                                // Swaps the tiles back at the same two cells, so the entry stays
                                // valid and is removed when this slide ends.
                                SwitchTile(new IntPair(switchingTiles[i].x1, switchingTiles[i].y1), new IntPair(switchingTiles[i].x2, switchingTiles[i].y2), TileScript.TileMode.SwitchingBack);
                            }
                        }
                        else
                        {
                            // Return slide finished: both tiles go back to Idle and the swap is
                            // forgotten.
                            tiles[switchingTiles[i].x1, switchingTiles[i].y1].SetMode(TileScript.TileMode.Idle);
                            tiles[switchingTiles[i].x2, switchingTiles[i].y2].SetMode(TileScript.TileMode.Idle);
                            switchingTiles.RemoveAt(i);
                        }
                    }
                }
            }
            
            // True only if every tile is Idle; it drives the hint timer and the no-moves check.
            allIsStill = true;

            for (int j = 0; j < Rows; j++)
            {
                for (int i = 0; i < Columns; i++)
                {
                    if (tiles[i, j].MyMode != TileScript.TileMode.Idle)
                    {
                        //this is false if any tile is moving
                        allIsStill = false;
                    }

                    // Dead tiles are destroyed and their cells left null for GetNewTiles to fill.
                    if (tiles[i, j].IsDead)
                    {
                        Destroy(tiles[i, j].gameObject);
                        tiles[i, j] = null;
                        refillEmptyGrids = true;
                    }
                    else if (tiles[i, j].JustLanded)
                    {
                        // A tile that has just finished dropping can form a new run, so matching
                        // is run this frame.
                        findMatches = true;
                    }
                }
            }

            //If all the tiles have stopped moving, and there has been time to consider, display hints
            if (allIsStill && PlayerCanControl)
            {
                // Idle time builds up only while the board is still and controllable; any movement
                // restarts the count.
                hintTimer += Time.deltaTime;
            }
            else
            {
                hintTimer = 0;
            }

            // ShowHints returns at once once hints are active, so calling it every frame after 3
            // seconds adds no extra arrows.
            if(hintTimer >= timeBeforeHint)
            {
                ShowHints();
            }

            //If tiles have been taken away, construct new tiles
            if (refillEmptyGrids)
            {
                // Refill has to run before GetMatches, which reads every cell and cannot meet a
                // null slot.
                GetNewTiles();
            }

            //After all the tiles have been constructed and have finished moving, check if new matches have been created
            if (findMatches)
            {
                // Any runs found here kill their tiles, and those are cleared and refilled on a
                // later frame.
                GetMatches();
            }

            if (MyGridMode == GridMode.Matching)
            {
                //If there are no more possible moves left to make
                if (allIsStill && possibleHints.Count == 0)
                {
                    // No move left on a still board: every tile is killed, and the flags below
                    // make the next GetNewTiles reshuffle the new board until it has a move.
                    for (int i = 0; i < Columns; i++)
                    {
                        for (int j = 0; j < Rows; j++)
                        {
                            tiles[i, j].Die(false, false);
                        }
                    }

                    // NoMatchesLeft is public for other code to read; this class only sets it.
                    NoMatchesLeft = true;
                    allTilesRemoved = true;
                }
            }

            DebugGrid();
        }
    }

    /// <summary>
    /// Square test of 0.4 units each way around the tile centre, just under half of the one-unit
    /// tile spacing.
    /// </summary>
    private bool MouseOverTile(Vector3 tile, Vector3 mouse)
    {
        float mouseRange = 0.4f;
        return Mathf.Abs(tile.x - mouse.x) <= mouseRange && Mathf.Abs(tile.y - mouse.y) <= mouseRange;
    }

    /// <summary>
    /// Swaps two cells' tiles and slides each to its new place in the given mode; it does nothing
    /// for equal or off-board cells.
    /// </summary>
    private void SwitchTile(IntPair start, IntPair end, TileScript.TileMode newMode)
    {
        if (start == end) { return; }
        if(start.x < 0 || start.y < 0 || end.x < 0 || end.y < 0 || start.x >= Columns || end.x >= Columns || start.y >= Rows || end.y >= Rows) { return; }

        // The array is swapped first, so the lines below address each tile by its new cell.
        TileScript holdingTile = tiles[start.x, start.y];
        tiles[start.x, start.y] = tiles[end.x, end.y];
        tiles[end.x, end.y] = holdingTile;

        tiles[start.x, start.y].SlideTo(GetPosition(start.x, start.y), newMode);
        tiles[end.x, end.y].SlideTo(GetPosition(end.x, end.y), newMode);

        // Keeps each tile's own stored cell in step with its slot in the array.
        tiles[end.x, end.y].SetGridPosition(end.x, end.y);
        tiles[start.x, start.y].SetGridPosition(start.x, start.y);
    }

    /// <summary>
    /// Stops Update for good, kills every tile and every hint and hides the click marker.
    /// </summary>
    public void Kill()
    {
        killed = true;
        for (int j = 0; j < Rows; j++)
        {
            for (int i = 0; i < Columns; i++)
            {
                tiles[i, j].Die(false, false);
            }
        }
        ClickedIndicator.position = new Vector2(1000, 1000);
        for (int i = 0; i < hints.Count; i++)
        {
            hints[i].GetComponentInChildren<HintCode>().Die();
        }
    }

    /// <summary>
    /// Column x goes right from baseColumnPos and row y goes down from baseRowPos, one unit per
    /// cell; with 8 columns and rows, (2,1) maps to (-1.5, 2.5).
    /// </summary>
    private Vector2 GetPosition(int x, int y)
    {
        return new Vector2(baseColumnPos + x, baseRowPos - y);
    }

    /// <summary>
    /// Midpoint of two cell centres, where a hint arrow is placed between a tile and the cell it
    /// should move to.
    /// </summary>
    private Vector2 GetPositionBetween(int x1, int y1, int x2, int y2)
    {
        Vector2 pos1 = GetPosition(x1, y1);
        Vector2 pos2 = GetPosition(x2, y2);
        return new Vector2((pos1.x + pos2.x) / 2, (pos1.y + pos2.y) / 2);
    }
    
    //When new tiles are made check if there are any new matches
    private bool GetMatches()
    {
        // Only Matching mode runs matching. The scan goes row by row from each tile, looking right
        // and then down for runs of one background.
        if (MyGridMode == GridMode.Crushing || MyGridMode == GridMode.WordSearch)
        {
            return false;
        }

        bool matchFound = false;
        List<TileScript.TileType> tileTypesTemp = new List<TileScript.TileType>();

        for (int j = 0; j < Rows; j++)
        {
            for (int i = 0; i < Columns; i++)
            {
                int background = tiles[i, j].MyBackground;
                int streak = 1;

                // A tile that cannot match here starts no run; tiles further along the run are
                // checked with the horizontal or vertical flag instead.
                if (tiles[i, j].CanMatch(horizontal: false, vertical: false))
                {
                    // At least two cells must lie to the right for a run of three, which also
                    // keeps the read of tiles[i + 1, j] on the board; with 8 columns, i runs 0 to
                    // 5.
                    if (i < Columns - 2)
                    {
                        tileTypesTemp.Clear();
                        if (tiles[i, j].MyType != TileScript.TileType.None)
                        {
                            tileTypesTemp.Add(tiles[i, j].MyType);
                        }
                        // Background of the next cell. It is only used when the run is three or
                        // more, and then it equals background.
                        int newBackground = tiles[i + streak, j].MyBackground;
                        // Streak counts the start tile plus each following tile of the same
                        // background that allows a horizontal match.
                        while (i + streak < Columns && tiles[i + streak, j].MyBackground == background && tiles[i + streak, j].CanMatch(horizontal: true, vertical: false) == true)
                        {
                            if (tiles[i + streak, j].MyType != TileScript.TileType.None)
                            {
                                tileTypesTemp.Add(tiles[i + streak, j].MyType);
                            }
                            streak++;
                        }

                        // Example: three same-background tiles from (2,4) give streak 3, a Match
                        // with Count 3 and Start (2,4), and all three tiles die.
                        if (streak >= 3)
                        {
                            Match newMatch = new Match();
                            newMatch.Count = streak;
                            newMatch.Start = new IntPair(i, j);
                            newMatch.End = new IntPair(i + streak, j);
                            newMatch.BackgroundID = newBackground;

                            //This list has been built in reverse, ready to be poped off into the new match's tile types
                            for (int m = tileTypesTemp.Count - 1; m >= 0; m--)
                            {
                                newMatch.TileTypes.Add(tileTypesTemp[m]);
                            }

                            Matches.Add(newMatch);

                            matchFound = true;

                            // Each matched tile gets a particle effect tinted by background and
                            // dies; Die receives true for horizontal runs here and true in its
                            // second argument for vertical ones.
                            for (int s = 0; s < streak; s++)
                            {
                                GameObject part = Instantiate(matchedParticleEffect);
                                part.transform.position = new Vector3(tiles[i + s, j].transform.position.x, tiles[i + s, j].transform.position.y, tiles[i + s, j].transform.position.z);
                                part.GetComponent<ChangeParticleMaterial>().ChangeMaterial(newBackground);
                                tiles[i + s, j].Die(true, false);

                                //If one of the matched tiles was about to be clicked, then don't allow them to be clicked any more
                                if (clickedTile.x == i + s && clickedTile.y == j)
                                {
                                    clickModeActivated = false;
                                    ClickedIndicator.position = new Vector2(1000, 1000);
                                }
                            }

                            // A run of four owes one MatchedFour tile. A run of five owes two
                            // MatchedFive tiles and also adds to questions.
                            if (streak == 4)
                            {
                                fourInARows++;
                            }

                            if (streak == 5)
                            {
                                questions++;
                                fiveInARows += 2;
                            }
                        }
                    }

                    // Vertical pass from the same tile, with the same rules, looking down the
                    // rows.
                    if (j < Rows - 2)
                    {
                        tileTypesTemp.Clear();
                        streak = 1;
                        if (tiles[i, j].MyType != TileScript.TileType.None)
                        {
                            tileTypesTemp.Add(tiles[i, j].MyType);
                        }
                        int newBackground = tiles[i, j + streak].MyBackground;
                        while (j + streak < Rows && tiles[i, j + streak].MyBackground == background && tiles[i, j + streak].CanMatch(horizontal: false, vertical: true) == true)
                        {
                            if (tiles[i, j + streak].MyType != TileScript.TileType.None)
                            {
                                tileTypesTemp.Add(tiles[i, j + streak].MyType);
                            }
                            streak++;
                        }

                        if (streak >= 3)
                        {
                            Match newMatch = new Match();
                            newMatch.Count = streak;
                            newMatch.Start = new IntPair(i, j);
                            newMatch.End = new IntPair(i, j + streak);
                            newMatch.BackgroundID = newBackground;

                            //This list has been built in reverse, ready to be popped off into the new match's tile types
                            for (int m = tileTypesTemp.Count - 1; m >= 0; m--)
                            {
                                newMatch.TileTypes.Add(tileTypesTemp[m]);
                            }

                            Matches.Add(newMatch);

                            matchFound = true;

                            for (int s = 0; s < streak; s++)
                            {
                                GameObject part = Instantiate(matchedParticleEffect);
                                part.transform.position = new Vector3(tiles[i, j + s].transform.position.x, tiles[i, j + s].transform.position.y, tiles[i, j + s].transform.position.z);
                                part.GetComponent<ChangeParticleMaterial>().ChangeMaterial(newBackground);
                                tiles[i, j + s].Die(false, true);

                                //If one of the matched tiles was about to be clicked, then don't allow them to be clicked any more
                                if (clickedTile.x == i && clickedTile.y == j + s)
                                {
                                    clickModeActivated = false;
                                    ClickedIndicator.position = new Vector2(1000, 1000);
                                }
                            }
                            
                            if (streak == 4)
                            {
                                fourInARows++;
                            }

                            if (streak == 5)
                            {
                                questions++;
                                fiveInARows += 2;
                            }
                        }
                    }
                }
            }
        }

        // Any cleared run removes the active hints, because the move they pointed at may no longer
        // exist.
        if(matchFound)
        {
            ClearHints();
        }

        return matchFound;
    }

    //New tiles may randomly be created to form new matches, this will make sure that doesn't happen
    private void NoMatchesAtStart()
    {
        // Finds three in a row of one background across or down and changes the middle tile's
        // background. It then repeats the whole scan until a pass finds none, so the board starts
        // with no ready-made runs.
        bool matchFound = false;

        for (int i = 0; i < Columns; i++)
        {
            for (int j = 0; j < Rows; j++)
            {
                //check for streaks in the horizontal
                if (i < Columns - 2)
                {
                    int background = tiles[i, j].MyBackground;

                    // Example: backgrounds 2, 2, 2 at columns 0 to 2 change the column 1 tile,
                    // which breaks that run.
                    if (tiles[i + 1, j].MyBackground == background && tiles[i + 2, j].MyBackground == background)
                    {                        
                        //change the background so as not to make a match
                        tiles[i + 1, j].ChangeBackground();
                        matchFound = true;
                    }
                }

                //check for streaks in the vertical
                if (j < Rows - 2)
                {
                    int background = tiles[i, j].MyBackground;
                    if (tiles[i, j + 1].MyBackground == background && tiles[i, j + 2].MyBackground == background)
                    {
                        //change the background so as not to make a match
                        tiles[i, j + 1].ChangeBackground();
                        matchFound = true;
                    }
                }
            }
        }

        // The change can create a new run elsewhere, so the scan runs again until a pass changes
        // nothing.
        if (matchFound)
        {
            NoMatchesAtStart();
        }
    }

    /// <summary>
    /// Makes tiles fall into empty cells, then fills the cells left at the top with new tiles. Some
    /// of the new tiles may be the owed special tiles, and the method ends by rebuilding the hint
    /// list.
    /// </summary>
    private void GetNewTiles()
    {
        // Runs from the bottom row upward, so each gap takes the nearest tile above it; row 0 has
        // nothing above and is skipped.
        for (int j = Rows - 1; j > 0; j--)
        {
            for (int i = 0; i < Columns; i++)
            {
                if (tiles[i, j] == null)
                {
                    for (int k = 1; j - k >= 0; k++)
                    {
                        if (tiles[i, j - k] != null)
                        {
                            tiles[i, j] = tiles[i, j - k];
                            tiles[i, j].DropTo(GetPosition(i, j));
                            tiles[i, j - k] = null;
                            tiles[i, j].SetGridPosition(i, j);
                            // Setting k to 1000 ends the search once a tile has been moved down.
                            k = 1000;
                        }
                    }
                }
            }
        }

        List<IntPair> aboveMatchedTiles = new List<IntPair>();
        List<IntPair> chosenMatchedTiles = new List<IntPair>();
        // After the drop every empty cell is at the top of its column, so special tiles can only
        // be placed in these new top cells.
        if (fourInARows > 0 || fiveInARows > 0)
        {
            for (int i = 0; i < Columns; i++)
            {
                for (int j = 0; j < Rows; j++)
                {
                    if (tiles[i, j] == null)
                    {
                        aboveMatchedTiles.Add(new IntPair(i, j));
                    }
                }
            }
        }

        //If it's not the matching to kana, OR if it is the matching to kana, and it's time to make the matching kana
        if (!MySceneCode.HasTargetKana() || MySceneCode.GetBackgroundFromTargetKana() != -1)
        {
            // Owed tiles beyond the empty slots wait for a later refill.
            for (int i = 0; i < fourInARows + fiveInARows && aboveMatchedTiles.Count > 0; i++)
            {
                // Picks distinct random empty cells, one per owed special tile, until either runs
                // out.
                int random = Random.Range(0, aboveMatchedTiles.Count);
                chosenMatchedTiles.Add(new IntPair(aboveMatchedTiles[random].x, aboveMatchedTiles[random].y));
                aboveMatchedTiles.RemoveAt(random);
            }
        }

        // Every empty cell now gets a new tile with a random background, unless it was chosen
        // above.
        for (int i = 0; i < Columns; i++)
        {
            for (int j = 0; j < Rows; j++)
            {
                if(tiles[i, j] == null)
                {
                    TileScript.TileType newTileType = TileScript.TileType.None;
                    tiles[i, j] = Instantiate(baseTile).GetComponent<TileScript>();

                    int randomTileType = Random.Range(0, sTileTypes);

                    // A chosen cell takes the target background, or any random one when there is
                    // no target, and becomes a MatchedFour or MatchedFive tile; this pays off one
                    // owed tile.
                    for (int k = 0; k < chosenMatchedTiles.Count; k++)
                    {
                        if(chosenMatchedTiles[k].x == i && chosenMatchedTiles[k].y == j)
                        {
                            int desiredBackground = MySceneCode.GetBackgroundFromTargetKana();
                            //if the matching is not to kana, then desired background is random
                            if (!MySceneCode.HasTargetKana())
                            {
                                desiredBackground = randomTileType;
                            }

                            // A background of -1 means no target, and the cell stays an ordinary
                            // tile.
                            if (desiredBackground != -1)
                            {
                                randomTileType = desiredBackground;
                                if (RandomMatchedFourOrFive())
                                {
                                    newTileType = TileScript.TileType.MatchedFour;
                                    fourInARows--;
                                }
                                else
                                {
                                    newTileType = TileScript.TileType.MatchedFive;
                                    fiveInARows--;
                                }
                            }
                        }
                    }

                    // The new tile is placed at its cell's world position with the chosen
                    // background and type.
                    tiles[i, j].SetDetails(randomTileType, GetPosition(i, j), i, j, newTileType);
                }
            }
        }

        // Hints are rebuilt after every refill, which is also the only time the no-moves check's
        // count changes during play.
        BuildHintList();

        // After a full wipe, backgrounds are rerolled and runs removed until at least one move
        // exists.
        if (allTilesRemoved)
        {
            allTilesRemoved = false;

            while (possibleHints.Count == 0)
            {
                for (int i = 0; i < Columns; i++)
                {
                    for (int j = 0; j < Rows; j++)
                    {
                        tiles[i, j].ChangeBackground();
                    }
                }

                NoMatchesAtStart();
                BuildHintList();
            }
        }
    }

    /// <summary>
    /// Picks which owed special tile to place next: a five when no fours are owed, a four when no
    /// fives are owed, otherwise a coin flip.
    /// </summary>
    private bool RandomMatchedFourOrFive()
    {
        if (fourInARows == 0)
        {
            return false;
        }

        if (fiveInARows == 0)
        {
            return true;
        }

        return Random.Range(0, 2) == 0;
    }

    /// <summary>
    /// Lists every single-step move that would finish a run of three, recording at most one hint
    /// per tile and direction, because each direction uses else-if. Crushing mode keeps its list
    /// empty.
    /// </summary>
    private void BuildHintList()
    {
        if (MyGridMode == GridMode.Crushing) { return; }

        // Snapshot of backgrounds, so the checks below read plain ints; every cell must hold a
        // tile here.
        int[,] boardArray = new int[Columns, Rows];
        for (int j = 0; j < Rows; j++)
        {
            for (int i = 0; i < Columns; i++)
            {
                boardArray[i, j] = tiles[i, j].MyBackground;
            }
        }

        possibleHints.Clear();
        for (int j = 0; j < Rows; j++)
        {
            for (int i = 0; i < Columns; i++)
            {
                //HINTS UP
                if (j > 0)
                {
                    // Moving tile (i,j) up to row j - 1 makes a run if the two tiles above that
                    // cell match it, or two tiles in row j - 1 on its left, on its right, or one
                    // on each side.
                    if (j > 2 && AllAreEqual(boardArray[i, j], boardArray[i, j - 2], boardArray[i, j - 3]))
                    {
                        possibleHints.Add(new HintBase(i, j, HintBase.Direction.Up));
                    }
                    else if (i >= 2 && AllAreEqual(boardArray[i, j], boardArray[i - 1, j - 1], boardArray[i - 2, j - 1]))
                    {
                        possibleHints.Add(new HintBase(i, j, HintBase.Direction.Up));
                    }
                    else if (i < Columns - 2 && AllAreEqual(boardArray[i, j], boardArray[i + 1, j - 1], boardArray[i + 2, j - 1]))
                    {
                        possibleHints.Add(new HintBase(i, j, HintBase.Direction.Up));
                    }
                    else if (i > 0 && i < Columns - 1 && AllAreEqual(boardArray[i, j], boardArray[i - 1, j - 1], boardArray[i + 1, j - 1]))
                    {
                        possibleHints.Add(new HintBase(i, j, HintBase.Direction.Up));
                    }
                }

                //HINTS DOWN
                if (j < Rows - 1)
                {
                    // Mirror of the up checks. j <= Rows - 4 keeps j + 3 on the board; with 8
                    // rows, j goes up to 4.
                    if (j <= Rows - 4 && AllAreEqual(boardArray[i, j], boardArray[i, j + 2], boardArray[i, j + 3]))
                    {
                        possibleHints.Add(new HintBase(i, j, HintBase.Direction.Down));
                    }
                    else if (i >= 2 && AllAreEqual(boardArray[i, j], boardArray[i - 1, j + 1], boardArray[i - 2, j + 1]))
                    {
                        possibleHints.Add(new HintBase(i, j, HintBase.Direction.Down));
                    }
                    else if (i < Columns - 2 && AllAreEqual(boardArray[i, j], boardArray[i + 1, j + 1], boardArray[i + 2, j + 1]))
                    {
                        possibleHints.Add(new HintBase(i, j, HintBase.Direction.Down));
                    }
                    else if (i > 0 && i < Columns - 1 && AllAreEqual(boardArray[i, j], boardArray[i - 1, j + 1], boardArray[i + 1, j + 1]))
                    {
                        possibleHints.Add(new HintBase(i, j, HintBase.Direction.Down));
                    }
                }

                //HINTS LEFT
                if (i > 0)
                {
                    // Moving left to column i - 1: two further left in the same row, or two in
                    // column i - 1 above, below, or one on each side. i > 2 keeps i - 3 on the
                    // board.
                    if (i > 2 && AllAreEqual(boardArray[i, j], boardArray[i - 2, j], boardArray[i - 3, j]))
                    {
                        possibleHints.Add(new HintBase(i, j, HintBase.Direction.Left));
                    }
                    else if (j >= 2 && AllAreEqual(boardArray[i, j], boardArray[i - 1, j - 1], boardArray[i - 1, j - 2]))
                    {
                        possibleHints.Add(new HintBase(i, j, HintBase.Direction.Left));
                    }
                    else if (j < Rows - 2 && AllAreEqual(boardArray[i, j], boardArray[i - 1, j + 1], boardArray[i - 1, j + 2]))
                    {
                        possibleHints.Add(new HintBase(i, j, HintBase.Direction.Left));
                    }
                    else if (j > 0 && j < Rows - 1 && AllAreEqual(boardArray[i, j], boardArray[i - 1, j - 1], boardArray[i - 1, j + 1]))
                    {
                        possibleHints.Add(new HintBase(i, j, HintBase.Direction.Left));
                    }
                }

                //HINTS RIGHT
                if (i < Columns - 1)
                {
                    // Mirror of the left checks, using column i + 1.
                    if (i <= Columns - 4 && AllAreEqual(boardArray[i, j], boardArray[i + 2, j], boardArray[i + 3, j]))
                    {
                        possibleHints.Add(new HintBase(i, j, HintBase.Direction.Right));
                    }
                    else if (j >= 2 && AllAreEqual(boardArray[i, j], boardArray[i + 1, j - 1], boardArray[i + 1, j - 2]))
                    {
                        possibleHints.Add(new HintBase(i, j, HintBase.Direction.Right));
                    }
                    else if (j < Rows - 2 && AllAreEqual(boardArray[i, j], boardArray[i + 1, j + 1], boardArray[i + 1, j + 2]))
                    {
                        possibleHints.Add(new HintBase(i, j, HintBase.Direction.Right));
                    }
                    else if (j > 0 && j < Rows - 1 && AllAreEqual(boardArray[i, j], boardArray[i + 1, j - 1], boardArray[i + 1, j + 1]))
                    {
                        possibleHints.Add(new HintBase(i, j, HintBase.Direction.Right));
                    }
                }
            }
        }
    }

    private bool AllAreEqual(int a, int b, int c)
    {
        return (a == b && a == c);
    }

    private void SetPosition(int x, int y)
    {
        tiles[x, y].transform.position = new Vector3(baseColumnPos + x, baseRowPos - y);
    }

    /// <summary>
    /// Shows up to maxHints arrows, picked at random from the possible moves, and leaves them up
    /// until ClearHints runs.
    /// </summary>
    private void ShowHints()
    {
        if(hintsActive) { return; }

        List<int> chosenHints = new List<int>();

        for (int i = 0; i < possibleHints.Count; i++)
        {
            chosenHints.Add(i);
        }

        // Removing random indices until maxHints remain gives a random pick without repeats.
        while (chosenHints.Count > maxHints)
        {
            chosenHints.RemoveAt(Random.Range(0, chosenHints.Count));
        }

        for (int i = 0; i < chosenHints.Count; i++)
        {
            hints.Add(Instantiate(hint));
            int j = hints.Count - 1;
            switch (possibleHints[chosenHints[i]].dir)
            {
                case HintBase.Direction.Up:
                    hints[j].transform.position = GetPositionBetween(possibleHints[chosenHints[i]].x, possibleHints[chosenHints[i]].y, possibleHints[chosenHints[i]].x, possibleHints[chosenHints[i]].y - 1);
                    // The arrow prefab's unrotated direction is used for Right. Up turns 90
                    // degrees about z, Left 180 and Down 270, each placed between the tile and its
                    // target cell.
                    hints[j].transform.Rotate(0.0f, 0.0f, 90.0f);
                    break;

                case HintBase.Direction.Down:
                    hints[j].transform.position = GetPositionBetween(possibleHints[chosenHints[i]].x, possibleHints[chosenHints[i]].y, possibleHints[chosenHints[i]].x, possibleHints[chosenHints[i]].y + 1);
                    hints[j].transform.Rotate(0.0f, 0.0f, 270.0f);
                    break;

                case HintBase.Direction.Right:
                    hints[j].transform.position = GetPositionBetween(possibleHints[chosenHints[i]].x + 1, possibleHints[chosenHints[i]].y, possibleHints[chosenHints[i]].x, possibleHints[chosenHints[i]].y);
                    break;

                case HintBase.Direction.Left:
                    hints[j].transform.position = GetPositionBetween(possibleHints[chosenHints[i]].x - 1, possibleHints[chosenHints[i]].y, possibleHints[chosenHints[i]].x, possibleHints[chosenHints[i]].y);
                    hints[j].transform.Rotate(0.0f, 0.0f, 180.0f);
                    break;
            }
        }

        // Set even when no hint was possible, so ShowHints does not retry until ClearHints resets
        // it.
        hintsActive = true;
    }

    /// <summary>
    /// Tells each arrow's HintArrow child to die; Update's Matching branch removes the dead ones
    /// from hints later.
    /// </summary>
    private void ClearHints()
    {
        hintsActive = false;
        for (int i = 0; i < hints.Count; i++)
        {
            hints[i].transform.Find("HintArrow").GetComponent<HintCode>().Die();
        }
    }

    /// <summary>
    /// Checks whether either swapped tile is now part of a run of three along its row or column.
    /// The tile is locked if that run includes a dropping tile.
    /// </summary>
    private bool CheckSwitchedMatches(int index)
    {
        bool foundMatch = false;

        int x = 0;
        int y = 0;

        for(int i = 0; i < 2; i++)
        {
            if(i == 0)
            {
                x = switchingTiles[index].x1;
                y = switchingTiles[index].y1;
            }
            else
            {
                x = switchingTiles[index].x2;
                y = switchingTiles[index].y2;
            }

            int background = tiles[x, y].MyBackground;
            int streak = 1;

            int positiveStreak = 0;
            int negativeStreak = 0;

            //+1+1
            while (x + streak < Columns && tiles[x + streak, y].MyBackground == background && tiles[x + streak, y].CanMatchOnSwitch() == true)
            {
                // positiveStreak counts matching tiles after this one and negativeStreak counts,
                // as a negative number, those before it.
                streak++;
                positiveStreak++;
            }
            streak = -1;
            //-1-1
            while (x + streak >= 0 && tiles[x + streak, y].MyBackground == background && tiles[x + streak, y].CanMatchOnSwitch() == true)
            {
                streak--;
                negativeStreak--;
            }

            // Example: two matches to the left and none to the right give 0 - (-2) = 2, so this
            // tile plus those two make three.
            if (positiveStreak - negativeStreak >= 2)
            {
                //the matched tiles form the dropped tiles, meaning they shouldn't be able to switch back
                for (int j = negativeStreak; j <= positiveStreak; j++)
                {
                    // Locked keeps the tile from being set back to Idle by the swap resolution in
                    // Update.
                    if (tiles[x + j, y].MyMode == TileScript.TileMode.Dropping)
                    {
                        tiles[x, y].SetMode(TileScript.TileMode.Locked);
                    }
                }

                foundMatch = true;
            }

            streak = 1;

            //+1+1
            positiveStreak = 0;
            negativeStreak = 0;
            // Same count down the column, with the row offsets.
            while (y + streak < Rows && tiles[x, y + streak].MyBackground == background && tiles[x, y + streak].CanMatchOnSwitch() == true)
            {
                streak++;
                positiveStreak++;
            }

            streak = -1;
            //-1-1
            while (y + streak >= 0 && tiles[x, y + streak].MyBackground == background && tiles[x, y + streak].CanMatchOnSwitch() == true)
            {
                streak--;
                negativeStreak--;
            }

            if (positiveStreak - negativeStreak >= 2)
            {
                //the matched tiles form the dropped tiles, meaning they shouldn't be able to switch back
                for (int j = negativeStreak; j <= positiveStreak; j++)
                {
                    if (tiles[x, y + j].MyMode == TileScript.TileMode.Dropping)
                    {
                        tiles[x, y].SetMode(TileScript.TileMode.Locked);
                    }
                }
                foundMatch = true;
            }
        }

        return foundMatch;
    }

    /// <summary>
    /// True only if both cells are on the board and sit next to each other across or down.
    /// </summary>
    private bool OneAwayAndOnGrid(IntPair a, IntPair b)
    {
        if(a.x < 0 || a.y < 0 || b.x < 0 || b.y < 0)
        {
            return false;
        }

        if(a.x >= Columns || b.x >= Columns || a.y >= Rows || b.y >= Rows)
        {
            return false;
        }

        // Example: (3,2) and (3,3) give 0 + 1 = 1, so they are adjacent; diagonal (3,2) and (4,3)
        // give 2, so they are not.
        return Mathf.Abs(a.x - b.x) + Mathf.Abs(a.y - b.y) == 1;        
    }

    /// <summary>
    /// Called at the end of each active Update; its body is empty.
    /// </summary>
    private void DebugGrid()
    {
    }
}
