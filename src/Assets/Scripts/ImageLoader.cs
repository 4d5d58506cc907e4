/*
 * Downloads images over HTTP and shows them on a UI image, stepping circularly through the list
 * held by FirebaseManager.Instance. A captured index discards downloads that finish after the
 * selection has moved on.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Object = System.Object;
using System.Collections.Generic;
using System.Collections;
using System;

public class ImageLoader : MonoBehaviour
{
    public RawImage myRawImage;

    public int currIdx = 0;

    public void GoLoadImage(string myURL)
    {
        StartCoroutine(LoadImage(myURL)) ;
    }

    private IEnumerator LoadImage(string myURL)
    {
        using UnityWebRequest request = UnityWebRequestTexture.GetTexture(myURL);
        // Index captured before sending; if ChangeImage moves currIdx during the wait, this older
        // response is dropped so it can't replace the newer image.
        int idx = currIdx;
        yield return request.SendWebRequest();
        if(request.result == UnityWebRequest.Result.Success && idx == currIdx)
        {          
            myRawImage.texture = ((DownloadHandlerTexture)request.downloadHandler).texture;                             
        }
    }

    public void ChangeImage(bool next)
    {
        if (FirebaseManager.Instance.imageList.imageList.Count == 0) return;
        if(next) currIdx++; else currIdx--;
        // Wraps around both ends: with 3 images, back from 0 gives -1 then 2, and forward from 2
        // gives 3 then 0.
        if (currIdx < 0) currIdx = FirebaseManager.Instance.imageList.imageList.Count - 1;
        if (currIdx > FirebaseManager.Instance.imageList.imageList.Count - 1) currIdx = 0;
        StartCoroutine(LoadImage(FirebaseManager.Instance.imageList.imageList[currIdx].url));
    }
}
