using UnityEngine;

/// <summary>
/// Values count from zero in declaration order, so inserting a member renumbers every member after
/// it. Add new members at the end if the numeric values are stored or sent anywhere.
/// </summary>
internal enum FlurryParamName
{
	/// <summary>
	/// Unknown.
	/// </summary>
	Unknown,
	/// <summary>
	/// Buy_Moto.
	/// </summary>
	Buy_Moto,
	/// <summary>
	/// Buy_Road.
	/// </summary>
	Buy_Road,
	/// <summary>
	/// Buy_AllRoad.
	/// </summary>
	Buy_AllRoad,
	/// <summary>
	/// Buy_Props.
	/// </summary>
	Buy_Props,
	/// <summary>
	/// Unlock_Moto(ScreenTitle).
	/// </summary>
	Unlock_Moto,
	/// <summary>
	/// Unlock_Road(ScreenTitle).
	/// </summary>
	Unlock_Road
}

/// <summary>
/// AdMob Banner Type.
/// </summary>
public enum AdMobBanner
{
	/// <summary>
	/// 320x50 for Phone
	/// </summary>
	Phone_320x50 = 0,
	
	/// <summary>
	/// 300x250 for Tablet's IAB MRect
	/// </summary>
	Tablet_300x250,
	
	/// <summary>
	/// 468x60 for Tablet's IAB Banner
	/// </summary>
	Tablet_468x60,
	
	/// <summary>
	/// 728x90 for Tablet's IAB Leaderboard
	/// </summary>
	Tablet_728x90,

	/// <summary>
	/// Platform-specific dimensions - Android SmartBanner: width=fill_parent, iPhone: width=320px, iPad: width=728px, height=90px
	/// </summary>
	SmartBanner,
}

/// <summary>
/// AdMob Banner Location.
/// </summary>
public enum AdMobLocation
{
	/// <summary>
	/// The top left.
	/// </summary>
	TopLeft = 0,
	
	/// <summary>
	/// The top center.
	/// </summary>
	TopCenter,
	
	/// <summary>
	/// The top right.
	/// </summary>
	TopRight,
	
	/// <summary>
	/// The centered.
	/// </summary>
	Centered,
	
	/// <summary>
	/// The bottom left.
	/// </summary>
	BottomLeft,
	
	/// <summary>
	/// The bottom center.
	/// </summary>
	BottomCenter,
	
	/// <summary>
	/// The bottom right.
	/// </summary>
	BottomRight,
}
