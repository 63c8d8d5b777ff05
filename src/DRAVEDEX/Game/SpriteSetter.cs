/*
 * Lets one piece of code drive a world SpriteRenderer, a UI Image, or both at once, by applying
 * each sprite, colour or active-state change to whichever targets are assigned.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


namespace DRAVEDEX.Game
{
    /// <summary>
    /// Serializable so Unity can show and store both targets in the inspector of the component that
    /// holds it.
    /// </summary>
    [Serializable]
    public class SpriteSetter
    {
        public SpriteRenderer spriteRenderer;
        public Image image;

        private bool NullCheck()
        {
            // Only having neither target assigned counts as an error; each setter then logs it and
            // changes nothing.
            if (spriteRenderer == null && image == null)
            {
                Debug.LogError("Both options are null!");
                return false;
            }
            return true;
        }

        public void SetActive(bool active)
        {
            if (!NullCheck())
            {
                return;
            }
            if (spriteRenderer != null)
            {
                spriteRenderer.gameObject.SetActive(active);
            }
            if (image != null)
            {
                image.gameObject.SetActive(active);
            }
        }

        public void SetSprite(Sprite sprite)
        {
            if (!NullCheck())
            {
                return;
            }
            if (spriteRenderer != null)
            {
                spriteRenderer.sprite = sprite;
            }
            if (image != null)
            {
                image.sprite = sprite;
            }
        }

        public Sprite GetSprite()
        {
            // When both are assigned the SpriteRenderer's sprite wins, and with neither assigned
            // this returns null without logging.
            if (spriteRenderer != null)
            {
                return spriteRenderer.sprite;
            }
            if (image != null)
            {
                return image.sprite;
            }
            return null;
        }

        public void SetColor(Color color)
        {
            if (!NullCheck())
            {
                return;
            }
            if (spriteRenderer != null)
            {
                spriteRenderer.color = color;
            }
            if (image != null)
            {
                image.color = color;
            }
        }
    }
}
