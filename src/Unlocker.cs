/*
 * The first Player entry into any Unlocker clears the saved spawn and sets Sandbox to 1; a shared
 * static flag makes this happen once.
 */
using UnityEngine;

public class Unlocker : MonoBehaviour
{
  void OnTriggerEnter(Collider other)
  {
    if (!unlocked && other.name == "Player")
    {
      GameSave.Spawn.Value = string.Empty;
      GameSave.Sandbox.Value = 1;
      unlocked = true;
    }
  }

  static bool unlocked = false;
}
