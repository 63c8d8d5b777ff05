// Stand-in for the game's redeem-code web service, which checks a code and registers what it
// grants on the player's account. The service cannot be had, so this stand-in answers every code
// as not valid, at once: nothing is ever granted through it.
using System;
using UnityEngine;

public static class RedeemService
{
    public static void Redeem(string code, Action<bool> onResult)
    {
        Debug.Log("[Redeem] Code refused (no redeem service)");
        onResult(false);
    }
}
