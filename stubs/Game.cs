// Stand-in for the game's classes that the plugin reads and calls; the game itself is not rebuilt.
using System;
using System.Collections.Generic;
using UnityEngine;

public class ExtEnum(string value, int index)
{
    public readonly int Index = index;
    public override string ToString() => value;
}

/// <summary>
/// OnModsInit, ShutDownProcess and the GameSession constructor have empty bodies here, so only
/// attached hooks do anything, unlike the game's own methods.
/// </summary>
public class RainWorld { public void OnModsInit() => On.RainWorld.Wrap(self => { })(this); }

public class RainWorldGame { public void ShutDownProcess() => On.RainWorldGame.Wrap(self => { })(this); }

public class GameSession { public GameSession(RainWorldGame game) => On.GameSession.Wrap((self, g) => { })(this, game); }

public static class StaticWorld
{
    /// <summary>
    /// The body here only appends a SlugNPC template with the scavenger as ancestor and no
    /// resistances; the game's method also sets the pup's own values.
    /// </summary>
    public static void InitSlugpup(List<CreatureTemplate> tempCreatureTemplates, CreatureTemplate scavengerTemplate) => On.StaticWorld.Wrap((list, scavenger) => list.Add(new CreatureTemplate(MoreSlugcats.MoreSlugcatsEnums.CreatureTemplateType.SlugNPC, scavenger, new(), new(), default)))(tempCreatureTemplates, scavengerTemplate);
}

public class CreatureTemplate
{
    public class Type(string value, int index) : ExtEnum(value, index)
    {
        public static readonly Type Scavenger = new("Scavenger", 0);
    }
    public struct Relationship { }
    public enum WaterRelationship { AirOnly, Amphibious }

    public Type type;
    public PathCost[] pathingPreferencesConnections = new PathCost[Enum.GetValues(typeof(MovementConnection.MovementType)).Length];
    public bool[] mappedNodeTypes = new bool[3];
    public bool doPreBakedPathing = true, canSwim;
    public float waterPathingResistance;
    public PathCost NPCTravelAversion;
    public WaterRelationship waterRelationship;

    /// <summary>
    /// Ancestor, tile resistances and default relationship are ignored here, and connections left
    /// unnamed keep a default cost whose legality is IllegalTile; the game's constructor uses these
    /// arguments.
    /// </summary>
    public CreatureTemplate(Type type, CreatureTemplate ancestor, List<TileTypeResistance> tileResistances, List<TileConnectionResistance> connectionResistances, Relationship defaultRelationship) => On.CreatureTemplate.Wrap((self, t, a, tiles, connections, r) =>
    {
        self.type = t;
        foreach (var c in connections) self.pathingPreferencesConnections[(int)c.movementType] = c.cost;
    })(this, type, ancestor, tileResistances, connectionResistances, defaultRelationship);
    public void SetDoubleReachUpConnectionParams(AItile.Accessibility start, AItile.Accessibility middle, AItile.Accessibility end) { }
    public void SetNodeType(AbstractRoomNode.Type nodeType, bool value) => mappedNodeTypes[nodeType.Index] = value;
    public bool MovementLegalInRelationToWater(bool deepWater, bool waterSurface) => waterRelationship == WaterRelationship.Amphibious || !deepWater && !waterSurface;
}

public record struct PathCost(float resistance, PathCost.Legality legality)
{
    // A connection that no resistance names is illegal.
    public enum Legality { IllegalTile, IllegalConnection, Allowed }
}

public class TileConnectionResistance(MovementConnection.MovementType movementType, float resistance, PathCost.Legality legality)
{
    public MovementConnection.MovementType movementType = movementType;
    public PathCost cost = new(resistance, legality);
}

public class TileTypeResistance { }

public class AItile { public enum Accessibility { Floor, Wall, Solid } }

public class AbstractRoomNode
{
    public class Type(string value, int index) : ExtEnum(value, index)
    {
        public static readonly Type SeaExit = new("SeaExit", 0), RegionTransportation = new("RegionTransportation", 1), Den = new("Den", 2);
    }
}

public class MovementConnection
{
    public enum MovementType { Standard, DoubleReachUp, NPCTransportation }
    public MovementType type;
    public WorldCoordinate destinationCoord;
}

/// <summary>
/// Only x and y here; the game's WorldCoordinate also carries a room and a node.
/// </summary>
public record struct WorldCoordinate(int x, int y);

public class DebugSprite { }

// Rooms use 20-pixel tiles above one floor.
public class Room
{
    public float floorY;
    public WorldCoordinate GetWorldCoordinate(Vector2 pos) => new((int)Math.Floor(pos.x / 20f), (int)Math.Floor(pos.y / 20f));
    public Vector2 MiddleOfTile(WorldCoordinate coord) => new(coord.x * 20f + 10f, coord.y * 20f + 10f);
    public Vector2 FindGroundBelow(Vector2 pos, ref Vector2 ground, float maxDistance) => ground = new(pos.x, Mathf.Max(floorY, pos.y - maxDistance));
}

public class BodyChunk { public Vector2 pos; }

public class PhysicalObject
{
    public Room room;
    public BodyChunk firstChunk = new();
    public List<Creature.Grasp> grabbedBy = new();
    public MoreSlugcats.SlugNPCAI.Food foodType = MoreSlugcats.SlugNPCAI.Food.NotCounted;
}

public class Creature : PhysicalObject
{
    public class Grasp { public PhysicalObject grabbed; }
    public Grasp[] grasps = new Grasp[2];
    public BodyChunk mainBodyChunk => firstChunk;
}

public struct InputPackage { public int x, y; public bool jmp; }

public class Player : Creature
{
    public InputPackage[] input = new InputPackage[10];
    public int FoodInStomach, MaxFoodInStomach = 4;
}

public class AbstractPhysicalObject { public PhysicalObject realizedObject; }

public class AbstractCreature : AbstractPhysicalObject
{
    public bool controlled;
    public Creature realizedCreature => realizedObject as Creature;
}

public class ItemTracker
{
    public class ItemRepresentation { public AbstractPhysicalObject representedItem; }
    public List<ItemRepresentation> items = new();
    public int ItemCount => items.Count;
    public ItemRepresentation GetRep(int index) => items[index];
}

public class PreyTracker
{
    public class CreatureRepresentation { public AbstractCreature representedCreature; }
    public CreatureRepresentation MostAttractivePrey;
}

public class PathFinder
{
    public List<WorldCoordinate> noWayBack = new();
    public bool CoordinatePossibleToGetBackFrom(WorldCoordinate coord) => !noWayBack.Contains(coord);
}

public class StandardPather : PathFinder
{
    public MovementConnection next;
    /// <summary>
    /// Returns the scripted connection whatever the origin, where the game follows a computed path.
    /// </summary>
    public MovementConnection FollowPath(WorldCoordinate originPos, bool actuallyFollowingThisPath) => next;
}

namespace RWCustom
{
    public static class Custom { }
}

namespace MoreSlugcats
{
    public static class MoreSlugcatsEnums
    {
        public static class CreatureTemplateType { public static readonly CreatureTemplate.Type SlugNPC = new("SlugNPC", 1); }
    }

    public class SlugNPCAI
    {
        public class BehaviorType(string value, int index) : ExtEnum(value, index)
        {
            public static readonly BehaviorType Idle = new("Idle", 0), GrabItem = new("GrabItem", 1), Attacking = new("Attacking", 2), OnHead = new("OnHead", 3), BeingHeld = new("BeingHeld", 4);
        }
        public class Food(string value, int index) : ExtEnum(value, index)
        {
            public static readonly Food NotCounted = new("NotCounted", -1), Fruit = new("Fruit", 0), Nut = new("Nut", 1), Fly = new("Fly", 2);
        }

        public Player cat;
        public AbstractCreature creature;
        public BehaviorType behaviorType = BehaviorType.Idle;
        public PhysicalObject grabTarget;
        public float[] foodPreference = new float[3];
        public ItemTracker itemTracker = new();
        public PreyTracker preyTracker = new();
        public PathFinder pathFinder = new StandardPather();

        public bool IsFull => cat.FoodInStomach >= cat.MaxFoodInStomach;
        public Food GetFoodType(PhysicalObject obj) => obj.foodType;
        public bool WantsToEatThis(PhysicalObject obj) => GetFoodType(obj) != Food.NotCounted;
        public bool HoldingThis(PhysicalObject obj) => Array.Exists(cat.grasps, grasp => grasp?.grabbed == obj);
        public bool AttackingPrey() => preyTracker.MostAttractivePrey != null;
        // The game's own decision is not rebuilt.
        public void Update() => On.MoreSlugcats.SlugNPCAI.WrapUpdate(self => self.DecideBehavior())(this);
        public void DecideBehavior() => On.MoreSlugcats.SlugNPCAI.WrapDecideBehavior(self => { })(this);
    }
}
