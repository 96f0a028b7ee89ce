/*
 * Load runs Runtime.Clear and then builds one of two scenes in code. Make, Box and Place create
 * each object; a root is parked inactive in a list, and children hang under it. The builders wire
 * public fields by hand, then call Wake, which activates the roots in creation order and empties
 * the list. That is why wiring must come before Wake. Label, Item, Level and Portal are shorthands
 * that stack the components for menu entries, text labels and linked portals.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Example
{
	// The two scenes as Unity would load them: the objects they hold, with their public fields wired. Each
	// root is built inactive and woken once complete, so Awake sees its fields set, as after loading.
	public static class Scenes
	{
		/// <summary>
		/// Holds the roots made since the last Wake; emptying it there keeps one scene's roots from
		/// waking with the next.
		/// </summary>
		static readonly List<GameObject> roots = new List<GameObject>();

		/// <summary>
		/// A null parent makes the object a root. Components are added in the order given.
		/// </summary>
		static GameObject Make(string name, Transform parent, Vector3 position, params Type[] components)
		{
			GameObject go = Place(new GameObject(name), parent, position);
			foreach (Type type in components)
				go.AddComponent(type);
			return go;
		}

		/// <summary>
		/// The primitive cube brings its own collider, whose trigger flag is set here. The
		/// primitive's default name is replaced.
		/// </summary>
		static GameObject Box(string name, Transform parent, Vector3 position, Vector3 scale, bool trigger = false)
		{
			GameObject go = Place(GameObject.CreatePrimitive(PrimitiveType.Cube), parent, position);
			go.name = name;
			go.transform.localScale = scale;
			go.collider.isTrigger = trigger;
			return go;
		}

		// A root waits inactive until the scene is complete.
		static GameObject Place(GameObject go, Transform parent, Vector3 position)
		{
			// Only roots are deactivated. A child keeps its own active flag, so waking the root
			// activates the whole subtree at once.
			if (parent == null)
			{
				go.SetActive(false);
				roots.Add(go);
			}
			else
				go.transform.parent = parent;
			// This is set after parenting, so it is relative to the parent; for a root it is the
			// world position.
			go.transform.localPosition = position;
			return go;
		}

		static void Wake()
		{
			foreach (GameObject go in roots)
				go.SetActive(true);
			roots.Clear();
		}

		/// <summary>
		/// The loaded asset is cast to GameObject, so the resource must be a prefab object.
		/// </summary>
		static Transform Prefab(string name) { return ((GameObject)Resources.Load(name)).transform; }

		public static void Load(int level)
		{
			// Level 0 builds the menu and every other number builds the game.
			Runtime.Clear();
			if (level == 0)
				BuildMenu();
			else
				BuildGame();
		}

		public static void BuildMenu()
		{
			GameObject menu = Make("Menu", null, Vector3.zero);
			GameObject camera = Make("MainCamera", null, Vector3.zero, typeof(Camera));
			// The tag lets Camera.main find this camera.
			camera.tag = "MainCamera";
			// The cursor is a child of the camera, half a unit in front of it.
			GameObject cursor = Make("Cursor", camera.transform, Vector3.forward * 0.5f, typeof(MeshFilter), typeof(MeshRenderer));
			MenuCamera menuCamera = camera.AddComponent<MenuCamera>();
			menuCamera.cursor = cursor.transform;
			menuCamera.view = camera.camera;
			menuCamera.meshes = new[] { new Mesh(), new Mesh(), new Mesh() };

			Transform alignment = Make("Alignment", menu.transform, new Vector3(0f, 0f, 5f)).transform;
			Label("Version", alignment, new Vector3(0f, -1.8f, 0f));
			Transform items = Make("Items", alignment, Vector3.zero).transform;
			string[] names = { "Story", "Sandbox", "Options", "Credits", "Quit" };
			// Items step down by 0.5 from y 1: Story at 1, Options at 0, Quit at -1.
			for (int i = 0; i < names.Length; i++)
				Item(names[i], items, new Vector3(0f, 1f - 0.5f * i, 0f));
			Transform options = Make("Options", alignment, Vector3.zero).transform;
			Item("Rift", options, new Vector3(0f, 0.5f, 0f));
			Item("Back", options, new Vector3(0f, -0.5f, 0f));
			// Deactivated with its own flag, so the panel stays hidden when the root wakes.
			options.gameObject.SetActive(false);
			Transform credits = Make("Credits", alignment, Vector3.zero).transform;
			Item("Back", credits, new Vector3(0f, -1.5f, 0f));
			Transform members = Make("Credits", credits, Vector3.zero).transform;
			for (int i = 0; i < 6; i++)
			{
				// This lays out two columns at x -1.25 and 1.25, with rows 0.8 apart. For i 3: 3 %
				// 2 is 1, giving x 1.25, and 3 / 2 is 1, giving y 0.2, named MemberD.
				Transform member = Item("Member" + (char)('A' + i), members, new Vector3(-1.25f + 2.5f * (i % 2), 1f - 0.8f * (i / 2), 0f));
				// The background's collider is disabled, leaving the item's BoxCollider as the
				// member's only active one.
				Box("Background", member, Vector3.zero, Vector3.one).GetComponent<Collider>().enabled = false;
				// The title sits 0.2 below the name and reads "MEMBER A" through "MEMBER F".
				Label("Title", member, new Vector3(0f, -0.2f, 0f)).text = "MEMBER " + (char)('A' + i);
			}
			credits.gameObject.SetActive(false);

			// The menu script is added after every item exists, and its Awake waits for Wake.
			GameMainMenu mainMenu = menu.AddComponent<GameMainMenu>();
			mainMenu.normalCamera = camera;
			Wake();
		}

		static TextMesh Label(string name, Transform parent, Vector3 position)
		{
			return Make(name, parent, position, typeof(MeshRenderer), typeof(TextMesh)).GetComponent<TextMesh>();
		}

		static Transform Item(string name, Transform parent, Vector3 position)
		{
			TextMesh text = Label(name, parent, position);
			// The shown text is the name upper-cased, so "Story" shows "STORY". The collider is 2
			// by 0.4 by 0.1.
			text.text = name.ToUpper();
			text.gameObject.AddComponent<BoxCollider>().size = new Vector3(2f, 0.4f, 0.1f);
			return text.transform;
		}

		public static void BuildGame()
		{
			// All managers share one root object.
			GameObject managers = Make("Managers", null, Vector3.zero, typeof(GameManager), typeof(ScreenManager),
				typeof(RayGameObjectManager), typeof(AudioSource), typeof(AudioManager), typeof(GameColors), typeof(Console),
				typeof(DynamicSoundtrack), typeof(GameFont));
			GameColors colors = managers.GetComponent<GameColors>();
			colors.red = new Color(1f, 0.2f, 0.2f, 1f);
			colors.pink = new Color(1f, 0.5f, 0.7f, 1f);
			colors.white = Color.white;
			AudioManager audio = managers.GetComponent<AudioManager>();
			// Every public field of type SoundEffect gets the path "event:/" plus the field's
			// name. The asset is set on the object the field already holds, so each such field
			// must hold one.
			foreach (FieldInfo field in typeof(AudioManager).GetFields())
				if (field.FieldType == typeof(AudioManager.SoundEffect))
					((AudioManager.SoundEffect)field.GetValue(audio)).asset = new FMODAsset { path = "event:/" + field.Name };
			audio.gameMusic = new FMODAsset { path = "event:/music" };
			GameFont font = managers.GetComponent<GameFont>();
			font.numbers = new Mesh[10];
			font.characters = new Mesh[128];
			// Character meshes are indexed by character code.
			for (int i = 0; i < font.characters.Length; i++)
				font.characters[i] = new Mesh();
			// Numbers share the mesh objects of '0' to '9', not copies: numbers[3] is
			// characters['3'].
			Array.Copy(font.characters, '0', font.numbers, 0, 10);
			font.material = new Material((Shader)null);

			GameObject placeholder = Make("MainCamera", null, new Vector3(0f, 1.75f, 0f), typeof(Camera));
			placeholder.tag = "MainCamera";
			PlayerSpawn spawn = Make("Spawn", null, new Vector3(0f, 0.52f, 0f), typeof(PlayerSpawn)).GetComponent<PlayerSpawn>();
			spawn.playerPrefab = Prefab("Player");
			spawn.cameraPrefab = Prefab("PlayerCamera");
			spawn.altCamPrefab = Prefab("RiftCamera");
			// GameManager.Start calls Spawn.Spawn, so this must be wired before Wake.
			managers.GetComponent<GameManager>().Spawn = spawn;

			// The floor's top face lies at y 0, being 1 thick and centred at -0.5; the spawn sits
			// just above at 0.52.
			GameObject floor = Box("Floor", null, new Vector3(0f, -0.5f, 0f), new Vector3(60f, 1f, 60f));
			floor.tag = "Platform";
			floor.AddComponent<LandscapeTile>();
			GameObject sky = Make("Sky", null, Vector3.zero, typeof(MeshRenderer), typeof(RenderInGameOnly));
			Make("Stars", sky.transform, Vector3.zero, typeof(MeshRenderer));

			GameObject levels = Make("Levels", null, Vector3.zero);
			GameLevel level0 = Level("Level0", levels.transform, Vector3.zero);
			// The second level is placed 100 units along x, so its content stays apart from the
			// first.
			GameLevel level1 = Level("Level1", levels.transform, new Vector3(100f, 0f, 0f));
			Box("Floor", level1.transform, new Vector3(0f, -0.5f, 0f), new Vector3(60f, 1f, 60f)).tag = "Platform";
			// This links level 0's Enter to level 1's Exit, level 1's Enter to level 0's Exit, and
			// level 1's Exit to level 0's Enter.
			level0.Enter.other = level1.Exit;
			level1.Enter.other = level0.Exit;
			level1.Exit.other = level0.Enter;
			// The list order gives each level its index.
			levels.AddComponent<GameLevelManager>().levels = new List<GameLevel> { level0, level1 };

			GameObject levelSelect = Make("LevelSelect", null, new Vector3(-15f, 0f, -5f));
			// The selector's portal leads to level 0's Enter and is not a save point.
			Portal selectPortal = Portal("Exit0", levelSelect.transform, new Vector3(0f, 2f, 0f), 0f);
			selectPortal.other = level0.Enter;
			selectPortal.isSavePoint = false;
			selectPortal.gameObject.AddComponent<LevelSelectPortal>();
			Transform label = Make("Label", levelSelect.transform, new Vector3(0f, 5.5f, 0f)).transform;
			// Holder "0" sits to the right and "1" to the left; their glyphs are added after Wake.
			Transform[] digits = { Make("0", label, new Vector3(0.5f, 0f, 0f)).transform, Make("1", label, new Vector3(-0.5f, 0f, 0f)).transform };

			GameObject programmed = Box("Object", null, new Vector3(0f, 1.25f, 6f), new Vector3(1f, 1.5f, 1f));
			programmed.tag = "Object";
			// Ids are set before Wake, so StaticId.Awake registers 1 and 2. An object claiming an
			// id that another already owns gets a fresh one.
			programmed.AddComponent<StaticId>().Id = 1;
			programmed.AddComponent<OnCollisionInfo>();
			programmed.AddComponent<Rigidbody>().isKinematic = true;
			ProgrammableObject program = programmed.AddComponent<ProgrammableObject>();
			program.scriptName = "example_object";
			program.fullInventory = true;
			GameObject axis = Make("Axis", programmed.transform, Vector3.zero, typeof(Axis));
			// The axis gets three labels, X, Y and Z, at its origin.
			foreach (string name in new[] { "X", "Y", "Z" })
				Label(name, axis.transform, Vector3.zero).text = name;

			GameObject mover = Box("Platform", null, new Vector3(-10f, 0.5f, -10f), new Vector3(4f, 1f, 4f));
			mover.tag = "Platform";
			mover.AddComponent<StaticId>().Id = 2;
			mover.AddComponent<OnCollisionInfo>();
			mover.AddComponent<Rigidbody>().isKinematic = true;
			mover.AddComponent<ProgrammableObject>().scriptName = "example_platform";
			mover.AddComponent<MoveObject>().offset = new Vector3(0f, 2f, 0f);

			// A trigger box runs the program "example_gun" with a full inventory.
			Decrypter decrypter = Box("Decrypter", null, new Vector3(3f, 1f, 0f), new Vector3(1f, 2f, 1f), true).AddComponent<Decrypter>();
			decrypter.program = "example_gun";
			decrypter.fullInventory = true;
			Box("Encrypter", null, new Vector3(-3f, 1f, 0f), new Vector3(1f, 2f, 1f), true).AddComponent<Encrypter>();
			Box("Unlocker", null, new Vector3(12f, 1f, 0f), new Vector3(1f, 2f, 1f), true).AddComponent<Unlocker>();

			Make("PlatformMachine", null, new Vector3(0f, 0.5f, 28f), typeof(PlatformMachine)).GetComponent<PlatformMachine>().material = new Material((Shader)null);
			Box("Spinner", null, new Vector3(10f, 4f, 10f), Vector3.one).AddComponent<RotateObject>();
			GameObject pillars = Make("Pillars", null, new Vector3(15f, 0f, 15f), typeof(MeshFilter), typeof(MeshRenderer));
			// The pillars are children of one object with a MeshFilter and MeshRenderer, and
			// CombineMeshes is added only after both exist.
			Box("Pillar", pillars.transform, new Vector3(0f, 1.5f, 0f), new Vector3(1f, 3f, 1f));
			Box("Pillar", pillars.transform, new Vector3(3f, 1.5f, 0f), new Vector3(1f, 3f, 1f));
			pillars.AddComponent<CombineMeshes>();
			Wake();
			// The level number's glyphs, as the editor makes them with the game's font.
			foreach (Transform digit in digits)
				GameFont.AddTextMeshes(digit, "0");
		}

		static GameLevel Level(string name, Transform parent, Vector3 position)
		{
			// Each level holds an entry and an exit at opposite corners, 16 apart in x and 24 in
			// z.
			GameObject level = Make(name, parent, position, typeof(GameLevel));
			// Entries face back along the way in, so a player walking on arrives facing on.
			Portal("Entry0", level.transform, new Vector3(8f, 2.5f, -12f), 180f);
			Portal("Exit0", level.transform, new Vector3(-8f, 2.5f, 12f), 0f);
			return level.GetComponent<GameLevel>();
		}

		static Portal Portal(string name, Transform parent, Vector3 position, float yaw)
		{
			// A portal is a trigger slab 3 wide, 5 tall and 0.5 deep, turned about y by yaw
			// degrees.
			GameObject portal = Box(name, parent, position, new Vector3(3f, 5f, 0.5f), true);
			portal.transform.localRotation = Quaternion.Euler(0f, yaw, 0f);
			// The view carries a camera and rig, with a camera on each eye anchor below it.
			GameObject view = Make("View", portal.transform, Vector3.zero, typeof(Camera), typeof(OVRCameraRig));
			Make("LeftEyeAnchor", view.transform, Vector3.zero, typeof(Camera));
			Make("RightEyeAnchor", view.transform, Vector3.zero, typeof(Camera));
			// The Portal component is added last, once its view and eye anchors exist.
			return portal.AddComponent<Portal>();
		}
	}
}
