/*
 * Lists the names of saved game values; callers pass a member's ToString() as the storage key, as
 * EventListener does for motoLockStatus, roadLockStatus, missileCount and nitrogenCount.
 */
using UnityEngine;

/// <summary>
/// Keys of the saved game data.
/// </summary>
internal enum GameDataKey
{
	isFirstPlay,
	configVersion,
	isPlaySound,
	isGravityMode,
	selectedMoto,
	selectedRoad,
	motoLockStatus,
	roadLockStatus,
	empiricalValue,
	bestMingci,
	bestTime,
	missileCount,
	overshieldCount,
	nitrogenCount,
	motoUnlockPriceText,
	roadUnlockPriceText,
	propUnlockPriceText,
	roadOneUnlockPriceText,
	roadAllUnlockPriceText,
	isHaveGiveRateUsGift,
	lastTimeShowRateUs,
	playCount,
	goonFirstCount,
	nextPlayCountShowRateUs,
	lastShowUpdatesTime,
	nextPlayCountShowAD,
	defaultPaymentMethod
}
