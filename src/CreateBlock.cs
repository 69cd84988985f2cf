/*
 * Holds one cell of the stage editor grid. A mode index from 0 to 23 picks its main sprite, front
 * sprite and plate from parallel 24-entry tables, and a click applies the palette's selected mode.
 * Static counters shared by all cells track how many cells carry a plate, mode 23 or mode 19. They
 * stay correct only if every mode change goes through ChangeBubbleColor(int).
 */
using UnityEngine;

public class CreateBlock : MonoBehaviour {

	public static int clearPanelNum = 0;
	public static int clearBlockNum = 0;
	public static int clearFlowerNum = 0;

	public UISprite sprite;
	public UISprite backGround;
	public UISprite flontSprite;
	public UISprite plateSprite;
	public int plateLife;
	public int indexX;
	public int indexY;
	
	public int blockmode;
	/// <summary>
	/// Each mode's character in exported stage text. It must be the same character that
	/// CreateBlockManager maps back to that mode when reading the text.
	/// </summary>
	public static readonly string[] ModeString = { "0","1","2","3","4","5","6","7","8","d","e","f","g","h","x","y","z","&","%","種","!","#" ,"$","a"};
	public static readonly string[] SpriteName = { "block_1_1","block_1_1","block_1_1"
		,"block_11_1","block_11_1","block_11_1"
			,"block_1_1","block_1_1","block_1_1"
				,"block_20_1","block_20_1","block_20_1"
					,string.Empty,"block_19_1","block_1_1","block_1_1"
						,"block_23_1","block_30_1","block_31_1","block_35_1"
							,"block_29_1","block_29_1","block_29_1","block_8_1"};
	public static readonly string[] FrontSpriteName = { string.Empty,string.Empty,string.Empty
		,string.Empty,string.Empty,string.Empty
			,"block_12_1","block_12_1","block_12_1"
				,string.Empty,string.Empty,string.Empty,string.Empty
					,"block_22_1","block_27_1","block_27_1"
						,string.Empty,string.Empty,string.Empty
							,string.Empty,"num_3","num_5","num_7",string.Empty};
	// Use this for initialization
	void Start () {
		if(blockmode == 0){
		}
	}

	/// <summary>
	/// Compares the old and new mode to keep the static counts. Going from 23 to 5 lowers
	/// clearBlockNum, 5 to 23 raises it, and 23 to 23 leaves it unchanged.
	/// </summary>
	public void ChangeBubbleColor(int type){
		if(blockmode == 23 && type != 23){
			clearBlockNum --;
		}else if(blockmode != 23 && type == 23){
			clearBlockNum ++;
		}
		
		if(blockmode == 19 && type != 19){
			clearFlowerNum --;
		}else if(blockmode != 19 && type == 19){
			clearFlowerNum ++;
		}
		blockmode = type;
		ChangeBubbleColor();
	}
	
	public void ChangeBubbleColor(){
		// Checkerboard by parity, where indexY % 2 binds first. For example, indexX 3 and indexY 2
		// gives (3+0)%2 = 1, so bg_block_2.
		backGround.spriteName = (indexX + indexY % 2) % 2 == 0 ? "bg_block" : "bg_block_2";
		
		if(SpriteName[blockmode] != string.Empty){
			sprite.gameObject.SetActive(true);
			sprite.spriteName = SpriteName[blockmode];
		}else{
			sprite.gameObject.SetActive(false);
		}
		
		if(FrontSpriteName[blockmode] != string.Empty){
			flontSprite.gameObject.SetActive(true);
			flontSprite.spriteName = FrontSpriteName[blockmode];
			if(blockmode == 15){
				flontSprite.transform.eulerAngles = Vector3.forward * 90;
			}else{
				flontSprite.transform.eulerAngles = Vector3.zero;
			}
		}else{
			flontSprite.gameObject.SetActive(false);
		}
		
		// plateLife also marks whether this cell is counted in clearPanelNum. The count rises only
		// when a plate appears on a cell with none and falls only when a plate leaves.
		if(blockmode == 1 || blockmode == 4 || blockmode == 7 || blockmode == 10)
		{
			if(plateLife <= 0){
				clearPanelNum ++;
			}
			plateLife = 1;
			plateSprite.spriteName = "block_6_1";
			plateSprite.gameObject.SetActive(true);
		}else if(blockmode == 2 || blockmode == 5 || blockmode == 8 || blockmode == 11)
		{
			if(plateLife <= 0){
				clearPanelNum ++;
			}
			plateLife = 2;
			plateSprite.spriteName = "block_6_2";
			plateSprite.gameObject.SetActive(true);
		}else{
			if(plateLife >= 1){
				clearPanelNum --;
			}
			plateLife = 0;
			plateSprite.gameObject.SetActive(false);
		}	
	}
	
	void OnClick(){
		
		// Clicking with the cell's own mode selected toggles it back to 0. Any other non-positive
		// selection also clears it.
		if(blockmode == Palette.SelectMode){
			if(Palette.SelectMode != 0)
				ChangeBubbleColor(0);
		}else{
			if(Palette.SelectMode > 0)
				ChangeBubbleColor(Palette.SelectMode);
			else
				ChangeBubbleColor(0);
		}
	}
}
