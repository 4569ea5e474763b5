/*
 * Runs the plugin's hooks on pups built by the example host's Scene and checks their effect on the
 * slugpup template, on food and prey choice, on cases where the game's own decision must stand,
 * and on the double reach-up jump. The hooks are static events attached once, so every test shares
 * them.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;
using static MoreSlugcats.SlugNPCAI;

namespace SmortPups.Tests;

// Pups are built from scene lines by the example host, which joins the plugin as the game does.
public class PupTests
{
    /// <summary>
    /// A static constructor runs once before the class is first used, so the hooks are attached
    /// once for all tests.
    /// </summary>
    static PupTests() => Program.Load();

    private static MoreSlugcats.SlugNPCAI Pup(params string[] scene) => Program.Scene(scene, out _);

    /// <summary>
    /// Tile (2,3) has its middle at 2*20+10 = 50 and 3*20+10 = 70, the jump end the climb test
    /// expects.
    /// </summary>
    private const string Climb = "path DoubleReachUp 2 3";

    [Fact]
    public void SlugpupTemplateGetsPupPathingAndWaterRules()
    {
        var template = Program.Slugpup();
        Assert.Equal(PathCost.Legality.Allowed, template.pathingPreferencesConnections[(int)MovementConnection.MovementType.DoubleReachUp].legality);
        Assert.Equal(PathCost.Legality.IllegalConnection, template.pathingPreferencesConnections[(int)MovementConnection.MovementType.NPCTransportation].legality);
        Assert.False(template.doPreBakedPathing);
        Assert.Equal(2f, template.waterPathingResistance);
        Assert.True(template.canSwim);
        Assert.Equal(CreatureTemplate.WaterRelationship.Amphibious, template.waterRelationship);
        Assert.Equal(new[] { false, true, false }, template.mappedNodeTypes);
    }

    [Fact]
    public void ModInitTwiceAttachesTheHooksOnce()
    {
        // Mod init has already run in Load; this second run must not attach the hooks again, so
        // the message appears once.
        new RainWorld().OnModsInit();
        var console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { Program.Slugpup(); }
        finally { Console.SetOut(console); }
        Assert.Single(log.ToString().Split('\n'), line => line.Contains("slugpup is amphibious"));
    }

    [Fact]
    public void IdlePupGoesForTheBestScoringFood()
    {
        // Fruit's preference stays 0, so the Nut at 200 beats the nearer Fruit at 100.
        var pup = Pup("pref Nut 1", "item Nut 200 0", "item Fruit 100 0");
        pup.Update();
        Assert.Same(BehaviorType.GrabItem, pup.behaviorType);
        Assert.Same(Food.Nut, pup.GetFoodType(pup.grabTarget));
    }

    [Fact]
    public void HeldInedibleAndUnreachableItemsAreSkipped()
    {
        var pup = Pup("item Fruit 100 0 held", "item Rock 100 0", "item Nut 400 0", "item Fruit 1000 0");
        // Tile (20,0) holds x 400 since 400/20 = 20, so the Nut is unreachable; the held Fruit and
        // the inedible Rock go too, leaving the Fruit at 1000.
        pup.pathFinder.noWayBack.Add(new WorldCoordinate(20, 0));
        pup.Update();
        Assert.Equal(1000f, pup.grabTarget.firstChunk.pos.x);
    }

    [Fact]
    public void ItemMustOutscoreTheAttackedPrey()
    {
        var pup = Pup("behavior Attacking", "prey Fly 100 0", "item Fruit 200 0");
        pup.Update();
        Assert.Same(BehaviorType.Attacking, pup.behaviorType);
        // With all preferences 0 the Fruit does not outscore the Fly; raised to 1 it does.
        pup.foodPreference[Food.Fruit.Index] = 1f;
        pup.Update();
        Assert.Same(BehaviorType.GrabItem, pup.behaviorType);
    }

    [Theory]
    [InlineData("controlled")]
    [InlineData("behavior BeingHeld")]
    [InlineData("full")]
    [InlineData("eating")]
    public void PupKeepsTheGamesDecision(string state)
    {
        // 'full' and 'eating' pass an empty line, which Scene skips; their state is set below.
        var pup = Pup(state is "full" or "eating" ? "" : state, "item Fruit 100 0");
        if (state == "full") pup.cat.FoodInStomach = pup.cat.MaxFoodInStomach;
        if (state == "eating") pup.cat.grasps[0] = new Creature.Grasp { grabbed = new PhysicalObject { foodType = Food.Nut } };
        var decision = pup.behaviorType;
        pup.Update();
        Assert.Same(decision, pup.behaviorType);
        Assert.Null(pup.grabTarget);
    }

    [Fact]
    public void PupJumpsUpADoubleReachUpUntilItReachesTheEnd()
    {
        // The pup starts at (10,10), in tile (0,0).
        var pup = Pup("pup 10 10", Climb);
        pup.Update();
        var data = pup.cat.GetCustomData();
        Assert.Equal(new Vector2(50f, 70f), data.currJump.endpos);
        Assert.Equal((1, 1, true), (pup.cat.input[0].x, pup.cat.input[0].y, pup.cat.input[0].jmp));
        for (var tick = 0; tick < 10; tick++) pup.Update();
        Assert.False(pup.cat.input[0].jmp);
        Assert.True(data.doingJump);
        // (50,60) is in the destination tile (2,3), which ends the jump.
        pup.cat.firstChunk.pos = new Vector2(50f, 60f);
        pup.Update();
        Assert.True(data.reachedend);
        Assert.False(data.doingJump);
        Assert.Null(data.currJump);
    }

    [Fact]
    public void ControlledPupDoesNotJump()
    {
        var pup = Pup("pup 10 10", Climb, "controlled");
        pup.Update();
        Assert.False(pup.cat.GetCustomData().doingJump);
        Assert.False(pup.cat.input[0].jmp);
    }
}
