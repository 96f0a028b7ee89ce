/*
 * Runs the main menu. Awake loads saved settings and picks the camera used for mouse rays: the
 * normal camera, or the VR rig's right-eye camera when VR is set and the rig exists. It then
 * builds a table of clickable text items, each bound to an action, and the Items, Options and
 * Credits panels are swapped by activating their game objects from those actions. Each frame,
 * Update casts one ray from the mouse through that camera to drive hover colours and clicks.
 */
using System;
using UnityEngine;

public class GameMainMenu : MonoBehaviour
{
	void Awake()
	{
		// Frees and shows the cursor so the mouse can point at menu items.
		Screen.lockCursor = false;
		Screen.showCursor = true;

		// Settings are initialised first because the Sandbox and Rift values are read below.
		GameSettings.Init();

		if (!VR)
		{
			normalCamera.SetActive(true);
			mainCamera = normalCamera.GetComponent<Camera>();

			if (oculusRig != null)
				oculusRig.SetActive(false);
		}
		else
		{
			if (oculusRig != null)
			{
				oculusRig.SetActive(true);
				// The rig is activated first because GameObject.Find only sees active objects such
				// as the eye anchor.
				mainCamera = GameObject.Find("RightEyeAnchor").GetComponent<Camera>();
				normalCamera.SetActive(false);
			}
			else
			{
				normalCamera.SetActive(true);
				mainCamera = normalCamera.GetComponent<Camera>();
			}
		}

		version = transform.FindChild("Alignment/Version").GetComponent<TextMesh>();
		version.text = "ALPHA " + GameSettings.Version;

		// Every path below must exist under Alignment, because each Item reads a TextMesh from the
		// transform it is given.
		Func<string, Transform> getItem = id => transform.FindChild("Alignment/" + id);
		// Order matters for clicks, because Update stops at the first item hit.
		items = new Item[]
		{
            new Item(getItem("Items/Story"), () => Application.LoadLevel(1)),
            new Item(getItem("Items/Sandbox"), () => Application.LoadLevel(2), GameSave.Sandbox.Value == 1),
            new Item(getItem("Items/Options"), () =>
            {
                getItem("Items").gameObject.SetActive(false);
                getItem("Options").gameObject.SetActive(true);
            }),
            new Item(getItem("Items/Credits"), () =>
            {
                getItem("Items").gameObject.SetActive(false);
                getItem("Credits").gameObject.SetActive(true);
            }),
            new Item(getItem("Items/Quit"), () => Application.Quit()),

            new Item(getItem("Credits/Back"), () =>
            {
                getItem("Items").gameObject.SetActive(true);
                getItem("Credits").gameObject.SetActive(false);
            }),

            new Item(getItem("Options/Rift"), () =>
            {
                // Flips the saved Rift flag between 0 and 1 and relabels the option to match.
                GameSave.Rift.Value = GameSave.Rift.Value == 0 ? 1 : 0;
                var text = getItem("Options/Rift").GetComponent<TextMesh>();
                text.text = "OCULUS RIFT " + (GameSave.Rift.Value == 0 ? "OFF" : "ON");
            }),
            new Item(getItem("Options/Back"), () =>
            {
                getItem("Items").gameObject.SetActive(true);
                getItem("Options").gameObject.SetActive(false);
            }),

            new Credit(getItem("Credits/Credits/MemberA"), () => Application.OpenURL("http://twitter.com/member_a")),
            new Credit(getItem("Credits/Credits/MemberB"), () => Application.OpenURL("http://twitter.com/member_b")),
            new Credit(getItem("Credits/Credits/MemberC"), () => Application.OpenURL("http://twitter.com/member_c")),
            new Credit(getItem("Credits/Credits/MemberD"), () => Application.OpenURL("http://twitter.com/member_d")),
            new Credit(getItem("Credits/Credits/MemberE"), () => Application.OpenURL("http://twitter.com/member_e")),
            new Credit(getItem("Credits/Credits/MemberF"), () => Application.OpenURL("http://twitter.com/member_f")),
		};

		// When DirectToRift is set, the Rift option is hidden; otherwise its label shows the saved
		// value.
		if (DirectToRift)
			getItem("Options/Rift").gameObject.SetActive(false);
		else
			getItem("Options/Rift").GetComponent<TextMesh>().text = "OCULUS RIFT " + (GameSave.Rift.Value == 0 ? "OFF" : "ON");
	}

	void Start()
	{
	}

	void OnDisable()
	{
	}
	
	void Update()
	{
		// Every item is tested each frame, so hover colours update even without a click.
		var ray = mainCamera.ScreenPointToRay(Input.mousePosition);
		for (var i = 0; i < items.Length; ++i)
		{
			var hit = items[i].Hit(ray);
			items[i].Over(hit);
			// The break means one click runs at most one action per frame.
			if (hit && Input.GetKeyDown(KeyCode.Mouse0))
			{
				items[i].Click();
				break;
			}
		}
	}

	class Item
	{
		public Item(Transform transform, Action click, bool active = true)
		{
			this.transform = transform;
			this.text = transform.GetComponent<TextMesh>();
			this.click = click;
			this.active = active;
			if (!active)
				text.color = offColor;
		}

		/// <summary>
		/// Inactive items are drawn white at 10% alpha; since Hit and SetColor both check Active,
		/// they never highlight or respond.
		/// </summary>
		static readonly Color offColor = new Color(1.0f, 1.0f, 1.0f, 0.1f);

		public bool Active
		{
			get { return active; }
			set
			{
				active = value;
				// Turning an item back on keeps the dim colour until the next Over call sets white
				// or black.
				if (!value && text.color != offColor)
					text.color = offColor;
			}
		}

		/// <summary>
		/// Hover is tracked only through the black text colour that Over sets.
		/// </summary>
		public bool IsOver { get { return text.color == Color.black; } }

		public bool Hit(Ray ray)
		{
			RaycastHit hit;
			// Only colliders within 20 units along the ray count as hits.
			return transform.collider.Raycast(ray, out hit, 20.0f) && Active;
		}

		public void SetColor(Color color)
		{
			if (text.color != color && Active)
				text.color = color;
		}

		public void Click() { click(); }

		public virtual void Over(bool hit)
		{
			var newColor = hit ? Color.black : Color.white;
			SetColor(newColor);
		}

		Transform transform;
		TextMesh text;

		bool active;
        Action click;
	}

	class Credit : Item
	{
		public Credit(Transform transform, Action click, bool active = true) : base(transform, click, active)
		{
			bg = transform.FindChild("Background").renderer;
			title = transform.FindChild("Title").GetComponent<TextMesh>();
		}

		public override void Over(bool hit)
		{
			base.Over(hit);
			// Credit entries invert on hover: a white background with a black title, otherwise a
			// black background with a white title.
			bg.SetMaterialColor(hit ? Color.white : Color.black);
			title.color = hit ? Color.black : Color.white;
		}

		Renderer bg;
		TextMesh title;
	}

	[Serializable]
	public class Audio
	{
		public static void Play(FMODAsset asset)
		{
			// Plays the event once at the origin at full volume through FMOD Studio.
			FMOD_StudioSystem.instance.PlayOneShot(asset, Vector3.zero, 1.0f);
		}

		public FMODAsset click;
		public FMODAsset hover;
		public FMODAsset ambience;
	}

	public Audio sfxAudio;
	FMOD.Studio.EventInstance ambience;

	TextMesh version;
	Item[] items;

	public bool VR;
	bool DirectToRift;
	Camera mainCamera;

	public GameObject normalCamera;
	public GameObject oculusRig;
}
