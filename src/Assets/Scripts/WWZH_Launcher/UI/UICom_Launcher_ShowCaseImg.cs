/*
 * One carousel banner that downloads its picture from a URL into its Image, opens its link when
 * clicked, and pauses its owning carousel while the pointer is over it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UICom_Launcher_ShowCaseImg : UIBase, IPointerEnterHandler, IPointerExitHandler
{
    public Image m_kImage;

    protected UICom_Launcher_ShowCase m_kShowCase;
    protected string m_kUrl;
    protected string m_kLink;

    //UIBase
    public override void Show()
    {
        UT_Helper.SetActive(gameObject, true);
    }

    public override void Hide()
    {
        UT_Helper.SetActive(gameObject, false);
    }

    /// <summary>
    /// Any earlier download is stopped first, so re-initialising cannot let an older image
    /// overwrite a newer one.
    /// </summary>
    public void Init(UICom_Launcher_ShowCase kShowCase, string kUrl, string kLink)
    {
        //初始化输入是否有效
        m_kShowCase = kShowCase;
        m_kUrl = kUrl;
        m_kLink = kLink;

        //先停止协程
        StopAllCoroutines();
        //启动协程
        StartCoroutine(_coroutineLoadImage());
    }

    public void OnBtn_Click()
    {
        Application.OpenURL(m_kLink);
    }

    //鼠标进入外面
    public void OnPointerEnter(PointerEventData data)
    {
        m_kShowCase.StopShow();
    }
    //鼠标离开外面
    public void OnPointerExit(PointerEventData data)
    {
        // StartShow also resets the idle timer, so rotation resumes a full interval after the
        // pointer leaves.
        m_kShowCase.StartShow();
    }

    //协程
    protected IEnumerator _coroutineLoadImage()
    {
        WWW kRequest = new WWW(m_kUrl);
        while (kRequest.isDone == false)
        {
            yield return kRequest;
        }

        // A non-empty error leaves the image unchanged; otherwise the whole texture becomes a
        // sprite with a centred pivot.
        if (kRequest.error != null)
        {
            if ("" != kRequest.error)
            {
                kRequest.Dispose();
                yield break;
            }
        }

        Texture2D texture = kRequest.texture;
        kRequest.Dispose();
        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        m_kImage.sprite = sprite;
    }
}
