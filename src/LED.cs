/*
 * Drives one decorative light built from a bulb image, a coloured glow and a bright glow, with
 * objToggle showing or hiding it. ApplyTheme sets the colours and resets the scales. SetLightScale
 * either sets the glow scale at once or stores a target that Update eases towards, fading the
 * glow's alpha as its size changes. Both the target and the alpha are relative to the bulb's
 * scale.
 */
using UnityEngine;
using UnityEngine.UI;

public class LED : MonoBehaviour
{
    [System.Serializable]
    public struct LED_Theme
    {
        public Color bulbColor;
        public Color lightColor;
        public Color brightColor;
    }

    public Image ledBulb;
    public Image ledColorlight;
    public Image ledBright;
    public GameObject objToggle;
    public LED_Theme defaultTheme;

    LED_Theme currentTheme;

    /// <summary>
    /// A copy of the theme's light colour whose alpha Update rewrites, so the theme value stays the
    /// base for each fade.
    /// </summary>
    Color lightColor;   // temporary memory

    void Awake()
    {
        // If objToggle has an Animator, it plays at four times normal speed.
        Animator objToggleAnimator = objToggle.GetComponent<Animator>();
        if(objToggleAnimator != null)
        {
            objToggleAnimator.speed = 4f;
        }
    }

    public void ApplyDefaultTheme()
    {
        ApplyTheme(defaultTheme);
    }

    public void ApplyTheme(LED_Theme theme)
    {
        currentTheme = theme;
        ledBulb.color = theme.bulbColor;
        ledColorlight.color = theme.lightColor;
        ledBright.color = theme.brightColor;
        ledBulb.transform.localScale = Vector3.one;
        ledColorlight.transform.localScale = Vector3.one;
        ledBright.transform.localScale = Vector3.one;

        lightColor = new Color(currentTheme.lightColor.r, currentTheme.lightColor.g, currentTheme.lightColor.b, currentTheme.lightColor.a);
    }

    public void ToggleState()
    {
        SetState(!objToggle.activeSelf);
    }

    public void SetState(bool shown)
    {
        objToggle.SetActive(shown);
    }

    public void SetLightBulbScale(float scale)
    {
        ledBulb.transform.localScale = scale * Vector3.one;
    }

    /// <summary>
    /// Easing state for Update; only the non-instant path of SetLightScale sets these fields.
    /// </summary>
    float targetScale = 1f;
    float currentScale = 1f;
    float changeSpeed = 1f;
    public void SetLightScale(float scale, float changeSpeed = 2f, bool instant = false)
    {
        if(instant == false)
        {
            this.changeSpeed = changeSpeed;
            currentScale = ledColorlight.transform.localScale.x;
            // The target is relative to the bulb: a bulb at 1.5 with a scale of 0.9 gives 1.35.
            targetScale = ledBulb.transform.localScale.x * scale;
        }
        else
        {
            // The instant path sets both glows directly and leaves the easing state untouched.
            ledColorlight.transform.localScale = ledBulb.transform.localScale.x * scale * Vector3.one;
            ledBright.transform.localScale = ledBulb.transform.localScale.x * scale * Vector3.one;
        }

        
    }

    public void SetLightRotation(float rot)
    {
        ledColorlight.transform.localEulerAngles = rot * Vector3.forward;
        ledBright.transform.localEulerAngles = rot * Vector3.forward;
    }

    void Update()
    {
        // Nothing eases while objToggle is hidden; the glow resumes from where it stopped once it
        // is shown again.
        if(objToggle.activeSelf == true)
        {
            // SCALE
            if(currentScale != targetScale)
            {
                // The bright glow eases at half the rate of the coloured glow because its divisor
                // is doubled.
                ledColorlight.transform.localScale = Mathf.Lerp(ledColorlight.transform.localScale.x, targetScale, Time.deltaTime/changeSpeed) * Vector3.one;
                ledBright.transform.localScale = Mathf.Lerp(ledBright.transform.localScale.x, targetScale, Time.deltaTime/(changeSpeed*2f)) * Vector3.one;

                // Snaps to the target once within 0.001, so the easing ends instead of creeping on
                // every frame.
                if (Mathf.Abs(ledColorlight.transform.localScale.x - targetScale) < 0.001f)
                {
                    currentScale = targetScale;
                    ledColorlight.transform.localScale = targetScale * Vector3.one;
                    ledBright.transform.localScale = targetScale * Vector3.one;
                }
                else
                {
                    currentScale = ledColorlight.transform.localScale.x;
                }

                // ALPHA
                lightColor.a = currentTheme.lightColor.a * (ledColorlight.transform.localScale.x / ledBulb.transform.localScale.x);
                // The alpha was just set to the theme alpha times the glow-to-bulb scale ratio: a
                // theme alpha of 0.8 with a glow of 1.35 on a bulb of 1.5 gives 0.72.
                ledColorlight.color = lightColor;
            }
        }
    }
}
