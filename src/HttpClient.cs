/*
 * Sends requests to the game server through Unity's WWW and hands the replies to the notification
 * system; it also runs a few file downloads. SetServerUrl must run first, since it builds both the
 * form URL and the stream URL. Each post starts a coroutine that polls until the request is done,
 * fails or runs past GlobalConstant.SERVER_TIMEOUT, then calls a callback, by default
 * defaultCallback. defaultCallback reports errors or splits the reply into length-prefixed frames
 * and posts each one under the name CmdMessage gives its actId. The download methods poll without
 * a timeout and report through their own callbacks or by writing files.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class HttpClient : MonoBehaviour
{
	public delegate void onResultDelegate(WWW www);

	/// <summary>
	/// The prefix value here counts only the body, unlike BpUdpClient's.
	/// </summary>
	private int PACK_HEAD_LENTH = 4;

	private string _streamUrl;

	private string _url;

	public string HttpUrl
	{
		get
		{
			return _url;
		}
	}

	public static HttpClient getInstance()
	{
		return Singleton.getInstance("HttpClient") as HttpClient;
	}

	public void SetServerUrl(string s)
	{
		_url = s + "/demo.do";
		_streamUrl = s + "/level.lt";
	}

	private IEnumerator _postRoutine(WWWForm form, onResultDelegate cb, bool isHeart)
	{
		WWW www = new WWW(_url, form);
		float t = 0f;
		// t sums Time.deltaTime, so the timeout counts scaled game time. On timeout the callback
		// still runs with an unfinished www, which defaultCallback reports as a timeout.
		while (!www.isDone && www.error == null && t < GlobalConstant.SERVER_TIMEOUT)
		{
			t += Time.deltaTime;
			yield return 0;
		}
		// Heartbeat posts skip the callback, so their replies and errors are never processed.
		if (cb != null && !isHeart)
		{
			cb(www);
		}
		www.Dispose();
	}

	private IEnumerator _postRoutine(ByteMessage bm, short protoId, onResultDelegate cb, bool isHeart)
	{
		WWW www = new WWW(_streamUrl, bm.getData());
		float t = 0f;
		while (!www.isDone && www.error == null && t < GlobalConstant.SERVER_TIMEOUT)
		{
			t += Time.deltaTime;
			yield return 0;
		}
		if (cb != null && !isHeart)
		{
			cb(www);
		}
		www.Dispose();
	}

	public void post(Hashtable args)
	{
		post(args, defaultCallback);
	}

	public void post(Hashtable args, short protoId, object para = null)
	{
		// Registers protoId and para with ProtoMsgCheckState and shows DynamicWin's first layer
		// before the post starts.
		ProtoMsgCheckState.Push(protoId, para);
		GameManager.DynamicWin.DisplayFirstLayer(true);
		post(args, defaultCallback);
	}

	public void post(Hashtable args, onResultDelegate cb)
	{
		WWWForm form = new WWWForm();
		bool isHeart = false;
		if (args != null)
		{
			foreach (DictionaryEntry arg in args)
			{
				string key = (string)arg.Key;
				string value = arg.Value.ToString();
				form.AddField(key, value);
				// A post counts as a heartbeat when its actId field equals the text of
				// CmdConstant.HeartHttp.
				if (key == "actId" && value == CmdConstant.HeartHttp.ToString())
				{
					isHeart = true;
				}
			}
			// Added only when args is not null; a null table posts a form with no fields.
			form.AddField("timeOffset", JalraVio.Utilities.GetUtcOffsetHour().ToString());
		}
		StartCoroutine(_postRoutine(form, cb, isHeart));
		// Recorded when the request starts, not when it completes.
		GameManager.getInstance().lastHttpTime = Time.time;
	}

	public void post(ByteMessage bm, short protoId, object para = null)
	{
		ProtoMsgCheckState.Push(protoId, para);
		GameManager.DynamicWin.DisplayFirstLayer(true);
		// Raw bytes go to the stream URL instead of the form URL.
		StartCoroutine(_postRoutine(bm, protoId, defaultCallback, false));
		GameManager.getInstance().lastHttpTime = Time.time;
	}

	public void get(Hashtable args)
	{
		get(args, defaultCallback);
	}

	public void get(Hashtable args, onResultDelegate cb)
	{
		// Keys and values are appended as text unchanged, each pair followed by '&': {a=1} gives
		// _url?a=1&.
		StringBuilder stringBuilder = new StringBuilder(_url + "?");
		if (args != null)
		{
			foreach (DictionaryEntry arg in args)
			{
				stringBuilder.Append(arg.Key + "=" + arg.Value + "&");
			}
		}
		StartCoroutine(getRoutineLua(stringBuilder.ToString(), cb));
	}

	private IEnumerator getRoutineLua(string url, onResultDelegate cb)
	{
		WWW www = new WWW(url);
		// Waits on the request itself, with no timeout.
		yield return www;
		if (cb != null)
		{
			cb(www);
		}
		www.Dispose();
	}

	public void defaultCallback(WWW www)
	{
		if (www.error != null)
		{
			// During player creation the error dialog carries GameManager.ReconnectServer;
			// elsewhere it carries GameManager.QuitApp and CurrEvent is re-enabled. A 500 response
			// shows tip_timeout_error2 with no action.
			if (GameManager.CurrState == GameStateType.Create_Player)
			{
				if (www.error.IndexOf("500 Internal Server Error") != -1)
				{
					MessageServerError serverError = MessageArgsFactory.CreateSrvErrorArg("tip_timeout_error2", null);
					GameManager.DynamicWin.ShowServerModule(serverError);
				}
				else
				{
					string msg = ConfigDataModel.getInstance().GetBpWordById("tip_timeout_error0") + "\n" + www.error;
					MessageServerError serverError = MessageArgsFactory.CreateSrvErrorArg(msg, GameManager.ReconnectServer);
					GameManager.DynamicWin.ShowServerModule(serverError);
				}
			}
			else if (www.error.IndexOf("500 Internal Server Error") != -1)
			{
				MessageServerError serverError = MessageArgsFactory.CreateSrvErrorArg("tip_timeout_error2", null);
				GameManager.DynamicWin.ShowServerModule(serverError);
				GameManager.CurrEvent.enabled = true;
			}
			else
			{
				string msg = ConfigDataModel.getInstance().GetBpWordById("tip_timeout_error0") + "\n" + www.error;
				MessageServerError serverError = MessageArgsFactory.CreateSrvErrorArg(msg, GameManager.QuitApp);
				GameManager.DynamicWin.ShowServerModule(serverError);
				GameManager.CurrEvent.enabled = true;
			}
			return;
		}
		// Reached after the poll ran past SERVER_TIMEOUT.
		if (!www.isDone)
		{
			if (GameManager.CurrState == GameStateType.Create_Player)
			{
				MessageServerError serverError = MessageArgsFactory.CreateSrvErrorArg("tip_timeout_error1", GameManager.ReconnectServer);
				GameManager.DynamicWin.ShowServerModule(serverError);
			}
			else
			{
				MessageServerError serverError = MessageArgsFactory.CreateSrvErrorArg("tip_timeout_error1", GameManager.QuitApp);
				GameManager.DynamicWin.ShowServerModule(serverError);
				GameManager.CurrEvent.enabled = true;
			}
			return;
		}
		byte[] bytes = www.bytes;
		int offset = 0;
		while (offset < bytes.Length)
		{
			if (bytes.Length - offset < PACK_HEAD_LENTH)
			{
				break;
			}
			byte[] head = new byte[PACK_HEAD_LENTH];
			Array.Copy(bytes, offset, head, 0, PACK_HEAD_LENTH);
			int bodyLength = BitConverter.ToInt32(head, 0);
			int sourceIndex = offset + PACK_HEAD_LENTH;
			// A body under 2 bytes cannot hold the actId, and one longer than what remains is
			// truncated; either case ends parsing and drops the rest. Example: a 10-byte reply
			// with prefix 6 gives one frame (2-byte actId plus 4 bytes), and offset moves to 10,
			// ending the loop.
			if (bodyLength < 2 || bodyLength > bytes.Length - sourceIndex)
			{
				break;
			}
			byte[] body = new byte[bodyLength];
			Array.Copy(bytes, sourceIndex, body, 0, bodyLength);
			ByteMessage byteMessage = new ByteMessage(body);
			byteMessage.actId = byteMessage.readShort();
			short actId = byteMessage.actId;
			Hashtable hashtable = new Hashtable();
			hashtable["data"] = byteMessage;
			string cmd = CmdMessage.getCmd(actId);
			try
			{
				// Frames whose actId has no name in CMD_TABLE are dropped.
				if (cmd != null)
				{
					NotificationDelegateCenter.getInstance().PostNotification(actId, cmd, new Notification(this, cmd, hashtable));
				}
			}
			catch (Exception ex)
			{
				// A failing handler is reported with the frame body, and parsing continues with
				// the next frame.
				Message_Game.SendGameException("error cmdId=" + actId + " message=" + cmd + " e=" + ex, body);
			}
			offset += bodyLength + PACK_HEAD_LENTH;
		}
	}

	public void DownloadXml(string downloadUrl, LoginScene.onUpdateInfo cb)
	{
		StartCoroutine(DoDownloadXml(downloadUrl, cb));
	}

	private IEnumerator DoDownloadXml(string downloadUrl, LoginScene.onUpdateInfo cb)
	{
		WWW w = new WWW(downloadUrl);
		// Polls every 0.01 s with no timeout.
		while (!w.isDone && w.error == null)
		{
			yield return new WaitForSeconds(0.01f);
		}
		if (w.error != null)
		{
			Debug.Log(w.error);
			if (GameManager.CurrState == GameStateType.Create_Player)
			{
				MessageServerError errorArg3 = MessageArgsFactory.CreateSrvErrorArg("tip_timeout_error0", GameManager.ReconnectServer);
				GameManager.DynamicWin.ShowServerModule(errorArg3);
			}
			else
			{
				MessageServerError errorArg3 = MessageArgsFactory.CreateSrvErrorArg("tip_timeout_error0", GameManager.QuitApp);
				GameManager.DynamicWin.ShowServerModule(errorArg3);
				GameManager.CurrEvent.enabled = true;
			}
		}
		else if (w.isDone)
		{
			byte[] info = w.bytes;
			cb(w.text);
		}
	}

	public void Download(PatchPieceInfo pp, LoginScene.onPatchPieceDL cb)
	{
		StartCoroutine(DoDownload(pp, cb));
	}

	private IEnumerator DoDownload(PatchPieceInfo pp, LoginScene.onPatchPieceDL cb)
	{
		int speed = 0;
		WWW w = new WWW(pp.patchPieceUrl + "?" + GameManager.patchRandom);
		float lastProgress = 0f;
		while (!w.isDone && w.error == null)
		{
			// Speed is the progress gained since the last tick times fileSize over 1024: a step
			// from 0.1 to 0.2 on a fileSize of 2048000 gives 200. Ticks are one second apart, and
			// the callback gets every value.
			speed = (int)Mathf.Ceil((w.progress - lastProgress) * (float)pp.fileSize / 1024f);
			lastProgress = w.progress;
			cb(w.progress, speed, pp);
			yield return new WaitForSeconds(1f);
		}
		if (w.error != null)
		{
			Debug.Log(w.error);
			if (GameManager.CurrState == GameStateType.Create_Player)
			{
				MessageServerError errorArg3 = MessageArgsFactory.CreateSrvErrorArg("tip_timeout_error0", GameManager.ReconnectServer);
				GameManager.DynamicWin.ShowServerModule(errorArg3);
			}
			else
			{
				MessageServerError errorArg3 = MessageArgsFactory.CreateSrvErrorArg("tip_timeout_error0", GameManager.QuitApp);
				GameManager.DynamicWin.ShowServerModule(errorArg3);
				GameManager.CurrEvent.enabled = true;
			}
		}
		else if (w.isDone)
		{
			byte[] info = w.bytes;
			// An empty body is reported as progress -1 instead of being written.
			if (info.Length == 0)
			{
				cb(-1f, speed, pp);
			}
			else
			{
				BpUtil.WriteFile(GlobalConstant.PATCH_FILE_FOLDER, pp.fileName, info);
				cb(w.progress, speed, pp);
			}
		}
		else
		{
			Debug.Log(w.error);
			cb(-1f, speed, pp);
		}
	}

	public void DownloadHeadPic(HeadDownloadInfo headInfo)
	{
		StartCoroutine(DoDownloadHeadPic(headInfo));
	}

	private IEnumerator DoDownloadHeadPic(HeadDownloadInfo headInfo)
	{
		WWW w = new WWW(headInfo.url);
		while (!w.isDone && w.error == null)
		{
			yield return new WaitForSeconds(0.01f);
		}
		if (w.error != null)
		{
			Debug.Log(w.error);
			// isDone is set on error too, so it marks completion, not success; the picture is
			// written only on success, as <playerId>.png.
			headInfo.isDone = true;
		}
		else if (w.isDone)
		{
			byte[] picBytes = w.bytes;
			BpUtil.WriteFile(GlobalConstant.HEAD_PIC_FOLDER, headInfo.playerId + ".png", picBytes);
			headInfo.isDone = true;
		}
	}
}
