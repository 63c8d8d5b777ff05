/*
 * Fades a SpriteSetter's color from fromColor to toColor over duration seconds in Update, then
 * holds toColor. When the fade ends it raises OnFadeEnd once and can destroy its GameObject after
 * deleteDelay. Reset restarts the fade from fromColor.
 */
using System.Collections;
using UnityEngine;
using DRAVEDEX.Game;

namespace DRAVEDEX.FX {

    public class FadeSprite : MonoBehaviour {
        public SpriteSetter sprite;
        public Color fromColor;
        public Color toColor;
        public float duration = 3f;
        public bool deleteWhenDone = true;
        public float deleteDelay = 3f;

        private bool eventCalled;
        private float timer;
        private bool isBeingDeleted;
        public event OnFadeEndEvent OnFadeEnd;
        private void OnEnable() {

            timer = 0;
            eventCalled = false;
            isBeingDeleted = false;
        }

        /// <summary>
        /// Leaves isBeingDeleted untouched, so a delete that was already started is not scheduled
        /// again. Unity also calls a MonoBehaviour method named Reset in the editor.
        /// </summary>
        public void Reset() {

            timer = 0;
            eventCalled = false;

            // Halt and apply fromColor
            sprite.SetColor(fromColor);
        }

        void Update() {

            // Advances once per frame, so no repaint check is needed.
            timer += Time.deltaTime;

            if (timer >= duration) {

                if (deleteWhenDone && !isBeingDeleted) {
                    isBeingDeleted = true;
                    StartCoroutine(DelayDelete());
                }

                if(!eventCalled && OnFadeEnd != null) {
                    eventCalled = true;
                    OnFadeEnd();
                }

                sprite.SetColor(toColor);

            }
            else {
                // By the first Update, timer already holds one frame's deltaTime, so the color
                // starts just past fromColor.
                var c = Color.Lerp(fromColor, toColor, timer / duration);
                sprite.SetColor(c);
            }
        }

        private IEnumerator DelayDelete() {
            yield return new WaitForSeconds(deleteDelay);
            Destroy(gameObject);
        }


        public delegate void OnFadeEndEvent();

    }
}
