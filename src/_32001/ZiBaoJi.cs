/*
 * Moves a bomb object in a straight line toward FlagPos and, on Bomb, detaches and shows its
 * effect, shakes the camera and removes itself. Go aims it and starts the walk that Update
 * advances each frame.
 */
using System;
using UnityEngine;

namespace _32001
{
	public class ZiBaoJi : MonoBehaviour
	{
		[HideInInspector]
		public string SkillObjUid = "";

		public GameObject PSObj;

		[HideInInspector]
		public SkillLvTableGenerate SkillLvTable;

		[HideInInspector]
		public bool IsSelf;

		private bool IsRun;

		private Vector3 m_EndPos = Vector3.zero;

		private Vector3 m_Dic = Vector3.zero;

		private void Start()
		{
		}

		public void Go()
		{
			this.MoveToFlag();
			this.IsRun = true;
		}

		public void Bomb()
		{
			if (this.PSObj != null)
			{
				// Reparenting keeps the effect alive after this object is destroyed; without PSObj
				// nothing happens.
				this.PSObj.transform.parent = FlagGameManager.Instance.transform;
				this.PSObj.SetActive(true);
				GameManager.Instance.ShakeCamera();
				UnityEngine.Object.Destroy(base.gameObject);
			}
		}

		private void Update()
		{
			if (ClearingWindow.Instance != null)
			{
				return;
			}
			if (this.IsRun)
			{
				// Steps at m_WalkSpeed / 100 units per second, 2 for a value of 200, until within
				// 0.25 of the end.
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
			this.m_EndPos.y = base.transform.position.y;
			this.m_Dic = (this.m_EndPos - base.transform.position).normalized;
			base.transform.eulerAngles = Vector3.up * this.GetRotateAngle(this.m_EndPos - base.transform.position);
		}

		// 获取角度
		private float GetRotateAngle(Vector3 vector)
		{
			return -Vector3.SignedAngle(vector.normalized, Vector3.forward, Vector3.up);
		}
	}
}
