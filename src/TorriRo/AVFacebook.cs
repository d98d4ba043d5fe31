/*
 * Wraps the Facebook SDK's static FB calls in one lazily created MonoBehaviour that handles login
 * and logout, feed posts, score publishing, a friend leaderboard and app invites. Each SDK request
 * finishes in a callback that updates the cached friend list, invite list or current user profile
 * and then raises one of the public System.Action events. In-flight flags stop duplicate login,
 * score and invitable-friend requests. FB.Init must run before anything else, which the Instance
 * getter does through Initialize. AVPrefs keeps whether the user has ever signed in, plus the
 * dates of the last post and the last invite.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

namespace TorriRo
{
	public class AVFacebook : MonoBehaviour
	{
		#region members

		/// <summary>
		/// Pref keys. The last-post and last-invite keys hold a date written with DateTime.ToString
		/// and read back with DateTime.Parse.
		/// </summary>
		private const string prefkey_FirstSignIn = "FBFirstSignIn";
		private const string prefkey_LastPostTime = "FBLastPostTime";
		private const string prefkey_LastInviteTime = "FBLastInviteTime";
		
		/// <summary>
		/// Set from the SDK's hide-Unity callback. It is true while a Facebook dialog covers the
		/// game.
		/// </summary>
		private bool m_IsGameViewObscured;
		
		private List<AVFacebookUser> m_FriendList;
		private List<AVFacebookUser> m_InviteList;
		private AVFacebookUser m_CurrentUserProfile;
		
		/// <summary>
		/// In-flight guards. Each is set when its request starts and cleared first thing in its
		/// callback.
		/// </summary>
		private bool m_RequestingFriendScores;
		private bool m_RequestingInvitableFriends;
		private bool m_HasUserSignedInPreviously;
		private bool m_RequestedFriends;
		private bool m_IsLoggingIn;
		private bool m_CheckFacebookLikeOnceLoggedIn;
		private static AVFacebook _Instance;
		
		#endregion
		
		#region public properties
		public static AVFacebook Instance
		{
			get
			{
				// The first access builds a GameObject named AVFacebook, adds this component and
				// starts SDK initialisation. Later accesses return that same component.
				if(_Instance == null)
				{
					_Instance = new GameObject().AddComponent<AVFacebook>();
					_Instance.name = "AVFacebook";
					_Instance.Initialize();          
				}
				
				return _Instance;
			}
		}
       
		#endregion
		
		#region event handlers
		
		/// <summary>
		/// Subscribers are optional. Each Send helper below checks for null before invoking.
		/// </summary>
		public System.Action OnLoggedIn;
		public System.Action OnFirstSignIn;
		public System.Action OnLoggedOut;
		public System.Action OnPostSuccess;
		public System.Action OnInviteSuccess;
		public System.Action OnFacebookPageLiked;
		public System.Action OnFacebookPageNotLiked;
		public System.Action<bool> OnGameViewObscured;
		public System.Action<AVFacebookUser[]> OnReceivedFriendInfo;
		public System.Action<List<string>> OnInvitedFriends;
		public System.Action<AVFacebookUser[]> OnReceivedInviteInfo;
        
		
		void SendOnLoggedInEvent()
		{
			if(OnLoggedIn != null){
				
				Debug.Log("FB init done sending loginevent");
				OnLoggedIn();
			}
		}
		void SendOnFirstSignInEvent()
		{
			if(OnFirstSignIn != null){
				OnFirstSignIn();
			}
		}
		void SendOnLoggedOutEvent()
		{
			if(OnLoggedOut != null){
				OnLoggedOut();
			}
		}
		void SendOnPostSuccessEvent()
		{
			if(OnPostSuccess != null){
				OnPostSuccess();
			}
		}
		void SendOnInviteSuccessEvent()
		{
			if(OnInviteSuccess != null){
				OnInviteSuccess();
			}
		}
		void SendFacebookPageLikedSuccessEvent()
		{
			if(OnFacebookPageLiked != null){
				OnFacebookPageLiked();
			}
		}
		void SendFacebookPageNotLikedEvent()
		{
			if(OnFacebookPageNotLiked != null){
				OnFacebookPageNotLiked();
			}
		}
		
		void SendOnGameViewObscuredEvent(bool flag)
		{
			if(OnGameViewObscured != null){
				OnGameViewObscured(flag);
			}
		}
		void SendOnReceivedFriendInfo(AVFacebookUser[] scores)
		{
			if(OnReceivedFriendInfo != null){
				OnReceivedFriendInfo(scores);
			}
		}
		
		#endregion
		
		#region Setup
		public void Initialize()
		{
			// Initialisation finishes through OnInitializationComplete. OnHideUnity is called
			// whenever the SDK shows or hides its overlay.
			FB.Init(OnInitializationComplete, OnHideUnity);
			m_HasUserSignedInPreviously	= AVPrefs.GetBool(prefkey_FirstSignIn, false);
		}
		
		void OnInitializationComplete()
		{			
			// A session that is already logged in at init gets the same friend, invite and
			// login-event sequence as a fresh login. It does not run the first-sign-in check.
			if(IsLoggedIn()){
				RequestNewFriendScores();
				RequestInvitableFriends();
				SendOnLoggedInEvent();
			}
		}
		
		void OnHideUnity(bool isGameShown)
		{
			// The SDK reports whether the game is shown, so the value is inverted. isGameShown
			// false means obscured true.
			m_IsGameViewObscured = !isGameShown;
			SendOnGameViewObscuredEvent(!isGameShown);
		}
		
		#endregion
		
		#region login/logout
		public void Login()
		{
			// Repeated calls while a login dialog is open are ignored until OnLoginRequestFinished
			// clears m_IsLoggingIn.
			if(!IsLoggedIn() && !m_IsLoggingIn){
				m_IsLoggingIn = true;
              FB.Login("publish_actions, user_games_activity,user_friends", OnLoginRequestFinished);
			}
		}
		
		void OnLoginRequestFinished(FBResult result)
		{
			// Cleared before the error check, so a failed login can be retried.
			m_IsLoggingIn = false;
			
			if(result.Error != null && result.Error != string.Empty) {
				Debug.LogError("Facebook Login Error: " + result.Error);
				return;
			}
			
			if(IsLoggedIn()){
				AVPrefs.SetInt("FB_likes_permission",1);
				AVPrefs.Save();
				
				// The profile starts with an empty name and score 0. The name and score are filled
				// in when the score list comes back with an entry for this user ID.
				m_CurrentUserProfile = new AVFacebookUser(FB.UserId, string.Empty, 0);
				// Listeners see the login event before the first-sign-in event and before the
				// friend and invite requests start.
				SendOnLoggedInEvent();
				CheckForFirstSignIn();
				m_RequestedFriends = true;
				RequestNewFriendScores();
				RequestInvitableFriends();
			}
		}

		public bool IsLoggedIn()
		{
			return FB.IsLoggedIn;
		}
		
		public void LogOut()
		{
			FB.Logout();
			// Drops the cached friend list so no stale leaderboard survives logout.
			RemoveAllFriendScores();
			
			SendOnLoggedOutEvent();
		}
		
		public string GetCurrentUserId()
		{
			return FB.UserId;
		}
		
		public bool IsGameViewObscured()
		{
			return m_IsGameViewObscured;
		}
		
		#endregion
		
		#region misc

		public bool HasUserPreviouslySignedIn()
		{
			return m_HasUserSignedInPreviously;
		}
		
		void CheckForFirstSignIn()
		{
			// Fires OnFirstSignIn once. After that the stored pref keeps
			// m_HasUserSignedInPreviously true on later launches, so it does not fire again.
			if(!m_HasUserSignedInPreviously)
			{
				AVPrefs.SetBool(prefkey_FirstSignIn, true);
				m_HasUserSignedInPreviously = true;
				SendOnFirstSignInEvent();
			}
		}
		
		public bool HasPostedToday()
		{
			// Get the date of today
			try
			{
				// Compares calendar days, not 24-hour spans. A post stored yesterday gives 1 day
				// and returns false, and one stored today gives 0 days and returns true. A stored
				// date later than today gives a negative span and also counts as posted.
				DateTime thisDate		= System.DateTime.Now;
				DateTime dateOfToday	= thisDate.Date;
				
				// Get the last date of post/invite
				DateTime dateLastPosted = DateTime.Parse(AVPrefs.GetString(prefkey_LastPostTime, string.Empty));
				
				// Check
				TimeSpan tspn	= dateOfToday - dateLastPosted.Date;
				
				if(tspn.Days > 0)
					return false;
			}
			catch (Exception e){
				// Any failure to read or parse the stored date falls through to false, so the user
				// is treated as not having posted.
				AVDebug.DumpException(e);
				return false;
			}
			
			return true;
		}
		
		public bool HasInvitedFriendsToday()
		{
			// Get the date of today
			try
			{
				// Same day-based check as HasPostedToday, but against the last invite date
				// recorded in OnInviteDialogRequestFinished.
				DateTime thisDate		= System.DateTime.Now;
				DateTime dateOfToday	= thisDate.Date;
				
				// Get the last date of post/invite
				DateTime dateLastPosted = DateTime.Parse(AVPrefs.GetString(prefkey_LastInviteTime, string.Empty));
				
				// Check
				TimeSpan tspn	= dateOfToday - dateLastPosted.Date;
				
				if(tspn.Days > 0)
					return false;
			}
			catch (Exception e){
				AVDebug.DumpException(e);
				return false;
			}
			
			return true;
		}
        #endregion
		#region posting/publishing
		public void OpenPostDialog(string name,string caption, string link)
		{
			string nameTXT	= name;
			string captionTXT	= caption;
			
			// Only the link, name and caption are filled in. Every other feed field is empty, and
			// the result goes to OnPostDialogRequestFinished.
			FB.Feed(string.Empty,link,nameTXT,captionTXT,string.Empty,string.Empty,string.Empty,string.Empty,string.Empty,string.Empty,null,OnPostDialogRequestFinished);
		}
		
		void OnPostDialogRequestFinished(FBResult result)
		{
			if(string.IsNullOrEmpty(result.Error))
			{
				// A dialog closed without posting still comes back without an error, so
				// cancellation is detected by both "cancelled" and "true" appearing in the
				// response text.
				if(result.Text.Contains("cancelled") && result.Text.Contains("true"))
					Debug.LogError("User cancelled facebook post: " +result.Text);
				else
				{
					SendOnPostSuccessEvent();
					
					// Record last post time
					AVPrefs.SetString(prefkey_LastPostTime, DateTime.Now.Date.ToString());
				}
			}			
			else
			{
				Debug.LogError("Error while facebooked: " + result.Error);
			}
		}
		#endregion
		
		#region scores
        /// <summary>
        /// Publishes only when logged in and the new score beats the cached best. The local profile
        /// score is updated before the request is sent, and the response is not checked.
        /// </summary>
        public void PublishNewScore(int score, bool isHigherScoreBetter)
		{
            if (IsLoggedIn())
            {
                int scoreBest = GetCurrentUserScore();

                // && binds tighter than ||, so this reads (higher-better and best < score) or
                // (lower-better and best > score). With higher-better and best 100, a score of 120
                // publishes and 90 does not. With lower-better and best 30, a score of 25
                // publishes.
                if (scoreBest >= 0)
                {
                    // Only publish if it's better
                    if (isHigherScoreBetter && scoreBest < score || !isHigherScoreBetter && scoreBest > score)
                    {
                        m_CurrentUserProfile.Score = score;

                        var data = new Dictionary<string, string>();
                        data["score"] = score.ToString();

                        FB.API("/me/scores", Facebook.HttpMethod.POST, OnPublishScoreRequestFinished, data);
                    }
                }
            }
        }
		
		/// <summary>
		///	This function overrides the score checking function.
		///	Use this when you've saved your scores locally, and there can only be one and it's the last one :D
		/// </summary>
		/// <param name='score'>
		///	Your score, as an integer
		/// </param>
		public void PublishNewScoreForced(int score)
		{
			if(IsLoggedIn()){
				// Skips the comparison and overwrites the local score, even with a lower value.
				GetCurrentUser().Score	= score;
				var data = new Dictionary<string, string>();
				data["score"] = score.ToString();
				FB.API("/me/scores", Facebook.HttpMethod.POST, OnPublishScoreRequestFinished, data);
			}
		}

		public int GetCurrentUserScore()
		{
			// When no profile exists, GetCurrentUser creates one with score 0, so the second
			// branch returns 0 rather than -1.
			if(m_CurrentUserProfile != null)
				return m_CurrentUserProfile.Score;
			
			if(GetCurrentUser() != null)
				return m_CurrentUserProfile.Score;
			
			return -1;
		}
		
		void OnPublishScoreRequestFinished(FBResult r)
		{	
			// Re-sorts and re-sends the cached list without fetching new scores, whatever the
			// result.
			SortFriendScores();
          SendOnReceivedFriendInfo(GetCachedFriends());
		}
		
		public void RequestNewFriendScores() 
		{
			// When not logged in or a request is already in flight, listeners get an empty array
			// at once instead of waiting.
			if(IsLoggedIn() && !m_RequestingFriendScores){
				m_RequestingFriendScores = true;
				FB.API(FB.AppId + "/scores", Facebook.HttpMethod.GET, (FBResult result) => {
				
					// Cleared before the error check so a failed request does not block later
					// ones.
					m_RequestingFriendScores = false;
	
					if(result.Error != null && result.Error != string.Empty){
						Debug.LogError("Facebook Request Scores Error: " + result.Error + " TEXT: " + result.Text);
						return;
					}
					
					// Parse the JSON results
					JSONNode data = SimpleJSON.JSON.Parse(result.Text)["data"];						
					// Each entry of the "data" array is expected to carry user.name, user.id and
					// score. Entries are merged into the existing list, not replacing it.
					foreach(JSONNode eventNode in data.Childs){
						UpdateFriendListWithUserJSONData(eventNode);
					}
	
					SortFriendScores();
					// Makes sure the current user profile exists even if this user's ID was not in
					// the response.
					GetCurrentUser();
					// The friend-info event is raised only when the list has entries. An empty
					// response raises nothing.
					if(m_FriendList != null && m_FriendList.Count > 0){
						SendOnReceivedFriendInfo(m_FriendList.ToArray());
					}
					
				});	
			} else {
				SendOnReceivedFriendInfo(new AVFacebookUser[0]);
				Debug.LogWarning("Facebook Error: Attempted to get scores whilst not logged in. / Already requesting scores");
			}
		}
		
		void SortFriendScores()
		{
			if(m_FriendList == null)
				return;
			
			// Sort from highest score to lowest score
			m_FriendList.Sort(delegate(AVFacebookUser p1, AVFacebookUser p2)  {
				// Comparing p2 to p1 sorts in descending order, so scores 10, 50, 30 become 50,
				// 30, 10.
				return p2.Score.CompareTo(p1.Score);
			});
		}

		
		void CompleteGetUserLikesRequest()
		{
		}
		
		void UpdateFriendListWithUserJSONData(JSONNode eventNode)
		{
			if(eventNode != null){
				if(m_FriendList == null){
					m_FriendList = new List<AVFacebookUser>();
				}
				
				string 	_name 		= eventNode["user"]["name"].Value;
				string  _userID 	= eventNode["user"]["id"].Value;
				int		_score 		= 0; 
				// A missing or non-numeric score leaves _score at 0.
				int.TryParse(eventNode["score"].Value, out _score);

				UpdateFriendData(_name, _userID, _score);
			
			} else {
				Debug.LogError("Facebook Request Scores Error: JSON Node was null/empty");
			}
		}
		
		void UpdateFriendData(string name, string userID, int score)
		{
			// Entries with an empty or null ID are ignored. m_FriendList must already exist, which
			// UpdateFriendListWithUserJSONData ensures.
			if(userID != null && userID != string.Empty){
				if(userID == FB.UserId)
				{
					// The current user's profile takes the incoming score and name as they are,
					// even when the score is lower than the cached one.
					GetCurrentUser().Score = score;
					GetCurrentUser().UserName = name;
				}
				for(int i = 0; i < m_FriendList.Count; i++)
				{
					if(m_FriendList[i].ID.CompareTo(userID) == 0){
						// Duplicate IDs keep one entry with the highest score seen. With a cached
						// 50 and an incoming 40, the score stays 50, and the name is never
						// updated.
						if(score > m_FriendList[i].Score){
							m_FriendList[i].Score = score;
						}
						return;
					}
				}
				
				m_FriendList.Add(new AVFacebookUser(userID, name, score));
			}	
		}
		
		public AVFacebookUser GetCurrentUser()
		{
			if(m_CurrentUserProfile == null)
				m_CurrentUserProfile = new AVFacebookUser(FB.UserId, string.Empty, 0);
			
			return m_CurrentUserProfile;
		}
		
		public bool HasFriendScoresAvailable()
		{
			if(m_FriendList != null && m_FriendList.Count > 0)
				return true;
			
			return false;
		}
		
		public AVFacebookUser[] GetCachedFriends()
		{
			if(m_FriendList == null)
				m_FriendList = new List<AVFacebookUser>();
			
			// Returns a new array, so callers can't change the cached list through it.
			return m_FriendList.ToArray();
		}

		public void RemoveAllFriendScores()
		{
			if(m_FriendList != null && m_FriendList.Count > 0)
			{
				m_FriendList.Clear();
				// Nulling the list makes HasFriendScoresAvailable return false and lets later
				// callers rebuild it.
				m_FriendList = null;
			}
		}
		#endregion
		
		#region invites
		public List<AVFacebookUser> GetInvitableFriends()
		{
			if(m_InviteList == null)
				m_InviteList = new List<AVFacebookUser>();
			
			// Returns the live list, not a copy, so callers that change it change the cache.
			return m_InviteList;
		}

		void SendOnInvitedFriends(List<string> ids)
		{
			if(OnInvitedFriends != null)
				OnInvitedFriends(ids);
		}

		public void InviteAllUsers(string title, string message)
		{
			// GetInvitableFriends makes the list when none has come yet.
			string[] _invites = new string[GetInvitableFriends().Count];
			
			for(int i = 0; i < m_InviteList.Count;i++)
				_invites[i] = m_InviteList[i].ID;
			
			Facebook.FacebookDelegate callback = OnInviteDialogRequestFinished;
			// Sends one request to every cached invitable friend. The result is handled by
			// OnInviteDialogRequestFinished.
			FB.AppRequest(message, _invites, string.Empty, null, null, string.Empty, string.Empty, callback);
		}

		public void InviteUsers(List<AVFacebookUser> thisInvite, string title, string message)
		{
			string[] _invites = new string[thisInvite.Count];
			
			for(int i = 0; i < thisInvite.Count;i++)
				_invites[i] = thisInvite[i].ID;
			
			Facebook.FacebookDelegate callback = OnInviteDialogRequestFinished;
			FB.AppRequest(message, _invites, string.Empty, null, null, string.Empty, string.Empty, callback);
		}
		
		void OnInviteDialogRequestFinished(FBResult result)
		{
			if(result == null)
				return;
			
			Debug.Log(result.Text);
			// The response's "to" array holds the IDs the request was sent to.
			JSONNode data = SimpleJSON.JSON.Parse(result.Text)["to"];	
			
			List<string> ids = new List<string>();
			
			for(int i=0; i < data.Count; i++){
				ids.Add(data[i]);
				Debug.Log(data[i]);
			}
			
			// Only a dialog that was sent to someone is an invite: record last invite time and
			// report the success
			if(ids.Count > 0)
			{
				AVPrefs.SetString(prefkey_LastInviteTime, DateTime.Now.Date.ToString());
				SendOnInviteSuccessEvent();
			}
			
			// Listeners always get the ID list, even when it is empty.
			SendOnInvitedFriends(ids);
		}
		
		public void RequestInvitableFriends() 
		{
			if(IsLoggedIn() && !m_RequestingInvitableFriends){
				m_RequestingInvitableFriends = true;
				// Follows the same pattern as RequestNewFriendScores. It merges the response into
				// m_InviteList, starts picture downloads, and raises the event only when entries
				// exist.
				FB.API("me/invitable_friends", Facebook.HttpMethod.GET, (FBResult result) => {
					
					// Cleared first, as for scores, so an error does not block later requests.
					m_RequestingInvitableFriends = false;
					
					if(result.Error != null && result.Error != string.Empty){
						Debug.LogError("Facebook Request Invitable Friends Error: " + result.Error + " TEXT: " + result.Text);
						return;
					}
					
					Debug.Log(result.Text);
					
					// Parse the JSON results
					JSONNode data = SimpleJSON.JSON.Parse(result.Text)["data"];						
					foreach(JSONNode eventNode in data.Childs){
						UpdateInviteListWithUserJSONData(eventNode);
					}
					
					CheckForInvitePictureToDownload();
					
					if(m_InviteList != null && m_InviteList.Count > 0){
						SendOnReceivedInviteInfo(m_InviteList.ToArray());
					}
					
				});	
			} else {
				// When not logged in or a request is already in flight, listeners get an empty
				// array at once.
				SendOnReceivedInviteInfo(new AVFacebookUser[0]);
				Debug.LogWarning("Facebook Error: Attempted to get invites whilst not logged in. / Already requesting scores");
			}
		}
		
		void SendOnReceivedInviteInfo(AVFacebookUser[] scores) 
		{
			if(OnReceivedInviteInfo != null){
				OnReceivedInviteInfo(scores);
			}
		}

		void UpdateInviteListWithUserJSONData(JSONNode eventNode)
		{
			if(eventNode != null){
				if(m_InviteList == null){
					m_InviteList = new List<AVFacebookUser>();
				}
				
				string 	_name 		= eventNode["name"].Value;
				string  _userID 	= eventNode["id"].Value;
				// Each invitable friend's picture URL is nested under picture.data.url.
				string	_picURL		= ((JSONNode)eventNode["picture"]["data"]["url"]);
				int		_score 		= 0; 
				
				UpdateInviteData(_name, _userID, _score,_picURL);
				
			} else {
				Debug.LogError("Facebook Request invite Error: JSON Node was null/empty");
			}
		}
		
		void UpdateInviteData(string name, string userID, int score, string picURL)
		{
			if(userID != null && userID != string.Empty){
				for(int i = 0; i < m_InviteList.Count; i++)
				{
					// The first entry for an ID is kept. Later duplicates only raise the score,
					// and the score is always 0 here.
					if(m_InviteList[i].ID.CompareTo(userID) == 0){
						if(score > m_InviteList[i].Score){
							m_InviteList[i].Score = score;
						}
						return;
					}
				}
				
				m_InviteList.Add(new AVFacebookUser(userID, name, score,picURL,false));
			}	
		}

		public void CheckForInvitePictureToDownload()
		{			
			if(m_InviteList == null)
				return;
			
			for(int i = 0; i < m_InviteList.Count;i++)
			{
				// Starts a download for each entry that has no picture yet and has not failed
				// before. A new invite response therefore only fetches what is still missing.
				if(m_InviteList[i].ProfilePicture == null && m_InviteList[i].DownloadFailed == false)
				{
					StartCoroutine(DownloadInvite(m_InviteList[i]));
				}
			}			
		}
		IEnumerator DownloadInvite(AVFacebookUser invite)
		{
			string url 		= invite.invitePhotoURL; 
			WWW www 		= new WWW(url);
			
			// The coroutine waits here until the WWW request finishes or fails.
			yield return www;
			
			// A failed download is marked, so CheckForInvitePictureToDownload skips it.
			if(!string.IsNullOrEmpty(www.error))
			{
				invite.DownloadFailed = true;
				www.Dispose();
				yield break;
			}
			
			// On success the texture is stored on the user first, so
			// CheckForInvitePictureToDownload skips it later. Any listener on that user is then
			// notified.
			invite.ProfilePicture = www.texture;
			www.Dispose();
			
			if(invite.OnProfilePictureDownloaded != null)
				invite.OnProfilePictureDownloaded(invite.ProfilePicture);
		}
		
		#endregion
	}
}
