using System;
using UnityEngine;
using SimpleJSON;

/// <summary>
/// A full-screen popup (prefab Main/GamePopupFull) with a title bar, showing the details of an
/// event; onClose runs when it is closed.
/// </summary>
public class GamePopupFull : MonoBehaviour
{
    public GameObject Container;
    public GameObject TitleBar;
    public UILabel TitleLabel;
    public UILabel DetailLabel;
    public GameObject CloseButton;

    /// <summary>
    /// The contests' details come from the server (ConfigUrl.Detail); the anniversary's are the
    /// game's own text.
    /// </summary>
    public void Show(GlobalEnum.GamePopupFullState state, Action onClose)
    {
        UIEventListener.Get(CloseButton).onClick = go => onClose();
        string key = state.ToString().ToLower();
        TitleLabel.text = Localization.Get(key);
        if (state == GlobalEnum.GamePopupFullState.LUCKY_ANNIVERSARY_DETAIL)
        {
            DetailLabel.text = Localization.Get(key + "_text");
            return;
        }
        DetailLabel.text = string.Empty;
        LoadingPanel.instance.ShowSmall();
        RequestHelper.sendRequest(ConfigUrl.Detail(state), (JSONNode data) =>
        {
            DetailLabel.text = data["detail"].AsString;
            LoadingPanel.instance.Hide();
        });
    }
}
