/*
 * Shows a player's head picture on a UI Image or a Material, reusing a locally cached PNG when
 * possible and downloading it otherwise. LoadHead treats the cached file as valid only when it
 * exists and the URL stored in PlayerPrefs under "head+" plus the player id matches the requested
 * URL. When a download is needed, one coroutine polls the shared HeadDownloadInfo until isDone is
 * true and then loads the file from disk. LoadLocal reads the PNG, applies it, and records the URL
 * only for new heads, so a failed load leaves the old URL and the next call downloads again.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using UnityEngine.UI;

public class HeadPicManager : MonoBehaviour {

	public static HeadPicManager getInstance() {
		HeadPicManager headPicManager = Singleton.getInstance ("HeadPicManager") as HeadPicManager;
		return headPicManager;
	}
	/// <summary>
	/// Each call builds a fresh HeadDownloadInfo with only the Image set, so LoadLocal assigns a
	/// sprite rather than a texture.
	/// </summary>
	public void ShowHeadPic(Image image, string headUrl, string playerId) {
		HeadDownloadInfo headInfo = new HeadDownloadInfo();
		headInfo.headImage = image;
		headInfo.headMat = null;
		headInfo.url = headUrl;
		headInfo.playerId = playerId;
		headInfo.isDone = false;
		LoadHead (headInfo);
	}
	
	public void ShowHeadPic(Material headMat, string headUrl, string playerId) {
		HeadDownloadInfo headInfo = new HeadDownloadInfo();
		headInfo.headMat = headMat;
		headInfo.headImage = null;
		headInfo.url = headUrl;
		headInfo.playerId = playerId;
		headInfo.isDone = false;
		LoadHead (headInfo);
	}
	
	void LoadHead(HeadDownloadInfo headInfo) {
		// An empty or differing stored URL forces a download even when the file exists.
		string url = PlayerPrefs.GetString ("head+" + headInfo.playerId);
		if (!File.Exists (GlobalConstant.HEAD_PIC_FOLDER + headInfo.playerId + ".png") || 
		    url != headInfo.url) {
			headInfo.isNewHead = true;
			HttpClient.getInstance().DownloadHeadPic(headInfo);
			StartCoroutine (FinishDownloadHeadCoroutine (headInfo));
		} else {
			headInfo.isNewHead = false;
			StartCoroutine (LoadLocal (headInfo));
		}
	}
	
	/// <summary>
	/// Checks isDone every 0.01 seconds; nothing in this class sets it before the wait, so the loop
	/// ends only when the holder of the same object passed to DownloadHeadPic sets it.
	/// </summary>
	IEnumerator FinishDownloadHeadCoroutine(HeadDownloadInfo headInfo) {
		while (!headInfo.isDone) {
			yield return new WaitForSeconds(0.01f);
		}
		StartCoroutine (LoadLocal (headInfo));
	}
	
    // 根据图片路径加载图片
    IEnumerator LoadLocal(HeadDownloadInfo headInfo) {
        string pathHead = "file://";
        string path = pathHead + GlobalConstant.HEAD_PIC_FOLDER + headInfo.playerId + ".png";

        WWW wwwDate = new WWW(path);

		yield return wwwDate;

        // Only the error path sets isDone; a successful load leaves it unchanged.
        if (wwwDate.error != null) { // 下载出错
            headInfo.isDone = true;
        }
        else if (wwwDate.isDone) { // 下载完成
			// The sprite covers the whole texture with a centred pivot; the material path uses the
			// texture directly.
			Sprite sp = Sprite.Create(wwwDate.texture, new Rect(0, 0, wwwDate.texture.width, wwwDate.texture.height), new Vector2(0.5f, 0.5f));
			if (headInfo.headImage != null) {
				headInfo.headImage.sprite = sp;
			}
			else if (headInfo.headMat != null) {
				headInfo.headMat.SetTexture("_MainTex", wwwDate.texture);
			}
			if (headInfo.isNewHead) {
				PlayerPrefs.SetString ("head+" + headInfo.playerId, headInfo.url);
				PlayerPrefs.Save();
			}
        }
    }
	
}

public class HeadDownloadInfo {
	public Image headImage;
	public Material headMat;
	public string url;
	public string playerId;
	public bool isDone;
	public bool isNewHead;
}
