/*
 * Makes an image flicker. While isOn is true, a new target colour and alpha are picked after each
 * random interval between minSpeed and maxSpeed, and Update eases the image towards that target.
 * ToggleState switches flickering on or off and invokes the matching event.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class LightFlicker : MonoBehaviour
{
    [Header("Settings")]
    public bool isOn = true;
    public List<Color> colors;
    public float minAlpha;
    public float maxAlpha = 1f;
    public float minSpeed = 0.2f;
    public float maxSpeed = 1f;
    public float colorChangeSpeed = 5f;
    public UnityEvent onToggleOn;
    public UnityEvent onToggleOff;

    // Temp variables
    float timer;
    Color nextColor;

    [Header("References")]
    public Image image;

    void Awake()
    {
        SetTimer();
        SetColor();
    }

    void SetTimer()
    {
        timer = Random.Range(minSpeed, maxSpeed);
        if(timer <= 0f)
        {
            // A zero or negative range would give a non-positive interval; this floor keeps every
            // interval above zero.
            timer = 0.0001f;
        }
    }

    void SetColor()
    {
        // With an empty colour list, the current colour is kept and only the alpha changes.
        Color setColor = image.color;
        if (colors.Count > 0)
        {
            setColor = colors[Random.Range(0, colors.Count)];
        }
        setColor.a = Random.Range(minAlpha, maxAlpha);
        nextColor = setColor;
    }

    void Update()
    {
        if(isOn == true)
        {
            // Timer for color change
            timer -= Time.deltaTime;
            if(timer < 0f)
            {
                SetTimer();
                SetColor();
            }

            // Smoothly lerp color change
            if(image.gameObject.activeSelf == false)
            {
                image.gameObject.SetActive(true);
            }
            image.color = Color.Lerp(image.color, nextColor, Time.deltaTime * colorChangeSpeed);
        }
    }

    public void ToggleState()
    {
        if (isOn == false)
        {
            isOn = true;
            onToggleOn.Invoke();
            timer = minSpeed;
        }
        else
        {
            isOn = false;
            onToggleOff.Invoke();
            image.gameObject.SetActive(false);
            // Alpha is zeroed so that the image fades in from transparent when turned back on;
            // turning on also sets the timer to minSpeed, so the next colour arrives after that
            // delay.
            image.color = new Color(image.color.r, image.color.g, image.color.b, 0f);
        }
    }
}
