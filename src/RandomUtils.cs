/*
 * Coin flip: integer Random.Range excludes 2, so each result is equally likely.
 */
using UnityEngine;

public static class RandomUtils {
		public static bool TrueOrFalse() {
				return Random.Range(0, 2) == 0;
		}
}
