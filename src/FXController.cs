using System;
using DRAVEDEX.Audio;
using DRAVEDEX.FX;
using UnityEngine;

/// <summary>
/// Screen effects: the weather setting, fades and the bakery door.
/// </summary>
public class FXController : MonoBehaviour
{
    public static FXController SharedInstance;

    public enum Weather
    {
        None,
        Snow,
    }

    public Weather currentWeather = Weather.None;

    [Header("Effects")]
    public GameObject prefabFadeToBlack;
    public Animator doorAnimator;

    private const string TRIGGER_DOOR_OPEN = "Open";

    void Awake()
    {
        SharedInstance = this;
    }

    /// <summary>
    /// Spawns a fade to black; onDone runs once the screen is black. The fade removes itself
    /// afterwards.
    /// </summary>
    public void RezFadeToBlack(Action onDone)
    {
        Fade fade = Instantiate(prefabFadeToBlack, transform).GetComponent<Fade>();
        fade.OnFadeEnd += () => onDone();
    }

    public void EnterBakery()
    {
        doorAnimator.SetTrigger(TRIGGER_DOOR_OPEN);
        SoundManager.SharedInstance.PlaySound(SoundKeys.woosh);
    }
}
