/*
 * Hides a loading panel on its own after Common.LoadingWaitingTime seconds and runs closeCallback
 * at most once per showing.
 */
using System.Collections;using System;
using UnityEngine;

public class LoadingTopPanel : MonoBehaviour
{
    float showLoadingTimer = 0f;
    public Action closeCallback;

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void FixedUpdate()
    {
        if (this.gameObject.activeInHierarchy)
        {
            // In FixedUpdate, Unity's Time.deltaTime returns the fixed timestep.
            showLoadingTimer += Time.deltaTime;
            if (showLoadingTimer > Common.LoadingWaitingTime)
            {
                if (null != closeCallback ) {
                    closeCallback();
                    // The callback is cleared before the panel is deactivated, so it cannot fire
                    // twice.
                    closeCallback = null;
                }
                this.gameObject.SetActive(false);
                showLoadingTimer = 0f;
            }
        }
    }

    void OnDisable()
    {
        // Any hide, including one from outside, resets the timer and drops a pending callback. The
        // next showing therefore starts from zero.
        showLoadingTimer = 0f;
        closeCallback = null;
    }
}
