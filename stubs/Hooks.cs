// Stand-in for the generated On.* hook events: each wraps the game's body in the attached handlers.
using System;
using System.Collections.Generic;

namespace On
{
    internal static class Chain
    {
        // The first attached handler wraps the game's body, the last attached runs outermost.
        internal static O Wrap<O, H>(H hooks, O body, Func<H, O, O> bind) where H : Delegate
        {
            // The chain is rebuilt from the event's handlers on every call, and only methods that
            // call Wrap are hooked; MonoMod's generated hooks instead detour the game method
            // itself when a handler is attached.
            foreach (H hook in hooks?.GetInvocationList() ?? new Delegate[0]) body = bind(hook, body);
            return body;
        }
    }

    public static class RainWorld
    {
        public delegate void orig_OnModsInit(global::RainWorld self);
        public static event Action<orig_OnModsInit, global::RainWorld> OnModsInit;
        internal static orig_OnModsInit Wrap(orig_OnModsInit body) => Chain.Wrap(OnModsInit, body, (h, o) => s => h(o, s));
    }

    public static class RainWorldGame
    {
        public delegate void orig_ShutDownProcess(global::RainWorldGame self);
        public static event Action<orig_ShutDownProcess, global::RainWorldGame> ShutDownProcess;
        internal static orig_ShutDownProcess Wrap(orig_ShutDownProcess body) => Chain.Wrap(ShutDownProcess, body, (h, o) => s => h(o, s));
    }

    public static class GameSession
    {
        public delegate void orig_ctor(global::GameSession self, global::RainWorldGame game);
        public static event Action<orig_ctor, global::GameSession, global::RainWorldGame> ctor;
        internal static orig_ctor Wrap(orig_ctor body) => Chain.Wrap(ctor, body, (h, o) => (s, g) => h(o, s, g));
    }

    public static class StaticWorld
    {
        public delegate void orig_InitSlugpup(List<global::CreatureTemplate> tempCreatureTemplates, global::CreatureTemplate scavengerTemplate);
        public static event Action<orig_InitSlugpup, List<global::CreatureTemplate>, global::CreatureTemplate> InitSlugpup;
        internal static orig_InitSlugpup Wrap(orig_InitSlugpup body) => Chain.Wrap(InitSlugpup, body, (h, o) => (t, s) => h(o, t, s));
    }

    public static class CreatureTemplate
    {
        public delegate void orig_ctor_Type_CreatureTemplate_List1_List1_Relationship(global::CreatureTemplate self, global::CreatureTemplate.Type type, global::CreatureTemplate ancestor, List<TileTypeResistance> tileResistances, List<TileConnectionResistance> connectionResistances, global::CreatureTemplate.Relationship defaultRelationship);
        public static event Action<orig_ctor_Type_CreatureTemplate_List1_List1_Relationship, global::CreatureTemplate, global::CreatureTemplate.Type, global::CreatureTemplate, List<TileTypeResistance>, List<TileConnectionResistance>, global::CreatureTemplate.Relationship> ctor_Type_CreatureTemplate_List1_List1_Relationship;
        internal static orig_ctor_Type_CreatureTemplate_List1_List1_Relationship Wrap(orig_ctor_Type_CreatureTemplate_List1_List1_Relationship body) => Chain.Wrap(ctor_Type_CreatureTemplate_List1_List1_Relationship, body, (h, o) => (s, t, a, tr, cr, r) => h(o, s, t, a, tr, cr, r));
    }
}

namespace On.MoreSlugcats
{
    public static class SlugNPCAI
    {
        public delegate void orig_Update(global::MoreSlugcats.SlugNPCAI self);
        public static event Action<orig_Update, global::MoreSlugcats.SlugNPCAI> Update;
        internal static orig_Update WrapUpdate(orig_Update body) => Chain.Wrap(Update, body, (h, o) => s => h(o, s));

        public delegate void orig_DecideBehavior(global::MoreSlugcats.SlugNPCAI self);
        public static event Action<orig_DecideBehavior, global::MoreSlugcats.SlugNPCAI> DecideBehavior;
        internal static orig_DecideBehavior WrapDecideBehavior(orig_DecideBehavior body) => Chain.Wrap(DecideBehavior, body, (h, o) => s => h(o, s));
    }
}
