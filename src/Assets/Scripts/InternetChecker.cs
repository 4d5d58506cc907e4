/*
 * Probes connectivity with a GET request raced against a timer, writing the outcome to a text
 * label. Whichever coroutine finishes first stops the other: the request stops the timer, and the
 * timer stops the request after timeOut seconds.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;

public class InternetChecker : MonoBehaviour
{

    public float timeOut;

    private Coroutine checkInet;
    private Coroutine timeoutCounter;

    public TextMeshProUGUI myText;

    private void Update()
    {
    }

    public void CheckInet()
    {
        // Cancels any check still running so repeated calls don't leave two requests and timers
        // writing to the same label.
        if(checkInet != null)
            StopCoroutine(checkInet);

        if(timeoutCounter != null) 
            StopCoroutine(timeoutCounter);

        myText.text = "Checking Internet...";
        checkInet = StartCoroutine(CheckInternetConnection());
    }

    IEnumerator CheckInternetConnection()
    {
        timeoutCounter = StartCoroutine(StartTimeOutCounter());
        using UnityWebRequest myWr = UnityWebRequest.Get("https://google.com"); 
        yield return myWr.SendWebRequest();

        if ( myWr.result == UnityWebRequest.Result.Success)
        {
            myText.text = "You Have Internet!";
            if(timeoutCounter != null) StopCoroutine(timeoutCounter);
        }
        else
        {
            myText.text = "You Don't Have Internet!";
            if (timeoutCounter != null) StopCoroutine(timeoutCounter);
        }
    }

    IEnumerator StartTimeOutCounter()
    {
        // The message is written only if the request hasn't finished within timeOut seconds. A
        // failed request reports the same message.
        yield return new WaitForSeconds(timeOut);
        myText.text = "You Don't Have Internet!";
        if (checkInet != null) StopCoroutine(checkInet);
    }
}
