/*
 * Forces fullscreen, then shrinks the camera viewport so the picture keeps a 16:10 shape, with
 * bars above and below or at the sides.
 */
using UnityEngine;

public class CameraResolutionLock : MonoBehaviour
{
	// Use this for initialization
	void Awake ()
    {
        if(!Screen.fullScreen)
        { Screen.fullScreen = true; }
	}

    void Start()
    {
        // At 1280x1024 the window aspect is 1.25 and scaleheight 0.78125, so the view fills 78% of
        // the height, centred at y = 0.109.
        float targetAspect = 16.0f / 10.0f;

        // determine the game window's current aspect ratio
        float windowaspect = (float)Screen.width / (float)Screen.height;

        // current viewport height should be scaled by this amount
        float scaleheight = windowaspect / targetAspect;

        // obtain camera component so we can modify its viewport
        Camera camera = GetComponent<Camera>();

        // if scaled height is less than current height, add letterbox
        if (scaleheight < 1.0f)
        {
            Rect rect = camera.rect;

            rect.width = 1.0f;
            rect.height = scaleheight;
            rect.x = 0;
            rect.y = (1.0f - scaleheight) / 2.0f;

            camera.rect = rect;
        }
        else // add pillarbox
        {
            // At 1920x1080 scaleheight is 1.778 / 1.6 ≈ 1.111, so the width becomes 0.9 and x =
            // 0.05 centres it.
            float scalewidth = 1.0f / scaleheight;

            Rect rect = camera.rect;

            rect.width = scalewidth;
            rect.height = 1.0f;
            rect.x = (1.0f - scalewidth) / 2.0f;
            rect.y = 0;

            camera.rect = rect;
        }

    }
}
