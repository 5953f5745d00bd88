/*
 * Fills a post-style panel from one row of the fbUITable and runs a stored callback when the
 * window hides. OnShow reads positional arguments: [0] is the table row key, [1] is the callback
 * kept in onEnd, and [2] to [4] are booleans for the content panel, the comment block and the
 * comment reveal. Texts come straight from the row's fields, and images are loaded as sprites
 * through RTexture by the row's picture fields.
 */
using System;
using UnityEngine;
using ClientCore;
using UnityEngine.UI;

public class UIFaceBook : BaseWindow
{
  public Image UserPic;
  public Text UserName;
  public Text Title;
  public Text Content;
  public Image Pic1;
  public Image Pic2;
  public Image CommentPic1;
  public Text CommentName1;
  public Text Comment1;
  public Image CommentPic2;
  public Text CommentName2;
  public Text Comment2;
  public GameObject ContentPanel;
  public GameObject Comments;
  System.Action onEnd;

  protected override void OnShow(params object[] param)
  {
    base.OnShow(param);
    if (param.Length > 0)
    {
      onEnd = (System.Action)param[1];
    }
    this.transform.position = Vector3.zero;
    TableFBUI fbui = TSingleton<TableDB>.Singleton.fbUITable[(int)param[0]];
    UserPic.sprite = TSingleton<RTexture>.Singleton.LoadSprite(fbui.m_UserPic);
    UserName.text = fbui.m_UserName.ToString();
    Title.text = fbui.m_Title.ToString();
    Content.text = fbui.m_Content.ToString();
    Pic1.sprite = TSingleton<RTexture>.Singleton.LoadSprite(fbui.m_RestaurantPic1);
    Pic2.sprite = TSingleton<RTexture>.Singleton.LoadSprite(fbui.m_RestaurantPic2);
    CommentPic1.sprite = TSingleton<RTexture>.Singleton.LoadSprite(fbui.m_HeadPic1);
    CommentName1.text = fbui.m_Name1.ToString();
    Comment1.text = fbui.m_Comment1.ToString();
    CommentPic2.sprite = TSingleton<RTexture>.Singleton.LoadSprite(fbui.m_HeadPic2);
    CommentName2.text = fbui.m_Name2.ToString();
    Comment2.text = fbui.m_Comment2.ToString();
    if ((bool)param[2])
    {
      ContentPanel.SetActive(false);
    }
    ContentPanel.SetActive(true);
    Comments.SetActive((bool)param[3] ? true : false);
    if ((bool)param[4])
    {
      ShowComment();
    }
  }

  /// <summary>
  /// Forces the comment block on even when the fourth argument hid it, then sets the Animator
  /// integer CommentShow to 1 on the content panel to start its reveal.
  /// </summary>
  private void ShowComment()
  {
    Comments.SetActive(true);
    ContentPanel.GetComponent<Animator>().SetInteger("CommentShow",1);
  }

  protected override void OnHide()
  {
    base.OnHide();
    if (onEnd != null)
    {
      onEnd();
    }
  }
}
