/*
 * Checks the coin and gem balances held by the scene's currency object. Labels group thousands
 * with spaces and negative amounts throw. Balances stop at two billion, come back after a relaunch
 * through saved prefs, and store price text parses to decimals.
 */
using System;
using UnityEngine;
using Xunit;

public class CurrencyTests : GameTest
{
	[Fact]
	public void CoinsAndGemsAreEarnedSpentAndShown()
	{
		MainScene s = Play();
		Assert.Equal("0", s.coinLabel.text);
		Assert.Equal("0", s.gemsLabel.text);
		s.currency.AddCoins(1234567);
		s.currency.AddGems(1500);
		Assert.Equal("1 234 567", s.coinLabel.text);
		Assert.Equal("1 500", s.gemsLabel.text);
		Assert.True(s.currency.Spend(1234567));
		Assert.True(s.currency.SpendGems(500));
		Assert.Equal("0", s.coinLabel.text);
		Assert.Equal("1 000", s.gemsLabel.text);
		// The earned statistics keep the total added, not the balance left after spending.
		Assert.Equal("1234567", s.statistics.GetStatValue(Statistic.CoinsEarned));
		Assert.Equal("1500", s.statistics.GetStatValue(Statistic.GemsEarned));
		// A fraction of 0.4 leaves the label at 0.
		s.currency.AddCoins(0.4f);
		Assert.Equal("0", s.coinLabel.text);
	}

	[Fact]
	public void NegativeAmountsThrowAndShortBalancesRefuse()
	{
		MainScene s = Play();
		s.currency.AddCoins(100);
		s.currency.AddGems(10);
		Assert.Throws<ArgumentException>(() => s.currency.AddCoins(-1));
		Assert.Throws<ArgumentException>(() => s.currency.AddGems(-1));
		Assert.Throws<ArgumentException>(() => s.currency.Spend(-1));
		Assert.Throws<ArgumentException>(() => s.currency.SpendGems(-1));
		// Spending more than the balance returns false and changes neither the labels nor the
		// earned count.
		Assert.False(s.currency.Spend(101));
		Assert.False(s.currency.SpendGems(11));
		Assert.Equal("100", s.coinLabel.text);
		Assert.Equal("10", s.gemsLabel.text);
		Assert.Equal("100", s.statistics.GetStatValue(Statistic.CoinsEarned));
	}

	[Fact]
	public void BalancesAreCappedAtTwoBillion()
	{
		MainScene s = Play();
		// Two adds of 1.5 billion would make 3 billion, but coins stop at 2 000 000 000; the 2.1
		// billion gems stop at the same cap.
		s.currency.AddCoins(1500000000);
		s.currency.AddCoins(1500000000);
		s.currency.AddGems(2100000000);
		Assert.Equal(2000000000f, s.currency.coins);
		Assert.Equal("2 000 000 000", s.coinLabel.text);
		Assert.Equal("2 000 000 000", s.gemsLabel.text);
	}

	[Fact]
	public void BalancesAreSavedAndRestoredOnTheNextLaunch()
	{
		MainScene s = Play();
		s.currency.AddCoins(4321);
		s.currency.AddGems(12);
		s.currency.Spend(321);
		// Six seconds of play let the balances reach PlayerPrefs. The stored Preferences string
		// goes through the same reversible cipher to be read, and it holds 4321 - 321 = 4000
		// coins.
		EngineHost.RunFor(6f);
		string stored = TorriRo.Utility.SimpleReversibleStringCipher(PlayerPrefs.GetString("Preferences"));
		Assert.Contains("\"Coins\":\"4000\"", stored);
		Assert.Contains("\"Gems\":\"12\"", stored);

		EngineHost.Clear();
		s = Play();
		Assert.Equal("4 000", s.coinLabel.text);
		Assert.Equal("12", s.gemsLabel.text);
		Assert.True(s.currency.Spend(4000));
		Assert.False(s.currency.Spend(1));
	}

	[Fact]
	public void PricesAreReadFromStoreText()
	{
		// Symbols and currency codes are ignored and commas read as thousands separators, so
		// "US$1,299.99" gives 1299.99. Text with no number throws FormatException.
		Assert.Equal(5m, CurrencyController.GetDecimalPriceFromPriceString("$5 USD"));
		Assert.Equal(0.99m, CurrencyController.GetDecimalPriceFromPriceString("£0.99"));
		Assert.Equal(1299.99m, CurrencyController.GetDecimalPriceFromPriceString("US$1,299.99"));
		Assert.Throws<FormatException>(() => CurrencyController.GetDecimalPriceFromPriceString("Free"));
	}
}
