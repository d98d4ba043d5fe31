/*
 * Shows one friend-invite reward slot: a numbered row with a coin, gem or spin prize that becomes
 * claimable once enough invited friends play. FacebookFriendsController assigns facebookUser in
 * order, and Update compares index with its numberOfFriendsPlayingTheGame to choose between the
 * invite and claim buttons. A claim is remembered under "FBClaimedPrize_" plus the user name.
 */
using UnityEngine;
using TorriRo;

[ExecuteInEditMode]
public class FacebookGiftCellController : MonoBehaviour 
{
	public enum PrizeType
	{
		Coin,
		Gem,
		Spin
	}
	
	[HideInInspector]
	public MeshRenderer face;
	
	[HideInInspector]
	public Texture2D defaultFace;
	
	[HideInInspector]
	public tk2dSprite prizeSprite;
	
	[HideInInspector]
	public tk2dTextMesh indexLabel;
	
	[HideInInspector]
	public tk2dTextMesh nameLabel;
	
	[HideInInspector]
	public tk2dTextMesh prizeValueLabel;

	[HideInInspector]
	public tk2dSprite backgroundSprite;
	
	[HideInInspector]
	public Color oddColorBackgroundTint, evenColorBackgroundTint;
	
	[HideInInspector]
	public GameObject inviteButton, claimButton;
	
	public PrizeType prizeType = PrizeType.Coin;
	
	public int index = 1;
	
	public int prizeValue = 100;
	
	private bool isPrizeClaimed = false;
	
	/// <summary>
	/// The facebook user to show the reward for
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
			UpdateUserInfo(null);
			
			string tookPrizePrefKey = "FBClaimedPrize_" + _user.UserName;
			// If a prize was already claimed for this user name, the cell is greyed and marked
			// claimed without paying out.
			if (AVPrefs.GetBool(tookPrizePrefKey, false))
			{
				ClaimWithoutPrize();
			}
			
			_user.OnProfilePictureDownloaded -= UpdateUserInfo;
			_user.OnProfilePictureDownloaded += UpdateUserInfo;
		}
	}
	
	private AVFacebookUser _user;
	
	void Start()
	{
		if (!Application.isPlaying)
		{
			// Outside play mode the shared material is changed, so the editor does not create a
			// per-renderer material copy.
			face.sharedMaterial.mainTexture = defaultFace;
		}
		else
		{
			face.material.mainTexture = defaultFace;
			UpdateUI();
		}
	}
	
	void UpdateUserInfo(Texture2D tex)
	{
		if (_user == null)
		{
			// With no user, the GameObject is named "-" and the default face is shown.
			name = "-";
			face.material.mainTexture = defaultFace;
			face.material.shader = Shader.Find("tk2d/BlendVertexColor");
		}
		else
		{
			name = index + "_Cell";
			nameLabel.text = _user.UserName;
			face.material.mainTexture = _user.ProfilePicture;
		}
		
	}
	
	void Update()
	{
		// The invite button appears only on the next free slot and the claim button on every
		// filled, unclaimed slot: with 2 friends playing, cells 1 and 2 show claim and cell 3
		// shows invite.
		inviteButton.SetActive(index == Singleton<FacebookFriendsController>.Instance.numberOfFriendsPlayingTheGame + 1);
		claimButton.SetActive(index < Singleton<FacebookFriendsController>.Instance.numberOfFriendsPlayingTheGame + 1 && !isPrizeClaimed);
	}
	
	void UpdateUI()
	{
		indexLabel.text = index.ToString();
		prizeValueLabel.text = prizeValue.ToString();
		
		if (prizeType == PrizeType.Coin)
		{
			prizeSprite.SetSprite("coin");
		}
		else if (prizeType == PrizeType.Gem)
		{
			prizeSprite.SetSprite("gem");
		}
		else if (prizeType == PrizeType.Spin)
		{
			prizeSprite.SetSprite("wheel_spin_wheel_icon");
		}
		
		
		name = index + "_Cell";
		
		if (index % 2 == 0)
		{
			backgroundSprite.color = evenColorBackgroundTint;
		}
		else
		{
			backgroundSprite.color = oddColorBackgroundTint;
		}
	}
	
	/// <summary>
	/// Claims the prize, but doesn't award it.
	/// Used if the user has failed some conditions (such as caching issues), etc
	/// </summary>
	private void ClaimWithoutPrize()
	{
		isPrizeClaimed = true;
		prizeSprite.color = Color.grey;
		prizeValueLabel.color = Color.grey;
		
		string tookPrizePrefKey = "FBClaimedPrize_" + _user.UserName;
		AVPrefs.SetBool(tookPrizePrefKey, true);
		AVPrefs.ScheduleSave();
		
		UpdateUserInfo(null);
	}
	
	/// <summary>
	/// Claims the FB challenge reward
	/// </summary>
	public void Claim()
	{
		// The claim is flagged and saved before the reward is paid, so a negative prizeValue makes
		// AddCoins or AddGems throw after the claim is already stored.
		ClaimWithoutPrize();
		
		if (prizeType == PrizeType.Coin)
		{
			Singleton<CurrencyController>.Instance.AddCoins(prizeValue);
		}
		else if (prizeType == PrizeType.Gem)
		{
			Singleton<CurrencyController>.Instance.AddGems(prizeValue);
		}
		else if (prizeType == PrizeType.Spin)
		{
			Singleton<SpinCountController>.Instance.spins += prizeValue;
		}
	}
}
