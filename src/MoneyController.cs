/*
 * Keeps a money total split across three counters, each persisted in PlayerPrefs under its own
 * key; the total is their sum. Init resets the rotation index and loads the counters. Add and
 * Remove both advance that index 0→1→2→0 before touching a counter, so deposits go round-robin and
 * withdrawals take one unit at a time from each non-empty counter in turn.
 */
using UnityEngine;

public static class MoneyController {

	static int cur_m_1 = 0;
	static int cur_m_2 = 0;
	static int cur_m_3 = 0;

	const string NAME_W_1 = "WAHTANG";
	const string NAME_W_2 = "WOLF";
	const string NAME_W_3 = "WALLERA";

	static int curW = 0;
	/// <summary>
	/// Also used as the default for keys not yet saved, so missing counters load as 0.
	/// </summary>
	const int minW = 0;
	const int maxW = 3;

	public static void Init () {
		curW = 0;
		Load ();
	}

	public static void Add (int val) {
		// With curW 2, curW+1 is 3, which is not below maxW, so curW wraps to 0. After Init the
		// first Add therefore lands in the second counter.
		if ((curW + 1) < maxW)
			curW++;
		else
			curW = 0;

		switch (curW) {
		case 0:
			cur_m_1 += val;
			PlayerPrefs.SetInt (NAME_W_1, cur_m_1);
			break;
		case 1:
			cur_m_2 += val;
			PlayerPrefs.SetInt (NAME_W_2, cur_m_2);
			break;
		case 2:
			cur_m_3 += val;
			PlayerPrefs.SetInt (NAME_W_3, cur_m_3);
			break;
		}
	}

	public static bool IsEnoughMoney (int valToRemove) {
		return (GetCurrent () - valToRemove) >= 0;
	}

	public static void Remove (int val) {
		if (IsEnoughMoney (val)) {
			int saved = GetCurrent () - val;
			// Takes one unit per pass until the sum reaches saved, and an empty counter just
			// passes the turn. The IsEnoughMoney check means saved is reachable: counters 0,2,1
			// with val 2 end with a sum of 1.
			while (GetCurrent () != saved) {
				if ((curW + 1) < maxW)
					curW++;
				else
					curW = 0;

				switch (curW) {
				case 0:
					if (cur_m_1 > 0) {
						cur_m_1--;
						PlayerPrefs.SetInt (NAME_W_1, cur_m_1);
					} else
						break;
					break;
				case 1:
					if (cur_m_2 > 0) {
						cur_m_2--;
						PlayerPrefs.SetInt (NAME_W_2, cur_m_2);
					} else
						break;
					break;
				case 2:
					if (cur_m_3 > 0) {
						cur_m_3--;
						PlayerPrefs.SetInt (NAME_W_3, cur_m_3);
					} else
						break;
					break;
				}
			}
		}
	}

	public static int GetCurrent () {
		return (cur_m_1 + cur_m_2 + cur_m_3);
	}

	static void Load () {
		cur_m_1 = PlayerPrefs.GetInt (NAME_W_1, minW);
		cur_m_2 = PlayerPrefs.GetInt (NAME_W_2, minW);
		cur_m_3 = PlayerPrefs.GetInt (NAME_W_3, minW);
	}
}
