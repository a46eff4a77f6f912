// The prefab table's part for the events and quests pages: the vortex page, the quest bars, the
// quest page, battle preparation, the full-screen detail popup, the tutorial cursor, and the
// special event's score board of the battle result.
using System;
using UnityEngine;

namespace Host
{
    public static partial class PrefabTable
    {
        /// <summary>
        /// The vortex page: the stage bars' container and bar prototype, then the quest container
        /// with its scroll view and table, then the two contest sub-pages that sit inside it.
        /// </summary>
        static void VortexPanel(VortexPanel vortex)
        {
            Add(vortex.vortexContainer, typeof(UIWidget));
            Child(vortex.vortexContainer.BarPrototype, "Label", typeof(UILabel));
            Child(vortex.vortexContainer.BarPrototype, "DetailButton");
            VortexQuestContainer quest = vortex.vortexQuestContainer;
            Add(quest, typeof(UIWidget));
            Child(quest.gameObject, "Background", typeof(UI2DSprite));
            Add(quest.QuestScrollView, typeof(UIPanel));
            Add(quest.QuestTable, typeof(UIWidget));
            // The contests' sub-pages hide the stage bars' scroll view.
            UnityEngine.Object.DestroyImmediate(quest.SpecialEvent.parentScrollView);
            // The object each contest's parentScrollView held is destroyed before the field is
            // pointed at the quest scroll view, so both contests end up sharing that one scroll
            // view.
            quest.SpecialEvent.parentScrollView = quest.QuestScrollView.gameObject;
            UnityEngine.Object.DestroyImmediate(quest.DamageContest.parentScrollView);
            quest.DamageContest.parentScrollView = quest.QuestScrollView.gameObject;
            SpecialEventController special = quest.SpecialEvent;
            Under(special.homeContainer, special.Score);
            Under(special.rewardContainer, special.rewardScrollView, special.rewardGrid);
            Under(special.rankingContainer, special.rankingFriendButton, special.rankingWorldButton, special.rankingScrollView, special.rankingGrid);
            Buttons(special, special.homeContainer, special.rankingFriendButton, special.rankingFriendButtonLabel, special.rankingWorldButton, special.rankingWorldButtonLabel);
            DamageContestController contest = quest.DamageContest;
            // Unlike the special event, the damage contest gets no home Score and no reward scroll
            // view here, only its reward grid and the ranking parts.
            Under(contest.rewardContainer, contest.rewardGrid);
            Under(contest.rankingContainer, contest.rankingFriendButton, contest.rankingWorldButton, contest.rankingScrollView, contest.rankingGrid);
            Buttons(contest, contest.homeContainer, contest.rankingFriendButton, contest.rankingFriendButtonLabel, contest.rankingWorldButton, contest.rankingWorldButtonLabel);
        }

        // A contest's buttons: its home's to the detail, reward and ranking pages, and the ranking's
        // friend and world tabs.
        static void Buttons(MonoBehaviour contest, GameObject home, UIButton friend, UILabel friendLabel, UIButton world, UILabel worldLabel)
        {
            // The method names are built from the page name, so DetailButton calls
            // ButtonDetailClick, RewardButton calls ButtonRewardClick and RankingButton calls
            // ButtonRankingClick.
            foreach (string page in new[] { "Detail", "Reward", "Ranking" })
                Wire(Child(home, page + "Button"), contest, "Button" + page + "Click");
            // The object returned by Wire is the tab itself, so the BoxCollider goes on the same
            // object whose click calls ButtonRankingFriend.
            Add(Wire(friend.gameObject, contest, "ButtonRankingFriend").transform, typeof(BoxCollider));
            Add(Wire(world.gameObject, contest, "ButtonRankingWorld").transform, typeof(BoxCollider));
            // With worldPositionStays false the label keeps its local placement under the tab, and
            // its text is fixed rather than localized.
            friendLabel.transform.SetParent(friend.transform, false);
            friendLabel.text = "Friends";
            worldLabel.transform.SetParent(world.transform, false);
            worldLabel.text = "World";
        }

        // The bar starts with the parts only some kinds of bar show hidden.
        static void QuestBarGlobal(QuestBarGlobal bar)
        {
            // IconNew gets a sprite and stays shown. IconClear, the star, the tiers and the
            // contest container all start hidden.
            Prefabs.AddFilled(bar.IconClear, typeof(UISprite));
            Prefabs.AddFilled(bar.IconNew, typeof(UISprite));
            bar.IconClear.SetActive(false);
            bar.Star.gameObject.SetActive(false);
            // The tiers are children named "1" to "5" under Tier, each with a Done child, and all
            // start inactive.
            for (int tier = 1; tier <= 5; tier++)
            {
                GameObject t = Child(bar.Tier.gameObject, tier.ToString());
                Child(t, "Done");
                t.SetActive(false);
            }
            GameObject contest = Child(bar.gameObject, "DamageContestContainer");
            Child(contest, "Detail", typeof(UILabel));
            contest.SetActive(false);
        }

        static void QuestPanel(QuestPanel quest)
        {
            // These are only the bar prototype's named children; NameLabel and APLabel get labels,
            // while IconClear is only found or created.
            Child(quest.BarPrototype, "NameLabel", typeof(UILabel));
            Child(quest.BarPrototype, "APLabel", typeof(UILabel));
            Child(quest.BarPrototype, "IconClear");
        }

        // Preparation: the start button, and the team button that opens the team screen over it.
        static void PreparePanel(PreparePanel prepare)
        {
            Wire(Child(prepare.gameObject, "StartButton"), prepare, "ButtonStartClick");
            // The team button is not wired by method name. Its lambda reads GameManager.instance
            // at click time, so the manager must exist by the first click.
            EventDelegate.Add(((UIButton)Prefabs.AddFilled(Child(prepare.gameObject, "TeamButton"), typeof(UIButton))).onClick, () => GameManager.instance.LoadTeamPanel());
            // This array replaces whatever Units held, with five slots filled from children Unit0
            // to Unit4 under Team.
            prepare.Team.Units = new UnitIcon[5];
            for (int i = 0; i < 5; i++)
                prepare.Team.Units[i] = (UnitIcon)Prefabs.AddFilled(Child(prepare.Team.gameObject, "Unit" + i), typeof(UnitIcon));
            Child(prepare.PartnerPrototype, "Label", typeof(UILabel));
        }

        static void GamePopupFull(GamePopupFull popup)
        {
            Prefabs.AddFilled(popup.TitleBar, typeof(UISprite));
            Prefabs.AddFilled(popup.Container, typeof(UIWidget));
            // Title and close button move under the title bar and the detail label under the
            // container, each keeping its local transform.
            popup.TitleLabel.transform.SetParent(popup.TitleBar.transform, false);
            popup.CloseButton.transform.SetParent(popup.TitleBar.transform, false);
            popup.DetailLabel.transform.SetParent(popup.Container.transform, false);
        }

        static void TutorialCursor(GameObject cursor)
        {
            // The cursor gets a sprite and a BoxCollider on the same object.
            Prefabs.AddFilled(cursor, typeof(UISprite));
            Prefabs.AddFilled(cursor, typeof(BoxCollider));
        }

        /// <summary>
        /// The score board of the special event's battle result: the scene that holds the panel
        /// builds it with this.
        /// </summary>
        public static void SpecialEventResultPanel(SpecialEventResultPanel panel)
        {
            Child(panel.EventPoint, "TotalLabel", typeof(UILabel));
            // LeftContainer is found or made under EventPoint, then its Table with a UITable; the
            // right side repeats this under RightContainer.
            GameObject left = Child(Child(panel.EventPoint, "LeftContainer"), "Table", typeof(UITable));
            GameObject right = Child(Child(panel.EventPoint, "RightContainer"), "Table", typeof(UITable));
            // Each side's table holds three bonus labels: clear, no KO and boss-in-turn on the
            // left, and skill kill, overkill and mega kill on the right.
            foreach (string label in new[] { "QuestClearLabel", "NoMemberKOLabel", "KillBossInTurnLabel" })
                Child(left, label, typeof(UILabel));
            foreach (string label in new[] { "KillBossSkillLabel", "BossOverKillLabel", "BossMegaKillLabel" })
                Child(right, label, typeof(UILabel));
        }
    }
}
