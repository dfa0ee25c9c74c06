/*
 * Pairs an id and a 2D position with its scene GameObject.
 */
using UnityEngine;

public class ElementBaseData
{
	public long ID { get; set; }

	public Vector2 Pos { get; set; }

	public GameObject Object { get; set; }
}
