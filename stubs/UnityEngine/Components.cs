// Stand-in for the Unity engine's components: renderers, colliders, bodies, the animator, audio
// and the camera. They hold their values and draw or play nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class Material : Object { }
    public class AudioClip : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Material material;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public bool enabled = true;
    }

    public class Rigidbody2D : Component { }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        internal virtual Vector2 Size => new Vector2(0, 0);
        public Bounds bounds => new Bounds((Vector2)transform.position + offset, Size);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 Size => size;
    }

    // The scene gives the states: a trigger in `states` leads to a state with that tag for that
    // length, then back to the untagged default. States change after the frame's Updates.
    public class Animator : Behaviour
    {
        public Dictionary<string, (string tag, float length)> states = new Dictionary<string, (string, float)>();
        readonly List<string> triggers = new List<string>();
        string stateTag = "";
        float left;

        public void SetTrigger(string name) => triggers.Add(name);
        public void SetBool(string name, bool value) { }
        public void Rebind() { triggers.Clear(); stateTag = ""; left = 0; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { tag = stateTag };
        public bool IsInTransition(int layer) => false;

        internal void Advance()
        {
            if (left > 0 && (left -= Time.deltaTime) <= 0)
                stateTag = "";
            foreach (string trigger in triggers)
                if (states.TryGetValue(trigger, out var state))
                    (stateTag, left) = state;
            triggers.Clear();
        }
    }

    public struct AnimatorStateInfo
    {
        internal string tag;
        public bool IsTag(string name) => tag == name;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
    }
}
