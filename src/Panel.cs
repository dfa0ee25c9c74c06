/*
 * Each camera frame, even in edit mode, draws the image through mat.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Panel : MonoBehaviour
{
	public Material mat;

	private void Start()
	{
	}

	private void Update()
	{
	}

	private void OnRenderImage(RenderTexture src, RenderTexture dest)
	{
		Graphics.Blit(src, dest, this.mat);
	}
}
