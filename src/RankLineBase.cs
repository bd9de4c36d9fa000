/*
 * Abstract row contract for a ranking entry. It exposes rank, user name, scores and badge, each
 * paired with a colour, so callers can fill rows without knowing which text component backs them.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class RankLineBase : MonoBehaviour
{
	#region Properties

	public abstract uint Rank { get; set; }
	public abstract Color RankColor { get; set; }

	public abstract string UserName { get; set; }
	public abstract Color UserNameColor { get; set; }

	public abstract uint Scores { get; set; }
	public abstract Color ScoresColor { get; set; }

	public abstract Sprite Badge { get; set; }
	public abstract Color BadgeColor { get; set; }
	#endregion
}
