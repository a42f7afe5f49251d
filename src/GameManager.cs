/*
 * Keeps one persistent manager that sets a custom cursor, copies audioVolume into the global
 * listener volume every frame, and loads scenes by build index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public static GameManager instance;

    public float audioVolume;

    public Texture2D cursorTexture;


    private void Awake()
    {
        if (instance == null) {
            instance = this;
        }
        else {
            Destroy(gameObject);
        }

    }

    void Start()
    {
        DontDestroyOnLoad(gameObject);
        // Puts the hotspot at the texture centre, so a 32x32 cursor clicks at (16,16). Integer
        // division rounds odd sizes down.
        Vector2 cursorOffset = new Vector2(cursorTexture.width/2, cursorTexture.height/2);
        Cursor.SetCursor(cursorTexture, cursorOffset, CursorMode.Auto);
    }

    public void LoadScene(int i)
    {
        SceneManager.LoadScene(i);
    }

    private void Update() {
        AudioListener.volume = audioVolume;
    }
}
