using UnityEngine;

/// <summary>
/// Resizes a texture's pixels in place.
/// </summary>
public class TextureScale {

    /// <summary>
    /// Each new pixel blends the four source pixels around its place; the corners map onto the
    /// corners.
    /// </summary>
    public static void Bilinear(Texture2D texture, int newWidth, int newHeight) {
        Color[] source = texture.GetPixels();
        int width = texture.width, height = texture.height;
        Color[] result = new Color[newWidth * newHeight];
        float ratioX = newWidth > 1 ? (width - 1f) / (newWidth - 1) : 0f;
        float ratioY = newHeight > 1 ? (height - 1f) / (newHeight - 1) : 0f;

        for(int y = 0; y < newHeight; y++) {
            int y0 = (int)(y * ratioY), y1 = System.Math.Min(y0 + 1, height - 1);
            float ty = y * ratioY - y0;
            for(int x = 0; x < newWidth; x++) {
                int x0 = (int)(x * ratioX), x1 = System.Math.Min(x0 + 1, width - 1);
                float tx = x * ratioX - x0;
                Color bottom = Color.Lerp(source[y0 * width + x0], source[y0 * width + x1], tx);
                Color top = Color.Lerp(source[y1 * width + x0], source[y1 * width + x1], tx);
                result[y * newWidth + x] = Color.Lerp(bottom, top, ty);
            }
        }

        texture.Resize(newWidth, newHeight);
        texture.SetPixels(result);
        texture.Apply();
    }
}
