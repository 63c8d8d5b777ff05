/*
 * Names three main states, whose implicit values 0, 1 and 2 follow declaration order.
 */
using UnityEngine;

public enum MainStateKeys
{
    outside,
    bakery,
    kitchen,
}
