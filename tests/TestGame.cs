// Starts the game afresh for each test: a new save folder, the engine emptied, every static of the game and the
// start back to its initial value, then the scene of example/ loaded as the player would start it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestGame
{
    static List<(FieldInfo field, object value)> initial;

    public static string Fresh(string dataPath = null)
    {
        StandIn.Reset();
        DG.Tweening.DOTween.KillAll();
        SayKit.shown.Clear();
        StandIn.log = TextWriter.Null;
        StandIn.persistentDataPath = dataPath ?? Directory.CreateTempSubdirectory("parking").FullName;
        if (initial == null)
        {
            initial = typeof(GameLogic).Assembly.GetTypes().Concat(typeof(Game).Assembly.GetTypes()).Append(typeof(PlayerPrefs))
                .Where(type => !type.IsGenericTypeDefinition)
                .SelectMany(type => type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Where(field => !field.IsLiteral && !field.IsInitOnly)
                .Select(field => (field, field.GetValue(null))).ToList();
        }
        foreach (var (field, value) in initial) field.SetValue(null, Copy(value));
        return Game.Start();
    }

    // A new copy of a static's first value, so that what one test changed in it does not reach the next one.
    static object Copy(object value)
    {
        if (value == null || value is string || value.GetType().IsValueType || value is UnityEngine.Object || value is Delegate) return value;
        if (value is Array array) return array.Clone();
        if (value is IList list) return Activator.CreateInstance(value.GetType(), list);
        return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
    }

    public static string Run(params string[] commands)
    {
        string screen = "";
        foreach (string command in commands) screen = Game.Run(command);
        return screen;
    }

    // Plays until the game is in the given state, at most the given seconds.
    public static void WaitFor(Func<bool> condition, float seconds = 30)
    {
        for (float t = 0; t < seconds && !condition(); t += StandIn.fixedStep) StandIn.Step();
        Assert.True(condition(), "condition not reached in " + seconds + " s");
    }
}
