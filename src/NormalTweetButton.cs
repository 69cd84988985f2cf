/*
 * Shares a preset or edited message through Twitter or LINE when clicked, and shows a localized
 * error window instead if the chosen app is not installed. On success the sharing call sends
 * TweetSuccses back to this object, which forwards methodName to target.
 */
using UnityEngine;

public class NormalTweetButton : MonoBehaviour
{

    //ツイート文言
    public UILabel textLabel;
    public string text;
    //エラーウィンドウ
    public MessageWindow errorWindow;
    public UILabel errorLabel;

    /// <summary>
    /// When true, the text is copied into the input and label at Start, and the label's current
    /// text is what gets sent; when false, the raw text field is sent.
    /// </summary>
    public bool InputFlag = true;

    //Input
    public UIInput input;

    [SerializeField]
    public System.Collections.Generic.List<UISprite> socialIconList = new System.Collections.Generic.List<UISprite>();

    public GameObject target;
    public string methodName;

    //trueならTwitterTweet、falseならLineTweet
    public bool twitterOnly = false;

    void Start()
    {
        if( InputFlag )
        {
            input.value = text;
            textLabel.text = text;
        }
    }
    //ボタン処理
    protected void OnClick()
    {
        if (!Application.isPlaying) return;

        // Whichever service twitterOnly selects must have its app present; otherwise nothing is
        // sent.
        if ((twitterOnly && !Cross.Android.TwitterManager.IsExistApplication) || (!twitterOnly && !Cross.Android.LineManager.IsExistApplication))
        {
            //エラーウィンドウ呼び出し
            errorLabel.text = LocalizationCustom.Get("461",LocalizationCustom.LocalizeType.Normal);
            errorWindow.openFlag = true;
        }
        else if (twitterOnly)
        {
            if (InputFlag)
            {
                Cross.Android.TwitterManager.Tweet(textLabel.text, this.gameObject, "TweetSuccses");
            }else
            {
                Cross.Android.TwitterManager.Tweet(text, this.gameObject, "TweetSuccses");
            }
        }else
        {
            if (InputFlag)
            {
                Cross.Android.LineManager.SendMessage(textLabel.text, this.gameObject, "TweetSuccses");
            }else
            {
                Cross.Android.LineManager.SendMessage(text, this.gameObject, "TweetSuccses");
            }
        }
    }

    private void TweetSuccses()
    {
        if (target != null && methodName != string.Empty)
        {
            target.SendMessage(methodName);
        }
    }
}
