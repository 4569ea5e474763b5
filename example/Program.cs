/*
 * Acts as host for the plugin, then prints what its hooks do. Load must run first: it attaches the
 * plugin's hooks, and the template values and pup behavior printed later come from them. Main
 * prints the slugpup template's pathing and water settings, loads the scene file named by the
 * first argument through Scene, and runs one Update per tick, printing behavior, grab target and
 * input each time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using MoreSlugcats;
using UnityEngine;

namespace SmortPups;

// Does the host's part: loads the plugin as the mod loader and Unity do, then runs the game's calls on one pup.
public static class Program
{
    public static void Main(string[] args)
    {
        Load();
        var template = Slugpup();
        // Connection costs are indexed by the movement type's integer value, so each line reads,
        // for example, DoubleReachUp: Allowed.
        foreach (var type in new[] { MovementConnection.MovementType.DoubleReachUp, MovementConnection.MovementType.NPCTransportation }) Console.WriteLine($"{type}: {template.pathingPreferencesConnections[(int)type].legality}");
        foreach (var node in new[] { AbstractRoomNode.Type.SeaExit, AbstractRoomNode.Type.RegionTransportation, AbstractRoomNode.Type.Den }) Console.WriteLine($"{node}: {template.mappedNodeTypes[node.Index]}");
        Console.WriteLine($"canSwim: {template.canSwim}, water: {template.waterRelationship}, prebaked pathing: {template.doPreBakedPathing}");

        var game = new RainWorldGame();
        new GameSession(game);
        var ai = Scene(File.ReadAllLines(args[0]), out var ticks);
        // Without a ticks line the scene runs one tick.
        for (var tick = 1; tick <= ticks; tick++)
        {
            ai.Update();
            var target = ai.grabTarget == null ? "none" : $"{ai.GetFoodType(ai.grabTarget)} at {ai.grabTarget.firstChunk.pos.x},{ai.grabTarget.firstChunk.pos.y}";
            var input = ai.cat.input[0];
            Console.WriteLine($"tick {tick}: {ai.behaviorType}, grab target {target}, input x {input.x} y {input.y} jump {input.jmp}");
        }
        game.ShutDownProcess();
    }

    // The loader creates the plugin, Unity enables it, the game inits its mods.
    public static void Load()
    {
        // OnEnable is not public, so it is found by reflection and invoked on a fresh plugin
        // instance.
        typeof(SmortPupsMain).GetMethod("OnEnable", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(new SmortPupsMain(), null);
        new RainWorld().OnModsInit();
    }

    public static CreatureTemplate Slugpup()
    {
        var templates = new List<CreatureTemplate>();
        // The scavenger template is the pup's ancestor; InitSlugpup appends the pup's template to
        // the list, so it is the last entry.
        StaticWorld.InitSlugpup(templates, new CreatureTemplate(CreatureTemplate.Type.Scavenger, null, new(), new(), default));
        return templates[templates.Count - 1];
    }

    // One pup in a room, from the scene's lines.
    public static SlugNPCAI Scene(IEnumerable<string> lines, out int ticks)
    {
        var cat = new Player { room = new Room() };
        var ai = new SlugNPCAI { cat = cat, creature = new AbstractCreature { realizedObject = cat } };
        ticks = 1;
        foreach (var line in lines)
        {
            // Text after # is dropped and the rest split on spaces and tabs: 'item Nut 200 0 held
            // # note' gives five words, and blank lines give none.
            var word = line.Split('#')[0].Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (word.Length == 0) continue;
            // Every line of two or more words looks up its second word as a food; a name that is
            // no food, such as Rock, becomes NotCounted.
            var food = word.Length > 1 ? Named<SlugNPCAI.Food>(word[1]) ?? SlugNPCAI.Food.NotCounted : null;
            switch (word[0])
            {
                case "pup": cat.firstChunk.pos = At(word, 1); break;
                case "behavior": ai.behaviorType = Named<SlugNPCAI.BehaviorType>(word[1]); break;
                // 'pref Nut 1' sets foodPreference[1]; an unknown food has Index -1 and throws.
                case "pref": ai.foodPreference[food.Index] = float.Parse(word[2], CultureInfo.InvariantCulture); break;
                case "item":
                    var item = new PhysicalObject { foodType = food, firstChunk = { pos = At(word, 2) } };
                    // 'held' as the fifth word adds one empty grasp to grabbedBy, so the item
                    // counts as held.
                    if (word.Length > 4 && word[4] == "held") item.grabbedBy.Add(new Creature.Grasp());
                    ai.itemTracker.items.Add(new ItemTracker.ItemRepresentation { representedItem = new AbstractPhysicalObject { realizedObject = item } });
                    break;
                case "prey":
                    var prey = new Creature { foodType = food, firstChunk = { pos = At(word, 2) } };
                    ai.preyTracker.MostAttractivePrey = new PreyTracker.CreatureRepresentation { representedCreature = new AbstractCreature { realizedObject = prey } };
                    break;
                // The cast holds because SlugNPCAI starts with a StandardPather; the destination
                // words are tile coordinates.
                case "path": ((StandardPather)ai.pathFinder).next = new MovementConnection { type = Enum.Parse<MovementConnection.MovementType>(word[1]), destinationCoord = new WorldCoordinate(int.Parse(word[2]), int.Parse(word[3])) }; break;
                case "controlled": ai.creature.controlled = true; break;
                case "ticks": ticks = int.Parse(word[1]); break;
                default: throw new FormatException("unknown scene line: " + line);
            }
        }
        return ai;
    }

    // The game's named values, looked up by name; null where there is none.
    private static T Named<T>(string name) where T : class => typeof(T).GetField(name)?.GetValue(null) as T;

    /// <summary>
    /// Invariant culture makes '1.5' parse the same in every locale.
    /// </summary>
    private static Vector2 At(string[] word, int index) => new(float.Parse(word[index], CultureInfo.InvariantCulture), float.Parse(word[index + 1], CultureInfo.InvariantCulture));
}
