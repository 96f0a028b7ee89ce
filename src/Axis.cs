using UnityEngine;

public class Axis : MonoBehaviour
{
  TextMesh[] labels;

  void Awake()
  {
    labels = GetComponentsInChildren<TextMesh>();
  }

  // Update is called once per frame
  void Update()
  {
    // Held at world rotation so the axis lines and labels ignore the parent's rotation.
    transform.rotation = Quaternion.identity;

    foreach (TextMesh label in labels)
    {
      label.renderer.enabled = ScreenManager.AnyActive();
      // Labels face the same way as the camera view so they stay readable.
      label.transform.forward = MainCamera.Instance.View.transform.forward;
    }
  }

  void OnRenderObject()
  {
    // The axis lines are drawn only while an editor screen is open.
    if (ScreenManager.AnyActive())
    {
      Material mat = Resources.Load("line_mat") as Material;
      mat.SetPass(0);
      GL.Begin(GL.LINES);

      // X, Y, Z Axis
      Vector3 position = transform.position;
      // Each axis is a 0.0125-unit line in world space from this object's position along +Y, +X
      // and +Z.
      float axisLength = 0.0125f;

      GL.Vertex3(position.x, position.y, position.z); // Setting the line origin to matrix's origin
      GL.Vertex3(position.x, position.y + axisLength, position.z); // Setting where the line should extend (Up)
      GL.Vertex3(position.x, position.y, position.z); // Setting the line origin to matrix's origin
      GL.Vertex3(position.x + axisLength, position.y, position.z); // Setting where the line should extend (Right)
      GL.Vertex3(position.x, position.y, position.z); // Setting the line origin to matrix's origin
      GL.Vertex3(position.x, position.y, position.z + axisLength); // Setting where the line should extend (Forward)

      GL.End();
    }
  }
}
