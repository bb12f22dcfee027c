/*
 * Puts a remote image into an Image, checking ResourceManager's in-memory cache first, then a copy
 * on disk, then the network, and writes downloaded bytes back to disk. Each component runs one
 * download coroutine at a time, restarting it for a newer request. If the object is inactive, the
 * request is stored and replayed by OnEnable.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;
using System.IO;

public class WWWDownloadImg : MonoBehaviour
{
    public Sprite defultImg;
    private Coroutine downCoroutine;
    private string tmpUrl;
    void OnEnable()
    {
        // Replays a request deferred while the object was inactive.
        if (OnEnableDownload)
        {
            DownloadPicture(_url, _folderPath, _img, doneAction);
        }
    }
    private bool OnEnableDownload;
    private string _url;
    private string _folderPath;
    private Image _img;
    private UnityAction doneAction;
    public void OnEnableDownloadTrigger(string url, string folderPath, Image img = null, UnityAction doneAct = null)
    {
        OnEnableDownload = true;
        _url = url;
        _folderPath = folderPath;
        _img = img;
        doneAction = doneAct;
    }
    public void DownloadFlag(string nationCode)
    {
        DownloadPicture(string.Format(GlobalConstant.IMG_URL_9S, nationCode), GlobalConstant.FLAGS_FOLDER);
    }
    public void DownloadPicture(string url, string folderPath, Image img = null, UnityAction doneAct = null)
    {
        if (!img)
        {
            img = GetComponent<Image>();
        }
        // The default sprite shows only when the URL differs from the last one that finished
        // loading, so reloading the same URL keeps the current picture.
        if (!string.Equals(tmpUrl,url) && defultImg)
        {
            img.sprite = defultImg;
        }
        
        if (gameObject.activeInHierarchy)
        {
            //keep one coroutine only
            if (downCoroutine != null)
            {
                StopCoroutine(downCoroutine);
            }
            downCoroutine = StartCoroutine(DoDownloadPicture(url, folderPath, img, doneAct));
        }
        else
        {
            OnEnableDownloadTrigger(url, folderPath, img, doneAct);
        }
    }

    IEnumerator DoDownloadPicture(string originURL, string folderPath, Image img, UnityAction doneAct)
    {
        if (string.IsNullOrEmpty(originURL))
        {
            yield break;
        }
        // The file name is the last path segment, so "a/b/flag.png" is stored as folderPath +
        // "flag.png"; folderPath must end with a separator.
        string[] tmp = originURL.Split('/');
        string url = originURL;
        string picName = string.Empty;
        if (tmp.Length > 0)
        {
            picName = tmp[tmp.Length - 1];
        }
        else
        {
            picName = url;
        }
        string localPath = folderPath + picName;
        Sprite cacheSpr = ResourceManager.GetDownloadImg(originURL);
      
        if (cacheSpr)
        {
            img.sprite = cacheSpr;
            doneAct.DoAction();
        }
        else
        {
            if (File.Exists(localPath))
            {
                string pathHead = "file://";
                url = pathHead + localPath; //1:show local url img
            }
            WWW w = new WWW(url);
            // Polls every 0.01 s until the request finishes or reports an error.
            while (!w.isDone && w.error == null)
            {
                yield return new WaitForSeconds(0.01f);
            }
            if (w.error == null)
            {
                if (w.isDone)
                {
                    BpUtil.WriteFile(folderPath, picName, w.bytes);
                    Sprite sp = w.GetSprite();
                    if (img)
                    {
                        // The cache is checked again after the wait, since another download of the
                        // same URL may have filled it; the first cached sprite is used.
                        Sprite cacheSpr2 = ResourceManager.GetDownloadImg(originURL);
                        if (cacheSpr2)
                        {
                            img.sprite = cacheSpr2;
                        }
                        else
                        {
                            img.sprite = sp;
                            ResourceManager.AddToDownloadImgCache(originURL, sp);
                        }
                        // Recorded only when an Image received the sprite.
                        tmpUrl = originURL;
                    }
                    doneAct.DoAction();
                }
            }
            else
            {
                Debug.Log(w.error + " URL:" + url);
            }
        }
        // Clears the deferred flag so OnEnable will not replay a finished request.
        OnEnableDownload = false;
    }
}
