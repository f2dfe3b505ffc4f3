// The names of the game's art: one button sprite per eImageType, in enum order, and each category's
// items under Resources/Nerd/<size>/<category>/.
public class DataController {
	public static string[] strButtonSprites = { "btn-background", "btn-body", "btn-bottoms", "btn-dresses", "btn-glasses", "btn-hairs", "btn-jacket", "btn-pants", "btn-shoes", "btn-suspenders", "btn-tops" };

	public static string[] strBgs = { "bg1", "bg2", "bg3" };
	public static string[] strBody = { "body1", "body2" };
	public static string[] strBottoms = { "bottoms1", "bottoms2" };
	public static string[] strDress = { "dress1", "dress2", "dress3" };
	public static string[] strGlass = { "glasses1", "glasses2" };
	public static string[] strHair = { "hair1", "hair2", "hair3" };
	public static string[] strJacket = { "jacket1", "jacket2" };
	public static string[] strPants = { "pants1", "pants2" };
	public static string[] strShoes = { "shoes1", "shoes2" };
	public static string[] strSuspenders = { "suspenders1", "suspenders2" };
	public static string[] strTop = { "top1", "top2", "top3" };
}
