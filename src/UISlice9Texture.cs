/*
 * Draws a texture region as a nine-slice frame. The target rectangle is first grown by the expand
 * amounts. The margins then split it into a 4x4 grid of positions and matching texture
 * coordinates, and each of up to nine cells is drawn as one quad.
 */
using UnityEngine;

public class UISlice9Texture : MonoBehaviour
{
    public UITexture Texture;

    public int MarginLeft, MarginRight, MarginTop, MarginBottom;
    public int ExpandLeft, ExpandRight, ExpandTop, ExpandBottom;

    /// <summary>
    /// These buffers are shared by all instances, and each Draw call overwrites them.
    /// </summary>
    private static float[] xs = new float[4], ys = new float[4];
    private static float[] us = new float[4], vs = new float[4];

    public void Draw(Rect r, Color32 color, bool drawMiddle = true)
    {
        Draw(r.xMin, r.yMin, r.xMax, r.yMax, color, drawMiddle);
    }

    public void Draw(float x0, float y0, float x1, float y1, Color32 color, bool drawMiddle = true)
    {
        // Margins and expansions are in pixels of pixelSize each. For example, UnitSize 8 gives
        // pixelSize 2, so MarginLeft 3 puts xs[1] at x0 + 6.
        float pixelSize = UIManager.UnitSize / 4f;

        x0 -= pixelSize * ExpandLeft;
        y0 -= pixelSize * ExpandBottom;
        x1 += pixelSize * ExpandRight;
        y1 += pixelSize * ExpandTop;

        xs[0] = x0;
        xs[1] = x0 + pixelSize * MarginLeft;
        xs[2] = x1 - pixelSize * MarginRight;
        xs[3] = x1;

        ys[0] = y0;
        ys[1] = y0 + pixelSize * MarginBottom;
        ys[2] = y1 - pixelSize * MarginTop;
        ys[3] = y1;

        // Margin pixels are turned into texture-coordinate offsets in proportion to the region's
        // size divided by the texture's pixel size.
        float pixelW = (pixelSize * (Texture.Rectangle.xMax - Texture.Rectangle.xMin) / Texture.Width);
        float pixelH = (pixelSize * (Texture.Rectangle.yMax - Texture.Rectangle.yMin) / Texture.Height);

        us[0] = Texture.Rectangle.xMin;
        us[1] = Texture.Rectangle.xMin + pixelW * MarginLeft;
        us[2] = Texture.Rectangle.xMax - pixelW * MarginRight;
        us[3] = Texture.Rectangle.xMax;

        vs[0] = Texture.Rectangle.yMin;
        vs[1] = Texture.Rectangle.yMin + pixelH * MarginBottom;
        vs[2] = Texture.Rectangle.yMax - pixelH * MarginTop;
        vs[3] = Texture.Rectangle.yMax;

        UIManager m = UIManager.Instance();

        for (int x = 0; x < 3; x++)
        {
            // A row or column with zero width or height, such as one with a zero margin, is
            // skipped.
            if (xs[x] == xs[x+1])
                continue;
            for (int y = 0; y < 3; y++)
            {
                if (ys[y] == ys[y+1])
                    continue;

                Rect r = new Rect(us[x], vs[y], us[x+1] - us[x], vs[y+1] - vs[y]);
                // Leaves the centre cell empty when drawMiddle is false, which draws only the
                // border.
                if (!drawMiddle && x == 1 && y == 1)
                    continue;

                m.DrawQuad(Texture.Atlas,
                    new Vector3(xs[x], ys[y], 0f),
                    new Vector3(xs[x + 1] - xs[x], 0f, 0f),
                    new Vector3(0f, ys[y + 1] - ys[y], 0f),
                    r,
                    color);
            }
        }
    }
}
