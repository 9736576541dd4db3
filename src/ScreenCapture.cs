/*
 * Coroutine to run with StartCoroutine. After rendering ends, it copies the full screen into a
 * mipmapped RGB24 texture, applies it, and passes it to result one frame later.
 */
using System.Collections;
using UnityEngine;

public class ScreenCapture
{
    public static IEnumerator TakeScene(System.Action<Texture2D> result)
    {
        Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
        yield return new WaitForEndOfFrame();
        tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        tex.Apply();
        yield return new WaitForEndOfFrame();
        result(tex);
    }
}
