/*
 * Animates the visible gun model. Update eases its local pose toward an active, lowered or recoil
 * pose and copies the player gun renderer's color. LateUpdate distorts the mesh from a saved copy
 * of its vertices, using Perlin-driven jitter and a band that sweeps along x while rippTimer runs.
 * OnRenderObject draws an enlarged wireframe in edit mode and a cube outline around the first live
 * cursor. The fire and rippTimer animations start by setting timers, which Update counts down.
 */
using UnityEngine;
using System.Collections.Generic;

public class GunAvatar : MonoBehaviour
{
  public bool Active
  {
    get;
    set;
  }



  Renderer gun;

  Vector3 activePosition = Vector3.zero;
  Vector3 deactivePosition = Vector3.zero;

  Quaternion activeRotation = Quaternion.identity;
  Quaternion deactiveRotation = Quaternion.identity;

  Vector3 firePosition = Vector3.zero;
  Quaternion fireRotation = Quaternion.identity;
  float fireTime = 0.05f;
  float fireTimer;
  float rippTimer;

  float magnitudeOfGlitch = 0.0f;
  /// <summary>
  /// Baseline copy taken in Awake; every glitch pass rebuilds the vertices from it, so offsets
  /// never pile up frame after frame.
  /// </summary>
  Vector3[] originalVerts;

  List<Transform> cursors = new List<Transform>();

  public void PlayFireAnimation()
  {
    // Recoil pose is held for 0.05 s, and the 0.5 s rippTimer also starts the distortion sweep.
    fireTimer = fireTime;
    rippTimer = 0.5f;
  }

  public void PlayRippAnimation()
  {
    rippTimer = 0.4f;
  }

  public List<Transform> Cursors
  {
    get
    {
      return cursors;
    }
  }

  void Awake()
  {
    Active = true;
    // Cloned so later writes to mesh.vertices cannot alter the baseline; MarkDynamic flags the
    // mesh as frequently rewritten.
    originalVerts = GetComponent<MeshFilter>().mesh.vertices.Clone() as Vector3[];
    GetComponent<MeshFilter>().mesh.MarkDynamic();
  }

  // Use this for initialization
  void Start ()
  {
    gun = GameObject.Find("Player").transform.FindChild("UpperBody/Head/Gun").renderer;

    activePosition = transform.localPosition;
    activeRotation = transform.localRotation;

    firePosition = transform.localPosition;
    // Fire pose keeps the rest position rolled 40 degrees about local forward; the lowered pose
    // drops 0.5 units and rolls -40 degrees.
    fireRotation = transform.localRotation * Quaternion.AngleAxis(40, Vector3.forward);

    deactivePosition = transform.localPosition - Vector3.up * 0.5f;
    deactiveRotation = transform.localRotation * Quaternion.AngleAxis(-40, Vector3.forward);
  }
	
  // Update is called once per frame
  void Update()
  {
    renderer.SetMaterialColor(gun.material.color);

    // HACK
    if (PlayerController.Exists && PlayerController.Instance.GetGun().IsInEdit)
      Active = true;

    Vector3 position = Active ? activePosition : deactivePosition;
    Quaternion rotation = Active ? activeRotation : deactiveRotation;

    // Recoil only applies while active, and fireTimer is not decremented when inactive, so
    // leftover recoil resumes once the gun is active again.
    if (fireTimer > 0 && Active)
    {
      position = firePosition;
      rotation = fireRotation;
      fireTimer -= Time.smoothDeltaTime;
      fireTimer = Mathf.Clamp(fireTimer, 0, 1);
    }

    rippTimer -= Time.smoothDeltaTime;
    rippTimer = Mathf.Clamp(rippTimer, 0, 1);

    // The lerp factor smoothDeltaTime*8 closes a fixed share of the gap each frame, about 13% at
    // 60 fps (8/60), giving an ease-out.
    transform.localPosition = Vector3.Lerp(transform.localPosition, position, Time.smoothDeltaTime * 8);
    transform.localRotation = Quaternion.Lerp(transform.localRotation, rotation, Time.smoothDeltaTime * 8);
  }

  void LateUpdate()
  {
    Glitch();
  }

  void Glitch()
  {
    // Noise is sampled along time at 6x speed, and values under 0.75 become 0, so only occasional
    // peaks produce a glitch.
    float strength = Mathf.PerlinNoise(0, Time.time * 6);
    strength = strength < 0.75f ? 0 : strength;

    bool enable = !ScreenManager.AnyActive() && PlayerController.Instance.GetGun().IsActive;
    float target = enable ? Mathf.Max(0, strength) : 0.0f;
    float prev = magnitudeOfGlitch;
    // Moves halfway toward the target each frame; with a target of 0.8 starting from 0, the
    // magnitude goes 0.4, 0.6, 0.7 and so on.
    magnitudeOfGlitch = Mathf.Lerp(magnitudeOfGlitch, target, 0.5f);
    
    // The mesh is only rewritten while the magnitude is still changing or a rippTimer sweep is
    // running; otherwise the last written shape stays.
    if (Mathf.Approximately(prev, magnitudeOfGlitch) && rippTimer <= 0)
      return;

    Mesh mesh = GetComponent<MeshFilter>().mesh;
    Vector3[] vertices = mesh.vertices;
    
    for (int i = 0; i < vertices.Length; i++)
    {
      Vector3 vertex = originalVerts[i];
      float mag = magnitudeOfGlitch * 0.125f;
      // Lerp clamps its t to 1, so the band centre sits at x=1 while rippTimer is 0.5 or more and
      // reaches -1 at 0; for example, rippTimer 0.25 puts it at 0. Vertices within 0.2 of the
      // centre gain xDif*0.5, which lies between -0.1 and 0.1.
      float xDif = vertex.x - Mathf.Lerp(-1, 1, rippTimer * 2);

      if (xDif < 0.2f && xDif > -0.2f)
        mag += xDif * 0.5f;

      // The i*0.1 phase offset makes neighbouring vertices move out of step; z uses the negated
      // sine.
      vertex.x += Mathf.Cos(Time.time + i * 0.1f) * mag;
      vertex.y += Mathf.Sin(Time.time + i * 0.1f) * mag;
      vertex.z -= Mathf.Sin(Time.time + i * 0.1f) * mag;
      
      vertices[i] = vertex;
    }
    
    mesh.vertices = vertices;
    // Normals and bounds are recomputed so lighting and culling follow the displaced shape.
    mesh.RecalculateNormals();
    mesh.RecalculateBounds();
  }

  void OnRenderObject()
  {
    if (PlayerController.Instance.GetGun().IsInEdit)
    {
      // In edit mode, each mesh triangle is drawn in wireframe at 1.05x in the gun's local space,
      // and the previous GL.wireframe flag is restored afterwards.
      Material mat = Resources.Load("tile_line_mat") as Material;
      mat.SetPass(0);
      
      bool wf = GL.wireframe;
      GL.wireframe = true;
      
      GL.PushMatrix();
      GL.MultMatrix(transform.localToWorldMatrix);
      {
        GL.Begin(GL.TRIANGLES);
        
        Vector3[] verts = GetComponent<MeshFilter>().mesh.vertices;
        
        foreach (int index in GetComponent<MeshFilter>().mesh.triangles)
        {
          Vector3 v = verts[index];
          GL.Vertex3(v.x * 1.05f, v.y * 1.05f, v.z * 1.05f);
        }
        
        GL.End();
      }
      GL.PopMatrix();
      
      GL.wireframe = wf;
    }

    // Destroyed cursors compare equal to null and are pruned; i-- re-checks the element that
    // shifted into the removed slot.
    for (int i = 0; i < cursors.Count; i++)
      if (cursors[i] == null)
      { cursors.RemoveAt(i); i--; }

    // Only the first remaining cursor is outlined, as the 12 edges of a cube spanning -0.5..0.5 in
    // its local space.
    if (cursors.Count > 0)
    {
      Material mat = Resources.Load("tile_line_mat") as Material;
      mat.SetPass(0);
      
      GL.PushMatrix();
      GL.MultMatrix(cursors[0].localToWorldMatrix); 
      {
        GL.Begin(GL.LINES);
        GL.Vertex3(0.5f, 0.5f, 0.5f);
        GL.Vertex3(-0.5f, 0.5f, 0.5f);
        
        GL.Vertex3(0.5f, -0.5f, 0.5f);
        GL.Vertex3(-0.5f, -0.5f, 0.5f);
        
        GL.Vertex3(0.5f, 0.5f, 0.5f);
        GL.Vertex3(0.5f, -0.5f, 0.5f);
        
        GL.Vertex3(-0.5f, 0.5f, 0.5f);
        GL.Vertex3(-0.5f, -0.5f, 0.5f);
        
        GL.Vertex3(0.5f, 0.5f, -0.5f);
        GL.Vertex3(-0.5f, 0.5f, -0.5f);
        
        GL.Vertex3(0.5f, -0.5f, -0.5f);
        GL.Vertex3(-0.5f, -0.5f, -0.5f);
        
        GL.Vertex3(0.5f, 0.5f, -0.5f);
        GL.Vertex3(0.5f, -0.5f, -0.5f);
        
        GL.Vertex3(-0.5f, 0.5f, -0.5f);
        GL.Vertex3(-0.5f, -0.5f, -0.5f);
        
        GL.Vertex3(-0.5f, 0.5f, -0.5f);
        GL.Vertex3(-0.5f, 0.5f, 0.5f);
        
        GL.Vertex3(-0.5f, -0.5f, -0.5f);
        GL.Vertex3(-0.5f, -0.5f, 0.5f);
        
        GL.Vertex3(0.5f, 0.5f, -0.5f);
        GL.Vertex3(0.5f, 0.5f, 0.5f);
        
        GL.Vertex3(0.5f, -0.5f, -0.5f);
        GL.Vertex3(0.5f, -0.5f, 0.5f);
        GL.End();
      }
      GL.PopMatrix();
    }
  }
}
