using UnityEngine;

namespace TorriRo
{
	/// <summary>
	/// A Facebook user as the game knows them: the player, a friend with a score, or a friend who
	/// can be invited (with the address of their picture).
	/// </summary>
	public class AVFacebookUser
	{
		public string ID;
		public string UserName;
		public int Score;
		public string invitePhotoURL;
		public Texture2D ProfilePicture;
		public bool DownloadFailed;

		// Called with the picture once it has been downloaded.
		public System.Action<Texture2D> OnProfilePictureDownloaded;

		public AVFacebookUser(string id, string userName, int score)
		{
			ID = id;
			UserName = userName;
			Score = score;
		}

		public AVFacebookUser(string id, string userName, int score, string photoURL, bool downloadFailed) : this(id, userName, score)
		{
			invitePhotoURL = photoURL;
			DownloadFailed = downloadFailed;
		}
	}
}
