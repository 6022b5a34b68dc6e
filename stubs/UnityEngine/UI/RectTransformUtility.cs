// Stand-in for UnityEngine.RectTransformUtility. A screen point maps linearly onto the root canvas's rect (a root
// canvas covers the screen), then through the transforms into the given rect's local space.
// Without a canvas above, world x/y are taken as screen pixels. The camera argument is not needed for that.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 local = rect.InverseTransformPoint(ScreenToWorld(rect, screenPoint));
            localPoint = new Vector2(local.x, local.y);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out Vector2 local);
            return rect.rect.Contains(local);
        }

        static Vector3 ScreenToWorld(Transform t, Vector2 sp)
        {
            Canvas canvas = Canvas.Nearest(t);
            if (canvas == null) return new Vector3(sp.x, sp.y, 0f);
            canvas = canvas.rootCanvas;
            canvas.DriveRootRect();
            var rt = (RectTransform)canvas.transform;
            Rect r = rt.rect;
            return rt.TransformPoint(new Vector3(r.xMin + sp.x / Screen.width * r.width, r.yMin + sp.y / Screen.height * r.height, 0f));
        }
    }
}
