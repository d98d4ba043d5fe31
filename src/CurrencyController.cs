using UnityEngine;
using System;
using System.Text.RegularExpressions;
using System.Globalization;
using TorriRo;

public class CurrencyController : Singleton<CurrencyController> 
{
	public BoxCollider buttonCollider;
	public tk2dTextMesh coinLabel;
	public float _coins = 0;
	public tk2dTextMesh gemsLabel;
	public float _gems = 0;
	
	
	/// <summary>
	/// Adds the coins.
	/// </summary>
	/// <param name='coins'>
	/// Coins.
	/// </param>
	public void AddCoins(float coins)
	{
		if (coins < 0)
		{
			throw new ArgumentException("Coins must be greater than zero");
		}
		
		// The statistic receives the amount truncated to int.
		Singleton<StatisticsController>.Instance.AddToStat(Statistic.CoinsEarned, (int)coins);
		this.coins += coins;
	}
	
	/// <summary>
	/// The number of coins
	/// </summary>
	public float coins
	{
		get
		{
			return _coins;
		}
		// Every balance change passes through here. It caps the value at 2,000,000,000, refreshes
		// the label and schedules a save.
		protected set
		{
			// Cap coins
			if (value > 2000000000)
			{
				value = 2000000000;
			}
			
			_coins = value;
			
			// "#,#" renders a balance that rounds to zero as an empty string, so "0" is written
			// directly.
			if (coins < 0.5f)
			{
				coinLabel.text = "0";
			}
			else
			{
				NumberFormatInfo nfi = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
	 			nfi.NumberGroupSeparator = " ";
				// A space group separator shows 1234567 as "1 234 567".
				coinLabel.text = _coins.ToString("#,#", nfi);
			}
			AVPrefs.SetFloat("Coins", _coins);
			AVPrefs.ScheduleSave();
		}
	}
	
	/// <summary>
	/// Adds the gems.
	/// </summary>
	/// <param name='gems'>
	/// Gems.
	/// </param>
	public void AddGems(float gems)
	{
		if (gems < 0)
		{
			throw new ArgumentException("Gems must be greater than zero");
		}
		
		Singleton<StatisticsController>.Instance.AddToStat(Statistic.GemsEarned, (int)gems);
		
		this.gems += gems;
	}
	
	private float gems
	{
		get
		{
			return _gems;
		}
		set
		{
			// Cap gems 
			if (value > 2000000000)
			{
				value = 2000000000;
			}
			
			_gems = value;
			
			if (gems == 0)
			{
				gemsLabel.text = "0";
			}
			else
			{
				NumberFormatInfo nfi = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
	 			nfi.NumberGroupSeparator = " ";
				gemsLabel.text = _gems.ToString("#,#", nfi);
			}
			AVPrefs.SetFloat("Gems", _gems);
			AVPrefs.ScheduleSave();
		}
	}
	
	void Start() 
	{
		if (!AVPrefs.HasKey("Coins"))
		{ 
			coins = 0;
			coinLabel.text = "0";
		}
		else
		{
			coins = AVPrefs.GetFloat("Coins", 0);
		}
		if (!AVPrefs.HasKey("Gems"))
		{
			gems = 0;
			gemsLabel.text = "0";
		}
		else
		{
			gems = AVPrefs.GetFloat("Gems", 0);
		}
	}
	
	/// <summary>
	/// Spends the given amount of coins.
	/// if spend succeeds returns true
	/// returns false if spend fails
	/// </summary>
	public bool Spend(int cost)
	{
		// An insufficient balance returns false before the negative-cost check runs.
		if (_coins < cost)
		{
			return false;
		}
		
		if ( cost < 0)
		{
			throw new ArgumentException("Cost must be greater than zero");
		}
		
		coins -= cost;
		
		return true;
	}
	
	public bool SpendGems(int cost)
	{
		if( _gems < cost)
		{
			return false;
		}
		
		if ( cost < 0)
		{
			throw new ArgumentException("Cost must be greater than zero");
		}
		
		gems -= cost;
		return true;
	}
	
	void Update() 
	{
		UpdateTransforms();
	}
	
	void UpdateTransforms()
	{
		// Set position of coin label
		Vector3 gemLabelPosition = coinLabel.transform.localPosition;
		// The coin label sits left of the gems label by that label's width plus 1 unit.
		gemLabelPosition.x = -(gemsLabel.renderer.bounds.size.x + 1);
		coinLabel.transform.localPosition = gemLabelPosition;
		
		// Set size of button collider
		float width = coinLabel.renderer.bounds.size.x + gemsLabel.renderer.bounds.size.x;
		width += 1.7f; // Magic number for padding, etc
		
		buttonCollider.size = new Vector3(width, buttonCollider.size.y, buttonCollider.size.z);
		// The collider spans both labels plus 1.7 units. It is centred at minus half its width, so
		// it extends left from the origin.
		buttonCollider.center = new Vector3(-(width / 2), buttonCollider.center.y, buttonCollider.center.z);
	}
	
	/// <summary>
	/// Gets the price from a string.
	/// "$5 USD" becomes 5.00
	/// </summary>
	public static decimal GetDecimalPriceFromPriceString(string input)
	{
		// Remove all non-numeric characters from the string
		input = Regex.Replace(input, "[^\\d.-]", string.Empty);
		decimal price;
		
		if (!decimal.TryParse(input, NumberStyles.Currency, CultureInfo.InvariantCulture, out price))
		{
			throw new FormatException("Could not parse decimal");
		}
		
		return price;
	}
}
