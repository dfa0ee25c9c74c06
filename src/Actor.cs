using UnityEngine;

// Token: 0x02000018 RID: 24
public class Actor : MonoBehaviour
{
	// Token: 0x0400003D RID: 61
	protected long m_nID;

	// Token: 0x0400003E RID: 62
	protected string m_nTypeID;

	// Token: 0x0400003F RID: 63
	protected Actor m_target;

	// Token: 0x1700000A RID: 10
	// (get) Token: 0x0600008F RID: 143 RVA: 0x00004A75 File Offset: 0x00002C75
	// (set) Token: 0x06000090 RID: 144 RVA: 0x00004A7D File Offset: 0x00002C7D
	public long ID
	{
		// ID, TableID and TargetActor only wrap the protected fields. Subclasses can write the
		// fields directly, bypassing these setters.
		get
		{
			return this.m_nID;
		}
		set
		{
			this.m_nID = value;
		}
	}

	// Token: 0x1700000B RID: 11
	// (get) Token: 0x06000091 RID: 145 RVA: 0x00004A86 File Offset: 0x00002C86
	// (set) Token: 0x06000092 RID: 146 RVA: 0x00004A8E File Offset: 0x00002C8E
	public string TableID
	{
		get
		{
			return this.m_nTypeID;
		}
		set
		{
			this.m_nTypeID = value;
		}
	}

	// Token: 0x1700000C RID: 12
	// (get) Token: 0x06000093 RID: 147 RVA: 0x00004A97 File Offset: 0x00002C97
	// (set) Token: 0x06000094 RID: 148 RVA: 0x00004A9F File Offset: 0x00002C9F
	public Actor TargetActor
	{
		get
		{
			return this.m_target;
		}
		set
		{
			this.m_target = value;
		}
	}

	// Token: 0x06000095 RID: 149 RVA: 0x00009033 File Offset: 0x00007233
	protected virtual void Start()
	{
	}

	// Token: 0x06000096 RID: 150 RVA: 0x00009033 File Offset: 0x00007233
	protected virtual void Update()
	{
	}
}
