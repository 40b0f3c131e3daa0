/*
 * Slides the camera one screen width left or right on each arrow-key press and plays a sound for
 * each move. Start measures a room as the orthographic view size and sets the target to the
 * current position. Update reads input only while the camera is idle, then moves toward the target
 * at moveSpeed units per second until it snaps on within 0.01.
 */
using UnityEngine;

public class RoomCameraController : MonoBehaviour
{
    public float moveSpeed = 500f;
    private float roomWidth;
    private float roomHeight;
    private Vector3 targetPosition;
    private bool isMoving;

    public AudioSource audioSource;
    public AudioClip moveSound;
    public float soundVolume = 1f;
    void Start()
    {
        if (!Camera.main.orthographic)
        {
            // This only logs an error; the room size below is still computed from
            // orthographicSize.
            Debug.LogError("Die Kamera ist nicht orthografisch! Bitte in den Kamera-Einstellungen umstellen.");
        }

        roomHeight = 2f * Camera.main.orthographicSize;
        roomWidth = roomHeight * Camera.main.aspect;
        Debug.Log("Room Width: " + roomWidth + ", Room Height: " + roomHeight);

        // Moves are added to this target, so each press shifts the camera exactly one room from
        // where the last move ended.
        targetPosition = transform.position;

        SetVolume(soundVolume);
    }

    void Update()
    {
        // Input is ignored while the camera is moving, so key presses during a slide are lost
        // rather than queued.
        if (!isMoving)
        {
            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                MoveToNewRoom(Vector3.right);
            }
            else if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                MoveToNewRoom(Vector3.left);
            }
        }

        if (isMoving)
        {
            transform.position = Vector3.MoveTowards(transform.position, targetPosition, moveSpeed * Time.deltaTime);

            // Snapping the last small gap keeps the camera exactly on the target, so repeated
            // moves don't drift.
            if (Vector3.Distance(transform.position, targetPosition) < 0.01f)
            {
                transform.position = targetPosition;
                isMoving = false;
            }
        }
    }

    void MoveToNewRoom(Vector3 direction)
    {
        // direction.y is 0 for left and right, so only x changes. For example, a 17.78-unit room
        // moves the target by ±17.78.
        Vector3 move = new Vector3(direction.x * roomWidth, direction.y * roomHeight, 0);
        targetPosition += move;
        Debug.Log("Moving to: " + targetPosition);

        if (audioSource != null)
        {
            audioSource.volume = soundVolume;
        }
        if (audioSource != null && moveSound != null)
        {
            audioSource.PlayOneShot(moveSound);
        }

        isMoving = true;
    }
    public void SetVolume(float volume)
    {
        // The volume is clamped to the range 0–1 before it is stored and applied, so a value of
        // 1.5 becomes 1.
        volume = Mathf.Clamp(volume, 0f, 1f);
        soundVolume = volume;
        if (audioSource != null)
        {
            audioSource.volume = volume;
        }
    }
}
