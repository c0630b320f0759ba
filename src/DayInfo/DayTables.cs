/*
 * Supplies short text descriptions for weathers, interiors and events, read from three "Name =
 * description" text files next to the plugin assembly. EnsureLoaded must run before any lookup. It
 * builds each table once, falling back to the built-in defaults when no file exists, and writes
 * those defaults out as the file. Weather, Interior and Event then look up a trimmed name
 * case-insensitively, and return null when there is no usable description, so callers can treat
 * null as "show nothing".
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using BepInEx;

namespace PerfWatcher.DayInfo
{
    /// Player-editable description tables. One file per category, "Name = description".
    /// Missing files are written with defaults on first run so people can find and edit them.
    internal static class DayTables
    {
        /// <summary>
        /// The three lookup tables, all null until EnsureLoaded runs, which Get tolerates by
        /// returning null. Each dictionary ignores key case because Load builds them with
        /// OrdinalIgnoreCase.
        /// </summary>
        internal static Dictionary<string, string> Weathers, Interiors, Events;
        /// <summary>
        /// Once-only guard, so the files are read (or written) a single time per process run.
        /// </summary>
        static bool _loaded;

        /// <summary>
        /// Built-in weather table in the same "Name = description" format the files use. It is
        /// parsed as the fallback and also written verbatim as the body of a missing file.
        /// </summary>
        const string WeatherDefaults =
@"None = Nothing special
Rainy = Quicksand patches outside
Stormy = Lightning strikes metal outside, including carried items
Foggy = Thick fog outside cuts visibility
Flooded = Water rises through the day; low ground floods
Eclipsed = Outside monsters are out from the start, and more of them
Black Fog = Dark fog cuts your view badly, follows you indoors, lifts in the afternoon
Cloudy = Overcast sky; darker outside
Blackout = The lights inside the facility are out
Solar Flare = Radio static, faster battery drain; doors, turrets, mines and robots can malfunction
Heatwave = Staying outside too long gives you heatstroke
Toxic Smog = Toxic fumes outside and inside poison you while you breathe them; poor visibility
Snowfall = Snow builds up through the day and slows you down; frostbite if you stay out
Blizzard = Deep snow, strong wind, waves of freezing cold that hurt, very low visibility
";

        /// <summary>
        /// Two names may map to identical text, as Facility and Facility3Exits do, because every
        /// name is its own key.
        /// </summary>
        const string InteriorDefaults =
@"Facility = The standard factory: industrial halls, pipes and catwalks
Facility3Exits = The standard factory: industrial halls, pipes and catwalks
Haunted Mansion = The standard mansion: old wooden halls, rugs and dim lamps
Mineshaft = The standard mine: rock tunnels and caves, reached by an elevator
Expanded facility = A bigger version of the standard factory
Expanded Mineshaft = A bigger version of the standard mine, with more shafts
Fractured Complex = A decayed, long-dormant factory with catwalks and factory floors
Spooky manor = A run-down, spooky mansion with bedrooms and a garage
Toy Store = A toy shop full of toys; watch where you step
Grand Armory = A military armory, with flooded areas
Rubber Rooms = An asylum with padded cells, a reception and an infirmary
Atlantean Citadel = A sunken ancient fortress, haunted by cursed gold
Art Gallery = An art gallery with a renovation wing and a dark section
Greenhouse = Cornfields and glasshouses; something lurks in the crops
Deep Sewers = Cramped sewer tunnels and filtration rooms
Asten Laboratory = A science laboratory with filtration rooms and big tunnels
Carnival = A circus and clown world
Storehouse = An old abandoned storage depot
Bunker = An abandoned military bunker behind blast doors
Drains = A big water-treatment works threaded with drainage tunnels
Substation = A water-treatment works, without the drainage tunnels
Tower = A half-built tower around a huge elevator shaft
CIDOM Metro = Abandoned subway tunnels and maintenance passages, full of trash
Dreary Pipeworks = An abandoned power plant of rusting pipes, toxic coolant pooling below
Gray Apartments = A liminal grey apartment block
DeepcoreMines = A huge, deep mine over several levels; its rock changes from moon to moon
Supermarket = An abandoned supermarket with long aisles of food
";

        /// <summary>
        /// Default event table; an event with no line here gets no description from Event.
        /// </summary>
        const string EventDefaults =
@"AllWeather = Every kind of weather at once, but more scrap and it's worth more
AntiCoilhead = Anti-Coilheads inside: they come at you while you look at them
Arachnophobia = Lots of Bunker Spiders, mostly inside
Bees = More beehives outside
BigBonus = The Company sends you a big credit bonus
BigDelivery = A big free delivery of store items
Birds = Flocks of harmless birds outside
BlackFriday = Store items are on sale
Bonus = The Company sends you some bonus credits
Bounty = The Company pays credits for each monster you kill
Bracken = More Brackens inside
BugHorde = Lots of Hoarding Bugs, some of them explosive
Butlers = Butlers can spawn inside
CheapProduce = Far more scrap, but it's worth much less
Coilhead = More Coilheads inside
Dentures = A lot of the scrap has turned into dentures
Dogs = Eyeless Dogs outside, and they can get inside
EarlyShip = The ship lands earlier in the day, so you have more time
FacilityGhost = A ghost inside plays with the doors, lights and breaker, sometimes turrets and mines
FlowerSnake = More Tulip Snakes outside
ForestGiant = Forest Giants outside, and they can get inside
FragileEnemies = Monsters have a bit less health
FullAccess = Every door inside is unlocked and open
Gloomy = Gloomy, misty weather outside (looks only)
GoldenBars = A lot of the scrap has turned into gold bars
GoldenFacility = A lot of the scrap is fancy, valuable items
GrabbableLandmines = Some landmines are scrap you can carry and sell (they still explode)
GrabbableTurrets = Some turrets are scrap you can carry and sell
HeavyRain = Heavy rain outside (looks only)
HigherScrapValue = Scrap is worth more today
HoardingBugs = More Hoarding Bugs
HolidaySeason = Holiday decorations outside; Nutcrackers and Hoarding Bugs join in, and a bit more scrap
Honk = A lot of the scrap has turned into horns
InsideBees = Beehives inside the facility as well as outside
Jester = Jesters can spawn inside
KamikazieBugs = Explosive Hoarding Bugs: don't anger them
Landmines = More landmines inside
LateShip = The ship lands later in the day, so you have less time
LeaflessBrownTrees = Extra dead trees outside (looks only)
LeaflessTrees = Extra bare trees outside (looks only)
LittleGirl = Ghost Girls inside
Lizard = Spore Lizards can spawn
Locusts = Harmless locust swarms outside
Masked = Masked can spawn inside
MoreExits = Extra ways into the facility
MoreScrap = A bit more scrap today
Nothing = Nothing special
Nutcracker = More Nutcrackers inside
OutsideLandmines = Landmines outside too
OutsideTurrets = Turrets outside, hidden among trees
Pickles = A lot of the scrap has turned into pickle jars
PlentyOutsideScrap = Plenty of scrap lying around outside
Raining = Rain outside (looks only)
RealityShift = Scrap can change into something else when grabbed, sometimes a landmine; monsters can teleport
SafeOutside = Outside is safe: no outside monsters today, bees aside
ScarceOutsideScrap = A little scrap lying around outside
ScrapGalore = More scrap, and it's worth more
ShipmentFees = The Company charges a fee on store orders
Slimes = Hygroderes (slimes) inside and outside
SmallDelivery = A small free delivery of store items
SmallerMap = The facility is smaller than usual
SnareFleas = More Snare Fleas inside
Spiders = Bunker Spiders can spawn
SpikeTraps = More spike traps inside
StrongEnemies = Monsters have a bit more health
Thumpers = Thumpers can spawn
TransmuteScrapBig = Most scrap has become big, heavy two-handed items
TransmuteScrapSmall = Most scrap has become small, light items
Trees = Extra trees outside (looks only)
Turrets = More turrets inside
Worms = Earth Leviathans outside, and Snare Fleas inside
Lockers = Lockers can spawn inside
RollingGiants = Rolling Giants can spawn
Walkers = The Walker can appear inside
NoBaboons = No Baboon Hawks today
NoBracken = No Brackens today
NoButlers = No Butlers today
NoCoilhead = No Coilheads today
NoDogs = No Eyeless Dogs today
NoGhosts = No Ghost Girls or ghosts today
NoGiants = No giants today
NoHoardingBugs = No Hoarding Bugs today
NoJester = No Jesters today
NoLandmines = No landmines today
NoLizards = No Spore Lizards today
NoMasks = No Masked today
NoNutcracker = No Nutcrackers today
NoOldBird = No Old Birds today
NoSlimes = No slimes today
NoSnareFleas = No Snare Fleas today
NoSpiders = No Bunker Spiders today
NoSpikeTraps = No spike traps today
NoThumpers = No Thumpers today
NoTurrets = No turrets today
NoWorm = No Earth Leviathans today
NoLockers = No Lockers today
";

        /// <summary>
        /// Must be called before the lookups are useful; repeat calls cost only the flag check.
        /// </summary>
        internal static void EnsureLoaded()
        {
            if (_loaded) return;
            // The flag is set before loading, so even a failed load is not retried; edited files
            // take effect only on the next start.
            _loaded = true;
            // Null directory means "no file access": Load then returns the defaults only.
            string dir = null;
            // Any failure resolving the plugin's location is swallowed and leaves dir null, so
            // lookups still work from the defaults.
            try { dir = Path.GetDirectoryName(Plugin.Instance.Info.Location); } catch { }
            // The header argument becomes the first commented line of a newly written file,
            // telling players what the names must match.
            Weathers  = Load(dir, "DayInfo-weathers.txt",  WeatherDefaults,
                             "Weather name = what it does. Shown on the I panel. Names match WeatherRegistry's weather names (None = clear).");
            Interiors = Load(dir, "DayInfo-interiors.txt", InteriorDefaults,
                             "Interior name = its look and feel (never a layout tip). Names match LethalLevelLoader's DungeonName. Leave a line out to show nothing.");
            Events    = Load(dir, "DayInfo-events.txt",    EventDefaults,
                             "Brutal Company Minus event name = what it does, at the level of 'the type of thing' (no counts, places or multipliers). Events with no line show BCM's own flavour text only.");
        }

        /// <summary>
        /// The three accessors differ only in the table they pass to Get.
        /// </summary>
        internal static string Weather(string name) { return Get(Weathers, name); }
        internal static string Interior(string name) { return Get(Interiors, name); }
        internal static string Event(string name) { return Get(Events, name); }

        /// <summary>
        /// Returns null for a null table, a null or empty name, an unknown name or an empty
        /// description.
        /// </summary>
        static string Get(Dictionary<string, string> d, string k)
        {
            string v;
            // The name is trimmed before lookup, so " rainy " finds "Rainy". A line such as "Foo
            // =" stores an empty value, which returns null here, so a blank description hides the
            // entry.
            return d != null && !string.IsNullOrEmpty(k) && d.TryGetValue(k.Trim(), out v) && v.Length > 0 ? v : null;
        }

        /// <summary>
        /// Always returns a usable dictionary: the file's own table if it exists and reads cleanly,
        /// otherwise the parsed defaults.
        /// </summary>
        static Dictionary<string, string> Load(string dir, string file, string defaults, string header)
        {
            var d = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // Defaults are parsed first so every early return or failure still has them to hand
            // back.
            Parse(defaults, d);
            if (dir == null) return d;
            string path = Path.Combine(dir, file);
            try
            {
                if (File.Exists(path))
                {
                    // A fresh dictionary is used so no default entry survives alongside the file's
                    // entries.
                    var user = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    Parse(File.ReadAllText(path, Encoding.UTF8), user);
                    return user; // the user's file replaces the defaults entirely; missing files get rewritten
                }
                // The two header lines start with "#" so Parse skips them on the next read.
                // UTF8Encoding(false) writes no byte-order mark.
                File.WriteAllText(path, "# " + header + "\n# Lines starting with # are ignored. Edits apply the next time the game starts.\n" + defaults, new UTF8Encoding(false));
            }
            catch (Exception ex) { Plugin.Log.LogWarning("Day Info: couldn't read or write " + file + ": " + ex.Message); }
            return d;
        }

        /// <summary>
        /// Adds each "Name = description" line to d; a later line with the same name (any case)
        /// overwrites an earlier one.
        /// </summary>
        static void Parse(string text, Dictionary<string, string> d)
        {
            // Splitting on '\n' alone also handles "\r\n" files, because the Trim below strips the
            // '\r'.
            foreach (string raw in text.Split('\n'))
            {
                string line = raw.Trim();
                // Blank lines and lines whose first non-space character is '#' are skipped.
                if (line.Length == 0 || line[0] == '#') continue;
                int eq = line.IndexOf('=');
                // No '=' (eq is -1) or an empty name ("= text", eq is 0) makes the line ignored.
                if (eq <= 0) continue;
                // Only the first '=' splits: "A = b = c" gives key "A" and value "b = c". "Black
                // Fog = Dark fog" gives key "Black Fog", since inner spaces are kept and only the
                // ends are trimmed.
                d[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
        }
    }
}
