/*
 * Fills the friend-request page's grid with one row per incoming request, followed by one row per
 * sent invite, built from a row prefab that is loaded asynchronously. The Changed flag, set by
 * FriendPanel.FriendRequestChanged, decides whether the grid is rebuilt. Render runs on every
 * enable; when nothing has changed, it only repositions the grid on the next frame.
 */
using UnityEngine;

public class FriendRequest : MonoBehaviour {

    public UIGrid Grid;
    
    [HideInInspector]
	public bool Changed = true;

    void OnEnable()
    {

        this.Render();

    }
    
    public void Render()
    {

        if (this.Changed)
        {

            Utils.LoadAsync("Main/Friend/FriendRequestRow", (rowPrototype) => {

                Utils.ClearGrid(this.Grid);

                foreach(Friend.Request Request in GameManager.instance.UserObj.OFriend.Requests)
                {
                    GameObject row = GameObject.Instantiate(rowPrototype);
                    FriendRequestRow friendRequestRow = row.GetComponent<FriendRequestRow>();
                    // The type string decides the row's buttons and which server call Remove
                    // makes.
                    friendRequestRow.SetInfo(Request, "request");
                    this.Grid.AddChild(row.transform);
                }

                foreach(Friend.Request Request in GameManager.instance.UserObj.OFriend.Invites)
                {
                    GameObject row = GameObject.Instantiate(rowPrototype);
                    FriendRequestRow friendRequestRow = row.GetComponent<FriendRequestRow>();
                    friendRequestRow.SetInfo(Request, "invite");
                    this.Grid.AddChild(row.transform);
                }

                // Cleared only inside the load callback, so a second Render before the prefab
                // arrives rebuilds the grid again.
                this.Changed = false;

                // Deferred one frame so the grid lays out the rows that were just added.
                Utils.DoNextFrame(
                    new System.Action(this.Grid.Reposition)
                );

            });

        }
        else
        {

            Utils.DoNextFrame(
                new System.Action( this.Grid.Reposition )
            );

        }

    }

}
