/*
 * Drives the fading and sliding of UI text blocks, which are found by fixed child indexes under
 * this object's first child. SetTextsOriginalState runs from Start and has to come first, because
 * most public methods read the arrays and rest positions it fills. The fade methods join
 * CanvasGroup alpha tweens into a DOTween sequence so that each group of texts fades together.
 * OnCamMove slides the page2 and page3 texts sideways by multiples of Screen.width as the camera x
 * moves through three adjoining 8-unit ranges.
 */
using UnityEngine;
using DG.Tweening;

public class SMTextEffectManage : MonoBehaviour {



    private Transform          Text;
    private GameObject[]       page2text;
    private Vector2[]          page2textOriPos;
    private RectTransform      page3text;
    private Vector2            page3textOriPos;
    private GameObject[]       page9text; 
    private GameObject[]       page11text;


    /// <summary>
    /// Each range is an inclusive camera-x span, with x as its start and y as its end. Only
    /// OnCamMove reads them.
    /// </summary>
    private Vector2            effectArea0;
    private Vector2            effectArea1;
    private Vector2            effectArea2;


	void Start () {

        SetTextsOriginalState();
        effectArea0 = new Vector2(8, 16);
        effectArea1 = new Vector2(16, 24);
        effectArea2 = new Vector2(24, 32);
	}


    /// <summary>
    /// Sets the alpha of the page2text, page9text and page11text groups to 0. It also records the
    /// anchored positions of the page2 and page3 texts as rest positions, which OnCamMove offsets
    /// from.
    /// </summary>
    private void SetTextsOriginalState()
    {

        Text = transform.GetChild(0);

        page2text = new GameObject[4];
        page2textOriPos = new Vector2[4];

        // Children 2 to 5 of Text must each carry a CanvasGroup and a RectTransform, or the
        // GetComponent accesses below throw.
        page2text[0] = Text.GetChild(2).gameObject;
        page2text[1] = Text.GetChild(3).gameObject;
        page2text[2] = Text.GetChild(4).gameObject;
        page2text[3] = Text.GetChild(5).gameObject;

        for (int i = 0; i < page2text.Length; i++)
        {
            page2text[i].GetComponent<CanvasGroup>().alpha = 0;
            page2textOriPos[i] = page2text[i].GetComponent<RectTransform>().anchoredPosition;
        }

        // Only this text's rest position is stored; its alpha is left as it is.
        page3text = Text.GetChild(6).GetComponent<RectTransform>();
        page3textOriPos = page3text.anchoredPosition;

        page9text = new GameObject[6];

        // Children 11 to 16: the first three fade together through JinboNameShow and
        // JinboNameHide, the last three one at a time through JinboDesShow and JinboDesHide.
        page9text[0] = Text.GetChild(11).gameObject;
        page9text[1] = Text.GetChild(12).gameObject;
        page9text[2] = Text.GetChild(13).gameObject;
        page9text[3] = Text.GetChild(14).gameObject;
        page9text[4] = Text.GetChild(15).gameObject;
        page9text[5] = Text.GetChild(16).gameObject;

        for (int i = 0; i < page9text.Length; i++)
        {
            page9text[i].GetComponent<CanvasGroup>().alpha = 0;
        }


        page11text = new GameObject[3];
        page11text[0] = Text.GetChild(18).gameObject;
        page11text[1] = Text.GetChild(19).gameObject;
        page11text[2] = Text.GetChild(20).gameObject;

        for (int i = 0; i < page11text.Length; i++)
        {

            page11text[i].GetComponent<CanvasGroup>().alpha = 0;
        }
    }


    public void StartTextEffect()
    {
        // Fades the whole Text container in over 3.5 seconds. CanvasGroup alphas multiply, so
        // groups left at alpha 0 stay invisible.
        Text.GetComponent<CanvasGroup>().DOFade(1, 3.5f);
    }



    public void DisassembleShow()
    {
        // Joining onto an empty sequence places every fade at time 0, so all four texts fade in
        // together over 0.8 seconds.
        Sequence s = DOTween.Sequence();

        for (int i = 0; i < page2text.Length; i++)
        {
            s.Join(page2text[i].GetComponent<CanvasGroup>().DOFade(1, 0.8f));
        }
    }


    public void DisassembleHide()
    {
        Sequence s = DOTween.Sequence();

        for (int i = 0; i < page2text.Length; i++)
        {
            s.Join(page2text[i].GetComponent<CanvasGroup>().DOFade(0, 0.5f));
        }
    }


    public void ColorSMShow()
    {
        Sequence s = DOTween.Sequence();
        for (int i = 0; i < page11text.Length; i++)
        {
            s.Join(page11text[i].GetComponent<CanvasGroup>().DOFade(1, 0.5f));
        }
    }


    public void ColorSMClose()
    {
        Sequence s = DOTween.Sequence();
        for (int i = 0; i < page11text.Length; i++)
        {
            s.Join(page11text[i].GetComponent<CanvasGroup>().DOFade(0, 0.5f));
        }
    }


    public void JinboDesShow(string name)
    {
        // Only the three listed names have an effect. Any other string, including null, matches no
        // case and does nothing.
        switch (name)
        {
            case "dachi":
                page9text[3].GetComponent<CanvasGroup>().DOFade(1,0.5f);
                break;
            case "fochi":
                page9text[4].GetComponent<CanvasGroup>().DOFade(1, 0.5f);
                break;
            case "tianchi":
                page9text[5].GetComponent<CanvasGroup>().DOFade(1, 0.5f);
                break;
        }   
    }


    public void JinboDesHide(string name)
    {
        switch (name)
        {
            case "dachi":
                page9text[3].GetComponent<CanvasGroup>().DOFade(0, 0.5f);
                break;
            case "fochi":
                page9text[4].GetComponent<CanvasGroup>().DOFade(0, 0.5f);
                break;
            case "tianchi":
                page9text[5].GetComponent<CanvasGroup>().DOFade(0, 0.5f);
                break;
        }
    }


    public void JinboNameShow()
    {
        Sequence s = DOTween.Sequence();
        // Uses only indexes 0 to 2; indexes 3 to 5 are handled by name in JinboDesShow.
        for (int i = 0; i < 3; i++)
        {
            s.Join(page9text[i].GetComponent<CanvasGroup>().DOFade(1, 0.5f));
        }
    }


    public void JinboNameHide()
    {
        Sequence s = DOTween.Sequence();
        for (int i = 0; i < 3; i++)
        {
            s.Join(page9text[i].GetComponent<CanvasGroup>().DOFade(0, 0.5f));
        }
    }



    /// <summary>
    /// Takes the camera x. Outside 8 to 32 nothing moves, and the texts keep the last positions
    /// set. At the shared endpoints 16 and 24, both adjoining blocks run but give the same
    /// positions.
    /// </summary>
    public void OnCamMove(float camX)
    {
        if (camX >= effectArea0.x && camX <= effectArea0.y)
        {
            // xMove falls from 1 to 0 across 8 to 16. At camX 12 it is 1 - 4/8 = 0.5, so the first
            // text sits 0.6 × Screen.width right of its rest x. The four texts slide in from the
            // right at four different speeds.
            float xMove = 1 - ((camX - effectArea0.x) / (effectArea0.y - effectArea0.x));

            page2text[0].GetComponent<RectTransform>().anchoredPosition = new Vector2(page2textOriPos[0].x + Screen.width * xMove * 1.2f, page2textOriPos[0].y);
            page2text[1].GetComponent<RectTransform>().anchoredPosition = new Vector2(page2textOriPos[1].x + Screen.width * xMove * 0.9f, page2textOriPos[1].y);
            page2text[2].GetComponent<RectTransform>().anchoredPosition = new Vector2(page2textOriPos[2].x + Screen.width * xMove * 0.6f, page2textOriPos[2].y);
            page2text[3].GetComponent<RectTransform>().anchoredPosition = new Vector2(page2textOriPos[3].x + Screen.width * xMove * 0.4f, page2textOriPos[3].y); 
        }

        if (camX >= effectArea1.x && camX <= effectArea1.y)
        {
            // Here xMove rises from 0 to 1, so the page2 texts leave toward the left. Meanwhile
            // page3text enters from 0.4 × Screen.width to the right and reaches its rest x at camX
            // 24.
            float xMove = (camX - effectArea1.x) / (effectArea1.y - effectArea1.x);

            page2text[0].GetComponent<RectTransform>().anchoredPosition = new Vector2(page2textOriPos[0].x - Screen.width * xMove * 1.2f, page2textOriPos[0].y);
            page2text[1].GetComponent<RectTransform>().anchoredPosition = new Vector2(page2textOriPos[1].x - Screen.width * xMove * 0.9f, page2textOriPos[1].y);
            page2text[2].GetComponent<RectTransform>().anchoredPosition = new Vector2(page2textOriPos[2].x - Screen.width * xMove * 0.6f, page2textOriPos[2].y);
            page2text[3].GetComponent<RectTransform>().anchoredPosition = new Vector2(page2textOriPos[3].x - Screen.width * xMove * 0.4f, page2textOriPos[3].y);
            page3text.anchoredPosition = new Vector2(page3textOriPos.x + Screen.width * (1 - xMove) * 0.4f, page3textOriPos.y);
        }

        if (camX >= effectArea2.x && camX <= effectArea2.y)
        {
            // page3text then leaves toward the left and is 0.4 × Screen.width off its rest x at
            // camX 32.
            float xMove = (camX - effectArea2.x) / (effectArea2.y - effectArea2.x);
            page3text.anchoredPosition = new Vector2(page3textOriPos.x - Screen.width * xMove * 0.4f, page3textOriPos.y);
        }

    }


    public void OnCamCome(int page)
    {
    }


    public void OnCamCone(int page)
    {
    }
}
