/*
 * Holds the variable names that screens pass to LocalizedText.SetVariable to fill placeholders in
 * localized strings.
 */
namespace DorreMex.HappySliders
{
	public class GameLocalization
	{
		public const string c_Level = "LEVEL";
		public const string c_Time = "TIME";
		public const string c_GachaCoin = "GACHACOIN";
		public const string c_StoreURL = "STOREURL";
		public const string c_Score = "SCORE";
		public const string c_RewardedCoins = "REWARDEDCOINS";
	}
}
