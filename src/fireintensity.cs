/*
 * Sizes and tints a UI bar to show an intensity on a 0 to 100 scale.
 */
using UnityEngine;
using UnityEngine.UI;

public class fireintensity : MonoBehaviour
{
    private float width;
    Image ui;
    RectTransform rect;
    public Color color1;
    public Color color2;

    // Start is called before the first frame update
    void Start()
    {
        ui = GetComponent<Image>();
        rect = GetComponent<RectTransform>();
        // The full width is cached here, so Start must run before UpdateIntensity is first called.
        width = rect.sizeDelta.x;
    }

    public void UpdateIntensity(float intensity)
    {
        // For example, an intensity of 50 gives 0.5, so the bar is half its width and its colour
        // is halfway from color2 to color1.
        float i = Mathf.Clamp(intensity / 100, 0, 1);

        rect.sizeDelta = new Vector2(width * i, rect.sizeDelta.y);
        ui.color = Color.Lerp(color2, color1, i);
    }
}
