/*
 * Scales GUI coordinates laid out for a 480 x 800 screen to the real screen by height alone,
 * optionally centring the layout, and adds a touch hit test, a coin flip and a renderer size
 * helper.
 */
using UnityEngine;

public static class Tools
{
    private const float DesignWidth = 480f;
    private const float DesignHeight = 800f;

    public static float ScreenHeightCoefficient
    {
        // Width is scaled by the same height ratio, so the layout keeps its shape: a
        // 1600-pixel-high screen gives 2.
        get { return Screen.height / DesignHeight; }
    }

    public static float ScaleScalar(float value)
    {
        return value * ScreenHeightCoefficient;
    }

    public static Rect ScaledRect(float x, float y, float width, float height, bool centerX = false, bool centerY = false)
    {
        // Centring offsets by half the spare width: on 1280 x 1600 the layout width becomes 960,
        // so left is 160.
        float left = centerX ? (Screen.width - ScaleScalar(DesignWidth)) / 2 : 0;
        float top = centerY ? (Screen.height - ScaleScalar(DesignHeight)) / 2 : 0;

        return new Rect(left + ScaleScalar(x), top + ScaleScalar(y), ScaleScalar(width), ScaleScalar(height));
    }

    public static Rect ScaleRect(Rect rect, bool centerX = false, bool centerY = false)
    {
        return ScaledRect(rect.x, rect.y, rect.width, rect.height, centerX, centerY);
    }

    // Touch positions count from the bottom of the screen, GUI rects from the top.
    public static bool IsInsideRect(Vector2 touchPosition, Rect guiRect)
    {
        return guiRect.Contains(new Vector2(touchPosition.x, Screen.height - touchPosition.y));
    }

    public static bool RandomBool
    {
        // Random.Range with ints excludes the maximum, so this is 0 or 1, each about half the
        // time.
        get { return Random.Range(0, 2) == 0; }
    }

    public static Vector3 GetScaledMeshSize(GameObject gameObject)
    {
        // Renderer bounds are in world space, so the size includes the object's scale and
        // rotation.
        return gameObject.renderer.bounds.size;
    }
}
