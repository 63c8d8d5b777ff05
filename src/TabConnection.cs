/*
 * Serializable inspector entry that pairs a tab button with per-tab data.
 */
using UnityEngine;

[System.Serializable]
public class TabConnection
{
    public TabButton tabButton;
}
