/*
 * Pulls the map's layers whose tileset matches no loaded regular tileset out of the map, turns
 * each into a WOTileLayer, and adds that layer's objects to the current game state's
 * ObjectManager. The removed layers are returned so SpawnObjects can add their objects again
 * later. After extraction, world objects that collide on all four sides drop the collision sides
 * that face a directly adjacent such object. Progress goes out through ref parameters:
 * totalLoadAmount grows as work is found, loadingProgress counts finished steps, and loadingStatus
 * is only written while statusMutex is held.
 */
using System;
using Tilesets;
using DeRail_2D.Components.Objects;
using System.Collections.Generic;
using System.Threading;
using DeRail_2D.Components.GameStates;
using JumpnBounce.Objects;
using DeRail_2D;
using Physics = DeRail_2D.Components.Physics;

namespace JumpnBounce
{
    public class ObjectExtractor
    {
        public static List<WOTileLayer> ExtractObjects(ref Tilemap map, ref List<Tileset> tilesets, ref List<WOTileset> WOT, ref int totalLoadAmount, ref int loadingProgress, ref string loadingStatus, ref Mutex statusMutex)
        {
            List<WOTileLayer> retList = new List<WOTileLayer>();
            if (map == null)
            {
                return retList;
            }
            try
            {
                // Resets the static WorldObject.WOCount before any layer spawns objects.
                WorldObject.WOCount = 0;
                List<TileLayer> WOList = new List<TileLayer>();

                // Find Special Layers & Clear Map Tile Layers
                totalLoadAmount += map.NumLayers;
                // Special layers are only collected here and removed after the loop, because
                // removing items from map.TileLayers while enumerating it would break the foreach.
                foreach (TileLayer TL in map.TileLayers)
                {
                    statusMutex.WaitOne();
                    loadingStatus = "Extracting Objects - Checking Layer...";
                    statusMutex.ReleaseMutex();

                    bool isNormal = false;
                    foreach (Tileset TS in tilesets)
                    {
                        // A layer counts as normal when its TilesetName exactly equals the Name of
                        // a loaded tileset. Any layer without a match is treated as an object
                        // layer.
                        if (TS.Name.Equals(TL.TilesetName))
                        {
                            isNormal = true;
                            break;
                        }
                    }

                    if (!isNormal)
                    {
                        statusMutex.WaitOne();
                        loadingStatus = "Extracting Objects - Importing Layer...";
                        statusMutex.ReleaseMutex();

                        // Load the special-layer as a normal layer
                        WOTileLayer WOTL = new WOTileLayer(DeRail_2D.DeRailGame.Instance, TL);

                        // Spawn the special-layer objects
                        WOTL.AddToObjectManager(GameState.Current.ObjectManager, WOT, ref totalLoadAmount, ref loadingProgress, ref loadingStatus, ref statusMutex);

                        // Push it to WOTLs
                        retList.Add(WOTL);

                        // Add it to WOLayerRemoval list
                        WOList.Add(TL);
                    }
                    loadingProgress++;
                }

                // Delete the special-layers from the Map
                foreach (TileLayer TL in WOList)
                {
                    map.TileLayers.Remove(TL);
                }
                WOList.Clear();
            }
            catch (Exception e)
            {
                string str = e.Message;
                throw;
            }

            
            statusMutex.WaitOne();
            loadingStatus = "Extracting Objects - Combining Masses...";
            statusMutex.ReleaseMutex();


            // Eliminate unneeded sides of those objects
            List<DeRailObject> allWOs = GameState.Current.ObjectManager.Objects;
            // This list is built once, before any sides are removed, so later removals do not drop
            // objects from the set being processed.
            List<DeRailObject> WOs = allWOs.FindAll(o => o is WorldObject && o.collisionTypes.Contains(Physics.CollisionTypes.Bottom) && o.collisionTypes.Contains(Physics.CollisionTypes.Top) && o.collisionTypes.Contains(Physics.CollisionTypes.Left) && o.collisionTypes.Contains(Physics.CollisionTypes.Right));
            totalLoadAmount += WOs.Count;
            foreach (DeRailObject current in WOs)
            {
                List<DeRailObject> ObjectsNear = WOs.FindAll(w => (Math.Abs(w.Position.X - current.Position.X) <= w.BoundingRectangle.Width && w.Position.Y == current.Position.Y) || (Math.Abs(w.Position.Y - current.Position.Y) <= w.BoundingRectangle.Height && w.Position.X == current.Position.X));
                totalLoadAmount += ObjectsNear.Count;
                for (int i = 0; i < ObjectsNear.Count; i++)
                {
                    loadingProgress++;
                    if (ObjectsNear[i] is WorldObject && ObjectsNear[i] != current)
                    {
                        // Each neighbour shares either X or Y with current, so only one branch
                        // applies. A neighbour at exactly the same position matches no branch and
                        // removes nothing.
                        if (ObjectsNear[i].Position.X > current.Position.X)
                        {
                            current.collisionTypes.Remove(Physics.CollisionTypes.Right);
                        }
                        else if (ObjectsNear[i].Position.X < current.Position.X)
                        {
                            current.collisionTypes.Remove(Physics.CollisionTypes.Left);
                        }
                        else if (ObjectsNear[i].Position.Y > current.Position.Y)
                        {
                            current.collisionTypes.Remove(Physics.CollisionTypes.Bottom);
                        }
                        else if (ObjectsNear[i].Position.Y < current.Position.Y)
                        {
                            current.collisionTypes.Remove(Physics.CollisionTypes.Top);
                        }
                    }
                }
                ObjectsNear.Clear(); ObjectsNear = null;
                loadingProgress++;
            }
            WOs.Clear(); WOs = null;
            return retList;
        }

        /// <summary>
        /// Adds the objects of already extracted layers back to the current ObjectManager, in list
        /// order, using the same progress counters. This does not repeat the side removal done in
        /// ExtractObjects. A null list does nothing.
        /// </summary>
        public static void SpawnObjects(ref List<WOTileset> WOT, ref List<WOTileLayer> WOTLs, ref int totalLoadAmount, ref int loadingProgress, ref string loadingStatus, ref Mutex statusMutex)
        {
            if (WOTLs == null)
            {
                return;
            }

            try
            {
                foreach (WOTileLayer WOTL in WOTLs)
                {
                    WOTL.AddToObjectManager(GameState.Current.ObjectManager, WOT, ref totalLoadAmount, ref loadingProgress, ref loadingStatus, ref statusMutex);
                }
            }
            catch (Exception e)
            {
                string msg = e.Message;
                throw;
            }
        }
    }
}
