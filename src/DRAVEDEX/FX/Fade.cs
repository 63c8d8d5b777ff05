/*
 * Draws a full-screen texture through immediate-mode GUI and tints it from fromColor to toColor
 * over duration seconds. Once the fade ends, it keeps drawing at toColor and raises OnFadeEnd a
 * single time. When deleteWhenDone is set, a coroutine destroys the GameObject deleteDelay seconds
 * later. OnEnable resets the timer and both flags, so a re-enabled instance fades again from the
 * start.
 */
using System.Collections;
using UnityEngine;
namespace DRAVEDEX.FX
{
    public class Fade : MonoBehaviour
    {
        public Texture t;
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

        void OnGUI() {

            // OnGUI runs several times per frame, so the timer only advances on the repaint pass.
            if (Event.current.type == EventType.Repaint)
                timer += Time.deltaTime;

            if (timer >= duration) {

                // isBeingDeleted is cleared in OnEnable, since disabling stops the delete coroutine.
                if (deleteWhenDone && !isBeingDeleted) {
                    isBeingDeleted = true;
                    StartCoroutine(DelayDelete());
                }

                // eventCalled is set only when a handler exists, so a handler that subscribes
                // after the fade ends is still called once.
                if(!eventCalled && OnFadeEnd != null) {
                    eventCalled = true;
                    OnFadeEnd();
                }



                GUI.color = toColor;
                GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), t);

            }
            else {


                // timer/duration stays below 1 in this branch. With duration 3 and timer 1.5, the
                // color is halfway between the two.
                GUI.color = Color.Lerp(fromColor, toColor, timer / duration);
                GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), t);
            }
        }

        private IEnumerator DelayDelete() {
            yield return new WaitForSeconds(deleteDelay);
            Destroy(gameObject);
        }


        public delegate void OnFadeEndEvent();

    }
}
