/*
 * Attaches per-player AI jump state to each Player without changing the Player type. A
 * ConditionalWeakTable lazily creates one Data object per Player on its first GetCustomData call.
 * JumpConnection describes a single jump from a start point to an end point within a room.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using RWCustom;
using UnityEngine;
using static MoreSlugcats.SlugNPCAI;

namespace SmortPups;

public static class PupCWT
{
    /// <summary>
    /// GetOrCreateValue returns the existing Data for this Player or builds one with default
    /// fields, so callers never receive null. The weak table does not keep a Player alive once
    /// nothing else references it.
    /// </summary>
    public static Data GetCustomData(this Player self) => table.GetOrCreateValue(self);
    private static ConditionalWeakTable<Player, Data> table = new();

    public class Data
    {
        public bool keepJump;
        public bool reallyJump;
        public Vector2 jumpPos;
        public List<MovementConnection> storedConns = new List<MovementConnection>();
        public List<DebugSprite> dbsprts = new List<DebugSprite>();
        public List<DebugSprite> jmpsprts = new List<DebugSprite>();
        public List<JumpConnection> jumpConns = new List<JumpConnection>();
        public int keepDir;
        public int timeSinceJump;
        public int timeSinceSprite;
        public int lastWalljumpDir;
        public bool walljumping;
        public bool superjumping;
        public JumpConnection currJump;
        public bool doingJump;
        public bool reachedend;
        public int doingJumpTime;
        public int walljumpindex;
        public int holddirlength;
    }
}

public class JumpConnection
{
    public Vector2 startpos;
    public Vector2 endpos;
    public float dist;
    public bool walljump;
    public bool longjump;
    public bool temp;
    public List<Vector2> walljumppoints = new List<Vector2>();
    public Room room;

    public JumpConnection(Room room, Vector2 startpos, 
        Vector2 endpos, float dist, bool walljump, bool longjump, bool temp)
    {
        this.room = room;
        this.startpos = startpos;
        this.endpos = endpos;
        this.dist = dist;
        this.walljump = walljump;
        this.longjump = longjump;
        this.temp = temp;
    }
}
