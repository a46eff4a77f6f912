using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The quest screen: the dungeons the player has cleared and the next one, each opening battle
/// preparation.
/// </summary>
public class QuestPanel : MonoBehaviour
{
    public enum QuestStage
    {
        Prepare
    }

    public static QuestPanel instance;

    public UIScrollView QuestScrollView;
    public UIGrid Grid;
    /// <summary>
    /// The dungeon bar the others are copied from, with "NameLabel", "APLabel" and "IconClear".
    /// </summary>
    public GameObject BarPrototype;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// The list of dungeons: the cleared ones and the first not cleared, in id order.
    /// </summary>
    public void Show()
    {
        Navigation.instance.Current = Navigation.GamePage.Quest;
        Utils.Hide(BarPrototype);
        Utils.ClearGrid(Grid);
        User user = GameManager.instance.UserObj;
        bool next = true;
        foreach (DungeonData dungeon in GameManager.instance.DungeonData.ByID.Values.OrderBy(d => d.ID))
        {
            bool cleared = user.Dungeon.isComplete(dungeon.ID);
            if (!cleared && !next)
                continue;
            next &= cleared;
            GameObject bar = Instantiate(BarPrototype);
            bar.name = dungeon.ID.ToString();
            Grid.AddChild(bar.transform);
            bar.transform.FindChild("NameLabel").GetComponent<UILabel>().text = dungeon.Name;
            bar.transform.FindChild("APLabel").GetComponent<UILabel>().text = dungeon.AP.ToString();
            Utils.SetActive(bar.transform.FindChild("IconClear").gameObject, cleared);
            Utils.Show(bar);
            int id = dungeon.ID;
            UIEventListener.Get(bar).onClick = go =>
            {
                SoundManager.SFX.Play(SoundManager.SFX.Menu);
                user.CurrentDungeonID = id;
                Show(QuestStage.Prepare, () => PreparePanel.instance.Enter(PreparePanel.DungeonType.QUEST, user.CurrentDungeon.AP));
            };
        }
        QuestScrollView.ResetPosition();
    }

    /// <summary>
    /// Opens the stage; cb runs once it shows. Prepare opens battle preparation for the current
    /// dungeon over the list.
    /// </summary>
    public void Show(QuestStage stage, Action cb)
    {
        Navigation.instance.GoTo();
        Loader.preparePanel(QuestScrollView.gameObject, () =>
        {
            cb();
            MenuBarController.instance.Hide(false);
        });
    }

    /// <summary>
    /// The navigation bar's back button: a team screen open over preparation steps back first
    /// (PreparePanel.TeamBack), preparation closes back to the list, the list goes home.
    /// </summary>
    public void NavBackButton()
    {
        if (PreparePanel.instance == null)
        {
            Navigation.instance.CloseButton();
            return;
        }
        if (PreparePanel.instance.TeamBack())
            return;
        PreparePanel.instance.Hide();
        MenuBarController.instance.Show();
        Navigation.instance.Hide();
    }

    public void Hide()
    {
        Destroy(gameObject);
    }
}
