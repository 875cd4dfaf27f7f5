using UnityEngine;

public static class MeshUtility
{
    /// <summary>
    /// Draws tex through mat as a quad from min to max (in the current GL space), uv 0..1.
    /// </summary>
    public static void DrawGLQuad(Vector2 min, Vector2 max, Material mat, Texture tex)
    {
        DrawGLQuad(min, max, Vector2.zero, Vector2.one, mat, tex);
    }

    public static void DrawGLQuad(Vector2 min, Vector2 max, Vector2 uvMin, Vector2 uvMax, Material mat, Texture tex)
    {
        mat.mainTexture = tex;
        mat.SetPass(0);
        GL.Begin(GL.QUADS);
        GL.TexCoord2(uvMin.x, uvMin.y); GL.Vertex3(min.x, min.y, 0f);
        GL.TexCoord2(uvMin.x, uvMax.y); GL.Vertex3(min.x, max.y, 0f);
        GL.TexCoord2(uvMax.x, uvMax.y); GL.Vertex3(max.x, max.y, 0f);
        GL.TexCoord2(uvMax.x, uvMin.y); GL.Vertex3(max.x, min.y, 0f);
        GL.End();
    }
}
