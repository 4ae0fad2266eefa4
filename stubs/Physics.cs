// Stand-in for Unity: plain physics (sphere colliders, a floor at y = 0), camera, renderers; nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public struct Ray
{
    public Vector3 origin, direction;

    public Ray(Vector3 origin, Vector3 direction)
    {
        this.origin = origin;
        this.direction = direction.normalized;
    }
}

public struct RaycastHit
{
    public Vector3 point;
    public Collider collider;
}

// A sphere of its radius around its object, on the object's layer.
public class Collider : Component
{
    public float radius = 0.5f;
    public bool isTrigger;
}

public class CharacterController : Collider
{
    // Stands on the floor; sends OnTriggerEnter to each trigger it comes to touch.
    public void Move(Vector3 motion)
    {
        Collider[] touched = Physics.Overlap(transform.position, radius, ~0).ToArray();
        Vector3 position = transform.position + motion;
        position.y = Mathf.Max(0f, position.y);
        transform.position = position;
        foreach (Collider trigger in Physics.Overlap(position, radius, ~0).Where(c => c.isTrigger && !touched.Contains(c)).ToArray())
        {
            foreach (MonoBehaviour behaviour in trigger.gameObject.components.OfType<MonoBehaviour>().ToArray())
                Engine.Send(behaviour, "OnTriggerEnter", this);
        }
    }
}

public static class Physics
{
    static IEnumerable<Collider> On(int layerMask) => Object.FindObjectsByType<Collider>().Where(c => (layerMask & 1 << c.gameObject.layer) != 0);

    internal static IEnumerable<Collider> Overlap(Vector3 center, float radius, int layerMask) =>
        On(layerMask).Where(c => Vector3.Distance(c.transform.position, center) <= radius + c.radius);

    // A ray hits the floor only.
    public static bool Raycast(Ray ray, out RaycastHit hit)
    {
        bool down = ray.direction.y < 0f && ray.origin.y >= 0f;
        hit = new RaycastHit { point = down ? ray.origin - ray.direction * (ray.origin.y / ray.direction.y) : Vector3.zero };
        return down;
    }

    // Cast at distance 0, as the scripts do: the colliders on the mask that touch the sphere or box.
    public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask) =>
        Hits(Overlap(origin, radius, layerMask));

    public static RaycastHit[] BoxCastAll(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation, float maxDistance, int layerMask) =>
        Hits(On(layerMask).Where(c =>
        {
            Vector3 local = Quaternion.Inverse(orientation) * (c.transform.position - center);
            return Mathf.Abs(local.x) <= halfExtents.x + c.radius && Mathf.Abs(local.y) <= halfExtents.y + c.radius && Mathf.Abs(local.z) <= halfExtents.z + c.radius;
        }));

    static RaycastHit[] Hits(IEnumerable<Collider> colliders) => colliders.Select(c => new RaycastHit { collider = c }).ToArray();
}

// A top-down camera: screen x along world x, screen y along z.
public class Camera : Behaviour
{
    public float orthographicSize = 5f;
    public int pixelWidth = 800;
    public int pixelHeight = 600;

    public static Camera main => Object.FindObjectsByType<Camera>().FirstOrDefault(c => c.tag == "MainCamera");

    public Ray ScreenPointToRay(Vector3 position)
    {
        float unit = 2f * orthographicSize / pixelHeight;
        Vector3 offset = new Vector3((position.x - pixelWidth / 2f) * unit, 0f, (position.y - pixelHeight / 2f) * unit);
        return new Ray(transform.position + offset, new Vector3(0f, -1f, 0f));
    }
}

public class Material
{
    public Color color;
}

public class MeshRenderer : Component
{
    public Material material = new();
}

public enum ParticleSystemShapeType
{
    SingleSidedEdge
}

public class ParticleSystem : Component
{
    public ShapeModule shape { get; } = new();
    public MainModule main { get; } = new();

    public void Play()
    {
    }

    public class ShapeModule
    {
        public ParticleSystemShapeType shapeType;
        public Vector3 scale;
    }

    public class MainModule
    {
        public float startSpeed;
    }
}

public class Texture2D : Object
{
}

public class Sprite : Object
{
}
