// Stand-in for the maker's plug-in RecommendModel: the real one downloaded pictures of the maker's other games
// for the home page and the quit dialog (handing them to the callback) and opened the recommended game in the market.
using UnityEngine;

public class RecommendModel
{
	// No recommendation pictures here: the callback is never called.
	public static void Init(System.Action<Texture2D, Texture2D> callback)
	{
	}

	public static void OpenRecommend()
	{
		Debug.Log("RecommendModel: open the recommendation");
		Application.OpenURL("market://search?q=pub:Example");
	}
}
