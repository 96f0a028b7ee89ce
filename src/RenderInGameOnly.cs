/*
 * Keeps this object centred on the Player every frame, or on the world origin when no Player is
 * found. It hides its own renderer and enables those of its direct children. RenderSkybox captures
 * one frame per axis direction at 1024x1024, writes six of them as sky PNGs and then quits the
 * application.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class RenderInGameOnly : MonoBehaviour
{
  GameObject player;

  void Awake()
  {
    renderer.enabled = false;

    // Only direct children are touched, and each is expected to have a renderer.
    foreach (Transform child in transform)
      child.renderer.enabled = true;
  }

  // Use this for initialization
  void Start ()
  {
	}

  IEnumerator RenderSkybox()
  {
    // Prevent upscaling
    int width = 1024;
    int height = 1024;
    Screen.SetResolution(width, height, false);
    yield return new WaitForEndOfFrame();
    yield return new WaitForSeconds(1);

    // Entry 0, with an empty name, is a warm-up capture that the i > 0 check discards; only
    // entries 1 to 6 are written to disk. The right and left entries face the left and right
    // vectors respectively.
    string[] names = new string[] { "", "sky_forward", "sky_right", "sky_back", "sky_left", "sky_up", "sky_down" };
    
    // Hack: Necessary for right and left
    Vector3[] directions = new Vector3[]
    {
      Vector3.forward,
      Vector3.forward, 
      Vector3.left,
      Vector3.back,
      Vector3.right,
      Vector3.up,
      Vector3.down
    };

    Camera cam = GameObject.Find("MainCamera").camera;

    for (int i = 0; i < names.Length; i++)
    {
      cam.transform.forward = directions[i];
      Screen.SetResolution(width, height, false);
      yield return new WaitForEndOfFrame();

      // After WaitForEndOfFrame the finished frame is read back; the texture uses the actual
      // Screen size, which is only 1024 if the resize took effect.
      Texture2D texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
      texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
      texture.Apply();

      if (i > 0)
      {
        // Files are written next to the data folder, in its parent directory, for example
        // sky_up.png.
        string path = Application.dataPath + "/../" + names[i] + ".png";
        File.WriteAllBytes(path, texture.EncodeToPNG());
      }

      // Each texture is destroyed after encoding, so seven captures never hold seven textures at
      // once.
      Destroy(texture);
    }

    Application.Quit();
  }

  // Update is called once per frame
  void Update ()
  {
    // The name lookup repeats each frame until a Player exists, so a Player spawned later is still
    // picked up.
    if (player == null)
      player = GameObject.Find("Player");

    transform.position = player != null
      ? player.transform.position
      : Vector3.zero;
	}
}
