/*
 * Registers game hooks once mods finish initializing and changes slugpup behavior in two ways. The
 * slugpup template is edited so its pathfinding may use DoubleReachUp connections and water. The
 * per-tick AI update then steers the pup through a short scripted jump whenever its path reaches
 * such a connection, keeping progress in the Player's attached Data. A decision hook lets an idle
 * or food-seeking pup switch its target to the best-scoring edible item. Session creation and
 * process shutdown both call ClearMemory.
 */
using System;
using System.Collections.Generic;
using System.Reflection.Emit;
using System.Security.Permissions;
using RWCustom;
using UnityEngine;
using Object = UnityEngine.Object;
using Vector2 = UnityEngine.Vector2;

using static System.Reflection.Emit.OpCodes;
using static SmortPups.PupCWT;
using static MoreSlugcats.MoreSlugcatsEnums;

namespace SmortPups;

[BepInEx.BepInPlugin(PLUGIN_GUID, PLUGIN_NAME, PLUGIN_VERSION)]
public partial class SmortPupsMain : BepInEx.BaseUnityPlugin
{
    private void OnEnable()
    {
        On.RainWorld.OnModsInit += RainWorldOnOnModsInit;
    }

    public const string PLUGIN_GUID = "WELLENIX.SmortPups";
    public const string PLUGIN_NAME = "Smort Pups";
    public const string PLUGIN_VERSION = "1.1.1";

    /// <summary>
    /// Guards against attaching every hook a second time if OnModsInit runs more than once; it is
    /// set only after all hooks are attached.
    /// </summary>
    private bool IsInit;

    private void RainWorldOnOnModsInit(On.RainWorld.orig_OnModsInit orig, RainWorld self)
    {
        // The original initialization runs first; any failure while adding hooks is logged and
        // then rethrown.
        orig.Invoke(self);

        try
        {
            if (IsInit) return;
            #region Hook Creation

            //prepare intiial pathfinding
            On.CreatureTemplate.ctor_Type_CreatureTemplate_List1_List1_Relationship += CreatureTemplatector;
            //do spesial shit with pup behaviour
            On.MoreSlugcats.SlugNPCAI.Update += SlugNPCAIctor;
            On.MoreSlugcats.SlugNPCAI.DecideBehavior += DecideBehaviorctor;
            On.RainWorldGame.ShutDownProcess += RainWorldGameOnShutDownProcess;
            On.GameSession.ctor += GameSessionOnctor;
            //templates
            On.StaticWorld.InitSlugpup += InitSlugpupctor;

            #endregion
            
            IsInit = true;
        }
        catch (Exception e) { Logger.LogError(e); throw; }
    }

    private void InitSlugpupctor(On.StaticWorld.orig_InitSlugpup orig, List<CreatureTemplate> tempCreatureTemplates, CreatureTemplate scavengerTemplate)
    {
        orig(tempCreatureTemplates, scavengerTemplate);
        // Treats the list's last entry as the template orig just added, and edits it only when its
        // type is SlugNPC.
        if (CreatureTemplateType.SlugNPC == tempCreatureTemplates[tempCreatureTemplates.Count - 1].type)
        {
            tempCreatureTemplates[tempCreatureTemplates.Count - 1].SetDoubleReachUpConnectionParams(AItile.Accessibility.Wall, AItile.Accessibility.Solid, AItile.Accessibility.Wall);
            // DoubleReachUp becomes an allowed connection at resistance 2, while NPCTransportation
            // is marked an illegal connection so paths never use it.
            tempCreatureTemplates[tempCreatureTemplates.Count - 1].pathingPreferencesConnections[(int)MovementConnection.MovementType.DoubleReachUp] = new TileConnectionResistance(MovementConnection.MovementType.DoubleReachUp, 2f, PathCost.Legality.Allowed).cost;
            tempCreatureTemplates[tempCreatureTemplates.Count - 1].pathingPreferencesConnections[(int)MovementConnection.MovementType.NPCTransportation] = new TileConnectionResistance(MovementConnection.MovementType.NPCTransportation, 2f, PathCost.Legality.IllegalConnection).cost;
            tempCreatureTemplates[tempCreatureTemplates.Count - 1].doPreBakedPathing = false;
            tempCreatureTemplates[tempCreatureTemplates.Count - 1].waterPathingResistance = 2;
            tempCreatureTemplates[tempCreatureTemplates.Count - 1].canSwim = true;
            tempCreatureTemplates[tempCreatureTemplates.Count - 1].NPCTravelAversion = new PathCost(100, PathCost.Legality.IllegalTile);
            tempCreatureTemplates[tempCreatureTemplates.Count - 1].SetNodeType(AbstractRoomNode.Type.SeaExit, false);
            tempCreatureTemplates[tempCreatureTemplates.Count - 1].SetNodeType(AbstractRoomNode.Type.RegionTransportation, true);
            tempCreatureTemplates[tempCreatureTemplates.Count - 1].SetNodeType(AbstractRoomNode.Type.Den, false);

            tempCreatureTemplates[tempCreatureTemplates.Count - 1].waterRelationship = CreatureTemplate.WaterRelationship.Amphibious;
            Logger.LogMessage("slugpup " +
                (tempCreatureTemplates[tempCreatureTemplates.Count - 1].MovementLegalInRelationToWater(true, true) ? "is amphibious" : "is not amphibious"));
        }
    }

    private void CreatureTemplatector(On.CreatureTemplate.orig_ctor_Type_CreatureTemplate_List1_List1_Relationship orig, CreatureTemplate self, CreatureTemplate.Type type, CreatureTemplate ancestor, List<TileTypeResistance> tileResistances, List<TileConnectionResistance> connectionResistances, CreatureTemplate.Relationship defaultRelationship)
    {
        orig(self, type, ancestor, tileResistances, connectionResistances, defaultRelationship);
    }

    private void SlugNPCAIctor(On.MoreSlugcats.SlugNPCAI.orig_Update orig, MoreSlugcats.SlugNPCAI self)
    {
        orig(self);
        var data = self.cat.GetCustomData();
        // Counts ticks even for player-controlled or roomless pups, since it increments before the
        // early return.
        data.timeSinceJump++;
        if (self.creature.controlled || self.cat.room == null) return;
        var pos = self.cat.mainBodyChunk.pos;
        // A new jump is started only when none is running, so one path step is followed until it
        // ends or times out.
        if (!data.doingJump)
        {
            // jump up the next connection of the path where it is a DoubleReachUp
            var connection = (self.pathFinder as StandardPather)?.FollowPath(self.cat.room.GetWorldCoordinate(pos), true);
            // connection is null when the pather is not a StandardPather or the path yields no
            // step; only a DoubleReachUp step triggers the scripted jump.
            if (connection != null && connection.type == MovementConnection.MovementType.DoubleReachUp)
            {
                var end = self.cat.room.MiddleOfTile(connection.destinationCoord);
                // The target is the middle of the destination tile; the counters are reset so the
                // steps below begin at tick 1 on this same tick.
                data.currJump = new JumpConnection(self.cat.room, pos, end, (end - pos).magnitude, false, false, true);
                data.doingJump = true;
                data.doingJumpTime = 0;
                data.timeSinceJump = 0;
                data.reachedend = false;
            }
        }
        if (data.doingJump)
        {
            data.doingJumpTime++;
            // hold up and toward the end, and jump for the first ticks
            self.cat.input[0].y = 1;
            // Math.Sign gives -1, 0 or 1, so the pup presses left, nothing, or right depending on
            // which side the target lies.
            self.cat.input[0].x = Math.Sign(data.currJump.endpos.x - pos.x);
            // Jump is held while doingJumpTime is 1 through 10 and released afterwards.
            self.cat.input[0].jmp = data.doingJumpTime <= 10;
            if ((data.currJump.endpos - pos).magnitude < 20f) data.reachedend = true;
            // The jump ends within 20 units of the target or after 40 ticks; a jump that falls
            // short clears at tick 40, and the next tick may start a new one.
            if (data.reachedend || data.doingJumpTime >= 40)
            {
                data.doingJump = false;
                data.currJump = null;
            }
        }
    }
    
    private void DecideBehaviorctor(On.MoreSlugcats.SlugNPCAI.orig_DecideBehavior orig, MoreSlugcats.SlugNPCAI self)
    {
        orig(self);
        var carried = self.behaviorType == MoreSlugcats.SlugNPCAI.BehaviorType.OnHead ||
                      self.behaviorType == MoreSlugcats.SlugNPCAI.BehaviorType.BeingHeld;
        // Leaves player-controlled, carried and full pups to the original decision.
        if(!self.creature.controlled && !carried && !self.IsFull)
        {
            //search for food if comfortable
            if (self.behaviorType == MoreSlugcats.SlugNPCAI.BehaviorType.Idle || (self.behaviorType == MoreSlugcats.SlugNPCAI.BehaviorType.GrabItem && self.grabTarget != null && self.WantsToEatThis(self.grabTarget) && !self.HoldingThis(self.grabTarget)) || (self.behaviorType == MoreSlugcats.SlugNPCAI.BehaviorType.Attacking && self.AttackingPrey()))
            {
                if (self.cat.grasps[0] == null || !self.WantsToEatThis(self.cat.grasps[0].grabbed))
                {
                    //check if it is eating already
                    float preyScore = 0f;
                    float bestScore = 0f;
                    PhysicalObject bestItem = null;

                    // When hunting, the current prey gets a score with the same formula as items
                    // so the two can be compared.
                    if (self.behaviorType == MoreSlugcats.SlugNPCAI.BehaviorType.Attacking && self.AttackingPrey())
                    {
                        var food = self.GetFoodType(self.preyTracker.MostAttractivePrey.representedCreature.realizedCreature);
                        // The preference bonus is 0 for NotCounted or an index of -1, otherwise
                        // the foodPreference entry for that food.
                        float prefvalue = food != MoreSlugcats.SlugNPCAI.Food.NotCounted ? food.Index == -1 ? 0 : self.foodPreference[food.Index] : 0;
                        preyScore = Mathf.Max(1f - (self.preyTracker.MostAttractivePrey.representedCreature.realizedCreature.mainBodyChunk.pos - self.cat.mainBodyChunk.pos).magnitude / 2000f, 0f) * (1f + prefvalue);
                    }
                    for (int i = 0; i < self.itemTracker.ItemCount; i++)
                    {
                        ItemTracker.ItemRepresentation repitem = self.itemTracker.GetRep(i);
                        var p = Vector2.zero;
                        // Candidates must be realized, edible, held by nobody, and have ground
                        // below them within 200 units that the pather can get back from.
                        if (repitem.representedItem.realizedObject != null && !self.HoldingThis(repitem.representedItem.realizedObject) && repitem.representedItem.realizedObject.grabbedBy.Count == 0 && self.pathFinder.CoordinatePossibleToGetBackFrom(self.cat.room.GetWorldCoordinate(self.cat.room.FindGroundBelow(repitem.representedItem.realizedObject.firstChunk.pos, ref p, 200f))) && self.WantsToEatThis(repitem.representedItem.realizedObject))
                        {
                            var food = self.GetFoodType(repitem.representedItem.realizedObject);
                            float prefvalue = food != MoreSlugcats.SlugNPCAI.Food.NotCounted ? food.Index == -1 ? 0 : self.foodPreference[food.Index] : 0;
                            // Score is max(1 - distance/2000, 0) times (1 + preference): 500 units
                            // away with preference 0.5 gives 0.75 * 1.5 = 1.125; 2000 or more
                            // units gives 0.
                            float score = Mathf.Max(1f - (repitem.representedItem.realizedObject.firstChunk.pos - self.cat.mainBodyChunk.pos).magnitude / 2000f, 0f) * (1f + prefvalue);

                            // Strict comparison keeps the earlier item on ties and rejects zero
                            // scores.
                            if (score > bestScore) 
                            {
                                bestItem = repitem.representedItem.realizedObject;
                                bestScore = score;
                            }
                        }
                    }
                    // An item replaces the prey only if it scores strictly higher; with no prey,
                    // preyScore stays 0 so any positive item wins.
                    if (bestScore > preyScore && bestItem != null)
                    {
                        self.grabTarget = bestItem;
                        self.behaviorType = MoreSlugcats.SlugNPCAI.BehaviorType.GrabItem;
                    }
                }
            }
        }
    }

    private void RainWorldGameOnShutDownProcess(On.RainWorldGame.orig_ShutDownProcess orig, RainWorldGame self)
    {
        orig(self);
        // Runs after shutdown and again when a new GameSession is built, so both ends of a session
        // reach the same reset point.
        ClearMemory();
    }

    private void GameSessionOnctor(On.GameSession.orig_ctor orig, GameSession self, RainWorldGame game)
    {
        orig(self, game);
        ClearMemory();
    }

    private void ClearMemory()
    {
    }
}
