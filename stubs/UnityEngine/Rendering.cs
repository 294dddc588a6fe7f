// Stand-in for Unity's engine API (renderers, materials, cameras, ray picking): a plain replacement written for
// this project, not Unity. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material mat;
        bool own;

        public bool enabled { get; set; } = true;

        // The first get makes a copy of the shared material for this renderer only (Unity's instancing).
        public Material material
        {
            get
            {
                if (!own && mat != null)
                {
                    mat = new Material(mat);
                    own = true;
                }
                return mat;
            }
            set { sharedMaterial = value; }
        }

        public Material sharedMaterial
        {
            get { return mat; }
            set
            {
                mat = value;
                own = false;
            }
        }

        internal override Component Copy()
        {
            Renderer r = (Renderer)base.Copy();
            r.own = false;
            return r;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        /// <summary>
        /// Positions are dropped in this stub, while Unity's LineRenderer stores them.
        /// </summary>
        public void SetPosition(int index, Vector3 position)
        {
        }

        public void SetColors(Color start, Color end)
        {
        }
    }

    public class Material : Object
    {
        Dictionary<string, float> floats = new Dictionary<string, float>();

        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureScale { get; set; } = new Vector2(1, 1);
        public int renderQueue { get; set; } = 2000;

        /// <summary>
        /// The shader source is ignored and the material keeps its defaults here, while Unity
        /// builds a shader from it.
        /// </summary>
        public Material(string contents)
        {
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTexture = source.mainTexture;
            mainTextureScale = source.mainTextureScale;
            renderQueue = source.renderQueue;
            floats = new Dictionary<string, float>(source.floats);
        }

        // A property exists once SetFloat has declared it.
        public bool HasProperty(string propertyName)
        {
            return floats.ContainsKey(propertyName);
        }

        public void SetFloat(string propertyName, float value)
        {
            floats[propertyName] = value;
        }
    }

    public class Texture : Object
    {
    }

    // Plays for `duration` seconds of game time.
    public class MovieTexture : Texture
    {
        double end;
        bool playing;

        public float duration { get; set; }

        public bool isPlaying
        {
            get { return playing && EngineLoop.now < end; }
        }

        public void Play()
        {
            playing = true;
            end = EngineLoop.now + duration;
        }

        public void Stop()
        {
            playing = false;
        }
    }

    public class Mesh : Object
    {
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    public class Font : Object
    {
    }

    public class ParticleEmitter : Component
    {
        public bool emit { get; set; } = true;
        public Vector3 localVelocity { get; set; }
    }

    // Orthographic: looks down its forward (+z); screen pixels have their origin at the bottom left.
    public class Camera : Component
    {
        /// <summary>
        /// This is a fixed 320 with no setter in this stub, while Unity's orthographicSize can be
        /// set.
        /// </summary>
        public float orthographicSize { get; } = 320f;
        public float depth { get; }

        // The first camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get { return allCameras.FirstOrDefault(c => c.tag == "MainCamera"); }
        }

        public static Camera mainCamera
        {
            get { return main; }
        }

        public static Camera[] allCameras
        {
            get { return EngineLoop.comps.OfType<Camera>().Where(c => !c.destroyed && c.gameObject.active).ToArray(); }
        }

        float Scale
        {
            get { return Screen.height / (2f * orthographicSize); }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(v.x * Scale + Screen.width / 2f, v.y * Scale + Screen.height / 2f, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 v = new Vector3((position.x - Screen.width / 2f) / Scale, (position.y - Screen.height / 2f) / Scale, position.z);
            return transform.position + transform.rotation * v;
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            position.z = 0f;
            return new Ray(ScreenToWorldPoint(position), transform.forward);
        }
    }

    public class Collider : Component
    {
    }

    // An axis-aligned box in the object's local space.
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics
    {
        // Box colliders of active scene objects that the ray enters within distance; unordered.
        public static RaycastHit[] RaycastAll(Ray ray, float distance)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (BoxCollider b in EngineLoop.comps.OfType<BoxCollider>())
            {
                if (b.destroyed || !b.gameObject.active)
                {
                    continue;
                }
                Vector3 o = b.transform.InverseTransformPoint(ray.origin) - b.center, d = b.transform.InverseTransformVector(ray.direction);
                float[] oa = { o.x, o.y, o.z }, da = { d.x, d.y, d.z }, ha = { b.size.x / 2, b.size.y / 2, b.size.z / 2 };
                double near = 0, far = double.PositiveInfinity;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    if (da[i] == 0f)
                    {
                        if (Math.Abs(oa[i]) > ha[i])
                        {
                            near = far + 1;
                        }
                        continue;
                    }
                    double t1 = (-ha[i] - oa[i]) / da[i], t2 = (ha[i] - oa[i]) / da[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                // A ray that starts inside a box gives near 0 and still counts as a hit here,
                // while Unity's raycasts skip colliders that contain the ray's origin.
                if (near <= far && near <= distance)
                {
                    hits.Add(new RaycastHit { collider = b, distance = (float)near });
                }
            }
            return hits.ToArray();
        }
    }
}
