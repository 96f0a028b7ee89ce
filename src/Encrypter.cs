/*
 * Trigger volume that strips the program from the player's gun or from any entering
 * ProgrammableObject. The encrypt sound plays only if the gun was active when the player entered.
 */
using UnityEngine;

public class Encrypter : MonoBehaviour
{
  void Awake()
  {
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
    if (other.name == "Player")
    {
      // IsActive is read before RemoveProgram, so the sound reflects the gun's state on entry
      // rather than after removal.
      if (other.GetComponent<PlayerController>().GetGun().IsActive)
        AudioManager.Instance.encrypt.Play();

      other.GetComponent<PlayerController>().GetGun().RemoveProgram();
    }
    else
    {
      ProgrammableObject programmer = other.GetComponent<ProgrammableObject>();

      if (programmer != null)
        programmer.RemoveProgram();
    }
  }
}
