// The player's part of a scene: Unity builds the objects a scene file holds when that scene loads; scene files are engine
// data and are not written here, so each scene has a builder, start/Scenes/<Scene>.cs: a static class marked
// [Scene("<scene name>")] with a static Build() that makes the scene's objects and their inspector values.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace Start
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SceneAttribute : Attribute
    {
        public readonly string Name;
        public SceneAttribute(string name) { Name = name; }
    }

    public static class SceneBuilders
    {
        public static readonly Dictionary<string, Action> All = typeof(SceneBuilders).Assembly.GetTypes()
            .Where(t => t.IsDefined(typeof(SceneAttribute)))
            .ToDictionary(t => t.GetCustomAttribute<SceneAttribute>().Name, t => (Action)Delegate.CreateDelegate(typeof(Action), t.GetMethod("Build")));

        // From now on every scene that SceneManager loads gets its objects.
        public static void Register() => SceneManager.sceneLoaded += (scene, mode) => Build(scene.name);

        // Builds the objects of the scene; false when no builder knows it (its objects are not written yet).
        public static bool Build(string scene)
        {
            if (!All.TryGetValue(scene, out var build)) return false;
            build();
            return true;
        }
    }
}
