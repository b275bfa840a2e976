/*
 * Recolors the object it sits on. Its Renderer's material, or if there is none its Light, can have
 * a single channel set from a value or get a random opaque color on a pointer click. The Renderer
 * always takes priority over the Light, and when neither exists nothing changes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Selectable))]
public class ChangeColor : MonoBehaviour, IPointerClickHandler {

    void OnEnable() {
    }

    /// <summary>
    /// Channels 0, 1 and 2 index red, green and blue in Unity's Color indexer; SetRed, SetGreen and
    /// SetBlue suit a slider callback taking a float.
    /// </summary>
    public void SetRed(float value) {
        OnValueChanged(value, 0);
    }

    public void SetGreen(float value)
    {
        OnValueChanged(value, 1);
    }

    public void SetBlue(float value)
    {
        OnValueChanged(value, 2);
    }

    /// <summary>
    /// Reads the current color, replaces one channel and writes the color back, so the other
    /// channels are kept. Renderer.material gives this renderer its own material instance, so other
    /// objects sharing the material keep their color.
    /// </summary>
    public void OnValueChanged(float value, int channel) {
        Color nextColor = Color.white;

        if (GetComponent<Renderer>() != null)
        {
            nextColor = GetComponent<Renderer>().material.color;
        }
        else if (GetComponent<Light>() != null)
        {
            nextColor = GetComponent<Light>().color;
        }

        // Color's indexer accepts 0 to 3 and throws for any other channel.
        nextColor[channel] = value;

        if (GetComponent<Renderer>() != null)
        {
            GetComponent<Renderer>().material.color = nextColor;
        }
        else if (GetComponent<Light>() != null)
        {
            GetComponent<Light>().color = nextColor;
        }
    }

    /// <summary>
    /// Alpha is fixed at 1 so the random color is always opaque.
    /// </summary>
    public void OnPointerClick(PointerEventData data)
    {
        if (GetComponent<Renderer>() != null)
        {
            GetComponent<Renderer>().material.color = new Color(Random.value, Random.value, Random.value, 1);
        }
        else if (GetComponent<Light>() != null)
        {
            GetComponent<Light>().color = new Color(Random.value, Random.value, Random.value, 1);
        }
    }
}
