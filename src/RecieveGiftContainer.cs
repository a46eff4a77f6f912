/*
 * Shows the player's wishlist and received free gifts each time the page is enabled, rebuilding
 * each part only when its own Changed flag is set. RecieveAll adds every listed gift's ID to
 * FriendPanel.GiftRecieve, which the panel posts when it hides, and it clears the local gift list
 * and the badges straight away.
 */
using System.Collections.Generic;
using UnityEngine;

public class RecieveGiftContainer : MonoBehaviour {

    public GameObject WishlistSetContainer;

    public UI2DSprite[] Wishlist2DSprites;
    public UISprite[] WishlistSprites;

    public UIScrollView ScrollView;
    public UIGrid Grid;

    [HideInInspector]
    public bool WishlistChanged = true;
    [HideInInspector]
    public bool RecieveChanged = true;

    public void OnEnable()
    {
        #region WishList
        // Up to three wishlist slots: a money entry shows the plain sprite, an item entry shows
        // the item icon, and slots past the wishlist length up to the third are blanked.
        if (this.WishlistChanged)
        {
            for (int i = 0; i < GameManager.instance.UserObj.WishList.Count; i++)
            {
                var data = GameManager.instance.FreeGiftData.get(GameManager.instance.UserObj.WishList[i]);
                if (data.Data["type"].AsString == "money") {
                    this.Wishlist2DSprites[i].sprite2D = null;
                    this.Wishlist2DSprites[i].enabled = false;
                    this.WishlistSprites[i].enabled = true;
                } else {
                    this.Wishlist2DSprites[i].enabled = true;
                    this.WishlistSprites[i].enabled = false;
                    // The icon is looked up by the codename of an item built from the gift's id
                    // and count.
                    this.Wishlist2DSprites[i].sprite2D = IconManager.instance.Get( new Item(0, data.Data["id"].AsInt, data.Data["count"].AsInt).Codename, "item" );
                }
            }

            for (int i = GameManager.instance.UserObj.WishList.Count; i < 3; i++)
            {
                this.Wishlist2DSprites[i].sprite2D = null;
                this.Wishlist2DSprites[i].enabled = false;
                this.WishlistSprites[i].enabled = false;
            }
            
            this.WishlistChanged = false;
        }
        #endregion

        #region Recieve
        if (this.RecieveChanged)
        {
            Utils.LoadAsync("Main/Friend/FreeGiftRecieveRow", (FreeGiftRecieveRowPrototype) => {

                Utils.ClearGrid(this.Grid);

                // Gifts from senders who are no longer friends are skipped. Each row is named with
                // its gift ID, which RecieveAll reads back.
                foreach (Friend.Gift gift in GameManager.instance.UserObj.OFriend.Gifts)
                {
                    if (GameManager.instance.UserObj.OFriend.Friends.ContainsKey(gift.SenderID.ToString())) {
                        GameObject row = GameObject.Instantiate(FreeGiftRecieveRowPrototype);
                        row.name = gift.ID;
                        FreeGiftRecieveRow freeGiftRecieveRow = row.GetComponent<FreeGiftRecieveRow>();
                        freeGiftRecieveRow.recieveGiftContainer = this;
                        freeGiftRecieveRow.SetInfo(gift);
                        this.Grid.AddChild(row.transform);
                    }
                }

                // Cleared inside the load callback, once the rows exist.
                this.RecieveChanged = false;
            });
        }
        #endregion
    }

    public void RecieveAll()
    {
        List<Transform> childs = this.Grid.GetChildList();
        foreach (Transform child in childs)
        {
            // The row name is the gift ID that FriendPanel posts when it hides.
            FriendPanel.instance.GiftRecieve.Add( child.name );
            Utils.Hide( child.gameObject );
        }
        GameManager.instance.UserObj.OFriend.Gifts.Clear();
        MenuBarController.instance.UpdateNotification();
		FriendPanel.instance.menuScrollView.Render ();
    }
    
    public void WishlistSet()
    {
        // Opening through the panel also updates its state and navigation label.
        FriendPanel.instance.ShowChild(this.WishlistSetContainer, "forword");
    }

}
