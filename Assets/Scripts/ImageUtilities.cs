/*
 * Makes a readable, resized copy of a texture by blitting it on the GPU into a temporary render
 * texture of the requested size and reading the pixels back, so the source need not be
 * CPU-readable.
 */
using UnityEngine;

public class ImageUtilities : MonoBehaviour
{

    public static Texture2D duplicateTextureForThumbnail(Texture2D source, Resolution resolution)
    {
        RenderTexture blitTemporaryRenderTexture = RenderTexture.GetTemporary(resolution.width, resolution.height, 0, RenderTextureFormat.Default, RenderTextureReadWrite.Default);
        Graphics.Blit(source, blitTemporaryRenderTexture);
        // ReadPixels copies from the active render texture, so the previous one is saved here and
        // restored afterwards.
        RenderTexture lastActiveRenderTexuture = RenderTexture.active;
        RenderTexture.active = blitTemporaryRenderTexture;
        Texture2D readableCopyOfTexture = new Texture2D(resolution.width, resolution.height);
        readableCopyOfTexture.ReadPixels(new Rect(0, 0, blitTemporaryRenderTexture.width, blitTemporaryRenderTexture.height), 0, 0);
        readableCopyOfTexture.Apply();
        RenderTexture.active = lastActiveRenderTexuture;
        RenderTexture.ReleaseTemporary(blitTemporaryRenderTexture);
        return readableCopyOfTexture;
    }

}
