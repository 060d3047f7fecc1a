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
        // Only iOS reads the file, blocking until WWW finishes. Every other platform returns an
        // empty string.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            WWW www = new WWW(path);
            while(!www.isDone){
                
            }
            result = www.text;

        }
        else
        {
            print("android工艺文件解析错误");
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
