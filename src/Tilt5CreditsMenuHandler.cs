/// <summary>
/// Credits navigation: Back opens Main, Next opens BSCredits, both closing all others.
/// </summary>
public sealed class Tilt5CreditsMenuHandler : MenuHandler
{
	public void OnBack()
	{
		ShowMenu(MenuType.Main, CloseOptions.CloseAll);
	}

	public void OnNext()
	{
		ShowMenu(MenuType.BSCredits, CloseOptions.CloseAll);
	}
}
