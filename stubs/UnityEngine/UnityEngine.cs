// A plain stand-in for the Unity engine, which can't be had here: only the members that the game's
// scripts, the example and the tests call. No renderer; the only physics is the box overlap that
// sends OnCollisionEnter2D. Sounds and Social reports are written to standard output.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // The engine's own part: the scene and the frame loop.
    public static class Engine
    {
        public static readonly List<GameObject> scene = new();
        private static HashSet<(Collider2D, Collider2D)> touching = new();

        // One frame of the given length: Start on new behaviours, Update on all, then collisions.
        public static void frame(float seconds)
        {
            behaviours().Where(b => !b.started).ToList().ForEach(b => { b.started = true; send(b, "Start"); });
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            behaviours().ForEach(b => send(b, "Update"));
            // Collisions are checked after Update in this stub, while Unity runs its physics step
            // and sends OnCollisionEnter2D before Update, so a move made in Update is felt in the
            // same frame here.
            collide();
            Input.clear();
        }

        // Empties the scene and clears time, input, collisions and PlayerPrefs, for a new run.
        public static void reset()
        {
            scene.Clear();
            touching.Clear();
            Physics2D.ignored.Clear();
            PlayerPrefs.values.Clear();
            Input.clear();
            Time.time = 0.0f;
            Time.timeScale = 1.0f;
        }

        private static List<MonoBehaviour> behaviours()
        {
            return scene.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        }

        // Messages are found by name, as the scripts write them private.
        private static void send(MonoBehaviour b, string message, params object[] args)
        {
            if (scene.Contains(b.gameObject))
            {
                b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    ?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
        }

        private static void collide()
        {
            List<Collider2D> colliders = scene.Select(o => o.GetComponent<Collider2D>()).Where(c => c != null).ToList();
            HashSet<(Collider2D, Collider2D)> now = new();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    // Any two overlapping boxes send OnCollisionEnter2D here, while Unity sends it
                    // only when at least one of the pair has a Rigidbody2D.
                    if (Physics2D.ignored.Contains((a, b)) || !a.overlaps(b))
                    {
                        continue;
                    }
                    now.Add((a, b));
                    if (!touching.Contains((a, b)))
                    {
                        foreach ((Collider2D self, Collider2D other) in new[] { (a, b), (b, a) })
                        {
                            self.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(m => send(m, "OnCollisionEnter2D", new Collision2D { collider = other }));
                        }
                    }
                }
            }
            touching = now;
        }
    }

    public class Object
    {
        public string name;

        // Copies the original's object, with copies of its components, into the scene.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Component
        {
            // Children of the original are not copied and the rotation is ignored in this stub,
            // while Unity clones the whole hierarchy and applies the given rotation.
            GameObject copy = new GameObject(original.name) { tag = original.tag };
            foreach (Component c in original.gameObject.components.Skip(1))
            {
                Component clone = (Component)c.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            copy.transform.position = position;
            return copy.GetComponent<T>();
        }

        public static void Destroy(Object obj)
        {
            // The object leaves the scene at once here, while Unity destroys it at the end of the
            // frame; a Component passed in throws on this cast, where Unity would destroy only
            // that component.
            Engine.scene.Remove((GameObject)obj);
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        // The Transform is always the first component.
        internal readonly List<Component> components = new();

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.scene.Add(this);
        }

        public Transform transform => (Transform)components[0];

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public new string name => gameObject.name;
        public string tag => gameObject.tag;

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
    }

    public class Transform : Component
    {
        private Vector3 localPosition;
        private Transform parentTransform;
        private readonly List<Transform> children = new();

        // A child keeps its offset from its parent, so it moves with it.
        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 world = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = world;
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            return children[index];
        }
    }

    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public record struct Vector2(float x, float y);

    public record struct Color(float r, float g, float b, float a);

    public struct Quaternion
    {
        public static Quaternion identity;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1.0f;
    }

    public enum KeyCode
    {
        Space
    }

    public enum TouchPhase
    {
        Began
    }

    public struct Touch
    {
        public TouchPhase phase;
    }

    public static class Input
    {
        private static readonly List<KeyCode> pressed = new();

        public static Touch[] touches { get; private set; } = new Touch[0];
        public static int touchCount => touches.Length;

        public static bool GetKeyDown(KeyCode key)
        {
            return pressed.Contains(key);
        }

        // The stand-in's keyboard and screen: a press or a touch lasts the next frame only.
        public static void press(KeyCode key)
        {
            pressed.Add(key);
        }

        public static void touch()
        {
            touches = new[] { new Touch { phase = TouchPhase.Began } };
        }

        internal static void clear()
        {
            pressed.Clear();
            touches = new Touch[0];
        }
    }

    public static class Random
    {
        private static System.Random generator = new System.Random();

        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        // The upper end is excluded.
        public static int Range(int min, int max)
        {
            return generator.Next(min, max);
        }

        // Both ends are included.
        public static float Range(float min, float max)
        {
            return min + (max - min) * (float)(generator.Next(int.MaxValue) / (double)(int.MaxValue - 1));
        }
    }

    public class SpriteRenderer : Component
    {
        public Color color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    }

    public class Rigidbody2D : Component
    {
        public float gravityScale = 1.0f;
        public Vector2 velocity;
    }

    public class Collider2D : Component
    {
        // The box's width and height, centred on the object's position.
        public Vector2 size = new Vector2(1.0f, 1.0f);

        internal bool overlaps(Collider2D other)
        {
            Vector3 a = transform.position, b = other.transform.position;
            return Math.Abs(a.x - b.x) < (size.x + other.size.x) / 2 && Math.Abs(a.y - b.y) < (size.y + other.size.y) / 2;
        }
    }

    public class Collision2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        internal static readonly HashSet<(Collider2D, Collider2D)> ignored = new();

        public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore = true)
        {
            if (ignore)
            {
                ignored.Add((a, b));
                ignored.Add((b, a));
            }
            else
            {
                ignored.Remove((a, b));
                ignored.Remove((b, a));
            }
        }
    }

    public class AudioClip : Object
    {
        public float length;

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1.0f;
        public float pitch = 1.0f;
        public bool loop;
        private bool playing, paused;
        private float startTime, pauseTime;

        // Plays from Play until the clip's length has passed in game time, on and on when looping.
        public bool isPlaying => playing && !paused && (loop || Time.time - startTime < clip.length);

        // The stand-in's speaker: one line for each sound.
        public void Play()
        {
            playing = true;
            paused = false;
            startTime = Time.time;
            Console.WriteLine($"sound: {clip.name} volume {volume:0.00} pitch {pitch:0.00}");
        }

        public void Pause()
        {
            if (isPlaying)
            {
                paused = true;
                pauseTime = Time.time;
            }
        }

        public void UnPause()
        {
            if (paused)
            {
                paused = false;
                startTime += Time.time - pauseTime;
            }
        }
    }

    public static class PlayerPrefs
    {
        // Kept in memory for the run.
        internal static readonly Dictionary<string, int> values = new();

        public static int GetInt(string key, int defaultValue)
        {
            return values.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }
    }

    // A stand-in for the achievement and leaderboard service: each report is written out and succeeds.
    public static class Social
    {
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Console.WriteLine($"achievement: {achievementID} {progress}");
            callback(true);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Console.WriteLine($"leaderboard: {board} {score}");
            callback(true);
        }
    }
}
