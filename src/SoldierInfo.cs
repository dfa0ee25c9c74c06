using System;
using UnityEngine;

// Token: 0x02000048 RID: 72
[Serializable]
public class SoldierInfo
{
	// Token: 0x0400015C RID: 348
	public string PlayerId;

	// Token: 0x0400015D RID: 349
	public string UUID;

	// Token: 0x0400015E RID: 350
	public string SoldierId;

	// Token: 0x0400015F RID: 351
	public bool IsSelf;

	// Token: 0x04000160 RID: 352
	public float CurHp;

	// Token: 0x04000161 RID: 353
	public float MaxHp;

	// Token: 0x04000162 RID: 354
	public float Damage;

	// Token: 0x04000163 RID: 355
	public Vector3 Pos;

	// Token: 0x04000164 RID: 356
	public Vector3 Rot;

	// Token: 0x04000165 RID: 357
	public float MoveSpeed;

	// Token: 0x04000166 RID: 358
	public float AttackSpeed;

	// Token: 0x04000167 RID: 359
	public AnimState Anim;

	// Token: 0x04000168 RID: 360
	public string HasBomb;
}
