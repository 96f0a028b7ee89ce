/*
 * Builds two clickable arrow buttons and uses them to step through GameLevelManager.SelectLevels.
 * Each step points the sibling Portal at the chosen level's entrance and shows the level number
 * with two digit quads. Start creates the arrows, finds the digit renderers under the parent
 * object and shows the first level. Update then casts MainCamera.ViewRay at each arrow. Hovering
 * enlarges an arrow, and firing while the game is not paused flashes it and moves the selection
 * forward or back with wrap-around.
 */
using UnityEngine;
using System;

public class LevelSelectPortal : MonoBehaviour {

    /// <summary>
    /// Per-arrow state: scale is the hover target (1 or 1.25, multiplied by 0.25 when applied) and
    /// color is the tint the arrow eases back to after a click flashes it white.
    /// </summary>
    class Button {
        public Transform transform;
        public Vector3 scale = Vector3.one;
        public Color color = GameColors.Red;
    }

    /// <summary>
    /// Index into GameLevelManager.SelectLevels; starts at 0 and is wrapped into [0, Count) after
    /// every click.
    /// </summary>
    int currentId;
    Button[] buttons = new Button[2];
    Renderer text0;
    Renderer text1;

    /// <summary>
    /// Shows Id + 1, so level Id 0 reads "1". Below 10, text0 is hidden and text1 shows the single
    /// digit. Otherwise text0 gets the units digit and text1 the tens digit, so Id 11 gives 12,
    /// with text0 = numbers[2] and text1 = numbers[1].
    /// </summary>
    void SetLevel(GameLevel level) {
        GetComponent<Portal>().Other = level.Enter;
        var id = level.Id + 1;
        if(id/10 == 0) {
            text0.enabled = false;
            text1.GetComponent<MeshFilter>().mesh = GameFont.Instance.numbers[id%10];
        } else {
            text0.enabled = true;
            text0.GetComponent<MeshFilter>().mesh = GameFont.Instance.numbers[id % 10];
            text1.GetComponent<MeshFilter>().mesh = GameFont.Instance.numbers[id / 10];
        }
    }

    void Start() {
        var arrowMesh = new Mesh();
        // Two copies of one triangle with opposite winding and opposite normals, so the arrow
        // draws from both sides; the tip at x = -0.5 makes the unrotated arrow point toward -x.
        arrowMesh.vertices = new[] {
            new Vector3(0.5f, -1.0f, 0.0f), new Vector3(0.5f, 1.0f, 0.0f), new Vector3(-0.5f, 0.0f, 0.0f),
            new Vector3(0.5f, -1.0f, 0.0f), new Vector3(0.5f, 1.0f, 0.0f), new Vector3(-0.5f, 0.0f, 0.0f)
        };
        arrowMesh.triangles = new[] {
            0, 2, 1,
            3, 4, 5
        };
        arrowMesh.normals = new[] {
            -Vector3.forward, -Vector3.forward, -Vector3.forward,
            Vector3.forward, Vector3.forward, Vector3.forward
        };
        arrowMesh.uv = new[] {
            Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero
        };
        for(var i = 0; i < buttons.Length; ++i) {
            buttons[i] = new Button();
            var trans = GameObject.CreatePrimitive(PrimitiveType.Quad).transform;
            trans.name = "Button" + i;
            trans.parent = transform;
            // Button 0 sits at x = 0.8 and is turned 180 degrees so it points +x; button 1 sits at
            // x = -0.8 unrotated, pointing -x.
            trans.localPosition = new Vector3(0.8f - 1.6f * i, 0.0f, 0.0f);
            trans.localRotation = Quaternion.AngleAxis(180.0f - i * 180.0f, Vector3.forward);
            trans.renderer.material.color = buttons[i].color;
            trans.GetComponent<MeshFilter>().mesh = arrowMesh;
            // The collider takes the arrow shape, so the hover raycast matches the visible
            // triangle rather than the full quad.
            trans.GetComponent<MeshCollider>().sharedMesh = arrowMesh;
            buttons[i].transform = trans;
        }
        // The digit quads are looked up on the parent, so this object must be a sibling of a Label
        // holding children 0/Quad and 1/Quad.
        text0 = transform.parent.FindChild("Label/0/Quad").renderer;
        text1 = transform.parent.FindChild("Label/1/Quad").renderer;
        SetLevel(GameLevelManager.SelectLevels[currentId]);
    }

    void Update() {
        if(MainCamera.Instance != null) {
            for(var i = 0; i < buttons.Length; ++i) {
                var trans = buttons[i].transform;
                RaycastHit hit;
                var changeLevel = false;
                // Hover is a ray from the camera through the cursor, tested only against this
                // arrow's collider and limited to 50 units.
                if(buttons[i].transform.collider.Raycast(MainCamera.Instance.ViewRay, out hit, 50.0f)) {
                    buttons[i].scale = Vector3.one * 1.25f;
                    if(GamePad.FireKey && !GameManager.Instance.Paused) {
                        changeLevel = true;
                    }
                } else {
                    buttons[i].scale = Vector3.one;
                }
                if(changeLevel) {
                    AudioManager.Instance.nodeConnect.Play(1.0f, 1.0f, Vector3.zero);
                    trans.localScale = Vector3.one * 0.125f;
                    trans.renderer.material.color = GameColors.White;
                    // Button 0 gives currentId + 1 and button 1 gives currentId + 1 - 2 =
                    // currentId - 1. Adding Count before the modulo wraps negatives: with Count 5
                    // and currentId 0, button 1 gives -1 and (-1 + 5) % 5 = 4.
                    var nextId = ++currentId - i * 2;
                    currentId = (nextId + GameLevelManager.SelectLevels.Count) % GameLevelManager.SelectLevels.Count;
                    SetLevel(GameLevelManager.SelectLevels[currentId]);
                }
                // A click snaps the arrow to 0.125 and white; each frame it eases toward the
                // target scale and color at a rate of deltaTime * 8.
                trans.localScale = Vector3.Lerp(trans.localScale, buttons[i].scale * 0.25f, Time.deltaTime * 8.0f);
                trans.renderer.material.color = Color.Lerp(trans.renderer.material.color, buttons[i].color, Time.deltaTime * 8.0f);
            }
        }
    }
}
