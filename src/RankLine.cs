/*
 * Implements RankLineBase by forwarding each property to serialized UI parts. Rank and scores go
 * through IntTextWrapperComponent, the user name through a TextMeshPro label, and the badge
 * through an Image. Each colour property reads and writes the colour of its matching text or
 * image.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RankLine : RankLineBase
{
	[SerializeField] private IntTextWrapperComponent rank;
	[SerializeField] private TextMeshProUGUI userName;
	[SerializeField] private IntTextWrapperComponent scores;
	[SerializeField] private Image badge;

	#region Properties

	public override uint Rank
	{
		// The uint is stored as int in an unchecked cast, so a value above int.MaxValue is stored
		// as a negative number and read back with the same bits.
		get => (uint)rank.Value;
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
