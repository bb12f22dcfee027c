/*
 * The constructor passes its argument to OpenWebbroser. ReadOrder returns the first line of
 * QQGame/temporder.data under the streaming assets path, or an empty string when that file is
 * absent.
 */
using UnityEngine;
using System.IO;
using System.Text;

public class OpenProcess{
  
    public OpenProcess(string param)
    {
        OpenWebbroser(param);
    }
    void OpenWebbroser(string param)
    {
    }
    public string ReadOrder()
    {
        string path = Application.streamingAssetsPath + "/QQGame/temporder.data";
        if (File.Exists(path))
        {
            StreamReader sr =new StreamReader(path,Encoding.Default);
            string temp = sr.ReadLine();
            sr.Close();
            return temp;
        }
        return string.Empty;
    }
    
}
