using System.Collections;
using UnityEngine;

public class TestDraw : MonoBehaviour
{
	public float mRange;

	private LineRenderer m_LineRenderer;

	private float m_PerAngle;

	private void Start()
	{
		// Needs a LineRenderer on the same object with at least 37 positions.
		this.m_LineRenderer = base.GetComponent<LineRenderer>();
		this.m_PerAngle = 10f;
		base.StartCoroutine(this.DrawCircle());
	}

	private IEnumerator DrawCircle()
	{
		var point = default(Vector2);
		int i = 0;
		while (i < 37)
		{
			yield return new WaitForSeconds(0.1f);
			// 37 points spaced 10° apart cover 0 to 360, so the last point meets the first. One
			// point is added every 0.1 s, about 3.7 s in total.
			point.x = this.mRange * Mathf.Cos(this.m_PerAngle * (float)i * Mathf.Deg2Rad);
			point.y = this.mRange * Mathf.Sin(this.m_PerAngle * (float)i * Mathf.Deg2Rad);
			this.m_LineRenderer.SetPosition(i, point);
			i++;
		}
	}

	private void Update()
	{
	}
}
