using UnityEngine;

public static class Utils
{
    /// <summary>
    /// Renders the camera once into a new screen-sized texture.
    /// </summary>
    public static RenderTexture GetRenderedTexture(Camera camera)
    {
        var texture = new RenderTexture(Screen.width, Screen.height, 24);
        camera.targetTexture = texture;
        camera.Render();
        camera.targetTexture = null;
        return texture;
    }
}
