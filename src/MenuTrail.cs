using UnityEngine;

public class MenuTrail : MonoBehaviour
{
    public float speed = 1;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        transform.position += (Vector3)Vector2.down * speed * Time.deltaTime;
        speed /= 1 + Time.deltaTime * 0.05f;
    }
}
