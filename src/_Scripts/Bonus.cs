using UnityEngine;

/// <summary>
/// Yoldaki bonus: oyuncunun arabası dokununca GameManager.GetBonus çağrılır.
/// </summary>
public class Bonus : MonoBehaviour
{
	/// <summary>
	/// Selects which effect GameManager.GetBonus applies.
	/// </summary>
	public BonusTypes type;
}
