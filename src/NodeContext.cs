/*
 * Owns the nodes of one program screen: creates them from prefabs, saves and loads them as a text
 * file, links their connectors and runs them through a Script.Context interpreter. Load clears the
 * list and rebuilds nodes from the file's lines, then Link rereads the file to join outputs to
 * inputs and forces a Run. Run drops nodes marked for destruction, renumbers Ids to list
 * positions, builds the interpreter's node array and refreshes outputs. HasMouse pauses or resumes
 * ray interaction, and HasSelection picks a starting selected node.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Prefabs that CreateInConnector, CreateOutConnector and CreateNode instantiate.
/// </summary>
[System.Serializable]
public class ConnectionsFactoryList 
{
	public Transform input;
	public Transform output;
	public Transform guiNode;
}


public class NodeContext : MonoBehaviour
{
	public ConnectionsFactoryList connectionList;
	/// <summary>
	/// Shared by every NodeContext and created in the first Awake that finds it null; Run resets
	/// its transform to identity.
	/// </summary>
	public static Transform EmptyObject { get; set; }
	public Transform MainObject { get; set; }

	/// <summary>
	/// Nodes in creation order; Run sets each Id to its index here, and Link uses saved Ids as
	/// indexes into this list.
	/// </summary>
	private List<NodeImpl> nodeInstances = new List<NodeImpl>();
	private List<NodeImpl> NodeList { get { return nodeInstances; } }
	public string Program { get; private set; }
	public bool Running { get; set; }
	private Script.Context scriptContext = new Script.Context();
	private bool hasMouse = false;
	public NodeImpl[] Inventory { get; set; }

	public bool HasMouse
	{
		get
		{
			return hasMouse;
		}
		set
		{
			// Passing false pauses the RayGameObject on each node model, on that model's children
			// whose names contain Connector, and on this object; passing true unpauses them.
			foreach (NodeImpl node in NodeList)
			{
				node.Model.GetComponent<RayGameObject>().Paused = !value;
				foreach (Transform connector in node.Model.transform)
				{
					if (connector.name.Contains("Connector"))
						connector.GetComponent<RayGameObject>().Paused = !value;
				}
			}
			GetComponent<RayGameObject>().Paused = !value;
			hasMouse = value;
		}
	}
	public bool CanBeSelected
	{
		get
		{
			// True when at least one node is not locked.
			if (NodeList.Count > 0)
			{
				foreach (NodeImpl node in NodeList)
					if (!node.Controller.Locked)
						return true;
			}
			return false;
		}
	}
	private bool hasSelection = false;
	public bool HasSelection
	{
		get
		{
			return hasSelection;
		}
		set
		{
			// Lets know if there are actually nodes for selection purposes
			if (value && !hasSelection && CanBeSelected)
			{
				// Picks the unlocked node with the largest local x, and ties keep the earlier node
				// because the comparison is strict; hasSelection still becomes true when nothing
				// is selectable.
				NodeImpl selectNode = null;
				foreach (NodeImpl node in NodeList)
				{
					bool b0 = selectNode == null && !node.Controller.Locked;
					bool b1 = selectNode != null && !node.Controller.Locked && node.transform.localPosition.x > selectNode.transform.localPosition.x;
					if (b0 || b1)
						selectNode = node;
				}
				selectNode.Controller.Selected = true;
			}
			else if (!value && hasSelection)
			{
				// Turning selection off clears Selected on every node.
				foreach (NodeImpl node in NodeList)
					node.Controller.Selected = false;
			}
			hasSelection = value;
		}
	}

	void Awake()
	{
		// Later contexts reuse the same object, named None.
		if (EmptyObject == null)
		{
			EmptyObject = new GameObject().transform;
			EmptyObject.name = "None";
		}
		Inventory = new NodeImpl[0];
		Running = true;
		HasSelection = false;
	}

    public void Save(string file)
    {
        float zoom = GetComponent<NodeScreen>().Zoom;
        TextWriter writer = GetFileWriter(file);
        if (writer == null)
            return;
        // The header holds the zoom inside parentheses, which Load reads back; node lines follow
        // as Id, name, locked flag, x, y and three input Ids, each field ending in a comma.
        writer.WriteLine("Null Program --- Id, Function, x, y, InputId0, InputId1, InputId2 --- (" + zoom + ")");
        foreach (NodeImpl node in NodeList)
        {
            Transform trans = node.ThisTransform;
            // NONE marks an empty input slot; up to three inputs are stored.
            string[] inputs = { "NONE", "NONE", "NONE" };
            if (node.Model.Inputs != null)
            {
                for (int idx = 0; idx < node.Model.Inputs.Length; ++idx)
                {
                    Transform input = node.Model.Inputs[idx];
                    if (input != null)
                        inputs[idx] = input.GetComponent<NodeModel>().ImplNode.Id.ToString();
                }
            }
            // Drops the seven-character (Clone) suffix Unity adds to instantiated objects, leaving
            // the name Load looks up under Functions.
            string name = trans.name.Substring(0, trans.name.Length - 7);
            int locked = node.Controller.Locked ? 1 : 0;
            // Example line: 2,Add,0,1.5,-3,0,NONE,NONE, for node 2 whose first input comes from
            // node 0.
            string str = node.Id + "," + name + "," + locked + "," + trans.localPosition.x + "," + trans.localPosition.y + ",";
            foreach (string input in inputs)
                str += input + ",";
            writer.WriteLine(str);
        }
        writer.Close();
        // Program records the file last saved or loaded.
        Program = file;
    }
    TextWriter GetFileWriter(string file)
    {
		// Written where Resources.Load reads programs.
		return new StreamWriter(Application.dataPath + "/Resources/" + file + ".txt");
    }
    TextReader GetFileReader(string file)
    {
		TextAsset asset = Resources.Load(file) as TextAsset;
		// Returns null when no TextAsset of that name is found, which makes Load save a new file
		// instead.
		return asset != null ? new StringReader(asset.text) : null;
    }
	public void Load(string file)
	{
		Clear();
		// EofToInt returns the index just past the next comma at or after cursor, and ReadTo
		// returns the text from cursor up to that comma.
		System.Func<string, int, int> EofToInt = (string entry, int cursor) =>
		{
			return entry.IndexOf(',', cursor) + 1;
		};
		System.Func<string, int, string> ReadTo = (string entry, int cursor) =>
		{
			string part = entry.Substring(cursor, entry.IndexOf(',', cursor) - cursor);
			return part;
		};
		TextReader reader = GetFileReader(file);
		if (reader != null)
		{
			string info = reader.ReadLine();
			// Zoom is the text between the first ( and the next ), e.g. (1.5) gives 1.5.
			int pos = info.IndexOf("(") + 1;
			string str = info.Substring(pos, (info.IndexOf(")", pos) - pos));
			float zoom = float.Parse(str, CultureInfo.InvariantCulture);
			NodeScreen screen = GetComponent<NodeScreen>();
			if (screen != null)
				screen.Zoom = zoom;
			while (reader.Peek() >= 0)
			{
				string line = reader.ReadLine();
				// Skips the Id field; nodes are created in line order, so a node's list index
				// follows its line.
				int eof = EofToInt(line, 0);
				string prefab = ReadTo(line, eof);
				Transform node = CreateNewInstanceFromResource(prefab);
				eof = EofToInt(line, eof);
				// Locked is stored as 1 or 0; x and y set the local position on the screen plane.
				var locked = int.Parse(ReadTo(line, eof)) == 1;
				eof = EofToInt(line, eof);
				float x = float.Parse(ReadTo(line, eof), CultureInfo.InvariantCulture);
				eof = EofToInt(line, eof);
				float y = float.Parse(ReadTo(line, eof), CultureInfo.InvariantCulture);
				node.GetComponent<NodeImpl>().Controller.Locked = locked;
				node.localPosition = new Vector3(x, y, 0f);
			}
			reader.Close();
			// Link runs with the object active, then restores the active state recorded here.
			bool state = gameObject.activeSelf;
			gameObject.SetActive(true);
			Link(file, state);
			Program = file;
		}
		else
			Save(file);
	}

	void Link(string file, bool state)
	{
		System.Func<string, int, int> EofToInt = (string entry, int cursor) =>
		{
			return entry.IndexOf(',', cursor) + 1;
		};
		System.Func<string, int, string> ReadTo = (string entry, int cursor) =>
		{
			string part = entry.Substring(cursor, entry.IndexOf(',', cursor) - cursor);
			return part;
		};
		// The file is read a second time because connections need the nodes created by Load to
		// exist first.
		TextReader reader = GetFileReader(file);
		reader.ReadLine();
		while (reader.Peek() >= 0)
		{
			string line = reader.ReadLine();
			// The first field is used as an index into NodeList, which lines up when saved Ids
			// equal line positions as Run assigns them.
			int nth = int.Parse(ReadTo(line, 0));
			Transform node = NodeList[nth].Model.transform;
			List<DropperModel> inputs = new List<DropperModel>();
			// Input connectors are gathered in child order, so input slot i maps to the i-th
			// ConnectorIn(Clone) child.
			for (int n = 0; n < node.childCount; ++n)
			{
				Transform child = node.GetChild(n);
				if (child.name == "ConnectorIn(Clone)")
					inputs.Add(child.GetComponent<DropperModel>());
			}
			// Four steps move the cursor from the Id past name, locked and x to the start of y;
			// each loop step then moves one field further onto an input Id.
			int eof = EofToInt(line, 0);
			eof = EofToInt(line, eof);
			eof = EofToInt(line, eof);
			eof = EofToInt(line, eof);
			for (int i = 0; i < 3; ++i)
			{
				eof = EofToInt(line, eof);
				string str = ReadTo(line, eof);
				if (str != "NONE")
				{
					int input = int.Parse(str);
					DropperModel drop = inputs[i];
					DraggerModel drag = NodeList[input].Model.Output;
					// Both ends are set so the dropper and dragger refer to each other.
					drop.Target = drag;
					drag.Target = drop;
				}
			}
		}
		reader.Close();
		// Forces a run even when Running is false, then refreshes outputs.
		Run(true);
		foreach (NodeImpl node in NodeList)
			node.Model.Output.Update();
		gameObject.SetActive(state);
	}

	public void Clear()
	{
		// Destroy takes effect later in the frame, so the objects linger until then while the list
		// empties at once.
		while (NodeList.Count > 0)
		{
			GameObject.Destroy(NodeList[0].gameObject);
			NodeList.RemoveAt(0);
		}
	}
	
	public void Run(bool force = false)
	{
		//REMOVE REMOVED NODES
		for (int i = 0; i < NodeList.Count; ++i)
		{
			bool isDestroyed = NodeList[i].Controller.ToBeDestroyed;
			if (NodeList[i] == null || isDestroyed)
			{
				if (isDestroyed)
					GameObject.Destroy(NodeList[i].gameObject);
				NodeList.RemoveAt(i);
				--i;
			}
		}

		if (Running || force)
		{       
			Script.Node[] nodeArray = new Script.Node[NodeList.Count];
			//PREPARE NODES FOR RUNNING
			for (int i = 0; i < NodeList.Count; ++i)
			{
				// Ids are renumbered to list positions before each run, and Save writes those Ids
				// out.
				NodeList[i].Id = i;
				nodeArray[i] = NodeList[i].GetScriptNode();
				// Step is reset to 0 on every node before the interpreter starts.
				nodeArray[i].Step = 0;
			}
			//RUN NODES
			if (nodeArray.Length > 0)
			{
				scriptContext.Nodes = nodeArray;
				scriptContext.RunInterpreter();
			}
			//UPDATE OUTPUTS AFTER RUN
			foreach (NodeImpl node in NodeList)
				node.Model.Output.Update();
		}

		// The shared EmptyObject is returned to origin, identity rotation and unit scale after
		// each call, whether or not nodes ran.
		EmptyObject.position = Vector3.zero;
		EmptyObject.rotation = Quaternion.identity;
		EmptyObject.localScale = Vector3.one;
	}



	Transform CreateNewInstanceFromResource(string name)
	{
		GameObject prefab = Resources.Load("Functions/" + name) as GameObject;
		if (prefab == null)
			Debug.LogError("ERROR: Function " + name + " does not exist.");
		Transform node = CreateNewInstance(prefab.transform);
		// Set after CreateNewInstance because that call resets the flag to false.
		node.GetComponent<NodeImpl>().CreatedFromResource = true;
		return node;
	}
	public Transform CreateNewInstance(Transform prefab)
	{
		// Spawns at this object's pose, then parents the node and zeroes its local position; Begin
		// runs after Factory is set.
		Transform node = Instantiate(prefab, transform.position, transform.rotation) as Transform;
		node.parent = transform;
		node.localPosition = Vector3.zero;
		// Setup new node
		NodeImpl node_comp = node.SafeGetComponent<NodeImpl>();
		node_comp.Id = NodeList.Count - 1;
		node_comp.Factory = this;
		node_comp.CreatedFromResource = false;
		node_comp.Begin();
		node_comp.Model.transform.localRotation = Quaternion.identity;
		node_comp.Model.Name = prefab.name.Substring(4);
		NodeList.Add(node_comp);

		return node;
	}
	public Transform CreateInConnector(ConnectorTypes type)
	{
		// The connector Type is the enum value's name, and Generic connectors are flagged as
		// generic.
		Transform n = Instantiate(connectionList.input, Vector3.zero, Quaternion.identity) as Transform;
		n.SafeGetComponent<DropperModel>().Type = type.ToString();
		n.SafeGetComponent<DropperModel>().IsGeneric = type == ConnectorTypes.Generic;
		return n;
	}
	public Transform CreateOutConnector(ConnectorTypes type)
	{
		Transform n = Instantiate(connectionList.output, Vector3.zero, Quaternion.identity) as Transform;
		n.SafeGetComponent<DraggerModel>().Type = type.ToString();
		n.SafeGetComponent<DraggerModel>().IsGeneric = type == ConnectorTypes.Generic;
		return n;
	}
	public Transform CreateNode()
	{
		// Unlike CreateNewInstance, the GUI node is neither parented nor added to NodeList.
		return Instantiate(connectionList.guiNode, transform.position, Quaternion.identity) as Transform;
	}

}
