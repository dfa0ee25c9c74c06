/*
 * Serializable per-soldier record: owner and unit ids, own-side flag, health, damage, transform,
 * speeds, animation state and HasBomb.
 */
using System;
using UnityEngine;

[Serializable]
public class SoldierInfo
{
	public string PlayerId;

	public string UUID;

	public string SoldierId;

	public bool IsSelf;

	public float CurHp;

	public float MaxHp;

	public float Damage;

	public Vector3 Pos;

	public Vector3 Rot;

	public float MoveSpeed;

	public float AttackSpeed;

	public AnimState Anim;

	public string HasBomb;
}
