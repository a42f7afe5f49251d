/*
 * Offsets a layer from its start by the camera position times factor, after the camera has moved;
 * with factor (0.5,1), a camera at (10,4) gives (5,4).
 */
using UnityEngine;

public class Parallax : MonoBehaviour
{

    Vector2 startPos;
    CameraController cam;
    public Vector2 factor = new Vector2(0.5f, 1f);

    void Start()
    {
        startPos = transform.position;
        cam = FindObjectOfType<CameraController>();
    }

    void LateUpdate()
    {
        Vector2 pos = startPos + (Vector2)cam.transform.position * factor;
        transform.position = new Vector3(pos.x, pos.y, transform.position.z);
    }
}
