using UnityEngine;

/// <summary>
/// Product class.
/// </summary>
public enum ProductClass
{
	/// <summary>
	/// None means no product is selected.
	/// </summary>
	None,
	Prop,
	Moto,
	Road,
	RoadOne,
	RoadAll
}
