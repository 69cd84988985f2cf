/*
 * Holds the label and icon references of one invite reward row.
 */
using UnityEngine;

public class InviteRewardIndex : MonoBehaviour
{
	public UILabel getCountLabel;
	public UILabel getRankLabel;
	public UILabel itemNameLabel;
	public UILabel clearLabel;
	public UISprite icon;
}
