/*
 * Lays out text vertically, with one UI Text object per character cloned from a prefab and
 * parented under superTran. textStr is split into columns on the first character of splitStr. Each
 * column is placed further left of _origin, and its characters run downward from there.
 */
using UnityEngine;
using UnityEngine.UI;

public class TZ_UIText : MonoBehaviour {

    public Transform superTran;
    public string textStr;
    public int fontSize;
    public Color fontColor;
    public Vector2 _origin;
    public GameObject textPerfab;
    public float lineSpace; //行间
    public float wordSpace; //字间
    public string splitStr;

    public void createText()
    {
        if (textStr.Length <= 0)
        {
            print("text nill");
            return;
        }
        // Only the first character of splitStr is used as the separator, so splitStr must not be
        // empty.
        string[] textArray = this.textStr.Split(splitStr[0]);
        int index = 0;
        foreach (string str in textArray)
        {
            char[] words = str.ToCharArray();
            for (int i = 0; i < words.Length; i++)
            {
                GameObject wordObj = Instantiate(this.textPerfab);
                wordObj.transform.SetParent(superTran);
                wordObj.transform.localScale = Vector3.one;

                Text t = wordObj.GetComponent<Text>();
                t.color = this.fontColor;
                t.fontSize = this.fontSize;
                t.text = words[i]+"";

                // Each cell is square: fontSize plus 20%, truncated. A fontSize of 30 gives 36.
                float cellSize = fontSize + (int)(fontSize * 0.2f);

                RectTransform tran = wordObj.GetComponent<RectTransform>();
                // Example: column index 1 with lineSpace 10 and cellSize 36 puts x at _origin.x −
                // 46.
                tran.anchoredPosition3D = new Vector3(_origin.x - (lineSpace * index + cellSize * index) , _origin.y - (cellSize * i + wordSpace * i) , 0 );
                tran.sizeDelta = new Vector2(cellSize, cellSize);
                tran.anchorMax = new Vector2(0, 1);
                tran.anchorMin = new Vector2(0, 1);
                tran.pivot = new Vector2(0, 1);
            }
            index++;
        }
    }

}
