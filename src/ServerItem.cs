/*
 * Server entries for a login server list: ServerInfo is filled from a ByteMessage, and ServerItem
 * shows one entry and forwards clicks to LoginScene. ServerItem.Init stores the info and toggles
 * the open, closed, new and default badges. The button either selects that server or, on the item
 * flagged as the current server, opens the server list.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// 服务器对象类
/// </summary>
public class ServerInfo
{
    public int serverId;
    public string serverName;
    public string serverUrl;
    public bool isNew;
    public bool isDefault;
    public bool isOpen;

    public ServerInfo() { }

    /// <summary>
    /// Fields are read in a fixed order (an int, two strings, three bytes), which must match the
    /// writer; a flag is true only when its byte equals 1, so 0 or 2 both read as false.
    /// </summary>
    public void InitWithBm(ByteMessage bm)
    {
        serverId = bm.readInt();
        serverName = bm.readString();
        serverUrl = bm.readString();
        isNew = bm.readByte() == 1 ? true : false;
        isDefault = bm.readByte() == 1 ? true : false;
        isOpen = bm.readByte() == 1 ? true : false;
    }
}

/// <summary>
/// 服务器对象
/// </summary>
public class ServerItem : MonoBehaviour, IItems<ServerInfo>
{
    //所有组件
    //--------------------------------------
    [SerializeField]
    public Text txtServerName;
    [SerializeField]
    public Image imgIsOpen;
    [SerializeField]
    public Image imgIsClose;
    [SerializeField]
    public Image imgIsNew;
    [SerializeField]
    public Text txtDefault;

    [SerializeField]
    public Button btnServer;
    //--------------------------------------

    public bool isCurServer = false;

    //server info
    ServerInfo _serverInfo;

    void Start()
    {
        ExtensionFunction.AddEvent(btnServer,OnBtnServerClick);
    }

    /// <summary>
    /// 选择服务器
    /// </summary>
    public void OnBtnServerClick()
    {
        // isCurServer marks the item showing the account's current server; clicking it opens the
        // list instead of choosing.
        if (isCurServer)
        {
            LoginScene.getInstance().ShowServerList();
        }
        else
        {
            LoginScene.getInstance().ChooseServer(_serverInfo);
        }
    }

    /// <summary>
    /// 初始化服务器对象
    /// </summary>
    /// <param name="info"></param>
    /// <param name="index"></param>
    /// <param name="objs"></param>
    public void Init(ServerInfo info, int index, object[] objs)
    {
        // index and objs are not used; the open and closed images are always set opposite to each
        // other, and txtDefault is optional.
        _serverInfo = info;

        txtServerName.text = info.serverName;
        if (info.isOpen)
        {
            imgIsOpen.gameObject.SetActive(true);
            imgIsClose.gameObject.SetActive(false);
        }
        else
        {
            imgIsOpen.gameObject.SetActive(false);
            imgIsClose.gameObject.SetActive(true);
        }

        if (info.isNew)
        {
            imgIsNew.gameObject.SetActive(true);
        }
        else
        {
            imgIsNew.gameObject.SetActive(false);
        }

        if (txtDefault != null)
        {
            if (info.isDefault)
            {
                txtDefault.gameObject.SetActive(true);
            }
            else
            {
                txtDefault.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 显示账号显示的服务器
    /// </summary>
    /// <param name="serverInfo"></param>
    public void ShowCurServer(ServerInfo serverInfo)
    {
        // Reuses Init without list data, then hides the new badge even when the server is new.
        Init(serverInfo, 0, null);
        imgIsNew.gameObject.SetActive(false);
    }
}
