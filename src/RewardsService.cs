/*
 * Keeps the player's coin balance and per-game reward marks in GamePreferences. The balance lives
 * under the key "coins" and is read fresh on every call, so checking, earning and spending always
 * start from the saved value, and each change is saved at once. A static table gives how many
 * coins each reward_enum value is worth. A reward counts as granted as soon as a preferences key
 * named after its enum value exists. rewards_system reads the table, adds coins one at a time, and
 * sets the mark at the end.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// У каждой игры есть своя своя награда.
/// Количество наград у одной игры зависит от сложности игры.
/// </summary>
public class RewardsService
{
	/// <summary>
	/// Coins per reward. rewards_system animates this many reward objects and earns one coin as
	/// each disappears. Each value must therefore be at least 1 and no larger than the number of
	/// reward objects in the scene. The largest value here is 4, for example Game_26 and Game_38.
	/// reward_enum.None has no entry, so looking it up throws.
	/// </summary>
	private static readonly Dictionary<reward_enum, int> rewardAmounts = new Dictionary<reward_enum, int>
	{
		{reward_enum.Game_03, 1},
		{reward_enum.Game_04, 1},
		{reward_enum.Game_05, 2},
		{reward_enum.Game_06, 1},
		{reward_enum.Game_07, 1},
		{reward_enum.Game_08_1, 1},
		{reward_enum.Game_08_2, 1},
		{reward_enum.Game_08_3, 1},
		{reward_enum.Game_09, 2},
		
		{reward_enum.Game_10, 3},
		{reward_enum.Game_11, 2},
		{reward_enum.Game_12_1, 1},
		{reward_enum.Game_12_2, 2},
		{reward_enum.Game_13_1, 2},
		{reward_enum.Game_13_2, 3},
		{reward_enum.Game_14, 2},
		{reward_enum.Game_15, 3},
		{reward_enum.Game_16, 1},
		{reward_enum.Game_17_1, 1},
		{reward_enum.Game_17_2, 1},
		{reward_enum.Game_17_3, 1},
		{reward_enum.Game_17_4, 2},
		{reward_enum.Game_17_5, 2},
		{reward_enum.Game_18, 1},
		{reward_enum.Game_19, 3},
		{reward_enum.Game_20, 1},
		{reward_enum.Game_21, 2},
		{reward_enum.Game_22_1, 2},
		{reward_enum.Game_22_2, 2},
		{reward_enum.Game_23, 1},
		{reward_enum.Game_24, 1},
		{reward_enum.Game_25_1, 1},
		{reward_enum.Game_25_2, 1},
		{reward_enum.Game_25_3, 1},
		{reward_enum.Game_26, 4},
		{reward_enum.Game_27_1, 1},
		{reward_enum.Game_27_2, 1},
		{reward_enum.Game_28_1, 1},
		{reward_enum.Game_28_2, 2},
		{reward_enum.Game_29_1, 2},
		{reward_enum.Game_29_2, 2},
		{reward_enum.Game_29_3, 2},
		{reward_enum.Game_30, 2},
		{reward_enum.Game_31, 3},
		{reward_enum.EndOfPart1, 1},
		{reward_enum.Game_32_1, 1},
		{reward_enum.Game_32_2, 1},
		{reward_enum.Game_32_3, 1},
		{reward_enum.Game_32_4, 1},
		{reward_enum.Game_32_5, 1},
		{reward_enum.Game_32_6, 1},
		{reward_enum.Game_33, 3},
		{reward_enum.Game_34_1, 2},
		{reward_enum.Game_34_2, 3},
		{reward_enum.Game_35, 1},
		{reward_enum.Game_36_1, 1},
		{reward_enum.Game_36_2, 1},
		{reward_enum.Game_36_3, 1},
		{reward_enum.Game_36_4, 1},
		{reward_enum.Game_37_1, 1},
		{reward_enum.Game_37_2, 1},
		{reward_enum.Game_37_3, 1},
		{reward_enum.Game_37_4, 2},
		{reward_enum.Game_38, 4},
		{reward_enum.Game_39, 4},
		{reward_enum.Game_40, 1},
		{reward_enum.Game_41, 1},
		{reward_enum.Game_42, 1},
		{reward_enum.Game_43, 1},
		{reward_enum.Game_44_1, 1},
		{reward_enum.Game_44_2, 2},
		{reward_enum.Game_44_3, 3},
        {reward_enum.Game_44_4, 4},
		{reward_enum.Game_45, 2},
		{reward_enum.Game_46, 1},
		{reward_enum.Game_47, 1},
		{reward_enum.Game_48_1, 1},
		{reward_enum.Game_48_2, 1},
		{reward_enum.Game_49_1, 1},
		{reward_enum.Game_49_2, 1},
		{reward_enum.Game_50, 2},
		{reward_enum.Game_51, 3},
		{reward_enum.Game_52_1, 1},
		{reward_enum.Game_52_2, 1},
		{reward_enum.Game_52_3, 1},
		{reward_enum.Game_52_4, 1},
		{reward_enum.Game_52_5_EASY, 2},
		{reward_enum.Game_52_5_MEDIUM, 3},
		{reward_enum.Game_52_5_HARD, 4},
		{reward_enum.Game_53, 1},
		{reward_enum.Game_54, 1},
		{reward_enum.Game_55, 1},
		{reward_enum.Game_56, 1},
		{reward_enum.Game_57, 1},
		{reward_enum.Game_58_1, 1},
		{reward_enum.Game_58_2, 1},
		{reward_enum.Game_58_3, 2},
		{reward_enum.Game_59, 1},
		{reward_enum.Game_60, 3},
		{reward_enum.Game_61, 1},
		{reward_enum.Game_62, 1},
		{reward_enum.Game_63, 1},
		{reward_enum.Game_64, 1},
		{reward_enum.Game_65, 2},
		{reward_enum.Game_66_1, 1},
		{reward_enum.Game_66_2, 2},
		{reward_enum.Game_66_3, 3},
        {reward_enum.Game_66_4, 4},
		{reward_enum.Game_67, 2},
		{reward_enum.Game_68, 1},
		{reward_enum.Game_69, 1},
		{reward_enum.Game_70, 1},
		{reward_enum.Game_71, 1},
		{reward_enum.Game_72, 1},
		{reward_enum.Game_73_1, 3},
		{reward_enum.Game_73_2, 4},
        {reward_enum.Game_74, 1},
        {reward_enum.Game_75, 1},
        {reward_enum.Game_76, 2},
        {reward_enum.Game_77, 2},
        {reward_enum.Game_78_1, 1},
        {reward_enum.Game_78_2, 2},
        {reward_enum.Game_78_3, 3},
        {reward_enum.Game_79_1, 1},
        {reward_enum.Game_79_2, 2},
        {reward_enum.Game_79_3, 3},
        {reward_enum.Game_79_4, 3},
        {reward_enum.Game_79_5, 4},
        {reward_enum.Game_79_Extra, 4},
        {reward_enum.FINAL_REWARD, 1},
        {reward_enum.COMICS_9_REWARD, 1},

	};

    /// <summary>
    /// Текущее количество монет.
    /// </summary>
    public static uint getCurrentCoinsAmount()
    {
        // A missing key is created with 0 and saved, so the first call on a fresh profile returns
        // 0 and leaves the key in place.
        if (!GamePreferences.HasKey("coins"))
        {
            GamePreferences.SetInt("coins", 0);
            GamePreferences.Save();
        }

        return (uint)GamePreferences.GetInt("coins", 0);
    }

    /// <summary>
    /// Определить достаточно ли монет у игрока для совершения покупки,
    /// стоимость которого является приватным случаем.
    /// </summary>
    /// <param name="priceOfSomething">Стоимость чего-либо. Максимильное значение: <see cref="System.Int32.MaxValue"/>.</param>
    public static bool isCurrentCoinsAmountEnough(uint priceOfSomething)
    {
        // Prices above int.MaxValue are rejected, so the signed difference computed below always
        // fits in an int.
        if (priceOfSomething > int.MaxValue)
        {
            throw new System.Exception("priceOfSomething can not be more then " + System.Int32.MaxValue);
        }

        // The subtraction is done on uint values and wraps when the price is higher; in C#'s
        // default unchecked context, the cast back to int recovers the true negative difference.
        // Example: 3 coins and price 5 give 4294967294 as uint, which becomes -2, so the method
        // returns false.
        int result = (int)(getCurrentCoinsAmount() - priceOfSomething);

        // A difference of exactly 0 counts as enough.
        if (result < 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Заработать монеты.
    /// </summary>
    /// <param name="coinsNumber">Количество монет. Максимильное значение: <see cref="System.Int32.MaxValue"/>.</param>
    public static void earnCoins(uint coinsNumber)
    {
        if (coinsNumber > int.MaxValue)
        {
            throw new System.Exception("coinsNumber can not be more then " + System.Int32.MaxValue);
        }

        // Reads the saved balance, adds to it and writes it back with an immediate save, so each
        // coin granted by rewards_system is persisted on its own.
        int result = (int)(getCurrentCoinsAmount() + coinsNumber);
        GamePreferences.SetInt("coins", result);
        GamePreferences.Save();
    }

    /// <summary>
    /// Потратить монеты.
    /// </summary>
    /// <param name="coinsNumber">Количество монет. Максимильное значение: <see cref="System.Int32.MaxValue"/>.</param>
    public static void spendCoins(uint coinsNumber)
    {
        if (coinsNumber > int.MaxValue)
        {
            throw new System.Exception("coinsNumber can not be more then " + System.Int32.MaxValue);
        }

        // Uses the same wrap-around subtraction as isCurrentCoinsAmountEnough. Spending 5 with 3
        // coins yields -2 and throws below, leaving the saved balance untouched.
        int result = (int)(getCurrentCoinsAmount() - coinsNumber);

        if (result < 0)
        {
            throw new System.Exception("Attempt of spending more coins than current amount");
        }

        // Reached only when the balance covers the cost; spending the whole balance stores 0.
        GamePreferences.SetInt("coins", result);
        GamePreferences.Save();
    }

    /// <summary>
    /// Получить размер вознаграждения за игру.
    /// </summary>
    public static int getRewardAmount(reward_enum reward)
    {
        int rewardAmount;

        // Only enum values listed in rewardAmounts resolve. Any other value, None included, ends
        // in the exception below rather than a default of 0.
        if (rewardAmounts.TryGetValue(reward, out rewardAmount))
        {
            return rewardAmount;
        }
        else
        {
            throw new UnityException("reward not found: " + reward);
        }
    }

    /// <summary>
    /// Проверить является ли указанное вознаграждение уже выданным.
    /// </summary>
    public static bool isAlreadyRewarded(reward_enum reward)
    {
        // Only the existence of the key matters; the value written by setRewarded is never read.
        return GamePreferences.HasKey(reward.ToString());
    }

    /// <summary>
    /// Установить указанное вознаграждение выданным.
    /// </summary>
    public static void setRewarded(reward_enum reward)
    {
        // The stored 0 is only a marker. The key is the enum name, such as "Game_03", in the same
        // preferences store as "coins". Calling this again for the same reward changes nothing.
        GamePreferences.SetInt(reward.ToString(), 0);
        GamePreferences.Save();
    }
}
