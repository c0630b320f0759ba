/*
 * Small enums used across the plugin, each member pinned to an explicit value so its numbering
 * stays fixed if members are reordered.
 */
namespace PerfWatcher
{
    /// <summary>
    /// Backed by byte, so a value takes one byte where it is stored, and any new member must stay
    /// within 0 to 255.
    /// </summary>
    internal enum BKind : byte
    {
        Frame = 0,
        Patch = 1,
        Life = 2,
        Coro = 3,
        Rpc = 4,
        Game = 5,
        Engine = 6,
    }

    internal enum Corner
    {
        TopLeft = 0,
        TopRight = 1,
        BottomLeft = 2,
        BottomRight = 3,
    }

    internal enum KeyAction
    {
        None = 0,
        Toggle = 1,
        Page = 2,
        Snapshot = 3,
        DayToggle = 4,
        DayView = 5,
    }

    internal enum PGroup
    {
        Scripts = 0,
        Physics = 1,
        Animation = 2,
        Render = 3,
        UI = 4,
        Wait = 5,
        Loading = 6,
        Netcode = 7,
        Audio = 8,
        Engine = 9,
    }

    internal enum TimingScope
    {
        Lite = 0,
        Full = 1,
    }
}
