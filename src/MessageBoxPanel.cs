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

    void Close(Action callback)
    {
        Utils.Hide(gameObject);
        if (callback != null)
            callback();
    }
}
