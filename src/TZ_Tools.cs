using System;
using UnityEngine;

public class TZ_Tools:MonoBehaviour{

    /// 在应用初期，加载到内存
    /// <summary>
    /// 读streamingAsset下面的档案 name= hello.txt
    /// </summary>
    public static String ReadFile(String name)
    {
        string path = string.Empty;
        string result = string.Empty;
        path = System.IO.Path.Combine(Application.streamingAssetsPath, name);
        // iOS and Android read the file through WWW (Android keeps it inside the package), blocking
        // until it finishes; the other platforms read it from disk.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            WWW www = new WWW(path);
            while(!www.isDone){
                
            }
            result = www.text;
            www.Dispose();

        }
        else
        {
            result = System.IO.File.ReadAllText(path);
        }
        if( result.Length > 0 )
        {
            return result;
        }
        return string.Empty;
    }

    /// <summary>
    /// 将十六进制颜色字符串转成color
    /// </summary>
    public static Color HexColorToColor(string str)
    {
        Color color = new Color();
        // The boolean result is ignored. str must not include the leading '#'.
        ColorUtility.TryParseHtmlString("#"+str, out color);//将color转为Color
        return color;
    }
}
