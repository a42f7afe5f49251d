/*
 * Moves the camera toward a point between its start and the player, pushed ahead by the player's
 * velocity. It eases toward that point each frame and holds z at -100.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public Vector2 playerFactor = new Vector2(0.2f, 0.1f);
    public Vector2 playerVelocityFactor = new Vector2(0.2f, 0.1f);
    public float smoothSpeed = 0.5f;
    Vector2 startPos;

    void Start()
    {
        startPos = transform.position;
    }


    public Vector2 getOffset()
    {
        return (Vector2)transform.position - startPos;
    }

    void Update()
    {
        Vector2 playerPos = PlayerController.instance.transform.position;

        // Works per axis: start (0,0), player (100,50) and factor (0.2,0.1) give (20,5), and a
        // velocity of (50,0) then adds (10,0).
        Vector2 desired = startPos + (playerPos - startPos) * playerFactor;
        desired += PlayerController.instance.getVelocity() * playerVelocityFactor;
        Vector2 pos = Vector2.Lerp(transform.position, desired, smoothSpeed * Time.deltaTime);
        transform.position = new Vector3(pos.x, pos.y, -100);
    }
}
