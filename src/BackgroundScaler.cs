/*
 * Sizes background sprites to the orthographic camera's view width and lays them out side by side
 * along x, once, when the object starts. Start computes the view width a single time and passes it
 * to both the scaling step and the positioning step. Scaling changes only the x scale, so sprite
 * heights stay as authored.
 */
using UnityEngine;

public class BackgroundScaler : MonoBehaviour
{
    public Camera mainCamera;
    public SpriteRenderer leftBackground;
    public SpriteRenderer middleBackground;
    public SpriteRenderer rightBackground;
    public SpriteRenderer midrightBackground;
    public SpriteRenderer midleftBackground;
    public float spaceBetweenRooms = 1f;

    void Start()
    {
        // The visible world width of an orthographic camera is its height (twice orthographicSize)
        // times the aspect ratio. For example, size 5 at 16:9 gives 2 × 5 × 1.778 ≈ 17.78 units.
        float cameraWidth = 2f * mainCamera.orthographicSize * mainCamera.aspect;

        // Only the left, middle and right sprites are stretched; the two in-between sprites keep
        // their scale.
        ScaleBackground(leftBackground, cameraWidth);
        ScaleBackground(middleBackground, cameraWidth);
        ScaleBackground(rightBackground, cameraWidth);

        PositionBackgrounds(cameraWidth);
    }

    void ScaleBackground(SpriteRenderer background, float cameraWidth)
    {
        float spriteWidth = background.bounds.size.x;
        // bounds.size.x is the sprite's current world width, so a 10-unit sprite under a
        // 17.78-unit view gets a scale of 1.778.
        float scaleFactor = cameraWidth / spriteWidth;

        background.transform.localScale = new Vector3(scaleFactor, 1f, 1f);
    }

    void PositionBackgrounds(float cameraWidth)
    {
        middleBackground.transform.position = new Vector3(0, 0, 100);
        // Neighbouring rooms sit one view width plus the gap away from the centre, for example x =
        // -(17.78 + 1) = -18.78 for the left one.
        leftBackground.transform.position = new Vector3(-cameraWidth - spaceBetweenRooms, 0, 100);
        rightBackground.transform.position = new Vector3(cameraWidth + spaceBetweenRooms, 0, 99);
        // The in-between sprites sit half a view width plus the gap from the centre, and at z 1
        // instead of the 99–100 used by the full-width rooms.
        midleftBackground.transform.position = new Vector3(0.5f*-cameraWidth - spaceBetweenRooms, 0, 1);
         midrightBackground.transform.position = new Vector3(0.5f*cameraWidth + spaceBetweenRooms, 0, 1);
    }
}
