using UnityEngine;
using System.Collections.Generic;

public class DrawHelper
{
    public struct Line
    {
        public Vector2 pt1;
        public Vector2 pt2;
        public Color color;

        public Line(Vector2 pt1, Vector2 pt2, Color color = default(Color))
        {
            this.pt1 = pt1;
            this.pt2 = pt2;
            this.color = color;
        }
    }

    public struct Shape
    {
        public MeshRenderer renderer;
        public Mesh mesh;

        public Shape(Mesh mesh, MeshRenderer renderer)
        {
            this.renderer = renderer;
            this.mesh = mesh;
        }
    }

    /// <summary>
    /// Fills the texture with fully transparent black, then uploads once.
    /// </summary>
    static void ClearTexture(Texture2D tex)
    {
        for (int i = 0; i < tex.width; i++) {
            for (int j = 0; j < tex.height; j++) {
                Color c = new Color ();
                c.a = 0;
                tex.SetPixel (i, j, c);
            }
        }
        
        tex.Apply ();
    }

    /// <summary>
    /// Draws a shape on gameobject with a texture and vertices
    /// </summary>
    /// <param name="gameObject">GameObject on which the shape will be drawn. Note that this gameObject must have a different texture other than the one that the gameObject already have.</param>
    /// <param name="tex">Texture to draw with. If tex is null a white texture will be applied to gameObject.</param>
    /// <param name="vertices">Vectors that will define the shape</param>
    /// <param name="center">Point that will define the center for the shape - defaults to zero </param>
    /// <param name="col">Color of the shape to be drawn. Defaults to white.</param>
    /// <param name="depth">Defaults to O.</param>
    public static Shape DrawShape(GameObject gameObject, Texture2D tex, List<Vector3> vertices, Vector3 center = default(Vector3), Color col = default(Color), int depth = 0)
    {        
        // Builds a triangle fan: center becomes vertex 0 and the given points form the outline.
        // The caller's list is changed, since center is inserted into it.
        Mesh mesh = new Mesh();
        
        MeshFilter fil = gameObject.GetComponent<MeshFilter>(); 
        if (fil == null)
        {
            fil = gameObject.AddComponent<MeshFilter>();
        }
        
        MeshRenderer ren = gameObject.GetComponent<MeshRenderer>();
        if (ren == null) 
        {
            ren = gameObject.AddComponent<MeshRenderer>();
        }
        
        if (tex == null)
        {
            tex = new Texture2D(2, 2);
            tex.SetPixel (0,0,Color.white);   
            tex.SetPixel (1,0,Color.white);   
            tex.SetPixel (0,1,Color.white);   
            tex.SetPixel (1,1,Color.white);
            tex.Apply();
        }

        // One UV per vertex once center is inserted. They alternate between (0,0) and (1,1), and
        // center gets (0,0).
        Vector2[] uvs = new Vector2[vertices.Count + 1];
        
        Shader shader = Shader.Find("Alpha Color");
        Material material = new Material(shader); 

        material.mainTexture = tex;
        
        material.color = col;
        // renderQueue takes depth directly, so lower values draw earlier.
        material.renderQueue = depth;

        ren.material = material;

        for(int i = 0; i < uvs.Length; i++)
        {
            if(i % 2 == 0)
            {
                uvs[i] = new Vector2(0,0);   
            }
            else
            {
                uvs[i] = new Vector2(1,1);   
            }
        }

        // Fan with 4 outline points: (0,1,2), (0,2,3), (0,3,4), then (0,4,5), which the next step
        // turns into (0,4,1) to close the outline. The last three entries stay 0, a zero-area
        // triangle.
        int[] triangles = new int[3 * (vertices.Count + 1)];
        int pt1 = 0;
        int pt2 = 1;
        int pt3 = 2;

        for (int i = 0; i < triangles.Length - 3; i += 3) {
            triangles[i] = pt1;
            triangles[i + 1] = pt2;
            triangles[i + 2] = pt3;
            pt2 = pt3;
            pt3++;
        }

        // An empty vertex list makes this index -1, which throws.
        triangles[vertices.Count * 3 - 1] = 1;
        
        vertices.Insert(0, center);
        Vector3[] _vertices = vertices.ToArray();
        mesh.vertices = _vertices;
        mesh.uv = uvs;
        mesh.triangles = triangles;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        
        mesh.Optimize();
        mesh.name = "MyMesh";
        
        fil.mesh = mesh;
        
        return new Shape(mesh, ren);
    }
    /// <summary>
    /// Draws multiple lines on a given texture.
    /// Uses Bresenham drawing algorithm and clears the texture before start drawing.
    /// </summary>
    /// <param name="tex">Texture to draw on</param>
    /// <param name="lines">Lines to be drawn - each line is a pair of x and y cordinates</param>
    public static void DrawLines(Texture2D tex, Line[] lines)
    {
        // Clears once so all lines land on the same blank texture, then uploads once at the end.
        ClearTexture (tex);
        foreach(Line line in lines)
        {
            PlotLine(tex, line.pt1, line.pt2, line.color);
        }
        tex.Apply();
    }
    
    /// <summary>
    /// Draws a line on a given texture.
    /// Uses Bresenham drawing algorithm and clears the texture before start drawing.
    /// </summary>
    /// <param name="tex">Texture to draw on</param>
    /// <param name="pt1">1st position for the line ( x and y cordinates)</param>
    /// <param name="pt2">2nd position for the line ( x and y cordinates)</param>
    /// <param name="col">Color of the line to be drawn</param>
    /// <param name="forceApply">If true this method will aply all pixels to tex. Defaults to True.</param>
    public static void DrawLine(Texture2D tex, Vector2 pt1, Vector2 pt2, Color col, bool forceApply = true)
    {
        // The whole texture is cleared and uploaded even when forceApply is false. Only the
        // plotted line waits for Apply.
        ClearTexture (tex);

        PlotLine(tex, pt1, pt2, col);

        if (forceApply)
        {
            tex.Apply();
        }
    }

    /// <summary>
    /// Bresenham line with integer steps, and points are truncated to whole pixels. Deltas are
    /// doubled so dx &gt;&gt; 1 is an exact half step.
    /// </summary>
    static void PlotLine(Texture2D tex, Vector2 pt1, Vector2 pt2, Color col)
    {
        int x0 = (int)pt1.x;
        int y0 = (int)pt1.y;
        int x1 = (int)pt2.x;
        int y1 = (int)pt2.y;
        
        int dy = y1 - y0;
        int dx = x1 - x0;
        int stepx, stepy;
        
        if (dy < 0) { dy = -dy; stepy = -1; } else { stepy = 1; }
        if (dx < 0) { dx = -dx; stepx = -1; } else { stepx = 1; }
        dy <<= 1;
        dx <<= 1;
        
        float fraction = 0;
        
        tex.SetPixel(x0, y0, col);
        // The axis with the larger change steps every pixel. The other axis steps when fraction
        // turns non-negative.
        if (dx > dy) 
        {
            fraction = dy - (dx >> 1);
            while (Mathf.Abs(x0 - x1) > 1) 
            {
                if (fraction >= 0) 
                {
                    y0 += stepy;
                    fraction -= dx;
                }
                x0 += stepx;
                fraction += dy;
                tex.SetPixel(x0, y0, col);
            }
        } else 
        {
            fraction = dx - (dy >> 1);
            while (Mathf.Abs(y0 - y1) > 1) {
                if (fraction >= 0) 
                {
                    x0 += stepx;
                    fraction -= dy;
                }
                y0 += stepy;
                fraction += dx;
                tex.SetPixel(x0, y0, col);
            }
        }
    }
    
    /// <summary>
    /// Draw Circle from a given coordinates and radius with a given color on a texture
    /// </summary>
    /// <param name="tex">Texture to draw on</param>
    /// <param name="cx">center x cordinate for the center of the circle</param>
    /// <param name="cy">center y cordinate for the center of the circle</param>
    /// <param name="r">radius of the circle</param>
    /// <param name="col">color of the circle</param>
    public static void DrawCircle(Texture2D tex, int cx, int cy, int r, Color col)
    {
        // Fills a disc, not an outline, by mirroring one quadrant into four. pixels is stored row
        // by row from the bottom, so index = row * width + column. Every mirrored pixel must lie
        // inside the texture, or the index throws.
        Color32[] pixels = tex.GetPixels32();
        int width = tex.width;
        int x,y,xd,yd;
        for(x=0; x<=r; x++)
        {
            // Height of this quadrant column. r = 5 and x = 3 give 4.
            int ymax = (int)Mathf.Ceil(Mathf.Sqrt(r*r - x*x));
            for (y=0; y<=ymax; y++)
            {
                xd = cx+x;
                // yd is the mirrored x coordinate (cx - x), not a y value.
                yd = cx-x;
                int tyd = cy+y;
                int byd = cy-y;
                pixels[tyd*width+xd] = col;
                pixels[tyd*width+yd] = col;
                pixels[byd*width+xd] = col;
                pixels[byd*width+yd] = col;
            }
        }

        tex.SetPixels32(pixels);
        tex.Apply();
    }

    /// <summary>
    /// Sets every pixel, then uploads once.
    /// </summary>
    public static void ColorTexture(Texture2D tex, Color color)
    {
        for (int i = 0; i < tex.width; i++) {
            for (int j = 0; j < tex.height; j++) {
                tex.SetPixel (i, j, color);
            }
        }
        
        tex.Apply ();
    }
}
