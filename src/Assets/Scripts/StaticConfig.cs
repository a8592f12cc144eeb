/*
 * Loads product and road definitions from the StaticConfig text resource into static arrays, and
 * offers helpers that read typed XML attributes. ReadConfig must run before the fields or
 * GetProduct are used. It reads the Moto, Road and Prop elements in document order and the single
 * RoadAll element, then caches the moto and road counts.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;

/// <summary>
/// Products and roads of the game, read from Resources/StaticConfig.xml.
/// </summary>
public class StaticConfig
{
	public static MotoAttribute[] Moto;
	public static RoadAttribute[] Road;
	public static ProductAttribute RoadAll;
	public static PropAttribute[] Prop;

	public static int motoCount;
	public static int roadCount;

	public static void ReadConfig()
	{
		TextAsset textAsset = Resources.Load("StaticConfig") as TextAsset;
		XElement root = XDocument.Parse(textAsset.text).Root;

		List<MotoAttribute> motos = new List<MotoAttribute>();
		foreach (XElement element in root.Elements("Moto"))
		{
			// Count is read before Add, so the indices run 0, 1, 2 and each entry's index equals
			// its array position.
			motos.Add(new MotoAttribute(motos.Count, element));
		}
		List<RoadAttribute> roads = new List<RoadAttribute>();
		foreach (XElement element in root.Elements("Road"))
		{
			roads.Add(new RoadAttribute(roads.Count, element));
		}
		List<PropAttribute> props = new List<PropAttribute>();
		foreach (XElement element in root.Elements("Prop"))
		{
			props.Add(new PropAttribute(props.Count, element));
		}
		Moto = motos.ToArray();
		Road = roads.ToArray();
		Prop = props.ToArray();
		RoadAll = new ProductAttribute(ProductClass.RoadAll, 0, root.Element("RoadAll"));
		motoCount = Moto.Length;
		roadCount = Road.Length;
	}

	public static ProductAttribute GetProduct(string productId)
	{
		List<ProductAttribute> products = new List<ProductAttribute>(Moto);
		products.AddRange(Road);
		products.AddRange(Prop);
		products.Add(RoadAll);
		// A new combined list is built on every call. Find returns the first match in Moto, Road,
		// Prop, RoadAll order, or null when no product id matches.
		return products.Find(product => product.ProductId == productId);
	}

	// The text in the system's language ("\n" starts a new line).
	public static string GetText(XElement element, string name)
	{
		// Outside Chinese, the English attribute is read instead: for example, "desc" becomes
		// "desc_en". A missing attribute ends in a NullReferenceException.
		return element.Attribute(Config.isChineseLanguage ? name : name + "_en").Value.Replace("\\n", "\n");
	}

	public static float[] GetFloats(XElement element, string name)
	{
		// For example, "1.5,2" gives {1.5, 2}. The invariant culture keeps the dot as the decimal
		// point on devices whose locale uses a comma.
		return System.Array.ConvertAll(element.Attribute(name).Value.Split(','), s => float.Parse(s, CultureInfo.InvariantCulture));
	}

	public static int[] GetInts(XElement element, string name)
	{
		return System.Array.ConvertAll(element.Attribute(name).Value.Split(','), int.Parse);
	}
}
