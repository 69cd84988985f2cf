/*
 * Manages the invite popup: it loads the reward tiers from the server at start and lets the player
 * submit an invite code. The loaded tiers become rows cloned from rewardIndexBase under
 * draggablePanel. SetRewardIndex fills those rows and the progress meter from invite_num and
 * maxInviteNum, and it runs again each time the reward window opens. The access flag blocks a
 * second code submission while one is pending. A server reply is read as an error code. Codes 1 to
 * 4 show an error message; any other code counts as accepted, is saved, and starts a two-second
 * timer after which Update closes the popup.
 */
using UnityEngine;
using ObveZa.MonoBehaviour.WWW.Json;
using System.Collections.Generic;
using System;

public class InviteManager : MonoBehaviour 
{
	#region JSON

	[Serializable]
	public class RewardList
	{
		public int id;
		public int invite_needed_num;
		public int present_cat_id;
		public int present_id;
		public int present_volume;
		public string description;
		public string description_en;
	}

	[Serializable]
	public class ErrorCode
	{
		public int error_code;
	}

	[Serializable]
	public class LoadRewardList
	{
		public int invite_num;
		public List< RewardList > reward_list = new List<RewardList>();
	}

	#endregion

	LoadRewardList loadRewardList;
	public UIInput input;
	public MessageWindow messageWindow;
	public UILabel titleText;
	public UILabel defaultText;
	public UILabel errorLabel;

	/// <summary>
	/// 招待コードを入力するボタンのオブジェクト
	/// </summary>
	[SerializeField]
	GameObject inviteButton;

	/// <summary>
	/// ポップアップの背景
	/// </summary>
	[SerializeField]
	UISprite backGround;

	/// <summary>
	/// ポップアップ（招待コード入力あり）の背景の高さ
	/// </summary>
	static readonly int BackgroundHeightOriginal = 620;

	/// <summary>
	/// ポップアップ（招待コード入力なし）の背景の高さ
	/// </summary>
	static readonly int BackgroundHeight = 540;

	/// <summary>
	/// ポップアップの表示位置を調整するオブジェクト
	/// </summary>
	[SerializeField]
	GameObject offsetPosY;

	/// <summary>
	/// ポップアップ（招待コード入力あり）のポジション
	/// </summary>
	static readonly int MessageWindowPosYOriginal = 0;

	/// <summary>
	/// ポップアップ（招待コード入力なし）のポジション
	/// </summary>
	static readonly int MessageWindowPosY = -40;

	/// <summary>
	/// Seconds since the code was accepted; Update advances it only while inputOkFlag is set.
	/// </summary>
	float closeCount;

	/// <summary>
	/// Delay in seconds between accepting a code and closing the popup.
	/// </summary>
	float CloseTime = 2f;

	/// <summary>
	/// Set when the server accepts a code; OpenInviteCodeWindow clears it.
	/// </summary>
	bool inputOkFlag;

	/// <summary>
	/// True while a code submission request is pending.
	/// </summary>
	bool access;


	[SerializeField]
	UILabel inviteNumLabel;

	/// <summary>
	/// ポップアップのリスト見本
	/// </summary>
	[SerializeField]
	InviteRewardIndex rewardIndexBase;

	/// <summary>
	/// 生成したリストを保管してポップアップのリストと紐付かせるリスト
	/// </summary>
	[SerializeField]
	List< InviteRewardIndex > rewardList = new List< InviteRewardIndex >();

	[SerializeField]
	GameObject draggablePanel;

	[SerializeField]
	UISprite inviteMeter;

	[SerializeField]
	UILabel inviteDescriptionLabel;

	[SerializeField]
	MessageWindow inviteRewardWindow;

	/// <summary>
	/// Starts at its inspector value and is only ever raised, to the largest invite_needed_num
	/// among the loaded tiers.
	/// </summary>
	[SerializeField]
	int maxInviteNum;

	/// <summary>
	/// リストのオフセット。負の値を入れて指定する。
	/// </summary>
	const float IndexOffsetY = -95;

	void Start()
	{
		LoadInviteReward();
	}

	void Update()
	{

		if( inviteButton != null )
		{
			// The input button shows only when ContactManager.ContactFlag is set, the mail address
			// is non-empty, and no invite code has been saved yet.
			inviteButton.SetActive( ContactManager.ContactFlag && !string.IsNullOrEmpty( ContactManager.MAIL_ADRESS ) && !SaveData.instance.data.inviteCodeFlag );
			
			if( backGround != null )
			{
				// The button's actual visibility in the hierarchy picks between the taller (620)
				// and shorter (540) background heights.
				backGround.SetDimensions( backGround.width , inviteButton.activeInHierarchy ? BackgroundHeightOriginal : BackgroundHeight ); 
			}
	
			if( offsetPosY != null )
			{
				Vector3 tempPos = offsetPosY.transform.localPosition;
				// The popup is shifted down 40 units when the input button is hidden, to match the
				// shorter background.
				tempPos.y = inviteButton.activeInHierarchy ? MessageWindowPosYOriginal : MessageWindowPosY;
				offsetPosY.transform.localPosition = tempPos;
			}	
		}

		if( inputOkFlag && messageWindow != null )
		{
			// The display filter set on acceptance is turned off before the window closes.
			if( CloseTime <= closeCount )
			{
				if( MainManager.instance != null )
				{
					MainManager.instance.DisplayFillter = false;
				}
				messageWindow.Close();
			}
			
			closeCount += Time.deltaTime;
		}
	}

	/// <summary>
	/// 招待コードで取得できるアイテム名のリストのロード
	/// </summary>
	void LoadInviteReward()
	{

		List< string > inputs = new List<string>();
		inputs.Add( "device_id" );
		inputs.Add( Global.deviceId );

		// The null argument sits between the failure callback and the key/value input pairs.
		JsonOperation jo = JsonManager.Create( URL.LoadInviteRewardList, LoadInviteRewardSuccess , LoadInviteRewardFailure,null , inputs.ToArray() );
		jo.Start();
	}

	/// <summary>
	/// 情報を取得できた時
	/// </summary>
	/// <param name="jo"></param>
	void LoadInviteRewardSuccess( JsonOperation jo )
	{
		loadRewardList = jo.GetJson<LoadRewardList>();

		// A missing or malformed response goes to the failure handler, which currently does
		// nothing, so no rows are built.
		if( loadRewardList == null || loadRewardList.reward_list == null )
		{
			LoadInviteRewardFailure( jo );
			return;
		}	

		InitRewardWindow();
	}

	/// <summary>
	/// 情報が取得できなかった時
	/// </summary>
	/// <param name="jo"></param>
	void LoadInviteRewardFailure( JsonOperation jo )
	{
		
	}
	
	/// <summary>
	/// 招待コードを送信
	/// </summary>
	/// <param name="inviteCode"></param>
	public void SubmitInviteCode( string inviteCode )
	{
		// A second press while a request is pending is ignored; access is reset in both success
		// and failure callbacks.
		if( access ) return;
		access = true;

		List< string > inputs = new List<string>();
		inputs.Add( "device_id" );
		inputs.Add( Global.deviceId );
		inputs.Add( "invite_code" );
		inputs.Add( inviteCode );

		JsonOperation jo = JsonManager.Create( URL.SubmitInviteCode, SubmitInviteCodeSuccess , SubmitInviteCodeFailure,null , inputs.ToArray() );
		jo.Start();
	}

	/// <summary>
	/// 送信完了
	/// </summary>
	/// <param name="jo"></param>
	void SubmitInviteCodeSuccess( JsonOperation jo )
	{
		access = false;


		ErrorCode json = jo.GetJson<ErrorCode>();

		if( json == null ) return;

		// With no error label assigned, the reply is dropped, including a successful one, so
		// nothing is saved.
		if( !errorLabel ) return;

		errorLabel.gameObject.SetActive( true );

		// Codes 2 and 4 share message 260, which is also shown for empty input.
		switch( json.error_code )
		{
		case 1:
			errorLabel.text = LocalizationCustom.Get( "259" , LocalizationCustom.LocalizeType.Normal );
			break;
		case 2:
			errorLabel.text = LocalizationCustom.Get( "260" , LocalizationCustom.LocalizeType.Normal );
			break;
		case 3:
			errorLabel.text = LocalizationCustom.Get( "261" , LocalizationCustom.LocalizeType.Normal );
			break;
		case 4:
			errorLabel.text = LocalizationCustom.Get( "260" , LocalizationCustom.LocalizeType.Normal );
			break;
		// Any other code is success: the used flag is saved so the button hides, the filter goes
		// on, and the close timer starts.
		default:
			errorLabel.text = LocalizationCustom.Get( "262" , LocalizationCustom.LocalizeType.Normal );
			SaveData.instance.data.inviteCodeFlag = true;
			SaveData.instance.Save();
			if( MainManager.instance != null )
			{
				MainManager.instance.DisplayFillter = true;
			}
			closeCount = 0f;
			inputOkFlag = true;
			break;
		}

	}

	/// <summary>
	/// 送信失敗
	/// </summary>
	/// <param name="jo"></param>
	void SubmitInviteCodeFailure( JsonOperation jo )
	{
		access = false;
		
	}

	/// <summary>
	/// 招待コードを送信するボタン
	/// </summary>
	void SubmitInviteOkButton()
	{
		
		// An empty field never reaches the server; it shows message 260 locally.
		if( 0 < input.value.Length )
		{
			SubmitInviteCode( input.value );
		}
		else
		{
			errorLabel.gameObject.SetActive( true );
			errorLabel.text = LocalizationCustom.Get( "260" , LocalizationCustom.LocalizeType.Normal );
		}
	}


	/// <summary>
	/// 招待コードウインドウを開く
	/// </summary>
	void OpenInviteCodeWindow()
	{
		// Once a code has been accepted, this window does not open again.
		if( !SaveData.instance.data.inviteCodeFlag )
		{
			if( titleText )
			{
				titleText.text = LocalizationCustom.Get( "263" , LocalizationCustom.LocalizeType.Normal );
			}
			
			if( defaultText )
			{
				defaultText.text = LocalizationCustom.Get( "264" , LocalizationCustom.LocalizeType.Normal );
			}
			
			if( input )
			{
				input.value = string.Empty;
			}
			
			if( errorLabel )
			{
				errorLabel.gameObject.SetActive( false );
			}
			// Clearing this stops the auto-close timer from acting on the new window.
			inputOkFlag = false;
			
			messageWindow.openFlag = true;
		}
	}

	/// <summary>
	/// 招待特典リストの初期化
	/// </summary>
	public void InitRewardWindow()
	{
		if( loadRewardList == null || loadRewardList.reward_list == null || loadRewardList.reward_list.Count <= 0 ) return;

		if( rewardIndexBase == null ) return;

		// Null entries are dropped first so that row i and reward_list[i] stay matched in
		// SetRewardIndex.
		loadRewardList.reward_list.RemoveAll( r => r == null );

		for( int i = 0, imax = loadRewardList.reward_list.Count ; i < imax ; ++i )
		{
			InviteRewardIndex index = Instantiate( rewardIndexBase ) as InviteRewardIndex;
			index.transform.parent = draggablePanel.transform;
			index.transform.localScale = rewardIndexBase.transform.localScale;
			// Rows step down by IndexOffsetY; the row at i = 2 sits at the template y minus 190.
			index.transform.localPosition = new Vector3( rewardIndexBase.transform.localPosition.x , rewardIndexBase.transform.localPosition.y + i * IndexOffsetY , rewardIndexBase.transform.localPosition.z );

			rewardList.Add( index );

			if( maxInviteNum < loadRewardList.reward_list[ i ].invite_needed_num )
			{
				maxInviteNum = loadRewardList.reward_list[ i ].invite_needed_num;
			}
		}

		// The template is hidden after cloning so it does not show as an extra row.
		rewardIndexBase.gameObject.SetActive( false );

		SetRewardIndex();
		
	}

	/// <summary>
	/// 招待リストに値を代入
	/// </summary>
	void SetRewardIndex()
	{
		if( loadRewardList == null || loadRewardList.reward_list == null || loadRewardList.reward_list.Count <= 0 ) return;

		// Rows are indexed in parallel with reward_list, since InitRewardWindow created them in
		// that order.
		for( int i = 0, imax = rewardList.Count ; i < imax ; ++i )
		{
			if( rewardList[ i ] == null ) continue;

			// The Japanese description is used when localization reports Japanese; otherwise the
			// English one is used.
			rewardList[ i ].itemNameLabel.text = LocalizationCustom.Japanese( LocalizationCustom.LocalizeType.Normal ) ? loadRewardList.reward_list[ i ].description : loadRewardList.reward_list[ i ].description_en;
			rewardList[ i ].getCountLabel.text = loadRewardList.reward_list[ i ].present_volume.ToString();
			// The count label shows only for volumes above 1.
			rewardList[ i ].getCountLabel.gameObject.SetActive( 1 < loadRewardList.reward_list[ i ].present_volume );
			rewardList[ i ].getRankLabel.text = LocalizationCustom.Get( "265" , LocalizationCustom.LocalizeType.Normal ) + loadRewardList.reward_list[ i ].invite_needed_num;

			// A tier is cleared once invite_num reaches its threshold; for example, 3 invites
			// clear a tier needing 3 but not one needing 5.
			bool isClear = loadRewardList.invite_num >= loadRewardList.reward_list[ i ].invite_needed_num;
			// The last argument is true for tiers not yet reached.
			BuyDiamondWindow.SetSpriteName( rewardList[ i ].icon , ( BuyDiamondWindow.Category )loadRewardList.reward_list[ i ].present_cat_id , loadRewardList.reward_list[ i ].present_id , !isClear );
			rewardList[ i ].clearLabel.gameObject.SetActive( isClear );
		}

		if( inviteMeter != null )
		{
			// The meter fills in proportion to progress; for example, 3 invites out of a maximum
			// of 10 gives 0.3.
			inviteMeter.fillAmount = ( float )loadRewardList.invite_num / ( float )maxInviteNum;
		}

		if( inviteNumLabel != null )
		{
			// Shown as, for example, "3 / 10".
			inviteNumLabel.text = loadRewardList.invite_num + " / " + maxInviteNum;
		}

		if( inviteDescriptionLabel != null )
		{
			inviteDescriptionLabel.text = LocalizationCustom.Get( "266" , LocalizationCustom.LocalizeType.Normal );
		}
	}

	/// <summary>
	/// 報酬一覧を開く
	/// </summary>
	void OpenRewardWindow()
	{
		if( inviteRewardWindow != null && loadRewardList != null && loadRewardList.reward_list != null && loadRewardList.reward_list.Count > 0 )
		{
			inviteRewardWindow.openFlag = true;
			// Rows are refilled each time the window opens, using the data loaded at start.
			SetRewardIndex();
		}
	}
}
