/*
 * Holds achievement and leaderboard identifiers as compile-time string constants, so other scripts
 * refer to each identifier by name rather than repeating the literal.
 */
using UnityEngine;


public static class GPGSIds {
    public const string achievement_hundred = "YOUR_ACHIEVEMENT_HUNDRED_ID";
	public const string achievement_awesome = "YOUR_ACHIEVEMENT_AWESOME_ID";
	public const string achievement_incredible = "YOUR_ACHIEVEMENT_INCREDIBLE_ID";
	public const string leaderboard_top_score = "YOUR_LEADERBOARD_TOP_SCORE_ID";
	public const string achievement_you_are_top_player = "YOUR_ACHIEVEMENT_TOP_PLAYER_ID";
	public const string achievement_first_blood = "YOUR_ACHIEVEMENT_FIRST_BLOOD_ID";
	public const string achievement_amazing = "YOUR_ACHIEVEMENT_AMAZING_ID";
}
