/*
 * Holds the notice list and classifies tab strings. Each read of SysNoticeInfos strips null
 * entries first.
 */
using UnityEngine;
using System.Collections.Generic;

public class SysNoticeModel
{
    private List<SysNoticeInfo> _SysNoticeInfos = new List<SysNoticeInfo>();
    public List<SysNoticeInfo> SysNoticeInfos
    {
        get
        {
            uGUIPlayTool.ListRemoveNull(_SysNoticeInfos);
            return _SysNoticeInfos;
        }
        set
        {
            _SysNoticeInfos = value;
        }
    }
    public SysNoticeTabType GetType(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            //空是默认的文本
            return SysNoticeTabType.Text;
        }
        else
        {
            // The "|" must be at index 1, so only a single leading character is parsed; "3|x"
            // gives type 3. int.Parse throws if that character is not a digit.
            if (str.IndexOf("|") == 1)
            {
                string[] strAarry = str.Split('|');
                int i = int.Parse(strAarry[0]);
                return (SysNoticeTabType)i;
            }
            else
            {
                return SysNoticeTabType.Text;
            }            
        }
    }
}
