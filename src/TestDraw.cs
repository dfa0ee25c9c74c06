using System.Collections;
using UnityEngine;

// Token: 0x020005C0 RID: 1472
public class TestDraw : MonoBehaviour
{
	// Token: 0x04001A48 RID: 6728
	public float mRange;

	// Token: 0x04001A49 RID: 6729
	private LineRenderer m_LineRenderer;

	// Token: 0x04001A4A RID: 6730
	private float m_PerAngle;

	// Token: 0x06001EF0 RID: 7920 RVA: 0x0009236F File Offset: 0x0009056F
	private void Start()
	{
		// Needs a LineRenderer on the same object with at least 37 positions.
		this.m_LineRenderer = base.GetComponent<LineRenderer>();
		this.m_PerAngle = 10f;
		base.StartCoroutine(this.DrawCircle());
	}

	// Token: 0x06001EF1 RID: 7921 RVA: 0x00092394 File Offset: 0x00090594
	private IEnumerator DrawCircle()
	{
		var item = default(Vector2);
		int i = 0;
		while (i < 37)
		{
			yield return new WaitForSeconds(0.1f);
			// 37 points spaced 10° apart cover 0 to 360, so the last point meets the first. One
			// point is added every 0.1 s, about 3.7 s in total.
			item.x = this.mRange * Mathf.Cos(this.m_PerAngle * (float)i * Mathf.Deg2Rad);
			item.y = this.mRange * Mathf.Sin(this.m_PerAngle * (float)i * Mathf.Deg2Rad);
			this.m_LineRenderer.SetPosition(i, item);
			i++;
		}
	}

	// Token: 0x06001EF2 RID: 7922 RVA: 0x00009033 File Offset: 0x00007233
	private void Update()
	{
	}
}
