/*
 * Shows one invitable Facebook friend as a list row: name, profile picture, alternating background
 * tint, and either an invite checkbox or a poke button, depending on whether an invite time is
 * stored for that user name. Assigning facebookUser loads the stored time and redraws the row.
 * DidClickInvite toggles the selection that FacebookFriendsController reads, and sent-invite
 * events from AVFacebook store a new time under "InviteFBFriend_" plus the user name and redraw
 * the row.
 */
using UnityEngine;
using System.Collections.Generic;
using TorriRo;
using System;

[ExecuteInEditMode]
public class FacebookFriendCellController : MonoBehaviour 
{
	[HideInInspector]
	public MeshRenderer face;
	
	[HideInInspector]
	public tk2dTextMesh nameLabel;
	
	[HideInInspector]
	public tk2dTextMesh dateLabel;
	
	[HideInInspector]
	public tk2dSprite backgroundSprite;
	
	[HideInInspector]
	public Color oddColorBackgroundTint, evenColorBackgroundTint;
	
	[HideInInspector]
	public GameObject inviteButton, pokeButton;
	
	[HideInInspector]
	public Material faceMaterial;
	
	[HideInInspector]
	public int index = 1;
	
	/// <summary>
	/// The player name to show
	/// </summary>
	private string playerName = "-";
	
	/// <summary>
	/// The last invite time
	/// </summary>
	private Nullable<DateTime> lastInviteTime;
	
	
	/// <summary>
	/// Gets a value indicating whether this <see cref="FacebookFriendCellController"/> should be invited
	/// </summary>
	public bool shouldInvite
	{
		get
		{
			return _shouldInvite;
		}
		set
		{
			_shouldInvite = value;
		}
	}

	private bool _shouldInvite = false;
	
	private AVFacebookUser _user;
	/// <summary>
	/// Gets or sets the facebook user that this cell displays
	/// </summary>
	public AVFacebookUser facebookUser
	{
		get
		{
			return _user;
		}
		set
		{
			_user = value;
			// Removing before adding keeps a single UpdateUserInfo handler when the same user is
			// assigned again.
			_user.OnProfilePictureDownloaded -= UpdateUserInfo;
			_user.OnProfilePictureDownloaded += UpdateUserInfo;
			
			string invitedPrefKey = "InviteFBFriend_" + facebookUser.UserName;
			double inviteTime = 0;
			
			if (AVPrefs.HasKey(invitedPrefKey))
			{
				// The stored value is seconds counted from new DateTime() (year 1), as written by
				// HandleInvite, so adding them back to new DateTime() rebuilds the invite time.
				inviteTime = double.Parse(AVPrefs.GetString(invitedPrefKey, string.Empty));
				lastInviteTime = new DateTime().AddSeconds(inviteTime);
			}
			
			UpdateUserInfo(null);
		}
	}
	
	void Start() 
	{
	}
	
	void UpdateUserInfo(Texture2D tex)
	{
		if (this.gameObject == null)
		{ 
			return; 
		}
		
		nameLabel.text = playerName;
		gameObject.name = index + "_Cell";
		nameLabel.text = _user.UserName;
		// Friends never invited get the select box; friends with a stored time get the poke button
		// instead.
		inviteButton.SetActive(!lastInviteTime.HasValue);
		pokeButton.SetActive(lastInviteTime.HasValue);
		face.material.shader = Shader.Find("tk2d/BlendVertexColor");
		
		face.material.mainTexture = facebookUser.ProfilePicture;
		
		if (index % 2 == 0)
		{
			backgroundSprite.color = evenColorBackgroundTint;
		}
		else
		{
			backgroundSprite.color = oddColorBackgroundTint;
		}
		
		if (lastInviteTime.HasValue)
		{
			dateLabel.text = "Last Invited: " + RelativeDate(lastInviteTime.HasValue ? lastInviteTime.Value : new DateTime());
		}
	}
	
	/// <summary>
	/// Invites this user to play
	/// </summary>
	public void DidClickInvite()
	{
		// Toggles the selection; FacebookFriendsController reads shouldInvite to enable its invite
		// button and to build the list of users to invite.
		shouldInvite = !shouldInvite;
		AVFacebook.Instance.OnInvitedFriends -= InviteWasSent;
		AVFacebook.Instance.OnInvitedFriends += InviteWasSent;
		
		if (inviteButton.activeInHierarchy)
		{
			tk2dButton button = inviteButton.GetComponent<tk2dButton>();
			button.buttonUpSprite = shouldInvite ? "facebook_select_box_selected" : "facebook_select_box";
			button.UpdateSpriteIds();
		}
	}
	
	public void InviteFromInviteAll()
	{
		shouldInvite = false; // Because we tap the button later
		DidClickInvite();
	}
	
	public void DidClickPoke()
	{
		AVFacebook.Instance.OnInvitedFriends -= PokeWasSent;
		AVFacebook.Instance.OnInvitedFriends += PokeWasSent;
		string inviteText = "Come and beat the bad guy";
		
		AVFacebook.Instance.InviteUsers(new List<AVFacebookUser>() { facebookUser }, "Beat the Bad Guy", inviteText);
	}
	
	void HandleInvite(bool wasPoke)
	{
		// A sent invite runs DidClickInvite once more, which flips a selected cell back to
		// unselected and restores its sprite.
		if (!wasPoke)
		{ DidClickInvite(); }
		
		lastInviteTime = DateTime.UtcNow;
		
		// Save to lastInviteTime preferences
		string invitedPrefKey = "InviteFBFriend_" + facebookUser.UserName;
		// Saved as seconds since new DateTime() so the facebookUser setter can rebuild the time
		// with AddSeconds.
		double inviteTime = (DateTime.UtcNow - new DateTime()).TotalSeconds;
		
		AVPrefs.SetString(invitedPrefKey, inviteTime.ToString());
		AVPrefs.ScheduleSave();
		
		UpdateUserInfo(null);
	}
	
	// The handlers stay subscribed, so an answer that does not name this friend is ignored.
	void PokeWasSent(List<string> friends)
	{
		if (friends.Contains(facebookUser.ID))
			HandleInvite(true);
	}
	
	void InviteWasSent(List<string> friends)
	{
		if (friends.Contains(facebookUser.ID))
			HandleInvite(false);
	}
	
	public string RelativeDate(DateTime theDate)
	{
		Dictionary<long, string> thresholds = new Dictionary<long, string>();
        int minute = 60;
        int hour = 60 * minute;
        int day = 24 * hour;
        thresholds.Add(60, "Just Now");
        thresholds.Add(minute * 2, "a minute ago");
        thresholds.Add(45 * minute, "{0} minutes ago");
        thresholds.Add(120 * minute, "an hour ago");
        thresholds.Add(day, "{0} hours ago");
        thresholds.Add(day * 2, "yesterday");
        thresholds.Add(day * 30, "{0} days ago");
        thresholds.Add(day * 365, "{0} months ago");
        thresholds.Add(long.MaxValue, "{0} years ago");
		
        // Thresholds are checked in the order they were added, and the first one above the elapsed
        // seconds picks the text. For example, 10800 seconds (3 hours) passes 60, 120, 2700 and
        // 7200, stops at 86400, and gives "3 hours ago" from t.Hours. Texts without {0}, such as
        // "yesterday", ignore numberValue.
        long since = (long)((DateTime.UtcNow - theDate).TotalSeconds);
        foreach (long threshold in thresholds.Keys)
		{
            if (since < threshold)
			{
				TimeSpan t = DateTime.UtcNow - theDate;
				string value = thresholds[threshold];
				int numberValue =
					t.Days >= 365 ? t.Days / 365 :
						t.Days >= 30 ? t.Days / 30 :
						t.Days > 0 ? t.Days :
						t.Hours > 0 ? t.Hours :
						t.Minutes > 0 ? t.Minutes :
						t.Seconds > 0 ? t.Seconds :
						0;
				return string.Format(value, numberValue.ToString());
            }
        }
		
        return string.Empty;
	}
}
