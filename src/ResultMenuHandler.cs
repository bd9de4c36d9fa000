/*
 * Builds and plays the end-of-game results screen as one DOTween sequence. Each stat row slides
 * down from above while the total score counts up by that row's score. The high-score and badge
 * rows then rise into place when the session beats the saved records. The row helpers write texts
 * at once but only queue movement, so nothing moves until the sequence plays. A separate looping
 * sequence pulses the high-score selector until OnMenuDeactivated kills it, and the Restart and
 * Main Menu buttons first skip a running animation.
 */
#region

using DG.Tweening;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

#endregion

public class ResultMenuHandler : MenuHandler
{
	#region Fields

	/// <summary>
	/// Seconds per slide-in step; steps within a row run back to back, e.g. header plus two values
	/// takes 3 × 0.075 = 0.225 s.
	/// </summary>
	private const float duration = 0.075f;
	/// <summary>
	/// Seconds for each total-score count-up, and also the pause used in its place when a row
	/// scores zero.
	/// </summary>
	private const float durationScore = 0.5f;
	private const float height = 1200;
	/// <summary>
	/// Anchored y where the high-score and badge rows wait below their rest position until
	/// revealed.
	/// </summary>
	private const float badgeHeight = -650;
	[Header("Lines Settings")] [SerializeField]
	private Line waves;
	[SerializeField] private Line level;
	[SerializeField] private Line votes;
	[SerializeField] private TimeLine time;
	[SerializeField] private Line accuracy;
	[SerializeField] private Line damage;
	[SerializeField] private FavoriteWeaponLine favorite;
	[SerializeField] private TotalScoreLine score;
	[SerializeField] private Line header;
	[SerializeField] private Line background;
	[SerializeField] private HighLine highScore;
	[SerializeField] private HighLine badgeIcon;

	[Header("Audio Settings")] [SerializeField]
	private AudioClip scoreAnimationAudioClip;
	[SerializeField] private AudioClip levelFinishedAudioClip;
	[SerializeField] private AudioClip levelFinishedBadgeAudioClip;
	[SerializeField] private AudioClip levelFailedAudioClip;

	/// <summary>
	/// Main results sequence, rebuilt on every activation and completed early by TrySkipAnimation.
	/// </summary>
	private Sequence sequence;
	/// <summary>
	/// Endless selector pulse; it is created only while null and cleared on deactivation, so
	/// reactivation does not stack loops.
	/// </summary>
	private Sequence sequenceHigh;

	#endregion

	#region Methods

	#region Event handlers

	/// <summary>
	/// During the animation, a press only skips it; a later press sets the state to Prepare.
	/// </summary>
	public void OnRestart()
	{
		if (TrySkipAnimation()) return;
		GameManager.Instance.CurrentGameState = GameState.Prepare;
	}

	public void OnMainMenu()
	{
		if (TrySkipAnimation()) return;
		ShowMenu(MenuType.Main, CloseOptions.CloseAll);
	}

	public void OnMenuActivated()
	{
		GameManager.Instance.CurrentGameState = GameState.Finished;
		sequence = DOTween.Sequence();
		var score = 0;

		// The total starts at 0 because each row's count-up below is relative and adds onto
		// whatever is shown.
		this.score.value2.Value = 0;
		// Both reveal rows are parked out of view before anything is queued.
		InitHighScoreAndBadge(highScore);
		InitHighScoreAndBadge(badgeIcon);

		LinePositionAnimation(sequence, background);
		LinePositionAnimation(sequence, header);
		ScoreLinePositionAnimation(sequence, this.score);

		score = GameStatisticManager.Instance.WavesScore;
		// waves.value1, written here at once, is read again later for the badge index.
		LinePositionAnimation(sequence, waves,
			ZombiesWavesManager.Instance.ClampedPassedWavesCount,
			score);
		ScoreValueAnimation(sequence, this.score, score);

		score = GameStatisticManager.Instance.LevelScore;
		LinePositionAnimation(sequence, level, GameStatisticManager.Instance.XpStateInfo.Level, score);
		ScoreValueAnimation(sequence, this.score, score);

		score = GameStatisticManager.Instance.GameTimeScore;
		// TimeScoreValueAnimation reads the values this call writes, so it must come after it.
		TimeLinePositionAnimation(sequence, time, GameStatisticManager.Instance.GameTime,
			score);
		TimeScoreValueAnimation(sequence, time, score);

		score = GameStatisticManager.Instance.AccuracyScore;
		// Accuracy is a fraction shown as a floored percent, e.g. 0.876 gives 87.
		LinePositionAnimation(sequence, accuracy, Mathf.FloorToInt(GameStatisticManager.Instance.Accuracy * 100), score);
		ScoreValueAnimation(sequence, this.score, score);

		score = GameStatisticManager.Instance.XpScore;
		LinePositionAnimation(sequence, damage, 0, score);
		ScoreValueAnimation(sequence, this.score, score);

		var totalScoreFromThisSession = GameStatisticManager.Instance.TotalScore;
		// After all count-ups, the total is set to TotalScore outright, so it ends exact even if
		// the row scores do not add up to it.
		sequence.AppendCallback(() => { this.score.value2.Value = totalScoreFromThisSession; });

		// Saved best for this mode, 0 when none is stored; only a strictly greater total counts as
		// a new high score.
		var isNewHighScore = SaveTools.GetInt(SaveTools.HiscoreToPrefsKey(
			GameManager.Instance.CurrentGameMode), 0) < totalScoreFromThisSession;

		if (isNewHighScore)
		{
			highScore.value2.Value = totalScoreFromThisSession;
			HighScoreAndBadgeAnimation(highScore, duration);
			if (sequenceHigh == null)
			{
				sequenceHigh = DOTween.Sequence();
				// Runs in parallel with the main sequence: alpha goes to 0.5 over 0.5 s, back to 1
				// over 0.5 s, repeated.
				sequenceHigh.Append(DOTween.To(() => highScore.highSelector.GetComponent<CanvasGroup>().alpha,
					x => highScore.highSelector.GetComponent<CanvasGroup>().alpha = x, 0.5f, 0.5f));

				sequenceHigh.Append(DOTween.To(() => highScore.highSelector.GetComponent<CanvasGroup>().alpha,
					x => highScore.highSelector.GetComponent<CanvasGroup>().alpha = x, 1, 0.5f));
				sequenceHigh.SetLoops(int.MaxValue);
			}
		}
		else
		{
			// With no new record, the header's parent group, disabled in InitHighScoreAndBadge, is
			// turned on at alpha 0 so the row stays invisible.
			highScore.highSelector.GetComponent<CanvasGroup>().alpha = 0;
			var parent = highScore.header.GetComponentInParent<CanvasGroup>();
			if (parent != null)
			{
				parent.enabled = true;
				parent.alpha = 0;
			}
		}

		var isNewBadge = SaveTools.GetInt(
			                 SaveTools.WavesToPrefsKey(GameManager.Instance.CurrentGameMode), 0) <
		                 ZombiesWavesManager.Instance.ClampedPassedWavesCount;

		if (isNewBadge)
		{

			HighScoreAndBadgeAnimation(badgeIcon, 0.5f);
			// Zero-based from the waves shown, e.g. 5 waves passed selects index 4.
			badgeIcon.highSelector.GetComponent<BadgeIcon>().BadgeIndex = waves.value1.Value - 1;
		}

		// Garbage collection is requested only after the whole sequence, reveals included, has
		// finished.
		sequence.AppendCallback(() => { GameManager.Instance.TryGcCollet(); });

		AudioManager.Instance.StopAllMusic();
		// New record and new badge play the badge clip, a new record alone plays the finished
		// clip, and every other case, including a new badge without a record, plays the failed
		// clip.
		AudioManager.Instance.PlayMusic(0,
			isNewHighScore ? isNewBadge ? levelFinishedBadgeAudioClip : levelFinishedAudioClip : levelFailedAudioClip);
	}

	public void OnMenuDeactivated()
	{
		AudioManager.Instance.StopMusic(0);
		sequenceHigh?.Kill();
		sequenceHigh = null;
	}

	#endregion

	/// <summary>
	/// Returns true only while the main sequence plays, after jumping it to its end; callers then
	/// return, so the button's own action needs a second press.
	/// </summary>
	public bool TrySkipAnimation()
	{
		if (sequence == null || !sequence.IsPlaying()) return false;
		sequence.Complete();
		GameManager.Instance.TryGcCollet();
		return true;
	}

	#region Private Utils

	private void ScoreValueAnimation(Sequence sequence, TotalScoreLine score, int deltaScore)
	{
		// Relative tween: the end value is the total at its start plus deltaScore, so rows add up,
		// e.g. 300 then 200 shows 0→300→500.
		if (deltaScore != 0)
		{
			sequence.AppendCallback(PlayScoreAnimationClip);
			sequence.Append(DOTween
				.To(() => score.value2.Value, x => score.value2.Value = x, deltaScore, durationScore)
				.SetRelative().SetEase(Ease.OutCubic));
		}
		else
		{
			// A zero score still takes 0.5 s, keeping the row pacing even.
			sequence.AppendInterval(durationScore);

		}
	}

	private void TimeScoreValueAnimation(Sequence sequence, TimeLine time, int deltaScore)
	{
		// Replays both time texts from 0; the end values are read now, while the sequence is
		// built.
		sequence.Append(DOTween
			.To(() => 0, x => time.value1.Value = x, time.value1.Value, duration));
		sequence.Join(DOTween
			.To(() =>0, x => time.value2.Value = x, time.value2.Value, duration));

		// score here is the field, the total-score row; its count-up is joined, not appended.
		if (deltaScore != 0)
		{
			sequence.AppendCallback(PlayScoreAnimationClip);
			sequence.Join(DOTween
				.To(() => score.value2.Value, x => score.value2.Value = x, deltaScore, durationScore)
				.SetRelative().SetEase(Ease.OutCubic));
		}
	}

	private void InitHighScoreAndBadge(HighLine line)
	{
		var hiddenPosition = new Vector2(0, badgeHeight);
		if (line.value2 != null)
			line.value2.GetComponent<RectTransform>().anchoredPosition = hiddenPosition;
		if (line.header != null)
		{
			line.header.anchoredPosition = hiddenPosition;
			var parent = line.header.GetComponentInParent<CanvasGroup>();
			// While disabled, the group's alpha no longer hides the header.
			if (parent != null)
				parent.enabled = false;
		}

		line.highSelector.anchoredPosition = hiddenPosition;
	}

	/// <summary>
	/// Reveal order is selector, then header, then value (when the row has one), each appended to
	/// the main sequence after all score rows.
	/// </summary>
	private void HighScoreAndBadgeAnimation(HighLine line, float duration)
	{
		RectTransform value2 = null;
		if (line.value2 != null)
			value2 = line.value2.GetComponent<RectTransform>();

		sequence
			.Append(line.highSelector.DOAnchorPos(Vector2.zero, duration, false).SetEase(OutElasticMenu));
		sequence.Append(line.header.DOAnchorPos(Vector2.zero, duration, false).SetEase(OutElasticMenu));
		if (value2 != null)
			sequence.Append(value2.DOAnchorPos(Vector2.zero, duration, false).SetEase(OutElasticMenu));
	}

	private void LinePositionAnimation(Sequence sequence, Line line, int value1, int value2)
	{
		// The start offset depends on the header's world y, e.g. world y 400 starts at anchored y
		// 800 and slides to its rest at 0.
		var screenPosition = new Vector2(0, height - line.header.position.y);
		line.header.anchoredPosition = screenPosition;
		sequence.Append(line.header
			.DOAnchorPos(Vector2.zero, duration, false).SetEase(OutElasticMenu));
		if (line.value1 != null)
		{
			// Texts take their final values before moving; the tween animates only position.
			line.value1.Value = value1;
			var value1Rect = line.value1.GetComponent<RectTransform>();
			value1Rect.anchoredPosition = screenPosition;
			sequence.Append(value1Rect.DOAnchorPos(Vector2.zero, duration, false).SetEase(OutElasticMenu));
		}

		if (line.value2 != null)
		{
			line.value2.Value = value2;
			var value2Rect = line.value2.GetComponent<RectTransform>();
			value2Rect.anchoredPosition = screenPosition;
			sequence.Append(value2Rect.DOAnchorPos(Vector2.zero, duration, false).SetEase(OutElasticMenu));
		}
	}

	private void LinePositionAnimation(Sequence sequence, Line line)
	{
		var screenPosition = new Vector2(0, height - line.header.position.y);
		line.header.anchoredPosition = screenPosition;
		sequence.Append(line.header
			.DOAnchorPos(Vector2.zero, duration, false).SetEase(OutElasticMenu));
	}

	private void TimeLinePositionAnimation(Sequence sequence, TimeLine line, int value1, int value2)
	{
		var value1Rect = line.value1.GetComponent<RectTransform>();
		var value2Rect = line.value2.GetComponent<RectTransform>();

		var screenPosition = new Vector2(0, height - line.header.position.y);
		line.header.anchoredPosition = screenPosition;
		value1Rect.anchoredPosition = screenPosition;
		value2Rect.anchoredPosition = screenPosition;

		line.value1.Value = value1;
		line.value2.Value = value2;

		sequence.Append(line.header
			.DOAnchorPos(Vector2.zero, duration, false).SetEase(OutElasticMenu));
		sequence.Append(value1Rect.DOAnchorPos(Vector2.zero, duration, false).SetEase(OutElasticMenu));
		sequence.Append(value2Rect.DOAnchorPos(Vector2.zero, duration, false).SetEase(OutElasticMenu));
	}


	private void ScoreLinePositionAnimation(Sequence sequence, TotalScoreLine line)
	{
		var value2 = line.value2.GetComponent<RectTransform>();

		var screenPosition = new Vector2(0, height - line.header.position.y);
		line.header.anchoredPosition = screenPosition;
		value2.anchoredPosition = screenPosition;

		sequence.Append(line.header
			.DOAnchorPos(Vector2.zero, duration, false).SetEase(OutElasticMenu));
		sequence.Append(value2.DOAnchorPos(Vector2.zero, duration, false).SetEase(OutElasticMenu));
	}

	private void FavoriteWeaponLinePositionAnimation(Sequence sequence, FavoriteWeaponLine line, string value1,
		int value2)
	{
		var value1Rect = line.value1.GetComponent<RectTransform>();
		var value2Rect = line.value2.GetComponent<RectTransform>();

		var screenPosition = new Vector2(0, height - line.header.position.y);
		line.header.anchoredPosition = screenPosition;
		value1Rect.anchoredPosition = screenPosition;
		value2Rect.anchoredPosition = screenPosition;

		line.value1.text = value1;
		line.value2.Value = value2;

		sequence.Append(line.header
			.DOAnchorPos(Vector2.zero, duration, false).SetEase(OutElasticMenu));
		sequence.Append(value1Rect.DOAnchorPos(Vector2.zero, duration, false).SetEase(OutElasticMenu));
		sequence.Append(value2Rect.DOAnchorPos(Vector2.zero, duration, false).SetEase(OutElasticMenu));
	}

	private void PlayScoreAnimationClip()
	{
		// Passes the clip length and durationScore to InvokeTools, tying the repeated sound to the
		// 0.5 s count-up.
		InvokeTools.InvokeRepeatingWithDuration(this,
			() => { AudioManager.Instance.PlaySound(scoreAnimationAudioClip); }, null,
			0, scoreAnimationAudioClip.length, durationScore);
	}

	/// <summary>
	/// Fits DOTween's custom ease signature but ignores overshoot and period, mapping time over
	/// duration onto 0 to 1 through EaseTools.
	/// </summary>
	private static float OutElasticMenu(float time, float duration, float overshootOrAmplitude, float period)
	{
		return EaseTools.OutElasticMenu(time, 0, 1, duration);
	}

	#endregion

	#region Nested types

	/// <summary>
	/// Stat row; the position helpers skip null values.
	/// </summary>
	[Serializable]
	private struct Line
	{
		public RectTransform header;
		public IntTextWrapperComponent value1;
		public IntTextWrapperComponent value2;
	}

	[Serializable]
	private struct HighLine
	{
		public RectTransform highSelector;
		public RectTransform header;
		public IntTextWrapperComponent value2;
	}

	[Serializable]
	private struct TimeLine
	{
		public RectTransform header;
		public TimeTextWrapperComponent value1;
		public IntTextWrapperComponent value2;
	}

	[Serializable]
	private struct FavoriteWeaponLine
	{
		public RectTransform header;
		public TextMeshProUGUI value1;
		public IntTextWrapperComponent value2;
	}

	[Serializable]
	private struct TotalScoreLine
	{
		public RectTransform header;
		public IntTextWrapperComponent value2;
	}

	#endregion

	#endregion
}
