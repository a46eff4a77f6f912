/*
 * Toggles the battle menu panel, with a cancel sound when closing and a menu sound when opening.
 */
using UnityEngine;

public class MenuButton : MonoBehaviour
{
    private UIButton _button;

    /// <summary>
    /// Finds the UIButton on first access and caches it. Clicks are ignored while the button is
    /// disabled.
    /// </summary>
    private UIButton button
    {
        get
        {
            if (!_button)
                _button = gameObject.GetComponent<UIButton>();

            return _button;
        }
    }

    public void OnClick()
    {
        if (button.isEnabled)
        {
            if (BattleMenuPanel.instance.isShowing)
            {
                SoundManager.SFX.Play(SoundManager.SFX.Cancel);
                BattleMenuPanel.instance.Hide();
            }
            else
            {
                SoundManager.SFX.Play(SoundManager.SFX.Menu);
                BattleMenuPanel.instance.Show();
            }
        }
    }
}
