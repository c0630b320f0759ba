// Stand-in for DunGen's RuntimeDungeon: the scene component that owns a generator and generates
// under its own GameObject.
using UnityEngine;

namespace DunGen
{
    public class RuntimeDungeon : MonoBehaviour
    {
        public DungeonGenerator Generator = new DungeonGenerator();
        public GameObject Root;

        public void Generate()
        {
            Generator.Runner = this;
            Generator.Root = Root != null ? Root : gameObject;
            Generator.Generate();
        }
    }
}
