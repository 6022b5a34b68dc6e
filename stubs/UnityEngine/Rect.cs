// Stand-in for UnityEngine's Rect: x, y (the minimum corner), width and height, with its derived edges
// and Contains.
using System.Globalization;

namespace UnityEngine
{
    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) { }

        public float xMin { get => x; }
        public float yMin { get => y; }
        public float xMax { get => x + width; }
        public float yMax { get => y + height; }

        public bool Contains(Vector2 p) => p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax;

        public override string ToString() => "(x:" + F(x) + ", y:" + F(y) + ", width:" + F(width) + ", height:" + F(height) + ")";
        static string F(float f) => f.ToString("F2", CultureInfo.InvariantCulture);
    }
}
