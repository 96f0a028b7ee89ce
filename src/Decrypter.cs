/*
 * Trigger volume that passes its program string and inventory to whatever enters it. The target is
 * either the player's gun or any object with a ProgrammableObject component, and the program is
 * applied only when the target's current program differs, so walking back in does nothing.
 */
using UnityEngine;

public class Decrypter : MonoBehaviour
{
  public NodeImpl[] inventory;
  public bool fullInventory;
  public string program = string.Empty;

  void Awake()
  {
    // With fullInventory set, the inventory is cleared to null in Awake, before any trigger can
    // fire, so ApplyProgram always receives null.
    if (fullInventory)
      inventory = null;

    gameObject.layer = LayerMask.NameToLayer("Triggers");
  }

  // Use this for initialization
  void Start ()
  {
    GetComponent<MeshFilter>().mesh = ProgrammableObject.ObjectMesh;
    renderer.material.SetFloat("_Seed", Random.value);
    renderer.castShadows = false;
  }

  void OnTriggerEnter(Collider other)
  {
    // An empty program string turns the volume into a no-op.
    if (program == string.Empty)
      return;

    if (other.name == "Player")
    {
      ProgrammableGun gun = other.GetComponent<PlayerController>().GetGun();

      if (gun.Program != program)
      {
        gun.ApplyProgram(program, inventory);
        AudioManager.Instance.decrypt.Play();
      }
    }
    else
    {
      ProgrammableObject programmer = other.GetComponent<ProgrammableObject>();

      if (programmer != null && programmer.Program != program)
        programmer.ApplyProgram(program, inventory);
    }
  }
}
