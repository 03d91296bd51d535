/*
 * Holds a layer of placed world-object tiles, each a position plus an ID, and turns them into live
 * game objects. AddToObjectManager picks the tileset whose Name matches Tilesetname and looks up
 * each tile's ID in that tileset's definitions. Each tile is then either registered with the
 * ObjectManager at once or collected for a later pass. After the first pass, grouped objects are
 * wired up in a fixed order: waypoint enemies snap to their nearest waypoint, DFA triggers and
 * checkpoints that share a key are merged into one object, and each upper jaw is paired with a
 * lower jaw. Throughout, progress goes into the caller's ref counters, and a status string is
 * written while the caller's mutex is held.
 */
using System;
using System.Collections.Generic;
using DeRail_2D;
using DeRail_2D.Components.Objects;
using Microsoft.Xna.Framework;
using DeRail_2D.Components.Physics;
using System.Threading;
using PanicAttack.Objects.Enemies;
using PanicAttack.Objects.Special;
using JumpnBounce.Camera;
using JumpnBounce.Objects.Enemies;
using JumpnBounce.Objects;
using PanicAttack.Objects.CameraBounds;
using JumpnBounce.Objects.Pickups;
using JumpnBounce.Statics;
using JumpnBounce.GameStates;
using PanicAttack.Objects.Pickups;
using Microsoft.Xna.Framework.Audio;
using DeRail_2D.Components.GameStates;

namespace JumpnBounce
{
    /// <summary>
    /// Stores tile data only; every game object is created in AddToObjectManager.
    /// </summary>
    public class WOTileLayer : GameComponent
    {
             
        /// <summary>
        /// Assigned only by the constructor that takes a DeRailGame; the other constructors pass
        /// the game to the base class alone.
        /// </summary>
        public DeRailGame Game { get; set; }

        /// <summary>
        /// One entry per placed tile. Their order sets the order of the first pass and, through it,
        /// which checkpoint or DFA trigger of a group is kept.
        /// </summary>
        public List<WOTile> Objects = new List<WOTile>();
        /// <summary>
        /// Cell size in pixels, 16 by 16 unless a constructor replaces it; AddToObjectManager does
        /// not read it.
        /// </summary>
        public Vector2 Grid = new Vector2(16, 16);

        /// <summary>
        /// Must equal the Name of one of the tilesets passed to AddToObjectManager, otherwise the
        /// layer loads nothing.
        /// </summary>
        public string Tilesetname = "WorldObjects";

        public WOTileLayer(DeRailGame game): base(game)
        {
            Game = game;
        }

        /// <summary>
        /// Builds an empty layer with a chosen tileset and grid; Objects starts empty and is filled
        /// by the caller.
        /// </summary>
        public WOTileLayer(Game game, string Tilesetname, Vector2 Grid):base(game)
        {
            this.Tilesetname = Tilesetname;
            this.Grid = Grid;
        }

        /// <summary>
        /// Copies the tileset name and grid from a Tilesets.TileLayer and makes one WOTile per
        /// tile, carrying over only its position and tile ID.
        /// </summary>
        public WOTileLayer(Game game, Tilesets.TileLayer TileLayer): base(game)
        {
            Tilesetname = TileLayer.TilesetName;
            Grid = TileLayer.Grid;
            foreach(Tilesets.Tile t in TileLayer.Tiles) {
                Objects.Add(new WOTile(t.Position, t.TileID));
            }
        }

        /// <summary>
        /// Adds to totalLoadAmount rather than setting it, so counts from earlier calls are kept;
        /// loadingProgress rises by one per finished unit of work. loadingStatus is only written
        /// while statusMutex is held.
        /// </summary>
        public void AddToObjectManager(ObjectManager objectManager, List<WOTileset> TileSets, ref int totalLoadAmount, ref int loadingProgress, ref string loadingStatus, ref Mutex statusMutex)
        {
            // The loop does not stop at a match, so if two tilesets share the name the last one in
            // the list is used.
            WOTileset currentTileSet = null;
            foreach (WOTileset tileSet in TileSets)
            {
                if (tileSet.Name.Equals(Tilesetname))
                {
                    currentTileSet = tileSet;
                }
            }

            // With no matching tileset it returns before any counter or status is touched.
            if (currentTileSet == null)
            {
                return;
            }

            WOSerializable woSer;

            // Create a dictionary of DFA start, end points
            Dictionary<float, Vector2> dfaStarts = new Dictionary<float, Vector2>(10);
            // Both dictionaries are keyed by the DFA number stored in each marker's Value.
            // Dictionary.Add throws on a second start or stop with the same number, so each number
            // may appear once per layer.
            Dictionary<float, Vector2> dfaEnds = new Dictionary<float, Vector2>(10);
            List<DFATrigger> dfaTriggers = new List<DFATrigger>(10);
            // Set once a camera-bounds type marker is read; only then is the camera rule added to
            // the puzzle state's rules.
            bool cameraActive = false;

            // Objects that need a partner or a group are held here and in the lists below, and are
            // only built after every tile has been seen.
            List<WorldObject> jawparts = new List<WorldObject>();

            List<EnemyWaypoint> waypoints = new List<EnemyWaypoint>();
            List<WaypointEnemy> waypointEnemies= new List<WaypointEnemy>();
            List<Checkpoint> checkpoints = new List<Checkpoint>();
            List<AnimatedObject> slide = new List<AnimatedObject>();
            // One camera rule per layer, starting at all-zero bounds; every camera-bounds marker
            // in the layer edits this same variable.
            CameraRule camerabounds = new CameraRule(0, 0, 0, 0, GlobalSettings.Instance.CameraBoundsSensitivity, RuleType.BorderY);

            statusMutex.WaitOne();
            loadingStatus = "Extracting Objects - Scanning Entities...";
            statusMutex.ReleaseMutex();

            // One unit per tile, counted before the loop; tiles with no definition still add one
            // to loadingProgress, so the counts stay in step.
            totalLoadAmount += this.Objects.Count;
            
            foreach (WOTile t in this.Objects)
            {
                woSer = null;
                // The last definition with a matching ID wins, because the loop does not break.
                foreach (WOSerializable ws in currentTileSet.Objects)
                {
                    if (ws.ID == t.ID)
                    {
                        woSer = ws;
                    }
                }
                if (woSer == null)
                {
                    loadingProgress++;
                    continue;
                }
                WorldObject w = null;
                // A SpriteID of -1 marks a definition with no sprite, so the object is built from
                // its position alone.
                if (woSer.SpriteID == -1)
                {
                    w = new WorldObject(t.Position);
                }
                else
                {
                    w = new WorldObject(DeRailGame.Instance.SpriteManager.GetSprite(woSer.SpriteID), woSer.Animation, t.Position);
                }
                w.BoundingRectangle = woSer.BoundingRectangle;
                // ConvertAll with an identity delegate builds a new list, so the object does not
                // share the tileset's collision list.
                w.collisionTypes = woSer.Collisions.ConvertAll<CollisionTypes>(delegate(CollisionTypes ct) { return ct; });
                w.physicsTypes = woSer.Physics;
                w.woType = woSer.ObjectType;
                w.Value = woSer.Value;
                w.ObjID = woSer.ObjID;
                w.SpriteID = woSer.SpriteID;
                // From here the type decides what gets built. Most types become a dedicated class
                // registered at once, a few are deferred to lists for the later passes, and any
                // type not listed falls through to registering the plain WorldObject.
                if (w.woType == WOType.WO_PLAYERSTART)
                {
                    // The player start sets the level's global start position and leaves an
                    // animated marker in the basic draw manager; the WorldObject itself is not
                    // registered.
                    LevelSettings.StartPosition = w.Position;
                    AnimatedObject ao = new AnimatedObject(w.Position, DeRailGame.Instance.SpriteManager.GetSprite(w.SpriteID), w.Animation);

                    objectManager.RegisterObject(ao);
                    GameState.Current.GetDrawManager("BasicDrawManager").Subscribe(ao);
                }
                else if (w.woType == WOType.WO_ENEMY_1)
                {
                    objectManager.RegisterObject(new HorizontalEnemy(w.Position, DeRailGame.Instance.SpriteManager.GetSprite(w.SpriteID), w.Animation));
                }
                else if (w.woType == WOType.WO_ENEMY_2)
                {
                    objectManager.RegisterObject(new VerticalEnemy(w.Position, DeRailGame.Instance.SpriteManager.GetSprite(w.SpriteID), w.Animation));
                }
                else if (w.woType == WOType.WO_ENEMY_3)
                {
                    objectManager.RegisterObject(new PlatformEnemy(w.Position, DeRailGame.Instance.SpriteManager.GetSprite(w.SpriteID), w.Animation));
                }
                else if (w.woType == WOType.WO_INVISIBLEENEMY)
                {
                    objectManager.RegisterObject(new InvisibleEnemy(w.Position));
                }
                else if (w.woType == WOType.WO_LEVELEND)
                {
                    // Shifted by 8 pixels on each axis from the tile position, e.g. a tile at (32,
                    // 48) places the level end at (40, 56).
                    objectManager.RegisterObject(new LevelEnd(w.Position + new Vector2(8,8), DeRailGame.Instance.SpriteManager.GetSprite(w.SpriteID), w.Animation));
                }
                else if (w.woType == WOType.WO_BREAKABLE)
                {
                    objectManager.RegisterObject(new BreakableBlock(w.Position, DeRailGame.Instance.SpriteManager.GetSprite(w.SpriteID)));
                }
                else if (w.woType == WOType.WO_EXTRABALL)
                {
                    objectManager.RegisterObject(new ExtraBall(w.Position, DeRailGame.Instance.SpriteManager.GetSprite(w.SpriteID)));
                }
                else if (w.woType == WOType.WO_SPEED)
                {
                    objectManager.RegisterObject(new Speed(w.Position, DeRailGame.Instance.SpriteManager.GetSprite(w.SpriteID), w.BoundingRectangle));
                }
                else if (w.woType == WOType.WO_CHECKPOINT)
                {
                    // Checkpoints are only collected here; grouping and registration happen after
                    // the loop.
                    checkpoints.Add(new Checkpoint(w.Position, DeRailGame.Instance.SpriteManager.GetSprite(w.SpriteID), w.BoundingRectangle));
                }
                else if (w.woType == WOType.WO_POINTS_1)
                {
                    // The five point types differ only in the amount read from GlobalSettings.
                    objectManager.RegisterObject(new ExtraPoints(w.Position, GlobalSettings.Instance.ExtraPointsValue_1, DeRailGame.Instance.SpriteManager.GetSprite(w.SpriteID)));
                }
                else if (w.woType == WOType.WO_POINTS_2)
                {
                    objectManager.RegisterObject(new ExtraPoints(w.Position, GlobalSettings.Instance.ExtraPointsValue_2, DeRailGame.Instance.SpriteManager.GetSprite(w.SpriteID)));
                }
                else if (w.woType == WOType.WO_POINTS_3)
                {
                    objectManager.RegisterObject(new ExtraPoints(w.Position, GlobalSettings.Instance.ExtraPointsValue_3, DeRailGame.Instance.SpriteManager.GetSprite(w.SpriteID)));
                }
                else if (w.woType == WOType.WO_POINTS_4)
                {
                    objectManager.RegisterObject(new ExtraPoints(w.Position, GlobalSettings.Instance.ExtraPointsValue_4, DeRailGame.Instance.SpriteManager.GetSprite(w.SpriteID)));
                }
                else if (w.woType == WOType.WO_POINTS_5)
                {
                    objectManager.RegisterObject(new ExtraPoints(w.Position, GlobalSettings.Instance.ExtraPointsValue_5, DeRailGame.Instance.SpriteManager.GetSprite(w.SpriteID)));
                }
                else if (w.woType == WOType.WO_SPRITE)
                {
                    objectManager.RegisterObject(new SpriteElement(w.Position, DeRailGame.Instance.SpriteManager.GetSprite(w.SpriteID), woSer.Animation));
                }
                else if (w.woType == WOType.WO_DFATRIGGER)
                {
                    // DFA triggers, starts and stops are matched by the number in Value after the
                    // loop.
                    dfaTriggers.Add(new DFATrigger(w.Position, w.BoundingRectangle, w.Value, w.SpriteID));
                }
                else if (w.woType == WOType.WO_DFASTART)
                {
                    dfaStarts.Add(w.Value, w.Position);
                }
                else if (w.woType == WOType.WO_DFASTOP)
                {
                    dfaEnds.Add(w.Value, w.Position);
                }
                else if (w.woType == WOType.WO_DFABLOCKSTOP)
                {
                    objectManager.RegisterObject(new DFABlockStopper(w.Position, w.BoundingRectangle));
                }
                else if (w.woType == WOType.WO_JAWLOWER || w.woType == WOType.WO_JAWUPPER)
                {
                    // Both jaw halves wait for the pairing pass at the end.
                    jawparts.Add(w);
                }
                else if (w.woType == WOType.WO_TRAMPOLINE)
                {
                    objectManager.RegisterObject(new Trampoline(w.Position, DeRailGame.Instance.SpriteManager.GetSprite(w.SpriteID), w.BoundingRectangle));
                }
                else if (w.woType == WOType.WO_FALLINGBLOCK)
                {
                    objectManager.RegisterObject(new FallingBlock(w.Position, DeRailGame.Instance.SpriteManager.GetSprite(w.SpriteID), w.BoundingRectangle));
                }
                else if (w.woType == WOType.WO_SPEEDTUBERIGHT)
                {
                    // The last argument picks the direction: true for the right tube, false for
                    // the left.
                    objectManager.RegisterObject(new SpeedTube(w.Position, DeRailGame.Instance.SpriteManager.GetSprite(w.SpriteID), w.BoundingRectangle, true));
                }
                else if (w.woType == WOType.WO_SPEEDTUBELEFT)
                {
                    objectManager.RegisterObject(new SpeedTube(w.Position, DeRailGame.Instance.SpriteManager.GetSprite(w.SpriteID), w.BoundingRectangle, false));
                }
                else if (w.woType == WOType.WO_WAYPOINTENEMY)
                {
                    // Waypoint enemies and waypoints are kept apart so each enemy can be moved
                    // onto its nearest waypoint later.
                    waypointEnemies.Add(new WaypointEnemy(w.Position, DeRailGame.Instance.SpriteManager.GetSprite(w.SpriteID), w.BoundingRectangle));
                }
                else if (w.woType == WOType.WO_ENEMYWAYPOINT)
                {
                    waypoints.Add(new EnemyWaypoint(w.Position, DeRailGame.Instance.SpriteManager.GetSprite(w.SpriteID), w.BoundingRectangle));
                }
                else if (w.woType == WOType.WO_FLAMETHROWER)
                {
                    objectManager.RegisterObject(new Flamethrower(w.Position, DeRailGame.Instance.SpriteManager.GetSprite(w.SpriteID), w.BoundingRectangle));
                    // A flamethrower tile yields two objects at the same spot: the sprite body and
                    // a separate flame that takes the tile's Value.
                    objectManager.RegisterObject(new FlamethrowerFlame(w.Position, w.BoundingRectangle, w.Value));
                }
                else if (w.woType == WOType.WO_BULLET)
                {
                    // Value is truncated to an int, e.g. 2.9 becomes 2.
                    objectManager.RegisterObject(new Bullet(w.Position, DeRailGame.Instance.SpriteManager.GetSprite(w.SpriteID), w.BoundingRectangle, (int)w.Value));
                }
                else if (w.woType == WOType.WO_ENEMYROLLING)
                {
                    objectManager.RegisterObject(new RollingEnemy(w.Position, DeRailGame.Instance.SpriteManager.GetSprite(w.SpriteID), w.BoundingRectangle));
                }
                else if (w.woType == WOType.WO_SLIDESTOP)
                {
                    objectManager.RegisterObject(new SlideStop(w.Position, w.BoundingRectangle));
                }
                else if (w.woType == WOType.WO_SLIDEVISUAL)
                {
                    AnimatedObject visualSlide = new AnimatedObject(w.Position, DeRailGame.Instance.SpriteManager.GetSprite(w.SpriteID), w.Animation);
                    objectManager.RegisterObject(visualSlide);
                    // Drawn by the FrontLayer draw manager rather than the basic one.
                    GameState.Current.GetDrawManager("FrontLayer").Subscribe(visualSlide);
                    visualSlide.seed = 0;
                }
                else if (w.woType == WOType.WO_CAMERABOUNDS)
                {
                    // Value selects which bound the marker sets. MinX and MinY take the marker's
                    // far edge, while MaxX and MaxY take its position: a Value 0 marker at X 64
                    // with width 16 gives MinX 80. Values other than 0 to 3 change nothing.
                    if (w.Value == 0)
                    {
                        camerabounds.MinX = w.Position.X + w.BoundingRectangle.Width;
                    }
                    else if (w.Value == 1)
                    {
                        camerabounds.MaxX = w.Position.X;
                    }
                    else if (w.Value == 3)
                    {
                        camerabounds.MaxY = w.Position.Y;
                    }
                    else if (w.Value == 2)
                    {
                        camerabounds.MinY = w.Position.Y + w.BoundingRectangle.Height;
                    }
                }
                else if (w.woType == WOType.WO_CAMERABOUNDS_TYPE)
                {
                    try
                    {
                        // Choosing a type is what gets the rule added to the puzzle state:
                        // cameraActive is only set here.
                        camerabounds.RuleType = (RuleType)w.Value;
                        cameraActive = true;
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("Could not cast \"" + ((int)w.Value).ToString() + "\" to a RuleType. " + e.ToString());
                    }
                }
                else if (w.woType == WOType.WO_CAMERABOUNDS_ACTIVATE)
                {
                    // Activators and deactivators are given the layer's single camerabounds rule.
                    objectManager.RegisterObject(new RuleActivator(w.Position, camerabounds));
                }
                else if (w.woType == WOType.WO_CAMERABOUNDS_DEACTIVATE)
                {
                    objectManager.RegisterObject(new RuleDeactivator(w.Position, camerabounds));
                }
                else if (w.woType == WOType.WO_CAMERABOUNDS_ACTIVE)
                {
                    // Marks the rule active from the start and records it as the puzzle state's
                    // ActiveStart, whether or not a type marker was seen.
                    camerabounds.Active = true;
                    PuzzleState.Current.ActiveStart = camerabounds;
                }
                else if (w.woType == WOType.WO_BOOSTPICKUP)
                {
                    objectManager.RegisterObject(new Boost(w.Position));
                }
                else
                {
                    objectManager.RegisterObject(w);
                }
                // Counted once per tile that had a definition, whichever branch ran.
                loadingProgress++;
            }
            // The rule joins the puzzle state's list only if some tile set its type.
            if (cameraActive)
            {
                PuzzleState.Current.Rules.Add(camerabounds);
            }

            statusMutex.WaitOne();
            loadingStatus = "Extracting Objects - Importing Layer - Setting up Waypoint Enemies...";
            statusMutex.ReleaseMutex();

            // Setup waypoints
            EnemyWaypoint.SetUpEnemyWaypoints(waypoints, objectManager, false);

            // Waypoints are registered only when there are at least two.
            if (waypoints.Count > 1)
            {
                foreach (EnemyWaypoint wp in waypoints)
                {
                    objectManager.RegisterObject(wp);
                }
            }

            // Each waypoint enemy adds one unit of work.
            totalLoadAmount += waypointEnemies.Count;
            // Setup waypoint enemies
            foreach (WaypointEnemy wpe in waypointEnemies)
            {
                // Each enemy is registered whether or not there are waypoints.
                objectManager.RegisterObject(wpe);
                // With no waypoints, the enemy stays where it was placed.
                if (waypoints.Count < 1)
                {
                    loadingProgress++;
                    continue;
                }
                // Finds the nearest waypoint by straight-line distance; the strict less-than keeps
                // the earlier waypoint on a tie.
                EnemyWaypoint closestWaypoint = waypoints[0];
                float closestDistance = Vector2.Distance(wpe.Position, closestWaypoint.Position);
                foreach (EnemyWaypoint wp in waypoints)
                {
                    if (Vector2.Distance(wpe.Position, wp.Position) < closestDistance)
                    {
                        closestWaypoint = wp;
                        closestDistance = Vector2.Distance(wpe.Position, wp.Position);
                    }
                }

                // Moves the enemy by half the waypoint's box from the waypoint's position. Box
                // sizes are ints, so halves round down: a waypoint at (100, 50) with a 16 by 17
                // box puts the enemy at (108, 58). OriginalPosition is set to match.
                wpe.Position = closestWaypoint.Position + new Vector2(closestWaypoint.BoundingRectangle.Width / 2, closestWaypoint.BoundingRectangle.Height / 2);
                wpe.OriginalPosition = wpe.Position;
                loadingProgress++;
            }

            statusMutex.WaitOne();
            loadingStatus = "Extracting Objects - Importing Layer - Setting up Death From Above..";
            statusMutex.ReleaseMutex();

            // One unit per DFA trigger.
            totalLoadAmount += dfaTriggers.Count;
            // Setup DFA's
            foreach (DFATrigger dfaT in dfaTriggers)
            {
                float dfaNumber = dfaT.DFANumber;

                // Find returns the first trigger in list order with the same number, so the first
                // trigger of each number is the one kept and each later one is folded into it.
                DFATrigger other = dfaTriggers.Find(delegate(DFATrigger t) { return t.DFANumber == dfaNumber; });

                // For a later trigger of a group, the kept trigger's world-space box is expanded
                // by this one's and stored as its transformed box. That box is then shifted back
                // by the kept trigger's position to give its local BoundingRectangle. The later
                // trigger itself is never registered.
                if (other != null && other.OID != dfaT.OID)
                {
                    Rectangle r = other.CalculateTransformedBoundingRectangle(other.Position).Expand(dfaT.CalculateTransformedBoundingRectangle(dfaT.Position));
                    other.TransformedBoundingRectangle = r;
                    r.X -= (int)other.Position.X;
                    r.Y -= (int)other.Position.Y;
                    other.BoundingRectangle = r;
                    // The kept trigger is registered only if its number had both a start and a
                    // stop, so UpdateNode runs only for registered triggers.
                    if (other.ObjectManager != null)
                    {
                        other.UpdateNode();
                    }
                }
                else if (dfaStarts.ContainsKey(dfaNumber) && dfaEnds.ContainsKey(dfaNumber))
                {
                    // Reached for the first trigger of a number. It gets its path and blocks and
                    // is registered only if both a start and a stop carry that number; otherwise
                    // it is dropped.
                    dfaT.StartPoint = dfaStarts[dfaNumber];
                    dfaT.EndPoint = dfaEnds[dfaNumber];
                    objectManager.RegisterObject(dfaT);
                    dfaT.AddBlocks();
                    loadingProgress++;
                }

            }

            statusMutex.WaitOne();
            loadingStatus = "Extracting Objects - Importing Layer - Setting up Checkpoints...";
            statusMutex.ReleaseMutex();

            totalLoadAmount += checkpoints.Count;
            // Setup Checkpoints
            foreach (Checkpoint checkpoint in checkpoints)
            {
                // Checkpoints are grouped by exact X position. As with DFA triggers, Find picks
                // the first in list order, which is the one registered, and each later one in the
                // same column widens it.
                Checkpoint other = checkpoints.Find(delegate(Checkpoint c) { return c.Position.X == checkpoint.Position.X; });
                if (other != null && other.OID != checkpoint.OID)
                {
                    Rectangle r = other.CalculateTransformedBoundingRectangle(other.Position).Expand(checkpoint.CalculateTransformedBoundingRectangle(checkpoint.Position));
                    other.TransformedBoundingRectangle = r;
                    // The text is placed at the centre of the merged box, e.g. a box at (96, 32)
                    // with width 16 and height 64 puts it at (104, 64).
                    other.CheckpointText.Position = new Vector2(r.Left + r.Width / 2, r.Top + r.Height / 2);
                    other.CheckpointText.OriginalPosition = other.CheckpointText.Position;
                    r.X -= (int)other.Position.X;
                    r.Y -= (int)other.Position.Y;
                    other.BoundingRectangle = r;
                    // No null check is needed here: the first checkpoint in a column is always
                    // registered before any later one reaches this branch.
                    other.UpdateNode();
                }
                else
                {
                    objectManager.RegisterObject(checkpoint);
                    // Each kept checkpoint gets an animated text object at its position, starting
                    // in the "Inactive" animation and drawn by the basic draw manager.
                    checkpoint.CheckpointText = new AnimatedObject(checkpoint.Position, DeRailGame.Instance.SpriteManager.GetSprite(541), "Inactive");
                    objectManager.RegisterObject(checkpoint.CheckpointText);
                    GameState.Current.GetDrawManager("BasicDrawManager").Subscribe(checkpoint.CheckpointText);
                }
                loadingProgress++;
            }
            // Beams are computed in a second loop so each one uses its final merged box; only
            // registered checkpoints have an ObjectManager.
            foreach (Checkpoint checkpoint in checkpoints)
            {
                if (checkpoint.ObjectManager != null)
                {
                    checkpoint.CalculateBeam();
                }
            }

            statusMutex.WaitOne();
            loadingStatus = "Extracting Objects - Importing Layer - Setting up Jaws...";
            statusMutex.ReleaseMutex();

            totalLoadAmount += jawparts.Count;
            // Setup jaws
            foreach (WorldObject jawpart in jawparts)
            {
                // Each upper jaw is paired with the first lower jaw at exactly the same X. Every
                // upper jaw needs such a lower jaw, or jawlower is null when used. Several upper
                // jaws at one X would share the same lower jaw.
                if (jawpart.woType == WOType.WO_JAWUPPER)
                {
                    WorldObject jawlower = jawparts.Find(delegate(WorldObject wo) { return wo.woType == WOType.WO_JAWLOWER && wo.Position.X == jawpart.Position.X; });
                    // The boolean marks the half, false for the upper and true for the lower; each
                    // half takes its own Value truncated to int.
                    objectManager.RegisterObject(new JawTrigger(new JawPart(jawpart.Position, DeRailGame.Instance.SpriteManager.GetSprite(jawpart.SpriteID), false, jawpart.BoundingRectangle, (int)jawpart.Value), new JawPart(jawlower.Position, DeRailGame.Instance.SpriteManager.GetSprite(jawlower.SpriteID), true, jawlower.BoundingRectangle, (int)jawlower.Value)));
                    // Progress counts one unit per jaw pair, added when the upper jaw is handled.
                    loadingProgress++;
                }
            }
        }
    }
}
