/*
 * Manages the code screens (NodeContext) attached to scene objects. Screens are created from the
 * NullScreen prefab and stored by the instance ID of their owning transform. All of them run each
 * FixedUpdate, followed by PostExecution. They are shown or hidden by parenting under the IDEModel
 * singleton, and closing and destruction run as coroutines on this manager. The static helpers
 * dereference Instance, and mostly IDEModel.Instance, so the relevant ones must exist first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ScreenManager : MonoBehaviour
{
  public static ScreenManager Instance
  {
    get;
    private set;
  }

  /// <summary>
  /// The new screen loads its script but stays inactive until MakeActive. Each parent can own only
  /// one screen, because Add uses Dictionary.Add, which throws on a duplicate key.
  /// </summary>
  public static NodeContext CreateScreen(Transform parent, string script, NodeImpl[] inventory = null)
  {
    NodeContext screen = Instance.Add(parent);
    screen.MainObject = parent;
    screen.Inventory = inventory;
    screen.Load(script);
    screen.gameObject.SetActive(false);
    return screen;
  }

  public static bool AnyActive()
  {
    return IDEModel.Instance != null
      ? IDEModel.Instance.Active
      : false;
  }

  public static bool IsActive(NodeContext screen)
  {
    if (IDEModel.Instance == null || screen == null)
      return false;

    return IDEModel.Instance.CurrentScreen == screen;
  }

  /// <summary>
  /// The screen must not be null. Activating the current screen only reactivates it. Otherwise it
  /// is reparented under the IDE and placed at the pivot: in VR at the pivot's world pose with
  /// scale (10,10,1), with the inventory moved to the pivot parent's Inventory child; outside VR
  /// with the pivot's local pose and scale. Then it is opened.
  /// </summary>
  public static void MakeActive(NodeContext screen)
  {
    IDEModel ide = IDEModel.Instance;
    
    if (ide == null)
      return;

    if (!screen.gameObject.activeSelf)
      screen.gameObject.SetActive(true);
    
    if (ide.CurrentScreen != screen)
    {
      ide.CurrentScreen = screen;
      screen.transform.parent = ide.transform;

      if (MainCamera.Instance.UsingVR)
      {
        screen.transform.position = ide.Pivot.position;
        screen.transform.rotation = ide.Pivot.rotation;
        screen.transform.SetLocalScale(new Vector3(10, 10, 1));

        ide.activeInventory.position = ide.Pivot.transform.parent.FindChild("Inventory").position;
        ide.activeInventory.rotation = ide.Pivot.rotation;
      }
      else
      {
        screen.transform.localPosition = ide.Pivot.localPosition;
        screen.transform.localRotation = ide.Pivot.localRotation;
        screen.transform.SetLocalScale(ide.Pivot.localScale);
      }

      screen.GetComponent<NodeScreen>().Open();
    }
  }

  public static void MakeInactive()
  {
    if (IDEModel.Instance == null)
      return;

    NodeContext screen = IDEModel.Instance.CurrentScreen;

    if (screen == null)
      return;

    IDEModel.Instance.CurrentScreen = null;
    
    // Outside VR the IDE is moved and scaled by 8 only while the screen is detached. Reparenting
    // keeps world pose, so the released screen keeps that enlarged pose while the IDE is restored.
    Vector3 prevPos = IDEModel.Instance.transform.localPosition;
    Vector3 prevScale = IDEModel.Instance.transform.localScale;

    if (!MainCamera.Instance.UsingVR)
    {
      IDEModel.Instance.transform.localPosition *= 8;
      IDEModel.Instance.transform.SetLocalScale(prevScale * 8);
    }

    screen.transform.parent = Instance.transform;

    IDEModel.Instance.transform.localPosition = prevPos;
    IDEModel.Instance.transform.SetLocalScale(prevScale);
    // Close waits 1.5 s outside VR, or none in VR, and then closes only if the screen still exists
    // and has not been made current again.
    Instance.StartCoroutine(Instance.Close(screen));
  }

  IEnumerator Close(NodeContext screen)
  {
    yield return new WaitForSeconds(MainCamera.Instance.UsingVR ? 0.0f : 1.5f);
    
    if (screen != null && !IsActive(screen))
      screen.GetComponent<NodeScreen>().Close();
  }

  /// <summary>
  /// Calls Close once per frame until the screen object is inactive, then destroys it.
  /// </summary>
  IEnumerator Destroy(NodeContext screen)
  {
    while (screen.gameObject.activeSelf)
    {
      screen.GetComponent<NodeScreen>().Close();
      yield return new WaitForEndOfFrame();
    }

    Destroy(screen.gameObject);
  }

  GameObject prefab;
  Dictionary<int, NodeContext> screens = new Dictionary<int, NodeContext>();
  bool running = true;

  public event Action PostExecution;

  public NodeContext Add(Transform parent)
  {
    GameObject screen = Instantiate(prefab, parent.position, parent.rotation) as GameObject;
    screen.name = "Screen";
    screen.transform.parent = transform;
    screens.Add(parent.GetInstanceID(), screen.GetComponent<NodeContext>());
    return screen.GetComponent<NodeContext>();
  }

  public NodeContext Get(Transform parent)
  {
    // Throws KeyNotFoundException if the parent has no screen.
    return screens[parent.GetInstanceID()];
  }

  public void Remove(Transform parent)
  {
    int id = parent.GetInstanceID();

    if (screens.ContainsKey(id))
    {
      NodeContext screen = screens[id];

      // Releasing the current screen first means the IDE no longer points at an object about to be
      // destroyed.
      if (IsActive(screen))
        MakeInactive();

      StartCoroutine(Destroy(screen));
      screens.Remove(id);
    }
  }

  void Awake()
  {
    Instance = this;
    prefab = Resources.Load("NullScreen") as GameObject;
  }

  void FixedUpdate()
  {
    if (!running)
      return;

    // Every screen runs once per physics step, and PostExecution fires after all have run. The
    // dictionary must not gain or lose entries while this loop runs.
    foreach (KeyValuePair<int, NodeContext> screen in screens)
      screen.Value.Run();

    if (PostExecution != null)
      PostExecution.Invoke();
  }
}
