using System;
using UnityEngine;

/// <summary>
/// Modal message box on the persistent game object: a title and text with an OK button, or Yes
/// and No buttons; the chosen button closes the box and runs its callback.
/// </summary>
public class MessageBoxPanel : MonoBehaviour
{
    public enum Type
    {
        OK,
        YesNo
    }

    public static MessageBoxPanel instance;

    public UILabel Title;
    public UILabel Text;
    public GameObject OKButton;
    public GameObject YesButton;
    public GameObject NoButton;

    private Action OnOK;
    private Action OnNo;

    void Awake()
    {
        instance = this;
        UIEventListener.Get(OKButton).onClick = go => Close(OnOK);
        UIEventListener.Get(YesButton).onClick = go => Close(OnOK);
        UIEventListener.Get(NoButton).onClick = go => Close(OnNo);
        Utils.Hide(gameObject);
    }

    public void Show(string title)
    {
        Show(title, string.Empty, Type.OK, null);
    }

    public void Show(string title, string text)
    {
        Show(title, text, Type.OK, null);
    }

    /// <summary>
    /// With Type.OK the callback runs on OK; with Type.YesNo it runs on Yes and No only closes.
    /// </summary>
    public void Show(string title, string text, Type type, Action callback)
    {
        Title.text = title;
        Text.text = text;
        Text.alignment = NGUIText.Alignment.Center;
        OnOK = callback;
        OnNo = null;
        Utils.Show(gameObject);
        if (type == Type.OK)
        {
            Utils.Show(OKButton);
            Utils.Hide(YesButton, NoButton);
        }
        else
        {
            Utils.Hide(OKButton);
            Utils.Show(YesButton, NoButton);
        }
    }

    /// <summary>
    /// The fuller form: a callback for Yes (or OK) and one for No; with leftAligned the text
    /// reads from the left, for lists.
    /// </summary>
    public void Show(string title, string text, Type type, Action onYes, Action onNo, bool leftAligned)
    {
        Show(title, text, type, onYes);
        OnNo = onNo;
        Text.alignment = leftAligned ? NGUIText.Alignment.Left : NGUIText.Alignment.Center;
    }

    /// <summary>
    /// Rare units among the chosen materials are asked about first: Yes goes on with the callback.
    /// </summary>
    public void CheckRarity(Action callback)
    {
        Show(string.Empty, Localization.Get("confirm_use_rare_unit"), Type.YesNo, callback);
    }

    void Close(Action callback)
    {
        Utils.Hide(gameObject);
        if (callback != null)
            callback();
    }
}
