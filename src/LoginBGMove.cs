/*
 * Drifts the background up 30 and right 5 units per second. On reaching y 1890 or x 1556 it jumps
 * back three times that distance, e.g. y 1890 to -3780, so the movement loops.
 */
using UnityEngine;

public class LoginBGMove : MonoBehaviour 
{
	[SerializeField]
	private RectTransform RTF;

	private void Update ()
	{
		if (RTF.anchoredPosition3D.y >= 1890)
		{
			RTF.anchoredPosition3D += -Vector3.up * 1890 * 3;
		}
		if (RTF.anchoredPosition3D.x >= 1556)
		{
			RTF.anchoredPosition3D += -Vector3.right * 1556 * 3;
		}
		RTF.anchoredPosition3D += Vector3.up * Time.deltaTime * 30;
		RTF.anchoredPosition3D += Vector3.right * Time.deltaTime * 5;
	}
}
