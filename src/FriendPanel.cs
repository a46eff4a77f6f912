/*
 * Drives the friend section of the main menu. Show opens the panel on its menu page, ShowChild
 * moves between sub-page containers with a slide or a cross-fade, and Hide posts any queued gift
 * sends and receipts to the server before hiding the panel. Awake publishes the one instance
 * through the static field, so child pages can reach the shared gift queues and the menu view.
 * CurrentState records which sub-page is showing; SetState sets it from the container's GameObject
 * name, and NavText turns it into the navigation label. CurrentPageGameObject holds the visible
 * container and is replaced only when a transition finishes.
 */
using System.Collections;
using SimpleJSON;
using UnityEngine;

public class FriendPanel : MonoBehaviour {

	/// <summary>
	/// Set in Awake and cleared in OnDestroy; RecieveGiftContainer reaches GiftRecieve and
	/// menuScrollView through it.
	/// </summary>
	public static FriendPanel instance;

	public enum FriendState
	{
		MENU,
		FRIEND_LIST,
		FRIEND_REQUEST,
		ADD_FRIEND,
		RECIEVE_GIFT,
		WISHLIST_SET,
		SEND_GIFT_SELECT_ITEM,
		SEND_GIFT_SELECT_FRIEND,
		INVITE_FRIEND,
		MESSAGE
	}

	[HideInInspector]
	public FriendState CurrentState;
	
	/// <summary>
	/// Localized title for the current sub-page, read by Navigation.setLabel after each state
	/// change; any state without a case gives an empty string.
	/// </summary>
	public string NavText{
		get{

		switch (CurrentState)         
		{         
		case FriendState.MENU :          
			return Localization.Get("menu");         
		case FriendState.FRIEND_LIST :          
			return Localization.Get("friend_list");         
		case FriendState.FRIEND_REQUEST :          
			return Localization.Get("friend_request");         
		case FriendState.ADD_FRIEND :          
			return Localization.Get("add_friends");         
		case FriendState.SEND_GIFT_SELECT_ITEM:          
			return Localization.Get("select_item");         
		case FriendState.SEND_GIFT_SELECT_FRIEND :          
			return Localization.Get("select_friends");         
		case FriendState.RECIEVE_GIFT :          
			return Localization.Get("recieve_gifts");         
		case FriendState.WISHLIST_SET :          
			return Localization.Get("set_wishlist");         
		case FriendState.INVITE_FRIEND :          
			return Localization.Get("invite_friends");			
		case FriendState.MESSAGE :
			return Localization.Get("messages");
		default :          
			return string.Empty;         
		}         
	}
}
	
	/// <summary>
	/// Maps a container's GameObject name to its state, so the scene's container names must match
	/// these strings exactly. Any other name, including "Menu" from Show, falls to the default
	/// branch, which refreshes the menu bar and menu view badges before setting MENU.
	/// </summary>
	void SetState(string Name)
	{
		switch (Name)
		{
		case "FriendListContainer":
			CurrentState = FriendState.FRIEND_LIST;
			break;
		case "FriendRequestContainer":
			CurrentState = FriendState.FRIEND_REQUEST;
			break;
		case "AddFriendContainer":
			CurrentState = FriendState.ADD_FRIEND;
			break;
		case "SendGiftSelectItemContainer":
			CurrentState = FriendState.SEND_GIFT_SELECT_ITEM;
			break;
		case "SendGiftSelectFriendContainer":
			CurrentState = FriendState.SEND_GIFT_SELECT_FRIEND;
			break;
		case "RecieveGiftContainer":
			CurrentState = FriendState.RECIEVE_GIFT;
			break;
		case "WishlistSetContainer":
			CurrentState = FriendState.WISHLIST_SET;
			break;
		case "InviteFriendContainer":
			CurrentState = FriendState.INVITE_FRIEND;
			break;
		case "MessageContainer":
			CurrentState = FriendState.MESSAGE;
			break;
		default:
			MenuBarController.instance.UpdateNotification();
			menuScrollView.Render();
			CurrentState = FriendState.MENU;
			break;
		}
	}

	public MenuScrollView menuScrollView;

	/// <summary>
	/// One-shot callback run after the opening animation finishes; it is cleared after it runs, so
	/// each assignment fires once.
	/// </summary>
	public System.Action AfterLoad;

    public GameObject Container;
    //CHILD
    public FriendList friendList;
    public FriendRequest friendRequest;
	public SendGiftSelectFriend sendGiftSelectFriend;
    public RecieveGiftContainer recieveGiftContainer;
	public InviteFriendContainer inviteFriendContainer;

	/// <summary>
	/// All sub-page containers: FindChild searches them by name, and Show hides every entry before
	/// it shows the menu.
	/// </summary>
	public GameObject[] Children;

	GameObject CurrentPageGameObject;

    /// <summary>
    /// Linear search by exact GameObject name; returns null when no child matches.
    /// </summary>
    GameObject FindChild(string Name)
    {
        foreach (GameObject Child in this.Children)
        {
            if (Child.name == Name)
                return Child;
        }
        return null;
    }
	
	[HideInInspector]
	public int CurrentSelectedGiftID = -1;
	
	/// <summary>
	/// Queued gift sends, posted as one JSON string when the panel hides and replaced with an empty
	/// object once the server replies.
	/// </summary>
	[HideInInspector]
	public JSONClass GiftSent = new JSONClass ();
	
	/// <summary>
	/// Gift IDs the player accepted, filled by RecieveGiftContainer.RecieveAll and posted in _hide.
	/// </summary>
	[HideInInspector]
	public JSONArray GiftRecieve = new JSONArray ();
	
	void Awake () {
		instance = this;
	}

    public void Show()
    {
        Utils.Show(this.Container);
        Navigation.instance.Current = Navigation.GamePage.Friend;

        this.SetState("Menu");
        Navigation.instance.setLabel();

        // The menu bar, the hiding of the other main panels and AfterLoad all wait until this
        // slide-in completes.
        PageController.instance.AnimateMainPage(
            this.gameObject,
			new System.Action(() => {
				this.AnimateMainPageCompleted();
			})
        );

        // Every sub-page is hidden first, so only the menu container shows, whichever page was
        // open last time.
        Utils.Hide(this.Children);

        this.CurrentPageGameObject = this.FindChild("MenuContainer");
        Utils.Show(this.CurrentPageGameObject);
        // Refreshes anchors on the widget at the menu container's first child's first child, so
        // its layout fits the current screen before it appears.
        this.CurrentPageGameObject.transform.GetChild(0).GetChild(0).GetComponent<UIWidget>().ResetAndUpdateAnchors();
        this.CurrentPageGameObject.transform.localPosition = Vector3.zero;
        PageController.instance.PageLoadCompleted();
		
		SoundManager.BGM.Play(SoundManager.BGM.Menu);
    }
    
    void AnimateMainPageCompleted()
    {
		MenuBarController.instance.Show();
		
		GameManager.instance.HideAllMainPanel("friend");
		
		if (this.AfterLoad != null) {
			this.AfterLoad ();
			this.AfterLoad = null;
		}
    }

    public void ShowChildByName(string Name, string Direction)
    {
        this.ShowChild(this.FindChild(Name), Direction);
    }
    
    /// <summary>
    /// Any direction other than the three spellings of "backword" animates forward.
    /// CurrentPageGameObject changes only in the completion callbacks, while CurrentState and the
    /// label change at once at the end of this method.
    /// </summary>
    public void ShowChild(GameObject container, string Direction)
    {
		SoundManager.SFX.Play(SoundManager.SFX.Menu);
		
        switch(Direction){
        case "BACKWORD" :
        case "Backword" :
        case "backword" :
            PageController.instance.AnimateSubPageBackword(
                this.CurrentPageGameObject,
                container,
                () => {},
				() => {
                    this.AnimateSubPageBackwordCompleted(container);
                }
            );
            break;
        default:
            // Between the receive-gift page and the select-item page, in either direction, the
            // pages cross-fade instead of sliding. The new page is shown at the origin fully
            // transparent, the old one fades to 0 over AnimationTime, and then TweenAlphaCompleted
            // hides the old page and fades the new one in.
            if ((this.CurrentPageGameObject.name == "RecieveGiftContainer" && container.name == "SendGiftSelectItemContainer") ||
                (this.CurrentPageGameObject.name == "SendGiftSelectItemContainer" && container.name == "RecieveGiftContainer"))
            {
                container.GetComponent<UIWidget>().alpha = 0;
                container.transform.localPosition = Vector3.zero;
                Utils.Show(container);

                TweenAlpha.Begin(this.CurrentPageGameObject, PageController.instance.AnimationTime, 0).method = UITweener.Method.EaseOut;
                Utils.DoNextSecs(PageController.instance.AnimationTime, ()=>{
                    this.TweenAlphaCompleted(container);
                });
            }
            else
            {
                PageController.instance.AnimateSubPageForword(
                    this.CurrentPageGameObject,
                    container,
                    () => {},
					() => {
                        this.SetCurrentPageGameObject(container);
                    }
                );
            }
            break;
        }

        this.SetState(container.name);
        Navigation.instance.setLabel();
    }

	/// <summary>
	/// After a backward slide the old page is hidden here; the forward callback only swaps the
	/// reference.
	/// </summary>
	void AnimateSubPageBackwordCompleted(GameObject container){
		Utils.Hide(this.CurrentPageGameObject);
		this.SetCurrentPageGameObject(container);
	}

    void TweenAlphaCompleted(GameObject container)
    {
		// The old page's alpha is restored before it is hidden, so it is opaque the next time it
		// is shown.
		this.CurrentPageGameObject.GetComponent<UIWidget>().alpha = 1;
		Utils.Hide(this.CurrentPageGameObject);
		TweenAlpha.Begin(container, PageController.instance.AnimationTime, 1);
		this.SetCurrentPageGameObject(container);
    }

    void SetCurrentPageGameObject(GameObject container)
    {
        this.CurrentPageGameObject = container;
    }

    /// <summary>
    /// Marks the list dirty and re-renders it only while it is active; otherwise the flag stays set
    /// for its next Render.
    /// </summary>
    public void FriendListChanged()
    {
        this.friendList.Changed = true;
        if (this.friendList.gameObject.activeSelf && this.friendList.gameObject.activeInHierarchy)
        {
            this.friendList.Render();
        }
    }
    
    public void FriendRequestChanged()
    {
        // FriendRequest renders in OnEnable, so a hidden request page rebuilds from this flag when
        // it is next shown.
        this.friendRequest.Changed = true;
        if (this.friendRequest.gameObject.activeSelf && this.friendRequest.gameObject.activeInHierarchy)
        {
            this.friendRequest.Render();
        }
    }
    
    public void Hide()
    {
        StartCoroutine(_hide());
    }

    /// <summary>
    /// Posts queued sends, then queued receipts, one after the other, yielding each frame while a
    /// request is outstanding. Each completion handler empties its queue and returns false, which
    /// releases the wait. The panel is faded to 0 and hidden only after both steps finish.
    /// </summary>
    IEnumerator _hide()
    {
        bool wait = false;
        // With nothing queued, wait stays false and the loop below exits at once.
        if (GiftSent.Count > 0)
        {
            wait = true;
            RequestHelper.sendRequest(
                ConfigUrl.friend_send_gift,
				(data)=>{
					wait = SendRequestFriendSendGiftCompleted();
				},
				new JSONClass(){
					{"json", GiftSent.ToString()}
				}
            );
        }
        while(wait)
        {
            yield return null;
        }

        if (GiftRecieve.Count > 0)
        {
            wait = true;
            RequestHelper.sendRequest(
                ConfigUrl.friend_recieve_gift,
				(data)=>{
					wait = SendRequestFriendReceiveGiftCompleted();
				},
				new JSONClass(){
					{"json", GiftRecieve.ToString()}
				}
            );
        }
        while(wait)
        {
            yield return null;
        }

        this.gameObject.GetComponent<UIPanel>().alpha = 0;
        Utils.Hide(this.Container);
    }
    
    bool SendRequestFriendSendGiftCompleted()
    {
        GiftSent = new JSONClass ();
		return false;
    }

    bool SendRequestFriendReceiveGiftCompleted()
    {
        GiftRecieve = new JSONArray ();
		return false;
    }
	
	/// <summary>
	/// Clears the static reference so nothing reaches a destroyed panel, and releases assets that
	/// are no longer referenced.
	/// </summary>
	void OnDestroy () {
		instance = null;
		Resources.UnloadUnusedAssets ();
	}
}
