/*
 * Random helpers built on Unity's global generator, except GetRandomIndexes, which uses a seeded
 * System.Random so that the same seed repeats the same picks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Rennotra.Math {
    public class Rand {

        public static bool Bool(float trueChance = 0.5f) {
            return UnityEngine.Random.value < trueChance;
        }
        public static Vector3 RandomInsideTransform(Transform trans) {
            // A unit box mapped through the transform covers the object's local unit cube in world
            // space.
            var pos = RandomInsideBox(Vector3.one);
            return trans.TransformPoint(pos);
        }
        public static Vector3 RandomInsideBox(Vector3 size) {
            // Each axis is drawn between -size and size and then halved, so the point lies inside
            // a box of the given size centred on zero.
            return new Vector3(
                UnityEngine.Random.Range(-size.x, size.x),
                UnityEngine.Random.Range(-size.y, size.y),
                UnityEngine.Random.Range(-size.z, size.z)
                ) * 0.5f;
        }
        public static Vector3 RandomInsideBox(Vector3 size, Quaternion rot) {
            var pos = RandomInsideBox(size);
            return rot * pos;
        }
        public static List<int> GetRandomIndexes(int count, int max, int min = 0, int seed = 0) {
            System.Random rnd = new System.Random(seed);
            // rnd.Next(min, max) excludes max, so when max is above min only max - min distinct
            // values exist; asking for more than that returns null instead of retrying forever.
            if (count > System.Math.Abs(max - min)) { return null; }
            var result = new List<int>();
            for (int i = 0; i < count; i++) {
                int n = rnd.Next(min, max);                
                while (result.Contains(n)) {
                    n = rnd.Next(min, max);
                }
                result.Add(n);
            }
            return result;
        }
        public static int MinusOrPlusOne() {
            if (UnityEngine.Random.value > 0.5f) { return -1; }
            return 1;
        }
    }
}
