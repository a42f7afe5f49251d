// Stands in for Unity's 2D physics: box colliders, point and box-cast queries, and bodies that land on what is below.
namespace UnityEngine
{
    public class Collider2D : Component
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        public static Collider2D OverlapPoint(Vector2 point, int layerMask) => Touching(point, Vector2.zero, layerMask);

        /// <summary>
        /// Ignores angle and returns the first overlapping collider in listing order, not the
        /// nearest one along the cast as Unity does.
        /// </summary>
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance)
        {
            Vector2 sweep = direction.normalized * distance;
            Vector2 half = size * 0.5f + new Vector2(Mathf.Abs(sweep.x), Mathf.Abs(sweep.y)) * 0.5f;
            return new RaycastHit2D { collider = Touching(origin + sweep * 0.5f, half, ~(1 << 2)) };
        }

        static Collider2D Touching(Vector2 centre, Vector2 half, int layerMask)
        {
            foreach (BoxCollider2D c in Host.All<BoxCollider2D>()) {
                Vector2 p = c.transform.position;
                if ((layerMask & 1 << c.gameObject.layer) != 0 && Mathf.Abs(p.x - centre.x) <= c.size.x / 2 + half.x && Mathf.Abs(p.y - centre.y) <= c.size.y / 2 + half.y) {
                    return c;
                }
            }
            return null;
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;

        /// <summary>
        /// Applies no gravity and stops only downward motion, unlike Unity's Rigidbody2D.
        /// </summary>
        internal void Step(float seconds)
        {
            Vector2 pos = transform.position;
            Vector2 next = pos + velocity * seconds;
            BoxCollider2D own = GetComponent<BoxCollider2D>();
            if (own != null && velocity.y < 0) {
                float half = own.size.y / 2;
                foreach (BoxCollider2D c in Host.All<BoxCollider2D>()) {
                    float top = c.transform.position.y + c.size.y / 2;
                    bool below = Mathf.Abs(c.transform.position.x - next.x) < (c.size.x + own.size.x) / 2;
                    if (c != own && below && top <= pos.y - half + 0.01f && top > next.y - half) {
                        next.y = top + half;
                        velocity.y = 0;
                    }
                }
            }
            transform.position = new Vector3(next.x, next.y, transform.position.z);
        }
    }
}
