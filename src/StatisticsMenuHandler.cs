/*
 * Counts each opening of the statistics menu in saved prefs, resets the scroll to the top, and
 * lets an axis nudge it.
 */
using UnityEngine;
using UnityEngine.UI;

public sealed class StatisticsMenuHandler : MenuHandler
{
	private ScrollRect scrollRect;

	public void OnMenuActivated()
	{
		SaveTools.AddInt(PrefsKey.Stats_StatViews, 1);
		SaveTools.Save();
		if (scrollRect == null)
		{
			// Found once on first activation; OnAxis relies on it.
			scrollRect = GetComponentInChildren<ScrollRect>();
		}

		scrollRect.verticalNormalizedPosition = 1f;
	}

	public void OnBack()
	{
		ShowMenu(MenuType.Main, CloseOptions.CloseAll);
	}

	public void OnAxis(float value)
	{
		scrollRect.verticalNormalizedPosition += value;
	}
}
