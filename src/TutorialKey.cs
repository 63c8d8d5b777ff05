/*
 * Names three tutorial steps, whose implicit values 0 to 2 follow declaration order.
 */
using UnityEngine;

public enum TutorialKey
{
    step1,
    step2,
    step3,
}
