// Starts the game afresh for each test: a new save folder, the engine emptied, every static of the game and the
// start back to its initial value, then the scene of example/ loaded as the player would start it.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestGame
{
    public static string Fresh(string dataPath = null)
    {
        StandIn.Reset();
        StandIn.log = TextWriter.Null;
        StandIn.persistentDataPath = dataPath ?? Directory.CreateTempSubdirectory("parking").FullName;
        foreach (Type type in typeof(GameLogic).Assembly.GetTypes().Concat(typeof(Game).Assembly.GetTypes()))
        {
            if (type.IsGenericTypeDefinition) continue;
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!field.IsLiteral && !field.IsInitOnly) field.SetValue(null, null);
            type.TypeInitializer?.Invoke(null, null);
        }
        return Game.Start();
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
