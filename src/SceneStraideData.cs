/*
 * Static fields shared across scenes: the next menu page, the chosen save slot with its data, and
 * the user name.
 */
using jp.co.lanvivia.physics.craft.define;

public static class SceneStraideData
{
	public static jp.co.lanvivia.physics.craft.define.MENU_PAGE NextMenuPage;

	public static int SelectSaveSlotID;
	public static CraftSlotData SlotData;

	public static string UserName = string.Empty;
}
