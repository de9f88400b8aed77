using System.Globalization;
using System.IO;
using UnityEngine;

namespace BBQCoaster.Example
{
    /// <summary>Two cubes moved by Basics and one by Sequences, printed every half second.</summary>
    public static class TweenScene
    {
        public static (Transform cubeA, Transform cubeB, Transform sequenced) Build()
        {
            Host.Clear();
            var root = new GameObject("Tweens");
            root.SetActive(false);
            var cubeA = Cube(root, "CubeA", new Vector3(0, 0));
            var cubeB = Cube(root, "CubeB", new Vector3(3, 0));
            var sequenced = Cube(root, "Sequenced", new Vector3(0, -3));
            root.AddComponent<Basics>().Set("cubeA", cubeA).Set("cubeB", cubeB);
            root.AddComponent<Sequences>().Set("target", sequenced);
            root.SetActive(true);
            return (cubeA, cubeB, sequenced);
        }

        private static Transform Cube(GameObject root, string name, Vector3 position)
        {
            var cube = root.Child(name);
            cube.transform.position = position;
            return cube.transform;
        }

        public static void Run(TextWriter output)
        {
            var (cubeA, cubeB, sequenced) = Build();
            string V(Vector3 v) => string.Format(CultureInfo.InvariantCulture, "{0:0.##},{1:0.##},{2:0.##}", v.x, v.y, v.z);
            for (var frame = 1; frame <= 240; frame++)
            {
                Host.Frame(GameScene.FrameTime);
                if (frame % 30 == 0)
                    output.WriteLine($"t={frame / 60f:0.0} cubeA={V(cubeA.position)} cubeB={V(cubeB.position)} " +
                                     $"sequence={V(sequenced.position)} rotation={V(sequenced.rotation.eulerAngles)} " +
                                     $"scale={V(sequenced.localScale)}");
            }
        }
    }
}
