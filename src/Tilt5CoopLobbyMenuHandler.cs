/*
 * Coop lobby: choosing two, three or four players stores the count, sets the mode to Coop and the
 * state to Prepare, and Back returns to mode select. On activation, interaction is turned off
 * shortly after the menu resets its CanvasGroup, and OnAnimationFinished turns it back on.
 */
using UnityEngine;

public class Tilt5CoopLobbyMenuHandler : MenuHandler
{
	private CanvasGroup canvasGroup;

	private void Awake()
	{
		canvasGroup = GetComponent<CanvasGroup>();
	}

	private void SelectPlayerCount(int playerCount)
	{
		// Only 2, 3 and 4 are passed here.
		GameManager.Instance.coopPlayerCount = (uint)playerCount;
		GameManager.Instance.CurrentGameMode = ModeType.Coop;
		GameManager.Instance.CurrentGameState = GameState.Prepare;
	}

	public void OnBack()
	{
		ShowMenu(MenuType.ModeSelect, CloseOptions.CloseAll);
	}

	public void OnSelectTwoPlayers()
	{
		SelectPlayerCount(2);
	}

	public void OnSelectThreePlayers()
	{
		SelectPlayerCount(3);
	}

	public void OnSelectFourPlayers()
	{
		SelectPlayerCount(4);
	}

	public void OnMenuActivated()
	{
		//Show menu resets canvas group
		//but it needs to be reset after on next frame to turn off interactable
		InvokeTools.Invoke(this, DisableInteractable, float.Epsilon);
	}

	private void DisableInteractable()
	{
		canvasGroup.interactable = false;
	}

	private void OnAnimationFinished()
	{
		canvasGroup.interactable = true;
	}
}
