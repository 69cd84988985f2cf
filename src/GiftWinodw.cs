/*
 * Shows received gifts and gift history as two tabs in one scrolling panel. Each tab fetches its
 * rows from the server by device id and builds them by cloning the hidden indexOriginal template,
 * stacking each clone indexHeight units below the previous one. historyFlag records which tab is
 * active and makes a repeated click on the active tab do nothing. Switching tabs destroys that
 * tab's old rows, hides the other tab's rows and resets the panel scroll before fetching. Update
 * keeps newLabel lit while any received gift row has a false getFlag.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ObveZa.MonoBehaviour.WWW.Json;

public class GiftWinodw : MonoBehaviour
{
	[Serializable]
	public class Data
	{
		[Serializable]
		public class Present
		{
			public int id;
			public int userId;
			public int senderId;
			public int presentType;
			public int elementId;
			public int elementVolume;
			public int isPending;
			public string insertDatetime;
			public string presentGetTime;
			public string userMessage;
		}
		
		int page_max = 0;
		public Present[] present_list;
	}
	
	Vector3 draggablePanelDefaultPosition;
	Vector2 draggablePanelDefaultClipOffset;

	public UIPanel draggablePanel;
	public UISprite giftTabSprite;
	public UISprite recordTabSprite;
	public UILabel giftTabLabel;
	public UILabel recordTabLabel;
	public MessageWindow messageWindow;
	public GiftIndex indexOriginal;
	/// <summary>
	/// Rows of the received-gift tab; GetList destroys and rebuilds them on every fetch.
	/// </summary>
	List< GiftIndex > indexList = new List< GiftIndex >();
	/// <summary>
	/// Rows of the history tab; they are only hidden when the gift tab opens, and GetHistory
	/// destroys them on its next fetch.
	/// </summary>
	List< GiftIndex > indexHistoryList = new List< GiftIndex >();
	/// <summary>
	/// True while the history tab is active. It starts true so the first GetList call from Start
	/// passes its guard.
	/// </summary>
	bool historyFlag = true;
	JsonOperation jsonOperation;
	/// <summary>
	/// Vertical spacing in local units between stacked rows.
	/// </summary>
	const float indexHeight = 105;
	public GameObject openButton;
	public UISprite newLabel;

	void Start()
	{
		// The template is only a source for clones and must not show as a row itself.
		if( indexOriginal.gameObject.activeSelf ) indexOriginal.gameObject.SetActive( false );

		// Saved once so each tab switch can scroll the panel back to its starting state.
		draggablePanelDefaultPosition = draggablePanel.transform.localPosition;
		draggablePanelDefaultClipOffset = draggablePanel.clipOffset;
		
		GetList();
	}

	void Update()
	{
		// With no received rows, newLabel keeps whatever state GetListSuccess last gave it.
		if( 0 < indexList.Count )
		{
			for( int i = 0; i < indexList.Count; ++i ){
				if( indexList[ i ].getFlag == false )
				{
					newLabel.gameObject.SetActive( true );
					return;
				}
			}
			
			newLabel.gameObject.SetActive( false );
		}
	}

	void LateUpdate()
	{
	}
	
	void ChangeTabColor()
	{
		// The active tab is drawn white and the inactive one gray, so with historyFlag true the
		// gift tab is gray.
		giftTabSprite.color = historyFlag ? Color.gray : Color.white;
		giftTabLabel.color = historyFlag ? Color.gray : Color.white;
		recordTabSprite.color = !historyFlag ? Color.gray : Color.white;
		recordTabLabel.color = !historyFlag ? Color.gray : Color.white;		
	}

	void GetList()
	{
		
		// Already on the gift tab, so a second call does not refetch; this also makes
		// ClickOpenButton reuse the current list.
		if( historyFlag == false ) return;
		historyFlag = false;
		
		ChangeTabColor();	

		for( int i = 0; i < indexList.Count; ++i )
			Destroy( indexList[ i ].gameObject );
		indexList.Clear();
		
		// The SpringPanel is turned off so it cannot keep moving the panel away from the reset
		// position.
		if( draggablePanel.GetComponent< SpringPanel >() != null )
			draggablePanel.GetComponent< SpringPanel >().enabled = false;
		
		draggablePanel.transform.localPosition = draggablePanelDefaultPosition;
		draggablePanel.clipOffset = draggablePanelDefaultClipOffset;
		
		HideIndexList( indexHistoryList );
	
		// Request arguments are passed as alternating key and value strings.
		jsonOperation = JsonManager.Create( URL.RequestPresentList, GetListSuccess, "device_id", Global.deviceId );
		jsonOperation.Start();
		
	}
	
	void GetListSuccess( JsonOperation jo )
	{
		
		Data d = jo.GetJson< Data >();
		CreateIndex( d , indexList );
		
		// Get times are blanked in the received list, so only the history tab shows them.
		for( int i = 0; i < indexList.Count; ++i )
			indexList[ i ].getTimeLabel.text = string.Empty;
		
		
		// The label's active state is only changed when it differs from whether any rows arrived.
		bool b = 0 < indexList.Count;
		if( newLabel.gameObject.activeSelf != b )
			newLabel.gameObject.SetActive( b );
				
		if( 0 < indexList.Count )
			PlayerPrefs.SetInt( "plesentIconActive" , 1 );
		
	}
	
	void GetHistory()
	{
		
		// Already on the history tab, so nothing is refetched.
		if( historyFlag == true ) return;
		historyFlag = true;
		
		ChangeTabColor();		
		
		for( int i = 0; i < indexHistoryList.Count; ++i )
			Destroy( indexHistoryList[ i ].gameObject );
		indexHistoryList.Clear();
		
		if( draggablePanel.GetComponent< SpringPanel >() != null )
			draggablePanel.GetComponent< SpringPanel >().enabled = false;
		
		draggablePanel.transform.localPosition = draggablePanelDefaultPosition;
		draggablePanel.clipOffset = draggablePanelDefaultClipOffset;
		
		HideIndexList( indexList );
	
		jsonOperation = JsonManager.Create( URL.RequestPresentHistory, GetHistorySuccess, "device_id", Global.deviceId );
		jsonOperation.Start();	
		
	}
		
	void GetHistorySuccess( JsonOperation jo )
	{
		
		Data d = jo.GetJson< Data >();
		CreateIndex( d , indexHistoryList );
		
		// History rows get Hide() called and their insert time blanked, the reverse of the gift
		// tab, which blanks the get time.
		for( int i = 0; i < indexHistoryList.Count; ++i )
		{
		
			indexHistoryList[ i ].Hide();
			indexHistoryList[ i ].insertTimeLabel.text = string.Empty;
		
		}
		
	}
	
	void HideIndexList( List< GiftIndex > hideIndexList )
	{
		
		for( int i = 0 , imax = hideIndexList.Count ; i < imax ; ++i )
		{
			
			// Null entries are skipped so that rows already destroyed do not stop the loop.
			if( hideIndexList[ i ] == null ) continue;
			hideIndexList[ i ].gameObject.SetActive( false );
			
		}
		
	}
	
	/// <summary>
	/// The parameter shadows the field of the same name, so rows go into whichever list the caller
	/// passes.
	/// </summary>
	void CreateIndex( Data data , List< GiftIndex > indexList )
	{
		
		// Unity reports a destroyed component as equal to null, so a response arriving after the
		// window is gone builds nothing.
		if( this == null ) return;

		if( data == null || data.present_list == null ) return;

		for( int i = 0; i < data.present_list.Length; ++i )
		{
		
			GiftIndex index = Instantiate( indexOriginal ) as GiftIndex;
			
			index.transform.parent = indexOriginal.transform.parent;
			index.transform.localScale = indexOriginal.transform.localScale;
			// Each row goes one step lower than the last; with two rows already in the list the
			// new one sits 2 × 105 = 210 units below the template.
			index.transform.localPosition = indexOriginal.transform.localPosition + Vector3.down * indexHeight * indexList.Count;
			
			index.gameObject.SetActive( true );
			
			index.textLabel.text = data.present_list[ i ].userMessage;
			index.insertTimeLabel.text = data.present_list[ i ].insertDatetime;
			index.getTimeLabel.text = data.present_list[ i ].presentGetTime;
			index.id = data.present_list[ i ].id;
			index.presentType = data.present_list[ i ].presentType;
			index.elementId = data.present_list[ i ].elementId;
			index.elementVolume = data.present_list[ i ].elementVolume;
			
			index.getCountLabel.text = index.elementVolume.ToString();
			
			BuyDiamondWindow.SetSpriteName( index.icon , ( BuyDiamondWindow.Category )index.presentType , index.elementId , false );

			// An empty sprite name means the gift type has no icon, so the row is marked
			// unsupported and loses its get button.
			if( string.IsNullOrEmpty( index.icon.spriteName ) )
			{
				BuyDiamondWindow.NotSupport( index.icon , index.textLabel );
				Destroy( index.getButton.gameObject );
			}
			
			indexList.Add( index );
			
		}
		
	}
			
	void ClickOpenButton()
	{
		
		// Sets the tab captions from localization keys before the window opens and loads the gift
		// tab.
		giftTabLabel.text = LocalizationCustom.Get( "37" , LocalizationCustom.LocalizeType.Button );
		recordTabLabel.text = LocalizationCustom.Get( "74" , LocalizationCustom.LocalizeType.Button );
		
		messageWindow.openFlag = true;
		GetList();
		
	}
}
