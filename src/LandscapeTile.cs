/*
 * On every render pass, draws a wire box as GL lines with tile_line_mat, along the 12 edges of a
 * cube at ±0.525 in the tile's local space, slightly beyond a unit cube's ±0.5.
 */
using UnityEngine;

public class LandscapeTile : MonoBehaviour
{
  // Use this for initialization
  void Start ()
  {
  }

  void OnRenderObject ()
  {
    Material mat = Resources.Load("tile_line_mat") as Material;
    mat.SetPass(0);
    
    GL.PushMatrix();
    // MultMatrix puts the vertices below in the tile's local units, including its position,
    // rotation and scale. The Push/Pop pair keeps that matrix from affecting other GL drawing.
    GL.MultMatrix(transform.localToWorldMatrix); 
    {
      GL.Begin(GL.LINES);
      // The first four pairs are the edges of the +z face, the next four the -z face, and the last
      // four join the two faces along z.
      GL.Vertex3(0.525f, 0.525f, 0.525f);
      GL.Vertex3(-0.525f, 0.525f, 0.525f);
      
      GL.Vertex3(0.525f, -0.525f, 0.525f);
      GL.Vertex3(-0.525f, -0.525f, 0.525f);
      
      GL.Vertex3(0.525f, 0.525f, 0.525f);
      GL.Vertex3(0.525f, -0.525f, 0.525f);
      
      GL.Vertex3(-0.525f, 0.525f, 0.525f);
      GL.Vertex3(-0.525f, -0.525f, 0.525f);
      
      GL.Vertex3(0.525f, 0.525f, -0.525f);
      GL.Vertex3(-0.525f, 0.525f, -0.525f);
      
      GL.Vertex3(0.525f, -0.525f, -0.525f);
      GL.Vertex3(-0.525f, -0.525f, -0.525f);
      
      GL.Vertex3(0.525f, 0.525f, -0.525f);
      GL.Vertex3(0.525f, -0.525f, -0.525f);
      
      GL.Vertex3(-0.525f, 0.525f, -0.525f);
      GL.Vertex3(-0.525f, -0.525f, -0.525f);
      
      GL.Vertex3(-0.525f, 0.525f, -0.525f);
      GL.Vertex3(-0.525f, 0.525f, 0.525f);
      
      GL.Vertex3(-0.525f, -0.525f, -0.525f);
      GL.Vertex3(-0.525f, -0.525f, 0.525f);
      
      GL.Vertex3(0.525f, 0.525f, -0.525f);
      GL.Vertex3(0.525f, 0.525f, 0.525f);
      
      GL.Vertex3(0.525f, -0.525f, -0.525f);
      GL.Vertex3(0.525f, -0.525f, 0.525f);
      GL.End();
    }
    GL.PopMatrix();
  }
}
