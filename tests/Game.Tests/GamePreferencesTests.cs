/*
 * Checks that each child's profile keeps its own coin total when the preferences file is read
 * again. It also checks that SetUser(-1) keeps the chosen profile, or falls back to another when
 * that profile was deleted.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GamePreferencesTests : SceneTest
{
	[Fact]
	public void EachChildKeepsItsOwnCoinsAcrossANewStart()
	{
		int anna = GamePreferences.AddUser(new GamePreferences.UserInfo { firstname = "Anna", age = 5 });
		int ben = GamePreferences.AddUser(new GamePreferences.UserInfo { firstname = "Ben", age = 6, boy = true });
		GamePreferences.SetUser(anna);
		RewardsService.earnCoins(7);
		GamePreferences.SetUser(ben);
		RewardsService.earnCoins(2);

		// A new start of the program reads the preferences file again.
		Host.PrefsPath = Host.PrefsPath;
		// After the reload the last selected profile, Ben, is current, with his 2 coins.
		Assert.Equal(ben, GamePreferences.GetCurrentID());
		Assert.Equal(2u, RewardsService.getCurrentCoinsAmount());
		GamePreferences.SetUser(anna);
		Assert.Equal(7u, RewardsService.getCurrentCoinsAmount());
		Assert.Equal(new[] { "Anna", "Ben" }, GamePreferences.GetUsersList().Select(user => user.firstname));
	}

	[Fact]
	public void TheMainMenuKeepsTheChosenChildUnlessThatProfileWasDeleted()
	{
		int anna = GamePreferences.AddUser(new GamePreferences.UserInfo { firstname = "Anna" });
		int ben = GamePreferences.AddUser(new GamePreferences.UserInfo { firstname = "Ben" });
		// The first profile added becomes current without any SetUser call.
		Assert.Equal(anna, GamePreferences.GetCurrentID());

		GamePreferences.SetUser(ben);
		GamePreferences.SetUser(-1);
		Assert.Equal(ben, GamePreferences.GetCurrentID());

		GamePreferences.DelUser(ben);
		GamePreferences.SetUser(-1);
		// With Ben deleted, SetUser(-1) falls back to Anna. Ben's entry stays in the list, marked
		// deleted rather than removed.
		Assert.Equal(anna, GamePreferences.GetCurrentID());
		Assert.True(GamePreferences.GetUsersList().Single(user => user.id == ben).deleted);
	}
}
