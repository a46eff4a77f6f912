/*
 * Lets a player signed in with Facebook pick invitable friends, send app requests to them, and
 * follow an invite event with milestones at 10, 30 and 50 invites. On enable it fetches the
 * invitable-friend list from the Graph API, asks the game server which names were already invited,
 * drops those names, numbers the remaining entries with a "key" field and renders the first page.
 * selectedKeys holds indexes into friends, so UpdateData must renumber the keys after any entry is
 * removed. Sending goes through a Facebook SDK login and AppRequest, and the chosen names are then
 * reported to the game server.
 */
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class InviteFriendContainer : MonoBehaviour {

    public UIInput SearchInput;
    public UIScrollView ScrollView;
    public UIGrid Grid;
    
    public GameObject InviteEventContainer;
    public UILabel TimeLeftLabel;
    public UILabel SelectedFriendLabel;
    public UIProgressBar InviteEventProgressBar;
    public UILabel InviteCountLabel;
    public GameObject InviteEventCheck1;
    public GameObject InviteEventCheck2;
    public GameObject InviteEventCheck3;

    public GameObject WarningContainer;
    public UILabel WarningLabel;

	public UIButton LeftButton;
	public UIButton RightButton;

	/// <summary>
	/// Invites counted for the event, first set from the server's invited list and raised after
	/// each successful send.
	/// </summary>
	int inviteCount;
	/// <summary>
	/// Rows per page, recomputed from the panel size on every page render.
	/// </summary>
	int perPage;
	int currentPage;

	GameObject RowPrototype;

	JSONArray friends;

    [HideInInspector]
    public List<int> selectedKeys;

    void OnEnable()
    {
        // The selection and the friend list are reset on every enable, so leaving the page
        // discards any choices.
        this.selectedKeys = new List<int>();
        TimeLeftLabel.text = string.Empty;
        this.SearchInput.value = string.Empty;

	    this.friends = new JSONArray();

	    // Only a Facebook login has a token to query the friend list with; other accounts see the
	    // sync warning instead.
	    if (PlayerPrefs.GetString("LoginType") == "facebook") {
			Utils.Hide( this.WarningContainer );
	        LoadingPanel.instance.ShowSmall(false);
            StartCoroutine(this.GetFriendList());

	    } else {
            Utils.Show( this.WarningContainer );
			WarningLabel.text = Localization.Get("you_did_not_sync_account");
	    }
    }

	/// <summary>
	/// A transport error, or an "error" field in the reply, falls through to the warning below; on
	/// success FirstFBCallback takes over and hides the loader later.
	/// </summary>
	IEnumerator GetFriendList() {
		WWW www = new WWW("https://graph.facebook.com/me/invitable_friends?limit=5000&access_token=" + GameManager.instance.FBAccessToken);
        yield return www;

        if ( string.IsNullOrEmpty(www.error) ) {
            var result = SimpleJSON.JSONNode.Parse( www.text );
            if( string.IsNullOrEmpty(result["error"]) )
        	{
                this.FirstFBCallback( result );
                yield break;
            }
        }

		LoadingPanel.instance.Hide();
		Utils.Show( this.WarningContainer );
		WarningLabel.text = Localization.Get("you_did_not_sync_account");
	}

	void FirstFBCallback(SimpleJSON.JSONNode result){
		if (result != null && result ["data"].AsArray != null) {
			this.friends = result["data"].AsArray;

			RequestHelper.sendRequest(
				ConfigUrl.InviteFacebookFriendData,
				(data) => {
					inviteCount = 0;
					// Each name the server reports counts toward inviteCount, whether or not it
					// matches a friend. After backslashes are stripped, it removes the first
					// friend with exactly that name.
					for (int i=0;i < data["invited"].AsArray.Count;i++) {
						inviteCount++;
						if(friends.AsArray != null){
							string name = data["invited"][i].AsString.Replace("\\",string.Empty);
							for(int k=0;k<friends.AsArray.Count;k++){
								if(friends[k]["name"].AsString == name){
									friends.Remove(k);
									break;
								}
							}
						}
					}

					// Keys are renumbered after the removals, so each entry's key again equals its
					// index.
					this.UpdateData();
					this.UpdateInviteEvent();

					// The row prefab is kept so later page and search renders can reuse it.
					Utils.LoadAsync("Main/Friend/FriendInviteMini", (rowPrototype) => {
						RowPrototype = rowPrototype;
						this.Render (1);
					});
				}
			);

		} else {
			LoadingPanel.instance.Hide();
		}
	}

	/// <summary>
	/// Pages needed for all friends, rounded up: 23 friends at 14 per page gives 2, and 29 gives 3.
	/// </summary>
	int lastPage
	{
		get{
			int count = 0;
			if(friends.AsArray != null){
				count = friends.AsArray.Count;
			}

			return Mathf.CeilToInt((float)count/(float)this.perPage);
		}
	}

	void Render(int page)
	{
		currentPage = page;

		// Cell sizes come from the scroll panel divided by the grid scale. The panel width is
		// split into two cells, maxPerLine is the number of 70-unit cells that fit the height, and
		// the cell height is stretched to fill it. A 700 by 500 panel at scale 1 gives cells 350
		// wide, maxPerLine 7, a cell height of about 71.4, and perPage 14.
		float PanelWidth = ScrollView.panel.width / GameManager.instance.getGridScaleY;
		float PanelHeight = ScrollView.panel.height / GameManager.instance.getGridScaleY;

		this.Grid.cellWidth = PanelWidth / 2;
		this.Grid.maxPerLine = Mathf.FloorToInt(PanelHeight / 70);
		this.Grid.cellHeight = PanelHeight / this.Grid.maxPerLine;
		this.perPage =  this.Grid.maxPerLine * 2;

		// Slice for the requested page: page 2 with perPage 14 covers indexes 14 to 27, clipped to
		// the list length.
		int min = (page - 1) * this.perPage;
		int max = Mathf.Min(this.friends.AsArray.Count, page * this.perPage);

		var list = new List<SimpleJSON.JSONClass>();
		for (int i=min;i<max;i++) {
			list.Add(this.friends[i].AsObject);
		}

		this.Render (list);

		if (page <= 1) {
			this.LeftButton.isEnabled = false;
		} else {
			this.LeftButton.isEnabled = true;
		}
		
		if (page >= this.lastPage) {
			this.RightButton.isEnabled = false;
		} else {
			this.RightButton.isEnabled = true;
		}
	}

	/// <summary>
	/// Rebuilds the grid from the given entries, passing each entry's "key" so a row can refer back
	/// into friends, and gives every row the cell size. It then hides the loader and refreshes the
	/// selection count and the event's remaining time.
	/// </summary>
	void Render(List<SimpleJSON.JSONClass> friendList)
	{
        int Width = Mathf.RoundToInt(this.Grid.cellWidth);
        int Height = Mathf.RoundToInt(this.Grid.cellHeight);

        Utils.ClearGrid(this.Grid);

        foreach (var data in friendList)
        {
			var row = GameObject.Instantiate(RowPrototype);
            FriendInviteMini mini = row.GetComponent<FriendInviteMini>();

            mini.Render(data, data["key"].AsInt);

			var widget = row.GetComponent<UIWidget> ();				
			widget.SetDimensions (Width, Height);

			Grid.AddChild(row.transform);
		}

		Grid.Reposition();
		
		LoadingPanel.instance.Hide();

		this.UpdateSelectedFriends();

		// The remaining time is the event expiry minus the current timestamp.
		this.TimeLeftLabel.text = Localization.Get("time_left") + ": " + Utils.timeToLongString(GameManager.instance.UserObj.FbInviteEventExpired - Utils.Timestamp());
	}
	
	/// <summary>
	/// An empty query restores page 1. Otherwise it shows up to perPage friends whose names contain
	/// the query, ignoring case, and disables both paging buttons because the results fit one page.
	/// </summary>
	public void SearchButton()
	{
		if (string.IsNullOrEmpty (this.SearchInput.value)) {
			this.Render (1);
		} else {
			var list = new List<SimpleJSON.JSONClass>();
			if(this.friends != null && this.friends.AsArray.Count > 0){
				var search = this.SearchInput.value.ToLower();
				foreach (SimpleJSON.JSONClass friend in this.friends.AsArray) {
					if(friend["name"].AsString.ToLower().Contains(search)){
						list.Add (friend);
						if(list.Count >= perPage)
							break;
					}
				}
			}
			this.Render (list);
			this.LeftButton.isEnabled = false;
			this.RightButton.isEnabled = false;
		}
	}

	/// <summary>
	/// At least one friend must be selected; the Facebook SDK is initialized first when needed, and
	/// the flow continues in InviteAfterFBInit.
	/// </summary>
	public void Invite()
	{
        if( this.selectedKeys.Count > 0 )
        {
            if (Facebook.Unity.FB.IsInitialized)
        	{
                InviteAfterFBInit();
            }
        	else
            {
                Facebook.Unity.FB.Init( new Facebook.Unity.InitDelegate(InviteAfterFBInit) );
            }
        }
        else
        {
            MessageBoxPanel.instance.Show("You didn't select any friend yet.");
        }
	}

    void InviteAfterFBInit()
    {
        Facebook.Unity.FB.LogInWithReadPermissions(
            ConfigGame.FacebookScope,
            (loginResult) => {
                
                if(loginResult.Cancelled)
                {
                    MessageBoxPanel.instance.Show( "Login Cancelled" );
                }
                else if (string.IsNullOrEmpty(loginResult.Error))
                {
                    // The login must be the same Facebook account as the stored FBUID; the fresh
                    // token then replaces the stored one.
                    if (GameManager.instance.FBUID == loginResult.AccessToken.UserId)
                    {
                        GameManager.instance.FBAccessToken = loginResult.AccessToken.TokenString;

                        // The app request goes to the selected friends' Facebook IDs taken from
                        // Selected.
                        Facebook.Unity.FB.AppRequest(
                            "Message",
							this.Selected,
                            null,
                            null,
                            null,
                            "Data",
                            "Title",
                            (requestResult) => {

                                if(requestResult.Cancelled)
                                {
                                    MessageBoxPanel.instance.Show( "Request Cancelled" );
                                }
                                else if ( string.IsNullOrEmpty(requestResult.Error) )
                                {
                                    LoadingPanel.instance.ShowSmall(false);
                                    // jsonSelected is evaluated when the request is made, before
                                    // the removals in the callback shift any indexes.
                                    RequestHelper.sendRequest(
                                        ConfigUrl.InviteFacebookFriend,
                                        (data) => {

											this.inviteCount += this.selectedKeys.Count;
											// Keys are removed highest first so earlier removals
											// don't shift the indexes still waiting: with keys 3
											// and 7, removing 7 and then 3 hits the right entries,
											// whereas removing 3 first would leave index 7
											// pointing at the old 8th entry.
											this.selectedKeys.Sort((a, b) => (a > b ? -1 : 1));
											foreach (var key in this.selectedKeys) {
												this.friends.Remove(key);
											}

											// The selection is cleared before renumbering, because
											// the old indexes no longer match the list.
											this.selectedKeys.Clear();
											UpdateData();
											Render(1);

											this.UpdateInviteEvent();
											this.UpdateSelectedFriends();
								
                                        },
                                        new JSONClass(){
                                            {"a_id", this.jsonSelected.ToString()}
                                        }
                                    );
                                }
                                else
                                {
                                    MessageBoxPanel.instance.Show( "Invite Error", requestResult.Error );
                                }

                            }
                        );


                    }
                    else
                    {
                        MessageBoxPanel.instance.Show( Localization.Get("error_wrong_facebook") );
                    }
                }
                else
                {
		            MessageBoxPanel.instance.Show( Localization.Get("error_facebook_login_error_code_01"), loginResult.Error );
                }
                
            }
        );
    }

    public void InviteEventButton()
    {
        // Toggles the event panel and raises the scroll view's bottom anchor by the panel's height
        // while it is open, or sets it back to 0 when closed.
        this.InviteEventContainer.SetActive( !this.InviteEventContainer.activeInHierarchy );
        this.ScrollView.panel.bottomAnchor.absolute = this.InviteEventContainer.activeInHierarchy ? this.InviteEventContainer.GetComponent<UIWidget>().height : 0;
    }

	/// <summary>
	/// Names of the selected friends, posted to the game server as a_id; Selected gives their
	/// Facebook IDs instead. Both read friends by index, so they must be read before entries are
	/// removed.
	/// </summary>
	public JSONArray jsonSelected {
		get{

			var array = new JSONArray();
			foreach (var key in this.selectedKeys) {
				array.Add(this.friends[key]["name"].AsString);
			}

			return array;

		}
	}

	public List<string> Selected {
		get{

			var list = new List<string>();
			foreach (var key in this.selectedKeys) {
				list.Add(this.friends[key]["id"].AsString);
			}

			return list;

		}
	}
    
    public void UpdateSelectedFriends()
    {
        // Shows the selected count against a fixed 50.
        SelectedFriendLabel.text = this.selectedKeys.Count + " / 50";
    }

	public void UpdateInviteEvent(){
        Utils.Hide(new GameObject[]{
            this.InviteEventCheck1,
            this.InviteEventCheck2,
            this.InviteEventCheck3
        });

		// Each milestone check is shown on its own test: 35 invites shows the first two.
		if (inviteCount >= 10) {
			Utils.Show(this.InviteEventCheck1);
		}
		if (inviteCount >= 30) {
			Utils.Show(this.InviteEventCheck2);
		}
		if (inviteCount >= 50) {
			Utils.Show(this.InviteEventCheck3);
		}

		InviteCountLabel.text =  this.inviteCount + " Invitations";
		// Progress is capped at 50 invites: 35 gives 0.7, and 80 gives 1.
		InviteEventProgressBar.value = (float)Mathf.Min (50,this.inviteCount) / 50;
	}

	/// <summary>
	/// Paging relies on Render(int) disabling the buttons at the first and last pages.
	/// </summary>
	public void PrevPage(){
		this.Render (this.currentPage - 1);
	}
	
	public void NextPage(){
		this.Render (this.currentPage + 1);
	}

	/// <summary>
	/// Writes each entry's index into its "key" field, so rows and selectedKeys can index friends
	/// directly.
	/// </summary>
	void UpdateData(){
		if(friends != null){
			for (int i=0;i<friends.AsArray.Count;i++) {
				friends[i]["key"].AsInt = i;
			}
		}
	}
}
