/*
 * Turns one product element of the game's XML data into an object. The base constructor reads the
 * attributes every product has, and each subclass adds its own for motos, roads or props, using
 * StaticConfig's text, float and int readers. XElement.Attribute returns null for a missing
 * attribute, so a missing required attribute throws on .Value, and int.Parse throws on text that
 * is not a whole number.
 */
using UnityEngine;
using System.Xml.Linq;

/// <summary>
/// A product of the game's data (StaticConfig.xml).
/// </summary>
public class ProductAttribute
{
	public ProductClass ProductClass;
	public int Index;
	public string Name;
	public string Price;
	public string FormattedPrice;
	public string PayCode;
	public string ProductId;

	public ProductAttribute(ProductClass productClass, int index, XElement element)
	{
		ProductClass = productClass;
		Index = index;
		Name = StaticConfig.GetText(element, "name");
		// Kept as text; FormattedPrice adds a "$" in front, so "0.99" is shown as "$0.99".
		Price = element.Attribute("price").Value;
		FormattedPrice = "$" + Price;
		// Kept as text; the purchase call parses it to an int.
		PayCode = element.Attribute("payCode").Value;
		ProductId = element.Attribute("productId").Value;
	}
}

public class MotoAttribute : ProductAttribute
{
	// Max speed (km/h), acceleration, rate of turn.
	public float[] Performance;

	public MotoAttribute(int index, XElement element) : base(ProductClass.Moto, index, element)
	{
		// GUISelectMoto reads the first three values for its performance line.
		Performance = StaticConfig.GetFloats(element, "performance");
	}
}

public class RoadAttribute : ProductAttribute
{
	public int Laps;
	public int ComputerMotoCount;
	// Counts of easy, medium and hard computer motos.
	public int[] Difficulty;
	/// <summary>
	/// SceneBuilder.Loop starts each road's loop here.
	/// </summary>
	public Vector3 HeadmostMotoPosition;
	public Quaternion HeadmostMotoRotation;
	/// <summary>
	/// SceneBuilder.Loop uses this, at the start's height, as the loop's centre.
	/// </summary>
	public Vector3 SmallMapPosition;
	public Vector2 SmallMapSize;
	public int[] RewardPrestiges;
	public int UnlockCondition;
	public int ClassIndex;
	public string Description;

	public RoadAttribute(int index, XElement element) : base(ProductClass.Road, index, element)
	{
		Laps = int.Parse(element.Attribute("laps").Value);
		Difficulty = StaticConfig.GetInts(element, "difficulty");
		// The sum of the first three counts, so Difficulty needs at least three values. For
		// example, [2, 1, 1] gives 4.
		ComputerMotoCount = Difficulty[0] + Difficulty[1] + Difficulty[2];
		float[] v = StaticConfig.GetFloats(element, "headmostMotoPosition");
		// Each vector needs at least three values; the rotation is read as Euler angles in
		// degrees.
		HeadmostMotoPosition = new Vector3(v[0], v[1], v[2]);
		v = StaticConfig.GetFloats(element, "headmostMotoRotation");
		HeadmostMotoRotation = Quaternion.Euler(v[0], v[1], v[2]);
		v = StaticConfig.GetFloats(element, "smallMapPosition");
		SmallMapPosition = new Vector3(v[0], v[1], v[2]);
		v = StaticConfig.GetFloats(element, "smallMapSize");
		SmallMapSize = new Vector2(v[0], v[1]);
		RewardPrestiges = StaticConfig.GetInts(element, "rewardPrestiges");
		UnlockCondition = int.Parse(element.Attribute("unlockCondition").Value);
		ClassIndex = int.Parse(element.Attribute("classIndex").Value);
		Description = StaticConfig.GetText(element, "desc");
	}
}

public class PropAttribute : ProductAttribute
{
	public int MissileCount;
	public int NitrogenCount;

	public PropAttribute(int index, XElement element) : base(ProductClass.Prop, index, element)
	{
		// Both counts are whole numbers read from the element's attributes.
		MissileCount = int.Parse(element.Attribute("missileCount").Value);
		NitrogenCount = int.Parse(element.Attribute("nitrogenCount").Value);
	}
}
