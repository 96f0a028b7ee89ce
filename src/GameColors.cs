/*
 * Scene singleton exposing inspector-set colors and all Platform-tagged objects through static
 * accessors. Every accessor dereferences Instance, so they throw if no GameColors exists in the
 * scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameColors : MonoBehaviour
{
  public Color red;
  public Color pink;
  public Color white;

  public static GameColors Instance
  {
    get;
    private set;
  }

  public static Color Red
  {
    get { return Instance.red; }
  }

  public static Color Pink
  {
    get { return Instance.pink; }
  }

  public static Color White
  {
    get { return Instance.white; }
  }

  public static GameObject[] Platforms
  {
    get { return Instance.platforms; }
  }

  private GameObject[] platforms;

  void Awake()
  {
    Instance = this;
  }

  // Use this for initialization
  void Start()
  {
    // Platforms stays null until this Start runs, so reads from other Awake methods get null.
    List<GameObject> list = new List<GameObject>(GameObject.FindGameObjectsWithTag("Platform"));
    platforms = list.ToArray();
  }
}
