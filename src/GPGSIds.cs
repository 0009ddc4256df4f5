/*
 * Holds leaderboard ID constants for the falling and static cookie boards.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;

public static class GPGSIds {
	public const string leaderboard_falling_cookie = "YOUR_LEADERBOARD_ID_FALLING_COOKIE";
	public const string leaderboard_static_cookie = "YOUR_LEADERBOARD_ID_STATIC_COOKIE";
}
