/*
 * Builds and manages the editor grid of CreateBlock cells. StartCreate fills only the inner rows 1
 * to numY-2 from the current stage's block text and leaves the outer rows null, and Clear resets
 * the cells. numX and numY must be set before StartCreate. The static counters are zeroed before
 * any cell is assigned, because each assignment adjusts them.
 */
using UnityEngine;

public class CreateBlockManager : MonoBehaviour {

	//バブルをリネームする為にループさせる
	public CreateBlock[,] blocks;
	//バブル基本オブジェクト
	public CreateBlock blockBase;
	//座標情報　横
	public int numX;
	//座標情報　縦
	public int numY;
	/// <summary>
	/// Y軸方向のオフセット
	/// </summary>
	protected float bubbleOffsetY = 52.0f;
	/// <summary>
	/// X軸方向のオフセット
	/// </summary>
	protected float bubbleOffsetX = 52.0f;
	
	public void StartCreate(){
		StageModeManager.CreateFlag = false;
		StageModeManager.TryFlag = true;
		Application.targetFrameRate = 60;
		blocks = new CreateBlock[numY,numX];
		CreateBlock.clearPanelNum = 0;
		CreateBlock.clearBlockNum = 0;
		CreateBlock.clearFlowerNum = 0;
		for(int i=1;i<numY -1;i++){
			for(int j=0;j<numX;j++){
				// Row i, column j reads character i*numX + j, so the text also covers the outer
				// rows. With numX 9, row 1 column 0 is character 9.
				char t = StageData.Get(
				WorldManager.GetStageNumber() - 1, 
				StageData.DataOffset.Blocks)[i * numX + j];
				BlocksInstantiate(i,j);
				if('0' <= t && '8' >= t){
					// Subtracting 48 ('0') turns digits into modes 0 to 8. Other characters go
					// through SetOtherBlock, where an unlisted one leaves the cloned cell
					// unassigned.
					int k = t-48;
					blocks[i,j].ChangeBubbleColor(k);
				}else
					SetOtherBlock(t,i,j);
			}
		
		}
		// The template is hidden only after every clone has been made from it.
		blockBase.gameObject.SetActive(false);
	}
	void SetOtherBlock(char data,int i,int j){
		switch(data){
		case 'd':
			blocks[i,j].ChangeBubbleColor(9);
			break;
		case 'e':
			blocks[i,j].ChangeBubbleColor(10);
			break;
		case 'f':
			blocks[i,j].ChangeBubbleColor(11);
			break;
		case 'g':
			blocks[i,j].ChangeBubbleColor(12);
			break;
		case 'h':
			blocks[i,j].ChangeBubbleColor(13);
			break;
		case 'x':
			blocks[i,j].ChangeBubbleColor(14);
			break;
		case 'y':
			blocks[i,j].ChangeBubbleColor(15);
			break;
		case 'z':
			blocks[i,j].ChangeBubbleColor(16);
			break;
		case '&':
			blocks[i,j].ChangeBubbleColor(17);
			break;
		case '%':
			blocks[i,j].ChangeBubbleColor(18);
			break;
		case '種':
			blocks[i,j].ChangeBubbleColor(19);
			break;
		case '!':
			blocks[i,j].ChangeBubbleColor(20);
			break;
		case '#':
			blocks[i,j].ChangeBubbleColor(21);
			break;
		case '$':
			blocks[i,j].ChangeBubbleColor(22);
			break;
		case 'a':
			blocks[i,j].ChangeBubbleColor(23);
			break;
		
		}
	}
	/// <summary>
	/// Returns true when a mode-23 cell has only mode-12 cells below it down to the last inner row,
	/// or sits on that row, since the null outer row lies beneath. With numY 11, a mode-23 cell in
	/// row 8 above a mode-12 cell in row 9 gives true. Any other mode below moves the search on to
	/// the next cell.
	/// </summary>
	public bool CheckClearBlock(){
		for(int i=1;i<numY -1;i++){
			for(int j=0;j<numX;j++){
				if(blocks[i,j].blockmode == 23){
					int height = i + 1;
					while(i < numY -1 ){		
						if(blocks[height,j]==null )
							return true;
						else if(blocks[height,j].blockmode != 12)
							break;
						else if(height + 1 >= numY - 1)
							return true;
						height ++;
					}
				}
			}
		}
		return false;
	}
	/// <summary>
	/// バブルインスタン
	/// </summary>
	/// <param name="i"></param>
	/// <param name="j"></param>
	void BlocksInstantiate(int i,int j){
		if(blocks[i,j] == null){
			blocks[i,j] = Instantiate(blockBase.gameObject).GetComponent<CreateBlock>();
			blocks[i,j].transform.parent = blockBase.transform.parent;
		}
		
		Vector3 pos  = blocks[i,j].transform.localPosition;
		// Cells sit 52 units apart, with row 1 on the template's y. For example, i 3, j 2 lands
		// 104 right of and 104 below the template.
		pos.x = blockBase.transform.localPosition.x + bubbleOffsetX * j;
		pos.y = blockBase.transform.localPosition.y - bubbleOffsetY * (i-1);
		
		blocks[i,j].transform.localPosition = pos;
		blocks[i,j].transform.localScale = blockBase.transform.localScale;
		blocks[i,j].sprite.transform.localEulerAngles = Vector3.zero;
		blocks[i,j].indexX = j;
		blocks[i,j].indexY = i;
		blocks[i,j].name = "Bubble" + i + "_" + j;
	}
	
	public void Clear(){
		for(int i=1;i<numY-1;i++){
			for(int j=0;j<numX;j++){
				blocks[i,j].ChangeBubbleColor(0);
			}
		}
		
		CreateBlock.clearPanelNum = 0;
		CreateBlock.clearBlockNum = 0;
		CreateBlock.clearFlowerNum = 0;
	}
	
}
