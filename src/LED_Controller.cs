/*
 * Runs a group of LED components. Start gives them themes, a bulb size, a random glow scale and a
 * random rotation, then applies the chosen mode. Update reapplies the mode whenever the mode field
 * changes. In both flash modes it toggles every LED every speed seconds, and every twinkleRate
 * seconds it gives each LED a new random glow target.
 */
using System.Collections.Generic;
using UnityEngine;

public class LED_Controller : MonoBehaviour
{
    public enum Modes
    {
        OFF,
        ON,
        FLASH_ALL,
        FLASH_ALTERNATE
    }

    public Modes mode;
    public float speed = 1f;
    public float twinkleRate = 1f;
    public float twinkleScaleMin = 0.9f;
    public float twinkleScaleMax = 1f;
    public float bulbSize = 1f;
    [Tooltip("Empty to ignore")]
    public List<LED.LED_Theme> themes;
    public List<LED> leds;

    float timerSpeed;
    float timerTwinkle;

    /// <summary>
    /// Starts at OFF, the enum's default, so any other mode is reapplied with its timers reset on
    /// the first Update.
    /// </summary>
    Modes currentMode;

    public void Start()
    {
        timerSpeed = speed;
        timerTwinkle = 0f;
        SetThemes();
        SetMode();
    }

    private void SetThemes()
    {
        // With no themes, each LED takes its default theme, and the return skips the size, scale
        // and rotation setup below.
        if(themes.Count <= 0)
        {
            foreach (LED led in leds)
            {
                led.ApplyDefaultTheme();
            }
            return;
        }

        int themeIndex = 0;
        foreach (LED led in leds)
        {
            led.ApplyTheme(themes[themeIndex]);
            themeIndex += 1;
            // Themes repeat in order, so five LEDs and two themes give A, B, A, B, A.
            if (themes.Count <= themeIndex) themeIndex = 0;
        }

        foreach(LED led in leds)
        {
            led.SetLightBulbScale(bulbSize);
            led.SetLightScale(Random.Range(twinkleScaleMin, twinkleScaleMax), 2f, true);
            float randomRotation = Random.Range(-360f, 360f);
            led.SetLightRotation(randomRotation);
        }
    }

    public void SetMode()
    {
        if(mode == Modes.OFF)
        {
            foreach(LED led in leds)
            {
                led.SetState(false);
            }
        }
        else if(mode == Modes.ON)
        {
            foreach(LED led in leds)
            {
                led.SetState(true);
            }
        }
        else if(mode == Modes.FLASH_ALL)
        {
            // Flash-all starts dark, so the first toggle lights every LED together.
            foreach (LED led in leds)
            {
                led.SetState(false);
            }
        }
        else if (mode == Modes.FLASH_ALTERNATE)
        {
            int ledIndex = 0;
            foreach (LED led in leds)
            {
                // Even positions start lit and odd ones dark; each toggle then swaps them.
                led.SetState(ledIndex % 2 == 0);
                ledIndex += 1;
            }
        }
    }

    void Update()
    {
        if(currentMode != mode)
        {
            currentMode = mode;
            timerSpeed = speed;
            timerTwinkle = 0f;
            SetMode();
        }

        timerSpeed -= Time.deltaTime;
        if(timerSpeed <= 0f)
        {
            timerSpeed = speed;
            if (mode == Modes.FLASH_ALL || mode == Modes.FLASH_ALTERNATE)
            {
                foreach (LED led in leds)
                {
                    led.ToggleState();
                }
            }
        }

        // A twinkleRate of zero or less turns twinkling off. Otherwise timerTwinkle starts at 0,
        // so the first twinkle happens on the first frame.
        if(twinkleRate > 0f)
        {
            timerTwinkle -= Time.deltaTime;
            if (timerTwinkle <= 0f)
            {
                timerTwinkle = twinkleRate;
                foreach (LED led in leds)
                {
                    led.SetLightScale(Random.Range(twinkleScaleMin, twinkleScaleMax), twinkleRate);
                }
            }
        }
    }
}
