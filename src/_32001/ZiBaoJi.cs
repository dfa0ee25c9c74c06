using System;
using UnityEngine;

namespace _32001
{
	// Token: 0x02000390 RID: 912
	public class ZiBaoJi : MonoBehaviour
	{
		// Token: 0x0400138B RID: 5003
		[HideInInspector]
		public string SkillObjUid = "";

		// Token: 0x0400138C RID: 5004
		public GameObject PSObj;

		// Token: 0x0400138D RID: 5005
		[HideInInspector]
		public SkillLvTableGenerate SkillLvTable;

		// Token: 0x0400138E RID: 5006
		[HideInInspector]
		public bool IsSelf;

		// Token: 0x0400138F RID: 5007
		private bool IsRun;

		// Token: 0x04001390 RID: 5008
		private Vector3 m_EndPos = Vector3.zero;

		// Token: 0x04001391 RID: 5009
		private Vector3 m_Dic = Vector3.zero;

		// Token: 0x060012CE RID: 4814 RVA: 0x00009033 File Offset: 0x00007233
		private void Start()
		{
		}

		// Token: 0x060012CF RID: 4815 RVA: 0x0006947C File Offset: 0x0006767C
		public void Go()
		{
			// Direction and facing are set before IsRun, so Update never moves along a zero
			// vector.
			this.MoveToFlag();
			this.IsRun = true;
		}

		// Token: 0x060012D0 RID: 4816 RVA: 0x0006948C File Offset: 0x0006768C
		public void Bomb()
		{
			// Without PSObj nothing happens and the unit stays. Reparenting lets the effect
			// outlive this object.
			if (this.PSObj != null)
			{
				this.PSObj.transform.parent = FlagGameManager.Instance.transform;
				this.PSObj.SetActive(true);
				GameManager.Instance.ShakeCamera();
				UnityEngine.Object.Destroy(base.gameObject);
			}
		}

		// Token: 0x060012D1 RID: 4817 RVA: 0x000694DC File Offset: 0x000676DC
		private void Update()
		{
			if (ClearingWindow.Instance != null)
			{
				return;
			}
			if (this.IsRun)
			{
				// Stops within 0.25 of the target. m_WalkSpeed is in hundredths per second, so 200
				// moves 2 units/s.
				if ((base.transform.position - this.m_EndPos).magnitude > 0.25f)
				{
					base.transform.position += this.m_Dic * (float)this.SkillLvTable.m_WalkSpeed / 100f * Time.deltaTime;
					return;
				}
				this.IsRun = false;
			}
		}
		
        // 移动到大本营
		private void MoveToFlag()
		{
			this.m_EndPos = PlayerManager.GetInstance().FlagPos;
			// The target y is set to the unit's own height, so movement stays level.
			this.m_EndPos.y = base.transform.position.y;
			this.m_Dic = (this.m_EndPos - base.transform.position).normalized;
			base.transform.eulerAngles = Vector3.up * this.GetRotateAngle(this.m_EndPos - base.transform.position);
		}

		// 获取角度
		private float GetRotateAngle(Vector3 vector)
		{
			// Yaw in degrees about up: forward gives 0 and +x gives 90.
			return -Vector3.SignedAngle(vector.normalized, Vector3.forward, Vector3.up);
		}
	}
}
