/*
 * Names four popup templates; implicit values 0 to 3 follow declaration order, so reordering
 * changes them.
 */
using UnityEngine;

public enum PopupTemplateName
{
    Simple,
    SimpleTitle,
    SimpleImage,
    BigImage
}
