// The friend screen's part of the prefab table: the FriendPanel that scene Main holds, with its
// menu and sub-pages, and the rows its lists load.
using System;
using UnityEngine;

namespace Host
{
    public static partial class PrefabTable
    {
        // The friend screen: the menu and the sub-pages under Container, all hidden until
        // FriendPanel.Show; its buttons wired as in the inspector.
        internal static void FriendScreen(GameObject ui)
        {
            // The screen is FriendPanel under ui with its own UIPanel. Container is hidden before
            // any page is placed in it, so the whole screen starts invisible.
            GameObject root = Child(ui, "FriendPanel", typeof(UIPanel));
            GameObject container = Child(root, "Container");
            container.SetActive(false);
            FriendPanel panel = root.AddComponent<FriendPanel>();
            panel.Container = container;

            GameObject menu = FriendPage(container, "MenuContainer");
            GameObject scroll = Child(menu, "ScrollView", typeof(UIScrollView));
            GameObject buttons = Child(scroll, "Menu", typeof(UIWidget));
            // The MenuScrollView returned by AddFilled is stored on the panel and read again below
            // as the source of the badge objects.
            panel.menuScrollView = (MenuScrollView)Prefabs.AddFilled(scroll, typeof(MenuScrollView));
            // Seven more sub-pages, each hidden with its script. Five scripts are stored on the
            // panel; the item-select and add-friend pages are kept only as objects.
            GameObject list = FriendPage(container, "FriendListContainer", typeof(FriendList));
            GameObject request = FriendPage(container, "FriendRequestContainer", typeof(FriendRequest));
            GameObject sendGift = FriendPage(container, "SendGiftSelectFriendContainer", typeof(SendGiftSelectFriend));
            GameObject gift = FriendPage(container, "RecieveGiftContainer", typeof(RecieveGiftContainer));
            GameObject invite = FriendPage(container, "InviteFriendContainer", typeof(InviteFriendContainer));
            GameObject giftItem = FriendPage(container, "SendGiftSelectItemContainer", typeof(SendGiftSelectItem));
            GameObject add = FriendPage(container, "AddFriendContainer", typeof(AddFriend));
            panel.friendList = list.GetComponent<FriendList>();
            panel.friendRequest = request.GetComponent<FriendRequest>();
            panel.sendGiftSelectFriend = sendGift.GetComponent<SendGiftSelectFriend>();
            panel.recieveGiftContainer = gift.GetComponent<RecieveGiftContainer>();
            panel.inviteFriendContainer = invite.GetComponent<InviteFriendContainer>();

            MenuScrollView badges = panel.menuScrollView;
            // One menu button per name, called name + "Button", whose click calls ShowChildByName
            // with name + "Container" and "forword". For example, FriendList gives
            // FriendListButton, which shows FriendListContainer. Each of the six names matches a
            // page made above; the friend-select gift page gets no menu button.
            string[] pages = { "FriendList", "FriendRequest", "RecieveGift", "InviteFriend", "SendGiftSelectItem", "AddFriend" };
            foreach (string page in pages)
            {
                UIButton button = (UIButton)Prefabs.AddFilled(Child(buttons, page + "Button"), typeof(UIButton));
                EventDelegate show = new EventDelegate(panel, "ShowChildByName");
                show.parameters[0].value = page + "Container";
                show.parameters[1].value = "forword";
                button.onClick.Add(show);
            }
            // The request and gift badges, each with its count label, go under their menu buttons.
            // The message badge only gets its label.
            Under(Child(buttons, "FriendRequestButton"), badges.FriendRequestNotice.transform);
            Under(badges.FriendRequestNotice, badges.FriendRequestNoticeLabel);
            Under(Child(buttons, "RecieveGiftButton"), badges.RecieveGiftNotice.transform);
            Under(badges.RecieveGiftNotice, badges.RecieveGiftNoticeLabel);
            Under(badges.MessageNotice, badges.MessageNoticeLabel);

            RecieveGiftContainer gifts = panel.recieveGiftContainer;
            // The wishlist editor is moved out of the gift page to sit beside the sub-pages under
            // Container, hidden, and is listed in Children with them.
            Under(container, gifts.WishlistSetContainer.transform);
            Add(gifts.WishlistSetContainer.transform, typeof(UIWidget));
            gifts.WishlistSetContainer.SetActive(false);
            Add(gifts.WishlistSetContainer.transform, typeof(WishlistSet));
            // Both arrays hold three entries to match the loop: slot i is Wishlist i on the gift
            // page, with a Money sprite under it.
            gifts.Wishlist2DSprites = new UI2DSprite[3];
            gifts.WishlistSprites = new UISprite[3];
            for (int i = 0; i < 3; i++)
            {
                GameObject slot = Child(gift, "Wishlist" + i, typeof(UI2DSprite));
                gifts.Wishlist2DSprites[i] = slot.GetComponent<UI2DSprite>();
                gifts.WishlistSprites[i] = Child(slot, "Money", typeof(UISprite)).GetComponent<UISprite>();
            }
            Under(gifts.ScrollView.gameObject, gifts.Grid);
            Wire(Child(gift, "RecieveAllButton"), gifts, "RecieveAll");
            Wire(Child(gift, "WishlistButton"), gifts, "WishlistSet");

            InviteFriendContainer invites = panel.inviteFriendContainer;
            // The invite list gets a 640 by 700 panel and a vertical grid.
            invites.ScrollView.panel.width = 640;
            invites.ScrollView.panel.height = 700;
            invites.Grid.arrangement = UIGrid.Arrangement.Vertical;
            Under(invites.ScrollView.gameObject, invites.Grid);
            Add(invites.InviteEventContainer.transform, typeof(UIWidget));
            invites.InviteEventContainer.GetComponent<UIWidget>().height = 200;
            // The event block, 200 high, is hidden, and the timer, progress bar, count and three
            // checks are moved under it so they show and hide together.
            invites.InviteEventContainer.SetActive(false);
            foreach (Component part in new Component[] { invites.TimeLeftLabel, invites.InviteEventProgressBar, invites.InviteCountLabel,
                invites.InviteEventCheck1.transform, invites.InviteEventCheck2.transform, invites.InviteEventCheck3.transform })
                Under(invites.InviteEventContainer, part);
            Under(invites.WarningContainer, invites.WarningLabel);
            Wire(Child(invite, "SearchButton"), invites, "SearchButton");
            Wire(Child(invite, "InviteButton"), invites, "Invite");
            Wire(Child(invite, "InviteEventButton"), invites, "InviteEventButton");
            Wire(invites.LeftButton.gameObject, invites, "PrevPage");
            Wire(invites.RightButton.gameObject, invites, "NextPage");

            Wire(Child(sendGift, "SendButton"), panel.sendGiftSelectFriend, "Send");
            AddFriend adder = add.GetComponent<AddFriend>();
            Under(adder.PlayerContainer, adder.Image, adder.Border, adder.LevelLabel, adder.FlagIcon, adder.InfoLabel);
            Wire(Child(add, "SearchButton"), adder, "Search");
            Wire(Child(adder.PlayerContainer, "InviteButton"), adder, "Invite");

            // Nine entries, including the menu and the wishlist editor. The item-select and
            // add-friend pages reach the panel only through this array.
            panel.Children = new[] { menu, list, request, sendGift, gift, gifts.WishlistSetContainer, invite, giftItem, add };
        }

        // A sub-page: a widget under the container, hidden, carrying its script, filled.
        static GameObject FriendPage(GameObject container, string name, params Type[] components)
        {
            // Every page is a hidden UIWidget under the container. Each given script type is added
            // through AddFilled in order; with none, the page is just the widget.
            GameObject page = Child(container, name, typeof(UIWidget));
            page.SetActive(false);
            foreach (Type type in components) Prefabs.AddFilled(page, type);
            return page;
        }

        static void FriendRequestRow(FriendRequestRow row)
        {
            // The remove button also carries a UISprite.
            Add(Wire(row.RemoveButton, row, "Remove").transform, typeof(UISprite));
            Wire(row.AcceptButton, row, "Accept");
        }

        static void FriendInviteMini(GameObject row)
        {
            Prefabs.AddFilled(row, typeof(UIWidget));
        }

        static void FriendListRow(GameObject row)
        {
            Child(row, "Border", typeof(UISprite));
            Child(row, "LevelLabel", typeof(UILabel));
            Child(row, "FlagIcon", typeof(UISprite));
            Child(row, "InfoLabel", typeof(UILabel));
            // The row's Check starts hidden.
            Child(row, "Check").SetActive(false);
        }
    }
}
