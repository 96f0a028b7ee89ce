/*
 * Serializable holder for arrays of draggable and droppable transforms plus a node body transform.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Connectors
{
	public Transform[] draggables;
	public Transform[] droppables;
	public Transform nodeBody;
}
