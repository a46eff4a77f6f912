/*
 * Shows a link as underlined, coloured label text and opens that address when the object is
 * clicked.
 */
using UnityEngine;

public class NoticeLink : MonoBehaviour {
    public UILabel Label;
    string Link;

    void OnClick()
    {
        Application.OpenURL(Link);
    }

    public void SetLink(string link)
    {
        Label.text = "[u][8B008B]"+link+"[-][/u]";
        Link = link;
    }
}
