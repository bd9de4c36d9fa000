/// <summary>
/// Holds which popup to show and asks the menu manager to open the popup menu for all players. The
/// header and message keys are worked out from Current on each read, so they follow the latest Show
/// call.
/// </summary>
public static class PopupTools
{
	public static PopupType Current { get; set; }
	public static LocalizationKey CurrentMessage => GetMessage(Current);

	public static LocalizationKey CurrentHeader => GetHeader(Current);

	public static void Show(PopupType popup)
	{
		// Current is set before the menu opens, so keys read while it shows match the new type.
		Current = popup;
		SceneSingletonBehaviour<MenuManager>.Instance.ShowAllPlayers(MenuType.Popup, false);
	}

	private static LocalizationKey GetMessage(PopupType type)
	{
		switch (type)
		{
			case PopupType.ErrorConnection:
				return LocalizationKey.ERROR_MSG_CONNECTION;
			case PopupType.ErrorAccount:
				return LocalizationKey.ERROR_MSG_ACCOUNT;
			// Any type not listed gets ERROR_HEADER as its message.
			default:
				return LocalizationKey.ERROR_HEADER;
		}
	}

	private static LocalizationKey GetHeader(PopupType type)
	{
		switch (type)
		{
			case PopupType.ErrorConnection:
				return LocalizationKey.ERROR_HEADER;
			case PopupType.ErrorAccount:
				return LocalizationKey.ERROR_HEADER;
			default:
				return LocalizationKey.ERROR_HEADER;
		}
	}
}
