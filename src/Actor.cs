/*
 * Base component holding a numeric ID, a table ID string and a target actor, with empty virtual
 * Start and Update that subclasses can override.
 */
using UnityEngine;

public class Actor : MonoBehaviour
{
	protected long m_nID;

	protected string m_nTypeID;

	protected Actor m_target;

	public long ID
	{
		get
		{
			return this.m_nID;
		}
		set
		{
			this.m_nID = value;
		}
	}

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

	protected virtual void Start()
	{
	}

	protected virtual void Update()
	{
	}
}
