/*
 * Rescales a Texture2D in place. It blits the texture into a temporary render texture of the
 * target size, resizes the texture, then reads those pixels back into it.
 */
using UnityEngine;

public class ResizeTool
{
	public static void Resize(Texture2D texture2D, int targetX, int targetY, bool mipmap = true, FilterMode filter = FilterMode.Bilinear)
	{
		RenderTexture temporary = RenderTexture.GetTemporary(targetX, targetY);
		RenderTexture.active = temporary;
		Graphics.Blit(texture2D, temporary);
		texture2D.Reinitialize(targetX, targetY, texture2D.format, mipmap);
		texture2D.filterMode = filter;
		try
		{
			// ReadPixels copies from RenderTexture.active, which is why the temporary was made
			// active above.
			texture2D.ReadPixels(new Rect(0f, 0f, targetX, targetY), 0, 0);
			texture2D.Apply();
		}
		catch
		{
			Debug.LogError("Read/Write is not enabled on texture " + texture2D.name);
		}
		RenderTexture.ReleaseTemporary(temporary);
	}
}
