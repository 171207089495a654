/*
 * A serializable record of one shop highlight dot: entity, shop section and state.
 */
using Newtonsoft.Json;

[System.Serializable]
public class ShopDotHighlightData
{
	[JsonProperty("N")] public string EntityName;
	public ShopWidget.ShopSection ShopSection;
	public DotHighlightState State;
}
