// Stand-in for the Unity engine: time, input, player prefs, waits, the web request, logging and
// the plain 2D physics types. A frame is 1/60 s of game time.
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
        public static float deltaTime { get; private set; } = 1f / 60;
        public static float time { get; internal set; }
        internal static float realtime;

        internal static void Advance()
        {
            deltaTime = timeScale / 60;
            time += deltaTime;
            realtime += 1f / 60;
        }
    }

    // The host holds axes and buttons for the frames it runs; a button is down on its first held frame.
    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> held = new HashSet<string>(), before = new HashSet<string>();

        public static void SetAxis(string name, float value) => axes[name] = value;
        public static void SetButton(string name, bool down) { if (down) held.Add(name); else held.Remove(name); }
        public static void Clear() { axes.Clear(); held.Clear(); }

        public static float GetAxisRaw(string name) => axes.TryGetValue(name, out float v) ? v : 0;
        public static bool GetButton(string name) => held.Contains(name);
        public static bool GetButtonDown(string name) => held.Contains(name) && !before.Contains(name);

        internal static void EndFrame() { before.Clear(); before.UnionWith(held); }
    }

    // Kept in memory for the run.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static void SetInt(string key, int value) => ints[key] = value;
        public static int GetInt(string key) => ints.TryGetValue(key, out int v) ? v : 0;
        public static bool HasKey(string key) => ints.ContainsKey(key);
        public static void DeleteKey(string key) => ints.Remove(key);
        public static void DeleteAll() => ints.Clear();
    }

    public sealed class WaitForSeconds
    {
        internal readonly float until;
        public WaitForSeconds(float seconds) { until = Time.time + seconds; }
    }

    public sealed class WaitForSecondsRealtime
    {
        internal readonly float until;
        public WaitForSecondsRealtime(float seconds) { until = Time.realtime + seconds; }
    }

    // A real GET; the coroutine that yields it waits for the reply. On failure text is empty.
    public class WWW
    {
        readonly Task<string> reply;
        public WWW(string url) { reply = Networking.UnityWebRequest.Get(url); }
        public string text => reply.IsCompletedSuccessfully ? reply.Result : "";
        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
        internal void Wait() { try { reply.Wait(); } catch (AggregateException) { } }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static void Quit() => Engine.QuitRequested = true;
    }

    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    // Only the unused MovingObject.Move calls these: as plain as compiling needs, nothing is ever hit.
    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
    }

    public struct RaycastHit2D
    {
        public Transform transform;
    }

    public static class Physics2D
    {
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask) => default;
    }
}
