/*
 * Builds the Facebook screen once a user logs in. It puts the player's picture on two face
 * renderers, fills the reward cells with previously invited friends who now play, and fills a
 * scroll list with one FacebookFriendCellController per invitable friend. Invited friends are
 * recognised through the "InviteFBFriend_" preference keys the cells write, so matching is by user
 * name. The playing count set by ParseFriends feeds the meters and the gift cells' button logic,
 * and the cells' selections drive the invite buttons here.
 */
using UnityEngine;
using System.Collections;
using TorriRo;
using System.Collections.Generic;
using System.Linq;

public class FacebookFriendsController : Singleton<FacebookFriendsController>
{
	public int numberOfFriendsPlayingTheGame;
		
	public MeterController friendsInvitedMeter;
	public MeterController friendsPlayingMeter;
	
	/// <summary>
	/// The scrollable area showing the FB friends
	/// </summary>
	public tk2dUIScrollableArea invitedFriendsScrollArea;
	
	public tk2dUILayoutContainerSizer invitedFriendsContent;

	public GameObject invitedFriendCellPrefab;
	
	public tk2dButton inviteSelectedFriendsButton;
	
	public List<FacebookGiftCellController> rewardCells = new List<FacebookGiftCellController>();
	
	private List<FacebookFriendCellController> invitableFriendCells = new List<FacebookFriendCellController>();
	
	/// <summary>
	/// The main hud handler.
	/// </summary>
	public MainHUDHandler hud;

	public MeshRenderer faceSprite1;
	public MeshRenderer faceSprite2;
	
	public GameObject throbber;
	
	void Start() 
	{
		AVFacebook.Instance.OnLoggedIn += FacebookUserLoggedIn;
	}
	
	void FacebookUserLoggedIn()
	{
		AVFacebookUser user = AVFacebook.Instance.GetCurrentUser();
		Debug.Log(user);
		if (user != null)
		{
			AVFacebook.Instance.GetCurrentUser().OnProfilePictureDownloaded += UpdateFaces;
			
			// Handlers are hooked only while no invitable cells exist, and removing before adding
			// keeps one subscription per event.
			if (invitableFriendCells.Count == 0)
			{
				AVFacebook.Instance.OnReceivedFriendInfo -= FacebookReceivedFriends;
				AVFacebook.Instance.OnReceivedFriendInfo += FacebookReceivedFriends;
				
				AVFacebook.Instance.OnReceivedInviteInfo -= FacebookReceivedInvitableFriends;
				AVFacebook.Instance.OnReceivedInviteInfo += FacebookReceivedInvitableFriends;
			}
		}
	}
	
	void UpdateFaces(Texture2D face)
	{
			faceSprite1.material.shader = Shader.Find("tk2d/BlendVertexColor");
			faceSprite1.material.mainTexture = AVFacebook.Instance.GetCurrentUser().ProfilePicture as Texture2D;
			faceSprite2.material.shader = Shader.Find("tk2d/BlendVertexColor");
			faceSprite2.material.mainTexture = AVFacebook.Instance.GetCurrentUser().ProfilePicture as Texture2D;
	}
	
	void Update()
	{
		// Show/hide the invite selected friends button based on if we have 
		// any selected friends
		foreach (FacebookFriendCellController cell in invitableFriendCells)
		{
			// The first selected cell enables the button at full alpha and returns early; with
			// none selected, the button is disabled at half alpha. This is checked every frame.
			if (cell.shouldInvite)
			{
				inviteSelectedFriendsButton.enabled = true;
				inviteSelectedFriendsButton.gameObject.GetComponent<tk2dSlicedSprite>().color = new Color(1, 1, 1 ,1);
				return;
			}
		}
		
		inviteSelectedFriendsButton.enabled = false;
		inviteSelectedFriendsButton.gameObject.GetComponent<tk2dSlicedSprite>().color = new Color(1, 1, 1, 0.5f);
	}
	
	void FacebookReceivedFriends(AVFacebookUser[] friends)
	{
		StartCoroutine(ParseFriends(friends));
	}
	
	/// <summary>
	/// Matches the invited friends who now play the game to the reward cells
	/// </summary>
	/// <param name='friends'>
	/// Friends playing the game.
	/// </param>
	IEnumerator ParseFriends(AVFacebookUser[] friends)
	{
		int friendsPlaying = 0;
		Dictionary<string, string> prefs = AVPrefs.GetPreferences();
		// Every preference key costs one 0.03-second wait, matched or not, and
		// numberOfFriendsPlayingTheGame is written only after all keys are visited.
		foreach (string key in prefs.Keys)
		{
			if (key.StartsWith("InviteFBFriend_"))
			{
				string friendName = key.Substring("InviteFBFriend_".Length);
				foreach (AVFacebookUser friend in friends)
				{
					if (friendName == friend.UserName)
					{
						// Matches beyond the number of reward cells are still counted but fill no
						// cell: with 3 reward cells and 5 matches, cells 0 to 2 get users and the
						// count is 5.
						if (friendsPlaying < rewardCells.Count)
						{
							rewardCells[friendsPlaying].facebookUser = friend;
						}
						friendsPlaying++;
						break;
					}
				}
			}
			
			yield return new WaitForSeconds(0.03f);
		}
		
		numberOfFriendsPlayingTheGame = friendsPlaying;
	}
	
	void FacebookReceivedInvitableFriends(AVFacebookUser[] friends)
	{
		throbber.SetActive(true);
		// Clear invitable cells
		invitableFriendCells.Clear();
		
		List<AVFacebookUser> invitableFriends = new List<AVFacebookUser>(AVFacebook.Instance.GetInvitableFriends());
		
		// Sort by name
		invitableFriends.Sort(
		(AVFacebookUser secondFriend, AVFacebookUser firstFriend) =>
		{
			// The parameter names are swapped, so names sort in descending order. Each cell is
			// later inserted at layout index 0, ahead of those added before it.
			return firstFriend.UserName.CompareTo(secondFriend.UserName);
		});
		friendsPlayingMeter.SetMeter(numberOfFriendsPlayingTheGame, numberOfFriendsPlayingTheGame + invitableFriends.Count);
		int numberOfFriendsInvited = 0;
		Dictionary<string ,string> prefs = AVPrefs.GetPreferences();
		foreach (string key in prefs.Keys)
		{
			if (key.StartsWith("InviteFBFriend_"))
			{
				numberOfFriendsInvited++;
			}
		}
		
		// Both meters use playing plus invitable friends as the maximum; with 3 playing, 17
		// invitable and 5 invite keys, they read 3 / 20 and 5 / 20.
		friendsInvitedMeter.SetMeter(numberOfFriendsInvited, numberOfFriendsPlayingTheGame + invitableFriends.Count);
		StartCoroutine(ParseInvitableFriends(invitableFriends));
	}
	
	/// <summary>
	/// Parses the invitable friends
	/// </summary>
	/// <returns>
	/// The invitable friends.
	/// </returns>
	/// <param name='friends'>
	/// Friends.
	/// </param>
	IEnumerator ParseInvitableFriends(List<AVFacebookUser> friends)
	{
		// Add new
		Transform[] children = invitedFriendsContent.GetComponentsInChildren<Transform>();
		
		// GetComponentsInChildren also returns the container's own transform, which is skipped so
		// only old cells are unhooked from the layout and destroyed.
		foreach (Transform child in children)
		{
			if (child != invitedFriendsContent.transform)
			{
				tk2dUILayout layout = child.gameObject.GetComponent<tk2dUILayout>();
				invitedFriendsContent.RemoveLayout(layout);
				
				Destroy(child.gameObject);
			}
		}
		
		// Instantiate new cells
		int i = 0;
		foreach (AVFacebookUser user in friends)
		{
			i++;
			GameObject cell = Instantiate(invitedFriendCellPrefab) as GameObject;
			FacebookFriendCellController cellController = cell.GetComponent<FacebookFriendCellController>();
			// The index is set before facebookUser because the setter's redraw uses it for the
			// cell name and tint; counting from 1 makes the first cell odd.
			cellController.index = i;
			
			cell.transform.parent = invitedFriendsContent.transform;
			cell.transform.localPosition = Vector3.zero;
			cellController.facebookUser = user;
			
			tk2dUILayoutItem layoutItem = tk2dUILayoutItem.FixedSizeLayoutItem();
			tk2dUILayout layout = cell.GetComponent<tk2dUILayout>();
			invitedFriendsContent.AddLayoutAtIndex(layout, layoutItem, 0);
			
			invitableFriendCells.Add(cellController);
			// The content length is remeasured after each cell so the scroll area grows as cells
			// appear, one every 0.03 seconds.
			invitedFriendsScrollArea.ContentLength = invitedFriendsScrollArea.MeasureContentLength();
			
			yield return new WaitForSeconds(0.03f);
		}
		
		
		// Unsubscribing once the list is built stops later invite-info events from rebuilding it.
		AVFacebook.Instance.OnReceivedInviteInfo -= FacebookReceivedInvitableFriends;
		
		throbber.SetActive(false);
	}

	/// <summary>
	/// Invites the selected friends to play.
	/// </summary>
	public void DidClickInviteSelectedFriends()
	{
		List<AVFacebookUser> usersToInvite = new List<AVFacebookUser>();
		foreach (FacebookFriendCellController cell in invitableFriendCells)
		{
			if (cell.shouldInvite)
			{
				usersToInvite.Add(cell.facebookUser);
			}
		}
		// Cells hook OnInvitedFriends when clicked, so the ID list in the reply decides which
		// cells record the invite.
		AVFacebook.Instance.InviteUsers(usersToInvite, "Beat the Bad Guy", "Come and play Beat the Bad Guy with me.");
	}
	
	/// <summary>
	/// Invites all friends to play
	/// </summary>
	public void DidClickInviteAllFriends()
	{
		foreach (FacebookFriendCellController cell in invitableFriendCells)
		{
			cell.InviteFromInviteAll();
		}
		DidClickInviteSelectedFriends();
	}
	
	public void DidClickShareOnFacebook()
	{
		hud.DidClickHideMenu();
		AVFacebook.Instance.OpenPostDialog("Beat the Bad Guy", "Beat the bad guy until he surrenders.", "http://share.example/beat-the-bad-guy");
		// Removing before adding keeps one DidShareMessage handler across repeated shares.
		AVFacebook.Instance.OnPostSuccess -= DidShareMessage;
		AVFacebook.Instance.OnPostSuccess += DidShareMessage;
	}
	
	void DidShareMessage()
	{
		GoogleAnalytics.Instance.LogEvent("Facebook", "Shared link");
	}
	
	public void DidClickPlayAsGuest()
	{
		GoogleAnalytics.Instance.LogEvent("Facebook", "Play as guest");
		Singleton<FacebookLoginController>.Instance.Hide();
	}
	
	public void DidClickLogin()
	{
		GoogleAnalytics.Instance.LogEvent("Facebook", "Login at startup");
		AVFacebook.Instance.Login();
		Singleton<FacebookLoginController>.Instance.Hide();
	}
}
