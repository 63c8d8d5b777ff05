/*
 * Waits two seconds after being enabled, then fires the Animator's Exit trigger, or destroys its
 * own object at once if no Animator is attached.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DecorCycleFeatureNotice : MonoBehaviour {
    void OnEnable() {
        StartCoroutine(delayExit());
    }

    IEnumerator delayExit() {
        yield return new WaitForSeconds(2f);
        Animator anim = GetComponent<Animator>();
        if(anim != null) {
            anim.SetTrigger("Exit");
        } else {
            Delete();
        }
    }
    
    public void Delete() {
         Destroy(gameObject);
    }
}
