/*
 * Same row as RankLine, but the user name uses the legacy UnityEngine.UI.Text. Rank and scores go
 * through IntTextWrapperComponent and the badge through an Image. Each colour property maps to the
 * colour of its matching text or image.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankLineSimple : RankLineBase
{
	[SerializeField] private IntTextWrapperComponent rank;
	[SerializeField] private Text userName;
	[SerializeField] private IntTextWrapperComponent scores;
	[SerializeField] private Image badge;

	#region Properties

	public override uint Rank
	{
		get => (uint)rank.Value;
		// An unchecked cast to int: ranks above int.MaxValue are stored negative and come back
		// unchanged through the uint cast in the getter.
		set => rank.Value = (int)value;
	}

	public override Color RankColor
	{
		get => rank.Text.color;
		set => rank.Text.color = value;
	}

	public override string UserName
	{
		get => userName.text;
		set => userName.text = value;
	}

	public override Color UserNameColor
	{
		get => userName.color;
		set => userName.color = value;
	}

	public override uint Scores
	{
		get => (uint)scores.Value;
		set => scores.Value = (int)value;
	}

	public override Color ScoresColor
	{
		get => scores.Text.color;
		set => scores.Text.color = value;
	}

	public override Sprite Badge
	{
		get => badge.sprite;
		set => badge.sprite = value;
	}

	public override Color BadgeColor
	{
		get => badge.color;
		set => badge.color = value;
	}
	#endregion
}
