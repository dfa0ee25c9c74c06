using UnityEngine;

// Token: 0x02000467 RID: 1127
[ExecuteInEditMode]
public class Panel : MonoBehaviour
{
	// Token: 0x040015D6 RID: 5590
	public Material mat;

	// Token: 0x06001551 RID: 5457 RVA: 0x00009033 File Offset: 0x00007233
	private void Start()
	{
	}

	// Token: 0x06001552 RID: 5458 RVA: 0x00009033 File Offset: 0x00007233
	private void Update()
	{
	}

	// Token: 0x06001553 RID: 5459 RVA: 0x00009035 File Offset: 0x00007235
	private void OnRenderImage(RenderTexture src, RenderTexture dest)
	{
		// Passes this camera's rendered image through mat. With ExecuteInEditMode, this also
		// happens in the editor.
		Graphics.Blit(src, dest, this.mat);
	}
}
