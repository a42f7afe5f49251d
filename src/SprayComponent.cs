/*
 * Lets the player spray paint onto a blank copy of a target sprite and scores how closely the
 * paint matches it. Start builds a transparent texture the size of the original and shows it on
 * the drawing renderer. Each physics step reads the mouse buttons and picks a colour index. When
 * the cursor is over a drawing collider within reach, it scatters random dots into a pixel buffer
 * that is written back to the texture. Coverage is then recomputed and pushed to the HUD and the
 * level manager.
 */
using UnityEngine;
using UnityEngine.Experimental.Rendering;

public class SprayComponent : MonoBehaviour
{
    public Transform drawingTransform;
    public Color[] colors;
    public float maxDistance;
    public float distPower;
    public float nearSpread;
    public float farSpread;
    public float nearRadius;
    public float farRadius;
    public float randRadius;
    public float nearDotsPerSec;
    public float farDotsPerSec;
    public Sprite originalSprite;
    public LayerMask drawingLayers;
    public int splashDotsCount;
    public int splashDotMaxRadius;
    public int splashDotMinRadius;
    public ParticleSystem particle;


    private Sprite drawingSprite;
    private Texture2D drawingTexture;
    private SpriteRenderer drawingSpriteRenderer;
    private Color32[] drawingColors;

    public float percentageBalancer;


    // Start is called before the first frame update
    void Start()
    {
        drawingSpriteRenderer = drawingTransform.gameObject.GetComponent<SpriteRenderer>();

        Texture2D texture = new Texture2D(originalSprite.texture.width, originalSprite.texture.height);
        texture = FillColorAlpha(texture);
        texture.Apply();

        drawingSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 1);

        drawingSprite.texture.filterMode = FilterMode.Point;

        drawingTexture = drawingSprite.texture;


        drawingSpriteRenderer.sprite = drawingSprite;

        GameUIManager.instance.setMouseColors(colors[0], colors[1]);

    }

    int mode;

    void FixedUpdate()
    {
        // The left button wins over the right; mode indexes colors, so colors needs at least two
        // entries.
        mode = -1;
        if (Input.GetMouseButton(0)) {
            mode = 0;
        }
        else if (Input.GetMouseButton(1)) {
            mode = 1;
        }

        if (mode >= 0) {
            Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Collider2D hit = Physics2D.OverlapPoint(pos, drawingLayers.value);
            if (hit != null && hit.transform != null) {
                MakeSplash(pos, false);
            }
            else {
                particle.Stop();
                AudioManager.instance.StopSound("spray");
            }
        }
        else {
            // Resetting the last position means the first splash after a new press only records
            // its position and leaves the texture unchanged.
            lastDrawPosition = Vector2.zero;
            particle.Stop();
            AudioManager.instance.StopSound("spray");
        }

        GameUIManager.instance.setPercentageUI((int)getPercentCoverage());
        LevelManager.instance.percent = getPercentCoverage();
    }

    void MakeSplash(Vector2 worldPosition, bool isInBetween)
    {
        float dist = Vector2.Distance(worldPosition, transform.position);
        if (dist > maxDistance) {
            particle.Stop();
            AudioManager.instance.StopSound("spray");
            return;
        }



        // t runs from 0 at the sprayer to 1 at maxDistance; with distance 5, maxDistance 10 and
        // distPower 2, t is 0.25, a quarter of the way from the near values to the far values.
        float t = Mathf.Pow(Mathf.Clamp(dist / maxDistance, 0, 1f), distPower);

        int spread = (int)Mathf.Lerp(nearSpread, farSpread, t);

        Vector2 mousePixels;
        if (!isInBetween) {
            mousePixels = WorldToPixelCoordinates(worldPosition);
        }
        else {
            mousePixels = worldPosition;
        }

        drawingColors = drawingTexture.GetPixels32();
        // The random part turns a fractional dot count into an average: with 0.6 dots expected
        // this step, the floor gives 1 about 60 percent of the time and 0 otherwise.
        int count = Mathf.FloorToInt(Time.deltaTime * Mathf.Lerp(nearDotsPerSec, farDotsPerSec, t) + Random.Range(0f, 0.99f));
        int radius = (int)(Mathf.Lerp(nearRadius, farRadius, t) + Random.Range(0f, randRadius));

        for (int n = 0; n < count; n++) {
            Vector2 point = new Vector2(Random.Range(-100, 100), Random.Range(-100, 100)).normalized;
            int pointSpread = Random.Range(0, spread);
            MarkPixelsToColour(mousePixels + point * pointSpread, radius);
        }

        // Dots are copied into the texture only when an earlier splash in this stroke has set
        // lastDrawPosition, and never for in-between calls.
        if (lastDrawPosition != Vector2.zero && !isInBetween) {
            drawingTexture.SetPixels32(drawingColors);
        }

        drawingTexture.Apply();

        if (!isInBetween) {
            lastDrawPosition = mousePixels;
        }

        burstParticle(worldPosition);
        AudioManager.instance.TryPlaySound("spray", true);
    }

    private Vector2 lastDrawPosition = Vector2.zero;


    public void MarkPixelsToColour(Vector2 centerPixel, int radius)
    {
        int centerX = (int)centerPixel.x;
        int centerY = (int)centerPixel.y;
        int sqrRadius = radius * radius;
        for (int x = -radius; x <= radius; x++) {
            for (int y = -radius; y <= radius; y++) {
                int targetX = x + centerX;
                int targetY = y + centerY;
                if (targetX >= 0 && targetX < drawingTexture.width && targetY >= 0 && targetY < drawingTexture.height) {
                    // The half-pixel shift offsets the disc from the centre pixel; radius 1 paints
                    // a 2 by 2 block, and radius 0 paints nothing because 0.25 + 0.25 exceeds 0.
                    if (Mathf.Pow(x - 0.5f, 2) + Mathf.Pow(y - 0.5f, 2) <= sqrRadius) {
                        MarkPixelToChange(targetX, targetY, colors[mode]);
                    }
                }
            }
        }
    }

    public void MarkPixelToChange(int x, int y, Color color)
    {
        // Row-major index into the buffer from GetPixels32, whose first row is the bottom of the
        // texture.
        int array_pos = y * (int)drawingSprite.rect.width + x;
        if (array_pos > drawingColors.Length || array_pos < 0) {
            return;
        }
        drawingColors[array_pos] = color;
    }

    public void ColourBetween(Vector2 startPoint, Vector2 endPoint)
    {
        float distance = Vector2.Distance(startPoint, endPoint);
        float interpolate = 1f / distance;
        for (float fraction = 0; fraction <= 1; fraction = fraction + interpolate) {
            Vector2 pos = Vector2.Lerp(startPoint, endPoint, fraction);
            MakeSplash(pos, true);
        }
    }

    public float getPercentCoverage()
    {
        Color[] main_color_list = originalSprite.texture.GetPixels();
        Color[] cover_color_list = drawingTexture.GetPixels();
        int correct = 0;
        int complete = 0;
        for (int i = 0; i < main_color_list.Length; ++i) {
            // Only pixels where the target or the paint is visible are counted, so unpainted
            // transparent background neither helps nor hurts; a pixel is correct only when its
            // colour equals the target's.
            if (main_color_list[i].a != 0 || cover_color_list[i].a != 0) {
                complete++;
                if (main_color_list[i] == cover_color_list[i]) {
                    correct++;
                }
            }
        }
        // The integer percent is floored first: 45 correct out of 60 gives 75, and a balancer of
        // 1.2 lifts it to 90 before it is clamped to 0 to 100.
        int finalPercent = (100 * correct / complete);
        finalPercent = (int)(percentageBalancer * finalPercent);
        finalPercent = Mathf.Clamp(finalPercent, 0, 100);
        return finalPercent;
    }

    void burstParticle(Vector2 worldPos)
    {
        particle.Play();

        float dist = Vector2.Distance(worldPos, transform.position);

        Vector2 dir = (worldPos - (Vector2)transform.position).normalized;

        // Lifetime grows with distance, and the colour is the current spray colour darkened to 70
        // percent.
        particle.startLifetime = dist * 0.005f;

        particle.startColor = colors[mode] * new Color(0.7f, 0.7f, 0.7f, 1);

        // Atan2(x, y) measures the angle from the up axis, so aiming right gives 90 degrees.
        float angle = Mathf.Atan2(dir.x, dir.y) * Mathf.Rad2Deg;

        var shape = particle.shape;
        shape.rotation = new Vector3(0, angle, 0);
    }

    public Vector2 WorldToPixelCoordinates(Vector2 worldPosition)
    {
        var localPosition = drawingTransform.InverseTransformPoint(worldPosition);

        float pixelWidth = drawingSprite.rect.width;
        float pixelHeight = drawingSprite.rect.height;


        // Since the sprite has 1 pixel per unit, this ratio reduces to the drawing's x scale; the
        // half-size offset moves the centred pivot to the bottom-left origin.
        var pixelsPerUnit = pixelWidth / drawingSprite.bounds.size.x * drawingTransform.localScale.x;

        var centeredX = localPosition.x * pixelsPerUnit + pixelWidth / 2;
        var centeredY = localPosition.y * pixelsPerUnit + pixelHeight / 2;
        return new Vector2(Mathf.RoundToInt(centeredX), Mathf.RoundToInt(centeredY));
    }

    public static Texture2D FillColorAlpha(Texture2D tex2D, Color32? fillColor = null)
    {
        if (!fillColor.HasValue)
            fillColor = Color.clear;

        var fillColorArray = new Color32[tex2D.width * tex2D.height];

        for (var i = 0; i < fillColorArray.Length; ++i) {
            fillColorArray[i] = fillColor.Value;
        }

        // Pixels are only staged here; the caller must call Apply for them to show.
        tex2D.SetPixels32(fillColorArray);

        return tex2D;
    }
}
