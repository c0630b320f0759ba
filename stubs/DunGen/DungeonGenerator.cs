// Stand-in for DunGen's DungeonGenerator: a generation steps through its statuses over several
// frames (a coroutine on the RuntimeDungeon), placing tile GameObjects on a grid as it goes. Each
// frame of a stage spends real CPU time on the placement, more with a bigger LengthMultiplier.
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using DunGen.Graph;
using UnityEngine;

namespace DunGen
{
    public enum GenerationStatus { NotStarted, PreProcessing, TileInjection, MainPath, Branching, PostProcessing, Complete, Failed }

    public delegate void GenerationStatusDelegate(DungeonGenerator generator, GenerationStatus status);

    public class DungeonGenerator
    {
        public DungeonFlow DungeonFlow;
        public float LengthMultiplier = 1f;
        public int Seed;
        public GameObject Root;
        public GameObject CurrentDungeon { get; private set; }
        public GenerationStatus Status { get; private set; } = GenerationStatus.NotStarted;
        public bool IsGenerating { get; private set; }
        public event GenerationStatusDelegate OnGenerationStatusChanged;

        internal MonoBehaviour Runner;
        private System.Random _rng;
        private int _mainWant, _branchWant;
        private readonly HashSet<(int x, int y)> _cells = new HashSet<(int x, int y)>();
        private readonly List<(int x, int y)> _path = new List<(int x, int y)>();

        // Frames each stage spans and milliseconds of placement work per frame at LengthMultiplier 1.
        private static readonly (GenerationStatus status, int frames, double ms)[] Stages =
        {
            (GenerationStatus.PreProcessing, 1, 2), (GenerationStatus.TileInjection, 1, 2),
            (GenerationStatus.MainPath, 3, 6), (GenerationStatus.Branching, 2, 5), (GenerationStatus.PostProcessing, 1, 12),
        };

        public void Generate()
        {
            if (IsGenerating) return;
            IsGenerating = true;
            ChangeStatus(GenerationStatus.NotStarted);
            if (Runner != null) Runner.StartCoroutine(OuterGenerate());
            else { var e = OuterGenerate(); while (e.MoveNext()) { } }
        }

        private IEnumerator OuterGenerate()
        {
            _rng = new System.Random(Seed);
            _cells.Clear(); _path.Clear();
            if (CurrentDungeon != null) Object.Destroy(CurrentDungeon);
            CurrentDungeon = new GameObject("Dungeon");
            if (Root != null) CurrentDungeon.transform.SetParent(Root.transform, false);
            float mult = Mathf.Max(0.1f, LengthMultiplier);
            _mainWant = DungeonFlow != null ? Mathf.RoundToInt(DungeonFlow.MainPathLength * mult) : 0;
            _branchWant = DungeonFlow != null ? Mathf.RoundToInt(DungeonFlow.BranchCount * mult) : 0;
            foreach (var (status, frames, ms) in Stages)
            {
                ChangeStatus(status);
                for (int f = 0; f < frames; f++)
                {
                    Work(status, ms * mult);
                    yield return null;
                }
            }
            IsGenerating = false;
            ChangeStatus(DungeonFlow != null && _path.Count >= _mainWant ? GenerationStatus.Complete : GenerationStatus.Failed);
        }

        private void ChangeStatus(GenerationStatus status)
        {
            Status = status;
            OnGenerationStatusChanged?.Invoke(this, status);
        }

        // Random-walk tile placement on a grid: the main path grows from its last tile (from a random
        // earlier one when boxed in), branches grow from any placed tile. Every attempt checks the
        // candidate cell against the placed tiles; the stage keeps trying until its time is spent.
        private void Work(GenerationStatus status, double ms)
        {
            var sw = Stopwatch.StartNew();
            if (_path.Count == 0) Place(0, 0, true);
            int misses = 0;
            do
            {
                bool main = status == GenerationStatus.MainPath && _path.Count < _mainWant;
                bool branch = status == GenerationStatus.Branching && _cells.Count < _mainWant + _branchWant;
                var from = main && misses < 16 ? _path[_path.Count - 1] : _path[_rng.Next(_path.Count)];
                int d = _rng.Next(4);
                int x = from.x + (d == 0 ? 1 : d == 1 ? -1 : 0), y = from.y + (d == 2 ? 1 : d == 3 ? -1 : 0);
                if (_cells.Contains((x, y))) { misses++; continue; }
                misses = 0;
                if (main) Place(x, y, true);
                else if (branch) Place(x, y, false);
            } while (sw.Elapsed.TotalMilliseconds < ms);
        }

        private void Place(int x, int y, bool mainPath)
        {
            _cells.Add((x, y));
            if (mainPath) _path.Add((x, y));
            var tile = new GameObject((mainPath ? "Tile " : "Branch ") + _cells.Count);
            tile.transform.SetParent(CurrentDungeon.transform, false);
            tile.transform.localPosition = new Vector3(x * 16f, 0f, y * 16f);
        }
    }
}
