using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine's state is static, as in Unity: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Fresh
{
    static Dictionary<FieldInfo, object> initial;

    /// <summary>
    /// Puts the statics of the game and of the engine stand-in back as a new start of the program has
    /// them: PlayerPrefs empty, no objects, no event subscribers. The first call, before any test ran,
    /// notes them; arrays and collections are given anew each time.
    /// </summary>
    public static void Start()
    {
        initial ??= new[] { typeof(GameInfo), typeof(Engine) }.SelectMany(t => t.Assembly.GetTypes()).Where(t => !t.Name.Contains('<'))
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(f => !f.IsLiteral && !f.IsInitOnly)
            .ToDictionary(f => f, f => f.GetValue(null));
        foreach (var (field, value) in initial)
            field.SetValue(null, value is Array array ? array.Clone() : value is IEnumerable && !(value is string) ? Activator.CreateInstance(value.GetType()) : value);
    }

    /// <summary>Starts the program as play/ does, with these PlayerPrefs stored, and shows the menu.</summary>
    public static void Menu(Action prefs = null, bool debug = false)
    {
        Start();
        prefs?.Invoke();
        Scenes.Register(debug);
        Engine.LoadScene("Menu");
        Engine.Frame();
    }
}
