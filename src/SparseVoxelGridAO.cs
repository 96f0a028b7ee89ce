/*
 * On the first pre-render, bakes a box distance for each voxel of a 64×64×64 grid into a 64×4096
 * float texture. Every pre-render then hands that texture and the ambient light to the platform
 * and gun-avatar materials. A temporary screen-sized texture is taken in OnPreRender and released
 * in OnPostRender, so the two calls must pair every frame.
 */
using UnityEngine;

public class SparseVoxelGridAO : ImageEffectBase
{
    const int voxelDim = 2;

    public Shader dataShader;
    public RenderTexture voxelTex;
    RenderTexture aoTex;

    bool loaded = false;
    Material dataMat;

    void Awake()
    {
        // Width 64 times height 4096 holds 64 stacked 64×64 slices.
        voxelTex = new RenderTexture(64, 4096, 0, RenderTextureFormat.ARGBFloat);

        dataMat = new Material(dataShader);
        dataMat.SetVector("_Dim", new Vector4(voxelTex.width, voxelTex.height, 1f, 1f));
    }

    void OnPreRender()
    {
        aoTex = RenderTexture.GetTemporary(Screen.width, Screen.height);

        RenderTexture backup = RenderTexture.active;

        // loaded makes the bake run only once, and the active render target is saved and restored
        // around it.
        if (!loaded)
        {
            RenderTexture.active = voxelTex;
            dataMat.SetPass(0);
            GL.Clear(false, true, Color.black);

            GL.PushMatrix();
            GL.LoadPixelMatrix(0, voxelTex.width, 0, voxelTex.height);
            GL.Begin(GL.LINES);

            float diagonal = Mathf.Sqrt(2f);
            // A radius of √2·128 ≈ 181 around the origin gathers the colliders the grid can reach.
            Collider[] cols = Physics.OverlapSphere(Vector3.zero, diagonal * 128f);  // get those colliders within the voxel grid

            for (int i = 0; i < voxelTex.width * voxelTex.height; i++)
            {
                // split the index into the voxel coordinates
                int x = i % voxelTex.width;
                int y = i / voxelTex.width % voxelTex.width;
                // Example: i = 4161 gives x = 1, y = 65 % 64 = 1, z = 65 / 64 = 1.
                int z = i / voxelTex.width / voxelTex.width;

                // Each slice shifts v by z·64/4096 = z/64, so slice 1 starts at v = 0.015625.
                float sliceOffset = z * ((float)voxelTex.width / voxelTex.height);
                float u = (float)x / voxelTex.width;
                float _u = (x + 1f) / voxelTex.width;
                float v = (float)y / voxelTex.height + sliceOffset;
                float _v = (y + 1f) / voxelTex.height + sliceOffset;

                // grab the voxel position
                Vector3 point = new Vector3(x, y, z) * 2f - Vector3.one * voxelTex.width;

                // start from a large distance for our sdf ray marching
                float dist = 100000f;

                // search through all possible scene elements
                foreach (Collider entry in cols)
                {
                    Vector3 toEntry = entry.transform.position - point;
                    Vector3 extents = entry.transform.localScale / 2;
                    Vector3 d = toEntry.Abs() - extents;
                    // Box distance using half the scale as extents: positive outside (the length
                    // of the exceeding part), zero or negative inside (the largest axis gap).
                    float e = Mathf.Min(Mathf.Max(d.x, Mathf.Max(d.y, d.z)), 0.0f) + Vector3.Max(d, Vector3.zero).magnitude;
                    dist = Mathf.Min(dist, e);
                }

                // The vertex's x and y carry the normalized coordinates and z carries the nearest
                // distance.
                Vector3 p = new Vector3(u, v, dist);

                GL.Color(new Vector4(u, v, 0, 1));
                GL.Vertex3(p.x, p.y, p.z);
                GL.Color(new Vector4(_u, _v, 0, 1));
                GL.Vertex3(p.x, p.y, p.z);
            }

            GL.End();
            GL.PopMatrix();

            loaded = true;

            RenderTexture.active = backup;
        }


        for (int i = 0; i < GameColors.Platforms.Length; i++)
        {
            GameColors.Platforms[i].renderer.material.SetTexture("_SparseVoxelGrid", voxelTex);
            GameColors.Platforms[i].renderer.material.SetColor("_Ambient", RenderSettings.ambientLight);
        }

        MainCamera.Instance.transform.FindChild("GunAvatar").renderer.material.SetTexture("_SparseVoxelGrid", voxelTex);
        MainCamera.Instance.transform.FindChild("GunAvatar").renderer.material.SetColor("_Ambient", RenderSettings.ambientLight);

        RenderTexture.active = backup;
    }

    void OnPostRender()
    {
        RenderTexture.ReleaseTemporary(aoTex);
    }
}
